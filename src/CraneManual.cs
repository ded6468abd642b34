/*
 * Turns keyboard, axis and mouse input into crane commands each frame, but only while the
 * GlobalInterface component on the same object reports isControlled. Start caches the CraneControl
 * component and the camera's starting local rotation. HandleControls then drives the cart, hook,
 * hook shift and crane travel through that CraneControl, and it calls CameraMovement, which orbits
 * the camera relative to the cached rotation.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CraneManual : MonoBehaviour
{
    public CraneControl Crane;
    public Transform myCamera;
    public float sensitivityX;
    public float sensitivityY;
    public float minimumX;
    public float maximumX;
    public float minimumY;
    public float maximumY;
    public float rotationX;
    public float rotationY;
    public Quaternion originalRotation;

    public CraneManual()
    {
        sensitivityX = 15f;
        sensitivityY = 15f;
        minimumX = -90f;
        maximumX = 90f;
        minimumY = -90f;
        maximumY = 60f;
        rotationX = 0f;
        rotationY = 0f;
    }

    public void Start()
    {
        Crane = (CraneControl) GetComponent("CraneControl");
        // Cached once so each orbit is rebuilt from this base rather than piled onto the previous
        // frame's rotation.
        originalRotation = myCamera.localRotation;
    }

    public void Update()
    {
        // The flag is read by name through a late-bound property lookup each frame.
        if (RuntimeServices.ToBool(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled")))
            HandleControls();
    }

    public void HandleControls()
    {
        // The axis call and the W/S calls each move the cart, so holding W while the Vertical axis
        // is nonzero calls MoveCart twice in one frame.
        Crane.MoveCart(3.5f * Input.GetAxis("Vertical"));
        if (Input.GetKey(KeyCode.W))
            Crane.MoveCart(2.5f);
        if (Input.GetKey(KeyCode.S))
            Crane.MoveCart(2.5f * -1f);
        float movehook;
        movehook = 0f;
        if (Input.GetAxis("Gas") != 0f)
            movehook = 1.5f * -1f * Input.GetAxis("Gas");
        // These key checks come after the Gas axis, so L or R overrides it, and R wins when both
        // are held.
        if (Input.GetKey(KeyCode.L))
            movehook = 2f;
        if (Input.GetKey(KeyCode.R))
            movehook = -2f;
        Crane.MoveHook(movehook);
        if (Input.GetButtonUp("Pickup"))
            Crane.Pickup();
        movehook = 0f;
        if (Input.GetKey(KeyCode.D))
            movehook = 0.5f;
        if (Input.GetKey(KeyCode.A))
            movehook = 0.5f * -1f;
        Crane.ShiftHook(movehook);
        CameraMovement();
        movehook = 0f;
        if (Input.GetKey(KeyCode.Keypad4))
            movehook = -2f;
        if (Input.GetKey(KeyCode.Keypad6))
            movehook = 2f;
        Crane.MoveCrane(movehook);
    }

    public float ClampAngle(float angle, float min, float max)
    {
        // One wrap pulls an angle back inside ±360 before clamping; for example, 370 becomes 10,
        // which already lies inside ±90.
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    public void CameraMovement()
    {
        if (Input.GetMouseButton(1))
        {
            rotationX += Input.GetAxis("Mouse X")*sensitivityX;
            rotationY += Input.GetAxis("Mouse Y")*sensitivityY;
            // Example: rotationX at 85 plus a mouse step of 0.5 times 15 gives 92.5, which clamps
            // to 90.
            rotationX = ClampAngle(rotationX, minimumX, maximumX);
            rotationY = ClampAngle(rotationY, minimumY, maximumY);
            Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
            Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);
            myCamera.localRotation = originalRotation*xQuaternion*yQuaternion;
        }
    }
}
