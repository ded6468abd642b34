/*
 * Guides movement across 16 waypoint transforms arranged in groups of four. Index i neighbours
 * i±4, plus i±1 within its own group of four. GetNextPoint calls isOnGrid, which records in
 * currentgridpoint the waypoint within 5 units in both x and z of the position. Off the grid, the
 * result is the nearest waypoint. On the grid, findclosestadjacent picks the neighbour closest to
 * the target.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GridScript : MonoBehaviour
{
	/// <summary>
	/// Needs at least 16 entries, since the neighbour rules use fixed indices up to 15.
	/// </summary>
	public Transform[] gridpoints;

	public int numpoints;

	/// <summary>
	/// isOnGrid writes this as a side effect, and GetNextPoint reads it right after.
	/// </summary>
	public int currentgridpoint;

	public GridScript()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Start()
	{
		numpoints = 16;
	}

	/// <summary>
	/// Scans linearly, keeping the first index with the smallest distance; the strict comparison
	/// means ties keep the lower index. Returns 0 when numpoints is 0.
	/// </summary>
	public virtual int GetNearestNode(Vector3 Loc)
	{
		int result = 0;
		for (int i = 0; i < numpoints; i = checked(i + 1))
		{
			Transform[] array = gridpoints;
			float magnitude = (array[RuntimeServices.NormalizeArrayIndex(array, i)].position - Loc).magnitude;
			Transform[] array2 = gridpoints;
			if (magnitude < (array2[RuntimeServices.NormalizeArrayIndex(array2, result)].position - Loc).magnitude)
			{
				result = i;
			}
		}
		return result;
	}

	public virtual Vector3 GetNextPoint(Vector3 myLocation, Vector3 targetlocation)
	{
		GridScript gridScript = this;
		// The order matters: isOnGrid refreshes currentgridpoint before findclosestadjacent uses
		// it.
		if (!gridScript.isOnGrid(myLocation))
		{
			Transform[] array = gridpoints;
			return array[RuntimeServices.NormalizeArrayIndex(array, gridScript.GetNearestNode(myLocation))].position;
		}
		int destinationIndex = default(int);
		destinationIndex = currentgridpoint;
		// When the current waypoint is already nearer the target than every neighbour, the current
		// index comes back, so the returned point is where the caller already stands.
		destinationIndex = gridScript.findclosestadjacent(currentgridpoint, targetlocation);
		Transform[] array2 = gridpoints;
		return array2[RuntimeServices.NormalizeArrayIndex(array2, destinationIndex)].position;
	}

	/// <summary>
	/// Tests each axis separately, which makes a square 10 units wide around each point. The loop
	/// doesn't stop at a hit, so when several points are in range, the last index wins.
	/// </summary>
	public virtual bool isOnGrid(Vector3 Loc)
	{
		bool result = false;
		for (int i = 0; i < numpoints; i = checked(i + 1))
		{
			Transform[] array = gridpoints;
			if (Mathf.Abs(array[RuntimeServices.NormalizeArrayIndex(array, i)].position.z - Loc.z) < 5f)
			{
				Transform[] array2 = gridpoints;
				if (Mathf.Abs(array2[RuntimeServices.NormalizeArrayIndex(array2, i)].position.x - Loc.x) < 5f)
				{
					currentgridpoint = i;
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Each neighbour is compared with the best so far, starting from the current node, so the
	/// closest one wins; a tie keeps the earlier of up, down, left, right.
	/// </summary>
	public virtual int findclosestadjacent(int cgp, Vector3 tl)
	{
		int result = default(int);
		result = cgp;
		if (checked(cgp - 4) >= 0)
		{
			Transform[] array = gridpoints;
			float magnitude = (array[RuntimeServices.NormalizeArrayIndex(array, cgp)].position - tl).magnitude;
			Transform[] array2 = gridpoints;
			if (magnitude > (array2[RuntimeServices.NormalizeArrayIndex(array2, checked(cgp - 4))].position - tl).magnitude)
			{
				result = checked(cgp - 4);
			}
		}
		if (checked(cgp + 4) < 16)
		{
			Transform[] array3 = gridpoints;
			float magnitude2 = (array3[RuntimeServices.NormalizeArrayIndex(array3, result)].position - tl).magnitude;
			Transform[] array4 = gridpoints;
			if (magnitude2 > (array4[RuntimeServices.NormalizeArrayIndex(array4, checked(cgp + 4))].position - tl).magnitude)
			{
				result = checked(cgp + 4);
			}
		}
		// The index checks stop the left step at 0, 4, 8 and 12 so it never wraps into the
		// previous group of four. The right step stops the same way at 3, 7, 11 and 15; for
		// example, cgp 7 never considers 8.
		if (checked(cgp - 1) >= 0 && cgp != 0 && cgp != 4 && cgp != 8 && cgp != 12)
		{
			Transform[] array5 = gridpoints;
			float magnitude3 = (array5[RuntimeServices.NormalizeArrayIndex(array5, result)].position - tl).magnitude;
			Transform[] array6 = gridpoints;
			if (magnitude3 > (array6[RuntimeServices.NormalizeArrayIndex(array6, checked(cgp - 1))].position - tl).magnitude)
			{
				result = checked(cgp - 1);
			}
		}
		if (checked(cgp + 1) < 16 && cgp != 3 && cgp != 7 && cgp != 11 && cgp != 15)
		{
			Transform[] array7 = gridpoints;
			float magnitude4 = (array7[RuntimeServices.NormalizeArrayIndex(array7, result)].position - tl).magnitude;
			Transform[] array8 = gridpoints;
			if (magnitude4 > (array8[RuntimeServices.NormalizeArrayIndex(array8, checked(cgp + 1))].position - tl).magnitude)
			{
				result = checked(cgp + 1);
			}
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
