/*
 * Exercises three level mechanisms that work through triggers and physics: a pair of teleporters,
 * a chimney vent that switches on and off, and a weight switch that opens a door. Each test builds
 * its scene inside EngineHost.Build, advances it with EngineHost.Run for a set number of seconds,
 * and then reads positions, velocities or state queries. Item and Portal assemble the game objects
 * that the mechanisms act on. Every test zeroes Physics.gravity first, so any motion comes from
 * the mechanism under test, and each tolerance follows from the speeds and sizes set in that
 * scene.
 */
using UnityEngine;
using Xunit;

/// <summary>Level mechanics that run on triggers and physics alone: teleporters, chimney vents, weight switches.</summary>
public class MechanismTests : SceneTest
{
	/// <summary>
	/// Builds a movable item on a sphere of radius 0.5 with a rigidbody of the given mass; the
	/// weight switch test passes 10 and 15 to set how far the plate sinks.
	/// </summary>
	static MovableItem Item(Vector3 position, float mass = 1f)
	{
		GameObject go = Make("Item", position, typeof(SphereCollider), typeof(Rigidbody), typeof(MovableItem));
		go.GetComponent<SphereCollider>().radius = 0.5f;
		go.GetComponent<Rigidbody>().mass = mass;
		return go.GetComponent<MovableItem>();
	}

	/// <summary>
	/// Builds a 2-unit trigger cube holding the trap, with a puller child at the same spot and an
	/// exit child at exit, both parented to the trap; exitPoint points at that exit child, and
	/// otherSide is left for the caller to pair.
	/// </summary>
	static TeleporterTrap Portal(string name, Vector3 position, Vector3 exit)
	{
		GameObject go = Trigger(name, position, Vector3.one * 2f);
		go.AddComponent<AudioSource>();
		TeleporterTrap trap = go.AddComponent<TeleporterTrap>();
		GameObject puller = Make(name + "Puller", position, typeof(TeleporterPuller));
		puller.transform.parent = go.transform;
		GameObject exitPoint = Make(name + "Exit", exit);
		exitPoint.transform.parent = go.transform;
		trap.exitPoint = exitPoint.transform;
		return trap;
	}

	[Fact]
	public void AnItemEnteringATeleporterComesOutAtTheOtherSidesExitPoint()
	{
		Physics.gravity = Vector3.zero;
		MovableItem item = null;
		TeleporterTrap a = null, b = null;
		EngineHost.Build(() =>
		{
			// Trigger A spans x from -1 to 1, and the item's sphere edge starts at -2.5, so at 4
			// units per second it reaches A after about 0.375 s, well inside the one-second run.
			a = Portal("A", new Vector3(0, 0, 0), new Vector3(0, 3, 0));
			b = Portal("B", new Vector3(20, 0, 0), new Vector3(20, 3, 0));
			a.otherSide = b;
			b.otherSide = a;
			item = Item(new Vector3(-3, 0, 0));
		});
		item.rigidbody.velocity = new Vector3(4, 0, 0);
		EngineHost.Run(1f);
		Assert.True(item.Teleported);
		// Allows 3 units of slack around B's exit; the x check separately rules out A's side,
		// whose exit is near x 0.
		Assert.True(Vector3.Distance(item.transform.position, b.exitPoint.position) < 3f, "item at " + item.transform.position);
		Assert.True(item.transform.position.x > 15f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AChimneyPushesAnItemUpwardWhileOnAndNotWhileOff()
	{
		Physics.gravity = Vector3.zero;
		MovableItem item = null;
		EngineHost.Build(() =>
		{
			// The trigger is 100 units tall, so a rising item stays inside it for the whole test.
			Chimney chimney = Trigger("Chimney", Vector3.zero, new Vector3(4, 100, 4)).AddComponent<Chimney>();
			chimney.timerOn = 1f;
			chimney.timerOff = 2f;
			chimney.impulseForce = 10f;
			item = Item(Vector3.zero);
		});
		// The timeline assumes the cycle starts with the on phase: 0 to 1 s on, 1 to 3 s off, then
		// on again.
		EngineHost.Run(0.5f);
		float risingSpeed = item.rigidbody.velocity.y;
		Assert.True(risingSpeed > 1f);

		// At 1.2 s the vent is off, and the off window lasts until 3 s; with no gravity, the
		// velocity should stay the same to 3 decimals through 2.2 s.
		EngineHost.Run(0.7f);
		float speedWhenOff = item.rigidbody.velocity.y;
		EngineHost.Run(1f);
		Assert.Equal(speedWhenOff, item.rigidbody.velocity.y, 3);

		// At 3.2 s the second on phase has run for 0.2 s, enough to add more than 1 to the rising
		// speed.
		EngineHost.Run(1f);
		Assert.True(item.rigidbody.velocity.y > speedWhenOff + 1f);
	}

	[Fact]
	public void MassOnAWeightSwitchSinksItAndOpensTheDoorOfItsSystem()
	{
		Physics.gravity = Vector3.zero;
		WeightSwitch plate = null;
		SwitchActionObject door = null;
		EngineHost.Build(() =>
		{
			GameObject plateObject = Make("Plate", new Vector3(0, 0, 0), typeof(BoxCollider), typeof(Rigidbody));
			plateObject.rigidbody.isKinematic = true;
			plate = plateObject.AddComponent<WeightSwitch>();
			plate.speed = 5f;
			WeightMeasurer measurer = Trigger("Measurer", new Vector3(0, 1, 0), new Vector3(4, 2, 4)).AddComponent<WeightMeasurer>();
			measurer.weightSwitch = plate;

			GameObject doorObject = Make("Door", new Vector3(10, 0, 0), typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource));
			doorObject.rigidbody.isKinematic = true;
			door = doorObject.AddComponent<SwitchActionObject>();
			door.transOpenVector = Vector3.up;
			door.transOpenDistance = 4f;
			door.speed = 5f;

			SwitchSystem system = Make("System", Vector3.zero, typeof(AudioSource)).AddComponent<SwitchSystem>();
			system.weightSwitch = plate;
			system.engineWheels = new GameObject[0];
			system.activableObjects = new[] { door };
		});
		// Made after Build returns, inside the measurer's trigger. Mass 10 sinks the plate to -1,
		// which is not enough for IsActivated, so the door stays at 0.
		MovableItem light = Item(new Vector3(0, 1, 0), 10f);
		EngineHost.Run(1f);
		Assert.Equal(-1f, plate.transform.position.y, 1);
		Assert.False(plate.IsActivated());
		Assert.Equal(0f, door.transform.position.y, 2);

		// Adds 15 more, for 25 in all. The expected depths match 0.1 per unit of mass: 10 gives -1
		// and 25 gives -2.5. At this load the switch reports activated and the door rises its full
		// 4 units.
		Item(new Vector3(0, 1.2f, 0), 15f);
		EngineHost.Run(2f);
		Assert.Equal(-2.5f, plate.transform.position.y, 1);
		Assert.True(plate.IsActivated());
		Assert.Equal(4f, door.transform.position.y, 1);
		Assert.Empty(EngineHost.Exceptions);
	}
}
