using System;
using UnityEngine;
using Xunit;

// One short test a job of ../shared/JOBS.md, through the scenes that host/ registers.
public class JobTests
{
	[Fact]
	public void race()
	{
		Play.start();
		CarScript2D car = Play.startRace();
		Play.raceToFinish();
		Assert.True(GameStateScript.main.isInResultScreen());
		Console.WriteLine("pos " + car.transform.position + " time " + GameStateScript.main.currentTime + " place " + GameStateScript.main.playerPlace + " best " + HighScores.getBestTime(0));
		Console.WriteLine(Program.screen());
	}
}
