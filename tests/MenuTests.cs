/*
 * Drives the menu scene frame by frame through Play and checks what its GUI shows, what it prints
 * to the console and what it saves in PlayerPrefs. Tests that need a licence or version server
 * point a GameData URL at a free local port. That port is served either by the WebServer program
 * or by an in-process listener from serve. Where a test changes static state such as those URLs,
 * SystemInfo, the culture or VersionUpdater's private flags, it puts the old value back in a
 * finally block so later tests do not see the change. The helpers find controls in Play.controls()
 * by kind, text or image, and treat a control's number as its one-based position in that list.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The menu scene's jobs: start, main menu, activation, update check, settings, instructions.
public class MenuTests
{
	[Fact]
	public void splashThenMenu()
	{
		Play.start();
		Program.start();
		Assert.Equal("Splash", scene());
		// The splash must still be up after 50 frames, so a splash that leaves too early fails
		// here; the until then waits for the switch.
		Play.frames(50);
		Assert.Equal("Splash", scene());
		Play.until(() => scene() == Scenes.MENU_SCENE);
		Play.frames(5);
		Assert.True(Play.shows("Activate Game"));
	}

	[Fact]
	public void mainMenu()
	{
		Play.start();
		Assert.True(Play.shows("Activate Game") && Play.shows("Exit"));
		// Race, Settings and Instructions wait for a valid licence.
		Assert.False(Play.shows("Race") || Play.shows("Settings") || Play.shows("Instructions"));
		// Application.OpenURL prints "OpenURL: " and the address, so capturing the console shows
		// which link each logo opens.
		string printed = output(() =>
		{
			Play.click(imageButton("norronorLogo"));
			Play.click(imageButton("privotroLogo"));
		});
		Assert.Contains("OpenURL: http://www.norronor.example", printed);
		Assert.Contains("OpenURL: http://www.privotro.example", printed);
		Assert.False(Play.shows("may not be optimal"));
		// Marking the detection shader unsupported brings up the warning, which names the current
		// level; QualitySettings starts at Good.
		Play.find<MainMenuHandler>().cardDetectShader.isSupported = false;
		Play.frames(2);
		Assert.True(Play.shows("Selected Quality setting \"Good\" may not be optimal"));
		Play.click("Exit");
		// Application.Quit only sets Engine.quit, so that flag shows that Exit quit.
		Assert.True(Engine.quit);
	}

	// The slow cards by vendor and name; the low quality levels never warn.
	[Fact]
	public void slowCardWarning()
	{
		Play.start();
		// SystemInfo's fields are static and shared with other tests, so the originals are put
		// back in finally.
		string vendor = SystemInfo.graphicsDeviceVendor;
		string name = SystemInfo.graphicsDeviceName;
		try
		{
			// Each row is vendor, device name, and "y" where the warning is expected; the HD 4000
			// row expects none.
			string[,] cards = { { "Intel", "Intel GMA 950", "y" }, { "Intel", "Intel HD 4000", "" }, { "NVIDIA Corporation", "GeForce FX 5200", "y" } };
			for (int i = 0; i < cards.GetLength(0); i++)
			{
				SystemInfo.graphicsDeviceVendor = cards[i, 0];
				SystemInfo.graphicsDeviceName = cards[i, 1];
				Play.frames(2);
				Assert.Equal(cards[i, 2] == "y", Play.shows("may not be optimal"));
			}
			// The last card set still warned at Good; after dropping to Fast the warning must be
			// gone.
			QualitySettings.currentLevel = QualityLevel.Fast;
			Play.frames(2);
			Assert.False(Play.shows("may not be optimal"));
		}
		finally
		{
			SystemInfo.graphicsDeviceVendor = vendor;
			SystemInfo.graphicsDeviceName = name;
		}
	}

	[Fact]
	public void activateGame()
	{
		Play.start();
		// The WebServer program answers /activate with INVALID whatever is sent.
		int port = Play.freePort();
		string url = GameData.WEB_LIS_CHECK_URL;
		using (Process server = Play.webServer(port, "1.0"))
		{
			try
			{
				GameData.WEB_LIS_CHECK_URL = "http://127.0.0.1:" + port + "/activate";
				Play.click("Activate Game");
				Assert.False(Screen.fullScreen);
				Assert.True(Play.shows("Please enter your personal license code"));
				fill("KEY-1", "Ann", "ann@example.com");
				Play.click("Send Activation");
				// The reply comes from a background request, so the test waits with Play.until
				// instead of checking at once.
				Play.until(() => Play.shows("This license number is not valid."));
				Play.click("Continue");
				Play.click("Activate Game");
				Assert.True(Play.shows("Send Activation"));
				// The name and email are kept, the refused code is not: a new start fills the form with them.
				Application.LoadLevel(Scenes.MENU_SCENE);
				Play.frames(5);
				Play.click("Activate Game");
				// The fields run licence code, name, email, the same order fill types them in.
				Assert.Equal(new[] { "", "Ann", "ann@example.com" }, fields());
				Assert.False(CPS.isVerified());
			}
			finally
			{
				GameData.WEB_LIS_CHECK_URL = url;
				server.Kill();
			}
		}
	}

	[Fact]
	public void updateCheck()
	{
		// One port serves both halves: the first server is killed before the second starts on it.
		int port = Play.freePort();
		string versionUrl = GameData.WEB_VERSION_URL;
		using (Process server = Play.webServer(port, "2.5"))
		{
			try
			{
				GameData.WEB_VERSION_URL = "http://127.0.0.1:" + port + "/version";
				// Clears the once-a-process flag so this Play.start runs a check.
				setUpdater(false);
				string printed = output(() =>
				{
					Play.start();
					Play.until(() => Play.find<VersionUpdater>().isUpdateAvailable());
					Application.LoadLevel(Scenes.MENU_SCENE);
					Play.frames(20);
					// The "Update available!" button is behind the licence: this is its action.
					Play.find<VersionUpdater>().openWebUpdate();
				});
				// Splitting on the message gives one more part than it has occurrences, so 2 means
				// exactly one check even after the menu was loaded again.
				Assert.Equal(2, printed.Split("Checking for udpates").Length);
				Assert.Contains("Server version = 2.5", printed);
				Assert.Contains("OpenURL: " + GameData.WEB_UPDATE_URL + "?version=1", printed);
			}
			finally
			{
				server.Kill();
			}
		}
		// The same version as the game's: no update, also where the decimal separator is a comma.
		using (Process server = Play.webServer(port, "1.0"))
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// Under de-DE the dot is a group separator, so a culture-dependent parse of "1.0"
				// would give 10 and look newer; "Server version = 1" shows the reply was read and
				// printed with invariant rules.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				setUpdater(false);
				string printed = output(() =>
				{
					Play.start();
					Play.until(() => !Engine.Downloading);
					Play.frames(2);
				});
				Assert.Contains("Server version = 1", printed);
				Assert.False(Play.find<VersionUpdater>().isUpdateAvailable());
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
				GameData.WEB_VERSION_URL = versionUrl;
				// Marks the check done again so later starts in this process make no version
				// request.
				setUpdater(true);
				server.Kill();
			}
		}
	}

	[Fact]
	public void settingsMenu()
	{
		Play.start();
		Play.openMenu("SettingsMenu");
		Assert.True(Play.shows("You have not unlocked any extra features."));
		GUIRecorder.Slide(nth("HorizontalSlider", 0), 0.4f);
		GUIRecorder.Slide(nth("HorizontalSlider", 1), 0.6f);
		Play.frames(2);
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(0.6f, Play.find<BGMusicPlayer>().audio.volume);
		// The start size is 1024x768, so one step up picks the next entry of Screen.resolutions,
		// 1280x720.
		Play.click(knob("Resolution: ", "+"));
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		// One step up from Good gives Beautiful.
		Play.click(knob("Quality: ", "+"));
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Play.click(knob("Fullscreen: ", "-"));
		Assert.False(Screen.fullScreen);
		Assert.Equal("UNLOCKED!", code("busride"));
		Assert.True(Play.shows("+ School Bus Truck"));
		Play.click("Back to Main Menu");
		Assert.True(Play.shows("Activate Game"));
	}

	[Fact]
	public void instructionsMenu()
	{
		Play.start();
		Play.openMenu("InstructionsMenu");
		Assert.Equal("help0", Play.controls()[Play.styled("helpImage") - 1].text);
		string[] topics = { "Controls", "Special Features", "Credits", "Gameplay" };
		for (int i = 0; i < topics.Length; i++)
		{
			Play.click(topics[i]);
			// Topic i shows help image (i + 1) % 4: Controls gives help1, Special Features help2,
			// Credits help3, and Gameplay wraps to help0.
			Assert.Equal("help" + (i + 1) % 4, Play.controls()[Play.styled("helpImage") - 1].text);
		}
		Play.click("Return to main menu");
		Assert.True(Play.shows("Activate Game"));
	}

	// Each answer of the licence server, from a listener of this test.
	[Fact]
	public void licenceServerAnswers()
	{
		Play.start();
		int port = Play.freePort();
		string reply = null;
		string query = null;
		string url = GameData.WEB_LIS_CHECK_URL;
		// The handler runs on the listener's task, records each request's query and answers with
		// whatever reply holds at that moment, so each loop round sets reply before sending.
		HttpListener listener = serve(port, q => { query = q; return reply; });
		try
		{
			GameData.WEB_LIS_CHECK_URL = "http://127.0.0.1:" + port + "/activate";
			Play.click("Activate Game");
			fill("K 1&2", "Ann Doe", "ann@example.com");
			// Each row is the server's body and a piece of the message the dialog must show; an
			// HTML page around OK is taken as a network error.
			string[,] answers = {
				{ "OVERUSED", "used too many times" },
				{ "SERVERERROR", "temporary error" },
				{ "WHO?", "not valid" },
				{ "<html>OK</html>", "Network error" }
			};
			for (int i = 0; i < answers.GetLength(0); i++)
			{
				reply = answers[i, 0];
				Assert.Contains(answers[i, 1], send());
				Assert.False(CPS.isVerified());
				Play.click("Continue");
				Play.click("Activate Game");
			}
			// query keeps the last request's query; the form values are URL-encoded, so "K 1&2"
			// becomes "K+1%262" and "@" becomes "%40".
			Assert.Equal("?name=Ann+Doe&email=ann%40example.com&key=K+1%262&mhash=" + WebUtility.UrlEncode(CPS.calculateMachineHash()), query);
			// A fresh free port with no listener makes the request fail, which must also read as a
			// network error.
			GameData.WEB_LIS_CHECK_URL = "http://127.0.0.1:" + Play.freePort() + "/activate";
			Assert.Contains("Network error", send());
		}
		finally
		{
			// Resets the saved licence and deletes the prefs file so the name and email typed here
			// do not reach later tests.
			CPS.clearSavedLis();
			CPS.setRetryVerification();
			File.Delete(PlayerPrefs.path);
			GameData.WEB_LIS_CHECK_URL = url;
			listener.Close();
		}
	}

	// A saved licence with an empty field, or saved on another machine, is not taken at the start.
	[Fact]
	public void savedLicenceRefused()
	{
		Play.start();
		string[] keys = { "LC", "MH", "UN", "EM" };
		// Each round leaves one of the four keys unset; MH gets the real machine hash, so only the
		// missing key can be why the licence is refused.
		foreach (string empty in keys)
		{
			// Runs before each round so a key left out is not still set from an earlier round.
			CPS.clearSavedLis();
			foreach (string key in keys)
			{
				if (key != empty)
				{
					PlayerPrefs.SetString(key, key == "MH" ? CPS.calculateMachineHash() : "x");
				}
			}
			reloadRefused();
		}
		// The last round left out EM, so setting it along with a foreign MH gives a full set that
		// differs from a valid one only in the machine hash.
		PlayerPrefs.SetString("MH", "another machine");
		PlayerPrefs.SetString("EM", "x");
		reloadRefused();
	}

	[Fact]
	public void activationDialogs()
	{
		Play.start();
		int port = Play.freePort();
		int requests = 0;
		ManualResetEventSlim held = new ManualResetEventSlim();
		string url = GameData.WEB_LIS_CHECK_URL;
		// The handler counts requests and blocks on held for up to five seconds, keeping the game
		// in its waiting dialog while the asserts run.
		HttpListener listener = serve(port, q => { requests++; held.Wait(5000); return "INVALID"; });
		try
		{
			GameData.WEB_LIS_CHECK_URL = "http://127.0.0.1:" + port + "/activate";
			Play.click("Activate Game");
			Play.click("Send Activation");
			// Waiting for the reply: no way out of the dialog, no menu.
			Assert.True(Play.shows("Contacting license server..."));
			Assert.False(Play.shows("Continue") || Play.shows("Activate Game") || Play.shows("Exit"));
			// Releases the held request, which then answers INVALID.
			held.Set();
			Play.until(() => Play.shows("not valid"));
			Play.frames(20);
			Assert.True(Play.shows("not valid") && Play.shows("Continue"));
			Play.click("Continue");
			Play.frames(20);
			// Still one request: Continue and the frames after it must not send again.
			Assert.Equal(1, requests);
			Assert.True(Play.shows("Activate Game"));
			// Steam: no key in the registry off Windows, so "not installed" at the start and on Activate.
			GameData.distributor = GameData.DISTRIBUTOR_STEAM;
			Application.LoadLevel(Scenes.MENU_SCENE);
			Play.frames(20);
			Assert.True(Play.shows("not properly installed") && Play.shows("Continue"));
			Play.click("Continue");
			Play.click("Activate Game");
			Assert.True(Play.shows("not properly installed"));
			Assert.False(Play.shows("Send Activation"));
			// The Steam path must not contact the licence server.
			Assert.Equal(1, requests);
		}
		finally
		{
			// Set again so that a handler still blocked stops waiting when an assert failed before
			// the first Set.
			held.Set();
			GameData.WEB_LIS_CHECK_URL = url;
			listener.Close();
		}
	}

	[Fact]
	public void unlockCodes()
	{
		Play.start();
		Play.openMenu("SettingsMenu");
		// An accepted code replaces the typed text with its result; an unknown one is left as
		// typed.
		Assert.Equal("UNLOCKED!", code("ChequeredFlag"));
		Assert.Equal("NOTACODE", code("NOTACODE"));
		Play.frames(2);
		Assert.True(Play.shows("+ Formula Truck"));
		Assert.False(Play.shows("+ School Bus Truck"));
		Assert.Equal("CLEARED ALL", code("devreset"));
		Assert.True(Play.shows("You have not unlocked any extra features."));
		Assert.Equal("UNLOCKED ALL", code("DEVIWANTITALLNOW"));
		Assert.Equal(GameData.getLevelAmount(), HighScores.getUnlockedLevelAmount());
		Assert.Equal("ALL GOLD", code("DevIWantAllGoldNow"));
		HighScores.start();
		Assert.True(HighScores.isAllMedalsGold());
		// A saved name shows that DEVCLEARLIS empties the saved licence data.
		PlayerPrefs.SetString("UN", "Ann");
		Assert.Equal("CLEARED", code("DEVCLEARLIS"));
		Assert.Equal("", CPS.getSavedUsername());
		GameData.release = GameData.RELEASE_DEMO;
		Assert.Equal("Only in full game!", code("piggyback"));
		Play.frames(2);
		Assert.True(Play.shows("You have not unlocked any extra features."));
	}

	private static string scene()
	{
		return Engine.SceneNames[Application.loadedLevel];
	}

	private static int imageButton(string image)
	{
		return Play.controls().Find(c => c.kind == "Button" && c.image != null && c.image.name == image).number;
	}

	private static int nth(string kind, int index)
	{
		// index counts only controls of that kind, in list order; too few of them throws
		// ArgumentOutOfRangeException from the list indexer.
		return Play.controls().FindAll(c => c.kind == kind)[index].number;
	}

	// The small button under the sign in a settings row.
	private static int knob(string row, string sign)
	{
		// Finds the row's label, then the first Label holding the sign after it, then the nearest
		// Button at or before that sign; a missing row gives -1, which FindIndex rejects with
		// ArgumentOutOfRangeException.
		int at = Play.controls().FindIndex(c => c.text == row);
		at = Play.controls().FindIndex(at, c => c.kind == "Label" && c.text == sign);
		return Play.controls()[Play.controls().FindLastIndex(at, c => c.kind == "Button")].number;
	}

	// Types into the unlock field of the settings and returns what the field shows after.
	private static string code(string text)
	{
		GUIRecorder.Type(nth("TextField", 0), text);
		Play.frames(3);
		return Play.controls()[nth("TextField", 0) - 1].text;
	}

	private static void fill(params string[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			GUIRecorder.Type(nth("TextField", i), values[i]);
		}
		Play.frames(2);
	}

	private static string[] fields()
	{
		return Play.controls().FindAll(c => c.kind == "TextField").ConvertAll(c => c.text).ToArray();
	}

	// Sends the activation form and returns the result dialog's message once the reply is in.
	private static string send()
	{
		Play.click("Send Activation");
		Play.until(() => !Play.shows("Contacting license server"));
		return Play.controls().FindLast(c => c.kind == "TextArea").text;
	}

	private static void reloadRefused()
	{
		Application.LoadLevel(Scenes.MENU_SCENE);
		Play.frames(5);
		Assert.True(Play.shows("Activate Game"));
		Assert.False(CPS.isVerified());
	}

	private static string output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter text = new StringWriter();
		Console.SetOut(text);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally so a failing action does not leave the console captured for
			// later tests.
			Console.SetOut(old);
		}
		return text.ToString();
	}

	// VersionUpdater checks once a process; the test makes its start the first.
	private static void setUpdater(bool done)
	{
		// The fields are private statics reached by name; if one is renamed, GetField returns null
		// and SetValue throws NullReferenceException.
		typeof(VersionUpdater).GetField("isUpdateDone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, done);
		// Clearing needsUpdate too keeps the first half's result in updateCheck from carrying into
		// the second half.
		typeof(VersionUpdater).GetField("needsUpdate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	// Answers every request with the body that reply gives for its query.
	private static HttpListener serve(int port, Func<string, string> reply)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(() =>
		{
			// Requests are answered one at a time on this task, so a reply that blocks holds back
			// any later request.
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					// GetContext throws once the listener is closed, which ends the loop.
					return;
				}
				byte[] body = Encoding.UTF8.GetBytes(reply(context.Request.Url.Query));
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		});
		return listener;
	}
}
