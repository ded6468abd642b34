/*
 * Draws two on-screen labels from the assigned straddle carrier's DriveStraddle component on every
 * GUI pass. One shows Forward when gasdirection is 1 and Reverse otherwise; the other shows
 * whether it is picking up or dropping containers.
 */
using UnityEngine;

[System.Serializable]
public class GUIScript : MonoBehaviour
{
	public GameObject StraddleCarrier;
	
	void Update ()
	{
	}

	void OnGUI ()
	{
		Rect labelrect = new Rect(10,10,100,20);
		Rect labelrect2 = new Rect(10,30,200,20);
		
		if(((DriveStraddle)StraddleCarrier.GetComponent( typeof(DriveStraddle))).gasdirection == 1)
			GUI.Label(labelrect, "Forward");
		else
			GUI.Label(labelrect, "Reverse");
		
		if(((DriveStraddle)StraddleCarrier.GetComponent( typeof(DriveStraddle))).PickupMode)
			GUI.Label(labelrect2, "Picking Up Containers");
		else
			GUI.Label(labelrect2, "Dropping Containers");
	}
}
