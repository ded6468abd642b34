/*
 * Holds a trajectory and the index of its next point.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveToInfo {
    public int nextPtIdx;
    public UnityScript.Lang.Array traj;
}
