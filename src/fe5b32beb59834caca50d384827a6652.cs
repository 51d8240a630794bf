using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class VersionUpdater : MonoBehaviour
{
	public VersionUpdater()
	{
	}

	[NonSerialized]
	private static bool isUpdateDone = false;

	[NonSerialized]
	private static bool needsUpdate = false;

	public virtual void Awake()
	{
		VersionUpdater versionUpdater = this;
		// The flag is static, so only the first VersionUpdater to wake in the process starts a
		// check; later instances and scene reloads skip it.
		if (!isUpdateDone)
		{
			isUpdateDone = true;
			versionUpdater.checkUpdateAsync();
		}
	}

	public virtual bool isUpdateAvailable()
	{
		return needsUpdate;
	}

	public virtual void openWebUpdate()
	{
		Application.OpenURL(RuntimeServices.op_Addition(RuntimeServices.op_Addition(GameData.WEB_UPDATE_URL, "?version="), GameData.VERSION));
	}

	public virtual void checkUpdateAsync()
	{
		Debug.Log("Checking for udpates");
		StartCoroutine("checkUpdate");
	}

	public virtual System.Collections.IEnumerator checkUpdate()
	{
		string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(GameData.WEB_VERSION_URL, "?version="), GameData.VERSION);
		WWW www = new WWW(url);
		yield return www;
		// A reply containing "<" is treated as an error page rather than a version number, so
		// nothing is flagged for update in that case.
		if (www.error != null || !(www.data.IndexOf("<") == -1))
		{
			Debug.LogError("Update server did not respond correctly, assuming there is not update...");
		}
		else
		{
			// The server writes a dotted number, read the same in every culture; a non-numeric body
			// that has no "<" throws here and ends the coroutine without setting needsUpdate.
			float version = float.Parse(www.data, System.Globalization.CultureInfo.InvariantCulture);
			if (version > GameData.VERSION)
			{
				// Static, so the result is shared by every instance and stays true for the rest of
				// the process.
				needsUpdate = true;
			}
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("APP version: ", GameData.VERSION), " Server version = "), version));
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class AudioTriggerScript : MonoBehaviour
{
	public Collider colTo;

	public AudioSource stopSource;

	public AudioTriggerScript()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		// With no colTo set, any collider entering the trigger plays the sound.
		if (null == colTo || other == colTo)
		{
			this.audio.Play();
			if (null != stopSource)
			{
				stopSource.Stop();
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class BGMusicPlayer : MonoBehaviour
{
	private static float musicVolume;

	public BGMusicPlayer()
	{
	}

	public virtual void Awake()
	{
		// Loads the stored value into the static field before it is applied; default is 0.3 when
		// nothing was saved.
		getMusicVolume();
		this.audio.volume = musicVolume;
	}

	public static float getMusicVolume()
	{
		return (float)(musicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", 0.3f));
	}

	public static void setMusicVolume(float to)
	{
		PlayerPrefs.SetFloat("MUSIC_VOLUME", to);
		musicVolume = to;
		// Only active players in loaded scenes are updated; players created later pick up the
		// value in their own Awake.
		BGMusicPlayer[] players = (BGMusicPlayer[])UnityEngine.Object.FindObjectsOfType(typeof(BGMusicPlayer));
		int index = 0;
		int count = ((System.Array)players).Length;
		while (index < count)
		{
			players[index].audio.volume = to;
			index = checked(index + 1);
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class MasterVolume : MonoBehaviour
{
	private static float masterVolume;

	private static bool gotVolume;

	public MasterVolume()
	{
	}

	public virtual void Start()
	{
		getVolume();
		updateListeners();
	}

	public static float getVolume()
	{
		gotVolume = true;
		return (float)(masterVolume = PlayerPrefs.GetFloat("MASTER_VOLUME", 1f));
	}

	public static void setVolume(float to)
	{
		PlayerPrefs.SetFloat("MASTER_VOLUME", to);
		masterVolume = to;
		updateListeners();
	}

	public static void updateListeners()
	{
		bool flag = true;
		AudioListener[] listeners = (AudioListener[])UnityEngine.Object.FindObjectsOfType(typeof(AudioListener));
		// Until getVolume has been called once, masterVolume has not been loaded, so listeners are
		// left alone.
		if (gotVolume == flag)
		{
			int index = 0;
			int count = ((System.Array)listeners).Length;
			while (index < count)
			{
				// AudioListener.volume is global, so one assignment would do; the loop just
				// repeats it once per listener and does nothing when there are none.
				AudioListener.volume = masterVolume;
				index = checked(index + 1);
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class OneShotAudio : MonoBehaviour
{
	public OneShotAudio()
	{
	}

	public static AudioSource Play(AudioClip clip, Vector3 position, float volume, float rolloff)
	{
		GameObject gameObject = new GameObject("One shot audio");
		gameObject.transform.position = position;
		AudioSource audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.clip = clip;
		// Reads the master volume from PlayerPrefs on every call. Example: volume 0.5 with master
		// 0.8 plays at 0.4.
		audioSource.volume = (float)(volume * MasterVolume.getVolume());
		audioSource.rolloffFactor = rolloff;
		audioSource.Play();
		// The object is destroyed after the clip length, so clip must not be null and the returned
		// source is only valid until then.
		UnityEngine.Object.Destroy(gameObject, clip.length);
		return audioSource;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
[ExecuteInEditMode]
public class ObjectRotatorBillboard : MonoBehaviour
{
	private Camera cam;

	public Vector3 rotateBias;

	public ObjectRotatorBillboard()
	{
	}

	public virtual void Awake()
	{
		// Takes whichever active camera is found first; with none, Update does nothing.
		object[] array = UnityEngine.Object.FindObjectsOfType(typeof(Camera));
		if (Extensions.get_length((System.Array)array) > 0)
		{
			cam = (Camera)RuntimeServices.Coerce(array[0], typeof(Camera));
		}
	}

	public virtual void OnBecameVisible()
	{
		this.enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		this.enabled = false;
	}

	public virtual void Update()
	{
		if (null != cam)
		{
			// Resetting rotation first makes the biases apply to a fresh orientation each frame
			// instead of accumulating.
			base.transform.rotation = Quaternion.identity;
			// Faces along the camera's view direction rather than toward its position, so all
			// billboards stay parallel.
			base.transform.LookAt(cam.transform.forward + base.transform.position, base.transform.up);
			if (rotateBias.x != 0f)
			{
				base.transform.Rotate(Vector3.left * rotateBias.x);
			}
			if (!(rotateBias.y == 0f))
			{
				base.transform.Rotate(Vector3.forward * rotateBias.y);
			}
			if (!(rotateBias.z == 0f))
			{
				base.transform.Rotate(Vector3.up * rotateBias.z);
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
[ExecuteInEditMode]
public class ObjectRotatorLookAt : MonoBehaviour
{
	public Transform[] centerTo;

	public Transform lookAt;

	public Transform lookUp;

	public Vector3 rotateBias;

	public ObjectRotatorLookAt()
	{
	}

	public virtual void Update()
	{
		Vector3 vector = new Vector3(0f, 0f, 0f);
		int i = default(int);
		for (i = 0; i < Extensions.get_length((System.Array)centerTo); i = checked(i + 1))
		{
			Vector3 sum = vector;
			Transform[] array = centerTo;
			vector = (Vector3)(sum + array[RuntimeServices.NormalizeArrayIndex((System.Array)array, i)].position);
		}
		// With an empty centerTo this divides by zero and the position becomes NaN.
		vector = (Vector3)(vector / (float)Extensions.get_length((System.Array)centerTo));
		base.transform.position = vector;
		base.transform.rotation = Quaternion.identity;
		// Without lookUp, the up vector is taken after the reset to identity, so it is world up.
		Vector3 up = null != lookUp ? (Vector3)(lookUp.position - base.transform.position) : base.transform.up;
		base.transform.LookAt(lookAt.position, up);
		if (rotateBias.x != 0f)
		{
			base.transform.Rotate(Vector3.left * rotateBias.x);
		}
		if (!(rotateBias.y == 0f))
		{
			base.transform.Rotate(Vector3.forward * rotateBias.y);
		}
		if (!(rotateBias.z == 0f))
		{
			base.transform.Rotate(Vector3.up * rotateBias.z);
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
[ExecuteInEditMode]
public class ObjectScalerWobble : MonoBehaviour
{
	private Vector3 origScale;

	public Vector3 frequency;

	public Vector3 amount;

	public Vector3 offset;

	public ObjectScalerWobble()
	{
		frequency = new Vector3(1f, 1f, 1f);
		amount = new Vector3(0f, 0f, 0f);
		offset = new Vector3(0f, 0f, 0f);
	}

	public virtual void Awake()
	{
		origScale = base.transform.localScale;
	}

	public virtual void OnBecameVisible()
	{
		this.enabled = true;
	}

	public virtual void OnBecameInvisible()
	{
		this.enabled = false;
	}

	public virtual void Update()
	{
		ObjectScalerWobble objectScalerWobble = this;
		float wobbleScale = objectScalerWobble.getWobbleScale(origScale.x, frequency.x, amount.x, offset.x);
		Vector3 localScale = base.transform.localScale;
		localScale.x = wobbleScale;
		base.transform.localScale = localScale;
		wobbleScale = objectScalerWobble.getWobbleScale(origScale.y, frequency.y, amount.y, offset.y);
		localScale = base.transform.localScale;
		localScale.y = wobbleScale;
		base.transform.localScale = localScale;
		wobbleScale = objectScalerWobble.getWobbleScale(origScale.z, frequency.z, amount.z, offset.z);
		localScale = base.transform.localScale;
		localScale.z = wobbleScale;
		base.transform.localScale = localScale;
	}

	private float getWobbleScale(float orig, float freq, float amount, float offset)
	{
		// Zero amount keeps the axis at the scale captured in Awake.
		if ((float)0 == amount)
		{
			return (float)orig;
		}
		// Example: orig 1, amount 0.2, freq 2, offset 0 at time 0.785 gives 1 + sin(1.57)*0.2 =
		// 1.2.
		return (float)(orig + Mathf.Sin((Time.time + offset) * freq) * amount);
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class WebRunCheck : MonoBehaviour
{
	private string url;

	private bool checking;

	private bool checkDone;

	private bool result;

	private bool netError;

	public WebRunCheck()
	{
		checking = false;
		checkDone = false;
		result = false;
		netError = false;
	}

	/// <summary>
	/// Marks the check as passed without any request, and blocks any later checkCo from running.
	/// </summary>
	public virtual void setOKToRun()
	{
		checkDone = true;
		result = true;
	}

	public virtual bool isOKToRun()
	{
		if (!checkDone)
		{
			return false;
		}
		if (result)
		{
			return true;
		}
		return false;
	}

	public virtual bool wasNetError()
	{
		return netError;
	}

	public virtual bool isChecking()
	{
		return checking;
	}

	public virtual void check(string url)
	{
		this.url = url;
		StartCoroutine("checkCo");
	}

	public virtual System.Collections.IEnumerator checkCo()
	{
		// Repeated calls while a check is running or after one finished do nothing, though check()
		// still overwrites url.
		if (!checking && !checkDone)
		{
			checking = true;
			url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(url, "?version="), GameData.VERSION);
			WWW www = new WWW(url);
			yield return www;
			// Marked done before the result is known, so a failed request is never retried;
			// isOKToRun stays false and wasNetError reports why.
			checkDone = true;
			checking = false;
			if (www.error != null)
			{
				result = false;
				netError = true;
			}
			else
			{
				Debug.Log(RuntimeServices.op_Addition("Response from press page: ", www.data));
				// Only a body that starts with "OK" passes; "OK" later in the text still fails.
				if (www.data.IndexOf("OK") == 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class MouseTools : MonoBehaviour
{
	public MouseTools()
	{
	}

	public static void hideCursor()
	{
		if (!Application.isEditor)
		{
			Screen.showCursor = false;
		}
	}

	public static void showCursor()
	{
		if (!Application.isEditor)
		{
			Screen.showCursor = true;
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class StringTools
{
	public StringTools()
	{
	}

	public static bool stringContainsAny(string str, string[] arr)
	{
		int index = 0;
		int count = ((System.Array)arr).Length;
		while (index < count)
		{
			if (!(str.IndexOf(arr[index]) == -1))
			{
				return true;
			}
			index = checked(index + 1);
		}
		return false;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class TimeTools
{
	public TimeTools()
	{
	}

	public static string getTimeAsString(float totalTime)
	{
		// Truncates toward zero; hundredths are taken from the fractional part.
		int seconds = checked((int)totalTime);
		int minutes = seconds / 60;
		int restSeconds = seconds % 60;
		// Example: 75.456 gives "1:15:45"; minutes are not zero-padded.
		int hundredths = checked((int)(totalTime * (float)100 % (float)100));
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(minutes, ":"));
		if (restSeconds < 10)
		{
			text = RuntimeServices.op_Addition(text, "0");
		}
		text = RuntimeServices.op_Addition(text, restSeconds);
		text = RuntimeServices.op_Addition(text, ":");
		if (hundredths < 10)
		{
			text = RuntimeServices.op_Addition(text, "0");
		}
		text = RuntimeServices.op_Addition(text, hundredths);
		return text;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class WinRegistryManager
{
	public WinRegistryManager()
	{
	}

	public static bool isRegistryAvailable()
	{
		return Application.platform == RuntimePlatform.WindowsPlayer;
	}

	public static string getUserRegistryValue(string key, string defValue)
	{
		if (!isRegistryAvailable())
		{
			return defValue;
		}
		Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
		// Key paths use "/" as separator, e.g. "Software/Game/Name".
		char c = "/"[0];
		string[] parts = key.Split(c);
		int index = 0;
		// Every part but the last is a subkey path below HKEY_CURRENT_USER; the last part is the
		// value name.
		while (index < checked(Extensions.get_length((System.Array)parts) - 1))
		{
			registryKey = registryKey.OpenSubKey(parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, index)]);
			if (RuntimeServices.EqualityOperator(registryKey, null))
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Value of Registry Key ", key), " ("), parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, index)]), ") not found!"));
				return defValue;
			}
			index = checked(index + 1);
		}
		// A stored value of a non-string type cannot be coerced to string here.
		string value = (string)RuntimeServices.Coerce(registryKey.GetValue(parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, checked(Extensions.get_length((System.Array)parts) - 1))]), typeof(string));
		if (null == value)
		{
			Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Value of Registry Key ", key), " ("), parts[RuntimeServices.NormalizeArrayIndex((System.Array)parts, checked(Extensions.get_length((System.Array)parts) - 1))]), ") not found!"));
			return defValue;
		}
		return value;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class AbstractMenuHandler : MonoBehaviour
{
	public AbstractMenuHandler()
	{
	}

	public virtual void Awake()
	{
		// Menus start disabled; only MenuManager.changeMenu enables them.
		this.enabled = false;
	}

	public virtual void onShow()
	{
	}

	public virtual void onHide()
	{
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class GraphicsCardDetector
{
	[NonSerialized]
	private static string[] slowNvidiaCards = new string[11]
	{
		"asus v9520",
		"asus v9560",
		"geforce fx 51",
		"geforce fx 52",
		"geforce fx 55",
		"geforce fx 56",
		"geforce fx 57",
		"geforce fx go",
		"geforce pcx 53",
		"geforce pcx 57",
		"nv34map"
	};

	[NonSerialized]
	private static string[] slowIntelCards = new string[14]
	{
		" 915",
		" 945",
		" 965",
		" broadwater",
		" gma 900",
		" gma 950",
		" gma x3100",
		" 82915",
		" 82945",
		" 946g",
		" g33/",
		" g965",
		" q35 ",
		" q965/"
	};

	public GraphicsCardDetector()
	{
	}

	public static bool tooGoodQualityWithSluggishCard(Shader shaderDetectFragmentPrograms)
	{
		// Low quality levels are never reported as too demanding, whatever the card.
		if (QualitySettings.currentLevel == QualityLevel.Fast || QualitySettings.currentLevel == QualityLevel.Fastest)
		{
			return false;
		}
		if (!shaderDetectFragmentPrograms.isSupported)
		{
			Debug.Log("Old graphics card detected");
			return true;
		}
		string text = SystemInfo.graphicsDeviceName.ToLower();
		string vendor = SystemInfo.graphicsDeviceVendor.ToLower();
		// Substring checks on the lower-cased device name; the leading spaces in the Intel list
		// keep the model numbers from matching inside longer numbers.
		if (!(vendor.IndexOf("intel") == -1) && StringTools.stringContainsAny(text, slowIntelCards))
		{
			Debug.Log("Slow Intel card detected");
			return true;
		}
		if (!(vendor.IndexOf("nvidia") == -1) && StringTools.stringContainsAny(text, slowNvidiaCards))
		{
			Debug.Log("Slow NVIDIA card detected");
			return true;
		}
		return false;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
[ExecuteInEditMode]
public class MenuManager : MonoBehaviour
{
	private static AbstractMenuHandler activeMenu;

	public UIAudioPlayer audioPlayer;

	public GameObject firstMenu;

	public GameObject firstMenuLevelSelect;

	public GUISkin skin;

	public MenuManager()
	{
	}

	public static int START_FROM_SPLASH = 0;

	public static int START_FROM_LEVEL_SELECT = 1;

	public static int startFrom = START_FROM_SPLASH;

	public virtual void Awake()
	{
		MenuBuilder.audioPlayer = audioPlayer;
		// The first menu is always shown, even when level select is requested, so its onShow and
		// onHide both run.
		changeMenu(firstMenu);
		if (startFrom == START_FROM_LEVEL_SELECT)
		{
			changeMenu(firstMenuLevelSelect);
		}
		MenuBuilder.skin = skin;
		// The start request is used once; the next load starts from the splash again unless set
		// anew.
		startFrom = START_FROM_SPLASH;
	}

	public static void setStartFrom(int to)
	{
		startFrom = to;
	}

	public static void changeMenu(GameObject to)
	{
		if (null != activeMenu)
		{
			activeMenu.enabled = false;
			activeMenu.onHide();
		}
		// A GameObject without an AbstractMenuHandler leaves no active menu after the previous one
		// was hidden.
		activeMenu = (AbstractMenuHandler)to.GetComponent(typeof(AbstractMenuHandler));
		if (null == activeMenu)
		{
			Debug.LogWarning(RuntimeServices.op_Addition("Menu script not found from ", to));
			return;
		}
		activeMenu.enabled = true;
		activeMenu.onShow();
		MenuBuilder.startMenuAnimation();
	}

	public static void hideAllMenus()
	{
		// Throws if no menu is active; onHide is not called here.
		activeMenu.enabled = false;
		activeMenu = null;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class MovietextureScript : MonoBehaviour
{
	public bool playOnAwake;

	public bool loop;

	public bool playSound;

	public Material lowQualityMaterial;

	public MovietextureScript()
	{
	}

	public virtual void Awake()
	{
		MovietextureScript movietextureScript = this;
		// Low quality levels swap in the static material and never set up looping or start
		// playback.
		if (QualityLevel.Fastest == QualitySettings.currentLevel || QualityLevel.Fast == QualitySettings.currentLevel)
		{
			base.renderer.material = lowQualityMaterial;
			return;
		}
		if (loop)
		{
			// The material's main texture must be a MovieTexture, or the cast fails.
			MovieTexture movieTexture = (MovieTexture)RuntimeServices.Coerce(base.renderer.material.mainTexture, typeof(MovieTexture));
			movieTexture.loop = true;
		}
		if (playOnAwake)
		{
			movietextureScript.play();
		}
	}

	public virtual void play()
	{
		MovieTexture movieTexture = (MovieTexture)RuntimeServices.Coerce(base.renderer.material.mainTexture, typeof(MovieTexture));
		movieTexture.Play();
		if (playSound)
		{
			this.audio.Play();
		}
	}

	public virtual bool isPlaying()
	{
		MovieTexture movieTexture = (MovieTexture)RuntimeServices.Coerce(base.renderer.material.mainTexture, typeof(MovieTexture));
		return movieTexture.isPlaying;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class __Todo : MonoBehaviour
{
	public __Todo()
	{
	}

	public virtual void Main()
	{
	}
}
