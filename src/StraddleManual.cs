/*
 * Each frame that GlobalInterface marks the vehicle as controlled, this reads input axes and
 * buttons and passes them to the DriveStraddle cached in Start. The values cover implement
 * movement, steering, gas, direction toggle, braking and pickup.
 */
using System;
using UnityEngine;

[Serializable]
public class StraddleManual : MonoBehaviour
{
    private DriveStraddle DriveScript;

    public void Update()
    {
        if ((GetComponent(typeof(GlobalInterface)) as GlobalInterface).isControlled == true)
        {
            this.HandleControls();
        }
    }

    public void Start() {
        DriveScript = this.GetComponent(typeof(DriveStraddle)) as DriveStraddle;
    }

    public void HandleControls()
    {
        float gas = 0;
        float steer = 0;
        DriveScript.MoveImplement(Input.GetAxis("Implement"));

        // Keyboard axes take priority, and the analog axes are used only when a keyboard value is
        // exactly zero.
        steer = Input.GetAxis("KeyTurn") * 35;
        gas = Input.GetAxis("KeyGas") * 15;
        DriveScript.MoveImplement(Input.GetAxis("Mouse ScrollWheel") * 5);

        if (gas == 0)
        {
            // Maps the Gas axis from -1..1 onto 15..0: -1 gives 15, 0 gives 7.5 and 1 gives 0.
            gas = 15 - (Input.GetAxis("Gas") + 1) * 7.5f;
        }

        if (steer == 0)
        {
            steer = Input.GetAxis("Steer") * 35;
        }

        if (Input.GetButtonUp("ReverseToggle"))
        {
            DriveScript.ToggleDirection();
        }

        // Holding Brake calls Brake every frame and sends zero gas; releasing it calls ResetBrake.
        if (Input.GetButton("Brake"))
        {
            DriveScript.Brake();
            gas = 0;
        }

        if (Input.GetButtonUp("Brake"))
        {
             DriveScript.ResetBrake();
        }

        if (Input.GetButtonUp("Pickup"))
        {
            DriveScript.Pickup();
        }

        DriveScript.SetSteer(steer);
        DriveScript.SetGas(gas);
    }
}
