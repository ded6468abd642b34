using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class StraddleAI : MonoBehaviour {
	
	public Transform 			TargetContainer;			// the container we are currently targeting, may not be necessary
	
	//Basic Movement Variables
	public float				SpeedLimit;					// the current max speed allowed
	
	// State machine variables
	public HighLevelStates		HighState; 
	public StraddleOpStates 	OpState;
	
	// Waypoint Variables
	private Vector3				AlignmentPoint; // this is the stack align point, where the vehicle lines up with the stack
	private Vector3				TargetPoint;	// this is the current target point
	
	private Vector3				TP1;
	private Vector3				TPMid;
	
	public int					NumWaypoints;
	public int					CurrentWaypoint;
	public Vector3				[] WayPoints;
	
	// Container Gates on straddle
	public	Transform		TrackPiont;
	public 	GameObject		CraneEntry;	
	public	Vector3			NetworkTarget;	
	
	float 						StoppingSpeed;
	public float				myVelocity;
	
	// Crane Related Varaibles
	public string				myCrane;
	public Transform			theCrane;
	
	public Globals				GlobalsScript;
	public NetworkScript		StraddleNetwork;
	
	// Are we loading a container or not?
	public bool 				Loading;
	private float				GasLevel;
	
	public GameObject			TargetTruck;
	public int 					mtcwp;
	public float				d2;
	public int					lane;
	public Vector3				LaneOffset;
	public Vector3				DropPoint;
	public bool					OnNetwork;
	public int					NetworkWPsIndex;
	public Array				NetworkWPs;
	
	public float				tts;
	// Lots of local temp variables, for garbage cleanup
	public float				dist;
	
	public	TargetStack			myTarget;
	
	public int					block;
	public int					row;
	
	public void Awake () {
	
		
		HighState = HighLevelStates.Park;
		OpState = StraddleOpStates.Idle;
		
		lane = 2;
		block = 2;
		row = 5;
	}
	
	// Use this for initialization
	public void Start()
	{
		GameObject		globals = GameObject.Find("GlobalVehicles");
		

		
		GasLevel = 1.0f;
		SpeedLimit = 4.0f;
		StoppingSpeed = 5.0f;
		OnNetwork = false;
		
		// this probably isn't necessary in the future, I need to do this to avoid the vehicle trying to move in the -x direction
		AlignmentPoint = transform.position;
		TargetPoint = transform.position;
		
		CurrentWaypoint = 0;
		NumWaypoints = 0;
		WayPoints = new Vector3[50];
		CraneEntry = GameObject.Find("CraneEntry");
		NetworkTarget = new Vector3(0,0,0);
		
		mtcwp = 0;
		StraddleNetwork = GameObject.Find("StraddleNetwork").GetComponent(typeof(NetworkScript)) as NetworkScript;
	}
	
	public void SetCrane(Transform newCrane) {
		theCrane = newCrane;
	}
	
	// Update is called once per frame
	public void  Update () {
		// Autonomous control runs only when GlobalInterface reports the vehicle is not under
		// manual control. A detected collision skips the AI for that frame after cutting gas and
		// braking.
		if(GetComponent<GlobalInterface>().isControlled == false) {
			
			if(CollisionHandler() == true) {
				HandleAI();
			}
			else {
				GetComponent<GlobalInterface>().ObjectText = "Avoiding a Collision";
			}
		}
		myVelocity = (float) GetComponent<Rigidbody>().velocity.magnitude;
	}
	
	public void HandleAI() {
		switch (HighState) { // High level State
		case HighLevelStates.YardPickup:
				// A completed pickup goes to the truck when not Loading and to the crane when
				// Loading. Either way it re-enters with Transition so the next phase starts its
				// own setup.
				if(YardPickup() == true) {
					if(!Loading)
						HighState = HighLevelStates.MoveToTruck;
					else
						HighState = HighLevelStates.CraneDrop;
					
					OpState = StraddleOpStates.Transition;
				}
			break;
		
		case HighLevelStates.CraneDrop:
			CraneDrop();
			break;
		
		case HighLevelStates.MoveToTruck:
			MoveToTruck();
			break;
		
		case HighLevelStates.PickUpFromTruck:
			PickUpFromTruck();
			break;
		
		case HighLevelStates.Park:
			GetComponent<GlobalInterface>().ObjectText = "Park";
			break;
		}
	}
	
	public void PickUpFromTruck() {
			
		
		switch (OpState) {
		case StraddleOpStates.Transition:
				OpState = StraddleOpStates.AlignAtTruck;
			break;
		
		case StraddleOpStates.AlignAtTruck:
			GetComponent<GlobalInterface>().ObjectText = "AlignAtTruck";
				AlignAtTruck();
			break;

		}
	}
	
	public bool AlignAtTruck() {
		
		if(TargetContainer == null)
			TargetContainer = FindTargetContainerOnTruck();
		
		if(TargetContainer == null)
			return(true);
		
		Vector3		tmp1;
		Vector3		tmp2;
		
		tmp1 = transform.position;
		tmp2 = TargetContainer.position;
		tmp1.y = 0;
		tmp2.y = 0;
					
		dist = (tmp1 - tmp2).magnitude;
		
		if(dist > 0.2F) {
			// The target point is offset 5 on x from the container. The stop test, however,
			// compares the vehicle's own origin to the container with a 0.2 tolerance.
			MoveToPointDirect(TargetContainer.position + new Vector3(5.0f,0,0), true);
		} else {
			return(true);
		}
		
		return(false);
	}
	
	
	
	public Transform  FindTargetContainerOnTruck() {
		RaycastHit				hit;
		
		GetTruck();
		print("Finding TargetContainer On Truck");
		
		// The ray starts 5 up and 5 behind the truck's origin, points down and reaches 3 units. A
		// container only registers if its top lies in that span.
		if(Physics.Raycast(TargetTruck.transform.position + new Vector3(0,5.0f,0) + (-5.0F) * TargetTruck.transform.forward, (-1) * Vector3.up, out hit, 3.0F)) {
			return(hit.transform);		
		} else {
			print("Raycast Failed");
			return(null);
		}
	}
	
	
	public bool CollisionHandler() {
		
		VehicleCollision			overall;
		
		overall = (VehicleCollision) GetComponentInChildren(typeof(VehicleCollision));
		
		if(overall.collisionStatus == true) {
			// a collision has been detected, we need to deal with it
			// apply breakingForce
			GetComponent<DriveStraddle>().SetGas(0.0f);
			GetComponent<DriveStraddle>().Brake();
			// stop immediatly
			return(false);
		}
		else {
			
			// no collision detected, continue as normal
			return(true);
		}
	}
	
	public void MoveToTruck() {
		
		switch (OpState) {
		case StraddleOpStates.Transition:
				NetworkTarget = new Vector3(0, 0, 0);
				NumWaypoints = 0;
				OpState = StraddleOpStates.NetworkMove;
				GetTruck();
			break;
			
		case StraddleOpStates.NetworkMove:
			if(NetworkMove2(new Vector3(580.0f,32.0f,614.5f)) == true) {
				OnNetwork = false;
				OpState = StraddleOpStates.Drop_On_Truck;
				NetworkTarget = new Vector3(0, 0, 0);
				mtcwp = 0;
			}
			
			GetComponent<GlobalInterface>().ObjectText = "NetWorkMove";
			break;
			
		case StraddleOpStates.Drop_On_Truck:
			GetComponent<GlobalInterface>().ObjectText = "Dropping Container on Truck";
			if(DropOnTruck() == true) {
				
				HighState = HighLevelStates.YardPickup;
				OpState = StraddleOpStates.Transition;
			}
			break;
		
		default:
			break;
		
		}
		
	}
	// this is terribly hard coded, but will work for now
	public void GetTruck() {
		TargetTruck = GameObject.Find("RoadTruck_1");
	}
	
	public bool DropOnTruck() {
		Vector3			tmpTarget;
		
		tmpTarget = new Vector3();
		
		if(TargetTruck == null) {
			return(true);			
		}
		
		tmpTarget = GameObject.Find("StraddleTarget").transform.position;
		
		
		if(Vector3.Distance(TrackPiont.position, tmpTarget) > 1)
			MoveToPointDirect(tmpTarget, true);			
		else 
			DropContainer(4.0f);
			
		
		// The reverse to 30 units behind the truck starts only after the container is released.
		// The truck is allowed to leave only once that point is reached.
		if(GetComponent<DriveStraddle>().CarriedContainer == null) {
			// Go Back!
			tmpTarget = tmpTarget + TargetTruck.transform.forward * -30;
			
			if(Vector3.Distance(TrackPiont.position, tmpTarget) > 5)
				BackUpToPoint(tmpTarget, true);
			else {
				TargetTruck.GetComponent<AIRoadTruck>().OkToGo = true;
				return(true);
			}
		}
		
		return(false);
	}
	
	
	
	public void CraneDrop() {
		
		switch (OpState) {
		case StraddleOpStates.Transition:
				
			OpState = StraddleOpStates.NetworkMove;
			NetworkTarget = new Vector3(0, 0, 0);
			GetComponent<GlobalInterface>().ObjectText = "Transition";
			break;
			
		case StraddleOpStates.NetworkMove:
			if(NetworkMove2(new Vector3(150.0f,32.0f,400.0f)) == true) {
				OnNetwork = false;
				OpState = StraddleOpStates.MoveToCrane;
				NetworkTarget = new Vector3(0, 0, 0);
				mtcwp = 0;
			}
			GetComponent<GlobalInterface>().ObjectText = "NetWorkMove";
			break;
				
		case StraddleOpStates.MoveToCrane:
			GetComponent<GlobalInterface>().ObjectText = "MoveToCrane";
			if(MoveToCrane() == true) {
				OpState = StraddleOpStates.Transition;
				HighState = HighLevelStates.YardPickup;
			}
			break;
			
		case StraddleOpStates.Idle:
			GetComponent<GlobalInterface>().ObjectText = "Idle";
			break;
			
		default:
			break;
		
		
		}
	}
	
	
	/// <summary>
	/// Lanes 1 to 4 shift the path by 0, -6.2, -12 and -17.8 on x. Any other lane number falls back
	/// to lane 1.
	/// </summary>
	public Vector3 GetLaneOffset(int lane) {
		
		switch(lane) {
		
		case 1:
			return(new Vector3(0,0,0));
		
		case 2:
			return(new Vector3(6.2f * -1,0,0));
		
		case 3:
			return(new Vector3(-12,0,0));
		
		case 4:
			return(new Vector3(17.8F * -1,0,0));
		
		default:
			return(new Vector3(0,0,0));
		
		}
	}
	
	// this should return the drop point just in front of the crane in our lane offset
	public Vector3	GetDropPoint() {
		
		Vector3		tmpVec;
		
		tmpVec = new Vector3();
		
		// The drop x is fixed at 121 and z is 4.3 past the crane. LaneOffset then shifts it along
		// x by lane. theCrane must be set through SetCrane before this runs.
		tmpVec = new Vector3(121, 32, theCrane.position.z + 4.3f);
		return(tmpVec + LaneOffset);
	}
	
	public bool MoveToCrane() {
		
		VehicleCollision			overall;
		
		overall = (VehicleCollision) GetComponentInChildren(typeof(VehicleCollision));
		
		Vector3			targetPoint;
		
		
		// mtcwp walks through lane setup, then P1 to P5, then the crane step. Callers reset it to
		// 0 so this sequence restarts on the next trip. Any value past 6 reports arrival.
		switch(mtcwp) {
			case 0: // find our lane number here
					lane = GetLane();
					LaneOffset = GetLaneOffset(lane);
					DropPoint = GetDropPoint();
					mtcwp += 1;
				break;
				
			case 1:
				targetPoint = GameObject.Find("P1").transform.position + LaneOffset;
				d2 = (TrackPiont.position - targetPoint).magnitude;
				if(d2 > 2.0F) 
					MoveToPointDirect(targetPoint, false); 
				else 
					mtcwp += 1;
				
				break;
			
			case 2:
				targetPoint = GameObject.Find("P2").transform.position + LaneOffset;
				d2 = (TrackPiont.position - targetPoint).magnitude;
				if(d2 > 2.0F) 
					MoveToPointDirect(targetPoint, false); 
				else 
					mtcwp += 1;
				
				break;
			
			case 3:
				targetPoint = GameObject.Find("P3").transform.position + LaneOffset;
				d2 = (TrackPiont.position - targetPoint).magnitude;
				if(d2 > 2.0F) 
					MoveToPointDirect(targetPoint, false); 
				else 
					mtcwp += 1;
				
				break;
			
			case 4:
				targetPoint = GameObject.Find("P4").transform.position + LaneOffset;
				d2 = (TrackPiont.position - targetPoint).magnitude;
				if(d2 > 2.0F) 
					MoveToPointDirect(targetPoint, false); 
				else 
					mtcwp += 1;
				
				break;
			
			case 5:
				targetPoint = GameObject.Find("P5").transform.position + LaneOffset;
				d2 = (TrackPiont.position - targetPoint).magnitude;
				if(d2 > 2.0F) 
					MoveToPointDirect(targetPoint, false); 
				else 
					mtcwp += 1;
				
				break;
			
			case 6:
				
				
				// Ahead of the crane the vehicle holds still while the crane reports busy. It also
				// holds while the overall collision flag is set, which is a separate check from
				// the one Update already makes.
				if(IsCraneClear() == false) {
					
					GetComponent<GlobalInterface>().ObjectText = "Crane Is Not Clear";
					GetComponent<DriveStraddle>().SetGas(0.0f);
					GetComponent<DriveStraddle>().Brake(); 
				}
				else {
					if(overall.collisionOverallStatus == true) {
						GetComponent<DriveStraddle>().SetGas(0.0f);
						GetComponent<DriveStraddle>().Brake();
						return(false);
					}
					
				
					// With no container loaded the drop is done, and the vehicle leaves through
					// P6. While still loaded it closes to 0.2 units of DropPoint and then lowers
					// the load to 2.65.
					if(GetComponent<DriveStraddle>().CarriedContainer == null) {
						targetPoint = GameObject.Find("P6").transform.position + LaneOffset;
						d2 = (TrackPiont.position - targetPoint).magnitude;
						if(d2 > 2.0F) 
							MoveToPointDirect(targetPoint, true); 
						else 
							mtcwp += 1;
					}
					else {
						targetPoint = DropPoint;
						d2 = (TrackPiont.position - targetPoint).magnitude;
						if(d2 > 0.2F) 
							MoveToPointDirect(targetPoint, true); 
						else 
							DropContainer(2.65f);
					}
				}
					
				break;
				
			default:
				return(true);
			
		}
		return(false);
	}
	
	
	
	
	public void SetGlobals(Globals gs) {
		GlobalsScript = gs;
		VehicleCollision			overall;
		
		overall = (VehicleCollision) GetComponentInChildren(typeof(VehicleCollision));
		overall.GlobalsScript = gs;
	}
	
	public bool IsCraneClear() {
		GameObject crane = null;
		
		crane = GlobalsScript.GetNextCrane(transform.position, 1);
		
		// No crane found, or one within 30 units, is treated as clear so the vehicle can proceed.
		if(crane == null) 
			return(true);
		// is it close?
		if((transform.position	- crane.transform.position).magnitude < 30)
			return(true);
		
		if((bool) crane.GetComponent<CraneControl>().IsClear()) {
			return(true);
		}
		else {
			return(false);
		}
	}
	
	
	public void DropContainer(float dropheight) {
		GetComponent<DriveStraddle>().Brake();
		GetComponent<DriveStraddle>().SetGas(0.0f);
		GetComponent<DriveStraddle>().SetSteer(0.0f);
		
		if(GetComponent<DriveStraddle>().ImplementPos > dropheight) {
			GetComponent<DriveStraddle>().MoveImplement(-0.2F);
		}
		else {
			GetComponent<DriveStraddle>().DropContainer();
		}
	}
	
	public int	GetLane() {
		return(lane);
	}
	
	
	public bool YardPickup() {
		
		
		
		switch (OpState) {
		case StraddleOpStates.Transition:
			GetComponent<GlobalInterface>().ObjectText = "Transition";
			FindTarget();
			NetworkTarget = new Vector3(0, 0, 0);
			NumWaypoints = 0;
			if(myTarget.Container != null)
				OpState = StraddleOpStates.NetworkMove;
				
			break;
			
		case StraddleOpStates.MoveToPoint:
			GetComponent<GlobalInterface>().ObjectText = "Moving to Container";
			MoveToWayPoint();
		
			break;
			
		case StraddleOpStates.PickUpContainer:
			GetComponent<GlobalInterface>().ObjectText = "Picking Up Container";
			PickUpContainer();
			
			break;
			
		case StraddleOpStates.AlignAtPoint:
			AlignAtPoint();
			break;
			
		case StraddleOpStates.NetworkMove:
			GetComponent<GlobalInterface>().ObjectText = "Network Move";
				if(NetworkMove2(myTarget.StartPoint) == true) {
					OpState = StraddleOpStates.MoveToPoint;
					OnNetwork = false;
				}
				// This switches to the spline approach early once the vehicle is within 15 units
				// short of the alignment x, even if network waypoints remain. OnNetwork is cleared
				// so the next NetworkMove2 call computes a fresh path.
				if(transform.position.x < myTarget.AlignmentPoint.x) {
					if(transform.position.x > myTarget.AlignmentPoint.x - 15) {
						OpState = StraddleOpStates.MoveToPoint;
						OnNetwork = false;
					}
				}
				
				break;

			case StraddleOpStates.MoveToExit:
				GetComponent<GlobalInterface>().ObjectText = "Exiting Container Row";
				if(MoveToExit() == true)
					return(true);
			break;
		}
		return(false);
	}
	
	public bool NetworkMove2(Vector3 dest) {
		if(OnNetwork == false) {
			// A null path means the destination needs no network move, and that counts as arrival
			// on the first call. Otherwise the path is stored and followed on later frames.
			NetworkWPs = StraddleNetwork.FindPath(transform.position, dest);
			
			// returns null; if they are close and network move not necessary
			// returns an nonsull array if containing navigation path
			
			if(NetworkWPs == null) {
				return(true);
			}
			else {
				OnNetwork = true;
				NetworkWPsIndex = 0;
			}
		}
		else {
			// execute waypoints
			
			if(Vector3.Distance(TrackPiont.position, (Vector3) NetworkWPs[NetworkWPsIndex]) > 2.0F) {
				// if true, this is the last waypoint
				
				MoveToPointDirect((Vector3) NetworkWPs[NetworkWPsIndex], NetworkWPsIndex == NetworkWPs.length - 1);
			}
			else {
				NetworkWPsIndex = NetworkWPsIndex + 1;
				if(NetworkWPsIndex == NetworkWPs.length) {
					OnNetwork = false;
					return(true);
				}
			}
		}


		return(false);

	}
	
	
	
	// this should move the vehicle to its exit point, the point outside the pile
	// ideally this should be done with somesort of curve, but I am not yet sure how I want to do this
	
	
	
	public bool MoveToExit() {
		
		// Tested Implemented
		
		Vector3		temp;
		Vector3		alignpoint;
		
		temp = TrackPiont.position;
		
		temp.y = 0;
		alignpoint = myTarget.ExitPoint; 
		alignpoint.y = 0;
		
		
		dist = (temp - alignpoint).magnitude;
		
		if(dist > 2) {
			MoveToPointDirect(myTarget.ExitPoint, true);
			return(false);
		}
		return(true);
	}
	
	public void PickUpContainer() {
		
		// we need to lower the spreader to the appropriatte height
		
		// the container mount points came out to 31 ue (unity units) above the origin, so we should have them spawn at 32 or slightly more to a
		// allow for some fudge
		GetComponent<DriveStraddle>().Brake();
		GetComponent<DriveStraddle>().SetGas(0.0f);
		GetComponent<DriveStraddle>().SetSteer(0.0f);
		
		// 32.0 is the spreder height where the containers should be
		// the value chosen should be enough to ensure an overlap i think -- this is mostlly for some visual fudge
		
		
		if(GetComponent<DriveStraddle>().ImplementPos + 32 - 2.55F < myTarget.Container.transform.position.y) {
			GetComponent<DriveStraddle>().MoveImplement(0.2F);
		}
		
		
		if(GetComponent<DriveStraddle>().ImplementPos + 32 - 2.65F > myTarget.Container.transform.position.y) {
			GetComponent<DriveStraddle>().MoveImplement(-0.2F);
		}
		
		// allow for more 'fudge'
		if(GetComponent<DriveStraddle>().ImplementPos + 32 - 2.65F < myTarget.Container.transform.position.y) {
			
			if(GetComponent<DriveStraddle>().ImplementPos + 32 - 2.55F > myTarget.Container.transform.position.y) {
				
				print("Attempting Pickup");
				GetComponent<DriveStraddle>().AttemptContainerPickup();
				
			}
			
		}
		if(GetComponent<DriveStraddle>().CarriedContainer != null) {
			// if we have picked something up?
			
			if(GetComponent<DriveStraddle>().ImplementPos < 8.3f) {
				GetComponent<DriveStraddle>().MoveImplement(0.2F);
			}
			else {
				OpState = StraddleOpStates.MoveToExit;
			}
		}
		
	}
	
	public void BackUpToPoint(Vector3 targetpoint, bool isEnd) {
		
		Vector3		temp;
		Vector3		alignpoint;
		float		speedMPS;
		
		GetComponent<DriveStraddle>().SetDirection(-1);
		
		
		
		temp = TrackPiont.position;
		temp.y = 0;
		alignpoint = targetpoint; 
		alignpoint.y = 0;
		
		
		// find the difference in the xz plane
		dist = (temp - alignpoint).magnitude;
		speedMPS = GetComponent<Rigidbody>().velocity.magnitude;
		// tts is distance over speed squared, not a true time to stop. At zero speed it divides by
		// zero and gives infinity or NaN, and neither is below 2, so a stopped vehicle always
		// accelerates. Example: 10 units at speed 2 gives 2.5, so gas keeps rising; at speed 3 it
		// gives about 1.1 and the brake engages when isEnd is set.
		tts =  dist / (speedMPS * speedMPS);
		
		if((tts < 2.0F && isEnd == true) || speedMPS > SpeedLimit ) {
			GasLevel = 0.00F;
			GetComponent<DriveStraddle>().Brake();
		}
		else {
			GetComponent<DriveStraddle>().ResetBrake();
			// Gas grows by 0.01 per frame without any cap here. Braking or going over SpeedLimit
			// resets it to 0, so the ramp restarts from zero.
			GasLevel =  GasLevel + 0.01F;
		}
		
		GetComponent<DriveStraddle>().SetSteer(0.0F);
		GetComponent<DriveStraddle>().SetGas(GasLevel);
		
		
	}
	
	
	// this is technically wrong, it is not a very good control
	public void MoveToPointDirect(Vector3 targetpoint, bool isEnd) {
		
		Vector3		temp;
		Vector3		alignpoint;
		float		speedMPS;
		
		GetComponent<DriveStraddle>().SetDirection(1);
		
		temp = TrackPiont.position;
		temp.y = 0;
		alignpoint = targetpoint; 
		alignpoint.y = 0;
		dist = (temp - alignpoint).magnitude;
		speedMPS = GetComponent<Rigidbody>().velocity.magnitude;
		tts =  dist / (speedMPS * speedMPS);
		
		if((tts < 2.0F && isEnd == true) || speedMPS > SpeedLimit ) {
			GasLevel = 0.00F;
			GetComponent<DriveStraddle>().Brake();
		}
		else {
			GetComponent<DriveStraddle>().ResetBrake();
			GasLevel =  GasLevel + 0.01F;
		}
		
		GetComponent<DriveStraddle>().SetSteer(SteerControl(targetpoint, 1));
		GetComponent<DriveStraddle>().SetGas(GasLevel);
		
	}
	
	
	
	
	// movetopoint 
	public void MoveToWayPoint() {
	
		
		
		Vector3					CurWp;
		Vector3					TargetPoint;
		
		// NumWaypoints of 0 means no spline has been built for this approach. YardPickup's
		// Transition step resets it so each new target gets a fresh path.
		if(NumWaypoints == 0) {
			CreateWaypoints();
			WayPoints[NumWaypoints++] = myTarget.AlignmentPoint;
		}
		
		CurWp = new Vector3();
		
		TargetPoint = new Vector3();
		
		CurWp = TrackPiont.position;
		CurWp.y = 0;
		TargetPoint = WayPoints[CurrentWaypoint];
		TargetPoint.y = 0;
		
		// find the difference in the xz plane
		dist = (CurWp - TargetPoint).magnitude;
		
		// last waypoint
		if(CurrentWaypoint == NumWaypoints - 2) {
			MoveToPointDirect(WayPoints[CurrentWaypoint], true);
			if(dist < 1)
				OpState = StraddleOpStates.AlignAtPoint;
		}
		else {
			// this was the only dwork around I could find
			if(dist < 2)
				CurrentWaypoint = CurrentWaypoint+1;
			
			MoveToPointDirect(WayPoints[CurrentWaypoint], false);
		}
		
		
		if(GetComponent<DriveStraddle>().ImplementPos < 8.3f) {
				GetComponent<DriveStraddle>().MoveImplement(0.2F);
		}
	}
	
	public void MoveToContainer() {
	}
	
	
	public void 		AlignAtPoint() {
	
		Vector3			tmp1;
		Vector3			tmp2;
		
		tmp1 = transform.position;
		tmp2 = myTarget.Container.position;
		tmp1.y = 0;
		tmp2.y = 0;
					
		dist = (tmp1 - tmp2).magnitude;
		
		
		// Tested and Implemented
		if(dist > 0.2F) {
			MoveToPointDirect(myTarget.Container.position + new Vector3(5.0f,0,0), true);
		} else {
			// change our pickup state
			OpState = StraddleOpStates.PickUpContainer;
		
		}
	}
	

	

	
	public void CreateWaypoints() {
		
		int			dir;

		Vector3	mid;
		Vector3	p5;
		Vector3	p4;
		Vector3	p3;
		Vector3	p2;
		Vector3	p1;
		Vector3	dest;
		
		mid = new Vector3();
		p5 = new Vector3();
		p4 = new Vector3();
		p3 = new Vector3();		
		p2 = new Vector3();
		p1 = new Vector3();
		dest = new Vector3();
		
		dir = 1;
		
		if(transform.position.z > myTarget.AlignmentPoint.z) {
			dir = -1;
		}
		
		// all y maps should be the same or easier to use	
		mid = transform.position + transform.forward * 10;
		p5 = myTarget.AlignmentPoint;
		p4 = myTarget.AlignmentPoint + new Vector3(-6, 0, 0);
		p3 = p4 + new Vector3(-4 , 0, (0) * dir);
		p2 = p3 + new Vector3(-3, 0, ( -2) * dir);
		p1 = p2 + new Vector3(-3, 0, ( -9) * dir);
		// dest is the midpoint between a point 10 ahead of the vehicle and p1. It smooths the
		// spline entry into the row.
		dest = (mid + p1) / 2.0F;
		
		CurrentWaypoint = 0;
		GetComponent<CustomSplineController>().Reset();
		
		GetComponent<CustomSplineController>().AddPoint(mid);
		GetComponent<CustomSplineController>().AddPoint(dest);
		GetComponent<CustomSplineController>().AddPoint(p1);
		GetComponent<CustomSplineController>().AddPoint(p2);
		GetComponent<CustomSplineController>().AddPoint(p3);
		GetComponent<CustomSplineController>().AddPoint(p4);
		GetComponent<CustomSplineController>().AddPoint(p5);
		
		Vector3		newtarg = myTarget.Container.transform.position;
		// A y of 32 keeps the last spline point at the working plane, whatever the stack height.
		newtarg.y = 32;
		
		
		GetComponent<CustomSplineController>().AddPoint(newtarg);
		
		GetComponent<CustomSplineController>().Begin();
		
		// this was the hack I used to find the appropriate number of waypoints
		
		int				i;
		// Samples 40 spline points into WayPoints, which holds 50, and leaves NumWaypoints at 40.
		// The caller then appends the alignment point at index 40, making the count 41. Sampling
		// more than 49 points would overflow the array once that append runs.
		for (i = 0; i < 40; i++) {
			WayPoints[i] = (Vector3) GetComponent<CustomSplineController>().GetWaypoint(i);
			NumWaypoints = i + 1;
		}
	}
	
	public void OnDrawGizmos() {
		for (int i = 0; i < NumWaypoints; i++) {
			
			Gizmos.DrawSphere(WayPoints[i], 0.1f);
			
		}
	}
	
	
	// The destination is on the xz plane, so we need to set to 0
	// Not very optmized yet, just trying to prove the concept right now
	public float SteerControl(Vector3 targ, int dir) {
		Vector3 localTarget;
		Vector3		vec;
		float error;
		
		float turnTime = 0.8f; // Simulate steering delay
		
		localTarget = new Vector3();
		vec		= new Vector3();
		
		float		dot;

		targ.y = 0;
		
		vec	= TrackPiont.position;
		vec.y = 0;
		
		localTarget = targ - (vec);
		
		localTarget.Normalize();
		
			// The value is clamped because rounding can push the dot of two unit vectors slightly
			// past ±1, and Acos returns NaN outside that range.
			dot = Mathf.Clamp(Vector3.Dot(localTarget, (dir * transform.forward)) 	,-1f,1f);
		
		
		float rotAngle = Mathf.Acos(dot)/ Mathf.Deg2Rad;
		
		
		float can =rotAngle;
		
		// The sign of the cross product's y picks the turn side. The angle is in degrees and
		// scaled by 0.8, so the output saturates at ±45 for any error past 56.25 degrees.
		if(Vector3.Cross(dir*transform.forward, localTarget).y > 0) {
			error = turnTime * can;
		}
		else {
			error = turnTime * -1.0F * can;
		}
		
		return Mathf.Clamp(error, -45.0f, 45.0f);
		
		
	}
	
	
	public void FindTarget() {
		
		int			col;
		
		myTarget.Container = null;
		
		Vector3		cast;
		
		// Columns are scanned from 7 down to 1, taking the first whose ray hits above 33. A stack
		// needs more than one level to count, and if none qualifies Container stays null, so
		// Transition keeps retrying.
		for(col = 7; col > 0; col--) {
			cast = CalcContainerPosition(block, row, col, 1);
			cast = cast + new Vector3(0,30,0);
			
			RaycastHit hit;
			if(Physics.Raycast(cast, -Vector3.up, out hit)) {
				// is an object, is it stacked high enough?
				if(hit.point.y > 33) {
					SetTarget(block,row,col);
					break;
				}
			}
		}
	}
	
	
	public void SetTarget(int block, int row, int col) {
	
		Vector3		pos;
		int			dir;
		
		pos = new Vector3();
		
		myTarget.block = block;
		myTarget.row = row;
		myTarget.col = col;
		
		// Where we Should move to align with the stack
		// Fixed y coordinate
		myTarget.AlignmentPoint = CalcContainerPosition(myTarget.block, myTarget.row, 1, 1);
		
		
		// The alignment point is 9 units before column 1 on x. The exit point is 100 ahead for
		// blocks above 3 and 70 for the rest.
		myTarget.AlignmentPoint = myTarget.AlignmentPoint + new Vector3(-9,0,0);
		
		
		if(myTarget.block > 3) {
			myTarget.ExitPoint = myTarget.AlignmentPoint + new Vector3(100,0,0);
		}
		else
			myTarget.ExitPoint = myTarget.AlignmentPoint + new Vector3(70,0,0);
		
		myTarget.BackUpPoint = myTarget.AlignmentPoint + new Vector3(-15,0,-15);
		
		
		
		RaycastHit 			hit;
		pos = CalcContainerPosition(myTarget.block, myTarget.row, myTarget.col, 1);
		
		pos = pos + new Vector3(0,30,0);
		
		
		
		if(Physics.Raycast(pos, -Vector3.up, out hit)) {
			myTarget.Container = hit.transform;
			myTarget.StackHeight = hit.point.y;
		}
		
		
		
		dir = 1;
		
		if(transform.position.z > myTarget.AlignmentPoint.z) {
			dir = -1;
		}
		
		// all y maps should be the same or easier to use
		Vector3	p5 = myTarget.AlignmentPoint;
		Vector3	p4 = myTarget.AlignmentPoint + new Vector3(-6, 0, 0);
		Vector3	p3 = p4 + new Vector3(-4 , 0, (0) * dir);
		Vector3	p2 = p3 + new Vector3(-3, 0, ( -2) * dir);
		// This offset chain must match the one in CreateWaypoints. The spline starts from that p1,
		// so StartPoint is where the network move ends.
		Vector3	p1 = p2 + new Vector3(-3, 0, ( -9*dir));
		
		myTarget.StartPoint = p1;
	}
	
	
	/// <summary>
	/// Maps block, row, column and level to a yard position. Column steps along x by one container
	/// length, row steps along z by one container height, level steps y by 2.61 from a base of 32.
	/// Example: block 2, row 5, column 3, level 1 gives (213.7 + 2*12.44, 32, 549.6 + 4*3.97) =
	/// (238.58, 32, 565.48). A block outside 1..9 leaves both offsets at 0, so the result sits near
	/// the world origin.
	/// </summary>
	public Vector3 CalcContainerPosition(int b, int r, int c,int l) {
		
		Vector3		p = new Vector3();
		float		blockXO = 0.0f;
		float		blockY = 0.0f;
		
		float		containerL = 12.44F;
		float		containerH = 3.97F;
		
		p.x = 0;
		p.y = 0;
		p.z = 0;
		
		// Figure out the block offsets
		if(b == 1) {
			blockXO = 213.7F;
			blockY =  674.6F;
			
		}
		else if(b == 2) {
			blockXO = 213.7F;
			blockY =  549.6F;
		}
		else if(b == 3) {
			blockXO = 213.7f;
			blockY = 424.62F;
		}
		else if(b == 4) {
			blockXO = 291.0F;
			blockY =  674.6F;
			            
		}
		else if(b == 5) {
			blockXO = 291.0F;
			blockY =  549.6F;            
		}
		else if(b == 6) {
			blockXO = 291.0F;
			blockY = 424.62F;            
		}
		else if(b == 7) {
			blockXO = 405.0F;
			blockY =  674.6F;
		}
		else if(b == 8) {
			blockXO = 405.0F;
			blockY =  549.6F;
			
		}
		else if(b == 9) {
			blockXO = 405.0F;
			blockY = 424.62F;
		}
		
		
		
		
		p.x = blockXO + (c-1) * containerL;
		p.z =  blockY + (r-1) * containerH;
		p.y =  32.0F + (l - 1) *2.61F; // 2.61f is about the height of a container 
		
		return(p);
	}
}
