/*
 * Lets a straddle's "Implement" trigger carry the parent container. While the straddle is in
 * PickupMode, contact marks the container picked up and makes its rigidbody kinematic. Update then
 * pins it 3 units below the carrier.
 */
using System;
using UnityEngine;

[Serializable]
public class Container2Script : MonoBehaviour
{
	public bool pickedup = false;
	
	public Transform Carrier;
	
	public GameObject CarrierParent;
	
	public void Start ()
	{
		pickedup = false;
	}
	
	public void Update ()
	{
		// Leaving PickupMode drops the container by restoring physics.
		if (pickedup) {
			if (((DriveStraddle)Carrier.parent.GetComponent(typeof(DriveStraddle))).PickupMode==false) {
				print ("Dropping");
				pickedup = false;
				((Rigidbody)transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = false;
			}
			else {
				transform.parent.transform.position = Carrier.position + new Vector3(0, -3, 0);
				transform.parent.transform.rotation = Carrier.rotation;
			}
		}
	}
	

	public void OnTriggerEnter ( Collider col )
	{
		if ((!pickedup) && (col.transform.name=="Implement")) {
		    print("Implement Collided");
			
			if (((DriveStraddle)col.transform.parent.GetComponent(typeof(DriveStraddle))).PickupMode) {
				print ("Being Picked Up");
				pickedup = true;
				
				Carrier = col.transform;
				
                ((Rigidbody)transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = true;
			}
		
		}
	}
	
	public void OnTriggerStay ( Collider col ) 
	{
		// Repeats the enter check, so a container already inside the trigger is taken once
		// PickupMode turns on.
		if ((!pickedup) && (col.transform.name=="Implement")) {
		    print("Implement Collided");
			
			if (((DriveStraddle)col.transform.parent.GetComponent(typeof(DriveStraddle))).PickupMode) {
				print ("Being Picked Up");
				pickedup = true;
				
				Carrier = col.transform;
				
                ((Rigidbody)transform.parent.GetComponent(typeof(Rigidbody))).isKinematic = true;
			}
		
		}	
	}
	
	public void OnTriggerExit ( Collider col ) 
	{
	}
}
