/*
 * Each frame, Update copies the camera and control flags from the GlobalInterface on the same
 * object. When the camera flag is set, OnGUI draws three boxes along the bottom of the screen:
 * throttle, brake, steer and direction read from DriveStraddle; the implement height; and view
 * buttons. The pitch and yaw fields persist across calls, and the buttons change them before they
 * are applied to Cam_Main.
 */
using System;
using UnityEngine;

[Serializable]
public class StraddleCarrierGUI : MonoBehaviour
{
    /// <summary>
    /// Degrees that the view buttons accumulate; OnGUI turns them into Cam_Main's local rotation on
    /// every call.
    /// </summary>
    public float pitch;
    public float yaw;

    public bool isCameraActive;
    public bool isControlled;

    public GameObject Cam_Main;

    public void Start()
    {
        pitch = 0;
        yaw = 0;
        isCameraActive = false;
        isControlled = false;
    }

    public void Update()
    {
        // Unity runs Update before OnGUI in a frame, so OnGUI sees this frame's flag.
        this.isCameraActive = (GetComponent(typeof(GlobalInterface)) as GlobalInterface).isCameraActive;
        this.isControlled = (GetComponent(typeof(GlobalInterface)) as GlobalInterface).isControlled;
    }

    public void OnGUI()
    {
        // When the camera is inactive, nothing is drawn and Cam_Main is left unrotated.
        if (this.isCameraActive == false)
        {
            return;
        }

        String label = "Hello";
        int boxWidth = 0;
        int boxHeight = 0;
        int ctrlResolution = 0;
        int ctrlItem = 0;
        String suffixStr = string.Empty;
        bool mouseDown;

        float implHeight = 0f;

        // Detailed drive controller
        boxHeight = (int)(Screen.height * 0.15f - 4);
        boxWidth = 200;
        GUI.BeginGroup(new Rect((Screen.width * 0.01f) + 2, (Screen.height * 0.85f) - 6, boxWidth, boxHeight));

        // Draw the background box
        GUI.Box(new Rect(0, 0, boxWidth, boxHeight), "Controls");

        // Divides the box into 5 integer rows, with the title in row 0 and items in rows 1 to 3;
        // with a height of 158 each row is 158 / 5 = 31, item 1 starts at y = 32 and is 29 high.
        ctrlResolution = 5;
        ctrlItem = 1;
        // Throttle Item
        GUI.BeginGroup(new Rect(1, (ctrlItem * boxHeight) / ctrlResolution + 1, boxWidth / 2, (boxHeight / ctrlResolution) - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Throttle: ");
        GUI.Label(new Rect(51, 1, 80, 20), (this.GetComponent(typeof(DriveStraddle)) as DriveStraddle).controls.gas.ToString(" #0.00"));
        GUI.EndGroup();

        ctrlItem = 2;
        // Brake Item
        GUI.BeginGroup(new Rect(1, (ctrlItem * boxHeight) / ctrlResolution + 1, boxWidth / 2, (boxHeight / ctrlResolution) - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Brake: ");
        GUI.Label(new Rect(51, 1, 80, 20), (this.GetComponent(typeof(DriveStraddle)) as DriveStraddle).controls.brake.ToString(" #0.00"));
        GUI.EndGroup();

        ctrlItem = 3;
        // Steer Amount
        GUI.BeginGroup(new Rect(1, (ctrlItem * boxHeight) / ctrlResolution + 1, boxWidth / 2, (boxHeight / ctrlResolution) - 2));
        GUI.Label(new Rect(1, 1, 50, 20), "Steer: ");
        GUI.Label(new Rect(51, 1, 80, 20), (this.GetComponent(typeof(DriveStraddle)) as DriveStraddle).controls.steer.ToString(" #0.00"));
        GUI.EndGroup();

        // Any gasdirection of zero or below shows "Reverse"; the label sits on row 1 in the right
        // half of the box.
        if ((this.GetComponent(typeof(DriveStraddle)) as DriveStraddle).gasdirection > 0)
        {
            GUI.Label(new Rect(boxWidth / 2, ((boxHeight) / ctrlResolution + 1) / 1, 100, 20), "Forward");
        }
        else
        {
            GUI.Label(new Rect(boxWidth / 2, ((boxHeight ) / ctrlResolution + 1) / 1, 100, 20), "Reverse");
        }
        GUI.EndGroup();

        boxWidth = 300;
        GUI.BeginGroup(new Rect(230, (Screen.height * 0.85f) - 6, boxWidth, boxHeight));

        // Draw the background box
        GUI.Box(new Rect(0, 0, boxWidth, boxHeight), "Status");

        // Maps the implement's local y onto a scale where 0.8 gives 0 and 3.4 gives 1.0.
        implHeight = (((this.GetComponent(typeof(DriveStraddle)) as DriveStraddle).Implement.transform.localPosition.y - 0.8f) / 2.6f);
        GUI.BeginGroup(new Rect(boxWidth - 70, 20, 70, boxHeight));
        GUI.Label(new Rect(1, 1, 30, 25), Globals.g_ImplHeight.ToString("#0.0"));
        GUI.Label(new Rect(1, 20, 30, 25), implHeight.ToString("#0.0"));
        // The slider's value is 6 - implHeight in the range 1 to 6, and its return is not
        // assigned, so it only displays the height.
        GUI.VerticalSlider(new Rect((20) + 1, 1, 15, (boxHeight)), 6 - implHeight, 1.0f, 6.0f);
        GUI.EndGroup();

        GUI.EndGroup();

        boxWidth = 150;
        GUI.BeginGroup(new Rect(550, (Screen.height * 0.85f) - 6, boxWidth, boxHeight));
        GUI.Box(new Rect(0, 0, boxWidth, boxHeight), "View");
        GUI.BeginGroup(new Rect(10, 25, boxWidth, boxHeight - 25));

        mouseDown = false;
        // A RepeatButton returns true on every call while it is held, so pitch and yaw keep
        // stepping by 0.25 degrees.
        if (GUI.RepeatButton(new Rect(40, 0, 40, 40), "Up"))
        {
            pitch -= 0.25f;
            mouseDown = true;
        } 
        if (GUI.RepeatButton(new Rect(40, 40, 40, 40), "Cent"))
        {
            pitch = 0f;
            yaw = 0f;
            Cam_Main.transform.eulerAngles = new Vector3(0,0,0);
            mouseDown = true;
        }
        if (GUI.RepeatButton(new Rect(0, 40, 40, 40), "Left"))
        {
            yaw -= 0.25f;
            mouseDown = true;
        }
        if (GUI.RepeatButton(new Rect(40, 80, 40, 40), "Down"))
        {
            pitch += 0.25f;
            mouseDown = true;
        }
        if (GUI.RepeatButton(new Rect(80, 40, 40, 40), "Right"))
        {
            yaw += 0.25f;
            mouseDown = true;
        }
        // Unlike the RepeatButtons, these fire once per click and set yaw outright, leaving pitch
        // unchanged.
        if (GUI.Button(new Rect(80,80,40,40), "Back"))
        {
            yaw = 179.9f;
        }
        if (GUI.Button(new Rect(0,0, 40,40), "[FL]"))
        {
            yaw = -45;
        }
        if (GUI.Button(new Rect(80,0,40,40),"[FR]"))
        {
            yaw = 45;
        }             

        GUI.EndGroup();
        GUI.EndGroup();

        Quaternion newAngle;
        newAngle = Quaternion.Euler(pitch, yaw, 0);
        Cam_Main.transform.eulerAngles = new Vector3(0, 0, 0);
        Cam_Main.transform.Rotate(pitch, yaw, 0);
        // This assignment decides the final pose, so Cam_Main ends with the local rotation
        // Euler(pitch, yaw, 0).
        Cam_Main.transform.localRotation = newAngle;
    }

}
