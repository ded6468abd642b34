/*
 * Orders components by their GameObject names for IComparer-based sorting; both arguments must be
 * Components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NameComparer : IComparer
{
	public virtual int Compare (object trA, object trB)
	{
		return ((Component)trA).gameObject.name.CompareTo (((Component)trB).gameObject.name);
	}
}
