/*
 * Decides whether the chosen quality is too high for the graphics card: at Fast or Fastest the
 * answer is false, and otherwise a detection shader the card cannot run, or a device name holding
 * a listed substring when the vendor name matches that list, gives true.
 */
using System;
using UnityEngine;
[Serializable]
public class GraphicsCardDetector
{
	[NonSerialized]
	private static string[] slowNvidiaCards = new string[11]
	{
		"asus v9520",
		"asus v9560",
		"geforce fx 51",
		"geforce fx 52",
		"geforce fx 55",
		"geforce fx 56",
		"geforce fx 57",
		"geforce fx go",
		"geforce pcx 53",
		"geforce pcx 57",
		"nv34map"
	};

	[NonSerialized]
	private static string[] slowIntelCards = new string[14]
	{
		" 915",
		" 945",
		" 965",
		" broadwater",
		" gma 900",
		" gma 950",
		" gma x3100",
		" 82915",
		" 82945",
		" 946g",
		" g33/",
		" g965",
		" q35 ",
		" q965/"
	};

	public GraphicsCardDetector()
	{
	}

	public static bool tooGoodQualityWithSluggishCard(Shader shaderDetectFragmentPrograms)
	{
		if (QualitySettings.currentLevel == QualityLevel.Fast || QualitySettings.currentLevel == QualityLevel.Fastest)
		{
			return false;
		}
		if (!shaderDetectFragmentPrograms.isSupported)
		{
			Debug.Log("Old graphics card detected");
			return true;
		}
		string text = SystemInfo.graphicsDeviceName.ToLower();
		string vendor = SystemInfo.graphicsDeviceVendor.ToLower();
		// Both names are lowercased first; the leading spaces in this list keep a model number
		// from matching inside a longer one, so a device name containing " 945g" matches while one
		// containing only "1945" does not.
		if (vendor.IndexOf("intel") != -1 && StringTools.stringContainsAny(text, slowIntelCards))
		{
			Debug.Log("Slow Intel card detected");
			return true;
		}
		if (vendor.IndexOf("nvidia") != -1 && StringTools.stringContainsAny(text, slowNvidiaCards))
		{
			Debug.Log("Slow NVIDIA card detected");
			return true;
		}
		return false;
	}

	public virtual void Main()
	{
	}
}
