using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program as a user would: a fresh start with its own saved data, clicks on the
/// controls by their numbers, keys and held inputs, frames run through the engine stand-in.
/// </summary>
public class Play
{
	// A new start of the program with no saved progress and the first commit's static state.
	public static void start()
	{
		PlayerPrefs.path = Path.GetTempFileName();
		File.Delete(PlayerPrefs.path);
		HighScores.savedResults = null;
		GameStateScript.main = null;
		CPS.state = CPS.STATE_NOT_VERIFIED;
		CPS.setRetryVerification();
		CPS.ownError = false;
		GameData.release = GameData.RELEASE_CONSUMER;
		GameData.distributor = GameData.DISTRIBUTOR_NORRONOR;
		MenuManager.setStartFrom(MenuManager.START_FROM_SPLASH);
		Screen.SetResolution(1024, 768, true);
		QualitySettings.currentLevel = QualityLevel.Good;
		Program.start();
		frames(150);
	}

	public static void frames(int count)
	{
		Program.wait(count);
	}

	// Frames with an extra layout pass of the race GUI before each, as Unity sends OnGUI for more than one event a frame.
	public static void framesWithLayout(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Event.current.type = EventType.Layout;
			Engine.sendMessage(find<InGameUIScript>(), "OnGUI", null);
			Event.current.type = EventType.Repaint;
			frames(1);
		}
	}

	// Runs frames until the condition holds, at most a few seconds of real time (a reply from the web stand-in).
	public static void until(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!condition() && DateTime.Now < end)
		{
			Engine.Frame();
		}
		Assert.True(condition());
	}

	public static List<GUIControl> controls()
	{
		return GUIRecorder.controls;
	}

	public static bool shows(string text)
	{
		return controls().Exists(c => c.text != null && c.text.Contains(text));
	}

	// The button that a menu label names: MenuBuilder draws an empty button, then its label over it.
	public static int buttonFor(string label)
	{
		List<GUIControl> list = controls();
		int labelAt = list.FindIndex(c => c.kind == "Label" && c.text == label);
		Assert.True(labelAt >= 0, "no label \"" + label + "\" on the screen:\n" + Program.screen());
		for (int i = labelAt; i >= 0; i--)
		{
			if (list[i].kind == "Button")
			{
				return list[i].number;
			}
		}
		throw new Exception("no button under \"" + label + "\"");
	}

	public static void click(string label)
	{
		click(buttonFor(label));
	}

	public static void click(int number)
	{
		GUIRecorder.Click(number);
		frames(15);
	}

	public static int styled(string style)
	{
		GUIControl control = controls().Find(c => c.style == style);
		Assert.True(control != null, "no control of style " + style + " on the screen:\n" + Program.screen());
		return control.number;
	}

	public static void key(KeyCode key)
	{
		Engine.PressKey(key);
		frames(2);
	}

	public static T find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// Behind the licence check: the menu is opened directly, as the jobs' tests may.
	public static void openMenu(string objectName)
	{
		foreach (AbstractMenuHandler menu in UnityEngine.Object.FindObjectsOfType(typeof(AbstractMenuHandler)))
		{
			if (menu.name == objectName)
			{
				MenuManager.changeMenu(menu.gameObject);
			}
		}
		frames(15);
	}

	// From the level select to the start of a race of the first level with the first truck.
	public static CarScript2D startRace()
	{
		openMenu("LevelSelectMenu");
		click("Start Level");
		click(styled("carSelectImageNorronor"));
		frames(5);
		Assert.Equal("Level1", Engine.SceneNames[Application.loadedLevel]);
		return find<CarScript2D>();
	}

	// Holds the nitro from the end of the countdown until the race is over.
	public static void raceToFinish()
	{
		until(() => !GameStateScript.main.isInStartCountdown());
		Engine.SetAxis("Nitro1", 1);
		until(() => GameStateScript.main.isInResultScreen());
		Engine.SetAxis("Nitro1", 0);
		frames(10);
	}

	public static int freePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// The web server stand-in, built next to the tests (tests/bin/CONFIG/TFM -> stubs/WebServer/bin/CONFIG/TFM).
	public static Process webServer(int port, string version)
	{
		string dir = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
		string tfm = Path.GetFileName(dir);
		string config = Path.GetFileName(Path.GetDirectoryName(dir));
		string dll = Path.GetFullPath(Path.Combine(dir, "../../../../stubs/WebServer/bin", config, tfm, "WebServer.dll"));
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + " " + version);
		info.RedirectStandardOutput = true;
		Process server = Process.Start(info);
		Assert.StartsWith("listening", server.StandardOutput.ReadLine());
		return server;
	}
}
