/*
 * Drives a vehicle along routes from the scene object named StraddleNetwork. Start caches
 * components and runs DriveAI, which starts a NetworkMove toward a fixed point on any frame where
 * Working is false. Working keeps moves from overlapping. NetworkMove walks the route one waypoint
 * at a time and calls MoveToPointDirect each frame, which sets gas, brake and steering on
 * DriveVehicle.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class AI_Vehicle : MonoBehaviour {
	
	public DriveVehicle DriveScript;
	
	public float SpeedLimit;

    public float GasLevel;
	
	private NetworkScript VehicleNetwork;

    private GlobalInterface GI;
		
	public bool Working;
	
	public Transform TrackPoint;

    public void Start() {
        DriveScript = (DriveVehicle)GetComponent(typeof(DriveVehicle));
        GI = (GlobalInterface)GetComponent(typeof(GlobalInterface));
        SpeedLimit = 5;
        GasLevel = 0;
        VehicleNetwork = (NetworkScript)GameObject.Find("StraddleNetwork").GetComponent(typeof(NetworkScript));
		
		Working = false;
		
		StartCoroutine(DriveAI());
    }
	
	public void Update () {
		
	}
	
	public IEnumerator DriveAI () {
		while (true) {
			// NetworkMove sets Working before its first yield, so the next frame already sees it
			// true. After a move ends or finds no route, a new one starts on the following frame.
			if (!Working) StartCoroutine(NetworkMove(new Vector3(262,32,508)));
			yield return null;
		}
	}
	
	public IEnumerator NetworkMove (Vector3 Destination) {
		Working = true;
		
		print ("Starting Network Move");
		
		UnityScript.Lang.Array Route = null;
		
		// Starts at 1 and grows with each reached waypoint, so it equals Route.length only on the
		// last point, the only one allowed to brake to a stop.
		int routeindex = 1;
		
		if (VehicleNetwork != null) {
			
			
			Route = VehicleNetwork.FindPath(transform.position, Destination);
			
			if (Route == null) {
			  Working = false;
				yield break;
			}
			
			print ("Found Route, length: "+Route.length);
			
			foreach (Vector3 targetpoint in Route) {
				while ((Vector3.Distance(transform.position, targetpoint) > 2)) {
					MoveToPointDirect(targetpoint, routeindex == Route.length);
					
					yield return null;
				}
				routeindex += 1;
			}
			
		} else {
			print ("Could not find Road Network for "+name);
		}
		
		
		Working = false;

	}
	
	public void MoveToPointDirect (Vector3 targetpoint, bool isEnd) {
        Vector3 curpos = new Vector3();
        Vector3 targ = new Vector3();

        curpos = transform.position;
        curpos.y = 0;

        targ = targetpoint;
        targ.y = 0;

		//Brake if Arrived
		float dist = (curpos-targ).magnitude;
		float curspeed = ((Rigidbody)GetComponent(typeof(Rigidbody))).velocity.magnitude;
		// At rest curspeed is zero, so mintime becomes infinity (NaN if dist is also zero). The
		// test then fails and the vehicle accelerates.
		var mintime = dist / (curspeed * curspeed);
		if ((mintime < 2)&&(isEnd==true)) {
			GasLevel = 0;
            DriveScript.Brake();
		} else {
            DriveScript.ResetBrake();
		    GasLevel += 0.01f;
			
			if (curspeed > SpeedLimit) {
				GasLevel = 0;
                DriveScript.Brake();
			}

		}

		
		float steer = SteerControl(targetpoint, 1);
		

        DriveScript.SetSteer(steer);
        DriveScript.SetGas(GasLevel);
	}
	
	public float SteerControl (Vector3 targ, int dir) {
        Vector3 heading;
        Vector3 curpos;

        float SwivError;

        targ.y = 0;

        curpos = TrackPoint.position;
        curpos.y = 0;

        heading = targ - curpos;
        heading.Normalize();

		float angle;
		
		SwivError = Mathf.Clamp(Vector3.Dot(heading, (dir*transform.forward)), -1*1, 1);
		// Dividing by pi/180 gives degrees. The gain is 0.8 per degree, so 10 degrees off gives 8
		// and 45 gives 36, which is clamped to 24.
		angle = Mathf.Acos(SwivError)/0.017453292f;
		
		
			
		if (Vector3.Cross(dir*transform.forward, heading).y > 0) {
			SwivError = (2*0.4f)*angle;
		} else {
			SwivError = (-1*2*0.4f)*angle;
		}
		
		
		return Mathf.Clamp(SwivError, -1*24, 24);
		
	}
	
}
