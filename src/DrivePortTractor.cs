/*
 * Drives a port tractor with rear-wheel torque, front-wheel steering, a tilting hitch and a
 * switchable main camera. Update reads the controlled and camera flags from GlobalInterface, sets
 * the cameras' active state and latches button releases. FixedUpdate runs only while the tractor
 * is controlled. It publishes the previous step's controls to Globals, reads the joystick axes and
 * moves the hitch. It then applies torque, brake and steer to the wheel colliders, spins the wheel
 * models and clears the latches. SteerControl and ThrottleControl turn a target point or a target
 * speed into a steer angle or a drive value.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PortTractorWheelColliders
{
    public WheelCollider frontRightColl;
    public WheelCollider frontLeftColl;
    public WheelCollider rearRightColl;
    public WheelCollider rearLeftColl;
}

/// <summary>
/// The front wheels have separate steer and rot transforms, so the steer angle and the spin can be
/// set independently; the rear wheels only spin.
/// </summary>
[Serializable]
public class PortTractorWheelTransforms
{
    public Transform frontRightWheel_steer;
    public Transform frontRightWheel_rot;
    public Transform frontLeftWheel_steer;
    public Transform frontLeftWheel_rot;
    public Transform rearRightWheel;
    public Transform rearLeftWheel;
}

/// <summary>
/// gas and brake are torques fed straight to the rear colliders, and steer is in degrees. direction
/// is set to 1 in Start and is only ever negated, so its sign multiplies gas. hitchRot's sign picks
/// which way the hitch turns.
/// </summary>
[Serializable]
public class PortTractorControls
{
    public float gas;
    public float steer;
    public float brake;
    public int direction;
    public int hitchRot;
}

[Serializable]
public class PortTractorVehCmd
{
    public float targVel;
    public Vector3 targPos;
}

[Serializable]
public class DrivePortTractor : MonoBehaviour
{
    public bool useJoystick;
    public Rigidbody theRigidBody;
    public PortTractorControls controls;
    public PortTractorWheelColliders colliders;
    public PortTractorWheelTransforms wheels;
    public Transform HitchRotation;
    public Transform HitchColliderXform;
    private bool isCameraActive;
    private bool isControlled;
    public int cameramode;
    public GameObject Cam_Main;
    public GameObject Cam_Rear;
    public GameObject Cam_TopDown;
    private bool mainCamFar;
    private float s_velPrevError;
    private float s_velIntegral;
    /// <summary>
    /// Last heading error from SteerControl, in unsigned degrees.
    /// </summary>
    public float dbg_angErr;
    private Quaternion DefaultCameraRotation;
    public bool PickupMode;
    private int targIdx;
    private object cube;
    private int gasdirection;
    /// <summary>
    /// Set in Update on a button release and cleared at the end of each controlled FixedUpdate.
    /// </summary>
    private bool reverseReleased;
    private bool brakeReleased;
    private bool cameraReleased;

    public DrivePortTractor()
    {
        PickupMode = true;
        targIdx = 0;
        gasdirection = 1;
    }

    public void Start()
    {
        controls.gas = 0f;
        controls.steer = 0f;
        controls.brake = 0f;
        controls.direction = 1;
        // Both hitch parts start at x 359.89, just under the 359.9 limit at which FixedUpdate
        // stops turning them positively.
        float newval = 359.89f;
        Vector3 angs = HitchRotation.localEulerAngles;
        angs.x = newval;
        HitchRotation.localEulerAngles = angs;
        float value = 359.89f;
        Vector3 angs2 = HitchColliderXform.localEulerAngles;
        angs2.x = value;
        HitchColliderXform.localEulerAngles = angs2;
        // Moves the centre of mass half a unit back along local z; OnDrawGizmos marks it with a
        // small sphere.
        rigidbody.centerOfMass = new Vector3(0, 0, 0.5f*-1);
        useJoystick = true;
        mainCamFar = false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }

    public float SteerControl(Vector3 targ)
    {
        Vector3 targDir = new Vector3();
        Vector3 position = new Vector3();
        const float sconst = 0.8f;
        float result = 0;
        float costhet = 0;
        targ.y = 0;
        position = transform.position;
        position.y = 0;
        targDir = targ - position;
        targDir.Normalize();
        // The dot product is clamped because rounding can push it slightly past ±1, where Acos
        // returns NaN.
        costhet = Mathf.Clamp(Vector3.Dot(targDir, transform.forward), 1f*-1, 1f);
        float errtheta = Mathf.Acos(costhet)/0.0174532924f;
        dbg_angErr = errtheta;
        // A positive y in the cross product means the target lies to the right, so the steer value
        // is positive. For example, 30 degrees to the right gives 24, and 50 degrees gives 40,
        // which clamps to 35.
        if (Vector3.Cross(transform.forward, targDir).y > 0)
            result = sconst*errtheta;
        else
            result = sconst*-1*errtheta;
        return Mathf.Clamp(result, 35f*-1, 35f);
    }

    /// <summary>
    /// PID on speed. Speed is unsigned, and the integral (held within ±25) and previous error persist
    /// between calls.
    /// With target 5, speed 3 and a 0.02 step, the first call gives 14 + 0.04 + 200, which clamps
    /// to 25.
    /// </summary>
    public float ThrottleControl(float tvel)
    {
        float kp = 7f;
        float ki = 1f;
        float kd = 2f;
        float verr = 0;
        float result = 0;
        float derr = 0;
        verr = (tvel - rigidbody.velocity.magnitude);
        s_velIntegral = Mathf.Clamp(s_velIntegral + verr*Time.fixedDeltaTime, 25f*-1, 25f);
        derr = (verr - s_velPrevError)/Time.fixedDeltaTime;
        result = kp*verr + ki*s_velIntegral + kd*derr;
        // Stored after use so the next call's derivative compares against this step's error.
        s_velPrevError = verr;
        return Mathf.Clamp(result, 25f*-1, 25f);
    }

    public void FixedUpdate()
    {
        float rev = 0;
        float hitchangle = 0;
        if (!isControlled)
            return;
        // Published after the control check, so only the driven tractor's values reach the panel.
        Globals.g_Throttle = controls.gas;
        Globals.g_Brake = controls.brake;
        Globals.g_Steer = controls.steer;
        Globals.g_Direction = controls.direction;
        if (controls.brake < 0)
            controls.brake = 0;
        if (useJoystick)
        {
            // Maps the Gas axis from -1..1 to 18..0: -1 gives 18, 0 gives 9 and 1 gives 0.
            // direction then flips the sign for reverse.
            controls.gas = (controls.direction*(18 - (Input.GetAxis("Gas") + 1)*9));
            // A full axis gives ±22.5 degrees, inside the ±25 clamp applied below.
            controls.steer = Input.GetAxis("Steer")*22.5f;
            // The int cast truncates, so a Vertical value below 1/12 in size gives 0 and the hitch
            // holds still.
            controls.hitchRot = (int) (12*Input.GetAxis("Vertical"));
            if (reverseReleased)
                controls.direction = controls.direction*-1;
        }
        hitchangle = 2.5f;
        // The hitch turns at 2.5 degrees per second and its collider 1.5 times as fast. A positive
        // hitchRot turns them while x is under 359.9, and a negative one while x is above 345.
        if (controls.hitchRot > 0)
        {
            if (HitchRotation.localEulerAngles.x < 359.9f)
            {
                HitchRotation.Rotate(hitchangle*Time.fixedDeltaTime, 0, 0);
                HitchColliderXform.Rotate(hitchangle*1.5f*Time.fixedDeltaTime, 0, 0);
            }
        }
        else
            if (controls.hitchRot < 0)
                if (HitchRotation.localEulerAngles.x > 345)
                {
                    HitchRotation.Rotate(hitchangle*-1*Time.fixedDeltaTime, 0, 0);
                    HitchColliderXform.Rotate(hitchangle*-1*1.5f*Time.fixedDeltaTime, 0, 0);
                }
        // Torque and brake are applied before the brake is updated below, so a brake change takes
        // effect on the next step.
        colliders.rearRightColl.motorTorque = controls.gas;
        colliders.rearLeftColl.motorTorque = controls.gas;
        colliders.rearRightColl.brakeTorque = controls.brake;
        colliders.rearLeftColl.brakeTorque = controls.brake;
        if (Input.GetButton("Brake"))
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so the brake grows by 20
            // per second up to 30; a Brake release then drops it to 0.
            controls.brake = controls.brake + 20*Time.deltaTime;
            if (controls.brake > 30)
                controls.brake = 30;
        }
        if (brakeReleased)
            controls.brake = 0;
        if (cameraReleased)
        {
            // Toggles between near and far. Going far adds 7 to y, subtracts 23 from z and adds 15
            // to pitch, and the other branch undoes the same amounts.
            if (mainCamFar)
            {
                float newY = Cam_Main.transform.localPosition.y - 7;
                Vector3 localPosition = Cam_Main.transform.localPosition;
                localPosition.y = newY;
                Cam_Main.transform.localPosition = localPosition;
                float newZ = Cam_Main.transform.localPosition.z + 23;
                Vector3 localPosition2 = Cam_Main.transform.localPosition;
                localPosition2.z = newZ;
                Cam_Main.transform.localPosition = localPosition2;
                float newPitch = Cam_Main.transform.localEulerAngles.x - 15;
                Vector3 localEulerAngles = Cam_Main.transform.localEulerAngles;
                localEulerAngles.x = newPitch;
                Cam_Main.transform.localEulerAngles = localEulerAngles;
            }
            else
            {
                float newY = Cam_Main.transform.localPosition.y + 7;
                Vector3 localPosition3 = Cam_Main.transform.localPosition;
                localPosition3.y = newY;
                Cam_Main.transform.localPosition = localPosition3;
                float newZ = Cam_Main.transform.localPosition.z - 23;
                Vector3 localPosition4 = Cam_Main.transform.localPosition;
                localPosition4.z = newZ;
                Cam_Main.transform.localPosition = localPosition4;
                float newPitch = Cam_Main.transform.localEulerAngles.x + 15;
                Vector3 localEulerAngles2 = Cam_Main.transform.localEulerAngles;
                localEulerAngles2.x = newPitch;
                Cam_Main.transform.localEulerAngles = localEulerAngles2;
            }
            mainCamFar = !mainCamFar;
        }
        float steerAngle;
        steerAngle = Mathf.Clamp(controls.steer, 25f*-1, 25f);
        colliders.frontRightColl.steerAngle = steerAngle;
        colliders.frontLeftColl.steerAngle = steerAngle;
        // Converts collider rpm to degrees per step: with a 0.02 step, rev is 0.12, so 60 rpm
        // turns the model 7.2 degrees.
        rev = Time.fixedDeltaTime*360/60;
        wheels.frontRightWheel_rot.transform.Rotate(rev*colliders.frontRightColl.rpm, 0, 0);
        wheels.frontLeftWheel_rot.transform.Rotate(rev*colliders.frontLeftColl.rpm, 0, 0);
        float value;
        // The front steer transforms take the clamped angle directly on y, while their separate
        // rot transforms carry the spin.
        value = steerAngle;
        Vector3 localEulerAngles3 = wheels.frontRightWheel_steer.localEulerAngles;
        localEulerAngles3.y = value;
        wheels.frontRightWheel_steer.localEulerAngles = localEulerAngles3;
        float value2;
        value2 = steerAngle;
        Vector3 localEulerAngles4 = wheels.frontLeftWheel_steer.localEulerAngles;
        localEulerAngles4.y = value2;
        wheels.frontLeftWheel_steer.localEulerAngles = localEulerAngles4;
        wheels.rearRightWheel.transform.Rotate(rev*colliders.rearRightColl.rpm, 0, 0);
        wheels.rearLeftWheel.transform.Rotate(rev*colliders.rearLeftColl.rpm, 0, 0);
        reverseReleased = brakeReleased = cameraReleased = false;
    }

    public void Update()
    {
        // Both flags are looked up by name on GlobalInterface every frame, and FixedUpdate relies
        // on the isControlled value from the latest frame.
        isCameraActive = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isCameraActive"));
        isControlled = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled"));
        // A release lasts one frame, which may hold no physics step or several: it is kept for the
        // next step, which uses it once.
        reverseReleased = isControlled && (reverseReleased || Input.GetButtonUp("ReverseToggle"));
        brakeReleased = isControlled && (brakeReleased || Input.GetButtonUp("Brake"));
        cameraReleased = isControlled && (cameraReleased || Input.GetButtonUp("Fire3"));
        ManageCameras();
    }

    /// <summary>
    /// All three camera objects are switched together to match isCameraActive, every frame.
    /// </summary>
    public void ManageCameras()
    {
        if (!isCameraActive)
        {
            Cam_Main.active = false;
            Cam_Rear.active = false;
            Cam_TopDown.active = false;
        }
        else
        {
            Cam_Main.active = true;
            Cam_Rear.active = true;
            Cam_TopDown.active = true;
        }
    }
}
