/*
 * Builds one row of int slots, all set to 0. The slot count depends on n: 4 below 3, and 7 from 3
 * through 9. Above 9, numCols keeps its default of 0, so cols stays empty.
 */
using System;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ContRow
{
	public int numCols;

	public Array cols;

	public ContRow(int n)
	{
		if (n < 3)
		{
			numCols = 4;
		}
		else
		{
			if (n < 9)
			{
				numCols = 7;
			}
			else
			{
				if (n == 9)
				{
					numCols = 7;
				}
			}
		}
		cols = new Array();
		int num = default(int);
		num = 0;
		while (num < numCols)
		{
			int num2 = default(int);
			num2 = 0;
			cols.Add(num2);
			num = checked(num + 1);
		}
	}
}
