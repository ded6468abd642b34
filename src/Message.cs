/*
 * Serializable data holder for message text, duration, active flag and start time.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Message
{
	public string text;
	public double duration;
	public bool active;
	public double startTime;

	public Message ()
	{
	}
}
