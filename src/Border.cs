/*
 * Draws one texture across 25% of the screen width, near the lower-left corner.
 */
using System;
using UnityEngine;

[Serializable]
public class Border : MonoBehaviour
{
	public Texture2D tex;
	
	public int ulc;
	
	public int llc;
	
	public int urc;
	
	public int lrc;
	
	public void Update ()
	{
	}
	
	public void OnGUI ()
	{
		GUI.DrawTexture(new Rect(Screen.width*0.01f, Screen.height-Screen.height*0.2f, Screen.width*0.25f, Screen.height*0.1f), tex);
	}
}
