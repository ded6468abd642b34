using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The port after Play (seed 4: three-high targets near the West aisle keep the runs
/// short; any seed works), run through the example's own steps: moves stand in for the straddles'
/// wheels (their TrackPoint onto the point the AI steers for, facing the way they go) and for the
/// cranes' hook joints (the hook hangs at the cart's height less the joint's limit).</summary>
static class PortChain
{
	public static GlobalCameraControl Play(int frames)
	{
		Scenes.Load("port");
		UnityEngine.Random.seed = 4;
		Host.RunFrames(5);
		GUI.Click("Play");
		Host.RunFrames(frames);
		return (GlobalCameraControl)UnityEngine.Object.FindObjectOfType(typeof(GlobalCameraControl));
	}

	static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

	static void Move(string name, Vector3 p, float heading)
	{
		Assert.Null(Program.Step("move=" + name + ":" + F(p.x) + "," + F(p.y) + "," + F(p.z) + "," + F(heading)));
	}

	/// <summary>Straddle n (the nth Straddle(Clone)) with its origin at p, facing heading; a frame.</summary>
	public static void Place(int n, Vector3 p, float heading)
	{
		Move("Straddle(Clone)#" + n, new Vector3(p.x, 32, p.z), heading);
		Host.Frame();
	}

	/// <summary>Straddle n driven so that its TrackPoint is on p; a frame.</summary>
	public static void Drive(int n, StraddleAI ai, Vector3 p)
	{
		Vector3 d = p - ai.TrackPiont.position;
		float heading = Mathf.Abs(d.x) + Mathf.Abs(d.z) < 0.01f ? ai.transform.eulerAngles.y : Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
		Place(n, p - Quaternion.Euler(0, heading, 0) * ai.TrackPiont.localPosition, heading);
	}

	/// <summary>Drives onto each next point while the AI stays in its state, a frame each.</summary>
	public static void Follow(int n, StraddleAI ai, Func<bool> still, Func<Vector3> next)
	{
		for (int i = 0; still(); i++)
		{
			Assert.True(i < 60, "stuck");
			Drive(n, ai, next());
		}
	}

	public static void RunWhile(Func<bool> still)
	{
		for (int i = 0; still(); i++)
		{
			Assert.True(i < 1500, "stuck");
			Host.Frame();
		}
	}

	/// <summary>From Play to its yard target: the network path to the row's start, the spline into
	/// the row, then over the stack along the row.</summary>
	public static void ToStack(int n, StraddleAI ai)
	{
		RunWhile(() => ai.OpState != StraddleOpStates.NetworkMove || !ai.OnNetwork);
		Follow(n, ai, () => ai.OpState == StraddleOpStates.NetworkMove, () => (Vector3)ai.NetworkWPs[ai.NetworkWPsIndex]);
		Host.Frame();
		Follow(n, ai, () => ai.OpState == StraddleOpStates.MoveToPoint, () => ai.WayPoints[ai.CurrentWaypoint]);
		Place(n, ai.myTarget.Container.position, 90);
	}

	/// <summary>Lifts the target, leaves the row, and takes the network to the crane lane's start.</summary>
	public static void PickAndGoToLane(int n, StraddleAI ai)
	{
		RunWhile(() => ai.OpState == StraddleOpStates.PickUpContainer);
		Drive(n, ai, ai.myTarget.ExitPoint);
		// The drive to the lane takes longer than these moves: by then its crane stands at its row.
		RunWhile(() => ai.theCrane.GetComponent<AI_Crane>().curState == CraneOpStates.Start);
		RunWhile(() => ai.HighState != HighLevelStates.CraneDrop || !ai.OnNetwork);
		Follow(n, ai, () => ai.OpState == StraddleOpStates.NetworkMove, () => ai.OnNetwork ? (Vector3)ai.NetworkWPs[ai.NetworkWPsIndex] : ai.TrackPiont.position);
		Follow(n, ai, () => ai.mtcwp < 6, () => GameObject.Find("P" + Math.Max(ai.mtcwp, 1)).transform.position + ai.LaneOffset);
	}

	/// <summary>Once the crane ahead is clear, to the drop point, where the AI lowers the container
	/// and lets it go; gives back the container.</summary>
	public static Transform Drop(int n, StraddleAI ai)
	{
		Transform carried = ai.GetComponent<DriveStraddle>().CarriedContainer.transform;
		RunWhile(() => !ai.IsCraneClear());
		Drive(n, ai, ai.DropPoint);
		RunWhile(() => ai.GetComponent<DriveStraddle>().CarriedContainer != null);
		return carried;
	}

	/// <summary>Out of the lane by P6, back to a yard pickup, and on to its first network point.</summary>
	public static void Leave(int n, StraddleAI ai)
	{
		Drive(n, ai, GameObject.Find("P6").transform.position + ai.LaneOffset);
		RunWhile(() => ai.HighState != HighLevelStates.YardPickup || !ai.OnNetwork);
		Drive(n, ai, (Vector3)ai.NetworkWPs[0]);
	}

	/// <summary>Crane n's hook moved so that its ContainerProxy (the AI's hook centre) is at x, y,
	/// under the cart on the crane's z; the joint's limit stays within CraneControl's 7.5 to 32.65.</summary>
	public static void Hook(int n, CraneControl crane, float x, float y)
	{
		float hookY = y + crane.hook.transform.position.y - crane.hookCenter.position.y;
		Assert.InRange(crane.wholeCart.position.y - hookY, 7.5f, 32.65f);
		Move("Spreader(Clone)#" + n, new Vector3(x, hookY, crane.theCrane.position.z), 0);
	}
}

/// <summary>Jobs 10 and 11: the straddle carrier in the port scene (level 4), by its AI and by hand,
/// with moves standing in for the vehicle physics.</summary>
public class StraddleTests
{
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>Job 10: after Play each straddle takes the top of the highest column of its row,
	/// follows the network and spline, picks it with four clamps, leaves the row, takes its crane
	/// lane, waits while the crane ahead is busy and sets the container under its crane's spreader,
	/// then drives on by P6 (its bubble clear of what it set down); a vehicle in its safety bubble
	/// cuts the gas and brakes.</summary>
	[Fact]
	public void StraddlesPickFromTheYardDropUnderTheirCranesAndStopForVehicles()
	{
		GlobalCameraControl gcc = PortChain.Play(2);
		Globals g = (Globals)UnityEngine.Object.FindObjectOfType(typeof(Globals));
		for (int n = 1; n <= 2; n++)
		{
			Transform s = gcc.Drivables[3 + n];
			StraddleAI ai = s.GetComponent<StraddleAI>();
			DriveStraddle drive = s.GetComponent<DriveStraddle>();
			Assert.Same(s.gameObject, Host.Find("Straddle(Clone)", n - 1));
			Assert.Same(gcc.Drivables[n - 1], ai.theCrane);

			// The target: column 4, the highest with a stack, and the top container there, by raycast.
			PortChain.ToStack(n, ai);
			Assert.Equal(4, ai.myTarget.col);
			int height = ((ContBlock)g.g_Cont[ai.block - 1]).rows[ai.row - 1].cols[3];
			Transform target = ai.myTarget.Container;
			Near(g.CalcContainerPosition(ai.block, ai.row, 4, height), target.position);
			// Forty spline samples, the last on the stack (the alignment point appended after them).
			Assert.Equal(41, ai.NumWaypoints);
			Near(new Vector3(target.position.x, 32, target.position.z), ai.WayPoints[39]);
			Assert.Equal(StraddleOpStates.PickUpContainer, ai.OpState);

			// Lowered until all four clamps hold it, lifted, out of the row to the lane.
			PortChain.PickAndGoToLane(n, ai);
			Assert.Equal(target.gameObject, drive.CarriedContainer);
			Assert.Equal(drive.Implement, target.parent);
			foreach (Collider clamp in new[] { drive.FrontLeftClamp, drive.FrontRightClamp, drive.BackLeftClamp, drive.BackRightClamp })
				Assert.Equal(target.gameObject, clamp.GetComponent<ImplementClamp>().AttachedTo);
			Assert.True(drive.Implement.localPosition.y >= 8.3f);
			Near(new Vector3(114.8f, 32, ai.theCrane.position.z + 4.3f), ai.DropPoint);
			Host.Frame();
			if (n == 1) Assert.Equal("Crane Is Not Clear", s.GetComponent<GlobalInterface>().ObjectText);

			// Set down on the ground under the crane's hook (on the crane's z), and the straddle goes on.
			Assert.Same(target, PortChain.Drop(n, ai));
			Assert.Null(target.parent);
			Near(new Vector3(114.8f, target.position.y, ai.theCrane.position.z), target.position);
			Assert.InRange(target.position.y, 31.95f, 32.05f);
			Assert.InRange(drive.Implement.localPosition.y, 2.6f, 2.66f);
			Host.RunFrames(30);
			Assert.False(((VehicleCollision)s.GetComponentInChildren(typeof(VehicleCollision))).collisionOverallStatus);
			Assert.True(drive.controls.gas > 0);
			PortChain.Leave(n, ai);
		}

		// A vehicle (the tractor) in the safety bubble: gas cut, brakes on, the AI holds.
		Transform last = gcc.Drivables[5];
		gcc.Drivables[3].position = last.TransformPoint(0, 0, 10);
		Host.RunFrames(2);
		Assert.Equal(0, last.GetComponent<DriveStraddle>().controls.gas);
		Assert.True(last.GetComponent<DriveStraddle>().colliders.left1Coll.brakeTorque > 0);
		Assert.Equal("Avoiding a Collision", last.GetComponent<GlobalInterface>().ObjectText);
	}

	/// <summary>Job 11: taken over with ToggleDriveable, the straddle moves its implement within
	/// 2.5..9.5, passes gas, steer, reverse and brake to its wheels, picks and drops a container, and
	/// draws its panels; released, it ignores the controls.</summary>
	[Fact]
	public void StraddleByHandDrivesLiftsPicksAndDrawsItsPanels()
	{
		GlobalCameraControl gcc = PortChain.Play(2);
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
		Assert.Equal(0, drive.colliders.left1Coll.motorTorque);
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
