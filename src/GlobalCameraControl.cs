/*
 * Switches the view between a free global camera and a list of drivable objects. Releasing the
 * ToggleDriveable button moves CurrentDrivable to the next entry of Drivables. It clears
 * isCameraActive and isControlled on the GlobalInterface of the entry left behind and sets them on
 * the new one; -1 stands for the global camera. Releasing the left mouse button runs FindSelected,
 * which records a recently clicked drivable in SelectedDrivable. OnGUI then shows that drivable's
 * text and a button that hands control to it through ChangeDrivable. The flags are set by property
 * name at runtime, so they must match GlobalInterface's field names.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GlobalCameraControl : MonoBehaviour
{
	/// <summary>
	/// The scans in Update, ChangeDrivable and FindSelected stop at the first null entry, which
	/// acts as the end marker of the list.
	/// </summary>
	public Transform[] Drivables;

	/// <summary>
	/// -1 while the global camera is in use; otherwise an index into Drivables.
	/// </summary>
	public int CurrentDrivable;

	public GameObject GlobalCamera;

	/// <summary>
	/// -1 when nothing is picked. FindSelected writes it; OnGUI and ChangeDrivable read it.
	/// </summary>
	public int SelectedDrivable;

	public bool menuMode;

	public GlobalCameraControl()
	{
	}

	public virtual void Start()
	{
		SelectedDrivable = -1;
		GlobalCamera.active = true;
		menuMode = false;
	}

	public virtual void Update()
	{
		bool flag = true;
		GlobalCameraControl globalCameraControl = this;
		bool flag2 = default(bool);
		flag2 = Input.GetButtonUp("ToggleDriveable");
		if (flag2 == flag)
		{
			MonoBehaviour.print("Change Camera View");
			// Leaving free view only turns the global camera off; leaving a drivable clears both
			// of its flags.
			if (CurrentDrivable == -1)
			{
				GlobalCamera.active = false;
			}
			else
			{
				Transform[] drivables = Drivables;
				RuntimeServices.SetProperty(drivables[RuntimeServices.NormalizeArrayIndex(drivables, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isCameraActive", false);
				Transform[] drivables2 = Drivables;
				RuntimeServices.SetProperty(drivables2[RuntimeServices.NormalizeArrayIndex(drivables2, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isControlled", false);
			}
			// Steps to the next entry; from -1 this lands on index 0. Reaching a null entry
			// returns to free view. Example: with entries A, B and then null, successive presses
			// give 0, 1, then -1.
			CurrentDrivable = checked(CurrentDrivable + 1);
			Transform[] drivables3 = Drivables;
			if (drivables3[RuntimeServices.NormalizeArrayIndex(drivables3, CurrentDrivable)] != null)
			{
				Transform[] drivables4 = Drivables;
				RuntimeServices.SetProperty(drivables4[RuntimeServices.NormalizeArrayIndex(drivables4, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isCameraActive", true);
				Transform[] drivables5 = Drivables;
				RuntimeServices.SetProperty(drivables5[RuntimeServices.NormalizeArrayIndex(drivables5, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isControlled", true);
			}
			else
			{
				CurrentDrivable = -1;
				GlobalCamera.active = true;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			// FindSelected depends on the SelectedTime that GlobalInterface.OnMouseUp stamps on a
			// clicked object.
			globalCameraControl.FindSelected();
		}
	}

	public virtual void OnGUI()
	{
		GlobalCameraControl globalCameraControl = this;
		// The info panel appears only when a drivable is picked and is not the one already being
		// driven; otherwise only the Free View button is drawn.
		if (!(SelectedDrivable < 0) && SelectedDrivable != CurrentDrivable)
		{
			Rect rect = new Rect(10f, 10f, 300f, 200f);
			Transform[] drivables = Drivables;
			GUI.Box(rect, drivables[RuntimeServices.NormalizeArrayIndex(drivables, SelectedDrivable)].name);
			object[] obj = new object[2];
			obj[0] = new Rect(20f, 40f, 260f, 50f);
			object[] obj2 = obj;
			int selectedDrivable = SelectedDrivable;
			Transform[] drivables2 = Drivables;
			obj2[1] = RuntimeServices.GetProperty(drivables2[RuntimeServices.NormalizeArrayIndex(drivables2, selectedDrivable)].GetComponent(typeof(GlobalInterface)), "ObjectText");
			// ObjectText arrives as object, so GUI.Label is called by name at runtime with the
			// rectangle and that text.
			UnityRuntimeServices.Invoke(typeof(GUI), "Label", obj, typeof(MonoBehaviour));
			if (GUI.Button(new Rect(20f, 100f, 260f, 20f), "Drive Me!"))
			{
				globalCameraControl.ChangeDrivable();
			}
		}
		else
		{
			if (GUI.Button(new Rect(10f, 10f, 60f, 20f), "Free View"))
			{
				// SelectedDrivable is reset before the call so that ChangeDrivable moves to -1.
				SelectedDrivable = -1;
				globalCameraControl.ChangeDrivable();
			}
		}
		int num = 10;
		if (Screen.fullScreen)
		{
			Resolution[] resolutions = Screen.resolutions;
			if (GUI.Button(new Rect((float)checked(Screen.width - 100), (float)num, 90f, 20f), "Best Res"))
			{
				checked
				{
					// Uses the second-to-last entry of Screen.resolutions; the button is drawn
					// only in full screen.
					Screen.SetResolution(resolutions[RuntimeServices.NormalizeArrayIndex(resolutions, resolutions.Length - 2)].width, resolutions[RuntimeServices.NormalizeArrayIndex(resolutions, resolutions.Length - 2)].height, true);
				}
			}
		}
	}

	/// <summary>
	/// Does the same hand-over as the toggle in Update, but jumps to SelectedDrivable instead of to
	/// the next index.
	/// </summary>
	public virtual void ChangeDrivable()
	{
		if (CurrentDrivable == -1)
		{
			GlobalCamera.active = false;
		}
		else
		{
			Transform[] drivables = Drivables;
			RuntimeServices.SetProperty(drivables[RuntimeServices.NormalizeArrayIndex(drivables, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isCameraActive", false);
			Transform[] drivables2 = Drivables;
			RuntimeServices.SetProperty(drivables2[RuntimeServices.NormalizeArrayIndex(drivables2, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isControlled", false);
		}
		CurrentDrivable = SelectedDrivable;
		Transform[] drivables3 = Drivables;
		// NormalizeArrayIndex turns a negative index into one counted from the end, so a
		// CurrentDrivable of -1 tests the last entry. When that entry is null, the else branch
		// restores free view.
		if (drivables3[RuntimeServices.NormalizeArrayIndex(drivables3, CurrentDrivable)] != null)
		{
			Transform[] drivables4 = Drivables;
			RuntimeServices.SetProperty(drivables4[RuntimeServices.NormalizeArrayIndex(drivables4, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isCameraActive", true);
			Transform[] drivables5 = Drivables;
			RuntimeServices.SetProperty(drivables5[RuntimeServices.NormalizeArrayIndex(drivables5, CurrentDrivable)].GetComponent(typeof(GlobalInterface)), "isControlled", true);
		}
		else
		{
			CurrentDrivable = -1;
			GlobalCamera.active = true;
		}
	}

	/// <summary>
	/// Picks every drivable with SelectedTime + 2 * deltaTime &gt; now. Example: clicked at 10.00
	/// with a deltaTime of 0.02, a scan at 10.03 picks it (10.04 &gt; 10.03), while a scan at 10.05
	/// does not. Each match gets isSelected set and the last match becomes SelectedDrivable. With
	/// no match, SelectedDrivable keeps its old value.
	/// </summary>
	public virtual void FindSelected()
	{
		double num = default(double);
		int num2 = default(int);
		num = Time.realtimeSinceStartup;
		MonoBehaviour.print("Finding Selected");
		num2 = 0;
		while (Drivables[RuntimeServices.NormalizeArrayIndex(Drivables, num2)] != null)
		{
			Transform[] drivables = Drivables;
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(drivables[RuntimeServices.NormalizeArrayIndex(drivables, num2)].GetComponent(typeof(GlobalInterface)), "SelectedTime"), Time.deltaTime * 2f), num)))
			{
				SelectedDrivable = num2;
				Transform[] drivables2 = Drivables;
				RuntimeServices.SetProperty(drivables2[RuntimeServices.NormalizeArrayIndex(drivables2, num2)].GetComponent(typeof(GlobalInterface)), "isSelected", true);
			}
			num2 = checked(num2 + 1);
		}
	}

	public virtual void Main()
	{
	}
}
