using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: AI_Crane plans its load tasks from the ship's stacks, shifts the gantry to its row
/// and runs the load cycle on what the straddles bring (the port's chain, as PortChain runs it);
/// straddles ask CraneControl.IsClear whether they may pass.</summary>
public class CraneAITests
{
	/// <summary>Each crane's load cycle, with what its straddle brings: it waits while the straddle
	/// is under it, lifts the container, carries it over the ship at the travel height and sets it on
	/// the emptiest stack of its row, on the hull's deck; every hook move within the hoist range.</summary>
	[Fact]
	public void CranesSetWhatTheirStraddlesBringOnTheEmptiestStacksOfTheirRows()
	{
		GlobalCameraControl gcc = PortChain.Play(2);
		Transform ship = GameObject.Find("Ship1").transform;
		FillContainer fill = ship.GetComponent<FillContainer>();
		// A straddle under a crane, its legs between the vehicle rays and its bubble beyond them: the rays meet its frame.
		Vector3 parked = gcc.Drivables[5].position;
		PortChain.Place(2, new Vector3(114.8f, 32, gcc.Drivables[1].position.z + 3), 0);
		Assert.True(gcc.Drivables[1].GetComponent<AI_Crane>().CheckForVehicles());
		PortChain.Place(2, parked, 90);
		// Unloading ten from row 1 plans only the eight there, two from each of columns 1..4.
		CraneJob unload = new CraneJob { ship = ship.gameObject, script = fill, row = 1, numCont = 10 };
		Assert.Equal(new[] { 1, 2, 3, 4, 1, 2, 3, 4 }, ((CraneTask[])gcc.Drivables[0].GetComponent<AI_Crane>().DecomposeUnloadingTask(unload).ToBuiltin(typeof(CraneTask))).Select(t => t.shipStack.col));
		for (int n = 1; n <= 2; n++)
		{
			AI_Crane ai = gcc.Drivables[n - 1].GetComponent<AI_Crane>();
			CraneControl control = ai.controlScript;
			StraddleAI straddle = gcc.Drivables[3 + n].GetComponent<StraddleAI>();
			int row = 2 * n - 1, cols = n == 1 ? 12 : 13;
			Assert.Same(control.hook, Host.Find("Spreader(Clone)", n - 1));
			// Rows 1 and 3 hold stacks of two in columns 1..4, so the ten tasks go to the empty columns.
			Assert.Equal(Enumerable.Range(5, cols - 4).Concat(Enumerable.Range(5, 10 - cols + 4)), ai.theTasks.Select(t => t.shipStack.col));
			Assert.All(ai.theTasks, t => Assert.Equal(row, t.shipStack.row));

			// The straddle brings a container; the crane, shifted to its row, waits while it is below.
			PortChain.ToStack(n, straddle);
			PortChain.PickAndGoToLane(n, straddle);
			Transform container = PortChain.Drop(n, straddle);
			Vector3 slot = ship.TransformPoint(fill.ContainerPosition(row, 5, 1));
			Assert.Equal(slot.z, control.theCrane.position.z, 0.02f);
			PortChain.RunWhile(() => ai.curState != CraneOpStates.WaitForNoVehicles);
			PortChain.Leave(n, straddle);
			PortChain.RunWhile(() => ai.curState != CraneOpStates.Load_PickCont);
			Assert.False(control.IsClear());

			// The hook on the container: locked, raised 8, then across at the travel height.
			Vector3 c = container.position;
			Step(n, control, c.x, c.y + 2.4f, CraneOpStates.Load_PickCont);
			Assert.Same(container.gameObject, control.CarriedContainer);
			Step(n, control, c.x, c.y + 10.4f, CraneOpStates.Load_RaiseAfterPickup);
			Step(n, control, 90, 41.25f, CraneOpStates.Load_MoveOntoShip);
			Step(n, control, slot.x, 41.25f, CraneOpStates.Load_MoveOntopOfTarget);
			Assert.True(control.IsClear());
			// Down onto the deck, where it is let go at the stack's first level.
			Step(n, control, slot.x, slot.y + 2.41f, CraneOpStates.Load_LowerOntoShip);
			Assert.Null(control.CarriedContainer);
			Assert.True(Vector3.Distance(slot, container.position) < 0.05f, slot + " != " + container.position);
			Assert.Equal(1, ai.ContainersInStack(ship.gameObject, row, 5));
			// Up and back to land: the task is done and the next one starts.
			Step(n, control, slot.x, 42.5f, CraneOpStates.Load_RaiseAfterDropping);
			Step(n, control, 100, 42.5f, CraneOpStates.Load_MoveBackToLand);
			Assert.True(ai.theTasks[0].done);
			PortChain.RunWhile(() => ai.curState != CraneOpStates.Load_FindCont);
		}
	}

	/// <summary>Moves crane n's hook centre to x, y and runs until the AI leaves the state.</summary>
	static void Step(int n, CraneControl control, float x, float y, CraneOpStates state)
	{
		AI_Crane ai = control.GetComponent<AI_Crane>();
		Assert.Equal(state, ai.curState);
		PortChain.Hook(n, control, x, y);
		PortChain.RunWhile(() => ai.curState == state);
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
