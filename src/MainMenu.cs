/*
 * Draws two 200-pixel icon buttons; the first loads level 2 and the second loads level 3.
 */
using UnityEngine;

public class MainMenu: MonoBehaviour 
{
		public Texture RSIcon;
		public Texture CraneIcon;
		
		public void Update()
		{
				
                		
			
		}	
		
		public void OnGUI()
		{
				if(GUI.Button(new Rect(200, 200, 200, 200), RSIcon))
				{
				    Application.LoadLevel(2);
				}
				if(GUI.Button(new Rect(500, 200, 200, 200), CraneIcon))
				{
				    Application.LoadLevel(3);
				}
		}	
		
}
