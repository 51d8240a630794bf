using System;
using UnityEngine;
[Serializable]
public class VersionUpdater : MonoBehaviour
{
	public VersionUpdater()
	{
	}

	[NonSerialized]
	private static bool isUpdateDone = false;

	[NonSerialized]
	private static bool needsUpdate = false;

	public virtual void Awake()
	{
		// The flag is static, so only the first VersionUpdater to wake in the process starts a
		// check; later instances and scene reloads skip it.
		if (!isUpdateDone)
		{
			isUpdateDone = true;
			checkUpdateAsync();
		}
	}

	public virtual bool isUpdateAvailable()
	{
		return needsUpdate;
	}

	public virtual void openWebUpdate()
	{
		Application.OpenURL(GameData.WEB_UPDATE_URL + "?version=" + GameData.VERSION);
	}

	public virtual void checkUpdateAsync()
	{
		Debug.Log("Checking for udpates");
		StartCoroutine("checkUpdate");
	}

	public virtual System.Collections.IEnumerator checkUpdate()
	{
		string url = GameData.WEB_VERSION_URL + "?version=" + GameData.VERSION;
		WWW www = new WWW(url);
		yield return www;
		// A reply containing "<" is treated as an error page rather than a version number, so
		// nothing is flagged for update in that case.
		if (www.error != null || www.data.IndexOf("<") != -1)
		{
			Debug.LogError("Update server did not respond correctly, assuming there is not update...");
		}
		else
		{
			// The server writes a dotted number, read the same in every culture; a non-numeric body
			// that has no "<" throws here and ends the coroutine without setting needsUpdate.
			float version = float.Parse(www.data, System.Globalization.CultureInfo.InvariantCulture);
			if (version > GameData.VERSION)
			{
				// Static, so the result is shared by every instance and stays true for the rest of
				// the process.
				needsUpdate = true;
			}
			Debug.Log("APP version: " + GameData.VERSION + " Server version = " + version);
		}
	}

	public virtual void Main()
	{
	}
}
