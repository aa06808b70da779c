// Stand-in for the Unity engine's particle system, which is not rebuilt: it holds the particles the
// scripts emit and set, plays for duration + startLifetime from its start and is alive until then.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color color;
            public float size;
        }

        public float duration = 1f;
        public float startLifetime = 1f;
        public Color startColor = Color.white;
        private readonly List<Particle> particles = new List<Particle>();
        private float aliveUntil;

        public int particleCount { get { return particles.Count; } }

        void Awake() { aliveUntil = Time.time + duration + startLifetime; }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) particles.Add(new Particle { position = transform.position, color = startColor, size = 1f });
            aliveUntil = Math.Max(aliveUntil, Time.time + startLifetime);
        }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(new ArraySegment<Particle>(buffer, 0, size));
        }

        public void Stop() { aliveUntil = Math.Min(aliveUntil, Time.time + startLifetime); }
        public void Simulate(float t) { }
        public bool IsAlive() { return Time.time < aliveUntil; }
    }
}
