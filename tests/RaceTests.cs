using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 7 to 12 of ../shared/JOBS.md: level and truck select, the race, its HUD and pause, the results and the saved progress.
public class RaceTests
{
	[Fact]
	public void levelSelect()
	{
		Play.start();
		HighScores.newSavedResult(0, 0, 3.5f, 0, false);
		Play.openMenu("LevelSelectMenu");
		// Level 1 holds gold and its record, level 2 is open, the rest are locked.
		Assert.Equal(new string[] { "medal0", "medal3", "medal3", "medal3", "medal3", "medal3" }, images("medal"));
		Assert.True(Play.shows("Record:") && Play.shows("0:03:50") && Play.shows("Improve Your Time") && Play.shows("Start Level"));
		Assert.Equal(4, Play.controls().FindAll(c => c.style == "LargeButtonLocked").Count);
		Play.click("LOCKED");
		Play.click(icon("levelIcon2"));
		Assert.True(Play.shows("Improve Your Time"));
		// The Top 5 dialog; a level click while it is open only closes it.
		Play.click("Top 5");
		Assert.True(Play.shows("No name") && Play.shows("top5"));
		Play.click("Start Level");
		Assert.False(Play.shows("No name"));
		Assert.True(Play.shows("Improve Your Time"));
		// The mouse at the bottom edge scrolls down, at the top edge back up.
		CampaignMenuHandler campaign = Play.find<CampaignMenuHandler>();
		Input.mousePosition = new Vector3(400, 100, 0);
		Play.frames(10);
		float down = scroll(campaign);
		Input.mousePosition = new Vector3(400, 580, 0);
		Play.frames(5);
		float up = scroll(campaign);
		Input.mousePosition = Vector3.zero;
		Assert.True(down > 0 && up < down, "scroll " + down + " then " + up);
		// Level 2 goes to the truck select, and the truck to its scene.
		Play.click("Start Level");
		Assert.Equal(1, campaign.getLastPlayedLevelId());
		Play.click(Play.styled("carSelectImagePrivotro"));
		Play.frames(5);
		Assert.Equal("Level2", Engine.SceneNames[Application.loadedLevel]);
	}

	[Fact]
	public void truckSelect()
	{
		Play.start();
		Play.openMenu("CarSelectMenu");
		Assert.Equal(2, trucks().Length);
		foreach (UnlockData unlock in GameData.unlocks)
		{
			GameStateScript.main.setUnlock(unlock);
		}
		Play.openMenu("LevelSelectMenu");
		Play.click("Start Level");
		Assert.Equal(new string[] { "carSelectImagePrivotro", "carSelectImageExtraFormula", "carSelectImageExtraPiggy", "carSelectImageExtraSchoolbus", "carSelectImageNorronor" }, trucks());
		// The demo shows the extra trucks but does not race them.
		GameData.release = GameData.RELEASE_DEMO;
		Play.frames(2);
		Play.click(Play.styled("carSelectImageExtraSchoolbusDemo"));
		Assert.Equal(Scenes.MENU_SCENE, Engine.SceneNames[Application.loadedLevel]);
		GameData.release = GameData.RELEASE_CONSUMER;
		Play.click(Play.styled("carSelectImageExtraFormula"));
		Play.frames(5);
		Assert.Equal("Level1", Engine.SceneNames[Application.loadedLevel]);
		Play.raceToFinish();
		Assert.Equal(CarMenuHandler.FORMULA_TRUCK, HighScores.getHighScoreCars(0)[0]);
		Assert.True(HighScores.getTime(0, CarMenuHandler.FORMULA_TRUCK) > 0);
	}

	// The plain finish is JobTests.race; this covers the countdown, the resets and the checkpoint progress.
	// A level chosen, the truck chosen, a nitro run to the finish.
	[Fact]
	public void race()
	{
		Play.start();
		Play.startRace();
		Play.raceToFinish();
		Assert.True(GameStateScript.main.isInResultScreen());
		Assert.Equal(1, GameStateScript.main.playerPlace);
	}

	[Fact]
	public void raceResets()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		Engine.SetAxis("Vertical", 1);
		Play.frames(20);
		Assert.True(GameStateScript.main.isInStartCountdown());
		Assert.Equal(0, car.motor);
		Assert.Equal(Vector3.zero, car.transform.position);
		Assert.Equal(0, GameStateScript.main.currentTime);
		// The first checkpoint is the start: the second is ahead.
		Assert.Equal("CheckPoint2", car.checkPoint.name);
		// After "go" the input drives; past the second checkpoint the third is ahead.
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Engine.SetAxis("Nitro1", 1);
		Play.until(() => car.transform.position.x < -20);
		Engine.SetAxis("Vertical", 0);
		Engine.SetAxis("Nitro1", 0);
		Assert.Equal(1, car.motor);
		Assert.Equal("CheckPoint3", car.checkPoint.name);
		float time = GameStateScript.main.currentTime;
		Assert.True(time > 1);
		// Backspace: back to the checkpoint passed, stopped, without nitro, the race time kept.
		Play.key(KeyCode.Backspace);
		Assert.Equal(new Vector3(-15, 0, 0), car.transform.position);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
		Assert.Equal(0, car.nitroCounter);
		Assert.True(GameStateScript.main.currentTime >= time);
		// A Reset trigger: the stuck notice, then the same reset two seconds later.
		GameObject water = new GameObject("ResetWater");
		water.transform.position = new Vector3(-22, -10, 0);
		water.AddComponent<SphereCollider>().isTrigger = true;
		car.transform.position = water.transform.position;
		Play.frames(2);
		Assert.True(Play.shows("stuck"));
		Play.framesWithLayout(90);
		Assert.True(Play.shows("stuck")); // three seconds of repaints, shown until the reset
		Assert.Equal(new Vector3(-22, -10, 0), car.transform.position);
		Play.frames(15);
		Assert.Equal(new Vector3(-15, 0, 0), car.transform.position);
		Assert.False(Play.shows("stuck"));
		// R: the level loads again, from the countdown.
		Play.key(KeyCode.R);
		CarScript2D again = Play.find<CarScript2D>();
		Assert.NotSame(car, again);
		Assert.Equal(Vector3.zero, again.transform.position);
		Assert.True(GameStateScript.main.isInStartCountdown());
	}

	[Fact]
	public void hudAndPause()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		Assert.True(Play.shows("go123_3") && Play.shows("Time:") && Play.shows("00:00") && Play.shows("rpmGaugeNeedle") && Play.shows("nitroGaugeOn"));
		Assert.Equal(new string[] { "04:00", "06:00", "08:00" }, Play.controls().FindAll(c => c.style == "LargeText" && c.text.StartsWith("0") && c.text != "00:00").ConvertAll(c => c.text).ToArray());
		// The countdown takes three seconds of repaints, whatever other events OnGUI gets.
		Play.framesWithLayout(80);
		Assert.True(GameStateScript.main.isInStartCountdown());
		// Praise for speed, then for a flip landed on the wheels.
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Engine.SetAxis("Nitro1", 1);
		Play.until(() => Play.shows("praise2"));
		Engine.SetAxis("Nitro1", 0);
		car.rigidbody.angularVelocity = new Vector3(0, 0, 8);
		Play.frames(30);
		car.rigidbody.angularVelocity = Vector3.zero;
		Collision ground = new Collision();
		ground.collider = new GameObject("Terrain").AddComponent<BoxCollider>();
		ground.contacts = new ContactPoint[] { new ContactPoint { thisCollider = car.collFR, otherCollider = ground.collider, normal = Vector3.up } };
		Engine.SendMessageToObject(car.collFR.gameObject, "OnCollisionStay", ground);
		Play.until(() => Play.shows("praise1"));
		// Escape pauses: the clock stands still until Continue.
		Play.key(KeyCode.Escape);
		float time = GameStateScript.main.currentTime;
		Play.frames(20);
		Assert.Equal(time, GameStateScript.main.currentTime);
		Assert.True(Play.shows("Restart level") && Play.shows("Select other level") && Play.shows("Back to main menu"));
		Play.click("Continue");
		Assert.False(GameStateScript.main.isPaused());
		Assert.True(GameStateScript.main.currentTime > time);
		Play.key(KeyCode.Escape);
		Play.click("Restart level");
		Assert.NotSame(car, Play.find<CarScript2D>());
		Assert.True(GameStateScript.main.isInStartCountdown());
		Play.key(KeyCode.Escape);
		Play.click("Select other level");
		Assert.Equal(Scenes.MENU_SCENE, Engine.SceneNames[Application.loadedLevel]);
		Assert.True(Play.shows("Start Level"));
		Assert.Equal(1, Time.timeScale);
		Play.click("Start Level");
		Play.click(Play.styled("carSelectImageNorronor"));
		Play.key(KeyCode.Escape);
		Play.click("Back to main menu");
		Assert.Equal(Scenes.MENU_SCENE, Engine.SceneNames[Application.loadedLevel]);
		Assert.True(Play.shows("Activate Game"));
	}

	[Fact]
	public void results()
	{
		Play.start();
		Play.startRace();
		Play.raceToFinish();
		// Gold, level 2 opened for the first time, the record's row waiting for a name; Enter stores it.
		Assert.True(Play.shows("success") && Play.shows("medal0") && Play.shows("Next level unlocked!") && Play.shows("Level 2"));
		GUIRecorder.Type(nameField().number, "Ann");
		Play.frames(2);
		Play.key(KeyCode.Return);
		Assert.Equal("Ann", HighScores.getHighScoreNames(0)[0]);
		Assert.Null(nameField());
		Play.click("Race again!");
		Assert.True(GameStateScript.main.isInStartCountdown());
		Play.raceToFinish();
		// Level 2 is open already; the last name is offered again and a button stores it.
		Assert.True(Play.shows("Next level:"));
		Assert.Equal("Ann", nameField().text);
		Play.click("Race next level!");
		Assert.Equal(new string[] { "Ann", "Ann", "", "", "" }, HighScores.getHighScoreNames(0));
		Assert.Equal("Level2", Engine.SceneNames[Application.loadedLevel]);
		// Over the bronze limit: no medal and level 3 stays locked.
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Play.frames(400);
		Play.raceToFinish();
		Assert.Equal(0, GameStateScript.main.playerPlace);
		Assert.True(Play.shows("fail") && Play.shows("You need at least bronce medal") && Play.shows("Level 3"));
		Assert.False(Play.shows("Race next level!") || Play.shows("medal0"));
		Play.click("Select other level");
		Assert.True(Play.shows("Improve Your Time") && Play.shows("Start Level"));
		// The name offered again was stored; a Return with no place waiting for a name keeps it.
		Play.key(KeyCode.Return);
		Assert.Equal("Ann", HighScores.getHighScoreNames(1)[0]);
	}

	// The end of the demo and the award for gold on every level, each a dialog before the results.
	[Fact]
	public void resultsDialogs()
	{
		Play.start();
		HighScores.makeAllLevelsGold();
		Play.openMenu("LevelSelectMenu");
		Play.click("Improve Your Time");
		Play.click(Play.styled("carSelectImageNorronor"));
		Play.raceToFinish();
		Assert.True(Play.shows("awardFormula"));
		Assert.False(GameStateScript.main.hasUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_3]));
		Play.click("Continue");
		Assert.True(GameStateScript.main.hasUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_3]));
		Assert.True(Play.shows("Race again!"));
		// The demo's second and last level: the buy dialog, and the school bus truck for the demo player.
		Play.click("Select other level");
		GameData.release = GameData.RELEASE_DEMO;
		Play.frames(2);
		Play.click(buttonsFor("Improve Your Time")[1]);
		Play.click(Play.styled("carSelectImageNorronor"));
		Play.raceToFinish();
		Assert.True(Play.shows("buyFullGame") && Play.shows("Buy Full Game!"));
		Assert.True(GameStateScript.main.hasUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_1]));
		Play.click("Continue");
		Assert.False(Play.shows("buyFullGame") || Play.shows("Next level"));
		Play.click("Back to main menu");
		Assert.True(Play.shows("Buy Full Version!"));
	}

	[Fact]
	public void progressBetweenRuns()
	{
		Play.start();
		Play.openMenu("SettingsMenu");
		GUIRecorder.Slide(sliders()[0].number, 0.5f);
		GUIRecorder.Slide(sliders()[1].number, 0.25f);
		Play.frames(2);
		GameStateScript.main.setUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_2]);
		Play.startRace();
		Play.raceToFinish();
		GUIRecorder.Type(nameField().number, "Bo");
		Play.frames(2);
		Play.click("Select other level");
		Play.click("Start Level");
		string record = HighScores.getBestResultAsString(0);
		// A new run on the same saved file, read again from the disk.
		string file = Path.GetTempFileName();
		File.Copy(PlayerPrefs.path, file, true);
		PlayerPrefs.path = file;
		HighScores.savedResults = null;
		AudioListener.volume = 1;
		Program.start();
		Play.frames(150);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.25f, Play.find<BGMusicPlayer>().audio.volume);
		Play.openMenu("LevelSelectMenu");
		Assert.Equal(1, Play.find<CampaignMenuHandler>().getLastPlayedLevelId());
		Assert.True(Play.shows(record) && Play.shows("medal0") && Play.shows("Improve Your Time") && Play.shows("Start Level"));
		Play.click("Top 5");
		Assert.True(Play.shows("Bo"));
		Play.openMenu("CarSelectMenu");
		Assert.Contains("carSelectImageExtraPiggy", trucks());
	}

	private static string[] images(string prefix)
	{
		return Play.controls().FindAll(c => c.image != null && c.image.name.StartsWith(prefix)).ConvertAll(c => c.image.name).ToArray();
	}

	private static int[] buttonsFor(string label)
	{
		return Play.controls().FindAll(c => c.kind == "Label" && c.style == "largeText" && c.text == label).ConvertAll(c => c.number - 3).ToArray();
	}

	private static int icon(string name)
	{
		return Play.controls().Find(c => c.kind == "Button" && c.image != null && c.image.name == name).number;
	}

	private static string[] trucks()
	{
		return Play.controls().FindAll(c => c.kind == "Button" && c.style.StartsWith("carSelectImage")).ConvertAll(c => c.style).ToArray();
	}

	private static GUIControl nameField()
	{
		return Play.controls().Find(c => c.kind == "TextField");
	}

	private static GUIControl[] sliders()
	{
		return Play.controls().FindAll(c => c.kind == "HorizontalSlider").ToArray();
	}

	private static float scroll(CampaignMenuHandler campaign)
	{
		FieldInfo field = typeof(CampaignMenuHandler).GetField("scrollPosition", BindingFlags.Instance | BindingFlags.NonPublic);
		return ((Vector2)field.GetValue(campaign)).y;
	}
}
