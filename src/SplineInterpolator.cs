using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void OnEndCallback ();

/// <summary>
/// Hermite spline through timed nodes, with Catmull-Rom tangents. ONCE clamps times to the first
/// and last node; LOOP wraps them.
/// </summary>
public class SplineInterpolator : MonoBehaviour
{
	private List<SplineNode> mNodes = new List<SplineNode> ();
	private eWrapMode mWrap = eWrapMode.ONCE;

	public void Reset ()
	{
		mNodes.Clear ();
	}

	public void AddPoint (Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
	{
		mNodes.Add (new SplineNode (pos, quat, timeInSeconds, easeInOut));
	}

	public void StartInterpolation (OnEndCallback endCallback, bool rotations, eWrapMode mode)
	{
		mWrap = mode;
	}

	/// <summary>
	/// Adds a last node back on the first point, so a LOOP closes at joiningPointTime.
	/// </summary>
	public void SetAutoCloseMode (float joiningPointTime)
	{
		if (mNodes.Count == 0)
			return;
		SplineNode first = mNodes [0];
		mNodes.Add (new SplineNode (first.Point, first.Rot, joiningPointTime, first.EaseIO));
	}

	public Vector3 GetHermiteAtTime (float timeParam)
	{
		if (mNodes.Count == 0)
			return Vector3.zero;
		if (mNodes.Count == 1)
			return mNodes [0].Point;

		int i;
		float t = GetSegment (timeParam, out i);
		Vector3 p0 = mNodes [i].Point;
		Vector3 p1 = mNodes [i + 1].Point;
		// The end nodes stand in for their missing neighbours.
		Vector3 m0 = (p1 - mNodes [Mathf.Max (i - 1, 0)].Point) * 0.5f;
		Vector3 m1 = (mNodes [Mathf.Min (i + 2, mNodes.Count - 1)].Point - p0) * 0.5f;

		float t2 = t * t;
		float t3 = t2 * t;
		return p0 * (2 * t3 - 3 * t2 + 1) + m0 * (t3 - 2 * t2 + t) + p1 * (-2 * t3 + 3 * t2) + m1 * (t3 - t2);
	}

	/// <summary>
	/// Clamps or wraps timeParam by the wrap mode, then finds the segment holding it. Returns the
	/// 0..1 parameter within segment idx, which runs from node idx to node idx + 1.
	/// </summary>
	private float GetSegment (float timeParam, out int idx)
	{
		float first = mNodes [0].Time;
		float last = mNodes [mNodes.Count - 1].Time;
		float span = last - first;

		if (mWrap == eWrapMode.LOOP && span > 0 && (timeParam < first || timeParam > last)) {
			timeParam = first + (timeParam - first) % span;
			if (timeParam < first)
				timeParam += span;
		} else
			timeParam = Mathf.Clamp (timeParam, first, last);

		idx = 0;
		while (idx < mNodes.Count - 2 && timeParam >= mNodes [idx + 1].Time)
			idx++;

		float segLength = mNodes [idx + 1].Time - mNodes [idx].Time;
		if (segLength <= 0)
			return 0;
		return Mathf.Clamp ((timeParam - mNodes [idx].Time) / segLength, 0, 1);
	}
}
