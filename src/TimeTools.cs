/*
 * Formats seconds as minutes:seconds:hundredths, padding the last two parts to two digits but not
 * the minutes.
 */
using System;
using UnityEngine;
[Serializable]
public class TimeTools
{
	public TimeTools()
	{
	}

	public static string getTimeAsString(float totalTime)
	{
		int seconds = checked((int)totalTime);
		int minutes = seconds / 60;
		int restSeconds = seconds % 60;
		// Example: 75.25 gives 1 minute, 15 seconds and 25 hundredths, so "1:15:25".
		int hundredths = checked((int)(totalTime * 100 % 100));
		string text = string.Empty;
		text += minutes + ":";
		if (restSeconds < 10)
		{
			text += "0";
		}
		text += restSeconds;
		text += ":";
		if (hundredths < 10)
		{
			text += "0";
		}
		text += hundredths;
		return text;
	}

	public virtual void Main()
	{
	}
}
