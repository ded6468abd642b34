/*
 * Builds the crane level by creating objects and handing them to the components that run the game.
 * A container, a spreader and a straddle are made under the templates parent for other code to
 * copy; the crane, ship, lane markers, straddle network and yard are placed live. CraneControl
 * receives the crane's cart and its rigidbody, the cameras, the cable renderers, the sounds and
 * the spreader template. CraneArcadeCoordinator on the CraneGame object receives the crane, the
 * three cameras, the ship, the straddle and container templates and the start box. The one
 * container template also fills all five prefab slots of the yard generator.
 */
using UnityEngine;

public static partial class Scenes
{
	// ---- level 3: the crane game ----
	// Straddles start in the start box at (150, 32, 390) and bring containers along the lanes past
	// P1..P6 under the crane; the player sets them on the five targets of Ship1 (x 60, z 394.8 to
	// 405.2, y 33.7). The yard surface is y 32; a container stands on its origin and lies along x,
	// as the straddles bring them and the yard holds them, so the spreader's clamps lie along x too.
	static void Crane()
	{
		Transform templates = Templates();
		GameObject container = Obj("Container", templates, 0, 0, 0);
		container.AddComponent<Rigidbody>();
		// The box is 2.44 across, 2.6 high and 12.2 long on local z; centring it 1.3 up, half its
		// height, puts its bottom face on the origin.
		Box(container, new Vector3(2.44f, 2.6f, 12.2f), false).center = new Vector3(0, 1.3f, 0);

		GameObject startCam = Cam("StartCam", null, 150, 80, 300, 0, 0);
		startCam.AddComponent<SepiaToneEffect>();

		// The crane: the gantry travels along z, the cart (26 units out at rest) along its x.
		GameObject crane = Obj("Crane", null, 95, 32, 400);
		crane.AddComponent<GlobalInterface>();
		crane.AddComponent<AudioSource>();
		CraneControl control = crane.AddComponent<CraneControl>();
		crane.AddComponent<CraneManual>();
		control.theCrane = crane.transform;
		control.anim = crane.AddComponent<Animation>();
		// x 121 is the crane's 95 plus the 26 of reach at rest, and y 64 is 32 above the crane's
		// base; the cabin camera rides with the cart, the implement camera with the crane.
		GameObject cart = Obj("Cart", crane.transform, 121, 64, 400);
		control.wholeCart = cart.transform;
		control.wholeCartRigid = cart.AddComponent<Rigidbody>();
		control.CabinCamera = Obj("CabinCamera", cart.transform, 118, 62, 400);
		control.ImplementCamera = Obj("ImplementCamera", crane.transform, 118, 60, 400);
		control.lineR = Obj("HoistRope", crane.transform, 95, 32, 400).AddComponent<LineRenderer>();
		control.mainLineR = Obj("MainCable", cart.transform, 121, 64, 400).AddComponent<LineRenderer>();
		control.branding = new MeshRenderer[] { Obj("Branding", crane.transform, 95, 70, 400).AddComponent<MeshRenderer>() };
		control.aclip_Lock = Sound("Lock");
		control.aclip_NoLock = Sound("NoLock");
		control.implementTemplate = Spreader(templates);
		// CraneManual looks through the same cabin camera that CraneControl holds.
		crane.GetComponent<CraneManual>().myCamera = control.CabinCamera.transform;
		// The order is start, cabin, implement, and the arcade coordinator receives this same
		// array below.
		Transform[] cameras = { startCam.transform, control.CabinCamera.transform, control.ImplementCamera.transform };
		// The loop starts at 1 because the start camera came from Cam, whose results carry a
		// Camera (the reach stacker scene reads one with GetComponent), and it already got its
		// effect above; the cabin and implement cameras were made with Obj and get both here.
		for (int i = 1; i < cameras.Length; i++)
		{
			cameras[i].gameObject.AddComponent<Camera>();
			cameras[i].gameObject.AddComponent<SepiaToneEffect>();
		}

		GameObject ship = Obj("Ship1", null, 54.3f, 24, 400.65f);
		ship.transform.rotation = Quaternion.Euler(0, -90, 0);
		ship.AddComponent<FillContainer>();

		Obj("CraneEntry", null, 150, 32, 380);
		// P2 to P5 share the cart's x of 121 and step along z from 370 to 396, so they line up
		// under the cart's reach; P6 lies beyond them at z 430.
		Obj("P1", null, 135, 32, 375);
		Obj("P2", null, 121, 32, 370);
		Obj("P3", null, 121, 32, 380);
		Obj("P4", null, 121, 32, 388);
		Obj("P5", null, 121, 32, 396);
		Obj("P6", null, 121, 32, 430);
		GameObject network = new GameObject("StraddleNetwork");
		network.AddComponent<NetworkScript>();
		network.AddComponent<CustomSplineController>();
		// ToYard's Adjacent holds one null entry rather than none; FromCrane, at the cart's x past
		// P6, links only to ToYard, so the network has a single edge.
		NetworkNodeScript toYard = Node(network.transform, "ToYard", 200, 560, false);
		toYard.Adjacent = new GameObject[] { null };
		Node(network.transform, "FromCrane", 121, 450, true).Adjacent = new GameObject[] { toYard.gameObject };

		GameObject game = new GameObject("CraneGame");
		CraneArcadeCoordinator arcade = game.AddComponent<CraneArcadeCoordinator>();
		PauseMenu menu = game.AddComponent<PauseMenu>();
		game.AddComponent<Globals>();
		arcade.TheCrane = crane.transform;
		arcade.Cameras = cameras;
		arcade.Ship = ship;
		arcade.StraddleTemplate = Straddle(templates);
		arcade.ContainerTemplate = new Transform[] { container.transform };
		arcade.StartBox = Obj("StartBox", game.transform, 150, 32, 390);
		// The start box is a trigger 16 wide, 12 high and 20 long centred on (150, 32, 390), with
		// VehicleCollision on it.
		Box(arcade.StartBox, new Vector3(16, 12, 20), true);
		arcade.StartBox.AddComponent<VehicleCollision>();
		menu.myFile = Data("Instructions.txt");
		menu.KeyboardLayout = Blank("KeyboardLayout");
		menu.JoystickLayout = Blank("JoystickLayout");
		menu.StartCam = startCam.transform;

		GenContainersForYard yard = new GameObject("Yard").AddComponent<GenContainersForYard>();
		yard.liveGo = new GameObject("LiveContainers");
		yard.deadGo = new GameObject("StaticContainers");
		yard.liveContPreFab1 = yard.liveContPreFab2 = yard.liveContPreFab3 = yard.liveContPreFab4 = yard.liveContPreFab5 = container.transform;
		// Nine counts: three of 4, then six of 7.
		yard.numLiveContainers = new int[] { 4, 4, 4, 7, 7, 7, 7, 7, 7 };
	}

	/// <summary>The hook: a spreader along x whose four clamps reach a container hung 3.45 below it;
	/// the container proxy takes that place.</summary>
	static GameObject Spreader(Transform templates)
	{
		GameObject hook = Obj("Spreader", templates, 0, 0, 0);
		Transform left = Obj("LeftSide", hook.transform, 0, -1, -2.3f).transform;
		Transform right = Obj("RightSide", hook.transform, 0, -1, 2.3f).transform;
		// Each clamp sits at x ±5.8 and z ±1.1 under its side frame (z ±2.3), and a Lock marker is
		// parented to it at the same x and z, at y -1.
		Obj("Lock", Clamp("Snap1Collider", left, 5.8f, -1.1f), 5.8f, -1, -1.1f);
		Obj("Lock1", Clamp("Snap2Collider", right, 5.8f, 1.1f), 5.8f, -1, 1.1f);
		Obj("Lock2", Clamp("Snap3Collider", left, -5.8f, -1.1f), -5.8f, -1, -1.1f);
		Obj("Lock3", Clamp("Snap4Collider", right, -5.8f, 1.1f), -5.8f, -1, 1.1f);
		GameObject proxy = Obj("ContainerProxy", hook.transform, 0, -3.45f, 0);
		// The proxy box is long on x (12.2) and centred 1.3 up, so it spans y -3.45 to -0.85. The
		// clamps are centred at -1.15 and 0.3 high, spanning -1.3 to -1.0. With x inside ±6.1 and
		// z inside ±1.22, they fall within the proxy's top corners.
		Box(proxy, new Vector3(12.2f, 2.6f, 2.44f), true).center = new Vector3(0, 1.3f, 0);
		return hook;
	}

	/// <summary>A clamp just under its frame (the template stands at the origin).</summary>
	static Transform Clamp(string name, Transform frame, float x, float z)
	{
		// The clamp's y is its frame's world height less 0.15, half the 0.3 box, so its top meets
		// the frame: under LeftSide at y -1 it is centred at -1.15.
		GameObject clamp = Obj(name, frame, x, frame.position.y - 0.15f, z);
		Box(clamp, new Vector3(0.4f, 0.3f, 0.4f), true);
		clamp.AddComponent<ImplementClamp>();
		return clamp.transform;
	}

	/// <summary>A straddle facing +z (made facing -x), carrying along its length under the implement
	/// at 2.6, with its safety bubble ahead.</summary>
	static Transform Straddle(Transform templates)
	{
		GameObject straddle = Obj("Straddle", templates, 0, 0, 0);
		straddle.AddComponent<Rigidbody>();
		straddle.AddComponent<GlobalInterface>();
		DriveStraddle drive = straddle.AddComponent<DriveStraddle>();
		StraddleAI ai = straddle.AddComponent<StraddleAI>();
		// The spline controller gets a SplinePoint template made under the templates parent.
		straddle.AddComponent<CustomSplineController>().transformtemplate = Obj("SplinePoint", templates, 0, 0, 0).transform;
		ai.TrackPiont = Obj("TrackPoint", straddle.transform, 0, 0, 0).transform;
		// The bubble trigger, 6 by 10 by 6 centred at (0, 5, 10), covers z 7 to 13, just past the
		// front clamps at z 5.8.
		GameObject bubble = Obj("SafetyBubble", straddle.transform, 0, 5, 10);
		Box(bubble, new Vector3(6, 10, 6), true);
		bubble.AddComponent<VehicleCollision>();
		drive.Implement = Obj("Implement", straddle.transform, 0, 2.6f, 0).transform;
		// Here the clamps lie along z (x ±1.1, z ±5.8), each 0.15 under the implement at 2.6. They
		// are centred at 2.45 and reach 2.3 to 2.6, the top of a 2.6-high container standing at
		// the straddle's base.
		drive.FrontLeftClamp = Clamp("Snap1Collider", drive.Implement, -1.1f, 5.8f).GetComponent<Collider>();
		drive.FrontRightClamp = Clamp("Snap2Collider", drive.Implement, 1.1f, 5.8f).GetComponent<Collider>();
		drive.BackLeftClamp = Clamp("Snap3Collider", drive.Implement, -1.1f, -5.8f).GetComponent<Collider>();
		drive.BackRightClamp = Clamp("Snap4Collider", drive.Implement, 1.1f, -5.8f).GetComponent<Collider>();
		drive.CabinCamera = Cam("CabinCamera", straddle.transform, 0, 12, 3, 0, 0);
		drive.ImplementCamera = Cam("ImplementCamera", drive.Implement, 0, 2.6f, 0, 0, 0);
		drive.wheels.left1Wheel = Wheel(straddle, "WheelL1", -2, 5);
		drive.wheels.left2Wheel = Wheel(straddle, "WheelL2", -2, 2);
		drive.wheels.left3Wheel = Wheel(straddle, "WheelL3", -2, -2);
		drive.wheels.left4Wheel = Wheel(straddle, "WheelL4", -2, -5);
		drive.wheels.right1Wheel = Wheel(straddle, "WheelR1", 2, 5);
		drive.wheels.right2Wheel = Wheel(straddle, "WheelR2", 2, 2);
		drive.wheels.right3Wheel = Wheel(straddle, "WheelR3", 2, -2);
		drive.wheels.right4Wheel = Wheel(straddle, "WheelR4", 2, -5);
		// Only the outer wheels, at z 5 and -5, get WheelColliders; the inner ones at z 2 and -2
		// are transforms only.
		drive.colliders.left1Coll = drive.wheels.left1Wheel.gameObject.AddComponent<WheelCollider>();
		drive.colliders.left4Coll = drive.wheels.left4Wheel.gameObject.AddComponent<WheelCollider>();
		drive.colliders.right1Coll = drive.wheels.right1Wheel.gameObject.AddComponent<WheelCollider>();
		drive.colliders.right4Coll = drive.wheels.right4Wheel.gameObject.AddComponent<WheelCollider>();
		return straddle.transform;
	}

	static Transform Wheel(GameObject vehicle, string name, float x, float z) { return Obj(name, vehicle.transform, x, 0.5f, z).transform; }
}
