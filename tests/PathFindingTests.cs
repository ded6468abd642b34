/*
 * Builds small networks of nodes under a parent object and checks NetworkScript.FindPath. It
 * checks the node path chosen, the spline points returned and the entry and exit flags. It also
 * checks that CustomSplineController's sampling ends on its last point. Node places each node at
 * (x, 0, z) under the network, and Link fills in its adjacency slots.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 21: NetworkScript finds the shortest path over NetworkNodeScript links.</summary>
public class PathFindingTests
{
	static GameObject Node(Transform network, string name, float x, float z)
	{
		GameObject node = new GameObject(name);
		node.transform.position = new Vector3(x, 0, z);
		node.transform.parent = network;
		node.AddComponent<NetworkNodeScript>();
		return node;
	}

	/// <summary>
	/// Slots may hold null, and a node whose first slot is null ends up as an exit once FindPath
	/// has run.
	/// </summary>
	static void Link(GameObject node, params GameObject[] adjacent) { node.GetComponent<NetworkNodeScript>().Adjacent = adjacent; }

	[Fact]
	public void FindPathTakesTheShortestRouteAndSmoothsIt()
	{
		Host.Reset();
		NetworkScript network = null;
		GameObject a = null, b = null, c = null, d = null;
		Host.Build(() =>
		{
			GameObject net = new GameObject("StraddleNetwork");
			network = net.AddComponent<NetworkScript>();
			net.AddComponent<CustomSplineController>();
			a = Node(net.transform, "A", 0, 0);
			b = Node(net.transform, "B", 50, 50);
			c = Node(net.transform, "C", 10, 0);
			d = Node(net.transform, "D", 20, 0);
			// A links to B, an empty slot and C. The route A-C-D, of length 20, beats A-B-D at
			// about 70.7 + 58.3 = 129.
			Link(a, b, null, c);
			Link(b, d);
			Link(c, d);
			// D's only slot is null, so FindPath marks it as an exit, as asserted below.
			Link(d, new GameObject[] { null });
			a.GetComponent<NetworkNodeScript>().isEntry = true;
		});
		Host.RunFrames(1);

		// The start (-5, 0, 0) lies beside the entry A, and the target (21, 0, 1) lies beside D.
		UnityScript.Lang.Array spline = network.FindPath(new Vector3(-5, 0, 0), new Vector3(21, 0, 1));

		Assert.Equal(new object[] { a.transform, c.transform, d.transform }, network.thePath.ToBuiltin(typeof(object)));
		// The three path nodes give twelve spline points, the last exactly at D.
		Assert.Equal(12, spline.length);
		Assert.Equal(d.transform.position, (Vector3)spline[11]);
		Assert.True(d.GetComponent<NetworkNodeScript>().isExit);

		// Begin's forty samples along the spline of its waypoints end on the last one.
		CustomSplineController controller = network.GetComponent<CustomSplineController>();
		// The template is set before the points are added.
		controller.transformtemplate = new GameObject("SplinePoint").transform;
		controller.AddPoint(a.transform.position);
		controller.AddPoint(d.transform.position);
		controller.Begin();
		Assert.Equal(d.transform.position, controller.GetWaypoint(39));
	}

	[Fact]
	public void AnExitIsNoEntryAndASingleNodePathIsReturnedAsItIs()
	{
		Host.Reset();
		NetworkScript network = null;
		GameObject a = null, b = null;
		Host.Build(() =>
		{
			GameObject net = new GameObject("TruckNetwork");
			network = net.AddComponent<NetworkScript>();
			a = Node(net.transform, "A", 0, 0);
			b = Node(net.transform, "B", 30, 0);
			Link(a, b);
			Link(b, new GameObject[] { null });
			a.GetComponent<NetworkNodeScript>().isEntry = true;
			// Both nodes are marked as entries before FindPath runs.
			b.GetComponent<NetworkNodeScript>().isEntry = true;
		});
		Host.RunFrames(1);

		// B's first slot is empty, so it is an exit and no longer an entry: the path from beside B
		// starts at A, which is also its end.
		UnityScript.Lang.Array spline = network.FindPath(new Vector3(29, 0, 0), new Vector3(1, 0, 0));

		Assert.False(b.GetComponent<NetworkNodeScript>().isEntry);
		Assert.Equal(new object[] { a.transform }, network.thePath.ToBuiltin(typeof(object)));
		// A one-node path returns that node's position as its only spline point.
		Assert.Equal(new object[] { a.transform.position }, spline.ToBuiltin(typeof(object)));
	}
}
