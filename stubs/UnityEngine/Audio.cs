// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (playing state and settings only; no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float _length;

		/// <summary>Seconds; settable by the host (an asset property in the engine). 0 means unknown: plays until stopped.</summary>
		public float length { get { return _length; } set { _length = value; } }
	}

	public class AudioListener : Behaviour
	{
		static float _volume = 1f;

		public static float volume { get { return _volume; } set { _volume = value; } }

		/// <summary>While true, no source's playback time advances.</summary>
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		bool _playing;
		bool _paused;

		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		/// <summary>Playback position in seconds.</summary>
		public float time;

		/// <summary>True from Play until Stop or Pause, or until a non-looping clip's length has passed.</summary>
		public bool isPlaying { get { return _playing; } }

		/// <summary>Starts from the beginning, or resumes where Pause left off.</summary>
		public void Play()
		{
			if (!_paused) time = 0f;
			_paused = false;
			_playing = true;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			time = 0f;
		}

		public void Pause()
		{
			if (!_playing) return;
			_playing = false;
			_paused = true;
		}

		// Called by the core's lifecycle when the source becomes enabled on an active object. Like the
		// engine, a source with a clip and playOnAwake starts playing.
		void OnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		void OnDisable()
		{
			Stop();
		}

		// Called by the core's lifecycle each frame: advances the playback time (audio ignores timeScale;
		// pitch sets the rate) and ends a non-looping clip at its length.
		void Update()
		{
			if (!_playing || AudioListener.pause || clip == null) return;
			float length = clip.length;
			if (length <= 0f) return;
			time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
			if (time >= length)
			{
				if (loop) time %= length;
				else Stop();
			}
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			_playing = false;
			_paused = false;
			time = 0f;
		}
	}
}
