/*
 * Runs a scripted demonstration of a ship arriving at a port and being berthed by two tugs, as a
 * state machine advanced once per frame in Update. Start freezes time in the Prompt state, and the
 * Start button in OnGUI resumes it; each later Update branch sets thrust and steer, loads
 * waypoints into a tug's moveInfo.traj, and moves to the next state when a distance, speed or
 * tug-idle test passes. Update then turns thrust and steer into force and torque on the ship.
 * FixedUpdate holds the hull at height 32 with a per-corner controller in every state. Messanger
 * queues text that OnGUI shows one item at a time on a real-time clock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ShipAutoDrive : MonoBehaviour {
	public GameObject ship;
	public ShipControls control;
	public Transform marker;

	public  GameObject tug1;
	public GameObject tug2;
	public ShipDriveState state;
	public Vector3 targP;
	public GameObject theCraneLoc;

	public Camera theCam;
	public GUISkin theSkin;

	TugboatBehavior tug1Sc;
	TugboatBehavior tug2Sc;
	SmoothLookAt camScLook;
	PortCamControl camScOrbit;

	Vector3 tug1Rel;
	Vector3 tug2Rel;
	
	/// <summary>
	/// prev_err, integ and kI are per-corner controller state and gains for FixedUpdate, in the
	/// same order as its cPos array: front-right, front-left, rear-right, rear-left. The rear
	/// corners get twice the integral gain.
	/// </summary>
	double[] prev_err;
	double[] integ;
	int[] kI;
	/// <summary>
	/// Reference point for the approach: AutoDriveToEdge measures the ship's radial distance from
	/// it, and the Start state places targP on a ring around it.
	/// </summary>
	Vector3 CenterOfUniv;
	/// <summary>
	/// Only a starting value: WaitForTugToPull replaces it with a point relative to the ship before
	/// PulledStraight2 steers toward it.
	/// </summary>
	Vector3 RotationPoint = new Vector3(-153, 32, 512);
	/// <summary>
	/// Radius of the approach ring. AutoDriveToEdge's thrust ramp starts at this distance.
	/// </summary>
	float OwnPowerRange = 350;
	float TugBoatPullRange = 160;
	/// <summary>
	/// initxErr and initYaw are captured when RotateToDock3 begins. RotateToDock uses them to turn
	/// progress along x into a yaw blend.
	/// </summary>
	float initxErr = 0;
	float initYaw;

	object infoText;
	/// <summary>
	/// FIFO of pending messages. Only index 0 is shown, and it is removed once its duration has
	/// passed.
	/// </summary>
	List<Message> messageQueue;



	/// <summary>
	/// Sizes the four controller arrays to match FixedUpdate's four hull corners. It also sets
	/// timeScale to 0, so nothing moves until OnGUI's Start button restores it.
	/// </summary>
	public void Start () {
		prev_err = new double[] {0, 0, 0, 0};
		integ = new double[] {0, 0, 0, 0};
		kI = new int[] {25, 25, 50, 50};
		CenterOfUniv = new Vector3(80, 32, 620);
		targP = new Vector3(0, 32, 0);

		state = ShipDriveState.Prompt;
		Time.timeScale = 0;
		
		tug1Sc = tug1.GetComponent<TugboatBehavior>();
		tug2Sc = tug2.GetComponent<TugboatBehavior>();
		
		camScLook = theCam.GetComponent<SmoothLookAt>();
		camScOrbit = theCam.GetComponent<PortCamControl>();
		
		messageQueue = new List<Message>();
		
		GetComponent<FillContainer>().Fill();
	}

	/// <summary>
	/// Messages are queued inactive, so OnGUI stamps the start time only when a message reaches the
	/// front. Each duration therefore counts from when the message is shown, not from when it was
	/// queued.
	/// </summary>
	public void Messanger(string text, float dur) {
		var nextMessage = new Message();
		nextMessage.text = text;
		nextMessage.duration = dur;
		nextMessage.active = false;
		messageQueue.Add(nextMessage);
	}
	
	public void AutoDriveToEdge() {
		var dirE = ship.transform.position - CenterOfUniv;
		var bndary = dirE.magnitude;
		dirE.Normalize();

		// slow down < 350, full speed >= 500
		var lB = bndary - OwnPowerRange;

		// Worked example: at 425 units from CenterOfUniv, lB is 75, so t = 75/150 = 0.5 and thrust
		// is 600. Mathf.Lerp clamps t, so any distance inside the ring gives zero thrust.
		control.thrust = Mathf.Lerp(0, 1200, Mathf.Min(1, (lB / 150)));

		// Vector3.Angle is unsigned (0..180), so the cross product's y sign picks the side. y > 0
		// means the target lies to the right, and positive steer yaws toward it.
		var angle1 = Vector3.Angle(ship.transform.forward, targP - ship.transform.position);
		if (Vector3.Cross(ship.transform.forward, targP - ship.transform.position).y > 0)
			control.steer = 250 * angle1;
		else
			control.steer = -250 * angle1;

		var speed1 = ship.rigidbody.velocity.magnitude;
		// Steering fades with speed so a slow ship is not spun in place. At 11 units/s steer is
		// halved; at 22 or more it is applied in full.
		var lerp1 = Mathf.Lerp(0, 1, Mathf.Min(1, speed1 / 22));
		control.steer = control.steer * lerp1;
	}
	
	/// <summary>
	/// Mirrors AutoDriveToEdge but aims at RotationPoint, uses this object's own transform and
	/// rigidbody, and uses gentler gains. Thrust reaches its 500 cap at 50 units away (25 units
	/// gives 250), and full steering needs a speed of 15.
	/// </summary>
	public void TowToRotationPoint() {
		var dirE = transform.position - RotationPoint;
		var bndary = dirE.magnitude;
		dirE.Normalize();

			control.thrust = Mathf.Lerp(0, 500, Mathf.Min(1, (bndary / 50)));

			var angle1 = Vector3.Angle(transform.forward, RotationPoint - transform.position);
			if (Vector3.Cross(transform.forward, RotationPoint - transform.position).y > 0)
				control.steer = 13 * angle1;
			else
				control.steer = -13 * angle1;

			var speed1 = rigidbody.velocity.magnitude;
			var lerp1 = Mathf.Lerp(0, 1, Mathf.Min(1, speed1 / 15));
			control.steer = control.steer * lerp1;
	}

	/// <summary>
	/// Slides the ship in +x toward x = 71, slower as it nears: 2.2 units/s above 3 away, 1.5 above
	/// 1, then 0.5. Yaw is set directly, not through forces.
	/// </summary>
	public void RotateToDock() {
		var distOfMove = 71 - transform.position.x;
		double frameMove;
		
		if (distOfMove > 3)
			frameMove = 2.2f * Time.deltaTime;
		else if (distOfMove > 1)
			frameMove = 1.5f * Time.deltaTime;
		else
			frameMove = 0.5f * Time.deltaTime;
		
		var nextPos = transform.position;
		nextPos.x = (float)(transform.position.x + frameMove);
		transform.position = nextPos;

		// lrp is the share of the initial x gap already covered. With initxErr 10 and 4 left, lrp
		// is 0.6, so yaw becomes 0.4 × initYaw and reaches 0 as the gap closes.
		var lrp = 1 - distOfMove/initxErr;
		var nextEu = Mathf.Lerp(initYaw, 0, lrp);
		var nextAngles = transform.eulerAngles;
		nextAngles.y = nextEu;
		transform.eulerAngles = nextAngles;
	}
	
	
	public void Update () {
		var dirE = (transform.position - CenterOfUniv).normalized;

		// anchorP is a point 75 units ahead of the ship's origin along its local z axis. Most
		// arrival tests measure from this point rather than from the ship's centre.
		var anchorP = transform.TransformPoint(new Vector3(0, 0, 75));

		// Thrust and steer are reset every frame, so any state that does not set them leaves the
		// ship unpowered.
		control.thrust = 0;
		control.steer = 0;
		
		if (state == ShipDriveState.Prompt) {
			// Returning here also skips the force application at the end of Update.
			return;
		}
		else if (state == ShipDriveState.Start) {
			dirE.Normalize();
			// Puts the approach target on the OwnPowerRange ring along the ship's current bearing
			// from CenterOfUniv, then shifts it 20 units toward -x. This state lasts a single
			// frame.
			targP = CenterOfUniv + OwnPowerRange * dirE;
			targP.x = targP.x - 20;
			
			state = ShipDriveState.DriveToOuterRing;
			
			string nx1;
			
			nx1  = "As the ship approaches the port, it will begin slowing down.  At " +
			"the same time, " + 
			"the captain will coordinate the dispatch of a harbor pilot.\n\nThe harbor pilot is " +
			"intimately familiar with the water around the port and is specially " +
			"qualified to pilot the ship in the viscinity of the port and" +
			" coordinate the movement of the tugboats used to berth the ship.";

			Messanger(nx1, 20);
			return;
		}
		else if (state == ShipDriveState.DriveToOuterRing) {
			var dist = (anchorP - targP).magnitude;
			Vector3 targDir;
			
			AutoDriveToEdge();
			
			// Tug 1's route is loaded only while its trajectory is empty, so it is not pushed
			// again every frame. The waypoints are fixed to the ship's pose on that frame,
			// approaching on the right side, and nextPtIdx is reset so the tug starts at the first
			// point.
			if (dist < 650 && ((tug1Sc.moveInfo.traj.length < 1))) {
				  tug1Sc.cmdState = TugCommand.MoveTo;
				  
				  targDir = transform.position + 500 * transform.forward + 145 * transform.right;
				  tug1Sc.moveInfo.traj.Push(targDir);
				  targDir = transform.position + 450 * transform.forward + 95 * transform.right;
				  tug1Sc.moveInfo.traj.Push(targDir);
				  targDir = transform.position + 465 * transform.forward + 42 * transform.right;
				  tug1Sc.moveInfo.traj.Push(targDir);
				  targDir = transform.position + 490 * transform.forward + 32.5f * transform.right;
				  tug1Sc.moveInfo.traj.Push(targDir);
				  targDir = transform.position + 550 * transform.forward + 31.5f * transform.right;
				  tug1Sc.moveInfo.traj.Push(targDir);
				  
				  var dum1 = 0;
				  var moveInfo1 = tug1Sc.moveInfo;
				  moveInfo1.nextPtIdx = dum1;
				  tug1Sc.moveInfo = moveInfo1;
				  
				  string nx1;
				  string nx2;
				  string nx3;
				  
				  nx1  = "The exact maneuver needed to berth the ship depends on the " + 
				  		 "port layout and the " +
				  		 "direction from which the ship arrives.\n\n" +
				  		 "In this case, a straight approach will be demonstrated.";
				  
				  Messanger(nx1, 15);
				  
				  nx2  = "Here the harbor pilot is using one of the tugboats to approach " +
				  		 "the ship.  As " +
				  		 "the tugboat approaches, the ship further reduces speed.";

				  Messanger(nx2, 16);

				  nx3  = "As the harbor pilot arrives with the tugboat, the incoming ship" +  
				  		 "  will slow down  further to allow the tugboat " +
				  		 "to approach and let the harbor pilot board.\n\n" +
				  		 "The ship can completely stop, but in busy ports" +
				  		 " in order to save time, the pilot may board while " +
				  		 "the ship is moving.";

				  Messanger(nx3, 20);
			}
			
			
			// Within 10 units of targP, AutoDriveToEdge's output is cancelled and tug 2 is routed
			// to the ship's left side. This happens once while its trajectory is empty.
			if (dist < 10) {
				control.thrust = 0;
				control.steer = 0;
				
				if ((tug2Sc.moveInfo.traj.length < 1)) {
					tug2Sc.cmdState = TugCommand.MoveTo;
					targDir = targP + 10 * ship.transform.forward - 180 * ship.transform.right;
					tug2Sc.moveInfo.traj.Push(targDir);
					targDir = targP - 80 * ship.transform.forward - 135 * ship.transform.right;
					tug2Sc.moveInfo.traj.Push(targDir);
					targDir = targP - 95 * ship.transform.forward - 70 * ship.transform.right;
					tug2Sc.moveInfo.traj.Push(targDir);
					targDir = transform.position + 45 * ship.transform.forward - 40 * ship.transform.right;
					tug2Sc.moveInfo.traj.Push(targDir);
					targDir = transform.position + 70 * ship.transform.forward - 40 * ship.transform.right;
					tug2Sc.moveInfo.traj.Push(targDir);
					
					var dum2 = 0;
					var moveInfo2 = tug2Sc.moveInfo;
					moveInfo2.nextPtIdx = dum2;
					tug2Sc.moveInfo = moveInfo2;
					
					string nx4;
					  
					nx4  = "Once the harbor pilot is boarded and in control of the ship, additional tugboats are dispatched" +
					  		" to help with the berthing maneuver.\n\n" +
					  		 "The tugboat that ferried the harbor pilot will take the right towing position.\n\n" +
					  		 "One additional tugboat is dispatched to help tow the ship.";

					Messanger(nx4, 20);
				}
			}
			
			// Once tug 1's heading is within 0.2° of the ship's, it holds a fixed relative pose.
			// Its local position is then eased to z ≥ -20 and x ≤ 23 in per-frame steps of 0.08
			// and 0.05, so the rate depends on frame rate.
			var angle2 = Vector3.Angle(transform.forward, tug1Sc.transform.forward);
			if (angle2 < 0.2f) {
				tug1Sc.cmdState = TugCommand.StayFixedRel;
				if (tug1.transform.localPosition.z < -20) {
					var dumZPos = tug1.transform.localPosition.z + 0.08f;
					var nextLPos1 = tug1.transform.localPosition;
					nextLPos1.z = dumZPos;
					tug1.transform.localPosition = nextLPos1;
				}
				if (tug1.transform.localPosition.x > 23) {
					var dumXPos = tug1.transform.localPosition.x - 0.05f;
					var nextLPos2 = tug1.transform.localPosition;
					nextLPos2.x = dumXPos;
					tug1.transform.localPosition = nextLPos2;
				}
			}
			
			
			// Leaves the approach once the ship has nearly stopped or anchorP is within 1 unit of
			// targP. The new waypoints are appended to each tug's trajectory without resetting
			// nextPtIdx, and tug 2's command is left as it was.
			if (rigidbody.velocity.magnitude < 0.2f || dist < 1) {
				state = ShipDriveState.PulledStraightPre;
				control.thrust = 0;
				control.steer = 0;
				tug1Sc.cmdState = TugCommand.MoveTo;
				targDir = transform.position +  40 * transform.forward + 37 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position +  55 * transform.forward + 39 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position +  75 * transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position + 100 * transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position + 130 * transform.forward + 41 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				
				targDir = transform.position +  75 * ship.transform.forward - 40 * ship.transform.right;
				tug2Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position + 100 * ship.transform.forward - 40 * ship.transform.right;
				tug2Sc.moveInfo.traj.Push(targDir);
				targDir = transform.position + 130 * ship.transform.forward - 42 * ship.transform.right;
				tug2Sc.moveInfo.traj.Push(targDir);
				
				string nx5;
				
				nx5  = "The first tugboat will be pulling this ship from the right side.\n\n" +
				  		 "The second tugboat will maneuver to a similar towing position on the left side.";

				  Messanger(nx5, 10);
			}
		}
		else if (state == ShipDriveState.PulledStraightPre) {
			// Lasts one frame. Tug 1 gets a straight towing line on the right only if its earlier
			// route has already run out.
			if ((tug1Sc.moveInfo.traj.length < 1)) {
				Vector3 targDir;
				tug1Sc.cmdState = TugCommand.MoveTo;
				targDir = ship.transform.position +  45 * ship.transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = ship.transform.position +  55 * ship.transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = ship.transform.position +  75 * ship.transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = ship.transform.position + 100 * ship.transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
				targDir = ship.transform.position + 130 * ship.transform.forward + 40 * ship.transform.right;
				tug1Sc.moveInfo.traj.Push(targDir);
			}
			
			state = ShipDriveState.PulledStraight1;
		}
		else if (state == ShipDriveState.PulledStraight1) {
			var nx6 = "Tugboats move relatively slow but have powerful engines.";

			Messanger(nx6, 10);

			state = ShipDriveState.WaitForTugToPull;
		}
		else if (state == ShipDriveState.WaitForTugToPull) {
		
			// A rope is shown once a tug is more than 60 units ahead in the ship's local frame.
			// Tug 2 must also be aligned within 0.2° of the ship's heading.
			var tpos = transform.InverseTransformPoint(tug1.transform.position);
			if (tpos.z > 60) tug1Sc.showRope = true;
			
			var tpos2 = transform.InverseTransformPoint(tug2.transform.position);
			var angle3 = Vector3.Angle(transform.forward, tug2Sc.transform.forward);
			if (angle3 < 0.2f && tpos2.z > 60) tug2Sc.showRope = true;
			
			// Towing starts only when both tugs report Idle. Both then lock to the ship, and
			// RotationPoint is set 350 ahead and 22 to the left in the ship's frame.
			if (tug1Sc.Idle && tug2Sc.Idle) {
				
				print("Switching to straight pulling");
				tug1Sc.cmdState = TugCommand.StayFixedRel;
				tug2Sc.cmdState = TugCommand.StayFixedRel;
				
				state = ShipDriveState.PulledStraight2;

				RotationPoint = transform.TransformPoint(new Vector3(-22, 0, 350));
				
				string nx7;
				nx7 = "With both tugboats in place, the ship is slowly towed towards the berth.\n\n" +
				"Depending on the size of the ship and the layout of the port, the harbor pilot " +
				"may partially use the ship's engines to help the tugboats tow the ship.";
				
				Messanger(nx7, 18);
			}
		}
		else if (state == ShipDriveState.PulledStraight2) {
			TowToRotationPoint();
			
			// Inside 20 units the ship coasts on momentum. Inside 10 its velocity is zeroed and
			// the turn phase begins.
			if ((RotationPoint - anchorP).magnitude < 20) {
				control.thrust = 0;
				control.steer = 0;
			}
			
			if ((RotationPoint - anchorP).magnitude < 10) {
				state = ShipDriveState.RotateToDock1;
				control.thrust = 0;
				control.steer = 0;
				transform.rigidbody.velocity = new Vector3(0,0,0);
				
			}
		}
		else if (state == ShipDriveState.RotateToDock1) {
			// Lasts one frame: the tugs get new routes around anchorP, 7 points for tug 1 and 8
			// for tug 2, each starting from its first point. Drag is raised and the ropes are
			// hidden.
			Vector3 targDir1;
			tug1Sc.cmdState = TugCommand.MoveTo;
			tug2Sc.cmdState = TugCommand.MoveTo;

			targDir1 = anchorP +  100 * transform.forward +  20 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP +  110 * transform.forward -   5 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP +   30 * transform.forward -  55 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -   35 * transform.forward -  70 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -   70 * transform.forward -  62 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -   90 * transform.forward -  55 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -   92 * transform.forward -  42 * transform.right;
			tug1Sc.moveInfo.traj.Push(targDir1);
			
			var dum1 = 0;
			var moveInfo1 = tug1Sc.moveInfo;
			moveInfo1.nextPtIdx = dum1;
			tug1Sc.moveInfo = moveInfo1;
			
			targDir1 = anchorP + 110 * transform.forward -  56 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP + 132 * transform.forward -  92 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP + 100 * transform.forward - 130 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP +  40 * transform.forward - 120 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -  0 * transform.forward -  95 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -  35 * transform.forward -  75 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -  37 * transform.forward -  65 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			targDir1 = anchorP -  41 * transform.forward -  42 * transform.right;
			tug2Sc.moveInfo.traj.Push(targDir1);
			
			var dum2 = 0;
			var moveInfo2 = tug2Sc.moveInfo;
			moveInfo2.nextPtIdx = dum2;
			tug2Sc.moveInfo = moveInfo2;

			rigidbody.drag = 0.95f;
			state = ShipDriveState.RotateToDock2;
			
			string nx7;
				
				nx7  = "Once the ship is near the berth, the tow cables are released and the tugboats will " +
				"now maneuver so they can push the boat sideways towards the berth.\n\n" +
				"Some ships have small engines that can produce sideways thrust; here the tugboats will carefully" +
					" push the ship on its side.";

				Messanger(nx7, 20);
				
			tug1Sc.showRope = false;
			tug2Sc.showRope = false;
		}
		else if (state == ShipDriveState.RotateToDock2) {
			// Waits until both tugs finish their routes, then locks them to the ship and records
			// the starting x gap and yaw for RotateToDock.
			if (tug1Sc.Idle && tug2Sc.Idle) {
				tug1Sc.cmdState = TugCommand.StayFixedRel;
				tug2Sc.cmdState = TugCommand.StayFixedRel;
				
				initxErr = 71 - transform.position.x;
				initYaw = transform.eulerAngles.y;
				// Wraps yaw into (-180, 180] so the lerp toward 0 takes the short way round. For
				// example, 350° becomes -10°.
				if (initYaw > 180) initYaw -= 360;
				rigidbody.isKinematic = false;
				state = ShipDriveState.RotateToDock3;
				
				var nx7 = "All maneuvers involving multiple tugboats require careful coordination. "+
					"It is the responsibility of the harbor pilot to coordinate the movement of " +
					"the tugboats and ensure the ship is moved as necessary.\n\nIt takes years of " +
					"experience to master the process, but it is always a stressful job.";

				Messanger(nx7, 20);	
			}
			
		}
		else if (state == ShipDriveState.RotateToDock3) {
			// Repeats each frame until the ship is within 0.1 of x = 71.
			RotateToDock();
			
			var posErr = 71 - transform.position.x;
			if (posErr < 0.1f) state = ShipDriveState.RotateToDock4;

		}
		else if (state == ShipDriveState.RotateToDock4) {
			
			var nx8 = "When the ship is near enough, ropes can be used to fine tune its placement" +
				" and secure it to eliminate any movement during loading and unloading.\n\n" + 
				"The ship is now docked.  A port specialist will now board in order to " +
				"negotiate the logistics of the unloading and loading process.";
	
			// The final 9999-second message stays on screen in practice, because RotateToDock5
			// only freezes time and messages run on real time.
			Messanger(nx8, 15);
			state = ShipDriveState.RotateToDock5;
			
			var nx9 = "This demonstration is now completed!";
	
			Messanger(nx9, 9999);
		}
		else if (state == ShipDriveState.RotateToDock5) {
			Time.timeScale = 0;
		}
		else {
			// Manual control for any state the chain above does not handle. A Gas axis of -1 gives
			// 1200 thrust, 0 gives 600 and +1 gives 0.
			control.thrust = 1200 * (1 - (Input.GetAxis("Gas") + 1) * 0.5f);
			control.steer = 4500 * Input.GetAxis("Steer");
		}

			
		
		// Forces are applied in Update, scaled by the frame's share of a physics step, so their
		// effect per second does not depend on the frame rate.
		ship.rigidbody.AddRelativeForce(0, 0, (float)control.thrust * Time.deltaTime / Time.fixedDeltaTime);
		ship.rigidbody.AddRelativeTorque(0, (float)control.steer * Time.deltaTime / Time.fixedDeltaTime, 0);
	}
	
	
	/// <summary>
	/// Holds the hull level at height 32 by applying a vertical PID force at four points, 16 to
	/// each side and 50 forward or 40 aft, in the ship's frame.
	/// </summary>
	public void FixedUpdate() {
		var bow = ship.transform.TransformPoint(new Vector3(16, 0,  50));
		var bos = ship.transform.TransformPoint(new Vector3(-16, 0,  50));
		var stw = ship.transform.TransformPoint(new Vector3(16, 0, -40));
		var sts = ship.transform.TransformPoint(new Vector3(-16, 0, -40));
		var cPos = new Vector3[] {bow, bos, stw, sts};
		
		var targHeight = 32;
		double err_h;
		double kp_h;
		double deriv;

		// Despite its name, this is the proportional gain: 1.5 × mass. With a mass of 1000 it
		// pushes 1500 per unit of height error.
		var velocity = 6 * (ship.rigidbody.mass * 0.25f);
		var kD = 12.0;
		
		
		for (int i = 0; i < 4; i++) {
			// The error is positive when a corner sits below 32, which gives an upward force. The
			// integral keeps accumulating with no limit.
			err_h = targHeight - cPos[i].y;
			
			integ[i] += err_h * Time.fixedDeltaTime;
	
			// On the first step prev_err is still 0, so the derivative equals the whole error
			// divided by fixedDeltaTime.
			deriv = (err_h - prev_err[i]) / Time.fixedDeltaTime;   
			prev_err[i] = err_h; 
	
			kp_h = kD * deriv + kI[i]* integ[i] + velocity * err_h;
			ship.rigidbody.AddForceAtPosition(new Vector3(0, (float)kp_h, 0), cPos[i]);
			}
	}
	
	
	public void OnDrawGizmos () {
	}
	
	public void OnGUI () {
		GUI.skin = null;
		
		// Lays out the GUI on a 1024×768 virtual canvas scaled to the screen. At 2048×1536
		// everything is drawn at twice the size.
		var guiScale = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f*Screen.width/1024, 1f*Screen.height/768, 1));
		GUI.matrix = guiScale;

		int w1;
		int h1;
		int j;
		int i;
		
		w1 = 130;
		h1 = 160;
		string nText1;
		
		if (state == ShipDriveState.Prompt) {
			nText1 = "This simulation sequence demonstrates the arrival and berthing of " +
			"a container ship at a port.  While the simulation is running use the " +
			"buttons on the upper left corner to control your viewpoint.\n\n" + 
			"Once you select the 'Origin', hold down the Shift button while moving the mouse to change the viewport.";
			
			GUI.BeginGroup(new Rect (1024 / 2 - 250, 768 / 2 - 200, 500, 300));
			GUI.skin = theSkin;
			GUI.Label(new Rect(5, 5, 440, 190), nText1);
			
			// The only way out of Prompt. It also restores timeScale, which Start set to 0.
			if (GUI.Button(new Rect(5, 200, 390, 100), "Start")) {
				state = ShipDriveState.Start;
				Time.timeScale = 1;
			}
			
			GUI.skin = null;
			GUI.EndGroup();
		}
		
		
		w1 = 130;
		h1 = 160;
		
		GUI.BeginGroup(new Rect (8, 5, w1, h1));
		GUI.Box(new Rect (0,0,w1,h1), "Camera Origin");
		
		j=5;
		i=1;
		// Rows sit at i*h1/(j+1) with integer division: 160/6 is 26, giving y = 26, 53, 80 and
		// 106, each 30 high.
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		// Camera Origin buttons switch to the orbit script around the chosen target at a set
		// distance. Camera Direction buttons do the reverse and enable only the look-at script.
		if (GUI.Button(new Rect(0,5,w1-15,20), "Ship")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = transform;
			camScOrbit.distance = 100;
		}
			
		GUI.EndGroup();
		
		i=2;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Cranes")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = theCraneLoc.transform;
			camScOrbit.distance = 15;
		}
			
		GUI.EndGroup();
		
		i=3;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Tugboat 1")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = tug1.transform;
			camScOrbit.distance = 30;
			
		}
			
		GUI.EndGroup();
		
		i=4;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Tugboat 2")) {
			camScLook.enabled = false;
			camScOrbit.enabled = true;
			camScOrbit.target = tug2.transform;
			camScOrbit.distance = 30;
			
		}
			
		GUI.EndGroup();
		
		GUI.EndGroup();
		
		
		GUI.BeginGroup(new Rect (10 + w1, 5, w1, h1));
		GUI.Box(new Rect (0,0,w1,h1), "Camera Direction");
		
		j=5;
		i=1;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Ship")) {
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = transform;
		}
			
		GUI.EndGroup();
		
		i=2;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Tugboat 1")) {
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = tug1.transform;
		}
			
		GUI.EndGroup();
		
		i=3;
		GUI.BeginGroup(new Rect (5, i*h1/(j+1), w1-5, h1/j-2));
		
		if (GUI.Button(new Rect(0,5,w1-15,20), "Tugboat 2")) {
			camScLook.enabled = true;
			camScOrbit.enabled = false;
			camScLook.target = tug2.transform;
		}
			
		GUI.EndGroup();
		
		GUI.EndGroup();
		
		
		if (state == ShipDriveState.Prompt) {
			return;
		}
		
		// Uses realtimeSinceStartup so messages still expire while timeScale is 0. When one
		// expires it is removed, and the next is stamped on a later OnGUI call.
		if (messageQueue.Count > 0) {
			var nextMessage = messageQueue[0];
			
			if (nextMessage.active == false) {
				nextMessage.active = true;
				nextMessage.startTime = Time.realtimeSinceStartup;
			}
			
			if ((Time.realtimeSinceStartup - nextMessage.startTime < nextMessage.duration)) {
				GUI.skin = theSkin;
				GUI.Label(new Rect(20 + 3 * w1, 15 , 350, 200), nextMessage.text);
				GUI.skin = null;
			}
			else {
				messageQueue.RemoveAt(0);
			}
			
		}
	}
}
