/*
 * Reads a string value under the current user's Windows registry, but only in the Windows player.
 * On other platforms it returns the default, and a missing key or value is logged before the
 * default is returned.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class WinRegistryManager
{
	public WinRegistryManager()
	{
	}

	public static bool isRegistryAvailable()
	{
		return Application.platform == RuntimePlatform.WindowsPlayer;
	}

	public static string getUserRegistryValue(string key, string defValue)
	{
		if (!isRegistryAvailable())
		{
			return defValue;
		}
		Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
		char c = "/"[0];
		string[] parts = key.Split(c);
		int index = 0;
		// All parts but the last are subkeys opened in turn; for "A/B/C" it opens A, then B inside
		// it, and reads value C from B.
		while (index < checked(Extensions.get_length((System.Array)parts) - 1))
		{
			registryKey = registryKey.OpenSubKey(parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, index)]);
			if (RuntimeServices.EqualityOperator(registryKey, null))
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Value of Registry Key ", key), " ("), parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, index)]), ") not found!"));
				return defValue;
			}
			index = checked(index + 1);
		}
		// A key with a single part reads that value straight from the current user root.
		string value = (string)RuntimeServices.Coerce(registryKey.GetValue(parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, checked(Extensions.get_length((System.Array)parts) - 1))]), typeof(string));
		if (null == value)
		{
			Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Value of Registry Key ", key), " ("), parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, checked(Extensions.get_length((System.Array)parts) - 1))]), ") not found!"));
			return defValue;
		}
		return value;
	}

	public virtual void Main()
	{
	}
}
