/*
 * Tracks, in static fields shared by every instance, whether a user-entered lisCode has been
 * checked against GameData.WEB_LIS_CHECK_URL, and keeps the inputs in PlayerPrefs. sendActMsg
 * stores the inputs, saves name and email, then starts the sendActMsgToSrv coroutine. That
 * coroutine moves state to STATE_VERIFYING and then to STATE_LIS or STATE_NO_LIS, setting an error
 * flag on failure. checkForSavedLis restores STATE_LIS when a saved code and machine hash exist
 * and the hash still matches this machine. setRetryVerification resets state and the server-side
 * flags so a new attempt can start.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Text;
[Serializable]
public class CPS
  :
    MonoBehaviour
{
	public static int STATE_NOT_VERIFIED = 0;
	public static int STATE_VERIFYING = 1;
	public static int STATE_LIS = 2;
	public static int STATE_NO_LIS = 3;
	/// <summary>
	/// The state values are ordered, and hasReceivedActReply relies on both result states being
	/// greater than STATE_VERIFYING.
	/// </summary>
	public static int state = STATE_NOT_VERIFIED;
	public static bool hasNotStartedVerifying()
	{
		return state == STATE_NOT_VERIFIED;
	}
	public static bool isVerified()
	{
		return state == STATE_LIS || state == STATE_NO_LIS;
	}
	public static bool hasValidLis()
	{
		return state == STATE_LIS;
	}
	public static bool hasInvalidLis()
	{
		return state == STATE_NO_LIS;
	}
	public static void setHasInvalidLis()
	{
		state = STATE_NO_LIS;
		ownError = true;
	}
	public static string lisCode = null;
	public static string machineHash = null;
	public static string email = null;
	public static string userName = null;
	public static bool netError = false;
	public static bool serverError = false;
	public static bool overusedError = false;
	public static bool ownError = false;
	public static bool wasNetError()
	{
		return netError;
	}
	public static bool wasOverusedError()
	{
		return overusedError;
	}
	public static bool wasServerError()
	{
		return serverError;
	}
	public static bool wasOwnError()
	{
		return ownError;
	}
	public static void setRetryVerification()
	{
		// Clears the network, server and overuse flags but leaves ownError and the PlayerPrefs
		// entries untouched.
		state = STATE_NOT_VERIFIED;
		serverError = false;
		overusedError = false;
		netError = false;
	}
	public virtual void sendActMsg(string lisCode, string userName, string email)
	{
		CPS.userName = userName;
		CPS.lisCode = lisCode;
		CPS.email = email;
		machineHash = calculateMachineHash();
		// Name and email are saved before the request; the code and hash are written only once the
		// server answers OK.
		saveLis(false);
		StartCoroutine("sendActMsgToSrv");
	}
	public virtual bool isSendingActMsg()
	{
		return state == STATE_VERIFYING;
	}
	public virtual bool hasReceivedActReply()
	{
		return state > STATE_VERIFYING;
	}
	public virtual IEnumerator sendActMsgToSrv()
	{
		state = STATE_VERIFYING;
		// Each parameter is URL-escaped so characters such as spaces or & in a name cannot split
		// the query string.
		string url = GameData.WEB_LIS_CHECK_URL + "?name=" + WWW.EscapeURL(userName) + "&email=" + WWW.EscapeURL(email) + "&key=" + WWW.EscapeURL(lisCode) + "&mhash=" + WWW.EscapeURL(machineHash);
		WWW www = new WWW(url);
		yield return www;
		// A reply containing '<' anywhere, such as markup, is handled the same as a transport
		// error.
		if (www.error != null || www.data.IndexOf("<") != -1)
		{
			netError = true;
			state = STATE_NO_LIS;
		}
		else
		{
			// The reply must start with OK: "OK" passes, while " OK" with a leading space falls
			// through to STATE_NO_LIS.
			if (www.data.IndexOf("OK") == 0)
			{
				state = STATE_LIS;
				saveLis(true);
			}
			else
			{
				state = STATE_NO_LIS;
				if (www.data.IndexOf("OVERUSED") == 0)
				{
					overusedError = true;
				}
				if (www.data.IndexOf("SERVERERROR") == 0)
				{
					serverError = true;
				}
			}
		}
	}
	public virtual void checkForSavedLis()
	{
		// All four keys must be non-empty; clearSavedLis writes empty strings, so after it this
		// returns early and state is unchanged.
		if (PlayerPrefs.GetString("LC", string.Empty) == string.Empty || PlayerPrefs.GetString("MH", string.Empty) == string.Empty || PlayerPrefs.GetString("UN", string.Empty) == string.Empty || PlayerPrefs.GetString("EM", string.Empty) == string.Empty)
		{
			return;
		}
		string tmplic = PlayerPrefs.GetString("LC");
		string tmplic2 = PlayerPrefs.GetString("MH");
		// The stored hash must equal the current graphics-hardware string, so a new GPU or driver
		// version makes the saved code ignored.
		if (tmplic2 != calculateMachineHash())
		{
			return;
		}
		if (tmplic == string.Empty)
		{
			return;
		}
		lisCode = tmplic;
		machineHash = tmplic2;
		userName = getSavedUsername();
		email = getSavedEmail();
		state = STATE_LIS;
	}
	public static void saveLis(bool verified)
	{
		if (verified)
		{
			PlayerPrefs.SetString("LC", lisCode);
			PlayerPrefs.SetString("MH", machineHash);
		}
		// An empty name or email is stored as "unknown", and the static field is updated to match.
		if (userName == string.Empty)
		{
			userName = "unknown";
		}
		if (email == string.Empty)
		{
			email = "unknown";
		}
		PlayerPrefs.SetString("UN", userName);
		PlayerPrefs.SetString("EM", email);
	}
	public static void clearSavedLis()
	{
		PlayerPrefs.SetString("LC", string.Empty);
		PlayerPrefs.SetString("MH", string.Empty);
		PlayerPrefs.SetString("UN", string.Empty);
		PlayerPrefs.SetString("EM", string.Empty);
	}
	public static string getSavedUsername()
	{
		return PlayerPrefs.GetString("UN", string.Empty);
	}
	public static string getSavedEmail()
	{
		return PlayerPrefs.GetString("EM", string.Empty);
	}
	public static string calculateMachineHash()
	{
		// GPU vendor, name, version and memory size are joined with no separator and returned as
		// is, without hashing.
		string tmp = string.Empty + SystemInfo.graphicsDeviceVendor + string.Empty + SystemInfo.graphicsDeviceName + string.Empty + SystemInfo.graphicsDeviceVersion + string.Empty + SystemInfo.graphicsMemorySize;
		return tmp;
	}
	public virtual void Main()
	{
	}
}
