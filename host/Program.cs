using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It registers the scenes, loads scene 0, runs the frames and
/// reads typed commands from standard input, printing the screen after each.
/// </summary>
public class Program
{
	public static int SETTLE_FRAMES = 10;
	public static int MAX_WAIT_FRAMES = 600;
	public static int DOWNLOAD_SECONDS = 10;

	public static void Main(string[] args)
	{
		start();
		Console.WriteLine(screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			string answer = command(line);
			if (answer != null)
			{
				Console.WriteLine(answer);
			}
		}
	}

	public static void start()
	{
		Engine.Reset();
		Scenes.register();
		Engine.LoadScene(0);
		wait(SETTLE_FRAMES);
	}

	// Runs one typed command; answers the screen, an error text, or null at the end.
	public static string command(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return null;
		}
		try
		{
			switch (words[0])
			{
				case "show":
					break;
				case "click":
					GUIRecorder.Click(int.Parse(words[1]));
					waitForChange();
					break;
				case "type":
					GUIRecorder.Type(int.Parse(words[1]), words.Length > 2 ? words[2] : "");
					waitForChange();
					break;
				case "slide":
					GUIRecorder.Slide(int.Parse(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture));
					waitForChange();
					break;
				case "key":
					Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					Engine.Frame();
					wait(SETTLE_FRAMES);
					break;
				case "hold":
					Engine.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
					wait(1);
					break;
				case "wait":
					wait(int.Parse(words[1]));
					break;
				case "quit":
					Engine.quit = true;
					return null;
				default:
					return "unknown command: " + words[0];
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			return "usage: show | click N | type N TEXT | slide N VALUE | key NAME | hold NAME VALUE | wait N | quit";
		}
		return Engine.quit ? null : screen();
	}

	public static void wait(int frames)
	{
		for (int i = 0; i < frames && !Engine.quit; i++)
		{
			Engine.Frame();
		}
	}

	// Runs frames until the controls shown differ from those before the action and no reply from a server is awaited, then a few more.
	public static void waitForChange()
	{
		string before = screen();
		Engine.Frame();
		for (int i = 0; i < MAX_WAIT_FRAMES && !Engine.quit && screen() == before; i++)
		{
			Engine.Frame();
		}
		DateTime end = DateTime.Now.AddSeconds(DOWNLOAD_SECONDS);
		while (Engine.Downloading && DateTime.Now < end && !Engine.quit)
		{
			System.Threading.Thread.Sleep(10);
			Engine.Frame();
		}
		wait(SETTLE_FRAMES);
	}

	// The numbered controls of the last OnGUI pass.
	public static string screen()
	{
		List<string> lines = new List<string>();
		lines.Add("-- " + Engine.SceneNames[Application.loadedLevel] + " --");
		foreach (GUIControl control in GUIRecorder.controls)
		{
			string content = control.image != null ? "[" + control.image.name + "]" : "\"" + control.text + "\"";
			lines.Add(control.number + " " + control.kind + " " + content + " " + control.style);
		}
		return string.Join("\n", lines);
	}
}
