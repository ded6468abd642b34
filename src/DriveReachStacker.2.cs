/*
 * Drives a reach stacker and its boom from a controls record. Public setter methods write gas,
 * brake, steer, direction and boom commands into controls. While GlobalInterface reports the
 * vehicle as controlled, FixedUpdate turns those commands into wheel torques, rear-wheel steering
 * and boom motion. Update copies the control and camera flags from GlobalInterface each frame and
 * switches both cameras. Pickup either opens or closes the clamps: a container is carried only
 * when all four clamp colliders report the same attached object, and it then stays parented to
 * Implement and kinematic until it is dropped. OnGUI draws the readouts and camera buttons and
 * applies the virtual camera angles.
 */
using UnityEngine;

[System.Serializable]
public class DriveReachStacker : MonoBehaviour {
	public Rigidbody theRigidBody;
	public ReachStackerControls controls;
	public ReachStackWheelColliders colliders;
	public ReachStackWheelTransforms wheels;
	
	// Forklift Specific Transforms
	public Transform boomExtend;
	public Transform boomLeftExtension;
	public Transform boomRightExtension;
	public Transform boom;
	public Transform boomHydrau;
	public Transform boomHead;
	
	// Reach Stacker Specific Sounds
	public AudioClip aclip_Lock;
	public AudioClip aclip_NoLock;
	
	// General Vehicle Routines
	public int cameramode;
	public GameObject Cam_Implement;
	public GameObject Cam_Main;
	
	private float s_velPrevError = 0;
	private float s_velIntegral = 0;
	
	private bool isCameraActive = false;
	private bool isControlled = false;
	/// <summary>
	/// Sideways shift shared by both boom extensions and the carried container, kept within -1 to 1
	/// by FixedUpdate.
	/// </summary>
	private float boomLatOffset = 0f;
	/// <summary>
	/// Camera angles in degrees, changed by the OnGUI buttons and CameraSwap and applied as the
	/// main camera's local rotation at the end of OnGUI.
	/// </summary>
	private float camPitch = 0;
	private float camYaw = 0;
	public float dbg_angErr=0;
	
	private Quaternion DefaultCameraRotation;
	
	// Forklift Specific Transforms
	public bool PickupMode = true;
	private int targIdx = 0;
	private object cube;
	private int gasdirection = 1;
	
	// Reach Stacker Specific Transforms
	public Collider FrontLeftClamp;
	public Collider FrontRightClamp;
	public Collider BackLeftClamp;
	public Collider BackRightClamp;
	/// <summary>
	/// Container currently held by the clamps, or null; Pickup uses it to choose between dropping
	/// and picking up.
	/// </summary>
	public GameObject CarriedContainer;
	
	public bool ClampPosition = false;
	/// <summary>
	/// Parent transform for a carried container, so the container follows its rotation.
	/// </summary>
	public GameObject Implement;
	
	public void Start() {
		
		// Initialize all controller positions
		controls.gas = 0;
		controls.steer = 0;
		controls.brake = 0;
		controls.direction = 1;
		
		// Forks Raised
		Vector3 boomAngles = boom.localEulerAngles;
		// 359.9 is the top end of the boom's travel, because lowering stops below 360 minus one
		// step minus 0.1 (359.85 at a 0.02 s step); from here only a positive boomRaise command
		// moves it.
		boomAngles.x = 359.9f;
		boom.localEulerAngles = boomAngles;
		
		// Initialize the camera destination
		Cam_Main.active = false;
		Cam_Implement.active = false;
		
		// Initialize the dynamic movement of the stacker
		boomLatOffset = 0;
		
		// Initialize Virtual Camera
		camPitch = 0;
		camYaw = 0;
		// Lowers the rigidbody's center of mass by 0.7 and moves it back by 1 along local z; each
		// axis is read, changed and written back because centerOfMass returns a Vector3 copy.
		Vector3 centerOfMass = rigidbody.centerOfMass;
		centerOfMass.y = centerOfMass.y-0.7f;
		rigidbody.centerOfMass = centerOfMass;
		centerOfMass = rigidbody.centerOfMass;
		centerOfMass.z = centerOfMass.z-1;
		rigidbody.centerOfMass = centerOfMass;
	}
	
	
	//======================================
    // CONTROLLERS
	//======================================
	public void Brake () {
		// Meant to be called repeatedly while braking: it adds 70 per second, so at a 0.02 s frame
		// each call adds 1.4 and the cap of 500 is reached after about 7 s.
		controls.brake = controls.brake + 70*Time.deltaTime;
		if (controls.brake > 500)
			controls.brake = 500;
	}
	public void ResetBrake () {
		controls.brake = 0;
	}
	public void SetBrake (float newbrake) {
		controls.brake = newbrake;
	}
	public void SetGas (float newgas) {
		// Clamps the throttle to 0..10 before applying direction, so SetGas(12) with direction -1
		// stores -10, and negative input gives 0.
		if (newgas > 10)
			newgas=10;
		if (newgas<0)
			newgas=0;
		controls.gas = newgas*controls.direction;
	}
	public void SetSteer (float newsteer) {
		controls.steer = newsteer;
	}
	public void ToggleDirection () {
		// Flips between 1 and -1; only the next SetGas picks up the change, since the stored gas
		// already carries the old sign.
		controls.direction = controls.direction*-1;
	}
	
	public void Pickup () {
		// Acts as a toggle: with a container held it drops it, otherwise it tries to lock onto
		// one.
		if (CarriedContainer != null)
			this.DropContainer();
		else
			this.AttemptContainerPickup();
	}
	public void CameraSwap () {
		
		// The two branches apply opposite offsets (up 6, back 18, pitch 23), so alternating calls
		// return the main camera to where it started if nothing else moved it in between.
		if (cameramode==0) { 
			cameramode = 1;
			Vector3 camPos = Cam_Main.transform.localPosition;
			camPos.y = camPos.y+6;
			Cam_Main.transform.localPosition = camPos;
			camPos = Cam_Main.transform.localPosition;
			camPos.z = camPos.z-18;
			Cam_Main.transform.localPosition = camPos;
			camPitch = 23;
		} else {
			cameramode = 0;
			Vector3 camPos = Cam_Main.transform.localPosition;
			camPos.y = camPos.y-6;
			Cam_Main.transform.localPosition = camPos;
			camPos = Cam_Main.transform.localPosition;
			camPos.z = camPos.z+18;
			Cam_Main.transform.localPosition = camPos;
			camPitch = 0;
		}
	}
	
	
	// New Forklift Controls
	public void BoomExtend (float extend) {
		// FixedUpdate uses only the sign of these commands; the cast truncates toward zero, so
		// inputs between -1 and 1 become 0 and stop the motion.
		controls.boomExtend = (int)extend;
	}
	public void BoomRaise (float raise) {
		controls.boomRaise = (int)raise;
	}
	public void BoomWiden (float widen) {
		controls.boomWiden = (int)widen;
	}
	
	//======================================
    // MOVEMENT 
	//======================================
	public void FixedUpdate() {
		
		// Re-parenting through null each step keeps the carried container a child of Implement,
		// with its world pose kept. This runs before the control check, so a held container stays
		// attached even when the vehicle is not controlled.
		if (CarriedContainer != null) {
			CarriedContainer.transform.parent = null;
			CarriedContainer.transform.parent = Implement.transform;
		}

		// If the local player isn't controlling -- exit
		if (!isControlled) {
			return;
		}
		
		// Apply Brake
		if (controls.brake < 0)
			controls.brake = 0;
		
		
		//==== FORKLIFT SECIFIC CONTROLS ========================================
		float transSpeed = 0.004f;
		
	// Set Wider
		if (controls.boomWiden > 0) {
			// Moves 0.004 per physics step whatever the step length, clamped at 1; both extensions
			// take the same offset on their base x, so offset 0.5 gives left -3.55 and right 4.43.
			boomLatOffset = boomLatOffset + transSpeed;
			if (boomLatOffset > 1)
				boomLatOffset = 1;
			Vector3 leftPos = boomLeftExtension.localPosition;
			leftPos.x = -4.05f + boomLatOffset;
			boomLeftExtension.localPosition = leftPos;
			Vector3 rightPos = boomRightExtension.localPosition;
			rightPos.x = 3.93f + boomLatOffset;
			boomRightExtension.localPosition = rightPos;
			// A held container is placed again at its pickup offset so it follows the lateral
			// shift; offset 0.5 puts it at x 0.4.
			if (CarriedContainer)
				CarriedContainer.transform.localPosition = new Vector3(boomLatOffset-0.1f,-3.45f,-0.77f);
		}
		else if (controls.boomWiden < 0) {
			// Mirrors the widening branch, clamped at -1 instead.
			boomLatOffset = boomLatOffset - transSpeed;
			if (boomLatOffset < -1)
				boomLatOffset = -1;
			Vector3 leftPos = boomLeftExtension.localPosition;
			leftPos.x = -4.05f + boomLatOffset;
			boomLeftExtension.localPosition = leftPos;
			Vector3 rightPos = boomRightExtension.localPosition;
			rightPos.x = 3.93f + boomLatOffset;
			boomRightExtension.localPosition = rightPos;
			if (CarriedContainer)
				CarriedContainer.transform.localPosition = new Vector3(boomLatOffset-0.1f,-3.45f,-0.77f);
		}
		// Turns Implement at 0.25 degrees per second about its local y axis, in the direction of
		// boomRotate's sign.
		transSpeed = 0.25f;
		if (controls.boomRotate > 0) {
			Implement.transform.Rotate(0,transSpeed*Time.fixedDeltaTime,0);
		}
		else if (controls.boomRotate < 0) {
			Implement.transform.Rotate(0,transSpeed*-1*Time.fixedDeltaTime,0);
		}
	
	// Set Raising
		transSpeed=1;
		// Raising turns the boom by -2.5 degrees per second and counter-rotates the head by the
		// same amount; localEulerAngles.x reads 0..360, so the boom works in the band from 311 up
		// to just under 360.
		if (controls.boomRaise > 0) {
			if (boom.localEulerAngles.x > 311) {
				boom.Rotate(transSpeed*-2.5f*Time.fixedDeltaTime,0,0);
				boomHead.Rotate(transSpeed*2.5f*Time.fixedDeltaTime,0,0);
				Vector3 hydrauPos = boomHydrau.localPosition;
				// The hydraulic piece moves 0.0015 per step, independent of step length, while the
				// boom turns.
				hydrauPos.y = hydrauPos.y + transSpeed*0.0015f;
				boomHydrau.localPosition = hydrauPos;
			}
		}
		else if (controls.boomRaise < 0) {
			// Lowering stops one step plus 0.1 degrees short of 360 (359.85 at a 0.02 s step), so
			// a step ends below 360 rather than crossing to a reading near 0.
			if (boom.localEulerAngles.x < 360-(transSpeed*2.5f*Time.fixedDeltaTime+0.1f)) {
				boom.Rotate(transSpeed*2.5f*Time.fixedDeltaTime,0,0);
				boomHead.Rotate(transSpeed*-1*2.5f*Time.fixedDeltaTime,0,0);
				Vector3 hydrauPos = boomHydrau.localPosition;
				hydrauPos.y = hydrauPos.y - transSpeed*0.0015f;
				boomHydrau.localPosition = hydrauPos;
			}
		}
		transSpeed=1.5f;
		// Extension moves 0.375 units per second along local z and is clamped to 0..6.2 after the
		// move, so a full run takes about 16.5 s.
		if (controls.boomExtend > 0) {
			Vector3 extendPos = boomExtend.localPosition;
			extendPos.z = extendPos.z + transSpeed*0.25f*Time.fixedDeltaTime; // 0 to 6.2
			boomExtend.localPosition = extendPos;
			if (boomExtend.localPosition.z > 6.2f) {
				extendPos = boomExtend.localPosition;
				extendPos.z = 6.2f;
				boomExtend.localPosition = extendPos;
			}
		}
		else if (controls.boomExtend < 0) {
			Vector3 extendPos = boomExtend.localPosition;
			extendPos.z = extendPos.z - transSpeed*0.25f*Time.fixedDeltaTime; // 0 to 6.2
			boomExtend.localPosition = extendPos;
			if (boomExtend.localPosition.z < 0) {
				extendPos = boomExtend.localPosition;
				extendPos.z = 0;
				boomExtend.localPosition = extendPos;
			}
		}
		
		//==== CAR MOVEMENT SPECIFIC ========================================
		
		// Brake Tires
		colliders.rearRightColl.brakeTorque = controls.brake;
		colliders.rearLeftColl.brakeTorque = controls.brake;
		colliders.frontRightColl.brakeTorque = controls.brake;
		colliders.frontLeftColl.brakeTorque = controls.brake;

		// Set Tires
		colliders.frontRightColl.motorTorque = controls.gas;
		colliders.frontLeftColl.motorTorque = controls.gas;
		colliders.rearRightColl.motorTorque = controls.gas;
		colliders.rearLeftColl.motorTorque = controls.gas;
		
		
		// With the throttle near zero and speed under 0.05, velocity and spin are zeroed so the
		// vehicle holds still.
		if (Mathf.Abs(controls.gas)<0.1f)
			if (rigidbody.velocity.magnitude<0.05f ) {
				rigidbody.velocity = new Vector3(0,0,0);
				rigidbody.angularVelocity = new Vector3(0,0,0);
			}
		
		float inl=0;
		// Steering is limited to ±50 degrees and applied only to the rear colliders with its sign
		// reversed, so steer 40 sets their angle to -40.
		inl = Mathf.Clamp(controls.steer,-50,50);
		colliders.rearRightColl.steerAngle=inl*-1;
		colliders.rearLeftColl.steerAngle=inl*-1;
		
		// Rotate Wheels
		var coeff=Time.fixedDeltaTime*360/60;
		wheels.frontRightWheel.transform.Rotate(coeff*colliders.frontRightColl.rpm,0,0);
		wheels.frontLeftWheel.transform.Rotate(coeff*colliders.frontLeftColl.rpm,0,0);
		wheels.rearRightWheel_rot.transform.Rotate(coeff*colliders.rearRightColl.rpm,0,0);
		wheels.rearLeftWheel_rot.transform.Rotate(coeff*colliders.rearLeftColl.rpm,0,0);
		
		// Move Steering
		Vector3 steerAngles = wheels.rearRightWheel_steer.localEulerAngles;
		// The rear steering meshes turn by 0.55 of the collider angle, so steer 40 shows as -22
		// degrees.
		steerAngles.y = 0.55f*-1*inl;
		wheels.rearRightWheel_steer.localEulerAngles = steerAngles;
		steerAngles = wheels.rearLeftWheel_steer.localEulerAngles;
		steerAngles.y = 0.55f*-1*inl;
		wheels.rearLeftWheel_steer.localEulerAngles = steerAngles;
		
	}
	
	//==========================================
    // Collision / Pickup Routines
	//==========================================
	public void AttemptContainerPickup () {
		
		// Each clamp reports an object through ImplementClamp.AttachedTo. A lock needs all four to
		// be non-null and equal by instance ID, so three clamps on one container and one on
		// another plays the no-lock sound.
		var pickupFound = false;
		
		print("Closing Clamp / Attempting Pickup");
		
		GameObject blo = null;
		GameObject bro = null;
		GameObject flo = null;
		GameObject fro = null;
		
		blo = BackLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		bro = BackRightClamp.GetComponent<ImplementClamp>().AttachedTo;
		flo = FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
		fro = FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
		
		if (bro != null && blo != null && flo != null && fro != null) {
			
			print(bro.GetInstanceID() + " " + blo.GetInstanceID() + " " + fro.GetInstanceID()+ " " + flo.GetInstanceID());
			
			if (bro.GetInstanceID() == blo.GetInstanceID() && flo.GetInstanceID() == fro.GetInstanceID() && flo.GetInstanceID() == bro.GetInstanceID()) {
				CarriedContainer = blo;
				print("Picked up" + CarriedContainer.GetInstanceID());
				// Made kinematic so physics stops moving it while it rides on Implement;
				// CarriedContainerBehavior is added here and removed again in DropContainer.
				CarriedContainer.GetComponent<Rigidbody>().isKinematic = true;
				
				// Find The Parent
				CarriedContainer.transform.parent = Implement.transform;
				CarriedContainer.AddComponent<CarriedContainerBehavior>();
				// Same local offset that FixedUpdate applies again when the boom widens.
				CarriedContainer.transform.localPosition = new Vector3(boomLatOffset-0.1f,-3.45f,-0.77f);
				
				audio.PlayOneShot(aclip_Lock);
				pickupFound = true;
			}
		}
		if (!pickupFound) {
			audio.PlayOneShot(aclip_NoLock);
		}
	}
	/// <summary>
	/// Undoes the pickup steps and hands the container back to physics; it does nothing when no
	/// container is held.
	/// </summary>
	public void DropContainer () {
		print("Opening Clamp / Dropping Container");
		if (CarriedContainer != null) {
			CarriedContainer.transform.parent = null;
			Destroy(CarriedContainer.GetComponent<CarriedContainerBehavior>());
			CarriedContainer.GetComponent<Rigidbody>().isKinematic = false;
			CarriedContainer=null;
		}
	}
	
	
	
	//==========================================
    // Camera Controllers
	//==========================================
	public void Update () {
		// Copies both flags from GlobalInterface each frame; FixedUpdate and OnGUI read these
		// copies.
		isCameraActive = GetComponent<GlobalInterface>().isCameraActive;
		isControlled = GetComponent<GlobalInterface>().isControlled;
		
		this.ManageCameras();
	
		if (!isControlled) {
			return;
		}
	}
	
	public void ManageCameras () {
		// Both cameras are switched on or off together.
		if (!isCameraActive) {
			Cam_Main.active = false;
			Cam_Implement.active = false;
		} else {
			Cam_Main.active = true;
			Cam_Implement.active = true;
		}
	}
	
	public void OnGUI () {
		
		if (!isControlled) {
			return;
		}
		
		GUI.skin = null;
		
		// Scales a 1024x768 layout to the current screen, so every rectangle below is in that
		// reference space.
		var nw = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1.0f * Screen.width / 1024, 1.0f * Screen.height / 768, 1.0f));
		GUI.matrix = nw;
		
		
		var totalWidth = 0;
		var totalHeight = 0;
		var row = 0;
		var col = 0;
		var mainSpacing=false;
		
		//================================================
		// Screen 1
		//================================================
		var prb = 0.0f;
		var alt = 0.0f;
		
		totalWidth = 250;
		totalHeight = 150;
		
		// The panel sits at x 500, y 614 in reference space; rows are 150/5 = 30 apart, so row 1
		// starts at y 31 and each row is 28 high.
		GUI.BeginGroup (new Rect (500, 764-totalHeight, totalWidth, totalHeight));
			GUI.Box (new Rect (0,0,totalWidth,totalHeight),"Controls");
			
			col=5;
			row = 1;
			GUI.BeginGroup (new Rect (1, row*totalHeight/col+1, totalWidth/2, totalHeight/col-2));
				GUI.Label (new Rect (1,1,50,20),"Throttle: ");
				GUI.Label (new Rect (51,1,80,20), controls.gas.ToString(" #0.00"));
			GUI.EndGroup();
			
			row = 2;
			GUI.BeginGroup (new Rect(1, row*totalHeight/col+1, totalWidth/2, totalHeight/col-2));
				GUI.Label (new Rect (1,1,50,20), "Brake: ");
				GUI.Label (new Rect (51,1,80,20), controls.brake.ToString(" #0.00"));
			GUI.EndGroup();
			
			row = 3;
			GUI.BeginGroup (new Rect (1, row*totalHeight/col+1, totalWidth/2, totalHeight/col-2));
				GUI.Label (new Rect (1,1,50,20), "Steer: ");
				GUI.Label (new Rect (51,1,80,20), controls.steer.ToString(" #0.00"));
			GUI.EndGroup();
			
			row = 4;
			GUI.BeginGroup (new Rect(1, row*totalHeight/col+1, totalWidth/2, totalHeight/col-2));
				GUI.Label (new Rect (1,1,50,20), "Vel: ");
				// 2.237 converts metres per second to miles per hour.
				var vel = rigidbody.velocity.magnitude*2.237f;
				GUI.Label (new Rect (51,1,80,20), vel.ToString(" #0.00")+" mph");
			GUI.EndGroup();
			
			if (controls.direction > 0)
				GUI.Label (new Rect (totalWidth/2,totalHeight/col+1,100,20), "Forward");
			else
				GUI.Label (new Rect (totalWidth/2,totalHeight/col+1,100,20), "Reverse");
			
			// Example: a boom head at world y 40 gives prb 5.4 and alt about 2.1, so the slider
			// shows 6 - alt, about 3.9, within its 1..6 range.
			prb = boomHead.transform.position.y - 32 - 2.6f;
			alt = prb/2.6f;
			GUI.BeginGroup (new Rect(totalWidth-50,20,70,totalHeight));
				GUI.Label (new Rect (1,1,30,25), prb.ToString("#0.0"));
				GUI.Label (new Rect (1,20,30,25), alt.ToString("#0.0"));
				GUI.VerticalSlider (new Rect (21,1,15,totalHeight-40), 6-alt,1,6);
			GUI.EndGroup();
		GUI.EndGroup();
		
		//================================================
		// Screen 2
		//================================================
		totalWidth = 150;
		
		GUI.BeginGroup (new Rect (770, 764-totalHeight, totalWidth, totalHeight));
		
			GUI.Box (new Rect (0,0,totalWidth,totalHeight),"View");
			GUI.BeginGroup (new Rect (10,25,totalWidth,totalHeight-25));
				
				mainSpacing = false;
				// RepeatButton returns true on each OnGUI pass while held, so pitch and yaw move
				// 0.25 degrees per pass.
				if (GUI.RepeatButton (new Rect(40,0,40,40),"Up")) {
					camPitch = camPitch-0.25f;
					mainSpacing=true;
				} 
				if (GUI.RepeatButton (new Rect(40,40,40,40),"Cent")) {
					camPitch=0;camYaw=0;
					Cam_Main.transform.eulerAngles = new Vector3(0,0,0);
					mainSpacing=true;
				} 
				if (GUI.RepeatButton (new Rect(0,40,40,40),"Left")) {
					camYaw = camYaw-0.25f;
					mainSpacing=true;
				} 
				if (GUI.RepeatButton (new Rect(40,80,40,40),"Down")) {
					camPitch = camPitch+0.25f;
					mainSpacing=true;
				}
				if (GUI.RepeatButton (new Rect(80,40,40,40),"Right")) {
					camYaw = camYaw+0.25f;
					mainSpacing=true;
				}
				// Back and the two corner buttons set yaw directly and leave pitch as it is.
				if (GUI.Button (new Rect(80,80,40,40),"Back")) {
					camYaw = 179.9f;
				} 
				if (GUI.Button (new Rect(0,0,40,40),"[FL]")) {
					camYaw = -45;
				} 
				if (GUI.Button (new Rect(80,0,40,40),"[FR]")) {
					camYaw = 45;
				}
				
			GUI.EndGroup();
		GUI.EndGroup();
		
		// The main camera ends with local rotation Euler(camPitch, camYaw, 0), relative to its
		// parent.
		var quat = Quaternion.Euler(camPitch, camYaw, 0);
		Cam_Main.transform.eulerAngles = new Vector3(0,0,0);
		Cam_Main.transform.Rotate(camPitch,camYaw,0);
		Cam_Main.transform.localRotation = quat;
		
	}
	
	// Draws the Center Of Mass
	public void OnDrawGizmos() {
		// Marks the world-space center of mass, as shifted in Start, with a sphere of radius 0.1
		// in the editor.
		Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
	}
}
