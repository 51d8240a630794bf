/*
 * Lists a level's high scores from HighScores as rank, vehicle icon, name and time, using textures
 * from the assigned InGameUIScript. Its enable(LevelData) overload sets the level without counting
 * toward enabledTimes.
 */
using System;
using UnityEngine;
[Serializable]
public class DialogTop5 : Dialog
{
	public InGameUIScript ui;
	private LevelData level;
	public DialogTop5() : base(512, 400)
	{
	}
	public virtual void enable(LevelData level)
	{
		this.level = level;
		enabled = true;
	}
	public override void drawDialogContent()
	{
		dY += 10;
		GUI.Label(new Rect(dX + 120, dY, 250, 40), level.printableName, "largeText");
		dY += 30;
		GUI.Label(new Rect(dX + 120, dY + 40, ui.texTop5.width * 0.5f, ui.texTop5.height * 0.5f), ui.texTop5);
		dY += 100;
		dX += 40;
		string[] names = HighScores.getHighScoreNames(level.id);
		float[] times = HighScores.getHighScoreTimes(level.id);
		int[] cars = HighScores.getHighScoreCars(level.id);
		for (int i = 0; i < times.Length; i++)
		{
			float time = times[i];
			string name = names[i];
			string s = TimeTools.getTimeAsString(time);
			// Entries with a time of zero or less are blanked but still take a 30-unit row, so
			// ranks keep their places. A positive time with no name shows "No name".
			if (!(time > 0))
			{
				s = string.Empty;
				name = string.Empty;
			}
			else
			{
				if (name == string.Empty)
				{
					name = "No name";
				}
			}
			if (name != string.Empty)
			{
				GUI.Label(new Rect(dX + 25, dY, 200, 20), (i + 1) + ".", "LargeText");
				// cars[i] indexes texTrucks, so every stored car value must be a valid vehicle
				// type.
				GUI.Label(new Rect(dX + 280, dY + 2, 32, 32), ui.texTrucks[cars[i]]);
				GUI.Label(new Rect(dX + 50, dY, 200, 20), name, "LargeText");
				GUI.Label(new Rect(dX + 200, dY, 200, 20), s, "LargeText");
			}
			dY += 30;
		}
		dY += 50;
	}
	public override void Main()
	{
	}
}
