/*
 * Builds each effect component with meshes, textures, materials and emitters set by hand, moves
 * time on to a chosen moment and compares the result with values worked out from the settings.
 * Waits start mid-frame or well past the end of a phase, so the checks don't fall on a boundary.
 * Several tests also check that a shared mesh or material stays unchanged while the effect changes
 * the copy it renders.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The visual effects: sprites stepping their frames, mesh morphs and waves, colour changes, eyes,
/// particles and the camera's aspect fix, each run through the objects that use it.
/// </summary>
public class EffectTests : SceneTest
{
	/// <summary>
	/// A triangle with vertices at minus size and plus size on x and at size on y; every vertex
	/// scales with size, so two of them are enough to tell the shapes apart.
	/// </summary>
	static Mesh Shape(float size)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-size, 0, 0), new Vector3(size, 0, 0), new Vector3(0, size, 0) };
		return mesh;
	}

	static void AssertShape(float size, Mesh mesh)
	{
		Vector3[] v = mesh.vertices;
		AssertNear(new Vector3(-size, 0, 0), v[0]);
		AssertNear(new Vector3(0, size, 0), v[2]);
	}

	/// <summary>An emitter prefab that emits maxEmission particles a second.</summary>
	static ParticleEmitter Emitter(string name, Transform parent = null)
	{
		// With a parent it is a child of that parent, otherwise a prefab.
		GameObject go = parent ? Child(parent, name) : Prefab(name);
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		// 20 a second, so one second gives about 20 and the tests accept 8 to 20.
		emitter.maxEmission = 20f;
		return emitter;
	}

	[Fact]
	public void AnimatedSpritesStepTheirFramesAndWrap()
	{
		// Three separate textures, so Assert.Same shows which frame is shown.
		Texture[] textures = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		AnimatedSprite sprite = null;
		GameObject[] frames = new GameObject[3];
		EngineHost.Build(() =>
		{
			sprite = Make("Sprite", Vector3.zero, typeof(MeshRenderer)).AddComponent<AnimatedSprite>();
			sprite.renderer.sharedMaterial = new Material();
			sprite.frames = textures;
			sprite.FPS = 10f;

			Animated3DSprite sprite3D = Make("Sprite3D", Vector3.zero).AddComponent<Animated3DSprite>();
			sprite3D.FPS = 10f;
			sprite3D.wrapMode = WrapMode.PingPong;
			// Made in the order 2, 0, 1, so the test passes only if the frames are ordered by name
			// and not by the order they were made.
			foreach (int i in new[] { 2, 0, 1 })	// frames go by name
				frames[i] = Child(sprite3D, "Frame" + i, Vector3.zero, typeof(MeshRenderer));
		});
		// At 10 FPS the samples at 0.15, 0.25 and 0.35 s fall in frames 1, 2 and 3; a looping
		// sprite wraps 3 to 0, a ping-pong one goes 0, 1, 2, 1.
		int[] expected2D = { 1, 2, 0 }, expected3D = { 1, 2, 1 };
		// The 0.05 s offset keeps every sample in the middle of a frame.
		EngineHost.Run(0.05f);
		for (int step = 0; step < 3; step++)
		{
			EngineHost.Run(0.1f);
			Assert.Same(textures[expected2D[step]], sprite.renderer.material.mainTexture);
			for (int i = 0; i < 3; i++)
				Assert.Equal(i == expected3D[step], frames[i].activeSelf);
		}
		Assert.True(sprite.IsPlayingAnim());
		AssertClean();
	}

	[Fact]
	public void AChimneyMorphsItsVentAndShrinksItsCollidersWhenOffAndEmitsOnlyWhileOn()
	{
		ChimneyMorphController vent = null;
		GameObject colliders = null;
		EngineHost.Build(() =>
		{
			Make("Particles", Vector3.zero).AddComponent<ParticleController>().chimneyEmitter = Emitter("ChimneyBubbles");
			Chimney chimney = Trigger("Chimney", Vector3.zero, new Vector3(2, 10, 2)).AddComponent<Chimney>();
			// On for 1 s, then off for 5 s.
			chimney.timerOn = 1f;
			chimney.timerOff = 5f;
			vent = Child(chimney, "Vent", Vector3.zero, typeof(MeshFilter)).AddComponent<ChimneyMorphController>();
			vent.meshes = new[] { Shape(1f), Shape(0.5f) };
			vent.morphTime = 0.5f;
			vent.wrapMode = WrapMode.Once;
			colliders = Child(vent, "Colliders");
			vent.collidersGroup = colliders;
		});
		ParticleEmitter bubbles = ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.Chimney);
		Mesh mesh = vent.GetComponent<MeshFilter>().sharedMesh;
		EngineHost.Run(0.9f);
		AssertShape(1f, mesh);
		// 0.9 s on at 20 a second is about 18 bubbles.
		Assert.InRange(bubbles.totalEmitted, 8, 20);

		// At 1.7 s the chimney has been off for 0.7 s, past the 0.5 s morph, so the vent is at the
		// smaller shape and has stopped morphing.
		EngineHost.Run(0.8f);
		AssertShape(0.5f, mesh);
		AssertNear(Vector3.one * 0.7f, colliders.transform.localScale);
		Assert.False(vent.IsMorphing());
		int emitted = bubbles.totalEmitted;
		// Still within the 5 s off phase, so no bubbles are added.
		EngineHost.Run(0.5f);
		Assert.Equal(emitted, bubbles.totalEmitted);
		AssertClean();
	}

	[Fact]
	public void ASkinnedMorpherPlaysItsWholeSequenceOnceFromTheFirstMesh()
	{
		MorpherControllerSkinned morpher = null;
		Mesh[] shapes = { Shape(1f), Shape(2f), Shape(4f) };
		EngineHost.Build(() =>
		{
			morpher = Make("Body", Vector3.zero, typeof(SkinnedMeshRenderer)).AddComponent<MorpherControllerSkinned>();
			// Cloned so the morpher holds its own array and the assets in shapes can be checked
			// afterwards.
			morpher.meshes = (Mesh[])shapes.Clone();
			morpher.morphTime = 1f;
			morpher.wrapMode = WrapMode.Once;
			morpher.morphAutomatically = true;
		});
		Mesh mesh = morpher.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		EngineHost.RunUntil(() => Time.time >= 0.75f, 1f);
		// From Shape(2) to Shape(4) vertex 1 moves on x from 2 to 4, so halfway is 3.
		Assert.InRange(mesh.vertices[1].x, 2.9f, 3.1f);	// halfway from mesh 1 to mesh 2
		// At about 1.25 s the sequence is over and rests on the last mesh.
		EngineHost.Run(0.5f);
		AssertShape(4f, mesh);
		Assert.False(morpher.IsMorphing());
		AssertShape(1f, shapes[0]);	// the assets are untouched
		AssertClean();
	}

	[Fact]
	public void AColourChangeFadesTheRendererToItsTargetThenGivesBackItsMaterial()
	{
		Renderer renderer = null;
		Material original = new Material();
		EngineHost.Build(() =>
		{
			renderer = Make("Glowing", Vector3.zero, typeof(MeshRenderer)).GetComponent<Renderer>();
			renderer.sharedMaterial = original;
			MatFXColorChange fx = renderer.gameObject.AddComponent<MatFXColorChange>();
			// Blue to red over 1 s: halfway both r and b are near 0.5.
			fx.baseMaterial = new Material { color = Color.blue };
			fx.targetColor = Color.red;
			fx.changeTime = 1f;
			fx.additionalStartingObjects = new GameObject[0];
			fx.autoStart = true;
		});
		EngineHost.RunUntil(() => Time.time >= 0.5f, 1f);
		Color halfway = renderer.sharedMaterial.color;
		Assert.InRange(halfway.r, 0.4f, 0.6f);
		Assert.InRange(halfway.b, 0.4f, 0.6f);
		// At 0.95 s red is nearly full.
		EngineHost.Run(0.45f);
		Assert.InRange(renderer.sharedMaterial.color.r, 0.9f, 1f);
		// At 1.15 s the change is over and the renderer has its original material back.
		EngineHost.Run(0.2f);
		Assert.Same(original, renderer.sharedMaterial);
		AssertClean();
	}

	[Fact]
	public void ASinusModifierWavesItsMeshRoundItsFirstShape()
	{
		Mesh asset = Shape(1f);
		MeshFilter filter = null;
		EngineHost.Build(() =>
		{
			filter = Make("Seaweed", Vector3.zero, typeof(MeshFilter), typeof(SinusCurveModifier)).GetComponent<MeshFilter>();
			filter.sharedMesh = asset;
		});
		for (int frame = 0; frame < 2; frame++)
		{
			EngineHost.Run(0.5f);
			// The same offset is added to each axis of vertex (1, 0, 0), so the expected point is
			// (1 + wave, wave, wave).
			float wave = Mathf.Sin(Time.time * 1.15f + 1f) * 0.025f;	// vertex (1, 0, 0)
			AssertNear(new Vector3(1f + wave, wave, wave), filter.sharedMesh.vertices[1]);
		}
		// The wave works on a copy; the asset keeps its first shape.
		AssertShape(1f, asset);
		AssertClean();
	}

	[Fact]
	public void EyesFollowAPearlInTheirTriggerAndEaseBackWhenItLeaves()
	{
		// Gravity off so the pearl stays where it is placed.
		Physics.gravity = Vector3.zero;
		Transform eye = null;
		Pearl pearl = null;
		EngineHost.Build(() =>
		{
			// The 6-wide trigger reaches 3 from its centre, so it holds the pearl at (2, 2, 0).
			EyeController eyes = Trigger("Fish", Vector3.zero, new Vector3(6, 6, 6)).AddComponent<EyeController>();
			eye = Child(eyes, "Eye", Vector3.zero).transform;
			eyes.eyes = new[] { eye };
			pearl = Make("Pearl", new Vector3(2, 2, 0), typeof(SphereCollider), typeof(Rigidbody)).AddComponent<Pearl>();
		});
		EngineHost.Run(0.2f);
		// From the eye at the origin toward (2, 2, 0) the direction is (1, 1, 0) divided by the
		// square root of 2.
		AssertNear(new Vector3(1, 1, 0).normalized, eye.forward);

		// At x = 30 the pearl is outside the trigger.
		pearl.transform.position = new Vector3(30, 0, 0);
		EngineHost.Run(0.2f);
		// After 0.2 s the eye is still more than 30 degrees off forward, so it eases back rather
		// than snapping; after 3 s more it faces forward again.
		Assert.True(Vector3.Angle(Vector3.forward, eye.forward) > 30f);
		EngineHost.Run(3f);
		AssertNear(Vector3.forward, eye.forward);
		AssertClean();
	}

	[Fact]
	public void ABombsFuseSmokesFromItsFusePointThroughTheSharedComplexEmitter()
	{
		Bomb bomb = null;
		EngineHost.Build(() =>
		{
			ComplexParticleEmitter fuse = Prefab("FuseSmoke").AddComponent<ComplexParticleEmitter>();
			Emitter("Sparks", fuse.transform);
			Emitter("Smoke", fuse.transform);
			Make("Particles", Vector3.zero).AddComponent<ParticleController>().fuseEmitter = fuse;
			bomb = Make("Bomb", new Vector3(3, 0, 0), typeof(SphereCollider), typeof(Rigidbody)).AddComponent<Bomb>();
			// 100 s keeps the bomb from going off during the test.
			bomb.seconds = 100f;
			bomb.fusePoint = Child(bomb, "Fuse", new Vector3(0, 1, 0)).transform;
		});
		ComplexParticleEmitter smoke = ParticleController.currentParticleController.GetComplexEmitterInstance(ParticleController.ComplexEmitterType.Fuse);
		Assert.False(smoke.emit);
		EngineHost.Run(1f);
		// After 1 s the shared smoke sits on the fuse point at (3, 1, 0) and each child emitter
		// has put out about 20.
		AssertNear(bomb.fusePoint.position, smoke.transform.position);
		foreach (ParticleEmitter emitter in smoke.GetComponentsInChildren<ParticleEmitter>())
			Assert.InRange(emitter.totalEmitted, 8, 20);
		AssertClean();
	}

	[Fact]
	public void AParticleSystemScalesItsParticlesWithItsReference()
	{
		ParticleSystem particles = null;
		Transform reference = null;
		EngineHost.Build(() =>
		{
			reference = Make("Reference", Vector3.zero).transform;
			// The reference is at scale 2 for the first step and 3 for the second, a growth by 3 /
			// 2 = 1.5 that the asserted size and speed follow.
			reference.localScale = Vector3.one * 2f;
			particles = Make("Particles", Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			particles.gameObject.AddComponent<ParticleSystemScaler>().scaleReference = reference;
		});
		EngineHost.Step();
		reference.localScale = Vector3.one * 3f;
		EngineHost.Step();
		Assert.Equal(1.5f, particles.startSize, 3);
		Assert.Equal(7.5f, particles.startSpeed, 3);
		ParticleSystem.Particle[] live = new ParticleSystem.Particle[particles.particleCount];
		// Exactly one live particle, whose velocity points forward at the scaled start speed.
		Assert.Equal(1, particles.GetParticles(live));
		AssertNear(Vector3.forward * 7.5f, live[0].velocity);
		AssertClean();
	}

	[Fact]
	public void TheAspectFixLetterboxesAWideTargetOnANarrowerScreen()
	{
		Camera camera = null;
		EngineHost.Build(() =>
		{
			camera = Make("MainCamera", Vector3.zero, typeof(Camera)).GetComponent<Camera>();
			CameraAspectFix fix = camera.gameObject.AddComponent<CameraAspectFix>();
			fix.fixAspect = true;
			fix.useBoxing = true;
			fix.ratioWidth = 16f;
			fix.ratioHeight = 9f;
		});
		// The screen's 4:3 is narrower than 16:9, so the view keeps full width and (4 / 3) / (16 /
		// 9) = 0.75 of the height, with a bar of (1 - 0.75) / 2 = 0.125 below and above.
		EngineHost.Step();	// a 1024 x 768 screen
		Rect rect = camera.rect;
		Assert.Equal(0f, rect.x, 3);
		Assert.Equal(0.125f, rect.y, 3);
		Assert.Equal(1f, rect.width, 3);
		Assert.Equal(0.75f, rect.height, 3);
		AssertClean();
	}
}
