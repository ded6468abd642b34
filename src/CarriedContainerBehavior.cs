/*
 * Logs every contact point of each collision and draws its normal as a debug ray. BadCollision is
 * reset to false on start and on collision exit.
 */
using System;
using UnityEngine;

[Serializable]
public class CarriedContainerBehavior : MonoBehaviour
{
	public bool BadCollision;
	
	public void Update ()
	{
	}
	
	public void Start ()
	{
		BadCollision = false;
	}
	
	public void OnCollisionEnter (Collision collision)
	{
		print("BadCollision with"+collision.transform.name);
		var points = collision.contacts;
		for (var i = 0; i < points.Length; i+=1)
		{
		    print(points[i].thisCollider.name+" hit "+points[i].otherCollider.name);
	        Debug.DrawRay(points[i].point, points[i].normal, Color.white);
		}
	}
	
	public void OnCollisionExit ()
	{
		BadCollision = false; 
	}
}
