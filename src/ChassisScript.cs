/*
 * Lowers and shifts the rigidbody's center of mass once at start, then spins four wheel meshes
 * each frame to match forward speed.
 */
using System;
using UnityEngine;

[Serializable]
public class ChassisScript : MonoBehaviour
{
	public Transform frontrightWheel;
	
	public Transform frontleftWheel;
	
	public Transform rearrightWheel;
	
	public Transform rearleftWheel;

    public WheelCollider eitherCollider;
	
	private float wheelRotationScale;

    public void Start()
    {
        Vector3 curPos = new Vector3();

		var p = rigidbody.centerOfMass.y-0.3f;
        curPos = rigidbody.centerOfMass;

        curPos.y = (float)p;

        rigidbody.centerOfMass = curPos;

		p = rigidbody.centerOfMass.z-0.5f;
        curPos = rigidbody.centerOfMass;
        curPos.z = (float)p;
        rigidbody.centerOfMass = curPos;

        // Degrees of wheel turn per unit travelled, from 360/(2*pi*r). With radius 0.5 this is
        // about 114.6.
        wheelRotationScale = 180 / (eitherCollider.radius * Mathf.PI);
    }

    public void OnDrawGizmos()
    {
		Gizmos.DrawSphere(transform.TransformPoint(rigidbody.centerOfMass), 0.1f);
    }
	
	public void Update ()
	{
		var localVelocity = transform.InverseTransformDirection(eitherCollider.attachedRigidbody.velocity);
        // Uses local z velocity, so reversing spins the wheels backward.
        var angle = this.wheelRotationScale * localVelocity.z * Time.deltaTime;
		
        this.frontrightWheel.Rotate(angle, 0, 0);
        this.frontleftWheel.Rotate(angle, 0, 0);
        this.rearrightWheel.Rotate(angle, 0, 0);
        this.rearleftWheel.Rotate(angle, 0, 0);
	}
}
