/*
 * Search record for one node: its Transform, visited flag, predecessor Transform and distance.
 */
using System;

[Serializable]
	public class DJKNode
	{
		public UnityEngine.Transform node;

		public bool visited;

		public UnityEngine.Transform previous;

		public float dist;

		public DJKNode()
		{
		}
	}
