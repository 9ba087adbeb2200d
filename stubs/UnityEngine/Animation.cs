// Stand-in for UnityEngine's legacy Animation (clips, states, wrap modes, time that advances with frames) and Animator.Play; no poses are sampled.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationClip : Object
	{
		float _length;

		/// <summary>Host and test form: a clip with a name and a length in seconds.</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		/// <summary>Seconds; settable by the host (an asset property in the engine).</summary>
		public float length { get { return _length; } set { _length = value; } }

		public WrapMode wrapMode = WrapMode.Default;
	}

	public class AnimationState
	{
		internal Animation owner;
		AnimationClip _clip;
		WrapMode _wrapMode;

		// Weight fading (Blend).
		internal bool fading;
		internal float fadeTarget;
		internal float fadeSpeed;
		internal List<Transform> mixingTransforms = new List<Transform>();

		public string name;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
		public bool enabled;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			_clip = clip;
			this.name = name;
			_wrapMode = clip.wrapMode;
		}

		internal AnimationState CloneFor(Animation newOwner)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.owner = newOwner;
			s.mixingTransforms = new List<Transform>(mixingTransforms);
			return s;
		}

		public float length { get { return _clip != null ? _clip.length : 0f; } }

		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		/// <summary>The wrap mode in force: the state's own, else the Animation's, else Once.</summary>
		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (_wrapMode != WrapMode.Default) return _wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		public void AddMixingTransform(Transform mix)
		{
			AddMixingTransform(mix, true);
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if (!mixingTransforms.Contains(mix)) mixingTransforms.Add(mix);
		}

		internal void StopNow()
		{
			enabled = false;
			time = 0f;
			weight = 0f;
			fading = false;
		}

		internal void FadeTo(float target, float fadeLength)
		{
			if (fadeLength <= 0f)
			{
				weight = target;
				fading = false;
				return;
			}
			fading = true;
			fadeTarget = target;
			fadeSpeed = Mathf.Abs(target - weight) / fadeLength;
			if (fadeSpeed == 0f) fading = false;
		}
	}

	public class Animation : Behaviour
	{
		// States in the order their clips were added.
		List<AnimationState> states = new List<AnimationState>();
		WrapMode _wrapMode = WrapMode.Default;

		public AnimationClip clip;
		public bool playAutomatically = true;

		public WrapMode wrapMode
		{
			get { return _wrapMode; }
			set
			{
				// As in the engine, setting it sets every state's wrap mode.
				_wrapMode = value;
				for (int i = 0; i < states.Count; i++) states[i].wrapMode = value;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				for (int i = 0; i < states.Count; i++)
					if (states[i].name == name) return states[i];
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogWarning("Animation.AddClip: clip is null"); return; }
			AnimationState s = new AnimationState(this, clip, newName);
			for (int i = 0; i < states.Count; i++)
			{
				if (states[i].name == newName) { states[i] = s; return; }
			}
			states.Add(s);
		}

		/// <summary>Host and test form: declares a clip by name and length and adds its state.</summary>
		public AnimationClip AddClip(string name, float length)
		{
			AnimationClip c = new AnimationClip(name, length);
			AddClip(c, name);
			return c;
		}

		AnimationState Find(string name, string what)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogWarning("The animation state " + name + " could not be " + what + " because it couldn't be found!");
			return s;
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>Plays at full weight and stops the others on its layer (or all); a playing state is not rewound.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation, "played");
			if (s == null) return false;
			for (int i = 0; i < states.Count; i++)
			{
				AnimationState o = states[i];
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.StopNow();
			}
			s.enabled = true;
			s.weight = 1f;
			s.fading = false;
			return true;
		}

		public void Blend(string animation)
		{
			Blend(animation, 1f, 0.3f);
		}

		/// <summary>Fades the state's weight towards targetWeight; other states are not touched.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation, "blended");
			if (s == null) return;
			if (!s.enabled) { s.enabled = true; s.weight = 0f; }
			s.FadeTo(targetWeight, fadeLength);
		}

		/// <summary>Stops every state and rewinds it.</summary>
		public void Stop()
		{
			for (int i = 0; i < states.Count; i++) states[i].StopNow();
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		// Called by the core's lifecycle when the component is enabled on an active object.
		void OnEnable()
		{
			if (playAutomatically && clip != null) Play();
		}

		// Called by the core's lifecycle each frame: advances time and weight fades of the playing states.
		void Update()
		{
			float dt = Time.deltaTime;
			for (int i = 0; i < states.Count; i++)
			{
				AnimationState s = states[i];
				if (!s.enabled) continue;

				if (s.fading)
				{
					float step = s.fadeSpeed * dt;
					if (Mathf.Abs(s.fadeTarget - s.weight) <= step)
					{
						s.weight = s.fadeTarget;
						s.fading = false;
					}
					else
						s.weight += s.fadeTarget > s.weight ? step : -step;
				}

				s.time += dt * s.speed;
				WrapMode mode = s.EffectiveWrapMode;
				// Once (and Default) ends at the clip's end and rewinds; ClampForever holds the last
				// frame and keeps playing; Loop and PingPong keep going (time is not wrapped, as in the engine).
				if (mode == WrapMode.Once)
				{
					float length = s.length;
					if ((s.speed >= 0f && s.time >= length) || (s.speed < 0f && s.time <= 0f)) s.StopNow();
				}
			}
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			List<AnimationState> copy = new List<AnimationState>(states.Count);
			for (int i = 0; i < states.Count; i++) copy.Add(states[i].CloneFor(this));
			states = copy;
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>Stand-in: the state name given to the last Play call (null before any).</summary>
		public string lastPlayedState { get; private set; }

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			lastPlayedState = stateName;
		}
	}
}
