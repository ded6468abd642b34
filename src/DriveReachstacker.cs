/*
 * Serializable data holders for a reach stacker. They hold the wheel colliders and wheel
 * transforms, driver control values that include integer boom raise, extend, widen and rotate
 * commands, and a command with a target speed and position.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ReachStackWheelColliders
{
    public WheelCollider frontRightColl;
    public WheelCollider frontLeftColl;
    public WheelCollider rearRightColl;
    public WheelCollider rearLeftColl;
}

[Serializable]
public class ReachStackWheelTransforms
{
    public Transform frontRightWheel;
    public Transform frontLeftWheel;
    /// <summary>
    /// Here the rear wheels carry separate spin and steer transforms, the reverse of the port
    /// tractor's layout.
    /// </summary>
    public Transform rearRightWheel_rot;
    public Transform rearRightWheel_steer;
    public Transform rearLeftWheel_rot;
    public Transform rearLeftWheel_steer;
}

[Serializable]
public class ReachStackerControls
{
    public float gas;
    public float steer;
    public float brake;
    public int direction;
    public int boomRaise;
    public int boomExtend;
    public int boomWiden;
    public int boomRotate;
}

[Serializable]
public class VehicleCommand
{
    public float targVel;
    public Vector3 targPos;
}
