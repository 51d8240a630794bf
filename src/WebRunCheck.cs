/*
 * Asks a web page whether the program may run. check starts a coroutine that requests the URL with
 * the game version appended, and only a body starting with "OK" counts as yes. Callers poll
 * isChecking, isOKToRun and wasNetError, while setOKToRun marks the check done with a yes and
 * makes no request.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class WebRunCheck : MonoBehaviour
{
	private string url;

	private bool checking;

	private bool checkDone;

	private bool result;

	private bool netError;

	public WebRunCheck()
	{
		checking = false;
		checkDone = false;
		result = false;
		netError = false;
	}

	public virtual void setOKToRun()
	{
		checkDone = true;
		result = true;
	}

	public virtual bool isOKToRun()
	{
		if (!checkDone)
		{
			return false;
		}
		if (result)
		{
			return true;
		}
		return false;
	}

	public virtual bool wasNetError()
	{
		return netError;
	}

	public virtual bool isChecking()
	{
		return checking;
	}

	public virtual void check(string url)
	{
		this.url = url;
		StartCoroutine("checkCo");
	}

	public virtual System.Collections.IEnumerator checkCo()
	{
		// Once a check is running or done, further calls make no request, though check still
		// overwrites url.
		if (!checking && !checkDone)
		{
			checking = true;
			url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(url, "?version="), GameData.VERSION);
			WWW www = new WWW(url);
			yield return www;
			checkDone = true;
			checking = false;
			if (www.error != null)
			{
				result = false;
				netError = true;
			}
			else
			{
				Debug.Log(RuntimeServices.op_Addition("Response from press page: ", www.data));
				if (www.data.IndexOf("OK") == 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
