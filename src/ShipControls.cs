/*
 * Serializable pair of thrust and steer values, with no behaviour.
 */
using System;

[System.Serializable]
public class ShipControls
{
	public double thrust;
	public double steer;

	public ShipControls ()
	{
	}
}
