using System;
using UnityEngine;

[Serializable]
public class FillContainer : MonoBehaviour {
	public Transform contPreFab1;
	public Transform contPreFab2;
	public Transform contPreFab3;
	public Transform contPreFab4;
	public Transform contPreFab5;
	public GameObject go;
	
	public int numContainers;
	
	public FillContainer () {
		}
		
		public Vector3 ContainerPosition(int r, int c, int l) {
			
			Vector3 vc = new Vector3();
			vc.x = 0;
			vc.y = 0;
			vc.z = 0;
			
			//check bounds
			if (r<1 || r>6) return(vc);
			// Row 1 allows 12 columns and rows 3 to 6 allow 13. Row 2 has no column cap here.
			// Out-of-range input returns the zero vector, not an error.
			if (c<1 || (c>12 && r==1) || (c >13 && r>2 ) ) return(vc);
			if (l<1 || l>6) return (vc);
			
			// From close to far, Cols are further appart, 20 - 22 - 26
			// if (r==1)  xdim is 10 else is 13
			// if (r==1) ydim is 8  else is 6
			// we only have columns 0/ 2.6m per + 0.464/1.075
			if (r==1 || r == 2) if (l>3) return(vc);
	
			// Rows step 13 units toward the origin. Example: row 3 gives z = 46.3 - 26 = 20.3.
			vc.z = 46.3f - ((r-1)*13);
			if (r==1) vc.x=-14.6f+((c-1)*2.6f);
			else {
				vc.x=  -15.57f+((c-1)*2.6f) ;
				vc.x=  -16.25f+((c-1)*2.6f) ;
				}
			
			// Levels stack 2.6 apart. Example: level 2 in row 3 gives y = 1.9 + 2.6 = 4.5.
			if (r==1 || r==2) vc.y=9.5f + ((l-1)*2.6f);
			else vc.y=1.9f + ((l-1)*2.6f);
			
			return(vc);
		}

	public void Fill () {
		int x=0;
		int curcont=0;
		int cols;
		int l, r, c;
		int rand, rot;
		
		Vector3 targvec, srcvec;
		
		curcont=0;
		
		for (x=1;x<7;x++){
			
			// Sets up the base rows based on number of containers per row
			if (x==1) cols=12; else if (x==2) cols=13; else if (x==3) cols=13; else if (x==4) cols=13; else if (x==5) cols=13;	else cols=13;
			// base stack and container fill
			for (c=1; c<(cols+1); c++) {
				// Stack height is a random 0 to 5, so a column can be left empty.
				r=(int) (UnityEngine.Random.value*6);
				if (numContainers>500 && r<3) r=5;
				// Rows 1 and 2 are capped at 3 levels to match ContainerPosition's limit.
				if (x<3 && r>3) r=3;
				for (l=1; l<(r+1); l++) {
				
					//transform the container position from head space to world space
					srcvec = ContainerPosition(x,c,l);
			        targvec = transform.TransformPoint(srcvec);                
				
					//pick a random diminsion and put it in place
					
					rot = (int) (UnityEngine.Random.value*5);
					if (rot==1) (Instantiate( contPreFab1, targvec, transform.rotation ) as Transform).parent=go.transform;
					else if (rot==2) (Instantiate( contPreFab2, targvec, transform.rotation ) as Transform).parent=go.transform;
					else if (rot==3) (Instantiate( contPreFab3, targvec, transform.rotation ) as Transform).parent=go.transform;
					else if (rot==4) (Instantiate( contPreFab4, targvec, transform.rotation ) as Transform).parent=go.transform;
					else (Instantiate( contPreFab5, targvec, transform.rotation ) as Transform).parent=go.transform;
					
		 		    curcont=curcont+1;
					// Forcing every loop index to its end exits all three loops once numContainers
					// is placed. numContainers of 0 still places one container first.
					if (curcont>=numContainers) {
						l=r;
						c=cols;
						x=6;
						} //if (curcont>=numContainers)

				} //for y==1 containers
				
			} //for cols==1
			
		} //for rows==1
	// The component is added by name with a string, so it fails at runtime if no CombineChildren
	// type exists.
	var t=go.AddComponent("CombineChildren");
		
	}

	// Use this for initialization
	public void Start () {
	
	}
	
	public void Main () {
	}
}
