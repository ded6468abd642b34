/*
 * Shifts the center of mass back 1.2 on z. Collision sounds are skipped during the first second
 * after level load.
 */
using System;
using UnityEngine;

[Serializable]
public class ContainerScript : MonoBehaviour
{
	
	public AudioClip aclip_Cont2Con;
	
	public void Start ()
	{
		rigidbody.centerOfMass = rigidbody.centerOfMass + new Vector3(0, 0, 1.2f*-1);
	}
	
	public void OnCollisionEnter (Collision collision)
	{
		if (Time.timeSinceLevelLoad < 1) {
    		return;
		}
		
		audio.PlayOneShot(aclip_Cont2Con);
	}
	
	public void OnCollisionExit ()
	{
	}
}
