/*
 * Shows each texture in tlist on this object's material for two seconds, in order, then loads
 * level 1 from Update once the sequence has finished.
 */
using UnityEngine;
using System.Collections;

public class Intro: MonoBehaviour 
{
		public Texture2D[] tlist;
		public bool isdone;
		
		public void Update()
		{
			if(isdone)
				Application.LoadLevel(1);			
		}	
		
		
		public void Start () 
		{
			StartCoroutine(ScrollTextures());	
		}
		
		public void Awake () {

			isdone = false;
		}
		public IEnumerator ScrollTextures () 
		{
			foreach (Texture2D tex in tlist)
			{
				renderer.material.mainTexture = tex;
				yield return new WaitForSeconds(2);
			}
			
			isdone = true;
			
			yield return null; 
		}	
		
}
