/*
 * Checks how device tilt sets gravity and how several moving hazards move, by stepping the engine,
 * often at a fixed 0.02 s, and comparing positions and facings with values worked out from the
 * speeds and distances set. Mover builds each hazard as a kinematic trigger sphere carrying the
 * component under test. Path turns points into waypoint transforms, and Grid gives the wanderer a
 * small walkable grid. Some tests zero gravity so that only the component moves the object; the
 * tilt test instead reads the gravity produced from Input.acceleration, and several tests end with
 * taps on Touchable-layer objects.
 */
using UnityEngine;
using Xunit;

/// <summary>The device tilt that turns gravity, and the moving hazards: path followers, circlers, the octopus, the seeker, the wanderer and the touchable trap.</summary>
public class MoverTests : SceneTest
{
	/// <summary>A mover of type T on a kinematic rigidbody (what MovingObject expects), with a trigger sphere of the given radius.</summary>
	static T Mover<T>(string name, Vector3 position, float radius = 0.5f) where T : Component
	{
		GameObject go = Make(name, position, typeof(SphereCollider), typeof(Rigidbody));
		go.GetComponent<SphereCollider>().radius = radius;
		// As a trigger, the sphere reports overlaps without colliding, and with a kinematic body
		// the physics engine does not move it; the component does.
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.rigidbody.isKinematic = true;
		return go.AddComponent<T>();
	}

	static Transform[] Path(params Vector3[] points)
	{
		// One transform per point, kept in the order given; the path test hands the same array to
		// both followers.
		Transform[] path = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			path[i] = Make("Waypoint" + i, points[i]).transform;
		}
		return path;
	}

	[Fact]
	public void TiltingTheDeviceTurnsTheWorldsGravity()
	{
		EngineHost.Build(() =>
		{
			LevelScene.Create();
			LevelScene.IdleRing();
		});
		Input.acceleration = new Vector3(-0.6f, -0.8f, 0f);
		EngineHost.Run(0.1f);
		// The x of the reading is negated and y kept: (-0.6, -0.8, 0) becomes (0.6, -0.8, 0) times
		// GRAVITY_MAGNITUDE, and the reading already has length 1.
		AssertNear(new Vector3(0.6f, -0.8f, 0f) * Global.GRAVITY_MAGNITUDE, Physics.gravity);

		// Lying flat and tipped a little upward: pulled straight down, at half strength.
		Input.acceleration = new Vector3(0.05f, 0.05f, -1f);
		EngineHost.Run(0.1f);
		// The small 0.05 readings in x and y leave the result pointing straight down.
		AssertNear(new Vector3(0f, -0.5f * Global.GRAVITY_MAGNITUDE, 0f), Physics.gravity);
		AssertClean();
	}

	[Fact]
	public void PathFollowersGoRoundTheirWaypointsAndLoopBackToTheFirst()
	{
		Physics.gravity = Vector3.zero;
		Vector3 a = new Vector3(0f, 0f, 0f), b = new Vector3(4f, 0f, 0f), c = new Vector3(4f, 4f, 0f);
		PatrolFish fish = null;
		UpAndDownObject platform = null;
		EngineHost.Build(() =>
		{
			fish = Mover<PatrolFish>("Fish", new Vector3(9f, 9f, 0f));
			fish.waypoints = Path(a, b, c);
			fish.speed = 4f;
			fish.rotationSpeed = 100f;
			platform = Mover<UpAndDownObject>("Platform", new Vector3(-9f, 9f, 0f));
			platform.waypoints = fish.waypoints;
			platform.speed = 4f;
		});
		EngineHost.Step(0.02f);
		// Both followers start from the first waypoint, not from where they were made, and cover 4
		// × 0.02 = 0.08 toward b in one step; the fish already faces +x.
		AssertNear(new Vector3(0.08f, 0f, 0f), fish.transform.position);
		AssertNear(new Vector3(0.08f, 0f, 0f), platform.transform.position);
		AssertNear(Vector3.right, fish.transform.forward);

		// The route a to b to c is 8 units, which takes 2 s at speed 4, within the 3 s allowed.
		// The fish arrives with the platform, facing up along b to c.
		Assert.True(EngineHost.RunUntil(() => Vector3.Distance(platform.transform.position, c) < 0.01f, 3f, 0.02f));
		AssertNear(c, fish.transform.position);
		AssertNear(Vector3.up, fish.transform.forward);

		// From the last waypoint both head straight back to the first, not back along the path.
		EngineHost.Run(0.7f, 0.02f);
		// 0.7 s at speed 4 is 2.8 units along the diagonal from c toward a. That diagonal is about
		// 5.66 long, so both followers are expected to be partway along it.
		Vector3 back = c + (a - c).normalized * 2.8f;
		Assert.True(Vector3.Distance(back, platform.transform.position) < 0.1f, "platform at " + platform.transform.position);
		Assert.True(Vector3.Distance(back, fish.transform.position) < 0.1f, "fish at " + fish.transform.position);
		AssertNear((a - c).normalized, fish.transform.forward);
		AssertClean();
	}

	[Fact]
	public void ACircleFishSwimsAnEllipseRoundItsCentre()
	{
		Physics.gravity = Vector3.zero;
		CirclePatrolFish fish = null;
		Vector3 centre = new Vector3(10f, 0f, 0f);
		EngineHost.Build(() =>
		{
			fish = Mover<CirclePatrolFish>("Fish", Vector3.zero);
			fish.Center = Make("Centre", centre).transform;
			fish.Xradius = 3f;
			fish.Yradius = 2f;
			fish.speed = 2f;
			fish.rotationSpeed = 100f;
		});
		EngineHost.Step(0.02f);
		// After one step the fish is at angle 0: the centre plus Xradius along x, (13, 0, 0),
		// whatever its spawn point.
		AssertNear(centre + new Vector3(3f, 0f, 0f), fish.transform.position);

		// Facing its way, it trails the moving point a little as it turns.
		EngineHost.Run(5f, 0.02f);
		// The angle is read as twice the public t, so the expected point is (3 cos 2t, 2 sin 2t)
		// about the centre; the 0.15 tolerance covers the lag while turning.
		float angle = fish.t * 2f;
		Assert.True(angle > 0.9f, "angle " + angle);
		Vector3 onEllipse = centre + new Vector3(3f * Mathf.Cos(angle), 2f * Mathf.Sin(angle), 0f);
		Assert.True(Vector3.Distance(onEllipse, fish.transform.position) < 0.15f, "fish at " + fish.transform.position + ", not " + onEllipse);
		AssertClean();
	}

	[Fact]
	public void TheOctopusTurnsEachPhysicsStepAndIdlesWithItsTentaclesRaised()
	{
		PulpoRotator rotator = null;
		Animation model = null;
		EngineHost.Build(() =>
		{
			rotator = Make("Pulpo", Vector3.zero).AddComponent<PulpoRotator>();
			rotator.rotateSpeed = 2f;
			GameObject body = Child(rotator, "Body");
			model = body.AddComponent<Animation>();
			foreach (string clip in new[] { "idle", "subiendodotentaculos", "bajandotentaculos", "golpe01", "golpe02" })
			{
				model.AddClip(clip, 1f);
			}
			PulpoRotatorAC ac = body.AddComponent<PulpoRotatorAC>();
			ac.leftArm = Child(body, "LeftArm").transform;
			ac.rightArm = Child(body, "RightArm").transform;
		});
		EngineHost.Run(0.5f, 0.02f);
		// 25 physics steps of 0.02 s at 2 degrees each give 50 degrees. The up axis is unchanged,
		// so the turn is about the vertical.
		Assert.Equal(50f, Quaternion.Angle(Quaternion.identity, rotator.transform.rotation), 1);
		Assert.Equal(0f, Vector3.Angle(Vector3.up, rotator.transform.up), 2);
		Assert.True(model.IsPlaying("idle"));
		// Idle plays while the second clip listed is expected at full weight on layer 2, and
		// neither strike clip is playing.
		Assert.Equal(1f, model["subiendodotentaculos"].weight, 2);
		Assert.Equal(2, model["subiendodotentaculos"].layer);
		Assert.False(model.IsPlaying("golpe01"));
		AssertClean();
	}

	[Fact]
	public void ASeekerChasesAnItemItSeesToItsLeashThenSwimsHomeSlowedByATap()
	{
		Vector3 home = new Vector3(5f, 0f, 0f);
		SeekerFish seeker = null;
		TouchableFishTrap trap = null;
		GameObject wall = null;
		MovableItem item = null;
		EngineHost.Build(() =>
		{
			LevelScene.Create();
			LevelScene.IdleRing();
			seeker = Mover<SeekerFish>("Seeker", home, 3f);
			seeker.gameObject.layer = LayerMask.NameToLayer("Touchable");
			seeker.transform.rotation = Quaternion.LookRotation(Vector3.right);
			seeker.rotationSpeed = 100f;
			trap = seeker.gameObject.AddComponent<TouchableFishTrap>();
			trap.slowSeconds = 1f;
			wall = Make("Wall", new Vector3(6f, 0f, 0f), typeof(BoxCollider));
			wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 2f, 2f);
			item = Make("Item", new Vector3(7f, 0f, 0f), typeof(SphereCollider), typeof(Rigidbody), typeof(MovableItem)).GetComponent<MovableItem>();
			item.gameObject.layer = LayerMask.NameToLayer("Items");
		});
		// Behind a wall the item is out of sight: the seeker idles at home, facing its way.
		EngineHost.Run(0.5f);
		AssertNear(home, seeker.transform.position);
		AssertNear(Vector3.right, seeker.transform.forward);

		Object.Destroy(wall);
		EngineHost.Run(1.5f);
		AssertNear(item.transform.position, seeker.transform.position);

		// The item is taken away: the seeker follows it to its leash (3 from home) and turns back.
		item.transform.position = new Vector3(20f, 0f, 0f);
		float farthest = 0f;
		for (int i = 0; i < 50; i++)
		{
			EngineHost.Step(0.02f);
			farthest = Mathf.Max(farthest, seeker.transform.position.x);
		}
		// Home at x 5 plus the leash of 3 gives 8; up to 0.1 beyond that is accepted.
		Assert.InRange(farthest, 8f, 8.1f);

		// A tap slows its way home to a third for a second.
		LevelScene.Tap(LevelScene.OnScreen(seeker.transform.position));
		Vector3 before = seeker.transform.position;
		EngineHost.Run(0.6f, 0.02f);
		// At speed 1, a third is 1/3 unit per second, and 0.6 s covers 0.2.
		Assert.Equal(0.2f, Vector3.Distance(before, seeker.transform.position), 1);
		EngineHost.Run(4f);
		// Speed is back to 1 once the slow has ended, the value the 0.2 figure above rests on.
		Assert.Equal(1f, seeker.speed);
		AssertNear(home, seeker.transform.position);
		AssertNear(Vector3.right, seeker.transform.forward);
		AssertClean();
	}

	/// <summary>A walkable grid of 2x2 cells of 4 units centred at the origin, with the cell size and first centre the editor stores with it.</summary>
	static MapGrid Grid()
	{
		MapGrid grid = Make("Grid", Vector3.zero).AddComponent<MapGrid>();
		grid.rows = grid.columns = 2;
		grid.width = grid.height = 8f;
		grid.cells = new[] { true, true, true, true };
		System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// cellSize is the 8-unit width over 2 columns. initPos (2, 2, 0) is one cell centre, as
		// cell centres lie at ±2. If either private field is not found, GetField returns null and
		// SetValue throws.
		typeof(MapGrid).GetField("cellSize", own).SetValue(grid, new Vector3(4f, 4f, 1f));
		typeof(MapGrid).GetField("initPos", own).SetValue(grid, new Vector3(2f, 2f, 0f));
		return grid;
	}

	[Fact]
	public void AWandererWalksItsGridFromCellToNeighbourCellSwallowsARingAndSpitsItOutAfterEnoughTaps()
	{
		WandererFish fish = null;
		WandererFishMC body = null;
		EngineHost.Build(() =>
		{
			LevelScene.Create();
			LevelScene.IdleRing();
			fish = Mover<WandererFish>("Wanderer", Vector3.zero, 0.8f);
			fish.gameObject.layer = LayerMask.NameToLayer("Touchable");
			fish.gameObject.AddComponent<WandererFishTouch>();
			fish.navGrid = Grid();
			fish.speed = 2f;
			fish.escapeSpeed = 4f;
			fish.rotationSpeed = fish.escapeRotSpeed = 100f;
			fish.touchesToFree = 3;
			fish.mouth = Child(fish, "Mouth", new Vector3(0f, 0f, 1f)).transform;
			GameObject model = Child(fish, "Body");
			model.AddComponent<SkinnedMeshRenderer>();
			body = model.AddComponent<WandererFishMC>();
			Mesh inflated = new Mesh(), deflated = new Mesh();
			inflated.vertices = new[] { -Vector3.right, Vector3.right, Vector3.up };
			deflated.vertices = new[] { Vector3.right * -0.5f, Vector3.right * 0.5f, Vector3.up * 0.5f };
			body.meshes = new[] { inflated, deflated };
		});
		// Each cell centre it reaches is a neighbour of the one before (4 units away, never across).
		System.Collections.Generic.List<Vector3> reached = new System.Collections.Generic.List<Vector3>();
		for (int i = 0; i < 500; i++)
		{
			EngineHost.Step(0.02f);
			Vector3 p = fish.transform.position;
			// Snaps to the centre of the quadrant the fish is in, for example (1.9, -2.1) becomes
			// (2, -2). A centre is logged only within 0.1 and only when it differs from the last
			// one logged, so waiting on a cell counts once.
			Vector3 centre = new Vector3(p.x < 0f ? -2f : 2f, p.y < 0f ? -2f : 2f, 0f);
			if (Vector3.Distance(p, centre) < 0.1f && (reached.Count == 0 || reached[reached.Count - 1] != centre))
			{
				reached.Add(centre);
			}
		}
		Assert.True(reached.Count >= 3, "cells reached: " + string.Join(" ", reached));
		for (int i = 1; i < reached.Count; i++)
		{
			// A diagonal neighbour would be 4√2 ≈ 5.66 away, so exactly 4 means the cells share an
			// edge.
			Assert.Equal(4f, Vector3.Distance(reached[i - 1], reached[i]), 2);
		}

		Ring ring = LevelScene.Ring(fish.transform.position);
		EngineHost.Run(0.5f);
		Assert.False(ring.gameObject.activeSelf);
		Assert.True(body.IsInflated());
		// Carried in the fish (a physics step behind it).
		Assert.True(Vector3.Distance(fish.transform.position, ring.transform.position) < 0.1f, "ring at " + ring.transform.position);

		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		// Two taps are below touchesToFree of 3, so the ring stays swallowed; the third tap frees
		// it.
		Assert.False(ring.gameObject.activeSelf);
		LevelScene.Tap(LevelScene.OnScreen(fish.transform.position));
		Assert.True(ring.gameObject.activeSelf);
		Assert.False(body.IsInflated());
		// After the release the fish is expected to stay put for a second while the ring ends up
		// more than 3 units away.
		Vector3 still = fish.transform.position;
		EngineHost.Run(1f);
		AssertNear(still, fish.transform.position);
		Assert.True(Vector3.Distance(still, ring.transform.position) > 3f, "ring at " + ring.transform.position);
		AssertClean();
	}
}
