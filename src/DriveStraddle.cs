/*
 * Drives a straddle vehicle and moves its lifting implement and container. Start zeroes the
 * controls, resets the guidance target and lowers the centre of mass. The Set*, Brake and
 * MoveImplement methods change the shared controls and the implement. FixedUpdate then turns the
 * controls into collider torques and steer angles on each physics step, and turns the wheel meshes
 * to match. Update reads three GlobalInterface flags by name each frame and switches the cameras
 * from them. SteerControl and ThrottleControl turn a target position and speed into steer and gas
 * values, and ThrottleControl keeps its error state from call to call.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class WheelColliders
{
	/// <summary>
	/// Only the two "1" colliders get motor and brake torque in FixedUpdate. All four get a steer
	/// angle, with the "4" pair given the opposite sign.
	/// </summary>
	public WheelCollider left1Coll;

	public WheelCollider left4Coll;

	public WheelCollider right1Coll;

	public WheelCollider right4Coll;
}

[System.Serializable]
public class WheelTransforms
{
	/// <summary>
	/// These transforms only turn to show the steering, about their local y axis: wheels 1 at
	/// steer, 2 at 0.75 × steer, 3 at −0.75 × steer, 4 at −steer.
	/// </summary>
	public Transform left1Wheel;

	public Transform left2Wheel;

	public Transform left3Wheel;

	public Transform left4Wheel;

	public Transform right1Wheel;

	public Transform right2Wheel;

	public Transform right3Wheel;

	public Transform right4Wheel;
}

[System.Serializable]
public class DriveStraddle : MonoBehaviour
{
	public VehicleCommand guidance;
	
	public VehicleControls controls;
	
	public WheelColliders colliders;
	
	public WheelTransforms wheels;
	
	/// <summary>
	/// Holds the speed error from the last ThrottleControl call, for the derivative term.
	/// </summary>
	private float s_velPrevError = 0f;

	
	/// <summary>
	/// Sums speed error × fixedDeltaTime for as long as the component lives. Nothing here resets or
	/// bounds it.
	/// </summary>
	private float s_velIntegral = 0f;
	
	/// <summary>
	/// The last unsigned heading error from SteerControl, in degrees.
	/// </summary>
	public float dbg_angErr = 0f;
	
	private Quaternion DefaultCameraRotation;/*Unity3dRemover*/
	
	public GameObject CabinCamera;/*Unity3dRemover*/
	
	public GameObject ImplementCamera;/*Unity3dRemover*/
	
	public GameObject OutsideCamera;/*Unity3dRemover*/

	public bool ClampPosition = false;
	
	private bool isCameraActive;
	
	private bool isControlled;
	
	private bool isSelected;
	
	public Transform Implement;/*Unity3dRemover*/
	
	/// <summary>
	/// Copied from Implement's local y at the start of each MoveImplement call, so it shows the
	/// height before that call's step.
	/// </summary>
	public float ImplementPos = 0f;

	
	public Collider FrontLeftClamp;/*Unity3dRemover*/
	
	public Collider FrontRightClamp;/*Unity3dRemover*/
	
	public Collider BackLeftClamp;/*Unity3dRemover*/
	
	public Collider BackRightClamp;/*Unity3dRemover*/
	
	private Vector3 PosDif;/*Unity3dRemover*/
	
	private Quaternion RotationDif;/*Unity3dRemover*/

	private int targIdx = 0;
	private object cube;

	/// <summary>
	/// Either +1 or −1. SetGas multiplies the gas magnitude by it.
	/// </summary>
	public int gasdirection = 1;

	public bool PickupMode = true;

	/// <summary>
	/// A non-null value means a container is held. Pickup uses it to choose between dropping and
	/// trying a pickup.
	/// </summary>
	public GameObject CarriedContainer;

	bool CameraMode;

	public void Start()
	{
		controls.gas = 0;
		controls.steer = 0;
		controls.brake = 0;
		guidance.targVel = 0;
		guidance.targPos = new Vector3(0f,0f,0f);
		isControlled = false;
		isSelected = false;
		CabinCamera.active = false;
		ImplementCamera.active = false;
		// Vector3 is a struct, so the edited copy must be written back to the rigidbody. Lowering
		// y by 8 puts the mass far below the body.
		Vector3 centerOfMass = ((Component)this).rigidbody.centerOfMass;
		centerOfMass.y = centerOfMass.y - 8;
		((Component)this).rigidbody.centerOfMass = centerOfMass;
		// Sets the property by name at runtime, through Boo's runtime services.
		Boo.Lang.Runtime.RuntimeServices.SetProperty(((Component)this).GetComponent(typeof(GlobalInterface)), "VehicleType", "Straddle");
	}

	public float SteerControl (Vector3 targ)
	{
		Vector3 directionToTarg = new Vector3();
		Vector3 straddlePos = new Vector3();
		float distToTargMag;
		float desSteer = 0.8f;
		float steerSpeed;
		float dotProd;
		// Both points are flattened to y = 0, so height differences don't affect the heading
		// error.
		targ.y = 0;
		straddlePos = transform.position;
		straddlePos.y = 0;
		directionToTarg = targ - straddlePos;
		distToTargMag = directionToTarg.magnitude;
		directionToTarg.Normalize();
		// Rounding can push the dot product just outside [−1, 1], and Acos would then return NaN.
		dotProd = Mathf.Clamp(Vector3.Dot(directionToTarg, transform.forward), -1.0f * 1.0f, 1.0f);
		// Turns radians into degrees. For a target 20° off the nose, 0.8 × 20 gives a steer of 16.
		float targAngErr = (Mathf.Acos(dotProd) / (Mathf.PI / 180.0f));
		dbg_angErr = targAngErr;
		// A positive cross y means the target lies to the right, which gives positive steer. If
		// the target is at the vehicle's position, the direction is zero, the angle reads 90 and
		// the else branch gives −72, clamped to −35.
		if (Vector3.Cross(transform.forward, directionToTarg).y > 0)
		{
			steerSpeed = desSteer * targAngErr;
		}
		else
		{
			steerSpeed = desSteer * -1.0f * targAngErr;
		}
		return Mathf.Clamp(steerSpeed, -1.0f * 35.0f, 35.0f);
	}

	public float ThrottleControl (float tvel)
	{
		float P = 7.0f;
		float I = 1.0f;
		float D = 2.0f;
		float velErr = 0.0f;
		float gas = 0.0f;
		float velDiff = 0.0f;
		// Uses speed, not signed velocity, so the error ignores which way the vehicle travels.
		velErr = tvel - ((Component)this).rigidbody.velocity.magnitude;
		s_velIntegral += velErr * Time.fixedDeltaTime;
		// Dividing by fixedDeltaTime assumes one call per physics step. Example: target 5, speed
		// 3, previous error 2.5 and step 0.02 give an error of 2 and a derivative of −25, so gas ≈
		// 14 + I·integral − 50, which clamps to −25.
		velDiff = (velErr - s_velPrevError) / Time.fixedDeltaTime;
		gas = (P * velErr) + (I * s_velIntegral) + (D * velDiff);
		s_velPrevError = velErr;
		return Mathf.Clamp(gas, -1.0f * 25.0f, 25.0f);
	}

	public void FixedUpdate()
	{
		// Negative brake is dropped to 0 before it is used as torque.
		if (controls.brake < 0)
		{
			controls.brake = 0;
		}
		colliders.left1Coll.brakeTorque = controls.brake;
		colliders.right1Coll.brakeTorque = controls.brake;
		// When gas lies within ±0.1, motor torque is cut so that the vehicle coasts. Below 0.05
		// speed the body is frozen so that it does not creep.
		if((controls.gas > 0.1f || controls.gas < -0.1f) == false)
		{
			colliders.left1Coll.motorTorque = 0;
			colliders.right1Coll.motorTorque = 0;
			if(((Component)this).rigidbody.velocity.magnitude < 0.05f) {
				((Component)this).rigidbody.velocity = new Vector3(0f,0f,0f);
				((Component)this).rigidbody.angularVelocity = new Vector3(0f,0f,0f);
			}
		}
		else{
		colliders.left1Coll.motorTorque = controls.gas;
		colliders.right1Coll.motorTorque = controls.gas;}
		// Steering is capped at ±40 here, while SteerControl gives at most ±35.
		var steer = Mathf.Clamp(controls.steer, -1.0f * 40.0f, 40.0f);
		colliders.left1Coll.steerAngle = steer;
		colliders.left4Coll.steerAngle = steer * -1;
		colliders.right1Coll.steerAngle = steer;
		colliders.right4Coll.steerAngle = steer * -1;
		var wLeft = steer;
		Vector3 left1Angles = wheels.left1Wheel.localEulerAngles;
		left1Angles.y = wLeft;
		wheels.left1Wheel.localEulerAngles = left1Angles;
		left1Angles = wheels.left1Wheel.localEulerAngles;
		left1Angles.y = steer;
		wheels.left1Wheel.localEulerAngles = left1Angles;
		Vector3 left2Angles = wheels.left2Wheel.localEulerAngles;
		// The middle wheels turn less and in opposite senses. With steer 40, wheel 2 shows 30 and
		// wheel 3 shows −30.
		left2Angles.y = 0.75f * steer;
		wheels.left2Wheel.localEulerAngles = left2Angles;
		Vector3 left3Angles = wheels.left3Wheel.localEulerAngles;
		left3Angles.y = 0.75f * -1 * steer;
		wheels.left3Wheel.localEulerAngles = left3Angles;
		Vector3 left4Angles = wheels.left4Wheel.localEulerAngles;
		left4Angles.y = steer * -1;
		// The right-side lines after this one set the whole euler angles, with x and z at 0. The
		// left side keeps its existing x and z.
		wheels.left4Wheel.localEulerAngles = left4Angles;
		((Component)wheels.right1Wheel).transform.localEulerAngles = new Vector3(0f,wLeft,0f);
		((Component)wheels.right2Wheel).transform.localEulerAngles = new Vector3(0f,0.75f * wLeft,0f);
		((Component)wheels.right3Wheel).transform.localEulerAngles = new Vector3(0f,0.75f * -1 * wLeft,0f);
		((Component)wheels.right4Wheel).transform.localEulerAngles = new Vector3(0f,wLeft * -1,0f);
	}

	

	public void MoveImplement(float force)
	{
		// Force is clamped to [−1, 1] before it is scaled.
		if (force > 1)
		{
			force = 1;
		}
		if (force < -1)
		{
			force = -1;
		}
		var a = 0f;
		ImplementPos = Implement.localPosition.y;
		// The step is force × 5 × deltaTime, capped at ±0.05. For example, force 1 at deltaTime
		// 0.02 gives 0.1, which is cut to 0.05.
		a = force * 5 * Time.deltaTime;
		if (a > 0.05f)
		{
			a = 0.05f;
		}
		if (a < 0.05f * -1)
		{
			a = 0.05f * -1;
		}
		// A step is applied only if it is larger than 0.001 and leaves local y strictly inside
		// (2.5, 9.5). A step that would cross a limit is skipped whole, so the implement can stop
		// a little short of it. Translate moves along the implement's own y axis.
		if(Mathf.Abs(a) > 0.001f && (ImplementPos + a) < 9.5f && (ImplementPos + a) > 2.5f)
		{
			Implement.Translate(0f, a, 0f);
		}
	}

	public void AttemptContainerPickup()
	{
		GameObject FL = null;
		GameObject FR = null;
		GameObject BL = null;
		GameObject BR = null;

		// Reads each clamp's ImplementClamp "AttachedTo" by name, and casts it to GameObject.
		FL = (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetProperty(FrontLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
		FR = (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetProperty(FrontRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
		BL = (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetProperty(BackLeftClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
		BR = (GameObject)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetProperty(BackRightClamp.GetComponent(typeof(ImplementClamp)), "AttachedTo"), typeof(GameObject));
		print ("Attempting Pickup");
		if(BR != null && BL != null && FL != null && FR != null)
		{
			print ("All not Null");
			print (BR.GetInstanceID() + " " + BL.GetInstanceID() + " " + FR.GetInstanceID() + " " + FL.GetInstanceID());
			// All four clamps must report the same object, compared by instance ID. Otherwise
			// nothing is picked up.
			if(BR.GetInstanceID() == BL.GetInstanceID() && FL.GetInstanceID() == FR.GetInstanceID() && FL.GetInstanceID() == BR.GetInstanceID())
			{
				CarriedContainer = FL;
				print ("Picked up" + CarriedContainer.GetInstanceID());
				// A kinematic body stops physics from moving the container, so its parent's
				// transform carries it.
				Boo.Lang.Runtime.RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
				CarriedContainer.transform.parent = ((Component)transform.Find("Implement")).transform;
			}
		}
	}
	
	public void AttachContainer(Transform cont)
	{
		CarriedContainer = (GameObject)((Component)cont).gameObject;
		print ("Picked up" + CarriedContainer.GetInstanceID());
		Boo.Lang.Runtime.RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);

		// The offset positions the container 2.5 below the frame, at the clamp height, before it
		// is parented.
		CarriedContainer.transform.position = Implement.TransformPoint(new Vector3(.1f,-2.5f,-.3f));


		// Setting parent keeps the world pose, so the placement above is kept.
		CarriedContainer.transform.parent = Implement.gameObject.transform;
	}
	public void ForceContainerPickup(GameObject Container)
	{
		CarriedContainer = Container;
		print ("Picked up" + CarriedContainer.GetInstanceID());
		Boo.Lang.Runtime.RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", true);
		// This offset is added in world space, so unlike AttachContainer it ignores the
		// implement's rotation.
		CarriedContainer.transform.position = ((Component)transform.Find("Implement")).transform.position + new Vector3(0,-2.45f,-0.2f);
		CarriedContainer.transform.parent = ((Component)transform.Find("Implement")).transform;
	}
	public void DropContainer()
	{
		print ("Opening Clamp / Dropping Container");
		if(CarriedContainer != null)
		{
			CarriedContainer.transform.parent = null;
			UnityEngine.Object.Destroy(CarriedContainer.GetComponent(typeof(CarriedContainerBehavior)));
			// Turning isKinematic back off hands the container to physics so it falls from where
			// it was released.
			Boo.Lang.Runtime.RuntimeServices.SetProperty(CarriedContainer.GetComponent(typeof(Rigidbody)), "isKinematic", false);
			CarriedContainer = null;
		}
	}
	public void SetGas(float newgas)
	{
		// The magnitude is clamped to [0, 25] and then signed by gasdirection. For example, 30
		// with direction −1 gives −25.
		if (newgas > 25.0f)
		{
			newgas = 25.0f;
		}
		if (newgas < 0)
		{
			newgas = 0;
		}
		controls.gas = gasdirection * newgas;
	}
	public void ToggleDirection()
	{
		gasdirection = (checked(gasdirection * -1));
	}
	public void SetDirection(int newdirection)
	{
		// Any value other than −1 sets forward (+1).
		if (newdirection == -1)
		{
			gasdirection = -1;
		}
		else
		{
			gasdirection = 1;
		}
	}
	public void SetSteer(float newsteer)
	{
		controls.steer = newsteer;
	}
	public void Brake()
	{
		// Brake grows by 15 per second while called each frame, up to 20. From 0 it reaches the
		// cap after about 1.33 s.
		controls.brake = controls.brake + 15 * Time.deltaTime;
		if (controls.brake > 20)
		{
			controls.brake = 20;
		}
	}
	public void ResetBrake()
	{
		controls.brake = 0;
	}

	public void Pickup()
	{
		{
			// Toggles: it drops a held container, or else tries a pickup from the clamps.
			if(CarriedContainer != null)
				this.DropContainer();
			else
				this.AttemptContainerPickup();
		}
	}
	public void HandleControls()
	{
	}

	public void Update()
	{

		// All three flags are read by name from GlobalInterface every frame, before the cameras
		// and selection use them.
		isCameraActive = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(Boo.Lang.Runtime.RuntimeServices.GetProperty(((Component)this).GetComponent(typeof(GlobalInterface)), "isCameraActive"));
		isControlled = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(Boo.Lang.Runtime.RuntimeServices.GetProperty(((Component)this).GetComponent(typeof(GlobalInterface)), "isControlled"));
		isSelected = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(Boo.Lang.Runtime.RuntimeServices.GetProperty(((Component)this).GetComponent(typeof(GlobalInterface)), "isSelected"));
		ManageCameras();
		if (isControlled)
		{
			HandleControls();
		}
		if (isSelected)
		{
			HandleSelection();
		}
		else
		{
			DeSelect();
		}
		// Because the parent setter keeps the world pose, detaching and then reattaching works out
		// the container's local offset again from where it is now.
		if(CarriedContainer != null)
		{
			CarriedContainer.transform.parent = null;
			CarriedContainer.transform.parent = Implement;
		}
	}

	public void HandleSelection()
	{
		
	}

	public void DeSelect()
	{
		
	}

	public void ManageCameras()
	{
		// Both cameras follow isCameraActive together. OutsideCamera is never changed here.
		if (!isCameraActive)
		{
			CabinCamera.active = false;
			ImplementCamera.active = false;
		}
		else
		{
			CabinCamera.active = true;
			ImplementCamera.active = true;
		}
	}
	
	public void OnDrawGizmos () {
        // Shows the lowered centre of mass in the editor as a sphere of radius 0.1 in world space.
        Gizmos.DrawSphere (transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }
	
	public void Main ()
	{
		
	}
}
