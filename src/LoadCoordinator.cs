/*
 * Waits for the SimInit component on this object to report it has finished, then collects every
 * vehicle whose GlobalInterface type is Straddle. Each one gets a random block and row and is
 * switched into yard pickup. All calls to other components go through late-bound RuntimeServices
 * lookups by member name, so those names must match members on the target components. The
 * coroutine then idles forever.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

public class LoadCoordinator: MonoBehaviour 
{
		public Array yardtocranestraddles;
		public Array trucktoyardstraddles;
		
		public void Update()
		{
				
                		
			
		}	
		
		
		public void Start () 
		{
			StartCoroutine(StraddleManager());	
		}
		
		public void Awake () {
		    yardtocranestraddles = new Array();
		    trucktoyardstraddles = new Array();
		        
		}
		public IEnumerator StraddleManager () 
		{
		    // wait until simulation start
		    while (!RuntimeServices.ToBool(RuntimeServices.GetProperty(GetComponent(typeof(SimInit)), "initfinished")))
		    {
		        yield return new WaitForSeconds(1);
		    }
		    
		    // find all the straddles
		    Array vehicles = (Array) RuntimeServices.Coerce(UnityRuntimeServices.Invoke(this.GetComponent(typeof(Globals)), "getVehicles", new object[0], typeof(MonoBehaviour)), typeof(Array));
		    
		    foreach(object vehicle in vehicles)
		    {
		        // Only vehicles whose VehicleType compares equal to the string Straddle are kept;
		        // all others are skipped.
		        if(RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.Invoke(vehicle, "GetComponent", new object[] { typeof(GlobalInterface) }), "VehicleType"), "Straddle"))
		        {
		            this.AddStraddle((Transform) RuntimeServices.Coerce(RuntimeServices.GetProperty(vehicle, "transform"), typeof(Transform)));
		        }
            }
            
            // set the straddles to pickup at the yard
            foreach(object straddle in yardtocranestraddles)
            {
                // Every collected straddle gets the same starting states: YardPickup, operation
                // state Transition, and Loading set to true.
                RuntimeServices.SetProperty(RuntimeServices.Invoke(straddle, "GetComponent", new object[] { typeof(StraddleAI) }), "HighState", HighLevelStates.YardPickup);
                RuntimeServices.SetProperty(RuntimeServices.Invoke(straddle, "GetComponent", new object[] { typeof(StraddleAI) }), "OpState", StraddleOpStates.Transition);
                RuntimeServices.SetProperty(RuntimeServices.Invoke(straddle, "GetComponent", new object[] { typeof(StraddleAI) }), "Loading", true);
            }
            
            print("Found " + (yardtocranestraddles.length + trucktoyardstraddles.length) + " Straddles");
		    
		    
		    // Endless loop keeps the coroutine alive, waking once a second and doing nothing else.
		    while (true)
		    {

                yield return new WaitForSeconds(1);
            }
		}	
		
		public void AddStraddle(Transform straddle)
		{
		    yardtocranestraddles.Add(straddle);
		    GiveAssignment(straddle);
		}
		
		/// <summary>
		/// Random.value lies between 0 and 1 inclusive, so block falls between 1 and 4 and row
		/// between 4 and 18, as floats; for example, 0.5 gives block 2.5 and row 11.
		/// </summary>
		public void GiveAssignment(Transform straddle)
		{
		    // randomize the assignment
		    RuntimeServices.SetProperty(straddle.GetComponent(typeof(StraddleAI)), "block", UnityEngine.Random.value*3+1);
		    RuntimeServices.SetProperty(straddle.GetComponent(typeof(StraddleAI)), "row", UnityEngine.Random.value*14+4);
		}
		
}
