/*
 * Turns every descendant transform into a DJKNode at Start, then FindPath runs a Dijkstra-style
 * shortest-path search over those nodes. It starts from the entry node nearest the origin and ends
 * at the node nearest the destination. Edges come from each node's NetworkNodeScript adjacency
 * list. The path is rebuilt through previous links and then smoothed by CustomSplineController.
 * Start must run before FindPath, because FindPath and the lookup helpers all read Nodes.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NetworkScript : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;
	/// <summary>
	/// Typed array copy of Nodes; it holds the same DJKNode objects, so state set through either is
	/// shared.
	/// </summary>
	public DJKNode[] DJKNodes;
	public UnityScript.Lang.Array Nodes;
	public int numNodes;
	public Transform[] bpath;
	public UnityScript.Lang.Array thePath;
	public UnityScript.Lang.Array splinePath;

	public void Start ()
	{
		Nodes = new UnityScript.Lang.Array ();
		thePath = new UnityScript.Lang.Array ();
		// Unity includes this object's own transform in the result, which is why it is skipped
		// below.
		var ts = this.GetComponentsInChildren (typeof(Transform));
		DJKNode thisNode = null;
		foreach (Transform willBeNode in ts) {
			if (willBeNode == this.transform)
				continue;
			thisNode = new DJKNode ();
			thisNode.node = willBeNode;
			Nodes.Add (thisNode);
		}
		DJKNodes = (DJKNode[])Nodes.ToBuiltin (typeof(DJKNode));
	}
	
	public void Update ()
	{
	}

	public UnityScript.Lang.Array FindPath (Vector3 Origin, Vector3 Destination)
	{
		thePath = new UnityScript.Lang.Array ();
		StartPoint = this.FindClosestEntry (Origin);
		EndPoint = this.FindClosest (Destination);
		int count = 0;
		if (Nodes == null)
			return null;
		foreach (DJKNode o in Nodes) {
			o.previous = null;
			// 9999 stands in for infinity, and a node left at 9999 counts as unreachable.
			o.dist = 9999;
			o.visited = false;
			// If no entry node exists, StartPoint is null, no node gets distance 0, and the search
			// stops on its first pass.
			if (o.node == StartPoint) {
				o.dist = 0;
			}
		}
		
		// The search removes nodes from this copy, so Nodes itself keeps every node for GetNode.
		var listCopy = new UnityScript.Lang.Array ((IEnumerable)Nodes);
		DJKNode vn = null;
		DJKNode node1 = null;
		count = 0;
		int removed;
		float totaldist = 0.0f;
		NetworkNodeScript neighbor = null;
		removed = -1;
		while (listCopy.length > 0) {
			vn = null;
			count = 0;
			// Linear scan for the smallest distance; strict comparison keeps the earliest on ties,
			// so distances 5, 3, 3 pick index 1.
			while (count < listCopy.length) {
				node1 = (DJKNode)listCopy [count];
				if (vn != null) {
					if (vn.dist > node1.dist) {
						vn = node1;
						removed = count;
					}
				} else {
					vn = node1;
					removed = count;
				}
				count++;
			}
			if (vn.dist == 9999)
				break;
			if (removed == -1 || (removed >= listCopy.length))
				break;
			listCopy.RemoveAt (removed);

			count = 0;
			neighbor = (NetworkNodeScript)vn.node.GetComponent (typeof(NetworkNodeScript));
			// Relaxes each non-null neighbour of the node just settled.
			while (count < neighbor.Adjacent.Length) {
				if (neighbor.Adjacent [count] == null) {
					count++;
					continue;
				}
		
				// Edge weight is the straight-line distance. For example, vn.dist of 10 and a
				// neighbour 4 units away gives 14, which replaces any larger stored distance.
				totaldist = vn.dist + Vector3.Distance (neighbor.Adjacent [count].transform.position, vn.node.transform.position);
				var next = GetNode (neighbor.Adjacent [count].transform);
				if (next.dist > totaldist) {
					next.dist = totaldist;
					next.previous = vn.node;
				}
				count++;
			}
		}

		// If the end was never reached, its previous is null and the path holds only the end
		// point.
		var v = GetNode (EndPoint.transform);

		// Unshift prepends, so walking back from the end leaves the path ordered start to end.
		thePath.Unshift (EndPoint.transform);
	
		while (v.previous != null) {
			v = GetNode (v.previous);
			thePath.Unshift (v.node);
		}
		splinePath = new UnityScript.Lang.Array ();
		// Requests four spline points per path node; for example, three nodes ask for 12.
		if (thePath.length > 1)
			splinePath = (UnityScript.Lang.Array)((CustomSplineController)GetComponent (typeof(CustomSplineController))).GetWPList (thePath, thePath.length * 4);
		else
			foreach (Transform t0 in thePath)
				splinePath.Add (t0.position);
	
		if (splinePath == null)
			print ("Error -- No Path");
		else
			print ("Found Path of length " + splinePath.length);
		return splinePath;
	}
	
	public int GetIdx (Transform xform)
	{
		// Returns 0 when the transform is not found, the same value as a match on the first node.
		for (int count = 0; count < numNodes; count++) {
			if (DJKNodes [count].node == xform)
				return count;
		}
		return (0);
	}

	/// <summary>
	/// Linear search by reference over Nodes; returns null when no node wraps the transform.
	/// </summary>
	public DJKNode GetNode (Transform xform)
	{
		foreach (DJKNode o in Nodes) {
			if (o.node == xform)
				return o;
		}
		return null;
	}

	/// <summary>
	/// Considers only nodes whose NetworkNodeScript has isEntry set; returns null if there are
	/// none.
	/// </summary>
	public Transform FindClosestEntry (Vector3 loc)
	{
		Transform closest = null;
		closest = null;
		int count = 0;
		
		float newdist;
		float closedist;
		NetworkNodeScript neighbor = null;
		if (Nodes == null)
			return null;
		foreach (DJKNode o in Nodes) {
			neighbor = (NetworkNodeScript)o.node.GetComponent (typeof(NetworkNodeScript));
			if (!neighbor.isEntry)
				continue;
			if (closest == null) {
				closest = o.node;
				continue;
			}
			newdist = Vector3.Distance (o.node.position, loc);
			closedist = Vector3.Distance (closest.position, loc);
			if (newdist < closedist) {
				closest = o.node;
			}
		}
		
		return closest;
	}

	/// <summary>
	/// Nearest node of any kind; the first node seeds the comparison.
	/// </summary>
	public Transform FindClosest (Vector3 loc)
	{
		Transform closest = null;
		closest = null;
		int count = 0;
		
		float newdist;
		float closedist;
		if (Nodes == null)
			return null;
		foreach (DJKNode o in Nodes) {
			count++;
			if (closest == null) {
				closest = o.node;
				continue;
			}
			newdist = Vector3.Distance (o.node.position, loc);
			closedist = Vector3.Distance (closest.position, loc);
			if (newdist < closedist) {
				closest = o.node;
			}
		}
		return closest;
	}

	public void OnDrawGizmos ()
	{
		// The zero vector marks "no previous point", so no line is drawn into the first point; a
		// point lying exactly at the origin likewise gets no incoming line.
		Vector3 start = new Vector3 (0, 0, 0);
		Gizmos.color = Color.green;
		if (thePath != null) {
			foreach (Transform o in thePath) {
				if (start != new Vector3 (0, 0, 0))
					Gizmos.DrawLine (start, o.position); 
				Gizmos.DrawSphere (o.position, 3);
				start = o.position;
			}
		}
		start = new Vector3 (0, 0, 0);
		Gizmos.color = Color.cyan;
		if (splinePath != null) {
			foreach (Vector3 s in splinePath) {
				if (start != new Vector3 (0, 0, 0))
					Gizmos.DrawLine (start, s);
				Gizmos.DrawSphere (s, 3);
				start = s;
			}
		}
		Gizmos.color = Color.green;
	
		if (StartPoint != null && EndPoint != null) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere (StartPoint.transform.position, 3.5f);
			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere (EndPoint.transform.position, 3.5f);
		}
	}

	public void Main ()
	{
	}
}
