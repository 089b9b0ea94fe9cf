// Stand-in for the Unity engine (UnityEngine): a tiny particle emitter so effects really hold particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float rateOverTime = 10f;
        public float startLifetime = 1f;
        public float startSpeed = 1f;
        [SerializeField] bool emissionEnabled = true;
        [SerializeField] int maxParticles = 1000;
        readonly List<Particle> alive = new List<Particle>();
        float toEmit;

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public uint randomSeed;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// maxParticles can only be read here; Unity's MainModule also lets it be set.
            /// </summary>
            public int maxParticles => ps.maxParticles;
        }

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, alive.Count);
            alive.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            alive.Clear();
            for (int i = 0; i < Math.Min(size, particles.Length); i++) alive.Add(particles[i]);
        }

        internal static void SimulateAll(float dt)
        {
            foreach (var ps in FindObjectsOfType<ParticleSystem>()) ps.Simulate(dt);
        }

        void Simulate(float dt)
        {
            for (int i = alive.Count - 1; i >= 0; i--)
            {
                var p = alive[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { alive.RemoveAt(i); continue; }
                p.position += p.velocity * dt;
                alive[i] = p;
            }
            if (!emissionEnabled) { toEmit = 0f; return; }
            toEmit += rateOverTime * dt;
            for (; toEmit >= 1f; toEmit -= 1f)
            {
                if (alive.Count >= maxParticles) continue;
                // Particles leave the transform's position in random directions, unlike Unity's
                // default cone-shaped emitter.
                var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                alive.Add(new Particle
                {
                    position = transform.position,
                    velocity = (dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up) * startSpeed,
                    remainingLifetime = startLifetime,
                    randomSeed = (uint)(Random.Range(0f, 1f) * uint.MaxValue),
                });
            }
        }
    }
}
