/*
 * A free-fly camera. W, S, A and D move it half a unit per frame along its own forward and right
 * axes. Holding the right mouse button turns it by the accumulated mouse yaw and pitch, applied on
 * top of the rotation it had at Start.
 */
using UnityEngine;

public class MainCameraMovement : MonoBehaviour 
{ 
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	public float minimumX = -360F;
	public float maximumX = 360F;
	public float minimumY = -60F;
	public float maximumY = 60F;
	public float rotationX = 0F;
	public float rotationY = 0F;
	
	public Quaternion originalRotation;
	
	/// <summary>
	/// Wraps the angle back by one turn if it is past ±360, then clamps it; for example, rotationY
	/// 75 with the default limits becomes 60.
	/// </summary>
	public float ClampAngle(float angle, float min, float max) 
	{
		 if (angle < -360F)		angle += 360F;
	     if (angle > 360F)		angle -= 360F;
	     return Mathf.Clamp (angle, min, max);
    }
	
	public void Update() 
	{
		if (Input.GetKey("w")){
					this.transform.Translate(0,0,.5f);
		}
		if (Input.GetKey("s")) {
			this.transform.Translate(0,0,.5f*-1);
		}
			
		if (Input.GetKey("a")) {
			
			this.transform.Translate(.5f * -1,0,0);
		}
		if (Input.GetKey("d")){
			this.transform.Translate(.5f,0,0);
		}
		if (Input.GetMouseButton(1))
		{
		rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
		rotationX = ClampAngle (rotationX, minimumX, maximumX);
		rotationY = ClampAngle (rotationY, minimumY, maximumY);
		Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
		Quaternion yQuaternion = Quaternion.AngleAxis (rotationY, Vector3.left);
		this.transform.localRotation = originalRotation * xQuaternion * yQuaternion;
		}
		
	}

	public void Start ()
	{
		originalRotation = this.transform.localRotation;
	}
} 
