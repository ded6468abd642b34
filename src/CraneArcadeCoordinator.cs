/*
 * Runs a timed arcade round around one player crane. Awake sets a 360 second limit. Start gives
 * the player control of the crane and starts two coroutines. StraddleManager spawns straddles
 * carrying random containers, which CreateStraddle adds to TrackedContainers. CalcScore scores
 * those containers against five ship drop points every second, and OnGUI hands the final score to
 * PauseMenu once the game is over.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CraneArcadeCoordinator : MonoBehaviour
{
	public Transform TheCrane;
	
	public float gametime;
	
	public bool gameOver;
	
	public int EndTime;
	
	public int warnings;
	
	public string thewarning;
	
	public int Score;
	
	public Transform[] Cameras;
	
	public Transform StraddleTemplate;
	
	public Transform[] ContainerTemplate;
	
	public GameObject StartBox;
	
	public UnityScript.Lang.Array DropLocations;
	
	public GameObject Ship;
	
	public UnityScript.Lang.Array TrackedContainers;
	
	public int numcontainers;
	
	public GUISkin customSkin;
	
	public int[] lanes;
	
	public IEnumerator CalcScore ()
	{
		DropLocations = new UnityScript.Lang.Array();
		
		Score = 0;
		
		float d = 5;
		
		// Polls each second until Ship1 exists, since drop points are computed from it once.
		while (Ship==null)
		{
			print ("No Ship Yet");
			Ship = GameObject.Find("Ship1");
			yield return new WaitForSeconds(1);
		}
		
		for (var i = 0 ; i<5; i+=1)
		{
			DropLocations.Add(Ship.transform.TransformPoint((Ship.GetComponent(typeof(FillContainer)) as FillContainer).ContainerPosition(5, i+5, 4)));
		}
		
		while (true)
		{
			// Reset each pass, so the score reflects where the containers sit now, not a running
			// total.
			Score = 0;
			
			foreach (Transform mycont in TrackedContainers)
			{
				foreach (Vector3 cloc in DropLocations)
				{
					
					d = Vector3.Distance(mycont.position, cloc);
					
					print (d);
					
					// A container within 1 unit adds 100*(1-d), truncated after adding. Starting
					// from 0, d = 0.25 gives 75 and d = 0.333 gives 66.
					if (d < 1) {
						Score = (int)(Score + 100*(1-d));
					}
				}
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	public void OnDrawGizmos ()
	{
	}
	
	public void Start ()
	{

		((GlobalInterface)TheCrane.GetComponent("GlobalInterface")).isControlled = true;
		((GlobalInterface)TheCrane.GetComponent("GlobalInterface")).isCameraActive = true;
		((GlobalInterface)TheCrane.GetComponent("GlobalInterface")).isSelected = true;
		((Globals)GetComponent("Globals")).addCrane(TheCrane);

		if (gametime >= EndTime)
			gameOver = true;
		
		StartCoroutine(StraddleManager());
		
		StartCoroutine(CalcScore());
	}
	
	public IEnumerator StraddleManager ()
	{
		lanes = new int[15];
		
		int i;
		// Random.value*4+1 truncated gives 1 to 4, or 5 only when Random.value returns exactly 1.
		for (i = 0; i < 15; i+=1)
			lanes[i] = (int)(UnityEngine.Random.value*4+1);
		
		
		i = 0;
		// The first check runs at once, later ones every 25 seconds. A busy start box delays the
		// next lane a full period, and spawning stops after 15.
		while (true)  {
			// Create new Straddles

			if  (((StartBox.GetComponent(typeof(VehicleCollision)) as VehicleCollision).collisionStatus==false)&&(i < lanes.Length)) {
				CreateStraddle(lanes[i], TheCrane);
				i+=1;
			}
			yield return new WaitForSeconds(25);
		
		}
		
	}
	
	public void Update ()
	{

		gametime += Time.deltaTime;
		
		if (gametime >= EndTime)
			gameOver = true;
		
	}
	
	public void Awake ()
	{
		Score = 0;
		thewarning = "";
		TrackedContainers = new UnityScript.Lang.Array();
		numcontainers = 0;
		gametime = 0;
		gameOver = false;
		EndTime = 360;
	}
	
	public IEnumerator ShowWarning (string warning, float duration)
	{
		// The counter returns to zero only after every overlapping warning expires. thewarning
		// keeps the latest text.
		warnings+=1;
		thewarning = warning;
		yield return new WaitForSeconds(duration);
		warnings-=1;
	}
	
	public void OnGUI ()
	{
		// Sepia is turned off on every GUI call and back on only while the pause menu is open.
		foreach (Transform c in Cameras)
		{
			((Behaviour)c.GetComponent("SepiaToneEffect")).enabled = false;
		}
		
		if (((PauseMenu)GetComponent("PauseMenu")).menuMode) {
			foreach (Transform c in Cameras)
			{
				((Behaviour)c.GetComponent("SepiaToneEffect")).enabled = true;
			}
		} else if (gameOver) {
			((PauseMenu)GetComponent("PauseMenu")).gameOver = true;
			((PauseMenu)GetComponent("PauseMenu")).finalScore = Score;
		} else {
			
			
			GUI.skin = customSkin;
			
			// Maps a 1024x768 layout onto the actual screen.
			var tempmatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(((Screen.width*1.0f)/1024.0f),((Screen.height*1.0f)/768.0f), 1));
			GUI.matrix = tempmatrix;
			
			GUI.Label(new Rect(1024-100, 0, 100, 50), "$"+Score);
			// With "#.0", 359.46 shows as 359.5 and 0.46 as .5.
			GUI.Label(new Rect(10, 0, 500, 50), "Time Left: "+(EndTime - gametime).ToString("#.0"));
		}
	}
	
	public void CreateStraddle (int row, Transform Crane)
	{
		Transform NewStraddle;
		Transform NewContainer;
		
		Quaternion Q = new Quaternion();
		Q = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		// The container spawns 20 units further along -x with the same rotation before being
		// attached.
		NewStraddle = (Transform)Instantiate(StraddleTemplate, new Vector3(150, 32, 390), Q);
		
		((StraddleAI)NewStraddle.GetComponent(typeof(StraddleAI))).theCrane = Crane;
		((StraddleAI)NewStraddle.GetComponent(typeof(StraddleAI))).lane = row;
		((StraddleAI)NewStraddle.GetComponent(typeof(StraddleAI))).HighState = HighLevelStates.CraneDrop;
		((StraddleAI)NewStraddle.GetComponent(typeof(StraddleAI))).OpState = StraddleOpStates.MoveToCrane;
		((StraddleAI)NewStraddle.GetComponent(typeof(StraddleAI))).SetGlobals((Globals)GetComponent(typeof(Globals)));

		// Integer Random.Range excludes the upper bound, so each template is equally likely.
		NewContainer = (Transform)Instantiate(ContainerTemplate[UnityEngine.Random.Range(0, ContainerTemplate.Length)], new Vector3(130, 32, 390), Q);
		
		NewContainer.gameObject.AddComponent(typeof(TrackedContainer));
		
		((DriveStraddle)NewStraddle.GetComponent(typeof(DriveStraddle))).AttachContainer(NewContainer);
		
		TrackedContainers.Add(NewContainer);
		numcontainers +=1;
	}
}
