/*
 * Pulls each particle of the attached ParticleSystem toward target once its remaining lifetime
 * drops below moveLifeTime. Each particle's speed lies between speedMin and speedMax and is fixed
 * by its random seed. Every frame the live particles are read into a buffer, edited and written
 * back.
 */
using UnityEngine;

public class ParticlesTarget : MonoBehaviour
{
    public Vector3 target;
    public float speedMin;
    public float speedMax;

    public float moveLifeTime;

    public float targetDistMax = 0.1f;

    ParticleSystem system;
    ParticleSystem.Particle[] particles;

    // Use this for initialization
    void Start()
    {
        system = GetComponent<ParticleSystem>();
        // The buffer is sized to maxParticles so GetParticles can return every live particle.
        particles = new ParticleSystem.Particle[system.main.maxParticles];
        
    }


    // Update is called once per frame
    void Update()
    {
        int actCount = system.GetParticles(particles);

        for (int i = 0; i < actCount; ++i)
        {
            var p = particles[i];

            if (p.remainingLifetime < moveLifeTime)
            {
                float dist = Vector3.Distance(target, p.position);
                if (dist > targetDistMax)
                {
                    // The seed divided by uint.MaxValue gives a fraction from 0 to 1 that stays
                    // the same across frames. For example, a seed at half of uint.MaxValue gives
                    // the midpoint of speedMin and speedMax.
                    var rdn = (float)p.randomSeed / uint.MaxValue;

                    var speed = Mathf.Lerp(speedMin, speedMax, rdn);

                    p.position = Vector3.MoveTowards(p.position, target, Time.deltaTime * speed);

                    // Particle is a struct, so the edited copy must be stored back into the array.
                    particles[i] = p;
                }
            }
        }

        system.SetParticles(particles, actCount);
    }
}
