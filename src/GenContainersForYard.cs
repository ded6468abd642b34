/*
 * Fills a container yard with instanced prefabs when the scene starts. Start reads a live count
 * and a dead count for each of blocks 1 to 9 from two inspector arrays, treating missing entries
 * as zero, and calls GenContainersInBlock for each block. That method walks the block's slots in
 * order and gets each slot's local point from CalcContainerPosition. It converts the point to
 * world space with this object's transform and instantiates a randomly chosen prefab there. Live
 * containers are parented under liveGo and dead ones under deadGo, and deadGo gets a
 * CombineChildren component once all blocks are done.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GenContainersForYard : MonoBehaviour
{
	public Transform liveContPreFab1;

	public Transform liveContPreFab2;

	public Transform liveContPreFab3;

	public Transform liveContPreFab4;

	public Transform liveContPreFab5;

	public Transform contPreFab1;

	public Transform contPreFab2;

	public Transform contPreFab3;

	public Transform contPreFab4;

	public Transform contPreFab5;

	public GameObject liveGo;

	public GameObject deadGo;

	/// <summary>
	/// Element i is the live count for block i+1; Start reads at most the first nine entries.
	/// </summary>
	public int[] numLiveContainers;

	public int[] numContainers;

	public GenContainersForYard()
	{
	}

	/// <summary>
	/// Picks a base x and z for b from a fixed table, then adds 12.44 to x per step of c, 3.97 to z
	/// per step of r, and 2.61 to y per step of l above 32. Example: b=2, r=3, c=2, l=1 gives
	/// x=213.7+12.44=226.14, z=549.6+2*3.97=557.54 and y=32. A b outside 1 to 9 leaves the base x
	/// and z at 0.
	/// </summary>
	public virtual Vector3 CalcContainerPosition(int b, int r, int c, int l)
	{
		Vector3 vector = default(Vector3);
		float num = default(float);
		float num2 = default(float);
		float num3 = default(float);
		float num4 = default(float);
		num3 = 12.44f;
		num4 = 3.97f;
		vector.x = 0;
		vector.y = 0;
		vector.z = 0;
		if (b == 1)
		{
			num = 213.7f;
			num2 = 674.6f;
		}
		else
		{
			if (b == 2)
			{
				num = 213.7f;
				num2 = 549.6f;
			}
			else
			{
				if (b == 3)
				{
					num = 213.7f;
					num2 = 424.62f;
				}
				else
				{
					if (b == 4)
					{
						num = 291f;
						num2 = 798.16f;
						num2 = 674.6f;
					}
					else
					{
						if (b == 5)
						{
							num = 291f;
							num2 = 673.2f;
							num2 = 549.6f;
						}
						else
						{
							if (b == 6)
							{
								num = 291f;
								num2 = 548.18f;
								num2 = 424.62f;
							}
							else
							{
								if (b == 7)
								{
									num = 405f;
									num2 = 674.6f;
								}
								else
								{
									if (b == 8)
									{
										num = 405f;
										num2 = 673.2f;
										num2 = 549.6f;
									}
									else
									{
										if (b == 9)
										{
											num = 405f;
											num2 = 424.62f;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		vector.x = num + checked(c - 1) * num3;
		vector.z = num2 + checked(r - 1) * num4;
		vector.y = 32f + checked(l - 1) * 2.61f;
		return vector;
	}

	public virtual void Start()
	{
		GenContainersForYard genContainersForYard = this;
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		MonoBehaviour.print(numContainers.Length);
		num3 = 1;
		while (num3 <= 9)
		{
			// A shorter array yields 0 for this block; when both counts are 0,
			// GenContainersInBlock returns at once.
			if (numLiveContainers.Length >= num3)
			{
				int[] array = numLiveContainers;
				num = array[RuntimeServices.NormalizeArrayIndex(array, checked(num3 - 1))];
			}
			else
			{
				num = 0;
			}
			if (numContainers.Length >= num3)
			{
				int[] array2 = numContainers;
				num2 = array2[RuntimeServices.NormalizeArrayIndex(array2, checked(num3 - 1))];
			}
			else
			{
				num2 = 0;
			}
			genContainersForYard.GenContainersInBlock(num3, num, num2);
			num3 = checked(num3 + 1);
		}
		// This runs only after all nine blocks are generated, so every dead container is already a
		// child of deadGo when the component is added.
		object obj = deadGo.AddComponent("CombineChildren");
	}

	/// <summary>
	/// Walks rows 1 to 22 against columns 1 to 4 for blocks 1 to 3, or columns 1 to 7 for higher
	/// blocks. num counts the containers placed so far, so a block holds at most 88 or 154
	/// containers, and any counts beyond that are never placed. Example: with countLive 3 and
	/// countDead 2, the first three slots get live containers, the next two get dead ones, and the
	/// rest stay empty.
	/// </summary>
	public virtual void GenContainersInBlock(int block, int countLive, int countDead)
	{
		GenContainersForYard genContainersForYard = this;
		int num = 0;
		int num3 = default(int);
		int num4 = default(int);
		int num5 = default(int);
		Vector3 vector = default(Vector3);
		Vector3 vector2 = default(Vector3);
		int num6 = default(int);
		int num7 = default(int);
		if (countLive == 0 && countDead == 0)
		{
			return;
		}
		if (block > 3)
		{
			num5 = 7;
		}
		else
		{
			num5 = 4;
		}
		Quaternion quaternion = Quaternion.identity;
		// Every container in the yard gets the same turn of 90 degrees about y.
		quaternion.eulerAngles = new Vector3(0f, 90f, 0f);
		num3 = 1;
		int num8;
		while (num3 <= 22)
		{
			num4 = 1;
			while (num4 <= num5)
			{
				num7 = checked((int)(UnityEngine.Random.value * 3f));
				num7 = 1;
				for (num8 = 1; num8 <= num7; num8 = checked(num8 + 1))
				{
					vector2 = genContainersForYard.CalcContainerPosition(block, num3, num4, num8);
					// CalcContainerPosition gives a point in this object's local space.
					// TransformPoint moves it into world space, so moving or rotating the
					// generator moves the whole yard.
					vector = base.transform.TransformPoint(vector2);
					// Random.value is inclusive of both 0 and 1, so num6 is 0 to 4, and reaches 5
					// only when the value is exactly 1.
					num6 = checked((int)(UnityEngine.Random.value * 5f));
					// Live containers fill slots in walk order until countLive is reached; the
					// next countDead slots get dead containers under deadGo.
					if (num < countLive)
					{
						// Values 1 to 4 pick live prefabs 1 to 4; any other value, 0 or 5, falls
						// through to live prefab 5.
						if (num6 == 1)
						{
							object obj = UnityEngine.Object.Instantiate(liveContPreFab1, vector, quaternion);
							// Instantiate's result is held as object here, so its parent is set by
							// property name at runtime to attach the clone under liveGo.
							RuntimeServices.SetProperty(obj, "parent", liveGo.transform);
						}
						else
						{
							if (num6 == 2)
							{
								object obj2 = UnityEngine.Object.Instantiate(liveContPreFab2, vector, quaternion);
								RuntimeServices.SetProperty(obj2, "parent", liveGo.transform);
							}
							else
							{
								if (num6 == 3)
								{
									object obj3 = UnityEngine.Object.Instantiate(liveContPreFab3, vector, quaternion);
									RuntimeServices.SetProperty(obj3, "parent", liveGo.transform);
								}
								else
								{
									if (num6 == 4)
									{
										object obj4 = UnityEngine.Object.Instantiate(liveContPreFab4, vector, quaternion);
										RuntimeServices.SetProperty(obj4, "parent", liveGo.transform);
									}
									else
									{
										object obj5 = UnityEngine.Object.Instantiate(liveContPreFab5, vector, quaternion);
										RuntimeServices.SetProperty(obj5, "parent", liveGo.transform);
									}
								}
							}
						}
						num = checked(num + 1);
					}
					else if (num < checked(countLive + countDead))
					{
						// The same prefab choice as above: 1..4 take prefabs 1..4, 0 (and 5) prefab 5.
						Transform[] array = new Transform[] { contPreFab5, contPreFab1, contPreFab2, contPreFab3, contPreFab4 };
						object obj6 = UnityEngine.Object.Instantiate(array[num6 % 5], vector, quaternion);
						RuntimeServices.SetProperty(obj6, "parent", deadGo.transform);
						num = checked(num + 1);
					}
				}
				num4 = checked(num4 + 1);
			}
			num3 = checked(num3 + 1);
		}
	}

	public virtual void Main()
	{
	}
}
