/*
 * Reports whether the string contains any of the given substrings, stopping at the first match; an
 * empty array gives false.
 */
using System;
using UnityEngine;
[Serializable]
public class StringTools
{
	public StringTools()
	{
	}

	public static bool stringContainsAny(string str, string[] arr)
	{
		int index = 0;
		int count = arr.Length;
		while (index < count)
		{
			if (str.IndexOf(arr[index]) != -1)
			{
				return true;
			}
			index++;
		}
		return false;
	}

	public virtual void Main()
	{
	}
}
