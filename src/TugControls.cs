/*
 * Holds thrust and steer values for a tug as doubles.
 */
using System;
using UnityEngine;

[Serializable]
public class TugControls
{
    public double thrust;
    public double steer;
}
