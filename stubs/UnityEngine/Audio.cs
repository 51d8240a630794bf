// Stand-in for Unity's audio: sources keep their settings and know when they play; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public float rolloffFactor = 1;
		private bool playing;
		private float playStart;
		private float playLength;
		public AudioClip lastOneShot;
		public bool playOnAwake = true;

		// Playing lasts the clip's length (at its pitch) unless it loops.
		public bool isPlaying
		{
			get { return playing && (loop || Time.time < playStart + playLength); }
		}

		// A source that has its clip as it wakes starts playing, unless playOnAwake is off.
		private void Awake()
		{
			if (playOnAwake)
				Play();
		}

		public void Play()
		{
			if (clip == null)
				return;
			playing = true;
			playStart = Time.time;
			playLength = clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
	}
}
