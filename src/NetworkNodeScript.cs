/*
 * Holds a node's neighbour GameObjects, copies them into a UnityScript Array on Awake, flags the
 * node as an exit in Start when the first neighbour slot is empty, and draws the node and its
 * links as editor gizmos.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
	public class NetworkNodeScript : MonoBehaviour
	{
		public GameObject[] Adjacent;

		public UnityScript.Lang.Array Adjacents;

		public bool isEntry;

		public bool isExit;

		public NetworkNodeScript()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Awake()
		{
			Adjacents = new UnityScript.Lang.Array(Adjacent);
		}

		public virtual void Start()
		{
			if (Adjacent[0] == null)
			{
				isEntry = false;
				isExit = true;
			}
		}

		public virtual void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 2f);
			Gizmos.color = Color.blue;
			Vector3 marker = default(Vector3);
			int index = 0;
			// Drawing stops at the first null entry, so neighbours listed after a gap get no line.
			while (index < Adjacent.Length && Adjacent[RuntimeServices.NormalizeArrayIndex(Adjacent, index)] != null)
			{
				Gizmos.DrawLine(transform.position, Adjacent[RuntimeServices.NormalizeArrayIndex(Adjacent, index)].transform.position);
				// The cube sits 2 units from the neighbour along the line back toward this node,
				// showing which end the link starts from.
				marker = Adjacent[RuntimeServices.NormalizeArrayIndex(Adjacent, index)].transform.position + (transform.position - Adjacent[RuntimeServices.NormalizeArrayIndex(Adjacent, index)].transform.position).normalized * 2f;
				Gizmos.DrawCube(marker, new Vector3(1f, 1f, 1f));
				index++;
			}
		}

		public virtual void Main()
		{
		}
	}
