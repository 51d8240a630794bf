/*
 * Base of the menu scripts: each starts disabled, and MenuManager.changeMenu enables one and calls
 * its onShow and onHide.
 */
using System;
using UnityEngine;
[Serializable]
public class AbstractMenuHandler : MonoBehaviour
{
	public AbstractMenuHandler()
	{
	}

	public virtual void Awake()
	{
		this.enabled = false;
	}

	public virtual void onShow()
	{
	}

	public virtual void onHide()
	{
	}

	public virtual void Main()
	{
	}
}
