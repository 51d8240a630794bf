// State of the game on each scene's gameState object: selected level and truck, race flags, results and unlocks.
using System;
using UnityEngine;

[System.Serializable]
public class GameStateScript : MonoBehaviour
{
	public int lapAmount = 1;

	/// <summary>
	/// Degrees about y given to the truck at start and after a soft reset.
	/// </summary>
	public float playerRotation;

	/// <summary>
	/// Gold, silver and bronze limits in seconds.
	/// </summary>
	public float[] medalTimes;

	public AnnouncerAudioHandler announcer;

	/// <summary>
	/// The instance of the scene loaded last.
	/// </summary>
	public static GameStateScript main;

	public LevelData selectedLevel;

	/// <summary>
	/// 1 to 3 for a gold, silver or bronze medal, 0 without a medal.
	/// </summary>
	public int playerPlace;

	/// <summary>
	/// Number of results added in this scene.
	/// </summary>
	public int resultAmount;

	public int playerCrashedCars;

	public float currentTime;

	private int carType;

	private bool inGame;

	private bool inResultScreen;

	private bool paused;

	private bool inStartCountdown;

	private bool unlockedLevel;

	public virtual void Awake()
	{
		// The previous scene's instance is destroyed by the load, so it is tested as a plain
		// reference; its data is still readable.
		if ((object)main != null)
		{
			selectedLevel = main.selectedLevel;
			carType = main.carType;
		}
		main = this;
		CarScript2D.gameState = gameObject;
		CarScript.gameState = gameObject;
		CarScript2D.checkPoints = (CheckPoints)FindObjectOfType(typeof(CheckPoints));
		if (HighScores.savedResults == null)
		{
			HighScores.start();
		}
	}

	public virtual void Start()
	{
		// Only a level scene has a truck; the menu scene stays out of game.
		if (getCar() != null)
		{
			setInGame(true);
			InGameUIScript ui = (InGameUIScript)GetComponent(typeof(InGameUIScript));
			ui.start321Go();
		}
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && isInGame() && !isInResultScreen())
		{
			setPaused(!isPaused());
		}
	}

	public virtual bool isInGame()
	{
		return inGame;
	}

	public virtual void setInGame(bool value)
	{
		inGame = value;
	}

	public virtual bool isInResultScreen()
	{
		return inResultScreen;
	}

	public virtual void setInResultScreen(bool value)
	{
		inResultScreen = value;
	}

	public virtual bool isPaused()
	{
		return paused;
	}

	/// <summary>
	/// Also stops or restarts the game clock, so the race stands still while paused.
	/// </summary>
	public virtual void setPaused(bool value)
	{
		paused = value;
		Time.timeScale = value ? 0 : 1;
	}

	public virtual bool isInStartCountdown()
	{
		return inStartCountdown;
	}

	public virtual void setInStartCountdown(bool value)
	{
		inStartCountdown = value;
	}

	public virtual CarScript2D getCar()
	{
		return (CarScript2D)FindObjectOfType(typeof(CarScript2D));
	}

	public virtual void setSelectedLevel(LevelData level)
	{
		selectedLevel = level;
	}

	public virtual void setCarType(int type)
	{
		carType = type;
	}

	/// <summary>
	/// Medal codes are 0 gold, 1 silver, 2 bronze and 3 none. Example: limits 60, 80, 100 and time
	/// 70 give silver, so place 2.
	/// </summary>
	public virtual int addResult(float time, bool finished)
	{
		int medal = 3;
		if (finished)
		{
			for (int i = 0; i < 3; i++)
			{
				if (time <= medalTimes[i])
				{
					medal = i;
					break;
				}
			}
		}
		playerPlace = medal < 3 ? medal + 1 : 0;
		resultAmount++;
		unlockedLevel = HighScores.newSavedResult(selectedLevel.id, carType, time, medal, isNextLevelOpen(selectedLevel.id));
		// newSavedResult has just checked this run against the Top 5, so a pending high score is
		// this run's.
		if (HighScores.hasPendingHighScore())
		{
			announcer.playSound(announcer.missionRecordSound);
		}
		else if (medal < 3)
		{
			announcer.playSound(announcer.missionSuccessSound);
		}
		else
		{
			announcer.playSound(announcer.missionFailSound);
		}
		return playerPlace;
	}

	/// <summary>
	/// True when the last result opened the next level for the first time.
	/// </summary>
	public virtual bool didUnlockLevel()
	{
		return unlockedLevel;
	}

	public virtual bool isNextLevelOpen(int id)
	{
		return HighScores.isNextLevelUnlocked(id);
	}

	public virtual string getSavedResultAsString(int id)
	{
		return HighScores.getBestResultAsString(id);
	}

	private static string getUnlockKey(UnlockData unlock)
	{
		return "unlock" + unlock.type;
	}

	public virtual bool hasUnlock(UnlockData unlock)
	{
		return PlayerPrefs.GetInt(getUnlockKey(unlock), 0) == 1;
	}

	public virtual void setUnlock(UnlockData unlock)
	{
		PlayerPrefs.SetInt(getUnlockKey(unlock), 1);
	}

	public virtual void clearUnlock(UnlockData unlock)
	{
		PlayerPrefs.SetInt(getUnlockKey(unlock), 0);
	}

	public virtual UnityScript.Lang.Array getAllUsersUnlocks()
	{
		UnityScript.Lang.Array result = new UnityScript.Lang.Array();
		for (int i = 0; i < GameData.unlocks.Length; i++)
		{
			if (hasUnlock(GameData.unlocks[i]))
			{
				result.Push(GameData.unlocks[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Plays the scene's checkpoint sound from this object's AudioSource.
	/// </summary>
	public virtual void checkPointEntered(int checkPointId)
	{
		this.audio.Play();
	}

	/// <summary>
	/// 1 means the soft reset took the race back to its start, so every pickup comes back; 0
	/// changes nothing.
	/// </summary>
	public virtual void resetObjects(int checkPointId)
	{
		if (checkPointId != 1) return;
		var objects = FindObjectsOfType(typeof(Item));
		for (int i = 0; i < objects.Length; i++)
		{
			Item item = (Item)objects[i];
			item.isEnabled = true;
			item.renderer.enabled = true;
			for (int f = 0; f < item.disables.Length; f++)
			{
				item.disables[f].renderer.enabled = true;
			}
		}
	}
}
