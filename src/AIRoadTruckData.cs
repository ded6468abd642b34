/*
 * Serializable data holders: a ship stack's row, column and count, and a crane move's targets,
 * obstacle clearance and state before waiting.
 */
using UnityEngine;

[System.Serializable]
public class ShipStackType {
    public int row;
    public int col;
    public int num;
}

[System.Serializable]
public class CraneSubTask {
    public float targX;
    public float targY;
    public float maxObstacleY;
    public float finalTargX;
    public float finalTargY;
    public CraneOpStates lastStateBeforeWait;
}
