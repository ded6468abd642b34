/*
 * Builds a ContBlock of ContRow objects: n equal to 9 gives 10 rows, any other n gives 22, and
 * every row is built with the same n.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ContBlock
{
	public int numRows;

	public Array rows;

	public ContBlock(int n)
	{
		if (n == 9)
		{
			numRows = 10;
		}
		else
		{
			numRows = 22;
		}
		rows = new Array();
		object obj = null;
		obj = 0;
		while (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", obj, numRows)))
		{
			ContRow item = new ContRow(n);
			rows.Add(item);
			obj = RuntimeServices.InvokeBinaryOperator("op_Addition", obj, 1);
		}
	}
}
