/*
 * Builds the reach stacker level. A Coordinator object gathers the globals, the arcade
 * coordinator, the pause menu and the static container generator. A live reach stacker is placed
 * in the yard, a road truck with its trailer is made as a template, and trucks follow a one-way
 * network to a Destroyer trigger at the exit. Globals then gives the positions of eighteen
 * containers stacked in block 10. Last, the coordinator receives the vehicle, the truck template,
 * three cameras and the marker textures; ReachStackerVehicle, which the port scene also calls,
 * builds the vehicle itself.
 */
using UnityEngine;

public static partial class Scenes
{
	// ---- level 2: the reach stacker game ----
	// The yard centre is (470, 32, 310); road trucks come in at (385, 32, 380), wait at 425, park at
	// 480 and leave at (655, 32, 430). Containers stand on y = 32 with their origin at the bottom.
	static void ReachStacker()
	{
		Transform templates = Templates();
		GameObject game = new GameObject("Coordinator");
		Globals globals = game.AddComponent<Globals>();
		ReachStackerArcadeCoordinator coordinator = game.AddComponent<ReachStackerArcadeCoordinator>();
		PauseMenu menu = game.AddComponent<PauseMenu>();
		menu.myFile = Data("Instructions.txt");
		menu.KeyboardLayout = Blank("KeyboardLayout");
		menu.JoystickLayout = Blank("JoystickLayout");
		// The start camera stands at the yard centre's x of 470, at z 200, 110 short of the
		// centre's z, and 120 up.
		menu.StartCam = Cam("StartCam", null, 470, 120, 200, 40, 0).transform;
		CreateStaticContainers yard = game.AddComponent<CreateStaticContainers>();
		yard.contTemplate = new Transform[5];
		// These five container templates are bare objects, with no body or collider, unlike the
		// block 10 containers built below.
		for (int i = 0; i < 5; i++) yard.contTemplate[i] = Obj("Container" + (i + 1), templates, 0, 0, 0).transform;

		// With a null parent the vehicle is a live object; it is then moved from the origin to
		// (420, 32, 313) and turned 90 degrees about y, so its forward +z points along +x.
		GameObject rs = ReachStackerVehicle(null);
		DriveReachStacker drive = rs.GetComponent<DriveReachStacker>();
		rs.transform.position = new Vector3(420, 32, 313);
		rs.transform.rotation = Quaternion.Euler(0, 90, 0);

		// the road truck and its trailer (templates); the safety bubble looks ahead of the cab
		GameObject trailer = Obj("Trailer", templates, 0, 0, 0);
		trailer.AddComponent<Rigidbody>();
		TrailerScript trailerScript = trailer.AddComponent<TrailerScript>();
		// The trailer's two wheel colliders stand 1.2 either side of its origin and 4 behind it,
		// with separate front and rear wheel transforms at z -3 and -5.
		trailerScript.leftWheelColl = WheelColl(trailer.transform, "LeftColl", -1.2f, -4);
		trailerScript.rightWheelColl = WheelColl(trailer.transform, "RightColl", 1.2f, -4);
		trailerScript.frontWheels = Obj("FrontWheels", trailer.transform, 0, 0.5f, -3).transform;
		trailerScript.rearWheels = Obj("RearWheels", trailer.transform, 0, 0.5f, -5).transform;
		GameObject truck = Obj("RoadTruck", templates, 0, 0, 0);
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<GlobalInterface>();
		DriveRoadTruck truckDrive = truck.AddComponent<DriveRoadTruck>();
		AIRoadTruck ai = truck.AddComponent<AIRoadTruck>();
		truckDrive.colliders.frontRightColl = WheelColl(truck.transform, "FrontRightColl", 1.2f, 2);
		truckDrive.colliders.frontLeftColl = WheelColl(truck.transform, "FrontLeftColl", -1.2f, 2);
		truckDrive.colliders.rearRightColl = WheelColl(truck.transform, "RearRightColl", 1.2f, -2);
		truckDrive.colliders.rearLeftColl = WheelColl(truck.transform, "RearLeftColl", -1.2f, -2);
		// Each front wheel is a steer pivot with the wheel as its child at the same place, so the
		// wheel follows the pivot.
		truckDrive.wheels.frontRightWheel_steer = Obj("FrontRightSteer", truck.transform, 1.2f, 0.5f, 2).transform;
		truckDrive.wheels.frontRightWheel_rot = Obj("FrontRightWheel", truckDrive.wheels.frontRightWheel_steer, 1.2f, 0.5f, 2).transform;
		truckDrive.wheels.frontLeftWheel_steer = Obj("FrontLeftSteer", truck.transform, -1.2f, 0.5f, 2).transform;
		truckDrive.wheels.frontLeftWheel_rot = Obj("FrontLeftWheel", truckDrive.wheels.frontLeftWheel_steer, -1.2f, 0.5f, 2).transform;
		truckDrive.wheels.rear = Obj("RearWheels", truck.transform, 0, 0.5f, -2).transform;
		truckDrive.Cam_Main = Cam("Cam_Main", truck.transform, 0, 5, -12, 10, 0);
		truckDrive.theTrailer = trailer;
		// trailerOffset -9 matches the ContainerPoint made 9 behind the truck's origin below.
		truckDrive.trailerOffset = -9;
		ai.TrackPoint = Obj("TrackPoint", truck.transform, 0, 0, 0).transform;
		ai.ContainerPoint = Obj("ContainerPoint", truck.transform, 0, 0, -9).transform;
		// The bubble trigger, 4 by 3 by 6, centred 1.5 up and 6 ahead, covers y 0 to 3 and z 3 to
		// 9, in front of the front wheels at z 2.
		ai.SafetyBubble = Obj("SafetyBubble", truck.transform, 0, 1.5f, 6);
		Box(ai.SafetyBubble, new Vector3(4, 3, 6), true);
		ai.SafetyBubble.AddComponent<VehicleCollision>();

		// the trucks' road: wait area, parking spot, exit; the Destroyer takes them at the exit
		GameObject network = new GameObject("TruckNetwork");
		network.AddComponent<NetworkScript>();
		network.AddComponent<CustomSplineController>();
		// The nodes sit at the wait, park and exit points of the header comment, each linked only
		// to the next; the exit's list holds one null entry.
		NetworkNodeScript wait = Node(network.transform, "WaitNode", 425, 380, true), park = Node(network.transform, "ParkNode", 480, 380, true);
		NetworkNodeScript exit = Node(network.transform, "ExitNode", 655, 430, false);
		wait.Adjacent = new GameObject[] { park.gameObject };
		park.Adjacent = new GameObject[] { exit.gameObject };
		exit.Adjacent = new GameObject[] { null };
		// The Destroyer trigger, 10 by 8 by 10, stands on the same point as ExitNode, (655, 430).
		Box(Obj("Destroyer", null, 655, 32, 430), new Vector3(10, 8, 10), true).gameObject.AddComponent<Destroyer>();

		// block 10: three containers stacked a row (levels 1 to 3, 2.61 apart), rows 4 to 9, in column 7
		// where PickContainer looks; it takes the top one
		for (int r = 4; r < 10; r++)
			for (int l = 1; l <= 3; l++)
			{
				// CalcContainerPosition takes block 10, row r, column 7 and level l. The names are
				// unique per row and level, so r 4 and l 3 give Block10Row4Level3. The loops make
				// 6 rows times 3 levels, 18 containers.
				Vector3 p = globals.CalcContainerPosition(10, r, 7, l);
				GameObject container = Obj("Block10Row" + r + "Level" + l, null, p.x, p.y, p.z);
				container.AddComponent<Rigidbody>();
				container.AddComponent<AudioSource>();
				// Each stacked container gets a rigidbody, an audio source and a ContainerScript
				// given the Cont2Con clip, plus a collider centred 1.3 up so its bottom is at p.
				container.AddComponent<ContainerScript>().aclip_Cont2Con = Sound("Cont2Con");
				Box(container, new Vector3(2.44f, 2.6f, 12.2f), false).center = new Vector3(0, 1.3f, 0);
			}

		coordinator.ReachStacker = rs;
		coordinator.RoadTruckTemplate = new Transform[] { truck.transform };
		// The minimap camera hangs 250 up over the yard centre's x and z.
		GameObject miniCam = Cam("MiniCam", null, 470, 250, 310, 90, 0);
		// The camera order is vehicle main, implement, minimap, and each gets the sepia effect;
		// reachCamera and miniCamera read the Camera components from two of these same Cam
		// results.
		coordinator.Cameras = new Transform[] { drive.Cam_Main.transform, drive.Cam_Implement.transform, miniCam.transform };
		foreach (Transform cam in coordinator.Cameras) cam.gameObject.AddComponent<SepiaToneEffect>();
		coordinator.reachCamera = drive.Cam_Main.GetComponent<Camera>();
		coordinator.miniCamera = miniCam.GetComponent<Camera>();
		coordinator.reticleTexture = Blank("Reticle");
		coordinator.arrowTexture = Blank("Arrow");
		coordinator.ulcTexture = Blank("ULC");
		coordinator.urcTexture = Blank("URC");
		coordinator.llcTexture = Blank("LLC");
		coordinator.lrcTexture = Blank("LRC");
		coordinator.minimapTexture = Blank("MinimapMarker");
	}

	/// <summary>The reach stacker, built facing +z at the origin (levels 2 and 4): the implement is
	/// 3.45 above a carried container, whose long side lies along the implement's x.</summary>
	static GameObject ReachStackerVehicle(Transform parent)
	{
		GameObject rs = Obj("ReachStacker", parent, 0, 0, 0);
		rs.AddComponent<Rigidbody>();
		rs.AddComponent<AudioSource>();
		// The body box is 3 wide, 4 high and 7 long, centred 2 up so its bottom is at the origin.
		Box(rs, new Vector3(3, 4, 7), false).center = new Vector3(0, 2, 0);
		rs.AddComponent<GlobalInterface>();
		DriveReachStacker drive = rs.AddComponent<DriveReachStacker>();
		rs.AddComponent<ReachStackerManual>();
		// The four wheel colliders stand at x ±1.2 and z ±2. The front wheel transforms are plain,
		// while each rear one is a steer pivot with its wheel as child.
		drive.colliders.frontRightColl = WheelColl(rs.transform, "FrontRightColl", 1.2f, 2);
		drive.colliders.frontLeftColl = WheelColl(rs.transform, "FrontLeftColl", -1.2f, 2);
		drive.colliders.rearRightColl = WheelColl(rs.transform, "RearRightColl", 1.2f, -2);
		drive.colliders.rearLeftColl = WheelColl(rs.transform, "RearLeftColl", -1.2f, -2);
		drive.wheels.frontRightWheel = Obj("FrontRightWheel", rs.transform, 1.2f, 0.5f, 2).transform;
		drive.wheels.frontLeftWheel = Obj("FrontLeftWheel", rs.transform, -1.2f, 0.5f, 2).transform;
		drive.wheels.rearRightWheel_steer = Obj("RearRightSteer", rs.transform, 1.2f, 0.5f, -2).transform;
		drive.wheels.rearRightWheel_rot = Obj("RearRightWheel", drive.wheels.rearRightWheel_steer, 1.2f, 0.5f, -2).transform;
		drive.wheels.rearLeftWheel_steer = Obj("RearLeftSteer", rs.transform, -1.2f, 0.5f, -2).transform;
		drive.wheels.rearLeftWheel_rot = Obj("RearLeftWheel", drive.wheels.rearLeftWheel_steer, -1.2f, 0.5f, -2).transform;
		// Boom, BoomExtend, BoomHead and Implement are each parented to the one before, so moving
		// a link carries the rest; the implement ends 3.45 up and 6 ahead.
		drive.boomHydrau = Obj("BoomHydrau", rs.transform, 0, 2, 0).transform;
		drive.boom = Obj("Boom", rs.transform, 0, 3.45f, 1).transform;
		drive.boomExtend = Obj("BoomExtend", drive.boom, 0, 3.45f, 1).transform;
		drive.boomHead = Obj("BoomHead", drive.boomExtend, 0, 3.45f, 6).transform;
		drive.Implement = Obj("Implement", drive.boomHead, 0, 3.45f, 6);
		// LeftSide sits at x -4.05 and RightSide at 3.93, both at the implement's height and z.
		drive.boomLeftExtension = Obj("LeftSide", drive.Implement.transform, -4.05f, 3.45f, 6).transform;
		drive.boomRightExtension = Obj("RightSide", drive.Implement.transform, 3.93f, 3.45f, 6).transform;
		// The left pair is at x -5.6 and the right at 5.4, 11 apart along x. The front and back
		// clamps are at z 6.13 and 4.33, 1.8 apart across. The four are centred on (-0.1, 5.23).
		drive.FrontLeftClamp = RsClamp("FrontLeftClamp", drive.boomLeftExtension, -5.6f, 6.13f);
		drive.BackLeftClamp = RsClamp("BackLeftClamp", drive.boomLeftExtension, -5.6f, 4.33f);
		drive.FrontRightClamp = RsClamp("FrontRightClamp", drive.boomRightExtension, 5.4f, 6.13f);
		drive.BackRightClamp = RsClamp("BackRightClamp", drive.boomRightExtension, 5.4f, 4.33f);
		drive.aclip_Lock = Sound("Lock");
		drive.aclip_NoLock = Sound("NoLock");
		// The main camera sits 6 up and 10 behind; the implement camera sits 4 up and 5 ahead.
		drive.Cam_Main = Cam("Cam_Main", rs.transform, 0, 6, -10, 10, 0);
		drive.Cam_Implement = Cam("Cam_Implement", rs.transform, 0, 4, 5, 20, 0);
		return rs;
	}

	/// <summary>A spreader clamp: a small trigger 1 below the implement, at x (across) and z (ahead).</summary>
	static Collider RsClamp(string name, Transform side, float x, float z)
	{
		// The y of 2.45 is fixed, 1 below the implement at 3.45. The 0.4 box spans 2.25 to 2.65,
		// reaching the top of a 2.6-high container standing at the vehicle's base.
		GameObject clamp = Obj(name, side, x, 2.45f, z);
		clamp.AddComponent<ImplementClamp>();
		return Box(clamp, new Vector3(0.4f, 0.4f, 0.4f), true);
	}
}
