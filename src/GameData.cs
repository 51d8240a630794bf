// Static data of the game: release kind, version, web addresses, levels and unlocks.
using System;
using UnityEngine;

[System.Serializable]
public class GameData
{
	public static int RELEASE_DEMO = 0;

	public static int RELEASE_CONSUMER = 1;

	/// <summary>
	/// The shipped build is a consumer release; tests may set RELEASE_DEMO.
	/// </summary>
	public static int release = RELEASE_CONSUMER;

	public static int DISTRIBUTOR_NORRONOR = 0;

	public static int DISTRIBUTOR_STEAM = 1;

	/// <summary>
	/// The shipped build is distributed by Norronor (activation through the form); tests may set
	/// DISTRIBUTOR_STEAM.
	/// </summary>
	public static int distributor = DISTRIBUTOR_NORRONOR;

	public static float VERSION = 1.0f;

	/// <summary>
	/// Every web address is built on this base, which must end with "/". The environment variable
	/// GAME_WEB_URL replaces the default.
	/// </summary>
	private static string WEB_URL = getWebUrl();

	public static string WEB_VERSION_URL = WEB_URL + "version";

	public static string WEB_UPDATE_URL = WEB_URL + "update";

	public static string WEB_LIS_CHECK_URL = WEB_URL + "activate";

	private static string WEB_BUY_URL = WEB_URL + "buy";

	private static string WEB_AFTER_DEMO_URL = WEB_URL + "afterdemo";

	/// <summary>
	/// Level ids equal their index here, so getNextLevel can step by one.
	/// </summary>
	private static LevelData[] levels = new LevelData[]
	{
		new LevelData(0, "Level1", "Level 1", 0, false),
		new LevelData(1, "Level2", "Level 2", 0, false),
		new LevelData(2, "Level3", "Level 3", 0, false),
		new LevelData(3, "Level4", "Level 4", 0, false),
		new LevelData(4, "Level5", "Level 5", 0, false),
		new LevelData(5, "Level6", "Minigame", 0, true)
	};

	/// <summary>
	/// A demo release has only the first two levels.
	/// </summary>
	private static LevelData[] demoLevels = new LevelData[]
	{
		levels[0],
		levels[1]
	};

	public static int UNLOCK_TYPE_NEWCAR_1 = 0;

	public static int UNLOCK_TYPE_NEWCAR_2 = 1;

	public static int UNLOCK_TYPE_NEWCAR_3 = 2;

	/// <summary>
	/// Indexed by the unlock type: the school bus truck, the piggy truck and the formula truck.
	/// </summary>
	public static UnlockData[] unlocks = new UnlockData[]
	{
		new UnlockData(UNLOCK_TYPE_NEWCAR_1, "School Bus Truck", "BUSRIDE"),
		new UnlockData(UNLOCK_TYPE_NEWCAR_2, "Piggy Truck", "PIGGYBACK"),
		new UnlockData(UNLOCK_TYPE_NEWCAR_3, "Formula Truck", "CHEQUEREDFLAG")
	};

	private static string getWebUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_WEB_URL");
		if (string.IsNullOrEmpty(url)) return "http://www.norronor.example/";
		return url;
	}

	public static bool isDemoRelease()
	{
		return release == RELEASE_DEMO;
	}

	public static bool isConsumerRelease()
	{
		return release == RELEASE_CONSUMER;
	}

	public static bool isDistributedByNorronor()
	{
		return distributor == DISTRIBUTOR_NORRONOR;
	}

	public static bool isDistributedBySteam()
	{
		return distributor == DISTRIBUTOR_STEAM;
	}

	public static void openBuyGamePage()
	{
		Application.OpenURL(WEB_BUY_URL);
	}

	public static void openAfterDemoPage()
	{
		Application.OpenURL(WEB_AFTER_DEMO_URL);
	}

	public static LevelData[] getLevels()
	{
		if (isDemoRelease()) return demoLevels;
		return levels;
	}

	public static int getLevelAmount()
	{
		return getLevels().Length;
	}

	/// <summary>
	/// Null after the last level of this release.
	/// </summary>
	public static LevelData getNextLevel(int id)
	{
		LevelData[] current = getLevels();
		if (id + 1 >= current.Length) return null;
		return current[id + 1];
	}
}
