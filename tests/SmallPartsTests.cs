/*
 * Builds a scene inside Host.Build with only the objects a component's code reads, advances it
 * with Host.RunFrames or Host.Frame, and then checks positions, flags, exceptions or console
 * output. Every test starts with Host.Reset, so nothing from an earlier scene carries over.
 * Printed captures what a run writes to the console, which is how the collision logs and the
 * impact sound are observed. Body makes a root object with a Rigidbody and a box, for the pieces
 * that must move under physics.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 24: the small parts that fit no scene's flow, and job 23's MiniMap, on the fewest objects their code reads.</summary>
public class SmallPartsTests
{
	/// <summary>What run printed (sounds are printed by the stand-in).</summary>
	static string Printed(Action run)
	{
		// The earlier writer is kept and restored in finally, so console output goes back to it
		// even when run throws.
		TextWriter keep = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { run(); }
		finally { Console.SetOut(keep); }
		return printed.ToString();
	}

	/// <summary>
	/// The box gets false where the implement, bubble and exit boxes get true.
	/// </summary>
	static GameObject Body(string name, float x, float y, float z, Vector3 size)
	{
		GameObject go = Scenes.Obj(name, null, x, y, z);
		go.AddComponent<Rigidbody>();
		Scenes.Box(go, size, false);
		return go;
	}

	[Fact]
	public void Container2FollowsTheImplementWhilePickupModeIsOnAndIsDroppedWhenItIsOff()
	{
		Host.Reset();
		DriveStraddle straddle = null;
		GameObject container = null;
		Host.Build(() =>
		{
			straddle = new GameObject("Straddle").AddComponent<DriveStraddle>();
			straddle.enabled = false; // only its PickupMode is read
			Scenes.Box(Scenes.Obj("Implement", straddle.transform, 0, 5, 0), new Vector3(3, 1, 6), true);
			container = new GameObject("Container");
			container.AddComponent<Rigidbody>();
			GameObject box = Scenes.Obj("Box", container.transform, 0, 4, 0);
			Scenes.Box(box, new Vector3(2.4f, 2.6f, 6), false);
			box.AddComponent<Container2Script>();
		});
		Host.RunFrames(1);
		// The first frame lets the container settle on the implement. Moving the straddle to x 10
		// must then carry the container to (10, 2, 0) and keep its body kinematic.
		straddle.transform.position = new Vector3(10, 0, 0);
		Host.RunFrames(1);
		Assert.Equal(new Vector3(10, 2, 0), container.transform.position);
		Assert.True(container.rigidbody.isKinematic);

		// With PickupMode off, the next frame lets the container go, so the later move to x 20
		// leaves it at x 10 and its body no longer kinematic.
		straddle.PickupMode = false;
		Host.RunFrames(1);
		straddle.transform.position = new Vector3(20, 0, 0);
		Host.RunFrames(1);
		Assert.Equal(new Vector3(10, 2, 0), container.transform.position);
		Assert.False(container.rigidbody.isKinematic);
	}

	[Fact]
	public void CarriedContainerBehaviorLogsWhatTheCarriedContainerHits()
	{
		Host.Reset();
		GameObject container = null;
		Host.Build(() =>
		{
			container = Body("Container", 0, 0, 0, new Vector3(2.4f, 2.6f, 6));
			Scenes.Box(Scenes.Obj("Truck", null, 0, 0, 10), new Vector3(3, 2, 12), false);
		});
		Host.RunFrames(1);
		// The behaviour is added only after the first frame, when the container still sits clear
		// of the truck.
		container.AddComponent<CarriedContainerBehavior>();
		// At z 3 the container's 6-long box spans z 0 to 6 and reaches into the truck's box, which
		// spans z 4 to 16, so the next frames report the contact.
		container.transform.position = new Vector3(0, 0, 3);

		string printed = Printed(() => Host.RunFrames(2));

		Assert.Contains("BadCollision withTruck", printed);
		Assert.Contains("Container hit Truck", printed);
	}

	[Fact]
	public void TrackedContainerIsMarkedOnceParentedAndStaysMarked()
	{
		Host.Reset();
		TrackedContainer tracked = null;
		GameObject spreader = null;
		Host.Build(() =>
		{
			tracked = new GameObject("Container").AddComponent<TrackedContainer>();
			spreader = new GameObject("Spreader");
		});
		Host.RunFrames(1);
		Assert.False(tracked.pickedUpByCrane);
		// Being a child of the spreader for a single frame is enough to set the flag, and clearing
		// the parent afterwards does not reset it.
		tracked.transform.parent = spreader.transform;
		Host.RunFrames(1);
		tracked.transform.parent = null;
		Host.RunFrames(1);
		Assert.True(tracked.pickedUpByCrane);
	}

	[Fact]
	public void VehicleCollisionIgnoresItsParentCountsOnlyVehiclesWithGlobalsAndClearsHalfASecondAfterTheLastContact()
	{
		Host.Reset();
		VehicleCollision bubble = null;
		GameObject car = null;
		Globals globals = null;
		Host.Build(() =>
		{
			GameObject truck = Scenes.Obj("RoadTruck", null, 0, 0, 0);
			Scenes.Box(truck, new Vector3(4, 4, 4), false);
			GameObject probe = Scenes.Obj("SafetyBubble", truck.transform, 0, 0, 0);
			Scenes.Box(probe, new Vector3(12, 4, 12), true);
			bubble = probe.AddComponent<VehicleCollision>();
			car = Body("Car", 50, 0, 0, new Vector3(4, 4, 4));
			globals = new GameObject("Globals").AddComponent<Globals>();
		});
		// The truck's own box lies inside the bubble, yet the overall status stays false, so the
		// bubble's parent is not counted.
		Host.RunFrames(2);
		Assert.False(bubble.collisionOverallStatus);

		// The bubble spans x -6 to 6 and the car's box now spans x 3 to 7, so they overlap.
		car.transform.position = new Vector3(5, 0, 0);
		Host.RunFrames(2);
		Assert.True(bubble.collisionStatus && bubble.collisionOverallStatus);
		car.transform.position = new Vector3(50, 0, 0);
		// Both flags still hold 20 frames after the car leaves, and they are clear 10 frames
		// later, so the clear falls between those two counts.
		Host.RunFrames(20);
		Assert.True(bubble.collisionStatus && bubble.collisionOverallStatus);
		Host.RunFrames(10);
		Assert.False(bubble.collisionStatus || bubble.collisionOverallStatus);

		// Once Globals is set, the overall status still rises on overlap, but collisionStatus
		// waits until the car is registered through addVehicle.
		bubble.GlobalsScript = globals;
		car.transform.position = new Vector3(5, 0, 0);
		Host.RunFrames(2);
		Assert.True(bubble.collisionOverallStatus);
		Assert.False(bubble.collisionStatus);
		globals.addVehicle(car.transform);
		Host.RunFrames(1);
		Assert.True(bubble.collisionStatus);
	}

	[Fact]
	public void DestroyerRemovesTheWholeObjectThatEntersIt()
	{
		Host.Reset();
		GameObject truck = null, trailer = null;
		Host.Build(() =>
		{
			Scenes.Box(Scenes.Obj("TruckExit", null, 0, 0, 0), new Vector3(10, 10, 10), true).gameObject.AddComponent<Destroyer>();
			truck = Scenes.Obj("RoadTruck", null, 50, 0, 0);
			truck.AddComponent<Rigidbody>();
			trailer = Scenes.Obj("Trailer", truck.transform, 50, 0, -8);
			Scenes.Box(trailer, new Vector3(3, 3, 10), false);
		});
		Host.RunFrames(1);
		Assert.True(truck != null);

		// Only the trailer carries a collider, and the check below expects the root truck to be
		// removed with it.
		truck.transform.position = new Vector3(0, 0, 8);
		Host.RunFrames(1);

		// Unity's overloaded == reports destroyed objects as null, so both objects are gone while
		// the exit remains.
		Assert.True(truck == null && trailer == null);
		Assert.True(GameObject.Find("TruckExit") != null);
	}

	[Fact]
	public void ContainerScriptSoundsItsImpactsOnlyAfterTheFirstSecond()
	{
		Host.Reset();
		GameObject ground = null;
		Host.Build(() =>
		{
			// At y 1.3, half of its 2.6 height, the container's base lies in the ground's plane,
			// so it touches the ground in the very first frame.
			GameObject container = Body("Container", 0, 1.3f, 0, new Vector3(2.4f, 2.6f, 6));
			container.AddComponent<AudioSource>();
			container.AddComponent<ContainerScript>().aclip_Cont2Con = Scenes.Sound("Cont2Con");
			ground = Scenes.Box(Scenes.Obj("Ground", null, 0, 0, 0), new Vector3(100, 0.2f, 100), false).gameObject;
		});
		// That first-frame contact must stay silent.
		Assert.DoesNotContain("[sound]", Printed(() => Host.RunFrames(1)));

		// The ground is taken away for 50 frames, and putting it back gives a fresh impact after
		// the quiet start has passed.
		ground.transform.position = new Vector3(0, -10, 0);
		Host.RunFrames(50);
		ground.transform.position = Vector3.zero;

		Assert.Contains("[sound] Cont2Con", Printed(() => Host.RunFrames(1)));
	}

	[Fact]
	public void MiniMapRendersItsCameraEveryFrame()
	{
		Host.Reset();
		MiniMap map = null;
		Host.Build(() =>
		{
			map = new GameObject("MiniMap").AddComponent<MiniMap>();
			map.MiniMapCam = new GameObject("MiniMapCam").AddComponent<Camera>();
		});
		// Three frames with a camera set must run without error before the camera is removed.
		Host.RunFrames(3);

		// The stand-in's Render draws nothing: with the camera taken away, the next frame's render
		// call shows that RenderTimer is still running.
		map.MiniMapCam = null;
		NullReferenceException e = Assert.Throws<NullReferenceException>(() => Host.Frame());
		Assert.Contains("MiniMap.RenderTimer", e.StackTrace);
	}
}
