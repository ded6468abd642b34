using UnityEngine;
using Xunit;

/// <summary>Job 7: the crane game: straddles from the clear start box, score from the ship
/// targets, HUD, game over, sepia while the menu shows.</summary>
public class CraneGameTests
{
	[Fact]
	public void StraddlesBringTrackedContainersAndTheShipTargetsScoreUntilTheGameEnds()
	{
		Scenes.Load("crane");
		Host.RunFrames(5);
		CraneArcadeCoordinator game = (CraneArcadeCoordinator)Object.FindObjectOfType(typeof(CraneArcadeCoordinator));
		Assert.True(game.Cameras[1].GetComponent<SepiaToneEffect>().enabled);
		Assert.Same(game.TheCrane.gameObject, (object)game.GetComponent<Globals>().Cranes[0]);
		Assert.True(game.TheCrane.GetComponent<GlobalInterface>().isControlled);
		StraddleAI straddle = (StraddleAI)Object.FindObjectOfType(typeof(StraddleAI));
		Assert.InRange(straddle.lane, 1, 5);
		Assert.Same(((Transform)game.TrackedContainers[0]).gameObject, straddle.GetComponent<DriveStraddle>().CarriedContainer);

		GUI.Click("Play");
		Host.RunFrames(1300);
		Assert.False(game.Cameras[1].GetComponent<SepiaToneEffect>().enabled);
		Assert.Equal(1, game.numcontainers);
		Program.Step("move=Straddle(Clone):121,32,430");
		Host.RunFrames(1250);
		Assert.Equal(2, game.numcontainers);

		Host.RunFrames(15300);
		Program.Step("move=Implement/Container(Clone):60,33.7,400");
		Host.RunFrames(60);
		Assert.Contains(GUI.Drawn, e => e.text == "$99");
		Host.RunFrames(200);
		Assert.Contains(GUI.Drawn, e => e.text == "Final Score: 99");

		// With two container templates, the spawns draw the last one too.
		Transform box = (Transform)Object.Instantiate(game.ContainerTemplate[0], Vector3.zero, Quaternion.identity);
		box.name = "Box";
		game.ContainerTemplate = new[] { game.ContainerTemplate[0], box };
		UnityEngine.Random.seed = 1;
		for (int i = 0; i < 5; i++) game.CreateStraddle(1, game.TheCrane);
		Assert.NotNull(GameObject.Find("Box(Clone)"));
	}
}

/// <summary>Job 8: the crane by hand: cart, gantry, boom, spreader shift, hook, cabin camera,
/// pickup with four clamps and drop.</summary>
public class CraneByHandTests
{
	[Fact]
	public void KeysMoveTheCraneAndPickupLocksOnlyAContainerUnderAllFourClamps()
	{
		Scenes.Load("crane");
		Host.RunFrames(5);
		GUI.Click("Play");
		Host.RunFrames(2);
		CraneControl crane = (CraneControl)Object.FindObjectOfType(typeof(CraneControl));
		Transform hook = crane.hook.transform;
		// S at rest: the cart stays at its start, the cart clip at time 0.
		Program.Step("key=S");
		Host.RunFrames(10);
		Assert.Equal(26, crane.wholeCart.localPosition.x, 3);
		Assert.Equal(0, crane.anim["cartMovement"].time, 3);
		Program.Step("keyup=S");
		foreach (string key in new[] { "W", "Keypad6", "V", "D" }) Program.Step("key=" + key);
		Host.RunFrames(100);
		Assert.Equal(26 - 99 * 0.05f, crane.wholeCart.localPosition.x, 3);
		Assert.Equal(400 + 99 * 0.04f, crane.theCrane.position.z, 2);
		Assert.Equal(100 * 0.02f, crane.anim["boomDown"].time, 3);
		Assert.Equal(-1.8f, hook.Find("LeftSide").localPosition.z, 1);

		// L lowers the hook while it hangs from the cart (at y 64) on the joint's limit; A shifts back.
		Program.Step("move=Spreader(Clone):118.5,56.5,400");
		foreach (string step in new[] { "key=L", "keyup=D", "key=A" }) Program.Step(step);
		for (int i = 0; i < 50; i++)
		{
			Host.Frame();
			hook.position = new Vector3(118.5f, 64 - crane.theJoint.linearLimit.limit, 400);
		}
		Assert.Equal(7.5f + 49 * 0.04f, crane.theJoint.linearLimit.limit, 3);
		Assert.Equal(-2.3f, hook.Find("LeftSide").localPosition.z, 1);
		foreach (string step in new[] { "keyup=L", "keyup=A" }) Program.Step(step);

		Input.MouseDown(1);
		Input.SetAxis("Mouse X", 1);
		Host.Frame();
		Assert.Equal(15, crane.CabinCamera.transform.localEulerAngles.y, 3);

		Program.Step("button=Pickup");
		Host.RunFrames(2);
		Assert.Null(crane.CarriedContainer);
		Program.Step("move=Spreader(Clone):213.7,35.45,674.6");
		Host.RunFrames(2);
		Program.Step("button=Pickup");
		Host.RunFrames(2);
		GameObject carried = crane.CarriedContainer;
		Assert.Same(hook, carried.transform.parent);
		Assert.True(carried.GetComponent<Rigidbody>().isKinematic && carried.GetComponent<Collider>().isTrigger);
		Assert.Equal(330, GameObject.Find("Lock").transform.localEulerAngles.y, 3);
		Program.Step("move=Spreader(Clone):60,37.15,400");
		Program.Step("button=Pickup");
		Host.RunFrames(2);
		Assert.Null(carried.transform.parent);
		Assert.True(Vector3.Distance(new Vector3(60, 33.7f, 400), carried.transform.position) < 1e-3f);
		Assert.Equal(crane.wholeCart.InverseTransformPoint(hook.TransformPoint(0, 1.9f, 0)), crane.mainLineR.points[1]);
	}
}
