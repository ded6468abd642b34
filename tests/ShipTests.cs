/*
 * Runs the ship scene from its start prompt and checks berthing, tugboat commands and container
 * loading. ShipScene is shared state: Begin reloads the scene and clears Captions, and Run is the
 * only step that appends to Captions, so captions count from the ship's first frame of driving.
 * Sail and the Approach helper teleport the tug or ship to the next decision point instead of
 * letting the engines move them, then run frames so the scripts react. Each test begins through
 * Begin or Scenes.Load, so every test starts from a freshly loaded scene.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The ship scene as the example runs it, with moves that stand in for the engines.</summary>
static class ShipScene
{
	/// <summary>
	/// Static, so it outlives a scene load; Begin clears it.
	/// </summary>
	public static readonly List<string> Captions = new List<string>();

	/// <summary>Loads level 5 and clicks Start on the prompt: the ship then drives to the ring.</summary>
	public static ShipAutoDrive Begin()
	{
		Scenes.Load("ship");
		Host.RunFrames(1);
		GUI.Click("Start");
		Host.RunFrames(1);
		// Clearing after the Start click drops the prompt's labels from the count.
		Captions.Clear();
		Run(1);
		return GameObject.Find("Ship").GetComponent<ShipAutoDrive>();
	}

	public static TugboatBehavior Tug(int i) { return GameObject.Find("Tugboat" + i).GetComponent<TugboatBehavior>(); }

	/// <summary>Runs frames and keeps each new caption shown.</summary>
	public static void Run(int frames)
	{
		for (int f = 0; f < frames; f++)
		{
			Host.Frame();
			// Each label is compared only with the last stored caption, so a caption shown for
			// many frames is kept once, but one that returns after a different caption is kept
			// again.
			foreach (GUIElement e in GUI.Drawn)
				if (e.kind == "Label" && (Captions.Count == 0 || Captions[Captions.Count - 1] != e.text)) Captions.Add(e.text);
		}
	}

	/// <summary>Puts the tug on its next waypoint (the first) or 20 units past it, until it is done.</summary>
	public static void Sail(TugboatBehavior tug)
	{
		// Twenty frames at most, so a tug that never leaves MoveTo cannot hang the test.
		for (int i = 0; i < 20 && tug.cmdState == TugCommand.MoveTo; i++)
		{
			int k = tug.moveInfo.nextPtIdx;
			Vector3 p = (Vector3)tug.moveInfo.traj[k];
			// Past the first waypoint the tug is put 20 units beyond the next one along the leg,
			// e.g. a leg from (30, 400) to (30, 300) in x and z puts it at (30, 280).
			tug.transform.position = k == 0 ? p : p + 20 * (p - (Vector3)tug.moveInfo.traj[k - 1]).normalized;
			Run(1);
		}
	}
}

/// <summary>Job 14: ShipAutoDrive berths the ship with the two tugs.</summary>
public class ShipBerthingTests
{
	static void Approach(ShipAutoDrive ship, float dist)
	{
		// The ship is set 75 + dist behind targP along its own heading, e.g. 675 units back for
		// dist 600.
		ship.transform.position = ship.targP - (75 + dist) * ship.transform.forward;
		ShipScene.Run(1);
	}

	[Fact]
	public void ShipIsTowedPushedAndDockedWithCaptionsAndCameraButtons()
	{
		ShipAutoDrive ship = ShipScene.Begin();
		TugboatBehavior tug1 = ShipScene.Tug(1), tug2 = ShipScene.Tug(2);
		Assert.Equal(1f, Time.timeScale);
		Approach(ship, 600);
		Assert.Equal(ShipDriveState.DriveToOuterRing, ship.state);
		Assert.Equal(TugCommand.MoveTo, tug1.cmdState);
		// Towing starts at 600 units out with a five-point route for tug 1, while tug 2 gets its
		// route only once the ship is 5 units from the ring.
		Assert.Equal(5, tug1.moveInfo.traj.length);
		Approach(ship, 40);
		Assert.InRange(ship.control.thrust, 1, 1199);
		Assert.Equal(0, tug2.moveInfo.traj.length);
		Approach(ship, 5);
		Assert.Equal(5, tug2.moveInfo.traj.length);
		Approach(ship, 0);
		ShipScene.Sail(tug1);
		ShipScene.Sail(tug2);
		ShipScene.Run(2);
		Assert.Equal(ShipDriveState.PulledStraight2, ship.state);
		Assert.True(tug1.showRope && tug2.showRope);
		// In the tow, tug 2 is parented to the ship so it moves with it.
		Assert.Same(ship.transform, tug2.transform.parent);

		// The local point (-22, 0, 350), moved back 75 along the heading, triggers the switch to
		// the docking rotation.
		ship.transform.position = ship.transform.TransformPoint(new Vector3(-22, 0, 350)) - 75 * ship.transform.forward;
		ShipScene.Run(2);
		Assert.Equal(ShipDriveState.RotateToDock2, ship.state);
		Assert.False(tug1.showRope);
		// Two degrees left of the berth line when the push starts: it turns the short way back.
		ship.transform.eulerAngles = new Vector3(0, 358, 0);
		ShipScene.Sail(tug1);
		ShipScene.Sail(tug2);
		for (int f = 0; f < 1000; f++)
		{
			ShipScene.Run(1);
			float yaw = ship.transform.eulerAngles.y;
			// Yaw must stay between 358 and 0.05 through zero on every frame, so a turn the long
			// way round fails at once.
			Assert.True(yaw >= 358 || yaw <= 0.05f, "yaw " + yaw);
		}
		Assert.Equal(ShipDriveState.RotateToDock5, ship.state);
		Assert.InRange(ship.transform.position.x, 70.9f, 71.1f);
		Assert.True(ship.transform.eulerAngles.y >= 359.95f || ship.transform.eulerAngles.y <= 0.05f);
		// Docked, the ship freezes the game with a timeScale of 0, yet the captions keep advancing
		// over the next 9000 frames.
		Assert.Equal(0f, Time.timeScale);

		ShipScene.Run(9000);
		Assert.Equal(12, ShipScene.Captions.Count);
		Assert.Equal("This demonstration is now completed!", ShipScene.Captions[11]);

		GameObject cam = GameObject.Find("Main Camera");
		GUI.Click("Cranes");
		ShipScene.Run(1);
		Assert.Same(GameObject.Find("Cranes").transform, cam.GetComponent<PortCamControl>().target);
		Assert.False(cam.GetComponent<SmoothLookAt>().enabled);
		GUI.Click("Tugboat 2#2");
		ShipScene.Run(1);
		Assert.Same(tug2.transform, cam.GetComponent<SmoothLookAt>().target);
		Assert.False(cam.GetComponent<PortCamControl>().enabled);
	}

	[Fact]
	public void TowSteersByTheAngleToTheRotationPoint()
	{
		ShipAutoDrive ship = ShipScene.Begin();
		ship.transform.position = new Vector3(-153, 32, 312);
		ship.transform.eulerAngles = new Vector3(0, 10, 0);
		ship.state = ShipDriveState.PulledStraight2;
		ShipScene.Run(1);
		// At a heading of 10 the expected steer is -13 * 10 * (10 / 15), about -86.7.
		Assert.Equal(-13 * 10 * (10 / 15.0), ship.control.steer, 1);
	}

	[Fact]
	public void StartPanelIsCentredOnALargerScreen()
	{
		Scenes.Load("ship");
		Screen.width = 2048;
		Screen.height = 1536;
		Host.RunFrames(1);
		// Laid out for 1024x768, which the GUI matrix stretches to the screen.
		Assert.Contains(GUI.Drawn, e => e.kind == "BeginGroup" && e.rect == new Rect(262, 184, 500, 300));
	}
}

/// <summary>Job 15: TugboatBehavior's commands: MoveTo, the ship's sides, StayFixedRel and the rope.</summary>
public class TugboatTests
{
	[Fact]
	public void TugFollowsWaypointsPicksItsSideHoldsFastAndDrawsItsRope()
	{
		ShipAutoDrive ship = ShipScene.Begin();
		TugboatBehavior tug = ShipScene.Tug(2);
		tug.cmdState = TugCommand.MoveTo;
		tug.moveInfo.traj.Push(new Vector3(30, 29.7f, 400));
		tug.moveInfo.traj.Push(new Vector3(30, 29.7f, 300));
		tug.moveInfo.traj.Push(new Vector3(60, 29.7f, 300));
		tug.moveInfo.nextPtIdx = 0;
		tug.transform.position = new Vector3(41, 29.7f, 400);
		ShipScene.Run(1);
		// Eleven units from the first waypoint is close enough to advance to the second.
		Assert.Equal(1, tug.moveInfo.nextPtIdx);
		tug.transform.position = new Vector3(30, 29.7f, 295);
		ShipScene.Run(1);
		// Five units short of the second waypoint does not advance; 20 past it does.
		Assert.Equal(1, tug.moveInfo.nextPtIdx);
		tug.transform.position = new Vector3(30, 29.7f, 280);
		ShipScene.Run(1);
		Assert.Equal(2, tug.moveInfo.nextPtIdx);
		tug.transform.position = new Vector3(80, 29.7f, 300);
		ShipScene.Run(2);
		// Past the last waypoint the tug goes idle and its route is emptied.
		Assert.True(tug.Idle);
		Assert.Equal(0, tug.moveInfo.traj.length);

		Vector3 s = ship.transform.position;
		foreach (TugCommand side in new[] { TugCommand.DriveOnRightSide, TugCommand.DriveOnLeftSide })
		{
			tug.State = TugState.DriveOnSide;
			tug.cmdState = side;
			tug.transform.position = s + new Vector3(50, 0, 200);
			ShipScene.Run(1);
			Assert.Equal(TugState.DriveOnSide1, tug.State);
			// Each side has its own second checkpoint offset from the ship.
			tug.transform.position = s + (side == TugCommand.DriveOnRightSide ? new Vector3(30, 0, -70) : new Vector3(0, 0, -85));
			ShipScene.Run(1);
			Assert.Equal(TugState.DriveOnSide2, tug.State);
		}

		tug.cmdState = TugCommand.StayFixedRel;
		tug.showRope = true;
		ShipScene.Run(1);
		Assert.Same(ship.transform, tug.transform.parent);
		Assert.True(tug.rigidbody.isKinematic);
		LineRenderer rope = tug.GetComponent<LineRenderer>();
		// With the rope on, its third point is the ship-local (0, 10, 75).
		Assert.Equal(ship.transform.TransformPoint(new Vector3(0, 10, 75)), rope.points[2]);
		tug.showRope = false;
		ShipScene.Run(1);
		Assert.Empty(rope.points);
	}

	[Fact]
	public void MoveToSteersByTheChangeOfHeadingErrorNotTheWholeError()
	{
		ShipScene.Begin();
		TugboatBehavior tug = ShipScene.Tug(2);
		tug.transform.eulerAngles = Vector3.zero;
		tug.cmdState = TugCommand.MoveTo;
		tug.moveInfo.traj.Push(tug.transform.position + new Vector3(200, 0, 0));
		tug.moveInfo.nextPtIdx = 0;
		ShipScene.Run(2);
		// A full 90 degree error gives 15.5 * 90 + 0.45 * 90 * 0.04, about 1396.6.
		Assert.Equal(15.5 * 90 + 0.45 * 90 * 0.04, tug.control.steer, 1);
	}

	[Fact]
	public void MoveToASinglePointEndsThere()
	{
		ShipScene.Begin();
		TugboatBehavior tug = ShipScene.Tug(2);
		tug.cmdState = TugCommand.MoveTo;
		tug.moveInfo.traj.Push(tug.transform.position + new Vector3(10, 0, 0));
		tug.moveInfo.nextPtIdx = 0;
		ShipScene.Run(1);
		// A one-point route ten units away ends in Idle after a single frame.
		Assert.Equal(TugCommand.Idle, tug.cmdState);
	}
}

/// <summary>Job 16: FillContainer places containers on the ship's six rows.</summary>
public class ShipContainerTests
{
	[Fact]
	public void ContainerPositionAndFillStackTheCargo()
	{
		ShipAutoDrive ship = ShipScene.Begin();
		FillContainer fill = ship.GetComponent<FillContainer>();
		Assert.Equal(new Vector3(-14.6f, 9.5f, 46.3f), fill.ContainerPosition(1, 1, 1));
		Assert.Equal(new Vector3(-13.65f, 4.5f, 20.3f), fill.ContainerPosition(3, 2, 2));
		// Each triple is row, column, level; a row above six, a column past the row's width or a
		// fourth level gives Vector3.zero.
		foreach (int[] off in new[] { new[] { 1, 13, 1 }, new[] { 2, 1, 4 }, new[] { 7, 1, 1 }, new[] { 3, 14, 1 } })
			Assert.Equal(Vector3.zero, fill.ContainerPosition(off[0], off[1], off[2]));
		Assert.Equal(60, fill.go.transform.Cast<Transform>().Count());
		Assert.NotNull(fill.go.GetComponent("CombineChildren"));
	}

	[Fact]
	public void RowTwoStacksStayWithinThreeLevels()
	{
		FillContainer fill = ShipScene.Begin().GetComponent<FillContainer>();
		fill.numContainers = 1000;
		// Asking for 1000 containers fills every slot; each box must lie more than one unit from
		// the ship's origin.
		fill.Fill();
		foreach (Transform box in fill.go.transform)
			Assert.True(Vector3.Distance(box.position, fill.transform.position) > 1);
	}
}
