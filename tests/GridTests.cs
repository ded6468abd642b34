/*
 * Builds a 4x4 grid of points, then checks GridScript's nearest-node lookup and its step toward a
 * target.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 22: GridScript steers over a 4x4 grid of points, 20 units apart.</summary>
public class GridTests
{
	[Fact]
	public void OffTheGridHeadsForTheNearestNodeAndOnItStepsToTheNeighbourCloserToTheTarget()
	{
		Host.Reset();
		GridScript grid = null;
		Host.Build(() =>
		{
			grid = new GameObject("Grid").AddComponent<GridScript>();
			grid.gridpoints = new Transform[16];
			for (int i = 0; i < 16; i++)
				grid.gridpoints[i] = Scenes.Obj("Point" + i, grid.transform, i % 4 * 20, 0, i / 4 * 20).transform;
		});
		Host.RunFrames(1);

		Assert.Equal(6, grid.GetNearestNode(new Vector3(41, 0, 19)));
		// From (47, 0, -30), off the grid, the next point is the nearest node, (40, 0, 0).
		Assert.Equal(new Vector3(40, 0, 0), grid.GetNextPoint(new Vector3(47, 0, -30), new Vector3(60, 0, 60)));
		Assert.Equal(new Vector3(20, 0, 40), grid.GetNextPoint(new Vector3(21, 0, 19), new Vector3(20, 0, 60)));
	}
}
