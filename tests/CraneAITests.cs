using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: AI_Crane plans its load tasks from the ship's stacks, shifts the gantry to its row
/// and runs the load cycle; straddles ask CraneControl.IsClear whether they may pass.</summary>
public class CraneAITests
{
	static void Hook(CraneControl crane, float x, float y, int frames)
	{
		crane.hook.transform.position = new Vector3(x, y, 606.3f);
		Host.RunFrames(frames);
	}

	[Fact]
	public void LoadCycleSetsAGroundContainerOnTheEmptiestStackOfItsRow()
	{
		Scenes.Load("port");
		Host.RunFrames(5);
		GameObject craneA = GameObject.Find("CraneA");
		AI_Crane ai = craneA.GetComponent<AI_Crane>();
		CraneControl control = craneA.GetComponent<CraneControl>();
		// Row 1 holds stacks of two in columns 1..4, so the ten tasks go to the empty columns.
		Assert.Equal(new[] { 5, 6, 7, 8, 9, 10, 11, 12, 5, 6 }, ai.theTasks.Select(t => t.shipStack.col));
		Assert.All(ai.theTasks, t => Assert.Equal(1, t.shipStack.row));
		// A container on the ground under the crane (a straddle's drop), then Play: unfold, shift to row 1 (z 606.3).
		GameObject container = GameObject.Find("/Container1(Clone)");
		container.transform.position = new Vector3(121.2f, 32, 606.3f);
		GUI.Click("Play");
		Host.RunFrames(575);
		Assert.Equal(606.3f, craneA.transform.position.z, 0.02f);
		Assert.Equal(CraneOpStates.Load_PickCont, ai.curState);
		// A vehicle below stops the crane until it has gone.
		GameObject straddle = GameObject.Find("Straddle(Clone)");
		Vector3 parked = straddle.transform.position;
		straddle.transform.position = new Vector3(114.3f, 32, 606);
		Host.RunFrames(10);
		Assert.Equal(CraneOpStates.WaitForNoVehicles, ai.curState);
		Assert.Equal(0f, control.controls.cartMovement);
		straddle.transform.position = parked;
		Host.RunFrames(80);
		Assert.Equal(CraneOpStates.Load_PickCont, ai.curState);
		// The hook (moved where the joint would hang it) on the container: locked, raised 8.
		Hook(control, 121.2f, 34.4f, 40);
		Assert.Same(container, control.CarriedContainer);
		Assert.Equal(CraneOpStates.Load_RaiseAfterPickup, ai.curState);
		Assert.False(control.IsClear());
		// Over the stacks at 41.25 to the ship's edge, across to column 5, down onto it.
		Hook(control, 121.2f, 42.4f, 10);
		Hook(control, 90, 41.25f, 10);
		Hook(control, 69.8f, 41.25f, 10);
		Hook(control, 69.8f, 29.31f, 10);
		Assert.Null(control.CarriedContainer);
		Assert.True(Vector3.Distance(new Vector3(69.8f, 26.91f, 606.3f), container.transform.position) < 0.05f);
		Assert.True(control.IsClear());
		// Up and back to land: the count reaches zero, the task is done and the next one starts.
		Hook(control, 69.8f, 42.5f, 10);
		Hook(control, 100, 42.5f, 60);
		Assert.True(ai.theTasks[0].done);
		Assert.Equal(CraneOpStates.Load_FindCont, ai.curState);
	}

	[Fact]
	public void CraneIsClearOnlyInItsAIsClearStatesAndAlwaysWithoutAI()
	{
		Scenes.Load("port");
		Host.RunFrames(2);
		// The first straddle asks CraneB, the next crane up the lane, still unfolding.
		StraddleAI straddle = GameObject.Find("Straddle(Clone)").GetComponent<StraddleAI>();
		Assert.False(straddle.IsCraneClear());
		GameObject.Find("CraneB").GetComponent<AI_Crane>().curState = CraneOpStates.Load_FindCont;
		Assert.True(straddle.IsCraneClear());
		// The crane game's crane has no AI.
		Host.LoadLevel(Host.LevelIndex("crane"));
		Host.RunFrames(2);
		Assert.True(GameObject.Find("Crane").GetComponent<CraneControl>().IsClear());
	}
}
