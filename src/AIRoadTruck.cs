/*
 * Drives a road truck through three legs: to a waiting area, into a parking spot, then to an exit,
 * each leg following a path from the shared truck network. Start finds the drive and interface
 * components and launches the DriveAI coroutine. DriveAI holds at the waiting area until OkToPark
 * becomes true and at the spot until OkToGo does. Every travel frame calls MoveToPointDirect,
 * which brakes for collisions, sets throttle from a stopping estimate and steers through
 * SteerControl.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AIRoadTruck : MonoBehaviour 
{
	public DriveRoadTruck DriveScript;
	public float SpeedLimit;
	public float GasLevel;
	public float myVelocity;
	public bool OkToGo;
	public bool OkToPark;
	public Transform ContainerPoint;
	public Vector3 WaitToParkArea;
	public Vector3 ExitPoint;
	public Vector3 ParkingSpot;
	private NetworkScript TruckNetwork;
	
	private GlobalInterface GI;
	
	public TruckHighLevel TruckGoal;
	public TruckOpStates TruckSubTask;
	
	public TaskStatus CurTask;
	
	public GameObject SafetyBubble;
	
	/// <summary>
	/// Copies of the last stopping estimate, flat distance and speed computed in MoveToPointDirect,
	/// exposed for inspection.
	/// </summary>
	public float tts, dist, vel;
	
	// Let us move our own track point around withouth confusing Unity
	public Transform TrackPoint;
	
	public void Awake () 
	{
		// Fixed world positions for the three legs; both gates start closed, so DriveAI waits at
		// each stop until they become true.
		WaitToParkArea = new Vector3(425f,32f,380f);
		ParkingSpot = new Vector3(480f,32f,380f);
		ExitPoint = new Vector3(655f,32f,430f);
		OkToPark = false;
		OkToGo = false;
	}
	
	public void Start () 
	{
		// Both components must sit on the same GameObject; if one is missing, GetComponent returns
		// null and the cast leaves the field null, so later calls on it throw.
		DriveScript = (DriveRoadTruck)this.gameObject.GetComponent(typeof(DriveRoadTruck));
		GI = (GlobalInterface)this.gameObject.GetComponent(typeof(GlobalInterface));
		
		SpeedLimit = 7f;
		GasLevel = 0f;
		TruckGoal = TruckHighLevel.MoveToLoad;
		TruckSubTask = TruckOpStates.Transition;
		
		// Requires a scene object named TruckNetwork; otherwise GameObject.Find returns null and
		// the GetComponent call throws.
		TruckNetwork = (NetworkScript)GameObject.Find("TruckNetwork").GetComponent(typeof(NetworkScript));
		
		CurTask = TaskStatus.NoTask;
		
		StartCoroutine(DriveAI());
	}
	
	public void Update () 
	{
		myVelocity = ((Rigidbody)this.gameObject.GetComponent(typeof(Rigidbody))).velocity.magnitude;
	}
	
	public IEnumerator DriveAI ()
	{
		OkToGo = false;
		// Fixed five-second delay before the first leg.
		yield return new WaitForSeconds(5);
		GI.ObjectText = "Move To Parking Wait Spot";
		UnityScript.Lang.Array route = new UnityScript.Lang.Array();
		if(TruckNetwork != null)
		{
			route = TruckNetwork.FindPath(TrackPoint.position, WaitToParkArea);
			int n =0;
			if(route == null)
			{
				print ("Error Null Route");
				yield break;
			}
			// Drives one frame at a time until within 2 units of each route point; n equals
			// route.length only on the last point, so only that point is treated as the end for
			// braking.
			foreach( Vector3 p in route)
			{
				n++;
				while (Vector3.Distance(TrackPoint.position,p) > 2)
				{
					MoveToPointDirect(p, n>=route.length);
					yield return null;
				}
			}
		}
		GI.ObjectText =  "Waiting for ParkingSpot";
		// Idle re-applies zero steer, zero gas and the brake every frame while waiting.
		while (OkToPark == false)
		{
			Idle();
			yield return null;
		}
		GI.ObjectText = "Moving To Parking Spot";
		if(TruckNetwork != null)
		{
			route = TruckNetwork.FindPath(TrackPoint.position, ParkingSpot);
			int n =0;
			if(route == null)
			{
				print ("Error Null Route");
				yield break;
			}
			foreach( Vector3 p in route)
			{
				n++;
				while (Vector3.Distance(TrackPoint.position,p) > 2)
				{
					MoveToPointDirect(p, n>=route.length);
					yield return null;
				}
			}
		}
		GI.ObjectText =  "Wait for Container";
		while (OkToGo == false)
		{
			Idle();
			yield return null;
		}
		// Extra three-second pause after OkToGo before leaving.
		yield return new WaitForSeconds(3);

		GI.ObjectText = "MoveToExit";
		if(TruckNetwork != null)
		{
			route = TruckNetwork.FindPath(TrackPoint.position, ExitPoint);
			int n =0;
			if(route == null)
			{
				print ("Error Null Route");
				yield break;
			}
			foreach( Vector3 p in route)
			{
				n++;
				while (Vector3.Distance(TrackPoint.position,p) > 2)
				{
					MoveToPointDirect(p, n>=route.length);
					yield return null;
				}
			}
		}
		// After the exit leg the coroutine never finishes and keeps the truck braked.
		while (true)
		{
			Idle();
			yield return null;
		}
	}
	
	public bool CheckForCollisions()
	{
		return (bool)((VehicleCollision)SafetyBubble.GetComponent("VehicleCollision")).collisionStatus;
	}
	
	public void Idle()
	{
		DriveScript.SetSteer(0);
		DriveScript.SetGas(0);
		DriveScript.Brake();
	}
	
	/// <summary>
	/// Drives to any destination and reports progress in CurTask: InProgress while running, NoTask
	/// if no route is found, and Done when finished or when the network is missing. It measures
	/// from transform.position, not TrackPoint.
	/// </summary>
	public IEnumerator NetworkMove (Vector3 Destination)
	{
		CurTask = TaskStatus.InProgress;
		print ("Starting Network Move");
		UnityScript.Lang.Array route = null;
		if(TruckNetwork != null)
		{
			route = TruckNetwork.FindPath(this.transform.position, Destination);
			if(route == null)
			{
				print ("Error Null Route");
				CurTask = TaskStatus.NoTask;
				yield break;
			}
			print ("Found Route, length: "+route.length);
			int n =1;
			foreach( Vector3 p in route)
			{
				while (Vector3.Distance(this.transform.position,p) > 2)
				{
					MoveToPointDirect(p, n==route.length);
					yield return null;
				}
				n++;
			}
		}
		else
		{
			print ("Could not find Road Network for "+name);
		}
		CurTask = TaskStatus.Done;
		yield return null;
	}
	
	public void MoveToPointDirect(Vector3 targetpoint, bool isEnd)
	{
		if(CheckForCollisions())
		{
			print ("Avoiding Collision");
			DriveScript.SetSteer(0);
			DriveScript.SetGas(0);
			DriveScript.Brake();
		}
		else
		{	
			Vector3 targetp = new Vector3();
			Vector3 targetp2 = new Vector3();
			targetp = transform.position;
			targetp2 = targetpoint;
		
			targetp.y = 0;
			targetp2.y = 0;
		
			// Height is ignored by zeroing y on both points.
			dist = (targetp - targetp2).magnitude;
			vel = ((Rigidbody)this.gameObject.GetComponent(typeof(Rigidbody))).velocity.magnitude;
		
		
			// Stopping estimate: dist 10 and vel 3 give 10/9 ≈ 1.1, below 2, so the truck brakes
			// on the final point. At vel 0 the float division gives infinity, so a stopped truck
			// accelerates. Exceeding SpeedLimit brakes on any point.
			tts = dist/(vel*vel);
			if( (tts<2f && isEnd != false) || vel>SpeedLimit)
			{
				print ("Stopping");
				GasLevel = 0;
				DriveScript.Brake();
			}
			else
			{
				DriveScript.ResetBrake();
				// Throttle rises by 3 per second while not braking and resets to 0 on braking; it
				// has no cap here.
				GasLevel += Time.deltaTime*3;
			}
			float s = SteerControl( targetpoint, 1);
			DriveScript.SetSteer(s);
			DriveScript.SetGas(GasLevel);
		}
	}
	
	public float SteerControl(Vector3 targ, int dir)
	{
		Vector3 toTarget = new Vector3();
		Vector3 p1 = new Vector3();
		float gain = 0.8f;
		float t = 0;
		
		float dotP = 0f;
	
		targ.y = 0;
		
		p1 = TrackPoint.position;
		p1.y = 0;
		
		toTarget = targ-p1;
	
		toTarget.Normalize();
	
		// Clamping keeps Acos from returning NaN when rounding pushes the dot product just past
		// ±1.
		dotP = Mathf.Clamp(Vector3.Dot( toTarget, (float)dir*this.gameObject.transform.forward),-1f,1f);
		// Dividing radians by π/180 gives degrees.
		float turnang = Mathf.Acos(dotP)/0.017453292f;
	
		// A positive cross-product y means the target lies to the right, so steer is positive. For
		// example, 10° off gives 8, while 90° gives 72 and is clamped to 24.
		if(Vector3.Cross((float)dir*this.gameObject.transform.forward,toTarget).y>0)
			t = gain*turnang;
		else
			t = gain*-1f*turnang;
		return Mathf.Clamp(t,-24f,24f);
	}
}
