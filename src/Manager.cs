/*
 * Runs an endless loop that draws exponentially distributed gaps with a mean of
 * RoadTruckInterarrival seconds and waits out each gap in turn. AddRoadTruck keeps a list of the
 * trucks passed to it.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

public class Manager: MonoBehaviour 
{
		public Transform[] RoadTruckTemplate;
		public Transform[] SecurityTruckTemplate;
		public float RoadTruckInterarrival;
		public int MaxRoadTrucks;
		public Array RoadTrucks;
		public float Interarrival;
		
		public void Update()
		{
				
                		
			
		}	
		
		
		public void Start () 
		{
		    this.GetComponent(typeof(Globals));
		    
		    StartCoroutine(RoadTruckManager());	
		}
		
		public void Awake () {
		    RoadTrucks = new Array();
		        
		}
		public IEnumerator RoadTruckManager () 
		{
		    while (true)
		    {
		        Interarrival = GetExponential(1/RoadTruckInterarrival);
		        print("Interarrival: " + Interarrival);
                yield return new WaitForSeconds(Interarrival);
            }
		}	
		
		public void AddRoadTruck(Transform newTruck)
		{
		    RoadTrucks.Add(newTruck);
		}
		
		/// <summary>
		/// Uses inverse-transform sampling. Random.value can return 1, which is mapped to 0 so the
		/// log never receives 0. For example, num 0.5 with lambda 0.1 gives ln 2 / 0.1 ≈ 6.93.
		/// </summary>
		public float GetExponential(float lambda)
		{
		    float output, num;
		    num = UnityEngine.Random.value;
		    if (num == 1)
		    {
		        num = 0;
		    }
		    output = (-1 * Mathf.Log(1 - num)) / lambda;
		    return output;
		}
		
}
