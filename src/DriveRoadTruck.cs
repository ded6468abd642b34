using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DriveRoadTruck : MonoBehaviour {
	public bool useJoystick;
	public RoadTruckControls controls;
	public RoadTruckWheelColliders colliders;
	public RoadTruckWheelTransforms wheels;

	//Kamera variabls
	private bool isCameraActive;
	public bool isControlled=false;

	public int cameramode=0;		//If 0, Main Cam 
									//If 1, Rear Cam
									//If 2, TopDown Cam
	public GameObject Cam_Main;
	public GameObject Cam_Rear;
	public GameObject	Cam_TopDown;
	private bool mainCamFar=false;
	//Trailer
	public GameObject theTrailer;
	public float trailerOffset;
	 //PID variables
	 private float s_velPrevError = 0.0f;
	 private float s_velIntegral = 0.0f;

	//System variables
	private Quaternion DefaultCameraRotation;
	public	bool	PickupMode=true;
	private int targIdx=0;
	private object cube;

	private int gasdirection=1;
	
    public void Start() {
		controls.gas=0;
        controls.steer=0;
        controls.brake=0;
        controls.direction=1;
		// Lowers the center of mass by 1.35 and moves it 1.4 back to resist rollover. The offset
		// is added to whatever center Unity computed from the colliders.
		rigidbody.centerOfMass += new Vector3(0,1.35f*-1,1.4f*-1);
        useJoystick=true;
		mainCamFar=false;
		
		//Trailer Instantiate
		Vector3 v3Trailer = new Vector3();
		// Places the trailer trailerOffset along the truck's local Z, so a negative value puts it
		// behind. It is spawned once and is not attached or stored here.
		v3Trailer = transform.TransformPoint(0,0,trailerOffset);
		GameObject trailer = (GameObject) Instantiate( theTrailer, v3Trailer ,transform.rotation);

		isControlled = true;
    }
    
	public void  OnDrawGizmos () { 
	    Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);  
		
	}
	
	//PID Steering Control Function
	//target: 2D point to steer towards
	//returns the appropriate steering angle to orient the vehicle towards the target
	public float SteerControl(Vector3 targ){
		float PIDsteerGain = 0.8f;		// this is too complex.  use 0.8. could tune it a little bit more.
		float size = 0;					// for debug
		float steer = 0;

		//vector from vehicle to target
		targ.y = 0;
		var src = transform.position;
		src.y = 0;
		Vector3 tvec = targ - src;
	
		var err = tvec.magnitude;
		
        //Normalize the vector
        tvec.Normalize();

        //dot product to find angle between vehicle heading and target vector
        float dotp = Mathf.Clamp(Vector3.Dot(tvec, transform.forward), -1, 1);
		// Acos of the clamped dot gives 0 to 180 degrees, so the turn size is always positive and
		// the cross product below supplies the sign. The clamp keeps float error from pushing the
		// dot past 1 and making Acos return NaN.
		float deg = Mathf.Acos(dotp) / Mathf.Deg2Rad;
		
		
		size = deg;
		
		//cross product to find if the target is left or right of the vehicle
		var result = Vector3.Cross(transform.forward, tvec);
		//if target is left, set steering angle to negative degrees
        if (result.y > 0) {
        	steer = PIDsteerGain * deg;
        } else {
        	steer = -1 * PIDsteerGain * deg;
        }
        
        
        // Example: a target 90 degrees off gives 0.8 * 90 = 72, clamped to 35. FixedUpdate clamps
        // steering again to 25, so anything above that only saturates.
        float ret = Mathf.Clamp(steer, -35, 35);
        return(ret);
	}
	
	//PID throttle control function
	//tvel: target velocity to reach
	//returns: a gas command to attempt to reach the target velocity
    public float ThrottleControl(float tvel) {
		//since our PID is outputting a torque only, we don't need to worry about
		//checking what our current velocity is
		float PIDthrottleGain_p = 7.0f;
		float PIDthrottleGain_i = 1.0f;
		float PIDthrottleGain_d = 2.0f;
		
		float err = 0;
		//PID
		float p,i,d;
		// Speed is the signed forward velocity, so reversing at 3 m/s toward a target of 0 gives
		// an error of +3, while driving forward at 3 m/s gives -3.
		err = tvel - transform.InverseTransformDirection(rigidbody.velocity).z;
		// The integral persists across calls and is never reset in this class, so a long run of
		// error keeps pushing the output toward the ±25 clamp.
		s_velIntegral += err * Time.fixedDeltaTime;
		// The first call differentiates against a previous error of 0, so a large starting error
		// produces a one-step derivative spike. Example: err 5 at 0.02 s gives d = 250.
		d = (err - s_velPrevError) / Time.fixedDeltaTime;
		float dir = (PIDthrottleGain_p * err) + (PIDthrottleGain_i * s_velIntegral) + (PIDthrottleGain_d * d);
		// Stored after use so that the next call's derivative compares against this step.
		s_velPrevError = err;
		
		return Mathf.Clamp(dir, -25.0f, 25.0f);
	}

	//This is the fixed update loop for controlling driving physics
    public void FixedUpdate() {
		
		float timestep;
		float steerSize;
	
		//Set Global variables to their associated class member variables
		Globals.g_Throttle =	controls.gas;
		Globals.g_Brake =		controls.brake;
		Globals.g_Steer =		controls.steer;
		Globals.g_Direction =	controls.direction;
		
		// we don't make the car roll backwards
        if (controls.brake < 0) {controls.brake=0;}
        
        bool isReverse=false;
        Vector3 carDirection = transform.InverseTransformDirection (rigidbody.velocity);
		// Within the dead band of ±0.1 the wheels get no torque, so a wheel released from gas is
		// not driven.
		if (controls.gas>0.1 || controls.gas<-0.1) { 
	        // apply torque to wheels
            // IMPORTANT: a positive torque makes wheels roll backwards
	        colliders.rearRightColl.motorTorque=controls.gas;
	        colliders.rearLeftColl.motorTorque=controls.gas;
	        colliders.frontRightColl.motorTorque =controls.gas/3.5f;
	        colliders.frontLeftColl.motorTorque= controls.gas/3.5f;
        } else {
	        colliders.rearRightColl.motorTorque=0;
	        colliders.rearLeftColl.motorTorque=0;
	        colliders.frontRightColl.motorTorque=0;
	        colliders.frontLeftColl.motorTorque=0;
       		//fix a physics bug that sometimes makes the vehicle roll very slowly when stopped
        	if (rigidbody.velocity.magnitude < 0.05) {
        		rigidbody.velocity= new Vector3 (0, 0, 0);
        		rigidbody.angularVelocity = new Vector3 (0, 0, 0);
        	}
        }
        
        //apply the brake torque to rear wheels
        colliders.rearRightColl.brakeTorque= controls.brake;
        colliders.rearLeftColl.brakeTorque = controls.brake;        
        
        //update front wheel steering angle
        steerSize = Mathf.Clamp(controls.steer, -25.0f, 25.0f);
        colliders.frontRightColl.steerAngle = steerSize;
        colliders.frontLeftColl.steerAngle = steerSize;
		
		
        //----------------------------------------------------------------

	timestep = Time.fixedDeltaTime *360/60 ;

	//update wheel loops to match wheel colliders


	var temp = steerSize;
	var rot = wheels.frontRightWheel_steer.localEulerAngles;
	rot.y = temp;
	wheels.frontRightWheel_steer.localEulerAngles = rot;
	wheels.frontRightWheel_rot.transform.Rotate(timestep*colliders.frontRightColl.rpm,0,0);


	wheels.frontLeftWheel_rot.transform.Rotate(timestep*colliders.frontLeftColl.rpm,0,0);

	temp = steerSize;
	rot = wheels.frontLeftWheel_steer.localEulerAngles;
	rot.y = temp;
	wheels.frontLeftWheel_steer.localEulerAngles = rot;

	// One transform spins both rear wheels, driven by the right collider's rpm.
	wheels.rear.transform.Rotate(timestep*colliders.rearRightColl.rpm,0,0);

    }
    
    public void Update () {
    	var l=this;
    	
    	//Check if camera is active
    	isCameraActive=RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isCameraActive"));
    	
    	//Check if this vehicle is controlled
    	isControlled=RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled"));

    	if (isControlled) {
    		l.HandleControls();
    	}
    }
    
    //method to handle user controls
    public void Brake () {
   		// Ramps at 40 per second up to 100, so full brake takes 2.5 s of holding. Releasing the
   		// button drops it straight to 0.
   		controls.brake=controls.brake+40*Time.deltaTime;    
   		if (controls.brake>100) { controls.brake=100;}
    }
    
    public void ResetBrake () {
   		controls.brake=0;    
    }
    
    public void SetSteer (float newsteer) {
   		if (newsteer>24) newsteer=24;
   		if (newsteer<-24) newsteer=-24;
   		controls.steer=newsteer;    
    }
    
    public void SetGas (float newgas) {
   		if (newgas>30) newgas=30;
   		if (newgas<0) newgas=0;
   		controls.gas=newgas*controls.direction;    
    }
    
	//This method handles user input
	public void HandleControls () {
		var l=this;
		var hl=true;
		
		//Control the vehicle
		print("HandleControls");
		//Brake
		if ( Input.GetButton ("Brake") ) {l.Brake();}
		if ( Input.GetButtonUp ("Brake") ) {l.ResetBrake();}

		//Camera distance toggle
		if ( Input.GetButtonUp ("Fire3") ) {
			if (mainCamFar) {
				Vector3 camPos = Cam_Main.transform.localPosition;
				// The far and near branches must mirror each other exactly (y ±7, z ±23, pitch
				// ±15). mainCamFar records which one ran last, so the camera's starting pose in
				// the scene is taken as "near".
				camPos.y=camPos.y-7;
				camPos.z=camPos.z+23;
				Cam_Main.transform.localPosition=camPos;
				Vector3 camRot = Cam_Main.transform.localEulerAngles;
				camRot.x=camRot.x-15;
				Cam_Main.transform.localEulerAngles=camRot;
			} else {
				Vector3 camPos = Cam_Main.transform.localPosition;
				camPos.y=camPos.y+7;
				camPos.z=camPos.z-23;
				Cam_Main.transform.localPosition=camPos;
				Vector3 camRot = Cam_Main.transform.localEulerAngles;
				camRot.x=camRot.x+15;
				Cam_Main.transform.localEulerAngles=camRot;
				}
			mainCamFar= !mainCamFar;
		}
		
		//Gas
		print("SetGas " + Input.GetAxis("Gas"));
		// Maps a Gas axis of -1..1 inversely onto 30..0. Example: an axis of -1 gives 30, 0 gives
		// 15, and 1 gives 0.
		l.SetGas(30* (1- ((Input.GetAxis ("Gas")+1)*0.5f) )  );        
		
		//Steering
		controls.steer=Input.GetAxis ("Steer") *24;
		
		//Direction
		if (Input.GetButtonUp ("ReverseToggle")==hl) {
			// Flipped only on the button's release frame; SetGas applies the sign to the throttle.
			controls.direction=controls.direction*-1;
			}		

	}
	
	
	public void ManageCameras () {
		if (isCameraActive==false) {
			Cam_Main.active=false;
			Cam_Rear.active=false;
			Cam_TopDown.active=false;
		} else {
			Cam_Main.active=true;
			Cam_Rear.active=true;
			Cam_TopDown.active=true;
		}
	}	
	

	public void Main () {
	}
	
	
}
