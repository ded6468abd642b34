/*
 * Keeps lists of crane and vehicle GameObjects. addCrane and addVehicle append to lists created in
 * Awake, so they need Awake to have run first. Init copies both lists into typed arrays, which
 * hold only what was added before that call. IsVehicle matches by instance ID, and GetNextCrane
 * finds the nearest crane ahead along z.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GlobalVehiclesScript : MonoBehaviour
{
	public Array Cranes;

	public Array Vehicles;

	public GameObject[] BuiltinCranes;

	public GameObject[] BuiltinVehicles;

	public GlobalVehiclesScript()
	{
	}

	public virtual void Awake()
	{
		Vehicles = new Array();
		Cranes = new Array();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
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

	public virtual void Init()
	{
		BuiltinCranes = (GameObject[])Cranes.ToBuiltin(typeof(GameObject));
		BuiltinVehicles = (GameObject[])Vehicles.ToBuiltin(typeof(GameObject));
	}

	public virtual bool IsVehicle(GameObject pv)
	{
		object obj = default(object);
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(Vehicles);
		while (enumerator.MoveNext())
		{
			obj = enumerator.Current;
			// Compares instance IDs, so the match is by object identity rather than by name or
			// position.
			if (RuntimeServices.EqualityOperator(RuntimeServices.Invoke(obj, "GetInstanceID", new object[0]), pv.GetInstanceID()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Considers only cranes whose z exceeds loc.z + 10 and keeps the one with the smallest z.
	/// Example: loc.z = 0 with cranes at z 5, 30 and 20 returns the crane at 20. Returns null when
	/// no crane qualifies.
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

	public virtual void Main()
	{
	}
}
