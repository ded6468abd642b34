/*
 * Loads the reachstacker scene and checks every child of StaticContainers against the slot grid of
 * blocks 5 to 9, 22 rows by 7 columns, taken from Globals.CalcContainerPosition. Slots compare x
 * and z only, and each slot must also hold a container at ground level.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Job 17: CreateStaticContainers (level 2) stacks blocks 5 to 9 under one StaticContainers object, standing on the yard.</summary>
public class YardTests
{
	/// <summary>
	/// Rounding to two decimals keeps float noise from splitting one slot into two keys.
	/// </summary>
	static string Slot(Vector3 p) { return p.x.ToString("F2") + "," + p.z.ToString("F2"); }

	[Fact]
	public void StaticContainersStandOnTheYardInEverySlotOfBlocksFiveToNine()
	{
		Scenes.Load("reachstacker");
		Host.RunFrames(1);
		GameObject yard = GameObject.Find("StaticContainers");
		Globals globals = (Globals)Object.FindObjectOfType(typeof(Globals));
		HashSet<string> slots = new HashSet<string>(), bottoms = new HashSet<string>();
		for (int b = 5; b < 10; b++)
			for (int r = 1; r < 23; r++)
				for (int c = 1; c < 8; c++)
					slots.Add(Slot(globals.CalcContainerPosition(b, r, c, 1)));
		foreach (Transform container in yard.transform)
		{
			Assert.Contains(Slot(container.position), slots);
			// Tiers stand 2.61 apart from y 32, so this allows at most four tiers, with 0.01 of
			// slack.
			Assert.InRange(container.position.y, 32, 32 + 3 * 2.61f + 0.01f);
			if (container.position.y == 32) bottoms.Add(Slot(container.position));
		}
		// Every slot must have a container at exactly y 32, so no stack is missing or floating.
		Assert.Equal(slots, bottoms);
		Assert.NotNull(yard.GetComponent<CombineChildren>());
	}
}
