/*
 * Hides or shows the system cursor, except in the editor, where it is left as it is.
 */
using System;
using UnityEngine;
[Serializable]
public class MouseTools : MonoBehaviour
{
	public MouseTools()
	{
	}

	public static void hideCursor()
	{
		if (!Application.isEditor)
		{
			Screen.showCursor = false;
		}
	}

	public static void showCursor()
	{
		if (!Application.isEditor)
		{
			Screen.showCursor = true;
		}
	}

	public virtual void Main()
	{
	}
}
