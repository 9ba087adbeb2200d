// Stand-in for UnityEngine's legacy ParticleEmitter and ParticleAnimator and the ParticleSystem (emission counts and kept particles; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Legacy emitter. emit is kept as state (no continuous emission); Emit()/Emit(n) make particles,
	/// each living minEnergy..maxEnergy seconds of game time, and add to totalEmitted.
	/// </summary>
	public class ParticleEmitter : Component
	{
		// Game time (Time.time) at which each live particle dies.
		List<float> deaths = new List<float>();

		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;

		/// <summary>Stand-in: how many particles Emit()/Emit(n) have made in all.</summary>
		public int totalEmitted;

		/// <summary>Emits a random number of particles between minEmission and maxEmission.</summary>
		public void Emit()
		{
			Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			Prune();
			for (int i = 0; i < count; i++)
				deaths.Add(Time.time + Random.Range(minEnergy, maxEnergy));
			if (count > 0) totalEmitted += count;
		}

		void Prune()
		{
			float now = Time.time;
			deaths.RemoveAll(d => d <= now);
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			// A clone starts without particles and with its own count.
			deaths = new List<float>();
			totalEmitted = 0;
		}
	}

	public class ParticleAnimator : Component
	{
		Color[] _colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };

		/// <summary>Five colours; as in the engine, get and set copy the array.</summary>
		public Color[] colorAnimation
		{
			get { return (Color[])_colorAnimation.Clone(); }
			set { _colorAnimation = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			_colorAnimation = (Color[])_colorAnimation.Clone();
		}
	}

	/// <summary>
	/// Shuriken system. Keeps the particles it was given or emitted; they move by their velocity and
	/// age by game time (times playbackSpeed) whenever the system is read or changed.
	/// </summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			/// <summary>Seconds left to live.</summary>
			public float lifetime;
			public float startLifetime;
			public Color color;
		}

		List<Particle> particles = new List<Particle>();
		float lastSimTime = float.NaN;

		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public float playbackSpeed = 1f;

		/// <summary>Stand-in: how many particles Emit(n) has made in all.</summary>
		public int totalEmitted;

		public int particleCount
		{
			get { Simulate(); return particles.Count; }
		}

		/// <summary>Emits count particles at the system's position, moving along its forward axis at startSpeed.</summary>
		public void Emit(int count)
		{
			Simulate();
			Vector3 pos = transform.position;
			Vector3 vel = transform.forward * startSpeed;
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = pos;
				p.velocity = vel;
				p.size = startSize;
				p.lifetime = startLifetime;
				p.startLifetime = startLifetime;
				p.color = startColor;
				particles.Add(p);
			}
			if (count > 0) totalEmitted += count;
		}

		/// <summary>Copies up to particles.Length live particles into the array; returns how many.</summary>
		public int GetParticles(Particle[] particles)
		{
			Simulate();
			int n = System.Math.Min(particles.Length, this.particles.Count);
			for (int i = 0; i < n; i++) particles[i] = this.particles[i];
			return n;
		}

		/// <summary>Replaces the live particles with the first size of the array.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			Simulate();
			this.particles.Clear();
			int n = System.Math.Min(size, particles.Length);
			for (int i = 0; i < n; i++) this.particles.Add(particles[i]);
		}

		void Simulate()
		{
			float now = Time.time;
			if (float.IsNaN(lastSimTime) || now < lastSimTime) { lastSimTime = now; return; }
			float dt = (now - lastSimTime) * playbackSpeed;
			lastSimTime = now;
			if (dt <= 0f) return;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) { particles.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				particles[i] = p;
			}
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			particles = new List<Particle>(particles);
		}
	}
}
