/*
 * Raises collisionOverallStatus for any contact outside this trigger's parent, and collisionStatus
 * for contacts that GlobalsScript accepts as vehicles. OnTriggerStay stamps each flag's time on
 * every contact frame, and Update clears each flag once its stamp is half a second old.
 */
using UnityEngine;

[System.Serializable]
public class VehicleCollision : MonoBehaviour {
	public Globals GlobalsScript;

	public bool collisionOverallStatus;

	public double collisionOverallTime;

	public bool collisionStatus;

	public double collisionTime;

	public Transform op;

	public VehicleCollision()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
	}
	
	public void OnTriggerStay(Collider other)
	{
		op = other.transform;
		// Climbing to the root makes a touch on any child collider count for the whole object.
		while (op.parent != null)
		{
			op = op.parent;
		} 
		// Skips contacts whose root is this trigger's parent, so the parent's own colliders set no
		// flag.
		if (op.gameObject.GetInstanceID() == transform.parent.gameObject.GetInstanceID())
		{
			return;
		}
		
		collisionOverallStatus = true;
		collisionOverallTime = Time.realtimeSinceStartup;
		
		// Without a GlobalsScript, every contact counts towards collisionStatus.
		if (GlobalsScript == null)
		{
			collisionTime = Time.realtimeSinceStartup;
			collisionStatus = true;
		}
		else if (GlobalsScript.IsVehicle(op.gameObject))
		{
			collisionStatus = true;
			collisionTime = Time.realtimeSinceStartup;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
	}
	
	public void Update()
	{
		// With both stamps at 0 from Awake, a flag stays false until a first contact; after that
		// it holds 0.5 s past the last one.
		if (collisionTime + 0.5f < Time.realtimeSinceStartup)
		{
			collisionStatus = false;
		}
		if (collisionOverallTime + 0.5f < Time.realtimeSinceStartup)
		{
			collisionOverallStatus = false;
		}
	}

	public void Awake()
	{
		collisionTime = 0;
		collisionOverallTime = 0;
		collisionStatus = false;
		collisionOverallStatus = false;
	}
	
	public void Start()
	{
	}
	
	public void Main()
	{
	}
}
