/*
 * Sets the trailer's centre of mass, spins its wheel meshes from the wheel colliders' rpm each
 * physics step, and draws the centre of mass.
 */
using System;
using UnityEngine;

[Serializable]
public class TrailerScript : MonoBehaviour
{
    public WheelCollider leftWheelColl;
    public WheelCollider rightWheelColl;
    public Transform frontWheels;
    public Transform rearWheels;

    public void Start() {
        rigidbody.centerOfMass = new Vector3(0,0,3);
    }

    public void FixedUpdate() {
        float rdeg;
        // One rpm is 6 degrees per second, so at 60 rpm with a 0.02 step a wheel turns 7.2
        // degrees.
        rdeg = Time.fixedDeltaTime * 6.0f;
        frontWheels.transform.Rotate((rdeg) * leftWheelColl.rpm, 0, 0);
        rearWheels.transform.Rotate((rdeg) * rightWheelColl.rpm, 0, 0);
    }

    public void OnDrawGizmos() {
        Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }
}
