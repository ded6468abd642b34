/*
 * Draws a heads-up dashboard and a camera-aim panel with Unity's immediate-mode GUI. Update copies
 * the isCameraActive and isControlled properties from the GlobalInterface component on the same
 * object, looked up by name at runtime. OnGUI draws nothing unless the camera flag is set.
 * Otherwise it shows the shared Globals throttle, brake, steer, direction and implement height,
 * and turns button presses into pitch and yaw applied to Cam_Main.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class FP_GuiCode : MonoBehaviour {
	public float pitch;	
	public float yaw	;
	public bool isCameraActive;
	public bool isControlled;
	public GameObject Cam_Main;
	
	// Use this for initialization
	public void Start () {
		pitch=0.0f;
		yaw = 0.0f;
		isCameraActive=false;
		isControlled=false;
	}
	
	// Update is called once per frame
	public void Update () {
	
		// The property is looked up by name, so GlobalInterface must be on this object and expose
		// a boolean with this exact name.
		isCameraActive=RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isCameraActive"));

		isControlled=RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GetComponent(typeof(GlobalInterface)), "isControlled"));

	}
	
	public void OnGUI() {
		
		if (isCameraActive==false) {return;}
		
		var myString = "Hello";
		int w=0;
		int h = 0;
		int rw =0;
		int rh=0;
		string txt=string.Empty;
		bool buttonPressed;
		
		float impAngle=0;
				
		//Throttle Display		
		w=200;
		h=(int)(Screen.height*.15f-4);
		GUI.BeginGroup(new Rect(Screen.width*.01f+2, Screen.height*.85f-6, w, h));

		// Make a background box
		GUI.Box(new Rect(0,0, w, h), "Controls");
		
		rh=5;
		rw=1;
		// The box is split into fifths of its height and rw picks the row. With h=100, the
		// Throttle row starts at y=21 and is 18 high.
		GUI.BeginGroup(new Rect(1, ((rw*h)/rh)+1, w/2, (h/rh)-2));
		GUI.Label(new Rect(1,1,50,20), "Throttle: ");
		GUI.Label(new Rect(51,1,80,20), Globals.g_Throttle.ToString(" #0.00"));
		GUI.EndGroup();
		
		rw=2;
		GUI.BeginGroup(new Rect(1, ((rw*h)/rh)+1, w/2, (h/rh)-2));
		GUI.Label(new Rect(1,1,50,20), "Brake: ");
		GUI.Label(new Rect(51,1,80,20), Globals.g_Brake.ToString(" #0.00"));
		GUI.EndGroup();
		
		rw=3;
		GUI.BeginGroup(new Rect(1, ((rw*h)/rh)+1, w/2, (h/rh)-2));
		GUI.Label(new Rect(1,1,50,20), "Steer: ");
		GUI.Label(new Rect(51,1,80,20), Globals.g_Steer.ToString(" #0.00"));
		GUI.EndGroup();

		// Zero counts as Reverse.
		if (Globals.g_Direction>0) {
			GUI.Label(new Rect(w/2,((h/rh)+1),100,20), "Forward");
		} else {
			GUI.Label(new Rect(w/2,((h/rh)+1),100,20), "Reverse");
		}
		
		GUI.EndGroup();
		
		// Implement height
		w=300;
		GUI.BeginGroup(new Rect(230, Screen.height*.85f-6, w, h));
		// Make a background box
		GUI.Box(new Rect(0,0, w, h), "Status");
	
		// A height of 12 gives 5.0, and the slider, spanning 1 to 6, shows 6-5=1. Its return value
		// is ignored, so it only displays.
		impAngle = Globals.g_ImplHeight /2.4f;
		
		GUI.BeginGroup(new Rect(w-70, 20, 70, h));
		GUI.Label(new Rect(1,1,30,25), Globals.g_ImplHeight.ToString("#0.0"));
		GUI.Label(new Rect(1,20,30,25), impAngle.ToString("#0.0"));
		GUI.VerticalSlider(new Rect(21,1,15,h), 6-impAngle, 1, 6); 
		GUI.EndGroup();
		
		GUI.EndGroup();

		
		//Camera View Options
		w=150;
		GUI.BeginGroup(new Rect(550, Screen.height*.85f-6, w, h));
		// Make a background box
		GUI.Box(new Rect(0,0, w, h), "View");
		
		GUI.BeginGroup(new Rect(10, 25, w, (h-25)));

		buttonPressed=false;
		// RepeatButton is true on each OnGUI pass while held, so pitch moves 0.25 degrees per
		// pass, not per click.
		if(GUI.RepeatButton (new Rect (40,0,40,40), "Up")){
			pitch -= 0.25f;
			buttonPressed=true;
		}
		if(GUI.RepeatButton (new Rect (40,40,40,40), "Cent")){
			pitch = 0f;
			yaw = 0f;
			Cam_Main.transform.eulerAngles = new Vector3 (0, 0, 0);
			buttonPressed=true;
		}
		if(GUI.RepeatButton (new Rect (0,40,40,40), "Left")){
			yaw -= 0.25f;
			buttonPressed=true;
		}
		if(GUI.RepeatButton (new Rect (40,80,40,40), "Down")){
			pitch += 0.25f;
			buttonPressed=true;
		}
		if(GUI.RepeatButton (new Rect (80,40,40,40), "Right")){
			yaw += 0.25f;
			buttonPressed=true;
		}

		// These one-shot buttons set yaw outright and leave pitch unchanged.
		if (GUI.Button (new Rect(80,80,40,40), "Back")) {
			yaw=179.9f;
		}

		if (GUI.Button (new Rect(0,0,40,40), "[FL]")) {
			yaw=-45;
		}
		if (GUI.Button (new Rect(80,0,40,40), "[FR]")) {
			yaw=45;
		}
		
		GUI.EndGroup();
		GUI.EndGroup();
		
		// The final localRotation assignment overrides the reset and Rotate before it, so Cam_Main
		// ends each pass at Euler(pitch, yaw, 0).
		Quaternion rod=Quaternion.Euler(pitch, yaw, 0);
		Cam_Main.transform.eulerAngles = new Vector3 (0, 0, 0);
		Cam_Main.transform.Rotate(pitch,yaw,0);
		Cam_Main.transform.localRotation=rod;

	}
	
	public void Main () {
	}
	
}
