/*
 * Checks the ship scene's two camera modes after ShipScene.Begin: the orbit camera, switched on by
 * the Ship button, and the look-at camera a tug button selects. Inputs are set through the host's
 * axes and keys and checked after whole frames.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 23: the ship scene's cameras, PortCamControl's orbit and SmoothLookAt, switched by the camera buttons.</summary>
public class ShipCameraTests
{
	[Fact]
	public void OrbitTurnsZoomsPansFreezesAndStaysAbove31()
	{
		ShipAutoDrive ship = ShipScene.Begin();
		Transform cam = GameObject.Find("Main Camera").transform;
		PortCamControl orbit = cam.GetComponent<PortCamControl>();
		GUI.Click("Ship");
		Input.SetAxis("Mouse X", 1);
		Host.RunFrames(2);
		// One frame of Mouse X at 1 turns the orbit to 12 degrees of yaw and leaves the default
		// distance of 100.
		Assert.Equal(100f, orbit.distance);
		Assert.Equal(12f, cam.eulerAngles.y, 3);
		Input.SetAxis("Mouse X", 0);
		Input.KeyDown(KeyCode.KeypadMinus);
		Input.KeyDown(KeyCode.LeftArrow);
		Host.RunFrames(1);
		// One frame of KeypadMinus adds 10 to the distance and one of LeftArrow moves the offset
		// by 3.
		Assert.Equal(110f, orbit.distance);
		Assert.Equal(3f, orbit.globOfset.x);
		Input.KeyUp(KeyCode.LeftArrow);
		Input.KeyDown(KeyCode.LeftControl);
		Vector3 held = cam.position;
		ship.transform.position += new Vector3(0, 0, 50);
		Host.RunFrames(1);
		// While LeftControl is held the camera stays put even though the ship moves 50 units.
		Assert.Equal(held, cam.position);
		Input.KeyUp(KeyCode.LeftControl);
		Input.SetAxis("Mouse Y", 10);
		Host.RunFrames(1);
		// A large Mouse Y input is clamped so the camera stays at a height of 31.
		Assert.Equal(31f, cam.position.y);
	}

	[Fact]
	public void LookAtTurnsTheCameraTowardTheChosenTug()
	{
		ShipScene.Begin();
		Transform cam = GameObject.Find("Main Camera").transform, tug = GameObject.Find("Tugboat1").transform;
		GUI.Click("Tugboat 1#2");
		Host.RunFrames(1);
		Assert.False(cam.GetComponent<PortCamControl>().enabled);
		float start = Vector3.Angle(cam.forward, tug.position - cam.position);
		Host.RunFrames(1);
		// After one frame the angle to the tug is expected between 80% and 95% of the start, a
		// gradual turn rather than a snap.
		Assert.InRange(Vector3.Angle(cam.forward, tug.position - cam.position), 0.8f * start, 0.95f * start);
		Host.RunFrames(100);
		Assert.InRange(Vector3.Angle(cam.forward, tug.position - cam.position), 0, 0.5f);
	}
}
