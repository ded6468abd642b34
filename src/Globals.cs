/*
 * Holds game-wide input and camera values as statics, shared through the class by any script. It
 * also keeps its own crane and vehicle lists, using the same add, lookup and nearest-crane logic
 * as GlobalVehiclesScript. It places containers with the same table as GenContainersForYard for
 * blocks 1 to 9, adds a block 10 with its own base and step sizes, and pairs it with
 * CalcContainerOrientation.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Globals : MonoBehaviour
{
	/// <summary>
	/// Static fields live on the class, so every script sees one shared value without needing a
	/// Globals instance.
	/// </summary>
	[NonSerialized]
	public static float g_Throttle;

	[NonSerialized]
	public static float g_Brake;

	[NonSerialized]
	public static float g_Steer;

	[NonSerialized]
	public static int g_Direction;

	[NonSerialized]
	public static float g_ImplHeight;

	[NonSerialized]
	public static Camera g_MainCam;

	[NonSerialized]
	public static Camera g_TopRightCam;

	[NonSerialized]
	public static Camera g_BotRightCam;

	public Array Cranes;

	public Array Vehicles;

	public Array g_Cont;

	public Globals()
	{
	}

	public virtual void addCrane(Transform crane)
	{
		Cranes.Add(crane.gameObject);
	}

	public virtual void addVehicle(Transform vehicle)
	{
		Vehicles.Add(vehicle.gameObject);
	}

	/// <summary>
	/// Returns the list itself, so additions made through this object show up to the caller.
	/// </summary>
	public virtual Array getVehicles()
	{
		return Vehicles;
	}

	/// <summary>
	/// Compares instance IDs, so only the exact registered GameObject matches.
	/// </summary>
	public virtual bool IsVehicle(GameObject pv)
	{
		object obj = default(object);
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Vehicles);
		while (enumerator.MoveNext())
		{
			obj = enumerator.Current;
			if (RuntimeServices.EqualityOperator(RuntimeServices.Invoke(obj, "GetInstanceID", new object[0]), pv.GetInstanceID()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps the crane with the smallest z among those whose z exceeds loc.z + 10. Example: loc.z =
	/// 100 with cranes at z 105, 140 and 115 returns the one at 115. Returns null when none
	/// qualifies.
	/// </summary>
	public virtual GameObject GetNextCrane(Vector3 loc, int dir)
	{
		GameObject result = null;
		object obj = default(object);
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Cranes);
		while (enumerator.MoveNext())
		{
			obj = enumerator.Current;
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", loc.z + 10, RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(obj, "transform"), "position"), "z"))))
			{
				if (result != null)
				{
					if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", result.transform.position.z, RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(obj, "transform"), "position"), "z"))))
					{
						result = (GameObject)RuntimeServices.Coerce(obj, typeof(GameObject));
						UnityRuntimeServices.Update(enumerator, obj);
					}
				}
				else
				{
					result = (GameObject)RuntimeServices.Coerce(obj, typeof(GameObject));
					UnityRuntimeServices.Update(enumerator, obj);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Must run before any addCrane or addVehicle call, since those append to these lists.
	/// </summary>
	public virtual void Awake()
	{
		Vehicles = new Array();
		Cranes = new Array();
	}

	public virtual void Start()
	{
		GameObject gameObject = GameObject.Find("Cam_Main");
		gameObject = GameObject.Find("Cam_TopRight");
	}

	/// <summary>
	/// A b of 10 keeps the default orientation; every other value is turned 90 degrees about y,
	/// matching the rotation used in GenContainersForYard.
	/// </summary>
	public virtual Quaternion CalcContainerOrientation(int b, int r, int c)
	{
		if (b == 10)
		{
			return Quaternion.Euler(0f, 0f, 0f);
		}
		return Quaternion.Euler(0f, 90f, 0f);
	}

	/// <summary>
	/// For b from 1 to 9 the base table and steps match GenContainersForYard.CalcContainerPosition.
	/// A b of 10 has its own base and swapped steps: 2.68 along x per c and 12.4 along z per r.
	/// Example: b=10, r=2, c=3, l=2 gives x=425.8+2*2.68=431.16, z=251+12.4=263.4 and
	/// y=32+2.61=34.61.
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
										else
										{
											if (b == 10)
											{
												num = 425.8f;
												num2 = 361.9f;
												num2 = 251f;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// Both branches use the same x, z and y formulas; they differ only in the step sizes set
		// at the start of the block-10 branch.
		if (b == 10)
		{
			num3 = 2.68f;
			num4 = 12.4f;
			vector.x = num + checked(c - 1) * num3;
			vector.z = num2 + checked(r - 1) * num4;
			vector.y = 32f + checked(l - 1) * 2.61f;
		}
		else
		{
			vector.x = num + checked(c - 1) * num3;
			vector.z = num2 + checked(r - 1) * num4;
			vector.y = 32f + checked(l - 1) * 2.61f;
		}
		return vector;
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
