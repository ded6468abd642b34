using UnityEngine;

/// <summary>
/// ShipContSpec for the container spec of the ship. This class is an element of ShipParseInfo
/// </summary>
[System.Serializable]
public class ShipContSpec{
	/// <summary>
	/// Parallel arrays indexed together: element i of contRows, contCols, contHei and contTypes
	/// describes one container, so all four must have the same length.
	/// </summary>
	public int[] contRows;
	public int[] contCols;
	public int[] contHei;
	public int[] contTypes;
}

/// <summary>
/// ShipParseInfo that defines a serializable class that stores the information about the ship
/// </summary>
[System.Serializable]
public class ShipParseInfo{
	public int numContainers;
	public Vector3 initPos;
	public float initHdg;
	public ShipContSpec[] contSpecs;
}

/// <summary>
/// CraneParseInfo that defines a serializable class that stores the information about the cranes
/// </summary>
[System.Serializable]
public class CraneParseInfo{
	/// <summary>
	/// Only the integer is stored here; it selects a crane model.
	/// </summary>
	public int model;
	public Vector3 initPos;
	public string name;
}

/// <summary>
/// VehicleParseInfo that defines a serializable class that stores the information about the external vehicles
/// </summary>
[System.Serializable]
public class VehicleParseInfo{
	public Vector3 initPos;
	public float initHdg;
}

/// <summary>
/// ContParseInfo that defines a serializable class that stores the information about the containers
/// </summary>
[System.Serializable]
public class ContParseInfo{
	/// <summary>
	/// Parallel arrays: index i across blocks, rows, cols and types describes one yard container,
	/// so their lengths must match.
	/// </summary>
	public int[] blocks;
	public int[] rows;
	public int[] cols;
	public int[] types;
}
