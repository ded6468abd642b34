/*
 * Drives the port scene's free camera and minimap border through the test host. Each test loads
 * the scene and runs one frame, then feeds keys, axes and mouse buttons as step strings and checks
 * the camera transform and the drawn GUI.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 23: the port scene's free camera (MainCameraMovement) and the minimap's Border.</summary>
public class PortCameraTests
{
	static void Port()
	{
		Scenes.Load("port");
		Host.RunFrames(1);
	}

	[Fact]
	public void FreeCameraMovesWithWasdAndLooksWithTheRightButtonWithinItsLimits()
	{
		Port();
		Transform cam = GameObject.Find("GlobalCamera").transform;
		Vector3 start = cam.position, forward = cam.forward, right = cam.right;
		Program.Step("key=W");
		Host.RunFrames(4);
		Program.Step("keyup=W");
		Program.Step("key=D");
		Host.RunFrames(2);
		Program.Step("keyup=D");
		Host.RunFrames(1);
		// Four frames of W and two of D are expected to add up to two units along the starting
		// forward and one along the starting right.
		Assert.True(Vector3.Distance(start + 2 * forward + right, cam.position) < 1e-3f);
		Program.Step("axis=Mouse Y:3");
		Host.RunFrames(1);
		Assert.Equal(45f, cam.eulerAngles.x, 3);
		Program.Step("mouse=1");
		Host.RunFrames(2);
		Assert.Equal(60f, cam.GetComponent<MainCameraMovement>().rotationY);
		// 345 here is a pitch of -15 degrees, read after the right button was held for two frames.
		Assert.Equal(345f, cam.eulerAngles.x, 3);
	}

	[Fact]
	public void BorderFramesTheMinimapAtTheBottomLeft()
	{
		Port();
		GUIElement border = GUI.Drawn.Single(e => e.text == "Border");
		Assert.Equal("DrawTexture", border.kind);
		Assert.Equal(new Rect(10.24f, 614.4f, 256, 76.8f), border.rect);
	}
}
