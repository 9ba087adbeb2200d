/*
 * Keeps a particle system's size and speed in proportion to a reference transform's x scale,
 * measured against that scale at Awake. Awake records the starting scale, size and speed, and
 * emits one sample particle to take a base velocity. Each Update rescales start size and speed,
 * then gives every live particle that base velocity times the factor.
 */
using UnityEngine;

/// <summary>
/// Just scale the particle system depending on given transform scales.
/// </summary>
public class ParticleSystemScaler : MonoBehaviour
{
	/// <summary>
	/// The scale reference which will be used to scale particle.
	/// </summary>
	public Transform		scaleReference;

	private bool			gotDemoParticle = false;

	private float			initialScale = 1.0f;
	private float			initialStartSize = 1.0f;
	private float			initialStartSpeed = 1.0f;
	private Vector3			initialParticleVel = Vector3.zero;
	
	private void Awake()
	{
		initialScale = scaleReference.localScale.x;
		initialStartSize = particleSystem.startSize;
		initialStartSpeed = particleSystem.startSpeed;
		
		TryGetDemoParticle();
	}
	
	void Update ()
	{
		// Example: an x scale of 1 at Awake and 2 now gives a factor of 2, which doubles start
		// size, start speed and particle velocity.
		float scaleFactor = scaleReference.localScale.x/initialScale;
		particleSystem.startSize = initialStartSize*scaleFactor;
		particleSystem.startSpeed = initialStartSpeed*scaleFactor;
		
		TryGetDemoParticle();

		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
		int parNum = particleSystem.GetParticles(particles);
		for(int i = 0; i < parNum;i++)
		{
			particles[i].velocity = initialParticleVel*scaleFactor;
		}
		
		particleSystem.SetParticles(particles, parNum);
	}
	
	
	private void TryGetDemoParticle()
	{
		if(gotDemoParticle)
		{
			return;
		}
		
		particleSystem.Emit(1);
		
		if(particleSystem.particleCount>0)
		{
			ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
			int parNum = particleSystem.GetParticles(particles);
			
			initialParticleVel = particles[0].velocity;
			
			gotDemoParticle = true;
		}
	}
}
