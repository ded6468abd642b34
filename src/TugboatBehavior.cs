using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TugboatBehavior : MonoBehaviour {

// This is the (parent) object that has the physics component on it
	public GameObject me;

// This points at the ship the tug is going to dock
// We need this to set targPos values
	public GameObject ship;
	
	public TugControls control;

// Set if the TugCommand is finished or the tugboat should wait for the next command
	public TugCommand cmdState;

// The state of the tugboat
	public TugState State;

	public Transform marker;

	public MoveToInfo moveInfo;

	public bool showRope;

	public bool Idle;

	private object prev_err;

	private object integ;

	private object kI;

	private object level;

	private object steer_prev_err;

	private object steer_integ;

	private object rope;

	private Vector3 targPos;
	private Vector3 targPosOfs1;
	private Vector3 targPosOfs2;

	public TugboatBehavior()
	{
	}

	public void Start()
	{
		prev_err = new Array(new object[]
		                     	{
		                     		(float) 0,
		                     		(float) 0,
		                     		(float) 0,
		                     		(float) 0
		                     	});
		integ = new Array(new object[]
		                  	{
		                  		(float) 0,
		                  		(float) 0,
		                  		(float) 0,
		                  		(float) 0
		                  	});
		kI = new Array(new object[]
		               	{
		               		(object) 1,
		               		(object) 1,
		               		(object) 1,
		               		(object) 1
		               	});
		level = new Array(new object[]
		                  	{
		                  		(float) 29.7,
		                  		(float) 29.7,
		                  		(float) 29.7,
		                  		(float) 29.7
		                  	});
		steer_prev_err = 0.0f;
		steer_integ = 0.0f;

		State = TugState.DriveOnSide;
		moveInfo = new MoveToInfo();
		
		((dynamic) moveInfo).nextPtIdx = (int) TugCommand.Nothing;
		((dynamic) moveInfo).traj = new Array(new object[0]);
		
		Idle = true;
		rope = GetComponent(typeof (LineRenderer));
		showRope = false;
	}


	public void MoveTo()
	{
		dynamic sign;
		dynamic angle;
		
		dynamic currDistToTarget;
		
		// Aim at the current waypoint; traj must hold at least nextPtIdx+1 points or the index
		// fails.
		dynamic dirToTarget = ((Vector3)((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx]) - me.transform.position;
        currDistToTarget = dirToTarget.magnitude;

		// Within 25 units, steer along the path segment rather than at the point itself, so the
		// heading settles before arrival; a single point has no segment and is aimed at directly.
		if (currDistToTarget <= 25 && ((dynamic)moveInfo).traj.length > 1) {
			if (((dynamic)moveInfo).nextPtIdx == ((dynamic)moveInfo).traj.length - 1)
			{
				// On the last point there is no next point, so the incoming segment gives the
				// heading; this needs nextPtIdx >= 1.
				dirToTarget = ((Vector3)((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx]) - ((Vector3)((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx - 1]);
			}
			else
			{
				dirToTarget = ((Vector3)((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx + 1]) - ((Vector3)((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx]);
			}
		}
		
		angle = Vector3.Angle(dirToTarget,me.transform.forward);
		
        // The y part of the cross product gives the side the target lies on, so the angle (always
        // 0 to 180) becomes a signed error.
        if (((dirToTarget.z * me.transform.forward.x - dirToTarget.x * me.transform.forward.z) > 0))
			sign = -1;
        else
			sign = 1;
		
		targPos = ship.transform.position + targPosOfs2;
		
		// The first leg ramps thrust up to 1150 over 150 units; later legs reach 700 over 50
		// units. For example, 75 units from the first point gives 575.
		if (((dynamic)moveInfo).nextPtIdx == 0)
			control.thrust = Mathf.Lerp(0, 1150, Mathf.Min(1, currDistToTarget / 150));
		else
			control.thrust = Mathf.Lerp(0, 700, Mathf.Min(1, currDistToTarget / 50));
		
		double val;
		double derivative;
		
		val = sign * angle;
		// PID on the signed heading error; the derivative is taken against the last frame's error.
		steer_integ = (dynamic) steer_integ + (val * Time.deltaTime);
		derivative = (val - (dynamic) steer_prev_err) / Time.deltaTime;
		steer_prev_err = val;
		
		control.steer = ((((15.5f * val) + ((0.45f * (dynamic) steer_integ))) + (0.65f * derivative)));

		
		bool closeEnough;
		
		// The first point must be reached within 12 units. Later points count as passed once a
		// spot 16 units ahead lies beyond them along the incoming segment (dot product below
		// zero).
		if (((dynamic)moveInfo).nextPtIdx == 0)
			closeEnough = (currDistToTarget < 12);
		else
		{
			// Use forward to find point that is 16 units ahead
			Vector3 forwardPt;
			forwardPt = transform.TransformPoint(Vector3.forward * 16);
			
			// If the target point is in the opposite direction as this new ahead point...
			dynamic v1 = ((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx] - ((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx - 1];
			dynamic v2 = ((dynamic)moveInfo).traj[(dynamic) ((dynamic) moveInfo).nextPtIdx] - forwardPt;
			
			closeEnough = (Vector3.Dot(v1, v2) < 0);
		}

		if (closeEnough)
		{
			if (((dynamic)moveInfo).nextPtIdx >= ((dynamic)moveInfo).traj.length - 1)
			{
				control.steer = 0;
				control.thrust = 0;

				// At the final point the tug is stopped, and the command only ends once drift is
				// below 0.4; then the path is cleared for the next MoveTo.
				if (rigidbody.velocity.magnitude < 0.4f)
				{
					rigidbody.velocity = new Vector3(0, 0, 0);
					cmdState = TugCommand.Idle;
					((dynamic)moveInfo).nextPtIdx = 0;
					((dynamic) moveInfo).traj.Clear();
				}
			}
			else
			{
				((dynamic)moveInfo).nextPtIdx = ((dynamic)moveInfo).nextPtIdx + 1;
			}
		}
	}
	
		
	/// <summary>
	/// Three-stage approach: DriveOnSide picks offsets from which quadrant the tug is in,
	/// DriveOnSide1 steers to a staging point, and DriveOnSide2 closes on the final berth offset.
	/// Offsets are in world axes, not ship-local.
	/// </summary>
	public void DriveOnShipSide(bool moveToRightSide)
	{
		dynamic magnitude;
		dynamic angle;
		dynamic speed;

		Vector3 sDir = ship.transform.forward;
		Vector3 toDir = me.transform.position - ship.transform.position;
		
		sDir.Normalize();
		toDir.Normalize();

        // Positive when the tug is ahead of the ship's centre.
        float dotProd = Vector3.Dot(sDir, toDir);

		if (State == TugState.DriveOnSide)
		{
			if (moveToRightSide)
				targPosOfs2 = new Vector3(21, 0, -25);
			else 
				targPosOfs2 = new Vector3(-21, 0, -25);
				
			// The cross-product sign says which side of the ship's heading the tug is on; only a
			// tug ahead of the ship needs a staging point first.
			if (dotProd > 0)
				if ((sDir.x * toDir.z - sDir.z * toDir.x) < 0)
				{
					print("Ahead Right");
					if (moveToRightSide)
						targPosOfs1 = new Vector3(30, 0, -70);
					else
						targPosOfs1 = new Vector3(0, 0, -85);
					State = TugState.DriveOnSide1;
				}
				else
				{
					if (moveToRightSide)
						targPosOfs1 = new Vector3(-13, 0, -35);
					else
						targPosOfs1 = new Vector3(-20, 0, -20);

					State = TugState.DriveOnSide1;
				}
			else
				if ((sDir.x * toDir.z - sDir.z * toDir.x) < 0)
					if (moveToRightSide)
						State = TugState.DriveOnSide2; // need to drive off the ship
					else
						State = TugState.DriveOnSide2; // already on the left side of ship is under the ship
				else
					if (moveToRightSide)
						State = TugState.DriveOnSide2; // already on the right side of ship is under the ship
					else
						State = TugState.DriveOnSide2; // need to drive off the ship
		}
		else if (State == TugState.DriveOnSide1)
		{
			targPos = ship.transform.position + targPosOfs1;

			magnitude = (targPos - me.transform.position).magnitude;
			
			// Switches to the final stage once within 20 units of the staging point.
			if (magnitude < 20)
			{
				State = TugState.DriveOnSide2;
				print("Switching to Side2");
			}
			
			speed = (me.transform.position - targPos).magnitude;
			angle = Vector3.Angle(me.transform.forward, targPos - me.transform.position);
			
			if (dotProd > 0.0)
				control.thrust = 400;
			else
				control.thrust = 900;
			
			if (Vector3.Cross(me.transform.forward, targPos - me.transform.position).y > 0)
				control.steer = 10 * angle;
			else
				control.steer = -10 * angle;
			
			speed = (dynamic) me.rigidbody.velocity.magnitude;
		}
		else if (State == TugState.DriveOnSide2)
		{
			targPos = ship.transform.position + targPosOfs2;

			
			speed = (me.transform.position - targPos).magnitude;
			angle = Vector3.Angle(me.transform.forward, targPos - me.transform.position);
			
			// Thrust ramps to 1400 over 150 units of distance to the berth, so it fades to zero on
			// arrival.
			control.thrust = Mathf.Lerp(0, 1400, Mathf.Min(1, speed / 150));

			
			if (Vector3.Cross(me.transform.forward, targPos - me.transform.position).y > 0)
				control.steer = 50 * angle;
			else
				control.steer = -50 * angle;
				
			
			speed = (dynamic) me.rigidbody.velocity.magnitude;
			
		}
	}
	
	public void Update()
	{
// Show rope if we have something to tow
		if (showRope)
		{
			((LineRenderer) rope).useWorldSpace = true;
			((LineRenderer) rope).SetVertexCount(3);
			((LineRenderer) rope).SetWidth(0.2f, 0.2f);
			((LineRenderer) rope).SetColors(new Color(0.5f, 0.25f, 0), new Color(0.5f, 0.25f, 0));
			((LineRenderer) rope).SetPosition(0, transform.TransformPoint(new Vector3(0, 2.2f, -4)));
			((LineRenderer) rope).SetPosition(1, transform.TransformPoint(new Vector3(0, 2f, 17.3f * -(1))));
			((LineRenderer) rope).SetPosition(2, ship.transform.TransformPoint(new Vector3(0, 10, 75)));
		}
		else
			((LineRenderer) rope).SetVertexCount(0);
		
		// kinematic stays true, so force is applied only while the body is non-kinematic.
		bool kinematic = true;
		if (cmdState == TugCommand.Idle)
		{
			control.thrust = 0;
			control.steer = 0;
			Idle = true;
		}
		else if (cmdState == TugCommand.DriveOnRightSide)
		{
			DriveOnShipSide(true);
			Idle = false;
		}
		else if (cmdState == TugCommand.DriveOnLeftSide)
		{
			DriveOnShipSide(false);
			Idle = false;
		}
		else if (cmdState == TugCommand.MoveTo)
		{
			// MoveTo needs physics, so the tug is released from the ship first.
			rigidbody.isKinematic = false;
			// Unbind tug and ship (kinematically)
			if (transform.parent != null) transform.parent = null;

			Idle = false;
			MoveTo();
		}
		else if (cmdState == TugCommand.StayFixedRel)
		{
			// Bind tug and ship
			if (transform.parent == null) transform.parent = ship.transform;
			rigidbody.isKinematic = true;
		}
		else if (cmdState == TugCommand.Kinematic)
		{
			rigidbody.isKinematic = true;
		}

		if (rigidbody.isKinematic != kinematic)
		{
			// Control values are applied as forces every frame, including those left over from the
			// Idle branch, which sets them to zero; each is scaled by the frame's share of a physics
			// step, so the effect per second does not depend on the frame rate.
			me.rigidbody.AddRelativeForce(0, 0, (float) control.thrust * Time.deltaTime / Time.fixedDeltaTime);
			me.rigidbody.AddRelativeTorque(0, (float) control.steer * Time.deltaTime / Time.fixedDeltaTime, 0);
		}
	}
	
	/// <summary>
	/// Holds four hull corners at height level with one PID per corner, which keeps the tug level
	/// and afloat.
	/// </summary>
	public void FixedUpdate()
	{
		// Kinematic tugs are moved by their parent or by code, so buoyancy would conflict.
		if (rigidbody.isKinematic) return;

		Vector3 forward = me.transform.position;

		Array locations = new Array(new object[]
		                            	{
		                            		me.transform.TransformPoint(new Vector3(5, 0, 11)),
		                            		me.transform.TransformPoint(new Vector3(-5, 0, 11)),
		                            		me.transform.TransformPoint(new Vector3(5, 0, -11)),
		                            		me.transform.TransformPoint(new Vector3(-5, 0, -11))
		                            	});
		
		double err;
		double derivative;
		
		// The proportional gain scales with a quarter of the mass, so each corner carries its
		// share.
		float p = 5.5f * ((0.25f * me.rigidbody.mass));
		float d = 2;
		
		for (int i = 0; i < 4; i++)
		{
			err = ((dynamic) level)[i] - ((Vector3)locations[i]).y;
			((dynamic) integ)[i] = ((dynamic) integ)[i] + (err * Time.fixedDeltaTime);
			derivative = ((err) - ((dynamic) prev_err)[i]) / Time.fixedDeltaTime;
			((dynamic) prev_err)[i] = err;
			double temp = (p * err) + (((dynamic) kI)[i] * ((dynamic) integ)[i]) + (d * derivative);
			me.rigidbody.AddForceAtPosition(new Vector3(0, (float) temp, 0), (Vector3) locations[i]);
		}
		
		
		// reduces sideways slip
		float vel = me.rigidbody.velocity.magnitude;
		Vector3 localVel = me.transform.InverseTransformDirection(me.rigidbody.velocity);
		
		// clamp velocity
		if (vel > 25) vel = 25.0f;
		// Sideways velocity is kept at 75% per step when still and not damped at full speed (25);
		// for example, 12.5 gives 87.5%.
		float l = Mathf.InverseLerp(0, 25, vel);
        localVel.x *= 0.75f + 0.25f * l;
		
		me.rigidbody.velocity = me.transform.TransformDirection(localVel);
	}
	

	public void OnDrawGizmos()
	{
		if (cmdState != TugCommand.MoveTo)
		{
			return;
		}

		Vector3 point;
		// Draws the waypoints of the active MoveTo path.
		for (int i = 0; i < ((dynamic)moveInfo).traj.length; i += 1)
		{
			point = (Vector3) ((dynamic)moveInfo).traj[i];
			Gizmos.DrawSphere(point, 2);
		}
	}
	
	public void Main()
	{
	}
}
