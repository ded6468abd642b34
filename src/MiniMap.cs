using UnityEngine;
using System.Collections;

public class MiniMap: MonoBehaviour 
{
		public Camera MiniMapCam;
		
		public void Start () 
		{
			StartCoroutine(RenderTimer());
		}
		/// <summary>
		/// Renders the minimap camera once per frame while running; Start starts it.
		/// </summary>
		public IEnumerator RenderTimer () 
		{
		    while (true)
		    {
		        MiniMapCam.Render();
		        yield return null;
		    }
            
		}	
		
		public void Update()
		{
				
		}	
		
}
