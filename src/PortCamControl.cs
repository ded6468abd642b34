/*
 * Orbits the camera around a point that follows the target, steered by the mouse, with keypad zoom
 * and arrow-key panning. Start seeds yaw and pitch from the current rotation. Each LateUpdate
 * turns mouse input into angles, places the camera distance units back from center, and then
 * recomputes center from the target and the pan offset for use in the next frame. Holding left
 * Control skips all of this.
 */
using UnityEngine;
using System;

[Serializable]
public class PortCamControl : MonoBehaviour
{
    // a non-targeting camera control script

    public Transform target;
    public float distance = 120.0f;
    public float xSpeed = 200.0f;
    public float ySpeed = 150.0f;

    public int yMinLimit = -20;
    public int yMaxLimit = 120;

    /// <summary>
    /// Yaw and pitch in degrees, accumulated across frames.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;

    /// <summary>
    /// Pan offset in camera-local axes, subtracted from the target position to give center.
    /// </summary>
    public Vector3 globOfset;
    public Vector3 center;

    public Vector3 camRel;

    // Use this for initialization
    public void Start ()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        globOfset.x = globOfset.y = globOfset.z = 0;

	// Make the rigid body not change rotation
   	if (rigidbody)
		rigidbody.freezeRotation = true;
    }

    public void LateUpdate ()
    {
        if ( Input.GetKey(KeyCode.LeftControl) ) return;

        // Zoom in and out with keypad plus and minus
        if ( Input.GetKeyDown(KeyCode.KeypadPlus) )
          distance -= 10;
        else if ( Input.GetKeyDown(KeyCode.KeypadMinus) )
          distance += 10;
        
        if ( target ) {
            x += Input.GetAxis("Mouse X") * xSpeed * 0.03f;
            y -= Input.GetAxis("Mouse Y") * ySpeed * 0.03f;


             y = ClampAngle(y, yMinLimit, yMaxLimit);
            
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // At pitch 0 and a distance of 120, the camera sits 120 units straight behind center
            // along the yaw direction.
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + center;
            
            // A floor of 31 keeps the camera at or above that height, whatever the pitch.
            if ( position.y < 31 ) position.y = 31;

            transform.rotation = rotation;
            transform.position = position;

            if ( Input.GetKey(KeyCode.LeftArrow) )
              globOfset.x += 3;
            if ( Input.GetKey(KeyCode.RightArrow) )
              globOfset.x -= 3;
            if ( Input.GetKey(KeyCode.UpArrow) )
              globOfset.z -= 1;
            if ( Input.GetKey(KeyCode.DownArrow) )
              globOfset.z += 1;
            
            // center uses this frame's rotation but moves the camera only in the next frame, so
            // panning trails by one frame.
            center = target.position - transform.TransformDirection(globOfset);
        }
    }
    
    /// <summary>
    /// Wraps by 360 once and then clamps; for example, 370 with limits -20 and 120 becomes 10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
			angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    public void Main() {}
}
