/*
 * Builds the ship level from code. It makes a ship with a Rigidbody given a starting velocity, and
 * a FillContainer fed five container templates kept under the inactive Templates root, plus a
 * Cargo child. It adds a Main Camera that follows the ship. A ShipAutoDrive is wired to that
 * camera, a new GUISkin, a Cranes marker and two tugboats made by Tug, each tug holding
 * back-references to itself and the ship.
 */
using UnityEngine;

public static partial class Scenes
{
	// ---- the ship scene ----
	static void Ship()
	{
		Transform templates = Templates();
		GameObject ship = Obj("Ship", null, 20, 32, -700);
		ship.transform.eulerAngles = new Vector3(0, 4, 0);
		Rigidbody body = ship.AddComponent<Rigidbody>();
		body.mass = 1000;
		// Forward is read after the 4-degree yaw is set, so the 10 units per second point along
		// that heading.
		body.velocity = 10 * ship.transform.forward;
		FillContainer fill = ship.AddComponent<FillContainer>();
		fill.contPreFab1 = Obj("Container20", templates, 0, 0, 0).transform;
		fill.contPreFab2 = Obj("Container40", templates, 0, 0, 0).transform;
		fill.contPreFab3 = Obj("Container45", templates, 0, 0, 0).transform;
		fill.contPreFab4 = Obj("ContainerReefer", templates, 0, 0, 0).transform;
		fill.contPreFab5 = Obj("ContainerTank", templates, 0, 0, 0).transform;
		fill.go = Obj("Cargo", ship.transform, 20, 32, -700);
		fill.numContainers = 60;

		GameObject cam = Cam("Main Camera", null, 60, 60, 300, 0, 0);
		cam.AddComponent<SmoothLookAt>();
		cam.AddComponent<PortCamControl>().target = ship.transform;

		ShipAutoDrive drive = ship.AddComponent<ShipAutoDrive>();
		drive.ship = ship;
		drive.tug1 = Tug("Tugboat1", ship, 60, 500, 184);
		drive.tug2 = Tug("Tugboat2", ship, 30, 520, 4);
		drive.theCam = cam.GetComponent<Camera>();
		drive.theSkin = new GUISkin();
		drive.theCraneLoc = Obj("Cranes", null, 95, 45, 470);
	}

	static GameObject Tug(string name, GameObject ship, float x, float z, float yaw)
	{
		// Tugs sit at height 29.7, a little below the ship's 32, each turned to its own yaw.
		GameObject tug = Obj(name, null, x, 29.7f, z);
		tug.transform.eulerAngles = new Vector3(0, yaw, 0);
		tug.AddComponent<Rigidbody>().mass = 100;
		tug.AddComponent<LineRenderer>();
		TugboatBehavior behavior = tug.AddComponent<TugboatBehavior>();
		behavior.me = tug;
		behavior.ship = ship;
		return tug;
	}
}
