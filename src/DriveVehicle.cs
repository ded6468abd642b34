using System;
using UnityEngine;

[Serializable]
public class VehicleWheelColliders {
	public WheelCollider frontRightColl;
	public WheelCollider frontLeftColl;
	public WheelCollider rearRightColl;
	public WheelCollider rearLeftColl;

}
//Class for the wheel visuals
[Serializable]
public class VehicleWheelTransforms {
	public Transform frontRightWheel_steer;
	public Transform frontRightWheel_rot;
	public Transform frontLeftWheel_steer;
	public Transform frontLeftWheel_rot;
	public Transform rear;
}

//Class for containing vehicle controls
[Serializable]
public class VehicleControls {
	public float gas;
	public	float steer;
	public float brake;
	public	int direction;
}
//Class for containing vehicle guidance commands
[Serializable]
public class VehicleCmd {
	public float targVel;
	public Vector3 targPos;
}

[Serializable]
public class DriveVehicle : MonoBehaviour {
	public bool useJoystick;
	public VehicleCmd guidance;
	public VehicleControls controls;
	public VehicleWheelColliders colliders;
	public VehicleWheelTransforms wheels;

	//Kamera variabls
	private bool isCameraActive;
	public bool isControlled=false;
	 
	 //PID variables
	 private float s_velPrevError = 0.0f;
	 private float s_velIntegral = 0.0f;
	//System variables
	private Quaternion DefaultCameraRotation;
	
	private int gasdirection=1;
	
    public void Start() {
		controls.gas=0;
        controls.steer=0;
        controls.brake=0;
        controls.direction=1;
		// Drops the center of mass 0.55 below the collider-derived point to reduce rollover.
		rigidbody.centerOfMass += new Vector3(0,0.55f*-1,0);
    	guidance.targVel=0;
    	guidance.targPos= new Vector3 (0,0,0);
        useJoystick=true;
   	 	bool isAutonomous=false;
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
		// Error uses unsigned speed, so direction of travel is not distinguished.
		err = tvel - rigidbody.velocity.magnitude;
		// The integral accumulates for the life of the component, held within the ±25 output clamp so
		// that it cannot wind up against it.
		s_velIntegral = Mathf.Clamp(s_velIntegral + err * Time.fixedDeltaTime, -25.0f, 25.0f);
		// The first call differentiates from a previous error of 0, giving a spike of err /
		// fixedDeltaTime.
		d = (err - s_velPrevError) / Time.fixedDeltaTime;
		float dir = (PIDthrottleGain_p * err) + (PIDthrottleGain_i * s_velIntegral) + (PIDthrottleGain_d * d);
		s_velPrevError = err;
		
		return Mathf.Clamp(dir, -25.0f, 25.0f);
	}



	//-----
	
	
    public void Brake () {
   		// Ramps at 20 per second with a cap of 30, so full brake is reached after 1.5 s.
   		controls.brake=controls.brake+20*Time.deltaTime;    
   		if (controls.brake>30) { controls.brake=30;}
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
   		controls.gas=newgas;    
    }

	//This is the fixed update loop for controlling driving physics
    public void FixedUpdate() {
		float timestep;
		float steerSize;

		
		//Set Global variables to their associated class member variables (while driven: they are the panel's)
		if (((GlobalInterface)GetComponent(typeof(GlobalInterface))).isControlled) {
			Globals.g_Throttle =	controls.gas;
			Globals.g_Brake =		controls.brake;
			Globals.g_Steer =		controls.steer;
			Globals.g_Direction =	controls.direction;
		}
		
		// we don't make the car roll backwards
        if (controls.brake < 0) {controls.brake=0;}
        
        Vector3 carDirection = transform.InverseTransformDirection (rigidbody.velocity);
	        
        // apply torque to wheels
        // IMPORTANT: a positive torque makes wheels roll backwards
        colliders.rearRightColl.motorTorque=controls.gas;
        colliders.rearLeftColl.motorTorque=controls.gas;
        colliders.frontRightColl.motorTorque =controls.gas/3.5f;
        colliders.frontLeftColl.motorTorque= controls.gas/3.5f;
        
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

	// Both rear visuals follow the right rear collider only.
	wheels.rear.transform.Rotate(timestep*colliders.rearRightColl.rpm,0,0);

    }
    
    public void Update () {}

	public void Main () {
	}
	
	
}
