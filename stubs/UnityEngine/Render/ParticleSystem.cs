// Stand-in for UnityEngine.ParticleSystem: emits, ages and moves its particles on the engine's clock. The simulation runs
// when the system is asked about (it is not a behaviour the player loop calls): the time since the last look is stepped.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        // Settings (copied by Instantiate); the engine's defaults for a new system.
        public bool playOnAwake { get; set; } = true;
        public ParticleSystemSimulationSpace simulationSpace { get; set; } = ParticleSystemSimulationSpace.Local;
        public uint randomSeed { get; set; }
        public int maxParticles { get; set; } = 1000;
        float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, rate = 10f, coneAngle = 25f;
        bool loop = true;

        // Running state, not copied: an instantiated system starts afresh.
        sealed class Sim
        {
            internal readonly float bornAt = Time.time;
            internal readonly List<Particle> particles = new List<Particle>();
            internal bool woken, emitting, paused;
            internal float last, time, pending;
            internal System.Random rng;
        }
        readonly Sim sim = new Sim();

        public float time { get { Advance(); return sim.time; } set { Advance(); sim.time = Mathf.Clamp(value, 0f, duration); } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.Advance(); p.sim.emitting = true; p.sim.paused = false; }
        }
        /// <summary>
        /// This stops only this system, and it takes no withChildren argument. Unity's Stop also
        /// stops the children by default. Particles already emitted live on, as they do by default
        /// in Unity.
        /// </summary>
        public void Stop()
        {
            Advance();
            sim.emitting = false;
            sim.time = 0f;
        }
        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.Advance(); p.sim.particles.Clear(); }
        }
        public bool IsAlive(bool withChildren = true)
        {
            return Systems(withChildren).Any(p => { p.Advance(); return p.sim.emitting || p.sim.particles.Count > 0; });
        }

        // Runs t seconds at once and leaves the system paused; restart rewinds it and its random sequence first.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.Advance();
                if (restart) { p.sim.particles.Clear(); p.sim.time = 0f; p.sim.pending = 0f; p.sim.rng = null; p.sim.emitting = true; }
                p.Step(t);
                p.sim.paused = true;
            }
        }

        public int GetParticles(Particle[] particles)
        {
            Advance();
            int n = Mathf.Min(particles.Length, sim.particles.Count);
            sim.particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            sim.particles.Clear();
            sim.particles.AddRange(particles.Take(Mathf.Min(size, maxParticles)));
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // Brings the simulation up to the engine's present time (it stands still while paused or inactive).
        void Advance()
        {
            if (!sim.woken) { sim.woken = true; sim.last = sim.bornAt; sim.emitting = playOnAwake; }
            float dt = Time.time - sim.last;
            sim.last = Time.time;
            if (!sim.paused && gameObject != null && gameObject.activeInHierarchy) Step(dt);
        }

        void Step(float dt)
        {
            while (dt > 0f)
            {
                float h = Mathf.Min(dt, 0.05f);
                dt -= h;
                for (int i = sim.particles.Count - 1; i >= 0; i--)
                {
                    Particle p = sim.particles[i];
                    p.remainingLifetime -= h;
                    if (p.remainingLifetime <= 0f) { sim.particles.RemoveAt(i); continue; }
                    p.position += p.velocity * h;
                    p.rotation3D += p.angularVelocity3D * h;
                    sim.particles[i] = p;
                }
                if (!sim.emitting) continue;
                sim.pending += rate * h;
                for (; sim.pending >= 0.9999f; sim.pending -= 1f) if (sim.particles.Count < maxParticles) sim.particles.Add(NewParticle());
                sim.time += h;
                if (sim.time >= duration)
                {
                    if (loop) sim.time -= duration;
                    else { sim.time = duration; sim.emitting = false; }
                }
            }
        }

        // A particle leaves the system's origin in a direction within the default cone around its forward axis.
        Particle NewParticle()
        {
            // A non-zero randomSeed always fixes the sequence here. Unity uses randomSeed only
            // when useAutoRandomSeed is off, and that setting is on by default, so there each play
            // gets a new seed.
            if (sim.rng == null) sim.rng = randomSeed != 0 ? new System.Random((int)randomSeed) : new System.Random();
            System.Random r = sim.rng;
            float spread = (float)r.NextDouble() * coneAngle, around = (float)r.NextDouble() * 360f;
            Vector3 dir = Quaternion.AngleAxis(around, Vector3.forward) * (Quaternion.AngleAxis(spread, Vector3.right) * Vector3.forward);
            bool world = simulationSpace == ParticleSystemSimulationSpace.World;
            // Every particle starts at one point here. Unity's default cone shape has a radius of
            // 1, so its particles start spread over a disc of that radius.
            return new Particle
            {
                position = world ? transform.position : Vector3.zero,
                velocity = (world ? transform.rotation * dir : dir) * startSpeed,
                startLifetime = startLifetime,
                remainingLifetime = startLifetime,
                startSize = startSize,
                startColor = Color.white,
                randomSeed = (uint)r.Next(),
                axisOfRotation = Vector3.forward,
            };
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public Vector3 angularVelocity3D { get; set; }
            public float rotation { get { return rotation3D.z; } set { rotation3D = new Vector3(0f, 0f, value); } }
            public float angularVelocity { get { return angularVelocity3D.z; } set { angularVelocity3D = new Vector3(0f, 0f, value); } }
        }
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
    }
}
