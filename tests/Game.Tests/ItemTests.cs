/*
 * Each test builds a small physics scene inside EngineHost.Build with gravity off, gives an item a
 * push or flag, then advances simulated time with Run, RunUntil or Step and checks positions,
 * velocities, scale and active state. Barrel, Mine, ExplosionPrefab and RingWithArrow make the
 * parts the tests share. Every test ends with AssertClean.
 */
using UnityEngine;
using Xunit;

/// <summary>Items on their own: mines and their respawn, the teleporter's pull, the speed cap and map limits, ring arrows, ships that carry rings.</summary>
public class ItemTests : SceneTest
{
	/// <summary>A barrel (radius 0.5, Items layer) at a position.</summary>
	static Barrel Barrel(Vector3 position)
	{
		GameObject go = Make("Barrel", position, typeof(SphereCollider), typeof(Rigidbody), typeof(Barrel));
		go.layer = LayerMask.NameToLayer("Items");
		return go.GetComponent<Barrel>();
	}

	/// <summary>A mine (radius 0.5, Items layer) that blows up with the given explosion and comes back through the given control (if any).</summary>
	static Mine Mine(GameObject go, Explosion explosion, MineRespawnControl control)
	{
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>();
		go.layer = LayerMask.NameToLayer("Items");
		Mine mine = go.AddComponent<Mine>();
		mine.explosion = explosion;
		mine.respawnControl = control;
		// Both respawn fields get the same control. With a null control, as in the ship test, the
		// mine has none.
		mine.respawn = control;
		// The first test relies on this one-second delay: it waits 0.1 s and then 1 s after the
		// mine goes, so the mine must be back within 1.1 s.
		mine.respawnTime = 1f;
		return mine;
	}

	static Explosion ExplosionPrefab()
	{
		return Prefab("Explosion", typeof(Explosion)).GetComponent<Explosion>();
	}

	[Fact]
	public void AMineHitByAnItemExplodesAndPushesItAwayThenComesBackAtItsPlaceAndDoesSoAgain()
	{
		Physics.gravity = Vector3.zero;
		Barrel barrel = null;
		EngineHost.Build(() =>
		{
			Explosion explosion = ExplosionPrefab();
			MineRespawnControl control = Prefab("MineRespawn", typeof(MineRespawnControl)).GetComponent<MineRespawnControl>();
			// This prefab is the template the control spawns from. The mine made on the next line
			// is the one in the scene.
			control.minePrefab = Mine(Prefab("Mine"), explosion, control);
			Mine(Make("Mine", new Vector3(0, 2, 0)), explosion, control);
			barrel = Barrel(new Vector3(-3, 2, 0));
		});
		// From x -3 at 4 units/s, with both radii 0.5, the barrel closes the 2-unit gap to the
		// mine in about 0.5 s, inside the 1 s RunUntil limit.
		barrel.rigidbody.velocity = new Vector3(4, 0, 0);
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Mine>() == null, 1f));
		EngineHost.Run(0.1f);
		AssertNear(new Vector3(0, 2, 0), Object.FindObjectOfType<Explosion>().transform.position);
		// A leftward speed above 1 after moving right at 4 shows the explosion pushed the barrel
		// back.
		Assert.True(barrel.rigidbody.velocity.x < -1f, "barrel velocity " + barrel.rigidbody.velocity);

		EngineHost.Run(1f);
		Mine back = Object.FindObjectOfType<Mine>();
		Assert.NotNull(back);
		AssertNear(new Vector3(0, 2, 0), back.transform.position);
		// A scale below 1 right after the mine reappears means it grows in; 0.6 s later it is at
		// full size.
		Assert.True(back.transform.localScale.x < 1f);
		EngineHost.Run(0.6f);
		AssertNear(Vector3.one, back.transform.localScale);
		// The respawned mine keeps the one control: the one its own Awake made goes.
		Assert.Single(Object.FindObjectsOfType<MineRespawnControl>());

		// This barrel starts 3 below the mine and rises at 4, so it hits in about 0.5 s and sets
		// off the respawned mine.
		Barrel(new Vector3(0, -1, 0)).rigidbody.velocity = new Vector3(0, 4, 0);
		Assert.True(EngineHost.RunUntil(() => !back, 1f));
		// The 1.5 s window covers the 1 s respawnTime.
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Mine>() != null, 1.5f));
		AssertNear(new Vector3(0, 2, 0), Object.FindObjectOfType<Mine>().transform.position);
		// Destroyed objects go at the end of a frame, so one Step lets the extra control vanish
		// before the count.
		EngineHost.Step();
		Assert.Single(Object.FindObjectsOfType<MineRespawnControl>());
		AssertClean();
	}

	[Fact]
	public void ATeleporterPullsItemsInsideItsReachTowardItButNotOneJustTeleportedUntilItsCooldownEnds()
	{
		Physics.gravity = Vector3.zero;
		Barrel near = null, teleported = null;
		EngineHost.Build(() =>
		{
			// The puller's 10-unit trigger around x 10 reaches both barrels: near is 8 away,
			// teleported is 6 away.
			GameObject portal = Trigger("Portal", new Vector3(10, 0, 0), Vector3.one, typeof(AudioSource));
			portal.AddComponent<TeleporterTrap>();
			GameObject puller = Child(portal, "Puller", Vector3.zero, typeof(SphereCollider), typeof(TeleporterPuller));
			puller.GetComponent<SphereCollider>().radius = 10f;
			puller.GetComponent<SphereCollider>().isTrigger = true;
			near = Barrel(new Vector3(2, 0, 0));
			teleported = Barrel(new Vector3(10, 6, 0));
		});
		// The flagged barrel is skipped by the pull, so it stays at rest during the first second.
		teleported.SetAsTeleported(true);
		EngineHost.Run(1f);
		Assert.True(near.rigidbody.velocity.x > 0.5f, "pulled at " + near.rigidbody.velocity);
		// Near lies level with the portal, so it is pulled along x only.
		Assert.Equal(0f, near.rigidbody.velocity.y, 3);
		Assert.Equal(Vector3.zero, teleported.rigidbody.velocity);

		// At 2.5 s in total the teleported flag has cleared, and the pull moves the barrel down
		// toward the portal with no x part.
		EngineHost.Run(1.5f);
		Assert.False(teleported.Teleported);
		Assert.True(teleported.rigidbody.velocity.y < -0.1f, "pulled at " + teleported.rigidbody.velocity);
		Assert.Equal(0f, teleported.rigidbody.velocity.x, 3);
		AssertClean();
	}

	[Fact]
	public void AnItemIsHeldToItsPlaneAndSpeedCapAndSwitchedOffWhenItCrossesTheMapLimit()
	{
		Physics.gravity = Vector3.zero;
		Barrel barrel = null;
		EngineHost.Build(() =>
		{
			// The trigger is 2 wide at x 20, so its near face is at x 19.
			Trigger("OffLimit", new Vector3(20, 0, 0), new Vector3(2, 40, 2)).AddComponent<MapOffLimit>();
			barrel = Barrel(Vector3.zero);
		});
		EngineHost.Step();
		barrel.rigidbody.velocity = new Vector3(100, 0, 0);
		barrel.transform.position = new Vector3(0, 0, 3);
		EngineHost.Step();
		// The 100 units/s set before the step is clamped to 25, and z 3 is pulled back to the 0
		// plane.
		Assert.Equal(25f, barrel.rigidbody.velocity.magnitude, 3);
		Assert.Equal(0f, barrel.transform.position.z);

		// At 25 units/s from x 0 the barrel reaches the limit near x 19 in about 0.76 s.
		EngineHost.Run(1f);
		Assert.False(barrel.gameObject.activeSelf);
		Assert.False(barrel.IsActive());
		Assert.InRange(barrel.transform.position.x, 18f, 20f);
		AssertClean();
	}

	/// <summary>A ring with its arrow (blinking a mesh child) under it.</summary>
	static Ring RingWithArrow(Vector3 position, float blinkTime, int blinks)
	{
		Ring ring = LevelScene.Ring(position);
		ring.arrow = Child(ring, "Arrow", Vector3.up).AddComponent<RingArrow>();
		ring.arrow.meshParent = Child(ring.arrow, "Mesh");
		ring.arrow.blinkTime = blinkTime;
		ring.arrow.totalBlinks = blinks;
		return ring;
	}

	[Fact]
	public void ARingArrowBlinksItsMeshTheSetNumberOfTimesThenHides()
	{
		Ring ring = null;
		// Blink time 0.5 s with 2 blinks.
		EngineHost.Build(() => ring = RingWithArrow(Vector3.zero, 0.5f, 2));
		GameObject arrow = ring.arrow.gameObject, mesh = ring.arrow.meshParent;
		bool[] shown = new bool[4];
		// Each pass samples at the middle of a half-second, at 0.25, 0.75, 1.25 and 1.75 s.
		for (int i = 0; i < 4; i++)
		{
			EngineHost.Run(0.25f);
			shown[i] = mesh.activeSelf;
			EngineHost.Run(0.25f);
		}
		// The mesh shows only in the second half-second. Afterwards the arrow object is off while
		// the ring stays active.
		Assert.Equal(new[] { false, true, false, false }, shown);
		Assert.False(arrow.activeSelf);
		Assert.True(ring.gameObject.activeSelf);
		AssertClean();
	}

	[Fact]
	public void AShipCarriesItsRingSwitchedOffAtItsStorageAndReleasesItWhenAMineBreaksItsHull()
	{
		Physics.gravity = Vector3.zero;
		Ship ship = null;
		Transform storage = null;
		Ring ring = null;
		EngineHost.Build(() =>
		{
			Mine(Make("Mine", new Vector3(6, 0, 0)), ExplosionPrefab(), null);
			GameObject hull = Make("Ship", Vector3.zero, typeof(BoxCollider), typeof(Rigidbody), typeof(BreakableObject));
			hull.layer = LayerMask.NameToLayer("BreakableObject");
			hull.GetComponent<BoxCollider>().size = new Vector3(3, 1, 1);
			// A kinematic hull with 1 hit point: one explosion breaks it.
			hull.rigidbody.isKinematic = true;
			hull.GetComponent<BreakableObject>().hitPoints = 1;
			ship = hull.AddComponent<Ship>();
			ship.speed = 4f;
			ship.faceMovement = false;
			ship.waypoints = new[] { Make("W0", Vector3.zero).transform, Make("W1", new Vector3(12, 0, 0)).transform };
			storage = Child(hull, "Storage", new Vector3(-1, 0.5f, 0)).transform;
			ship.storagePoints = new[] { storage };
			// The ring starts far away. 100 blinks at 0.5 s outlast the test, so the arrow found
			// off at the end does not come from the blinks running out.
			ring = RingWithArrow(new Vector3(-20, 0, 0), 0.5f, 100);
			ship.trappedRings = new[] { ring };
		});
		EngineHost.Run(0.5f);
		Assert.False(ring.gameObject.activeSelf);
		Assert.False(ring.IsActive());
		Assert.True(Vector3.Distance(storage.position, ring.transform.position) < 0.1f, "ring at " + ring.transform.position + ", storage at " + storage.position);
		// At speed 4 for 0.5 s the hull is near x 2, which puts the storage, 1 behind it, near x
		// 1.
		Assert.True(storage.position.x > 1f);

		Vector3 releasedAt = Vector3.zero;
		// While the ship exists the storage position is recorded each frame, so releasedAt is
		// where it stood just before the ship broke. The hull's front edge, 1.5 ahead of its
		// centre, reaches the mine at x 6 about 1 s in.
		Assert.True(EngineHost.RunUntil(() => { if (ship) releasedAt = storage.position; return !ship; }, 1.5f));
		Assert.True(ring.gameObject.activeSelf);
		Assert.True(ring.IsActive());
		Assert.True(Vector3.Distance(releasedAt, ring.transform.position) < 0.5f, "ring at " + ring.transform.position + ", storage at " + releasedAt);
		EngineHost.Run(1f);
		Assert.True(ring.rigidbody.velocity.magnitude > 0.01f);
		Assert.False(ring.arrow.gameObject.activeSelf);
		AssertClean();
	}
}
