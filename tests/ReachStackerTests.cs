/*
 * Helpers and tests that play the reach stacker scene through the test host. Play loads the scene,
 * clicks Play and hands back the coordinator, which the tests then use to reach the stacker, the
 * target container and the road trucks. LiftTarget and SetDown drive the stacker by keys and
 * Pickup presses but teleport it over the ground. DriveRoute teleports a truck along the network's
 * spline in place of its own driving. The returned grip offset from LiftTarget has to be passed to
 * SetDown so the carried container, not the stacker, lands over the chosen point.
 */
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

static class ReachStackerScene
{
	/// <summary>Loads the reachstacker scene and clicks Play, as the example does.</summary>
	public static ReachStackerArcadeCoordinator Play()
	{
		Scenes.Load("reachstacker");
		GUI.Click("Play");
		Host.RunFrames(2);
		return (ReachStackerArcadeCoordinator)Object.FindObjectOfType(typeof(ReachStackerArcadeCoordinator));
	}

	/// <summary>Lifts the container off its stack with the player's keys: raises and extends the boom
	/// until the clamps reach its top, moves the stacker on the ground so the spreader is over it,
	/// locks it (the Pickup button), backs off and lowers the boom until the container is just above
	/// the ground; gives back where the carried container sits from the stacker.</summary>
	public static Vector3 LiftTarget(ReachStackerArcadeCoordinator game, GameObject container)
	{
		// The implement is the moving boom end whose local offset below is taken as where the
		// clamps grip.
		Transform stacker = game.ReachStacker.transform, target = container.transform;
		Transform implement = game.ReachStacker.GetComponent<DriveReachStacker>().Implement.transform;
		Input.KeyDown(KeyCode.Keypad8);
		Input.KeyDown(KeyCode.Keypad9);
		// Keypad8 and Keypad9 are held together until the implement is 3.45 above the container's
		// origin, or for 2000 frames at most, so a stalled boom cannot hang the test.
		for (int i = 0; i < 2000 && implement.position.y < target.position.y + 3.45f; i++) Host.Frame();
		Input.KeyUp(KeyCode.Keypad8);
		Input.KeyUp(KeyCode.Keypad9);
		Host.RunFrames(2);
		// The clamp point is the implement-local offset (-0.1, -3.45, -0.77); its vector from the
		// stacker is used only in x and z to slide the stacker over the target.
		Vector3 reach = implement.TransformPoint(-0.1f, -3.45f, -0.77f) - stacker.position;
		stacker.position = new Vector3(target.position.x - reach.x, stacker.position.y, target.position.z - reach.z);
		Host.RunFrames(2);
		Input.PressButton("Pickup");
		Host.RunFrames(3);
		// Backing off three units along forward clears the stack before the boom is lowered.
		stacker.position -= stacker.forward * 3;
		Input.KeyDown(KeyCode.Keypad2);
		// Lowering stops once the container is at 32.02 or below, just above the ground level of
		// 32 used across these scenes.
		for (int i = 0; i < 2000 && target.position.y > 32.02f; i++) Host.Frame();
		Input.KeyUp(KeyCode.Keypad2);
		Host.RunFrames(2);
		// The offset is measured after two settle frames so SetDown can reuse it for the carried
		// container.
		return target.position - stacker.position;
	}

	/// <summary>Moves the stacker on the ground so that the container it carries is over p, and lets it go.</summary>
	public static void SetDown(ReachStackerArcadeCoordinator game, Vector3 grip, Vector3 p)
	{
		// Only x and z change, so the stacker keeps its height; with p equal to the truck's
		// ContainerPoint the container ends up straight above that point.
		game.ReachStacker.transform.position = new Vector3(p.x - grip.x, game.ReachStacker.transform.position.y, p.z - grip.z);
		Host.RunFrames(2);
		Input.PressButton("Pickup");
		Host.RunFrames(3);
	}

	/// <summary>Moves the truck through the waypoints of its current route, a frame each, standing in for its drive.</summary>
	public static void DriveRoute(Transform truck)
	{
		NetworkScript network = GameObject.Find("TruckNetwork").GetComponent<NetworkScript>();
		// splinePath is converted to a Vector3 array once, so the loop walks the route as it stood
		// when the call began.
		foreach (Vector3 p in network.splinePath.ToBuiltin(typeof(Vector3)))
		{
			// Unity's equality reports a destroyed object as null, so the walk stops once the
			// truck has left the scene.
			if (truck == null) return;
			truck.position = p;
			Host.Frame();
		}
	}
}

/// <summary>Job 4: the reach stacker game: +100 for lifting the target, (1-d)*500 for setting it on the truck, next truck, bounds.</summary>
public class ReachStackerGameTests
{
	[Fact]
	public void LiftAndDeliveryScoreSendTheTruckOffAndLeavingTheYardEndsTheGame()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		GameObject target = game.TargetContainer;
		Assert.StartsWith("Block10Row", target.name);
		Vector3 grip = ReachStackerScene.LiftTarget(game, target);
		// Lifting the target alone is worth 100.
		Assert.Equal(100, game.Score);

		AIRoadTruck truck = game.myRoadTruck.GetComponent<AIRoadTruck>();
		truck.transform.position = new Vector3(480, 32, 380);
		// The half-unit miss gives d = 0.5, so the score becomes 100 + (1 - 0.5) * 500 = 350; the
		// lower bound of 349 leaves room below that.
		ReachStackerScene.SetDown(game, grip, truck.ContainerPoint.position + new Vector3(0.5f, 0, 0));
		Assert.InRange(game.Score, 349, 350);
		Assert.True(truck.OkToGo);
		// Delivery spawns a second truck and a new target, which the next two checks confirm.
		Assert.Equal(2, game.RoadTrucks.length);
		Assert.NotSame(truck.transform, game.myRoadTruck);
		Assert.NotSame(target, game.TargetContainer);
		Assert.Contains(GUI.Drawn, e => e.text == "$" + game.Score);
		Assert.Contains(GUI.Drawn, e => e.text == "MinimapMarker");
		game.reachCamera.transform.position = game.TargetContainer.transform.position + new Vector3(-10, 20, 0);
		Host.RunFrames(1);
		// With the camera placed up and to one side of the new target, its arrow is expected fully
		// on screen, 32 being the arrow's height in this check.
		Assert.Contains(GUI.Drawn, e => e.text == "Arrow" && e.rect.y + 32 <= Screen.height);

		game.ReachStacker.transform.position = new Vector3(470, 32, 420);
		Host.RunFrames(2);
		// Stepping to z = 420 only draws the warning; the game keeps running until z = 450 ends
		// it.
		Assert.Contains(GUI.Drawn, e => e.text == "Get Back to Work!");
		game.ReachStacker.transform.position = new Vector3(470, 32, 450);
		Host.RunFrames(2);
		Assert.Contains(GUI.Drawn, e => e.text == "Final Score: " + game.Score);
	}

	[Fact]
	public async Task WithRowTenEmptiedNoTargetIsPickedAndTheGameRunsOn()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		// Emptying rows 4 to 9 of block 10, three levels each, leaves nothing the coordinator can
		// choose as a target.
		for (int r = 4; r < 10; r++) for (int l = 1; l <= 3; l++) Object.Destroy(GameObject.Find("Block10Row" + r + "Level" + l));
		// The frames run on a worker task bounded by ten seconds, so a target search that never
		// returns fails the test instead of blocking it.
		Task frames = Task.Run(() => Host.RunFrames(3));
		await Task.WhenAny(frames, Task.Delay(10000));
		Assert.True(frames.IsCompletedSuccessfully);
		Assert.Null(game.TargetContainer);
		Assert.Contains(GUI.Drawn, e => e.text == "$0");
	}
}

/// <summary>Job 5: driving the reach stacker by hand: gas, steer, reverse, brake, boom, camera, four-clamp pickup and drop.</summary>
public class ReachStackerDrivingTests
{
	[Fact]
	public void ControlsReachTheWheelsAndBoomAndTheClampsLockOneContainer()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		DriveReachStacker drive = game.ReachStacker.GetComponent<DriveReachStacker>();
		GameObject container = GameObject.Find("Block10Row6Level3");
		// With nothing under the clamps, Pickup must leave the stacker empty.
		Input.PressButton("Pickup");
		Host.RunFrames(3);
		Assert.Null(drive.CarriedContainer);
		ReachStackerScene.LiftTarget(game, container);
		// A held container is parented to the implement and made kinematic; the next Pickup
		// reverses both.
		Assert.Same(drive.Implement.transform, container.transform.parent);
		Assert.True(container.GetComponent<Rigidbody>().isKinematic);
		Input.PressButton("Pickup");
		Host.RunFrames(3);
		Assert.Null(container.transform.parent);
		Assert.False(container.GetComponent<Rigidbody>().isKinematic);

		Input.SetAxis("Gas", -1);
		Input.SetAxis("Steer", 0.5f);
		Input.PressButton("ReverseToggle");
		Input.PressButton("Fire3");
		Input.KeyDown(KeyCode.Keypad8);
		Input.KeyDown(KeyCode.Keypad9);
		Input.KeyDown(KeyCode.Keypad6);
		// After 1200 frames the boom and both extensions have reached their end stops, so the
		// exact values below are the limits.
		Host.RunFrames(1200);
		Assert.Equal(-10, drive.colliders.frontLeftColl.motorTorque);
		// A steer axis of 0.5 gives -25 on the rear wheel, so the rear wheels steer opposite to
		// the axis.
		Assert.Equal(-25, drive.colliders.rearLeftColl.steerAngle);
		Assert.Equal(1, drive.cameramode);
		Assert.InRange(drive.boom.localEulerAngles.x, 310.9f, 311);
		Assert.Equal(6.2f, drive.boomExtend.localPosition.z);
		Assert.Equal(-3.05f, drive.boomLeftExtension.localPosition.x, 4);
		Assert.Contains(GUI.Drawn, e => e.text == "Reverse");
		Assert.Contains(GUI.Drawn, e => e.text == "- 10.00");
		Input.PressButton("Brake");
		Host.RunFrames(1);
		// The brake holds 1.4 and cuts the gas only on the frame of the press; one frame later it
		// is back to 0.
		Assert.Equal(1.4f, drive.controls.brake, 4);
		Assert.Equal(0, drive.controls.gas);
		Host.RunFrames(1);
		Assert.Equal(0, drive.controls.brake);
	}
}

/// <summary>Job 6: road trucks drive their TruckNetwork route, wait, stop for a vehicle in the bubble, and can be driven by hand.</summary>
public class RoadTruckTests
{
	[Fact]
	public void ReverseToggleReversesAHandDrivenTruckAndReleasedGasDrivesNoWheel()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		DriveRoadTruck truck = game.myRoadTruck.GetComponent<DriveRoadTruck>();
		// Setting isControlled hands the truck to the player's inputs without the camera switch.
		truck.GetComponent<GlobalInterface>().isControlled = true;
		Input.SetAxis("Gas", -1);
		Input.PressButton("ReverseToggle");
		Host.RunFrames(4);
		// A reversed full gas reads as -30 on both the control value and the rear wheel torque.
		Assert.Equal(-1, truck.controls.direction);
		Assert.Equal(-30, truck.controls.gas);
		Assert.Equal(-30, truck.colliders.rearLeftColl.motorTorque);
		Input.SetAxis("Gas", 1);
		Host.RunFrames(2);
		// In reverse a positive gas axis produces no torque on the rear wheel.
		Assert.Equal(0, truck.colliders.rearLeftColl.motorTorque);
	}

	[Fact]
	public void WithoutARouteTheExitLegAndANetworkMoveEnd()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		AIRoadTruck truck = game.myRoadTruck.GetComponent<AIRoadTruck>();
		// After 250 frames the truck is heading for its wait spot; placing it at x = 425 lets the
		// parking leg begin.
		Host.RunFrames(250);
		truck.transform.position = new Vector3(425, 32, 380);
		Host.RunFrames(2);
		ReachStackerScene.DriveRoute(truck.transform);
		truck.OkToGo = true;
		// Clearing Nodes leaves the network without a route for the exit leg.
		GameObject.Find("TruckNetwork").GetComponent<NetworkScript>().Nodes = null;
		Host.RunFrames(160);
		Assert.Equal("MoveToExit", truck.GetComponent<GlobalInterface>().ObjectText);
		// StartCoroutine runs NetworkMove up to its first yield before returning, so CurTask can
		// be checked on the same line.
		truck.StartCoroutine(truck.NetworkMove(truck.ExitPoint));
		Assert.Equal(TaskStatus.NoTask, truck.CurTask);
	}

	[Fact]
	public void TruckParksWaitsForOkToGoStopsForAVehicleAndLeavesByTheExit()
	{
		ReachStackerArcadeCoordinator game = ReachStackerScene.Play();
		AIRoadTruck truck = game.myRoadTruck.GetComponent<AIRoadTruck>();
		GlobalInterface gi = truck.GetComponent<GlobalInterface>();
		// The trailer is expected to spawn at (376, 32, 380).
		Assert.Equal(new Vector3(376, 32, 380), GameObject.Find("Trailer(Clone)").transform.position);
		Host.RunFrames(250);
		Assert.Equal("Move To Parking Wait Spot", gi.ObjectText);
		truck.transform.position = new Vector3(425, 32, 380);
		Host.RunFrames(2);
		Assert.Equal("Moving To Parking Spot", gi.ObjectText);
		Assert.True(truck.DriveScript.controls.gas > 0);
		// A stacker six units to the side is inside the truck's stopping bubble: gas drops to zero
		// and the brake engages.
		game.ReachStacker.transform.position = truck.transform.position + new Vector3(6, 0, 0);
		Host.RunFrames(2);
		Assert.Equal(0, truck.DriveScript.controls.gas);
		Assert.True(truck.DriveScript.controls.brake > 0);
		Vector3 grip = ReachStackerScene.LiftTarget(game, game.TargetContainer);
		Host.RunFrames(30);
		ReachStackerScene.DriveRoute(truck.transform);
		Assert.Equal("Wait for Container", gi.ObjectText);
		ReachStackerScene.SetDown(game, grip, truck.ContainerPoint.position);
		Assert.True(truck.OkToGo);
		// After 135 frames the truck still waits and after 20 more it leaves, so the wait after
		// OkToGo falls between those counts.
		Host.RunFrames(135);
		Assert.Equal("Wait for Container", gi.ObjectText);
		Host.RunFrames(20);
		Assert.Equal("MoveToExit", gi.ObjectText);
		ReachStackerScene.DriveRoute(truck.transform);
		Host.RunFrames(1);
		// Unity's null check is used because the truck object is destroyed at the exit.
		Assert.True(truck == null);
	}
}
