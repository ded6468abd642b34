using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 and 11: the straddle carrier in the port scene (level 4), by its AI and by hand,
/// with moves standing in for the vehicle physics.</summary>
public class StraddleTests
{
	/// <summary>Loads the port with seed 4 (a three-high target near West500 keeps the AI run
	/// short; any seed works) and presses Play.</summary>
	static GlobalCameraControl PlayPort(int frames)
	{
		Scenes.Load("port");
		UnityEngine.Random.seed = 4;
		Host.RunFrames(5);
		GUI.Click("Play");
		Host.RunFrames(frames);
		return (GlobalCameraControl)UnityEngine.Object.FindObjectOfType(typeof(GlobalCameraControl));
	}

	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>Moves the straddle onto each next point while the AI stays in its state, a frame each.</summary>
	static void Follow(Transform straddle, Func<bool> still, Func<Vector3> next)
	{
		for (int i = 0; still(); i++)
		{
			Assert.True(i < 60, "stuck");
			straddle.position = next();
			Host.Frame();
		}
	}

	static void RunWhile(Func<bool> still)
	{
		for (int i = 0; still(); i++)
		{
			Assert.True(i < 600, "stuck");
			Host.Frame();
		}
	}

	/// <summary>Job 10: after Play the straddle takes the top of the highest column of its row,
	/// follows the network and spline, picks it with four clamps, leaves the row, carries it along
	/// its crane lane and drops it there; a vehicle in its safety bubble cuts the gas and brakes.</summary>
	[Fact]
	public void StraddleAIPicksFromTheYardDropsAtItsCraneAndStopsForVehicles()
	{
		GlobalCameraControl gcc = PlayPort(55);
		Transform s = gcc.Drivables[4];
		StraddleAI ai = s.GetComponent<StraddleAI>();
		DriveStraddle drive = s.GetComponent<DriveStraddle>();
		Globals g = (Globals)UnityEngine.Object.FindObjectOfType(typeof(Globals));

		// The target: column 4, the highest with a stack, and the top container there, by raycast.
		Assert.Equal(HighLevelStates.YardPickup, ai.HighState);
		Assert.Equal(StraddleOpStates.NetworkMove, ai.OpState);
		Assert.Equal(4, ai.myTarget.col);
		int height = ((ContBlock)g.g_Cont[ai.block - 1]).rows[ai.row - 1].cols[3];
		Transform target = ai.myTarget.Container;
		Near(g.CalcContainerPosition(ai.block, ai.row, 4, height), target.position);

		// The network path to the row's start point, then the spline into the row up to the stack.
		Follow(s, () => ai.OpState == StraddleOpStates.NetworkMove, () => (Vector3)ai.NetworkWPs[ai.NetworkWPsIndex]);
		Host.Frame();
		Assert.Equal(40, ai.NumWaypoints);
		Near(ai.myTarget.AlignmentPoint, ai.WayPoints[39]);
		Follow(s, () => ai.OpState == StraddleOpStates.MoveToPoint, () => ai.WayPoints[ai.CurrentWaypoint]);
		Assert.Equal(StraddleOpStates.AlignAtPoint, ai.OpState);

		// Aligned over the stack, turned along the row: it lowers the implement, clamps and lifts.
		s.position = new Vector3(target.position.x, 32, target.position.z);
		s.rotation = Quaternion.Euler(0, 90, 0);
		Host.Frame();
		RunWhile(() => ai.OpState == StraddleOpStates.PickUpContainer);
		Assert.Equal(StraddleOpStates.MoveToExit, ai.OpState);
		Assert.Equal(target.gameObject, drive.CarriedContainer);
		foreach (Collider clamp in new[] { drive.FrontLeftClamp, drive.FrontRightClamp, drive.BackLeftClamp, drive.BackRightClamp })
			Assert.Equal(target.gameObject, clamp.GetComponent<ImplementClamp>().AttachedTo);
		Assert.Equal(drive.Implement, target.parent);
		Assert.True(drive.Implement.localPosition.y >= 8.3f);

		// Out of the row, then by network to the crane approach and along lane 2 past P1..P5.
		s.position = ai.myTarget.ExitPoint;
		Host.RunFrames(3);
		Assert.Equal(HighLevelStates.CraneDrop, ai.HighState);
		Follow(s, () => ai.OpState == StraddleOpStates.NetworkMove, () => ai.OnNetwork ? (Vector3)ai.NetworkWPs[ai.NetworkWPsIndex] : s.position);
		Near(new Vector3(150, 32, 400), s.position);
		Host.Frame();
		Near(new Vector3(114.8f, 32, ai.theCrane.position.z + 4.3f), ai.DropPoint);
		s.rotation = Quaternion.identity;
		Follow(s, () => ai.mtcwp < 6, () => GameObject.Find("P" + ai.mtcwp).transform.position + new Vector3(-6.2f, 0, 0));
		// Past P5 it waits while the crane ahead is busy, and its panel says so.
		Host.Frame();
		Assert.Equal("Crane Is Not Clear", s.GetComponent<GlobalInterface>().ObjectText);

		// At the drop point it lowers the container and lets it go, then leaves by P6.
		s.position = ai.DropPoint;
		RunWhile(() => drive.CarriedContainer != null);
		Assert.Null(target.parent);
		Near(new Vector3(ai.DropPoint.x, target.position.y, ai.DropPoint.z), target.position);
		Assert.InRange(drive.Implement.localPosition.y, 2.6f, 2.66f);
		s.position = GameObject.Find("P6").transform.position + new Vector3(-6.2f, 0, 0);
		Host.RunFrames(2);
		Assert.Equal(HighLevelStates.YardPickup, ai.HighState);

		// A vehicle (the tractor) in the safety bubble: gas cut, brakes on, the AI holds.
		gcc.Drivables[3].position = s.TransformPoint(0, 0, 9);
		Host.RunFrames(2);
		Assert.Equal(0, drive.controls.gas);
		Assert.True(drive.colliders.left1Coll.brakeTorque > 0);
		Assert.Equal("Avoiding a Collision", s.GetComponent<GlobalInterface>().ObjectText);
	}

	/// <summary>Job 11: taken over with ToggleDriveable, the straddle moves its implement within
	/// 2.5..9.5, passes gas, steer, reverse and brake to its wheels, picks and drops a container, and
	/// draws its panels; released, it ignores the controls.</summary>
	[Fact]
	public void StraddleByHandDrivesLiftsPicksAndDrawsItsPanels()
	{
		GlobalCameraControl gcc = PlayPort(2);
		for (int i = 0; i < 5; i++)
		{
			Input.PressButton("ToggleDriveable");
			Host.RunFrames(2);
		}
		Transform s = gcc.Drivables[4];
		DriveStraddle drive = s.GetComponent<DriveStraddle>();
		Assert.True(s.GetComponent<GlobalInterface>().isControlled);
		string[] drawn = GUI.Drawn.Select(e => e.kind + " " + e.text).ToArray();
		foreach (string e in new[] { "Box Controls", "Label Throttle: ", "Label Brake: ", "Label Steer: ", "Box Status", "Box View", "Button Back", "Label Forward", "Label Picking Up Containers" })
			Assert.Contains(e, drawn);

		// The implement stops short of 9.5 going up.
		Input.SetAxis("Implement", 1);
		Host.RunFrames(30);
		Assert.InRange(drive.Implement.localPosition.y, 9.45f, 9.5f);

		// Over the top of a three-high stack, turned along its row: lowered until the clamps take it.
		Globals g = (Globals)UnityEngine.Object.FindObjectOfType(typeof(Globals));
		int row = Enumerable.Range(4, 15).First(r => ((ContBlock)g.g_Cont[0]).rows[r - 1].cols[0] == 3);
		s.position = g.CalcContainerPosition(1, row, 1, 1);
		s.rotation = Quaternion.Euler(0, 90, 0);
		Input.SetAxis("Implement", -1);
		Input.SetAxis("Mouse ScrollWheel", -1);
		Host.RunFrames(15);
		Input.SetAxis("Implement", 0);
		Input.SetAxis("Mouse ScrollWheel", 0);
		Input.PressButton("Pickup");
		Host.RunFrames(2);
		GameObject top = drive.FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		Assert.Equal(top, drive.CarriedContainer);
		Near(g.CalcContainerPosition(1, row, 1, 3), top.transform.position);
		Input.SetAxis("Implement", 1);
		Host.RunFrames(5);
		Assert.Equal(drive.Implement, top.transform.parent);
		Assert.True(top.transform.position.y > g.CalcContainerPosition(1, row, 1, 3).y);
		Input.PressButton("Pickup");
		Host.RunFrames(2);
		Assert.Null(drive.CarriedContainer);
		Assert.Null(top.transform.parent);

		// ... and stops short of 2.5 going down.
		Input.SetAxis("Implement", -1);
		Input.SetAxis("Mouse ScrollWheel", -1);
		Host.RunFrames(75);
		Assert.InRange(drive.Implement.localPosition.y, 2.5f, 2.6f);
		Input.SetAxis("Implement", 0);
		Input.SetAxis("Mouse ScrollWheel", 0);

		// Keys first, then the pedal and wheel axes, reverse and brake, on the wheel colliders.
		Input.SetAxis("KeyGas", 1);
		Input.SetAxis("KeyTurn", -1);
		Host.RunFrames(2);
		Assert.Equal(15, drive.colliders.left1Coll.motorTorque);
		Assert.Equal(-35, drive.colliders.right1Coll.steerAngle);
		Assert.Equal(35, drive.colliders.left4Coll.steerAngle);
		Input.SetAxis("KeyGas", 0);
		Input.SetAxis("KeyTurn", 0);
		Input.SetAxis("Gas", 0.6f);
		Input.SetAxis("Steer", 0.5f);
		Input.PressButton("ReverseToggle");
		Host.RunFrames(3);
		Assert.Equal(-3, drive.colliders.right1Coll.motorTorque, 3);
		Assert.Equal(17.5f, drive.colliders.left1Coll.steerAngle);
		Assert.Contains(GUI.Drawn, e => e.kind == "Label" && e.text == "Reverse");
		Input.PressButton("Brake");
		Host.RunFrames(1);
		Assert.Equal(0, drive.controls.gas);
		Host.RunFrames(1);
		Assert.True(drive.colliders.left1Coll.brakeTorque > 0);
		Host.RunFrames(1);
		Assert.Equal(0, drive.colliders.left1Coll.brakeTorque);

		// The view pad turns the cabin camera.
		GUI.Click("Back");
		Host.RunFrames(1);
		Assert.Equal(179.9f, drive.CabinCamera.transform.localEulerAngles.y, 3);

		// Released to the next vehicle, it no longer takes the controls.
		Input.PressButton("ToggleDriveable");
		Host.RunFrames(2);
		Assert.False(s.GetComponent<GlobalInterface>().isControlled);
		float y = drive.Implement.localPosition.y;
		Input.SetAxis("Implement", 1);
		Host.RunFrames(3);
		Assert.Equal(y, drive.Implement.localPosition.y);
	}
}
