/*
 * Tracks the object inside this trigger. AttachedTo is set on entry and refreshed on each stay,
 * and any exit clears it, even when another collider is still inside.
 */
using System;
using UnityEngine;

[Serializable]
public class ImplementClamp : MonoBehaviour
{
	public GameObject AttachedTo;

	public ImplementClamp()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		AttachedTo = other.gameObject;
	}

	public virtual void OnTriggerStay(Collider other)
	{
		AttachedTo = other.gameObject;
	}

	public virtual void OnTriggerExit(Collider other)
	{
		AttachedTo = null;
	}

	public virtual void Main()
	{
	}
}
