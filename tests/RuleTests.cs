using System;
using System.IO;
using UnityEngine;
using Xunit;

// The rules the race jobs rest on: saved results and the Top 5, medals, time strings, laps, the next level.
public class RuleTests
{
	[Fact]
	public void topFiveOrder()
	{
		fresh();
		Assert.True(HighScores.checkHighScore(0, 1, 50));
		HighScores.setPendingHighScoreName("A");
		HighScores.checkHighScore(0, 2, 60);
		HighScores.setPendingHighScoreName("B");
		// Between two times, and before an equal time.
		HighScores.checkHighScore(0, 3, 55);
		HighScores.setPendingHighScoreName("C");
		Assert.True(HighScores.checkHighScore(0, 4, 55));
		Assert.Equal(1, HighScores.getPendingHighScorePosition());
		HighScores.setPendingHighScoreName("D");
		HighScores.checkHighScore(0, 0, 70);
		Assert.Equal(new float[] { 50, 55, 55, 60, 70 }, HighScores.getHighScoreTimes(0));
		Assert.Equal(new string[] { "A", "D", "C", "B", "" }, HighScores.getHighScoreNames(0));
		// A full table: a slower time stays out, a faster one pushes the last place out.
		Assert.False(HighScores.checkHighScore(0, 0, 80));
		Assert.False(HighScores.hasPendingHighScore());
		Assert.True(HighScores.checkHighScore(0, 1, 45));
		Assert.True(HighScores.hasPendingHighScore());
		Assert.Equal(0, HighScores.getPendingHighScorePosition());
		HighScores.setPendingHighScoreName("E");
		Assert.Equal(new float[] { 45, 50, 55, 55, 60 }, HighScores.getHighScoreTimes(0));
		Assert.Equal(new string[] { "E", "A", "D", "C", "B" }, HighScores.getHighScoreNames(0));
		Assert.Equal(new int[] { 1, 1, 4, 3, 2 }, HighScores.getHighScoreCars(0));
		Assert.Equal(new float[5], HighScores.getHighScoreTimes(1));
	}

	[Fact]
	public void newSavedResult()
	{
		fresh();
		// The first medal on a level whose next level is shut is a first unlock.
		Assert.True(HighScores.newSavedResult(0, 0, 7, 2, false));
		// A slower run keeps the better time and medal, though it enters the Top 5.
		Assert.False(HighScores.newSavedResult(0, 0, 9, 3, true));
		Assert.Equal(7, HighScores.getTime(0, 0));
		Assert.Equal(2, HighScores.getMedal(0, 0));
		Assert.False(HighScores.newSavedResult(0, 0, 3, 0, true));
		Assert.Equal(3, HighScores.getTime(0, 0));
		Assert.Equal(0, HighScores.getMedal(0, 0));
		Assert.Equal(new float[] { 3, 7, 9, 0, 0 }, HighScores.getHighScoreTimes(0));
		// Without a medal nothing unlocks; each truck keeps its own result.
		Assert.False(HighScores.newSavedResult(1, 2, 12, 3, false));
		Assert.Equal(12, HighScores.getTime(1, 2));
		Assert.Equal(0, HighScores.getTime(1, 0));
		Assert.Equal("0:12:00", HighScores.getResultAsString(1, 2));
		Assert.Null(HighScores.getResultAsString(1, 0));
	}

	[Fact]
	public void medalsAndUnlocks()
	{
		fresh();
		Assert.Equal(3, HighScores.getBestMedal(0));
		Assert.Null(HighScores.getBestResultAsString(0));
		Assert.True(HighScores.isLevelUnlocked(0));
		Assert.False(HighScores.isLevelUnlocked(1));
		Assert.Equal(1, HighScores.getUnlockedLevelAmount());
		Assert.Equal(0, HighScores.getPlayerScore());
		// Best over the trucks: silver and the fastest time.
		HighScores.newSavedResult(0, 1, 5, 1, false);
		HighScores.newSavedResult(0, 2, 7.5f, 2, false);
		HighScores.newSavedResult(0, 3, 4.25f, 3, false);
		Assert.Equal(1, HighScores.getBestMedal(0));
		Assert.Equal(4.25f, HighScores.getBestTime(0));
		Assert.Equal("0:04:25", HighScores.getBestResultAsString(0));
		// Gold on level 3 opens level 4 only; the last level's next counts as open.
		HighScores.newSavedResult(2, 0, 3, 0, false);
		Assert.True(HighScores.isLevelUnlocked(1) && HighScores.isLevelUnlocked(3));
		Assert.False(HighScores.isLevelUnlocked(2) || HighScores.isPreviousLevelUnlocked(2) || HighScores.isNextLevelUnlocked(1));
		Assert.True(HighScores.isNextLevelUnlocked(5));
		Assert.Equal(3, HighScores.getUnlockedLevelAmount());
		Assert.Equal(1500, HighScores.getPlayerScore());
		Assert.False(HighScores.isAllLevelsPassed());
		HighScores.unlockAllLevels();
		Assert.True(HighScores.isAllLevelsPassed());
		Assert.Equal(6, HighScores.getUnlockedLevelAmount());
		Assert.Equal(1900, HighScores.getPlayerScore());
		Assert.False(HighScores.isAllMedalsGold());
		HighScores.makeAllLevelsGold();
		Assert.True(HighScores.isAllMedalsGold());
		Assert.Equal(6000, HighScores.getPlayerScore());
	}

	[Fact]
	public void saveAndLoad()
	{
		fresh();
		HighScores.newSavedResult(1, 3, 6.25f, 1, true);
		HighScores.setPendingHighScoreName("Zoë\tÅ 1");
		// Read back from the file, as the next run does.
		string file = Path.GetTempFileName();
		File.Copy(PlayerPrefs.path, file, true);
		PlayerPrefs.path = file;
		HighScores.start();
		Assert.Equal(6.25f, HighScores.getTime(1, 3));
		Assert.Equal(1, HighScores.getMedal(1, 3));
		Assert.Equal(3, HighScores.getMedal(1, 2));
		Assert.Equal(new string[] { "Zoë\tÅ 1", "", "", "", "" }, HighScores.getHighScoreNames(1));
		Assert.Equal(3, HighScores.getHighScoreCars(1)[0]);
		// The demo keeps its own results.
		GameData.release = GameData.RELEASE_DEMO;
		HighScores.start();
		Assert.Equal(0, HighScores.getTime(1, 3));
		GameData.release = GameData.RELEASE_CONSUMER;
		// A save of another version is ignored.
		PlayerPrefs.SetInt("SaveVersion", 7);
		HighScores.start();
		Assert.Equal(0, HighScores.getTime(1, 3));
		Assert.Equal(3, HighScores.getMedal(1, 3));
		Assert.Equal("", HighScores.getHighScoreNames(1)[0]);
	}

	[Fact]
	public void addResultMedals()
	{
		Play.start();
		Play.startRace();
		GameStateScript state = GameStateScript.main;
		AudioSource voice = state.announcer.audio;
		Assert.Equal(1, state.addResult(4, true));
		Assert.True(state.didUnlockLevel());
		Assert.Same(state.announcer.missionRecordSound, voice.lastOneShot);
		// With a Top 5 of faster times: the limits 4, 6 and 8 s are still inside their medal.
		for (int i = 0; i < 4; i++)
		{
			HighScores.checkHighScore(0, 0, 1);
		}
		float[] times = { 4.01f, 6, 6.01f, 8 };
		int[] places = { 2, 2, 3, 3 };
		for (int i = 0; i < times.Length; i++)
		{
			Assert.Equal(places[i], state.addResult(times[i], true));
			Assert.Same(state.announcer.missionSuccessSound, voice.lastOneShot);
		}
		Assert.False(state.didUnlockLevel());
		Assert.Equal(0, state.addResult(8.01f, true));
		Assert.Same(state.announcer.missionFailSound, voice.lastOneShot);
		Assert.Equal(6, state.resultAmount);
		Assert.Equal(0, HighScores.getMedal(0, 0));
	}

	[Fact]
	public void timeStrings()
	{
		Play.start();
		Assert.Equal("0:00:00", TimeTools.getTimeAsString(0));
		Assert.Equal("0:00:06", TimeTools.getTimeAsString(0.0625f));
		Assert.Equal("1:15:50", TimeTools.getTimeAsString(75.5f));
		Assert.Equal("62:05:25", TimeTools.getTimeAsString(3725.25f));
		InGameUIScript ui = Play.find<InGameUIScript>();
		Assert.Equal("00:00", ui.getSecondTimeString(0));
		Assert.Equal("04:06", ui.getSecondTimeString(4.0625f));
		Assert.Equal("1:15:50", ui.getSecondTimeString(75.5f));
		Assert.Equal("10:00:00", ui.getSecondTimeString(600));
	}

	[Fact]
	public void checkPointLaps()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		GameStateScript.main.lapAmount = 2;
		CheckPoints track = Play.find<CheckPoints>();
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Play.frames(20);
		// Right after the first checkpoint, the start, a reset starts the time over.
		Assert.Equal(1, track.tryReset());
		Play.frames(1);
		Assert.True(GameStateScript.main.currentTime < 0.05f);
		moveTo(car, -15);
		Assert.Equal(0, track.tryReset());
		moveTo(car, -30);
		// The last checkpoint ends the first lap: the first checkpoint is ahead again.
		moveTo(car, -45);
		Assert.Equal(1, track.currentLap);
		Assert.False(GameStateScript.main.isInResultScreen());
		Assert.Equal("CheckPoint1", car.checkPoint.name);
		moveTo(car, 0);
		moveTo(car, -15);
		moveTo(car, -30);
		Assert.False(GameStateScript.main.isInResultScreen());
		moveTo(car, -45);
		Assert.Equal(2, track.currentLap);
		Assert.True(GameStateScript.main.isInResultScreen());
		Assert.Equal(1, GameStateScript.main.resultAmount);
	}

	// On the ground the drive spins a wheel up to a cap; a reverse throttle brakes it, then turns it back.
	[Fact]
	public void wheelSpinCapAndBrake()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		Play.until(() => !GameStateScript.main.isInStartCountdown());
		Collision ground = new Collision();
		ground.collider = new GameObject("Terrain").AddComponent<BoxCollider>();
		ground.contacts = new ContactPoint[] { new ContactPoint { thisCollider = car.collBR, otherCollider = ground.collider, normal = Vector3.up } };
		Engine.SendMessageToObject(car.collBR.gameObject, "OnCollisionStay", ground);
		Engine.SetAxis("Vertical", 1);
		Play.frames(100);
		// Held near the cap of 30 forward; one step's torque may pass it.
		Assert.InRange(car.rigidBR.angularVelocity.z, 30, 45);
		Engine.SetAxis("Vertical", -1);
		Play.frames(10);
		Engine.SetAxis("Vertical", 0);
		// Braked, then turned back up to the reverse cap of 10.
		Assert.InRange(car.rigidBR.angularVelocity.z, -12, 0);
	}

	[Fact]
	public void nextLevel()
	{
		GameData.release = GameData.RELEASE_CONSUMER;
		Assert.Equal("Level2", GameData.getNextLevel(0).scene);
		Assert.Equal("Level6", GameData.getNextLevel(4).scene);
		Assert.Null(GameData.getNextLevel(5));
		GameData.release = GameData.RELEASE_DEMO;
		Assert.Equal("Level2", GameData.getNextLevel(0).scene);
		Assert.Null(GameData.getNextLevel(1));
		GameData.release = GameData.RELEASE_CONSUMER;
	}

	// Empty saved data of the full game.
	private static void fresh()
	{
		PlayerPrefs.path = Path.GetTempFileName();
		File.Delete(PlayerPrefs.path);
		GameData.release = GameData.RELEASE_CONSUMER;
		HighScores.start();
	}

	private static void moveTo(CarScript2D car, float x)
	{
		car.transform.position = new Vector3(x, 0, 0);
		Play.frames(2);
	}
}
