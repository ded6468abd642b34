/*
 * Builds a smooth path from up to ten waypoints and samples it into evenly timed points. Callers
 * add points with AddPoint after Start or Reset, then call Begin, which clones transformtemplate
 * at each waypoint, loads the clones into a temporary SplineInterpolator through
 * SetupSplineInterpolator, samples forty Hermite positions over Duration into InterpWayPoints, and
 * destroys the interpolator and clones. GetWaypoint then reads those samples. GetWPList samples a
 * caller-supplied route the same way but returns the points instead of storing them.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class CustomSplineController : MonoBehaviour
{
	public Vector3[] WayPoints;
	public Vector3[] InterpWayPoints;
	public int numpoints;
	public int numinterppoints;
	private SplineInterpolator mSplineInterp = null;
	private Array mTransforms = null;
	public Transform transformtemplate;
	public float Duration = 10.0f;
	public eOrientationMode OrientationMode = eOrientationMode.NODE;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public bool AutoStart = true;
	public bool AutoClose = false;
	public bool HideOnExecute = true;

	public void Update ()
	{
	}

	public void Start ()
	{
		WayPoints = new Vector3[10];
		InterpWayPoints = new Vector3[100];
		numpoints = 0;
		numinterppoints = 0;
	}

	public void AddPoint (Vector3 np)
	{
		// Points past the tenth are dropped silently.
		if (numpoints < 10) {
			WayPoints [numpoints] = np;
			numpoints++;
		}
	}

	public void Reset ()
	{
		WayPoints = new Vector3[10];
		InterpWayPoints = new Vector3[100];
		numpoints = 0;
		numinterppoints = 0;
	}

	public void Begin ()
	{
		// The interpolator and the node clones exist only while sampling and are destroyed at the
		// end, also when no waypoint was added.
		mSplineInterp = gameObject.AddComponent (typeof(SplineInterpolator)) as SplineInterpolator;

		mTransforms = GetTransforms ();

		if (mTransforms.length > 0) {

			SetupSplineInterpolator (mSplineInterp, mTransforms);
			
			mSplineInterp.StartInterpolation (null, false, WrapMode);

			// With Duration 10, samples fall at t = 0.25, 0.5, … 10, so the first stored point is
			// one step past the start.
			for (int f = 1; f <= 40; f++) {
				float t = f * Duration / 40;
				InterpWayPoints [f - 1] = mSplineInterp.GetHermiteAtTime (t);
				numinterppoints = f;
			}
		}
		DestroyImmediate (mSplineInterp);
		foreach (Transform node in mTransforms)
			Destroy (node.gameObject);
	}

	public Array GetWPList (Array Route, int numPoints)
	{
		Array list = new Array ();

		mSplineInterp = gameObject.AddComponent (typeof(SplineInterpolator)) as SplineInterpolator;

		if (Route.length > 0) {

			SetupSplineInterpolator (mSplineInterp, Route);
			mSplineInterp.StartInterpolation (null, false, WrapMode);

			for (int f = 1; f <= numPoints; f++) {
				float t = f * Duration / numPoints;
				list.Add (mSplineInterp.GetHermiteAtTime (t));
			}
		}
		DestroyImmediate (mSplineInterp);
		return list;
	}

	public Vector3 GetWaypoint (int num)
	{
		// Indices beyond the sampled count return the last sample.
		if (num < numinterppoints)
			return InterpWayPoints [num];
		else
			return InterpWayPoints [numinterppoints - 1];
	}

	public Array GetTransforms ()
	{
		Array trans = new Array ();
		
		for (int i = 0; i < numpoints; i++) {
			trans.Add (Instantiate (transformtemplate, WayPoints [i], Quaternion.identity));
		}
		
		return trans;
	}

	public void SetupSplineInterpolator (SplineInterpolator interp, Array trans)
	{
		float t = 0;
		interp.Reset ();
		// Node times are spread evenly. With Duration 10 and five nodes, an open path puts them at
		// 0, 2.5, 5, 7.5 and 10. A closed path uses one more span, putting them at 0, 2, 4, 6 and
		// 8, and closes at 10.
		if (AutoClose)
			// optimal speed based on 1 node spacing per duration
			t = Duration / (trans.length);
		else
			// optimal speed based on 1 node spacing per duration
			t = Duration / (trans.length - 1);

		int i = 0;
		for (; i < trans.length; i++) {
			if (OrientationMode == eOrientationMode.NODE) {
				interp.AddPoint (((Transform)trans [i]).position, ((Transform)trans [i]).rotation, t * i, new Vector2 (0, 1));
			} else if (OrientationMode == eOrientationMode.TANGENT) {
				Quaternion rot;
				// In tangent mode, each node faces the next one. The last node faces the first on
				// a closed path, or else keeps its own rotation.
				if (i != trans.length - 1)
					rot = Quaternion.LookRotation (((Transform)trans [i + 1]).position - ((Transform)trans [i]).position, ((Transform)trans [i]).up);
				else {
					if (AutoClose)
						rot = Quaternion.LookRotation (((Transform)trans [0]).position - ((Transform)trans [i]).position, ((Transform)trans [i]).up);
					else
						rot = ((Transform)trans [i]).rotation;			

				}
				interp.AddPoint (((Transform)trans [i]).position, rot, t * i, new Vector2 (0, 1));
			}

		}

		// After the loop, i equals the node count, so the closing time is one span past the last
		// node.
		if (AutoClose)
			interp.SetAutoCloseMode (t * i);
	}

	public void OnDrawGizmos ()
	{
	}
}
