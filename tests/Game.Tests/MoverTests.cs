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
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.rigidbody.isKinematic = true;
		return go.AddComponent<T>();
	}

	static Transform[] Path(params Vector3[] points)
	{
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
		AssertNear(new Vector3(0.6f, -0.8f, 0f) * Global.GRAVITY_MAGNITUDE, Physics.gravity);

		// Lying flat and tipped a little upward: pulled straight down, at half strength.
		Input.acceleration = new Vector3(0.05f, 0.05f, -1f);
		EngineHost.Run(0.1f);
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
		AssertNear(new Vector3(0.08f, 0f, 0f), fish.transform.position);
		AssertNear(new Vector3(0.08f, 0f, 0f), platform.transform.position);
		AssertNear(Vector3.right, fish.transform.forward);

		Assert.True(EngineHost.RunUntil(() => Vector3.Distance(platform.transform.position, c) < 0.01f, 3f, 0.02f));
		AssertNear(c, fish.transform.position);
		AssertNear(Vector3.up, fish.transform.forward);

		// From the last waypoint both head straight back to the first, not back along the path.
		EngineHost.Run(0.7f, 0.02f);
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
		AssertNear(centre + new Vector3(3f, 0f, 0f), fish.transform.position);

		// Facing its way, it trails the moving point a little as it turns.
		EngineHost.Run(5f, 0.02f);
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
		Assert.Equal(50f, Quaternion.Angle(Quaternion.identity, rotator.transform.rotation), 1);
		Assert.Equal(0f, Vector3.Angle(Vector3.up, rotator.transform.up), 2);
		Assert.True(model.IsPlaying("idle"));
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
		Assert.InRange(farthest, 8f, 8.1f);

		// A tap slows its way home to a third for a second.
		LevelScene.Tap(LevelScene.OnScreen(seeker.transform.position));
		Vector3 before = seeker.transform.position;
		EngineHost.Run(0.6f, 0.02f);
		Assert.Equal(0.2f, Vector3.Distance(before, seeker.transform.position), 1);
		EngineHost.Run(4f);
		Assert.Equal(1f, seeker.speed);
		AssertNear(home, seeker.transform.position);
		AssertNear(Vector3.right, seeker.transform.forward);
		AssertClean();
	}
}
