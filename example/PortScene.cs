using UnityEngine;

public static partial class Scenes
{
	// ---- level 4: the port simulation, placed by SimInit from src/PortConfig.txt ----
	static void Port()
	{
		Transform templates = Templates();

		// Containers: origin at the bottom, on layer 9 (AI_Crane's ship and ground-row probes).
		Transform[] containers = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject c = Obj("Container" + (i + 1), templates, 0, 0, 0);
			c.layer = 9;
			c.AddComponent<Rigidbody>();
			Box(c, new Vector3(2.44f, 2.6f, 12.19f), false).center = new Vector3(0, 1.3f, 0);
			containers[i] = c.transform;
		}

		// The ship: FillContainer gives the stack positions; the hull is on layer 10, its deck under
		// the first level of rows 3 to 6 (y 1.9) and, raised, under rows 1 and 2 (y 9.5).
		GameObject ship = Obj("Ship", templates, 0, 0, 0);
		FillContainer fill = ship.AddComponent<FillContainer>();
		fill.contPreFab1 = containers[0]; fill.contPreFab2 = containers[1]; fill.contPreFab3 = containers[2];
		fill.contPreFab4 = containers[3]; fill.contPreFab5 = containers[4];
		GameObject hull = Obj("Hull", ship.transform, 0, -4, 14);
		hull.layer = 10;
		Box(hull, new Vector3(36, 11.8f, 80), false);
		GameObject bow = Obj("Bow", ship.transform, 0, 5.7f, 40.1f);
		bow.layer = 10;
		Box(bow, new Vector3(36, 7.6f, 26), false);

		// The crane's spreader, made by CraneControl.Start, hangs 3.45 below the hook's origin as in
		// the crane scene, so that the hook's hoist range reaches the first level of the hull. The
		// AI holds the ContainerProxy 2.4 above the bottom of the container that the clamps grip;
		// the sides stand 2.45 above it (the lock indicators' half-turn). Colliders on layer 8.
		GameObject spreader = Obj("Spreader", templates, 0, 0, 0);
		string[] parts = { "ContainerProxy", "Snap1Collider", "Snap2Collider", "Snap3Collider", "Snap4Collider" };
		for (int i = 0; i < parts.Length; i++)
		{
			GameObject part = Obj(parts[i], spreader.transform, i == 0 ? 0 : (i % 2 == 1 ? -1 : 1), -3.45f, i == 0 ? 0 : (i < 3 ? 5.8f : -5.8f));
			part.layer = 8;
			Box(part, i == 0 ? new Vector3(2.4f, 0.4f, 12) : new Vector3(0.4f, 0.6f, 0.4f), true);
			if (i > 0) part.AddComponent<ImplementClamp>();
		}
		foreach (string side in new string[] { "LeftSide", "RightSide", "Lock", "Lock1", "Lock2", "Lock3" })
			Obj(side, spreader.transform, 0, -3.4f, side == "LeftSide" ? -2.3f : (side == "RightSide" ? 2.3f : 0));

		// The crane: CraneControl before AI_Crane (CraneControl.Start clears isAIControlled, AI_Crane.Start sets it).
		GameObject crane = Obj("Crane", templates, 0, 0, 0);
		crane.AddComponent<GlobalInterface>();
		crane.AddComponent<AudioSource>();
		CraneControl control = crane.AddComponent<CraneControl>();
		crane.AddComponent<AI_Crane>();
		control.anim = crane.AddComponent<Animation>();
		control.implementTemplate = spreader;
		control.theCrane = crane.transform;
		// The cart, 26 out at rest as in the crane scene, at the height (32 above the rails) from
		// which CraneControl hangs the hook by the joint's limit; the hook is made 2.5 inside it.
		GameObject cart = Obj("Cart", crane.transform, 26, 32, 0);
		control.wholeCart = cart.transform;
		control.wholeCartRigid = cart.AddComponent<Rigidbody>();
		control.CabinCamera = Cam("CabinCamera", cart.transform, 26, 32, 0, 0, 0);
		control.ImplementCamera = Cam("ImplementCamera", cart.transform, 26, 30, 0, 0, 0);
		control.lineR = Obj("Cables", crane.transform, 0, 0, 0).AddComponent<LineRenderer>();
		control.mainLineR = Obj("MainCable", crane.transform, 0, 0, 0).AddComponent<LineRenderer>();
		control.branding = new MeshRenderer[5];
		for (int i = 0; i < 5; i++)
		{
			control.branding[i] = Obj("Brand" + (i + 1), crane.transform, 0, 45, 0).AddComponent<MeshRenderer>();
			control.branding[i].enabled = false;
		}
		control.aclip_Lock = Sound("Lock");
		control.aclip_NoLock = Sound("NoLock");

		// The straddle carrier: legs either side of the container it straddles and a frame across
		// their top (which the cranes' vehicle rays meet), implement with four clamps. Its TrackPoint,
		// which the AI steers onto its targets, is 4.3 ahead, so that at a crane's drop point (the
		// crane's z + 4.3) the container is set under the crane's spreader; the safety bubble looks
		// ahead of a carried container (half-length 6.1).
		GameObject straddle = Obj("Straddle", templates, 0, 0, 0);
		straddle.AddComponent<Rigidbody>();
		straddle.AddComponent<GlobalInterface>();
		DriveStraddle drive = straddle.AddComponent<DriveStraddle>();
		StraddleAI ai = straddle.AddComponent<StraddleAI>();
		straddle.AddComponent<StraddleManual>();
		StraddleCarrierGUI panel = straddle.AddComponent<StraddleCarrierGUI>();
		straddle.AddComponent<GUIScript>().StraddleCarrier = straddle;
		straddle.AddComponent<CustomSplineController>().transformtemplate = Obj("SplinePoint", templates, 0, 0, 0).transform;
		Box(Obj("LeftLeg", straddle.transform, -1.6f, 0, 0), new Vector3(0.4f, 20, 10), false).center = new Vector3(0, 5, 0);
		Box(Obj("RightLeg", straddle.transform, 1.6f, 0, 0), new Vector3(0.4f, 20, 10), false).center = new Vector3(0, 5, 0);
		Box(Obj("Frame", straddle.transform, 0, 12, 0), new Vector3(3.6f, 1, 10), false);
		ai.TrackPiont = Obj("TrackPoint", straddle.transform, 0, 0, 4.3f).transform;
		drive.Implement = Obj("Implement", straddle.transform, 0, 8.3f, 0).transform;
		drive.FrontLeftClamp = PortClamp("Snap1Collider", drive.Implement, -1, 5.8f);
		drive.FrontRightClamp = PortClamp("Snap2Collider", drive.Implement, 1, 5.8f);
		drive.BackLeftClamp = PortClamp("Snap3Collider", drive.Implement, -1, -5.8f);
		drive.BackRightClamp = PortClamp("Snap4Collider", drive.Implement, 1, -5.8f);
		drive.CabinCamera = Cam("CabinCamera", straddle.transform, 1.5f, 12, 4, 0, 0);
		drive.ImplementCamera = Cam("ImplementCamera", drive.Implement, 0, 0, 0, 0, 0);
		panel.Cam_Main = drive.CabinCamera;
		drive.colliders.left1Coll = WheelColl(straddle.transform, "Left1", -1.6f, 4);
		drive.colliders.left4Coll = WheelColl(straddle.transform, "Left4", -1.6f, -4);
		drive.colliders.right1Coll = WheelColl(straddle.transform, "Right1", 1.6f, 4);
		drive.colliders.right4Coll = WheelColl(straddle.transform, "Right4", 1.6f, -4);
		drive.wheels.left1Wheel = drive.colliders.left1Coll.transform;
		drive.wheels.left2Wheel = Obj("Left2", straddle.transform, -1.6f, 0.5f, 1.3f).transform;
		drive.wheels.left3Wheel = Obj("Left3", straddle.transform, -1.6f, 0.5f, -1.3f).transform;
		drive.wheels.left4Wheel = drive.colliders.left4Coll.transform;
		drive.wheels.right1Wheel = drive.colliders.right1Coll.transform;
		drive.wheels.right2Wheel = Obj("Right2", straddle.transform, 1.6f, 0.5f, 1.3f).transform;
		drive.wheels.right3Wheel = Obj("Right3", straddle.transform, 1.6f, 0.5f, -1.3f).transform;
		drive.wheels.right4Wheel = drive.colliders.right4Coll.transform;
		GameObject bubble = Obj("SafetyBubble", straddle.transform, 0, 2, 10);
		bubble.AddComponent<VehicleCollision>();
		Box(bubble, new Vector3(5, 4, 6), true);

		// The reach stacker (driven by hand only), as in level 2.
		GameObject stacker = ReachStackerVehicle(templates);

		// The port tractor (driven by hand only).
		GameObject tractor = Obj("PortTractor", templates, 0, 0, 0);
		Box(tractor, new Vector3(2.5f, 3, 6), false).center = new Vector3(0, 1.5f, 0);
		DrivePortTractor pt = tractor.AddComponent<DrivePortTractor>();
		pt.theRigidBody = tractor.AddComponent<Rigidbody>();
		tractor.AddComponent<GlobalInterface>();
		FP_GuiCode tractorPanel = tractor.AddComponent<FP_GuiCode>();
		pt.HitchRotation = Obj("Hitch", tractor.transform, 0, 1.5f, -2).transform;
		pt.HitchColliderXform = Obj("HitchCollider", pt.HitchRotation, 0, 1.5f, -2).transform;
		pt.Cam_Main = Cam("Cam_Main", tractor.transform, 0, 4, -10, 0, 0);
		pt.Cam_Rear = Cam("Cam_Rear", tractor.transform, 0, 3, -3, 0, 0);
		pt.Cam_TopDown = Cam("Cam_TopDown", tractor.transform, 0, 30, 0, 0, 0);
		tractorPanel.Cam_Main = pt.Cam_Main;
		pt.colliders.frontRightColl = WheelColl(tractor.transform, "FrontRight", 1, 2);
		pt.colliders.frontLeftColl = WheelColl(tractor.transform, "FrontLeft", -1, 2);
		pt.colliders.rearRightColl = WheelColl(tractor.transform, "RearRight", 1, -2);
		pt.colliders.rearLeftColl = WheelColl(tractor.transform, "RearLeft", -1, -2);
		pt.wheels.frontRightWheel_steer = pt.colliders.frontRightColl.transform;
		pt.wheels.frontLeftWheel_steer = pt.colliders.frontLeftColl.transform;
		pt.wheels.frontRightWheel_rot = Obj("FrontRightRot", pt.wheels.frontRightWheel_steer, 1, 0.5f, 2).transform;
		pt.wheels.frontLeftWheel_rot = Obj("FrontLeftRot", pt.wheels.frontLeftWheel_steer, -1, 0.5f, 2).transform;
		pt.wheels.rearRightWheel = pt.colliders.rearRightColl.transform;
		pt.wheels.rearLeftWheel = pt.colliders.rearLeftColl.transform;

		// The chassis vehicle, driven by AI_Vehicle over StraddleNetwork.
		GameObject chassis = Obj("Chassis", templates, 0, 0, 0);
		Box(chassis, new Vector3(2.5f, 1.5f, 12), false).center = new Vector3(0, 0.75f, 0);
		chassis.AddComponent<Rigidbody>();
		chassis.AddComponent<GlobalInterface>();
		ChassisScript cs = chassis.AddComponent<ChassisScript>();
		DriveVehicle dv = chassis.AddComponent<DriveVehicle>();
		chassis.AddComponent<AI_Vehicle>().TrackPoint = Obj("TrackPoint", chassis.transform, 0, 0, 3).transform;
		dv.colliders.frontRightColl = WheelColl(chassis.transform, "FrontRight", 1, 4);
		dv.colliders.frontLeftColl = WheelColl(chassis.transform, "FrontLeft", -1, 4);
		dv.colliders.rearRightColl = WheelColl(chassis.transform, "RearRight", 1, -4);
		dv.colliders.rearLeftColl = WheelColl(chassis.transform, "RearLeft", -1, -4);
		dv.wheels.frontRightWheel_steer = dv.colliders.frontRightColl.transform;
		dv.wheels.frontLeftWheel_steer = dv.colliders.frontLeftColl.transform;
		dv.wheels.frontRightWheel_rot = Obj("FrontRightRot", dv.wheels.frontRightWheel_steer, 1, 0.5f, 4).transform;
		dv.wheels.frontLeftWheel_rot = Obj("FrontLeftRot", dv.wheels.frontLeftWheel_steer, -1, 0.5f, 4).transform;
		dv.wheels.rear = Obj("Rear", chassis.transform, 0, 0.5f, -4).transform;
		cs.eitherCollider = dv.colliders.rearRightColl;
		cs.frontrightWheel = dv.wheels.frontRightWheel_rot;
		cs.frontleftWheel = dv.wheels.frontLeftWheel_rot;
		cs.rearrightWheel = dv.colliders.rearRightColl.transform;
		cs.rearleftWheel = dv.colliders.rearLeftColl.transform;

		// The road truck's trailer, spawned by DriveRoadTruck.Start.
		GameObject trailer = Obj("Trailer", templates, 0, 0, 0);
		trailer.AddComponent<Rigidbody>();
		TrailerScript ts = trailer.AddComponent<TrailerScript>();
		ts.leftWheelColl = WheelColl(trailer.transform, "Left", -1, -4);
		ts.rightWheelColl = WheelColl(trailer.transform, "Right", 1, -4);
		ts.frontWheels = ts.leftWheelColl.transform;
		ts.rearWheels = ts.rightWheelColl.transform;

		// The master object: LoadCoordinator before SimInit, so that its wait for initfinished
		// runs once and then stalls behind the pause menu until Play.
		GameObject master = new GameObject("Master");
		master.AddComponent<Globals>();
		master.AddComponent<LoadCoordinator>();
		SimInit sim = master.AddComponent<SimInit>();
		master.AddComponent<Manager>().RoadTruckInterarrival = 5;
		PauseMenu2 menu = master.AddComponent<PauseMenu2>();
		sim.myFile = Data("PortConfig.txt");
		sim.contTemplate = containers;
		sim.ship1Template = ship.transform;
		sim.craneTemplate = crane.transform;
		sim.straddleTemplate = straddle.transform;
		sim.reachStackerTemplate = stacker.transform;
		sim.tractorTemplate = tractor.transform;
		sim.chassisTemplate = chassis.transform;
		menu.myFile = Data("Instructions.txt");
		menu.KeyboardLayout = Blank("KeyboardLayout");
		menu.JoystickLayout = Blank("JoystickLayout");
		menu.minimap = true;
		menu.StartCam = Cam("StartCam", null, 300, 150, 300, 0, 0).transform;

		// Cameras: the free global camera, switched by GlobalCameraControl; the minimap and its border.
		GameObject cameraControl = new GameObject("GlobalCameraControl");
		GlobalCameraControl gcc = cameraControl.AddComponent<GlobalCameraControl>();
		gcc.CurrentDrivable = -1;
		gcc.GlobalCamera = Cam("GlobalCamera", cameraControl.transform, 300, 120, 300, 0, 0);
		gcc.GlobalCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
		gcc.GlobalCamera.AddComponent<MainCameraMovement>();
		sim.globCamControlGO = cameraControl;
		GameObject miniMap = Cam("MiniMap", null, 350, 400, 550, 0, 0);
		miniMap.transform.rotation = Quaternion.Euler(90, 0, 0);
		miniMap.AddComponent<MiniMap>().MiniMapCam = miniMap.GetComponent<Camera>();
		miniMap.AddComponent<Border>().tex = Blank("Border");
		new GameObject("GlobalVehicles").AddComponent<GlobalVehiclesScript>();

		// StraddleNetwork: two yard aisles (x 188 and 275) joined at z 400 and 760, the crane
		// approach (150, 400), the quay exit (150, 760) and the truck lane (580, 614.5).
		GameObject net = new GameObject("StraddleNetwork");
		net.AddComponent<NetworkScript>();
		net.AddComponent<CustomSplineController>();
		NetworkNodeScript[] w = PortAisle(net.transform, "West", 188), e = PortAisle(net.transform, "East", 275);
		PortPath(Node(net.transform, "QuayExit", 150, 760, true), w[4], w[3], w[2], w[1], w[0], Node(net.transform, "CraneApproach", 150, 400, true));
		PortPath(w[4], e[4], e[3], e[2], e[1], e[0], w[0]);
		PortPath(e[0], Node(net.transform, "TruckCorner", 580, 400, true), Node(net.transform, "TruckLane", 580, 614.5f, true));

		// The crane lane: P1..P5 lead to the cranes' drop points at x 121 (less the lane offset),
		// P6 leaves the quay.
		Obj("CraneEntry", null, 150, 32, 400);
		float[] lane = { 150, 410, 140, 430, 130, 450, 121, 480, 121, 530, 121, 740 };
		for (int i = 0; i < 6; i++) Obj("P" + (i + 1), null, lane[2 * i], 32, lane[2 * i + 1]);

		// TruckNetwork, one way: entry, wait area, parking spot, exit (AIRoadTruck's fixed points).
		GameObject truckNet = new GameObject("TruckNetwork");
		truckNet.AddComponent<NetworkScript>();
		truckNet.AddComponent<CustomSplineController>();
		NetworkNodeScript t0 = Node(truckNet.transform, "TruckEntry", 360, 380, true), t1 = Node(truckNet.transform, "TruckWait", 425, 380, true);
		NetworkNodeScript t2 = Node(truckNet.transform, "TruckPark", 480, 380, true), t3 = Node(truckNet.transform, "TruckExit", 655, 430, false);
		t0.Adjacent = new GameObject[] { t1.gameObject };
		t1.Adjacent = new GameObject[] { t2.gameObject };
		t2.Adjacent = new GameObject[] { t3.gameObject };
		t3.Adjacent = new GameObject[] { null };

		// RoadTruck_1 at the truck entry, facing +x; StraddleTarget is its container point.
		GameObject truck = Obj("RoadTruck_1", null, 360, 32, 380);
		truck.transform.rotation = Quaternion.Euler(0, 90, 0);
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<GlobalInterface>();
		DriveRoadTruck rt = truck.AddComponent<DriveRoadTruck>();
		AIRoadTruck rtai = truck.AddComponent<AIRoadTruck>();
		rtai.TrackPoint = Obj("TrackPoint", truck.transform, 362, 32, 380).transform;
		rtai.ContainerPoint = Obj("StraddleTarget", truck.transform, 355, 32, 380).transform;
		rtai.SafetyBubble = Obj("SafetyBubble", truck.transform, 366, 34, 380);
		rtai.SafetyBubble.AddComponent<VehicleCollision>();
		Box(rtai.SafetyBubble, new Vector3(4, 4, 6), true);
		rt.theTrailer = trailer;
		rt.trailerOffset = -9;
		rt.Cam_Main = Cam("Cam_Main", truck.transform, 352, 37, 380, 0, 0);
		rt.Cam_Rear = Cam("Cam_Rear", truck.transform, 355, 35, 380, 0, 0);
		rt.Cam_TopDown = Cam("Cam_TopDown", truck.transform, 360, 60, 380, 0, 0);
		rt.colliders.frontRightColl = WheelColl(truck.transform, "FrontRight", 362, 379);
		rt.colliders.frontLeftColl = WheelColl(truck.transform, "FrontLeft", 362, 381);
		rt.colliders.rearRightColl = WheelColl(truck.transform, "RearRight", 358, 379);
		rt.colliders.rearLeftColl = WheelColl(truck.transform, "RearLeft", 358, 381);
		rt.wheels.frontRightWheel_steer = rt.colliders.frontRightColl.transform;
		rt.wheels.frontLeftWheel_steer = rt.colliders.frontLeftColl.transform;
		rt.wheels.frontRightWheel_rot = Obj("FrontRightRot", rt.wheels.frontRightWheel_steer, 362, 32.5f, 379).transform;
		rt.wheels.frontLeftWheel_rot = Obj("FrontLeftRot", rt.wheels.frontLeftWheel_steer, 362, 32.5f, 381).transform;
		rt.wheels.rear = Obj("Rear", truck.transform, 358, 32.5f, 380).transform;
	}

	// ---- small parts of the port scene ----
	/// <summary>A clamp trigger at a corner of the container top, just below the implement.</summary>
	static Collider PortClamp(string name, Transform implement, float x, float z)
	{
		GameObject clamp = Obj(name, implement, x, implement.position.y - 0.2f, z);
		clamp.AddComponent<ImplementClamp>();
		return Box(clamp, new Vector3(0.4f, 0.6f, 0.4f), true);
	}

	/// <summary>Five nodes along x at z 400, 500, 600, 700, 760.</summary>
	static NetworkNodeScript[] PortAisle(Transform network, string name, float x)
	{
		float[] z = { 400, 500, 600, 700, 760 };
		NetworkNodeScript[] nodes = new NetworkNodeScript[5];
		for (int i = 0; i < 5; i++) nodes[i] = Node(network, name + z[i], x, z[i], true);
		return nodes;
	}

	/// <summary>Links each node to the next, both ways.</summary>
	static void PortPath(params NetworkNodeScript[] nodes)
	{
		for (int i = 0; i + 1 < nodes.Length; i++)
		{
			PortLink(nodes[i], nodes[i + 1]);
			PortLink(nodes[i + 1], nodes[i]);
		}
	}

	static void PortLink(NetworkNodeScript from, NetworkNodeScript to)
	{
		System.Array.Resize(ref from.Adjacent, from.Adjacent.Length + 1);
		from.Adjacent[from.Adjacent.Length - 1] = to.gameObject;
	}
}
