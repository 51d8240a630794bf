/*
 * Draws the settings screen on each OnGUI call through MenuBuilder. It shows volume sliders,
 * steppers for resolution, quality and fullscreen, a code field checked as the user types, and the
 * list of unlocked extras. Volumes are cached in fields for the sliders to compare against, while
 * resolution, quality and fullscreen are read from Unity on each pass. Unlocks are stored through
 * the GameStateScript on gameState.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class SetupMenuHandler : AbstractMenuHandler {

	public GameObject mainMenu;
	public GameObject gameState;
	
	private float mainVolume;
	private float musicVolume;
	
	/// <summary>
	/// Also receives status messages, which then appear in the code field.
	/// </summary>
	private string extraFeatureCode; // Feature unlocking code

	public Texture headerImage;
	public Texture headerBg;

	public SetupMenuHandler() {
		mainVolume = MasterVolume.getVolume();
		musicVolume = BGMusicPlayer.getMusicVolume();
		extraFeatureCode = "Write code here";
	}
	
	public void OnGUI() {
		int i;

		GameStateScript gs = (GameStateScript)gameState.GetComponent("GameStateScript");
		var unlockedItems = gs.getAllUsersUnlocks();
		
		MenuBuilder.startMenu(headerImage, headerBg, 500, -40);
		
		// submenu lighter background
		int bgHeight = (310 + (unlockedItems.length * 17));
		// Grows 17 pixels per unlocked item from a base of 310, so three items give 361. The
		// negative space then lays the controls over it.
		GUILayout.Box(string.Empty, "menuListBG", GUILayout.Width(480), GUILayout.Height(bgHeight));
		GUILayout.Space(bgHeight*-1);
		
		float newValue = (float)MenuBuilder.createHorizontalSlider("Master Volume:", mainVolume);
		// -1 is MenuBuilder's marker for an unchanged slider.
		if(newValue != -1) {
			mainVolume = newValue;
			MasterVolume.setVolume(newValue);
		}
		
		newValue = (float)MenuBuilder.createHorizontalSlider("Music Volume:", musicVolume);
		if(newValue != -1) {
			musicVolume = newValue;
			BGMusicPlayer.setMusicVolume(musicVolume);
		}
		
		GUILayout.Space(-8);
		
		newValue = MenuBuilder.createArrowButton("Resolution: ", Screen.width + "x" + Screen.height, "+", "-");
		
		if(newValue != 0) {
			Resolution[] resolutions = Screen.resolutions;
			
			// Stays 0 when the current size is not in the list.
			int index = 0;
			for(i=0; i<resolutions.Length; i++) {
				if(Screen.width == resolutions[i].width && Screen.height == resolutions[i].height) {
					Debug.Log("Current resolution is = "+resolutions[i].width + "x" + resolutions[i].height + " Index number is " +i);
					index = i;
					break;
				}
			}

			// Screen max-argument errors checking
			if(resolutions.Length > index + newValue && index + newValue > -1) {
				// The check above keeps steps inside the list: with 5 resolutions at index 4, "+"
				// gives 5 and nothing changes.
				Screen.SetResolution(resolutions[(int)(index+newValue)].width, resolutions[(int)(index+newValue)].height, Screen.fullScreen);
			}
		}

		


		newValue = MenuBuilder.createArrowButton("Quality: ", (QualitySettings.currentLevel) + string.Empty, "+", "-");
		if(newValue != 0) {
			if(newValue > 0) QualitySettings.IncreaseLevel();
			else QualitySettings.DecreaseLevel();
		}
		
		newValue = MenuBuilder.createArrowButton("Fullscreen: ", Screen.fullScreen ? "On" : "Off", "+", "-");
		if(newValue != 0) {
			// "+" forces fullscreen and "-" forces windowed, keeping the current size.
			if(newValue > 0) Screen.SetResolution(Screen.width, Screen.height, true);
			else Screen.SetResolution(Screen.width, Screen.height, false);
		}

		
		
		string newVal = MenuBuilder.createTextField("Unlock extra features:", extraFeatureCode, 25);
		if(newVal != null) {
			extraFeatureCode = newVal; // save new string value
			
			// Check for unlock codes
			for (i = 0; i < GameData.unlocks.Length; i++) {
				// Matching ignores case, and the whole typed text must equal a code.
				string tempCode = newVal.ToUpper();
				if (tempCode == GameData.unlocks[i].code.ToUpper()) {
					if (!GameData.isDemoRelease()) { // Demo version isn't allowed to unlock features
						gs.setUnlock(GameData.unlocks[i]);
						extraFeatureCode = "UNLOCKED!";
						MenuBuilder.audioPlayer.playPressSound();
					} else {
						extraFeatureCode = "Only in full game!";
					}
				}
			}
			// reset all available unlocks
			if (newVal.ToUpper() == "DEVRESET") {
				// Each developer code below replaces the field text with a status message.
				for (i = 0; i < GameData.unlocks.Length; i++) {
					gs.clearUnlock(GameData.unlocks[i]);
				}
				extraFeatureCode = "CLEARED ALL";
				MenuBuilder.audioPlayer.playPressSound();
			}
			// unlock all levels
			if (newVal.ToUpper() == "DEVIWANTITALLNOW") {
				HighScores.unlockAllLevels();
				extraFeatureCode = "UNLOCKED ALL";
				MenuBuilder.audioPlayer.playPressSound();
			}
			// award 5 stars to all levels
			if (newVal.ToUpper() == "DEVIWANTALLGOLDNOW") {
				HighScores.makeAllLevelsGold();
				// Saved at once; the unlock-all code above does not call save.
				HighScores.save();
				extraFeatureCode = "ALL GOLD";
				MenuBuilder.audioPlayer.playPressSound();
			}
			// Clear serial number from registery, for testing purposes
			if (newVal.ToUpper() == "DEVCLEARLIS") {
				CPS.clearSavedLis();
				extraFeatureCode = "CLEARED";
				MenuBuilder.audioPlayer.playPressSound();
			}
		}
		
		// print unlocked items
		GUILayout.BeginHorizontal();
		GUILayout.Space(280);
		GUILayout.BeginVertical();
		// Uses the list read at the start of this pass.
		if (unlockedItems.length == 0) {
			GUILayout.Label("You have not unlocked any extra features.");
		} else {
			GUILayout.Label("Unlocked extra features:");
			for( i = 0; i < unlockedItems.length; i++) {
				var item = (UnlockData) unlockedItems[i];
				GUILayout.Label("+ " + item.name);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		MenuBuilder.createSpace(20);
		
		// back to main menu
		if(MenuBuilder.createButton("Back to Main Menu")) MenuManager.changeMenu(mainMenu);
		
		MenuBuilder.endMenu();
	}
	
	/// <summary>
	/// Same null-when-unchanged rule as MenuBuilder.createTextField, with a 150-pixel label.
	/// </summary>
	public string createTextField(string name, string val, int size) {
		GUILayout.BeginHorizontal();
		MenuBuilder.createShadedLabel(name, 150, "largeText");
		string newVal = GUILayout.TextField(val, size);
		GUILayout.EndHorizontal();
		if(newVal != val) {
			MenuBuilder.audioPlayer.playSelectSound();
			return newVal;
		}
		return null;
	}
	
	/// <summary>
	/// Returns the new value, or -1 when unchanged.
	/// </summary>
	public double createSlider(string name, float val) {
		GUILayout.BeginHorizontal();
		MenuBuilder.createShadedLabel(name, 150, "largeText");
		double newVal = GUILayout.HorizontalSlider(val, 0.0f, 1.0f);
		GUILayout.EndHorizontal();
		if(newVal != val) {
			MenuBuilder.audioPlayer.playSelectSound();
			return newVal;
		}
		return -1;
	}
	
	public override void Main() {
	}
}
