using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12, 13 and 18: the port simulation, vehicle selection and truck arrivals, run from
/// the port scene (level 4) as the example runs it.</summary>
public class PortTests
{
	static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	static GlobalInterface Gi(Transform t) { return t.GetComponent<GlobalInterface>(); }

	static Vector3 Cm(Vector3 v) { return new Vector3((float)Math.Round(v.x * 100), (float)Math.Round(v.y * 100), (float)Math.Round(v.z * 100)); }

	static void AssertNear(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>Job 12: the shipped config places the yard, the ship, the cranes and the vehicles.</summary>
	[Fact]
	public void ShippedConfigPlacesYardShipCranesAndVehicles()
	{
		Scenes.Load("port");
		Host.RunFrames(1);
		Globals g = Find<Globals>();

		// Yard: blocks 1..3, rows 4..18, cols 1..4, a stack of 1 to 3 per slot, level by level.
		HashSet<Vector3> yard = new HashSet<Vector3>(GameObject.Find("LiveContainers").transform.Cast<Transform>().Select(t => Cm(t.position)));
		int total = 0;
		for (int b = 1; b <= 3; b++)
			for (int r = 4; r <= 18; r++)
				for (int c = 1; c <= 4; c++)
				{
					int n = ((ContBlock)g.g_Cont[b - 1]).rows[r - 1].cols[c - 1];
					Assert.InRange(n, 1, 3);
					for (int l = 1; l <= n; l++) Assert.Contains(Cm(g.CalcContainerPosition(b, r, c, l)), yard);
					total += n;
				}
		Assert.Equal(total, yard.Count);

		// Ship1 at (74, 25, 560) heading 90 (facing +z), with rows 1-6, cols 1-4, heights 1-2.
		Transform ship = GameObject.Find("Ship1").transform;
		AssertNear(new Vector3(74, 25, 560), ship.position);
		AssertNear(Vector3.forward, ship.forward);
		FillContainer fill = ship.GetComponent<FillContainer>();
		List<Vector3> onShip = Host.Objects.Where(o => o.name.StartsWith("Container") && o.transform.parent == null).Select(o => o.transform.position).ToList();
		Assert.Equal(48, onShip.Count);
		Assert.Contains(onShip, p => (p - ship.TransformPoint(fill.ContainerPosition(6, 4, 2))).magnitude < 0.01f);

		// Cranes: names, quay positions, models, load rows; then the vehicles, in Drivables order.
		Transform[] d = Find<GlobalCameraControl>().Drivables;
		Assert.Equal(new[] { "CraneA", "CraneB" }, d.Take(2).Select(t => t.name));
		AssertNear(new Vector3(112.7f, 32, 570), d[1].position);
		Assert.Equal(1, d[1].GetComponent<CraneControl>().brandSelect);
		Assert.Equal(3, d[1].GetComponent<CraneControl>().loadRow);
		Assert.Equal(2, g.Cranes.length);
		Assert.NotNull(d[2].GetComponent<DriveReachStacker>());
		AssertNear(new Vector3(300, 32, 380), d[3].position);
		AssertNear(Vector3.right, d[3].forward);
		AssertNear(new Vector3(188, 32, 640), d[5].position);
		Assert.Null(d[6]);
		Assert.Equal(d.Skip(2).Take(4).Select(t => t.gameObject), (GameObject[])g.Vehicles.ToBuiltin(typeof(GameObject)));
		Assert.Equal(d[0], d[4].GetComponent<StraddleAI>().theCrane);
		Assert.Equal("CraneB", d[5].GetComponent<StraddleAI>().myCrane);
		Assert.Equal(d[1], d[5].GetComponent<StraddleAI>().theCrane);
		AssertNear(new Vector3(188, 32, 420), Find<AI_Vehicle>().transform.position);

		// After Play each straddle gets a yard pickup in block 1..4, row 4..18.
		GUI.Click("Play");
		Host.RunFrames(60);
		foreach (Transform s in d.Skip(4).Take(2))
		{
			StraddleAI ai = s.GetComponent<StraddleAI>();
			Assert.Equal(HighLevelStates.YardPickup, ai.HighState);
			Assert.True(ai.Loading);
			Assert.InRange(ai.block, 1, 4);
			Assert.InRange(ai.row, 4, 18);
		}
	}

	/// <summary>Job 12: a malformed section is only logged, a malformed ship is placed empty, and
	/// yard and ship containers are made from every listed type; job 9: a crane plans its loads
	/// onto an empty ship row.</summary>
	[Fact]
	public void MalformedSectionsAreLoggedListedTypesAreUsedAndAnEmptyRowIsLoaded()
	{
		Scenes.Load("port");
		UnityEngine.Random.seed = 1;
		Find<SimInit>().myFile = new TextAsset("ReachStacker RS1\nHeading\nEnd\n\nShip Ship1\nPosition 74 25 560\nContainerSpec 3 1 ... 4 1 ... 2 3 ... 4\nEnd\n\nShip Bad\nPosition 1 2\nEnd\n\nCrane CraneA\nPosition 610\nEnd\n\nContainers Yard\nBlock 1\nRow 4 ... 6\nCol 1 ... 4\nType 3 4\nEnd\n");
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { Host.RunFrames(1); }
		finally { Console.SetOut(console); }

		Assert.Contains("Reach stacker parsing failed for RS1 code=-3", log.ToString());
		Assert.Contains("Ship parsing failed for Bad code=-2", log.ToString());
		Assert.NotNull(Find<DriveReachStacker>());
		string[] types = { "Container4(Clone)", "Container5(Clone)" };
		List<GameObject> made = Host.Objects.Where(o => o.name.StartsWith("Container") && o.name.EndsWith("(Clone)")).ToList();
		Assert.InRange(made.Count, 12 + 8, 12 * 3 + 8);
		Assert.Equal(types, made.Where(o => o.transform.parent != null).Select(o => o.name).Distinct().OrderBy(n => n));
		Assert.Equal(types, made.Where(o => o.transform.parent == null).Select(o => o.name).Distinct().OrderBy(n => n));
		// CraneA loads row 1, which the ship leaves empty: ten tasks, on the first ten columns.
		Host.RunFrames(1);
		Assert.Equal(Enumerable.Range(1, 10), Find<AI_Crane>().theTasks.Select(t => t.shipStack.col));
	}

	/// <summary>Job 13: ToggleDriveable cycles through the vehicles and back to the free view; a
	/// click selects a vehicle and shows its panel; Drive Me!, Free View, Best Res.</summary>
	[Fact]
	public void VehicleSelectionHandsCameraAndControlAround()
	{
		Scenes.Load("port");
		Host.RunFrames(2);
		GUI.Click("Play");
		Host.RunFrames(2);
		GlobalCameraControl cc = Find<GlobalCameraControl>();
		Transform[] d = cc.Drivables;

		for (int i = 0; i <= 6; i++)
		{
			Input.PressButton("ToggleDriveable");
			Host.RunFrames(2);
			for (int j = 0; j < 6; j++)
			{
				Assert.Equal(i == j, Gi(d[j]).isControlled);
				Assert.Equal(i == j, Gi(d[j]).isCameraActive);
			}
			Assert.Equal(i == 6, cc.GlobalCamera.active);
		}
		Assert.Equal(-1, cc.CurrentDrivable);

		Input.Pick(d[3].gameObject);
		Host.RunFrames(1);
		Assert.Contains(GUI.Drawn, e => e.kind == "Box" && e.text == d[3].name);
		Assert.Contains(GUI.Drawn, e => e.kind == "Label" && e.text == Gi(d[3]).ObjectText);
		GUI.Click("Drive Me!");
		Host.RunFrames(1);
		Assert.True(Gi(d[3]).isControlled);
		Assert.False(cc.GlobalCamera.active);
		GUI.Click("Free View");
		Host.RunFrames(1);
		Assert.False(Gi(d[3]).isControlled);
		Assert.True(cc.GlobalCamera.active);

		Assert.DoesNotContain(GUI.Drawn, e => e.text == "Best Res");
		Screen.fullScreen = true;
		Host.RunFrames(1);
		Assert.Contains(GUI.Drawn, e => e.text == "Best Res");
	}

	/// <summary>Job 18: Manager prints an exponential interarrival time, then waits it out before
	/// the next; the times have mean RoadTruckInterarrival.</summary>
	[Fact]
	public void TruckArrivalsArePrintedOneAfterEachWait()
	{
		Scenes.Load("port");
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		List<float> at = new List<float>(), wait = new List<float>();
		try
		{
			for (int frame = 0; frame < 5000 && wait.Count < 3; frame++)
			{
				if (frame == 2) GUI.Click("Play");
				Host.Frame();
				foreach (string line in log.ToString().Split('\n').Where(l => l.StartsWith("Interarrival: ")).Skip(wait.Count))
				{
					at.Add(Time.time);
					wait.Add(float.Parse(line.Substring(14), CultureInfo.InvariantCulture));
				}
			}
		}
		finally { Console.SetOut(console); }

		Assert.Equal(3, wait.Count);
		for (int k = 1; k < 3; k++) Assert.InRange(at[k] - at[k - 1], wait[k - 1] - 0.001f, wait[k - 1] + 0.021f);
		Manager manager = Find<Manager>();
		float mean = Enumerable.Range(0, 4000).Average(i => manager.GetExponential(1 / manager.RoadTruckInterarrival));
		Assert.InRange(mean, manager.RoadTruckInterarrival * 0.9f, manager.RoadTruckInterarrival * 1.1f);
	}
}
