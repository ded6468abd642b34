/*
 * Loads the crane scene and checks where GenContainersForYard puts its containers, using the
 * component's own CalcContainerPosition for the expected slots. The first test rebuilds the live
 * layout block by block and compares it, in order, with the children of liveGo. The second test
 * sets a dead count and prefabs before the first frame runs, then finds those containers under
 * deadGo.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Job 17: GenContainersForYard fills blocks 1..9 with its live counts under liveGo.</summary>
public class YardGenTests
{
	[Fact]
	public void EachBlockGetsItsLiveCountInWalkOrderUnderLiveGo()
	{
		Scenes.Load("crane");
		Host.RunFrames(1);
		GenContainersForYard yard = (GenContainersForYard)Object.FindObjectOfType(typeof(GenContainersForYard));
		List<Vector3> expected = new List<Vector3>(), made = new List<Vector3>();
		for (int b = 1; b <= 9; b++)
		{
			int cols = b > 3 ? 7 : 4;
			// Slots fill row by row, for example with 7 columns index 8 goes to row 2, column 2,
			// and blocks 1 to 3 use 4 columns.
			for (int i = 0; i < yard.numLiveContainers[b - 1]; i++) expected.Add(yard.CalcContainerPosition(b, i / cols + 1, i % cols + 1, 1));
		}
		foreach (Transform container in yard.liveGo.transform) made.Add(container.position);
		Assert.Equal(expected, made);
		Assert.NotNull(yard.deadGo.GetComponent("CombineChildren"));
	}

	[Fact]
	public void DeadCountsTakeTheSlotsAfterTheLiveOnesUnderDeadGo()
	{
		Scenes.Load("crane");
		GenContainersForYard yard = (GenContainersForYard)Object.FindObjectOfType(typeof(GenContainersForYard));
		// These fields are set before any frame runs, so generation reads the new values.
		yard.numContainers = new int[] { 2 };
		yard.contPreFab1 = yard.contPreFab2 = yard.contPreFab3 = yard.contPreFab4 = yard.contPreFab5 = yard.liveContPreFab1;
		Host.RunFrames(1);
		List<Vector3> made = new List<Vector3>();
		foreach (Transform container in yard.deadGo.transform) made.Add(container.position);
		// In block 1's four-column walk, row 2 columns 1 and 2 are indices 4 and 5, the slots just
		// after four live containers.
		Assert.Equal(new List<Vector3> { yard.CalcContainerPosition(1, 2, 1, 1), yard.CalcContainerPosition(1, 2, 2, 1) }, made);
	}
}
