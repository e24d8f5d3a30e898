/*
 * Each frame pulls every live particle toward Target by 8 × deltaTime of the remaining distance,
 * about 0.13 at 60 fps, and leaves particles within 0.01 in place.
 */
using UnityEngine;

public class particleMoveTargetScript : MonoBehaviour
{
	public	Transform				Target;

    /// <summary>
    /// Static, so all instances share this buffer; GetParticles copies at most its 1000 entries and
    /// returns how many it copied.
    /// </summary>
    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
    private ParticleSystem system;

    private void Start()
    {
    }

    private void Update()
    {
        if (this.system == null)
            this.system = this.GetComponent<ParticleSystem>();

        int count = this.system.GetParticles(particleMoveTargetScript.particles);
        for (int index = 0; index < count; ++index)
        {
            ParticleSystem.Particle particle = particleMoveTargetScript.particles[index];
            float distance = Vector3.Distance(this.Target.position, particle.position);

            if (distance > 0.01f)
            {
                particle.position = Vector3.Lerp(particle.position, this.Target.position, Time.deltaTime * 8f);

                particleMoveTargetScript.particles[index] = particle;
            }
        }
        this.system.SetParticles(particleMoveTargetScript.particles, count);
    }
}
