using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 19 and 20: the port tractor driven by hand with its panel, and the chassis vehicle
/// driving its StraddleNetwork path, in the port scene as the example runs it, with moves and speeds
/// that stand in for the physics.</summary>
public class VehicleTests
{
	static void Port(string extraConfig = "")
	{
		Scenes.Load("port");
		SimInit sim = (SimInit)UnityEngine.Object.FindObjectOfType(typeof(SimInit));
		sim.myFile = new TextAsset(sim.myFile.text + extraConfig);
		Host.RunFrames(2);
	}

	/// <summary>The text drawn just after the label with this text (the panel's value).</summary>
	static string After(string label)
	{
		var drawn = GUI.Drawn.ToList();
		return drawn[drawn.FindIndex(e => e.text == label) + 1].text;
	}

	[Fact]
	public void TractorAnswersGasSteerHitchReverseBrakeAndCameraOnlyWhileControlled()
	{
		// A second tractor, never driven, runs after the first.
		Port("\nPortTractor PortTractor2\nPosition 300 32 420\nHeading 0\nEnd\n");
		DrivePortTractor tractor = GameObject.Find("PortTractor(Clone)").GetComponent<DrivePortTractor>();
		Program.Step("click=Play");
		Input.SetAxis("Gas", -1);
		Input.SetAxis("Steer", 0.5f);
		Input.SetAxis("Vertical", 1);
		Host.RunFrames(2);
		Assert.Equal(0f, tractor.colliders.rearLeftColl.motorTorque);
		Program.Step("pick=PortTractor(Clone)");
		Host.RunFrames(1);
		Program.Step("click=Drive Me!");
		Host.RunFrames(4);
		Assert.Equal(18f, tractor.colliders.rearLeftColl.motorTorque);
		Assert.Equal(11.25f, tractor.colliders.frontLeftColl.steerAngle);
		Assert.Equal(359.94f, tractor.HitchRotation.localEulerAngles.x, 2);
		Input.SetAxis("Vertical", -1);
		Program.Step("button=ReverseToggle");
		Program.Step("button=Fire3");
		Host.RunFrames(4);
		Assert.Equal(-18f, tractor.colliders.rearLeftColl.motorTorque);
		Assert.Equal(359.74f, tractor.HitchRotation.localEulerAngles.x, 2);
		Assert.Equal(new Vector3(0, 11, -33), tractor.Cam_Main.transform.localPosition);
		// A release is taken by the next physics step, and the panel shows the step before it.
		Host.RunFrames(1);
		// The panel shows the driven tractor's values, not the other tractor's or the AI chassis' (each publishes them only while driven).
		Assert.Equal("- 18.00", After("Throttle: "));
		Assert.Equal(" 11.25", After("Steer: "));
		Assert.Contains(GUI.Drawn, e => e.text == "Reverse");
		Program.Step("button=Brake");
		Host.RunFrames(2);
		Assert.Equal(" 0.40", After("Brake: "));
	}

	[Fact]
	public void TractorTakesEachReleaseOnceInFramesWithTwoPhysicsStepsOrNone()
	{
		Port();
		DrivePortTractor tractor = GameObject.Find("PortTractor(Clone)").GetComponent<DrivePortTractor>();
		Program.Step("click=Play");
		Input.SetAxis("Gas", -1);
		Host.RunFrames(2);
		Program.Step("pick=PortTractor(Clone)");
		Host.RunFrames(1);
		Program.Step("click=Drive Me!");
		Host.RunFrames(2);
		// Twice the game speed: two physics steps a frame.
		Time.timeScale = 2;
		Program.Step("button=ReverseToggle");
		Program.Step("button=Fire3");
		Program.Step("button=Brake");
		Host.RunFrames(1);
		// Paused for the frame in which the buttons are released: no physics step.
		Time.timeScale = 0;
		Host.RunFrames(1);
		Time.timeScale = 2;
		Host.RunFrames(2);
		Assert.Equal(-18f, tractor.colliders.rearLeftColl.motorTorque);
		Assert.Equal(new Vector3(0, 11, -33), tractor.Cam_Main.transform.localPosition);
		Assert.Equal(0f, tractor.controls.brake);
	}

	[Fact]
	public void ChassisDrivesItsPathToTheEastAisleBrakingOnTheLastWaypoint()
	{
		Port();
		GameObject chassis = GameObject.Find("Chassis(Clone)");
		DriveVehicle drive = chassis.GetComponent<DriveVehicle>();
		Transform wheel = chassis.GetComponent<ChassisScript>().rearrightWheel;
		UnityScript.Lang.Array route = GameObject.Find("StraddleNetwork").GetComponent<NetworkScript>().splinePath;
		Assert.Equal(12, route.length);
		Assert.Equal(new Vector3(275, 32, 500), (Vector3)route[11]);
		Program.Step("click=Play");
		Host.RunFrames(2);
		Assert.Equal(24f, drive.colliders.frontLeftColl.steerAngle);
		Assert.True(drive.colliders.rearLeftColl.motorTorque > 0);
		// 5 forward, as the physics would give it; the moves stand in for the driving.
		chassis.rigidbody.velocity = new Vector3(0, 0, 5);
		for (int i = 0; i < 10; i++)
		{
			chassis.transform.position = (Vector3)route[i];
			Host.RunFrames(1);
		}
		Assert.Equal(0f, drive.controls.brake);
		Assert.True(drive.controls.gas > 0);
		chassis.transform.position = (Vector3)route[10];
		Vector3 spoke = wheel.forward;
		Host.RunFrames(1);
		Assert.Equal(0f, drive.controls.gas);
		Assert.Equal(0.4f, drive.controls.brake, 3);
		Assert.Equal(180 / (0.5f * Mathf.PI) * 5 * 0.02f, Vector3.Angle(spoke, wheel.forward), 2);
	}
}
