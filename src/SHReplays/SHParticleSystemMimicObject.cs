/*
 * Records a particle system's transform and simulation time as two timelines, and rebuilds a
 * playback copy of its particle object. Acquire stores the start position and the simulation start
 * time. Each recorded frame, and Release, set MovementVector to the offset from that start, and
 * Release also stores the stop time. Preparation parents a clone of the particle object under the
 * mimic object, seeds it from the mimic object ID and gives it particle buffers sized to its
 * maximum particle count.
 */
using UnityEngine;

namespace SHReplays
{
    public class SHParticleSystemMimicObject : SHMimicObject
    {
        public Vector3 StartPosition { get; private set; }
        public Vector3 StopPosition { get; private set;  }

        public float StartTime { get; private set; }
        public float StopTime { get; private set; }

        protected override void InitTimelines(LanridorThis lanridorThis)
        {
            Timelines.Add(new SHTimeline(SHTransformKeyFrame.CreateKeyFrame));
            Timelines.Add(new SHTimeline(SHParticleSystemTimeKeyFrame.CreateKeyFrame));
        }

        public override void Acquire(LanridorThis lanridorThis)
        {
            StartPosition = lanridorThis.transform.position;
            lanridorThis.MovementVector = Vector3.zero;
            // Set before base.Acquire, so whatever the base call records already sees the zero
            // movement and the current replay time.
            lanridorThis.SimulationStartTime = SHReplaysManager.Instance.CurrentTime;

            base.Acquire(lanridorThis);
        }

        public override void RecordFrame(LanridorThis lanridorThis)
        {
            // Offset from the position stored by Acquire; for example, a start of (1,0,0) and a
            // current position of (3,0,0) give (2,0,0).
            lanridorThis.MovementVector = lanridorThis.transform.position - StartPosition;
        
            base.RecordFrame(lanridorThis);
        }

        public override void Release(LanridorThis lanridorThis)
        {
            lanridorThis.MovementVector = lanridorThis.transform.position - StartPosition;

            StopTime = SHReplaysManager.Instance.CurrentTime; 

            base.Release(lanridorThis);
        }

        protected override void PrepareMimicObjectInternal(SHMimic parent)
        {
            SHParticleSystemMimic mimic = parent as SHParticleSystemMimic;
            GameObject particlesObj = GameObject.Instantiate(mimic.ParticleSystemObject);
            particlesObj.transform.SetParent(MimicObject.transform);
            particlesObj.transform.ResetLocalTransform();
            particlesObj.transform.localPosition = mimic.LocalPosition;
            particlesObj.transform.localRotation = mimic.LocalRotation;
            particlesObj.SetActive(true);
            MimicComponent.ParticleSystem = particlesObj.GetComponent<ParticleSystem>();
            // ID 0 gives seed 1 and ID 5 gives seed 6. Different IDs therefore get different
            // seeds, and a given ID always gets the same one.
            MimicComponent.ParticleSystem.randomSeed = (uint)(MimicObjectID + 1);
            MimicComponent.SimulationSpace = mimic.SimulationSpace;

            SHTimeline timeline = null;
            // Finds the particle-time timeline by comparing key-frame factory delegates; timeline
            // stays null if none matches.
            for (int i = 0; i < Timelines.Count; ++i)
            {
                if (Timelines[i].CreateNewKeyFrame == SHParticleSystemTimeKeyFrame.CreateKeyFrame)
                {
                    timeline = Timelines[i];
                    break;
                }
            }

            // Endless levels get a current buffer and a previous buffer on the component.
            // Otherwise every particle-time key frame gets its own buffer as well as the
            // component.
            if (LevelSetup.IsEndless)
            {
                MimicComponent.Particles = new ParticleSystem.Particle[MimicComponent.ParticleSystem.maxParticles];
                MimicComponent.PrevParticles = new ParticleSystem.Particle[MimicComponent.ParticleSystem.maxParticles];
            }
            else
            {
                if (timeline != null)
                {
                    for (int i = 0; i < timeline.TimelineForPlayback.Length; ++i)
                    {
                        (timeline.TimelineForPlayback[i] as SHParticleSystemTimeKeyFrame).Particles = new ParticleSystem.Particle[MimicComponent.ParticleSystem.maxParticles];
                    }
                }

                MimicComponent.Particles = new ParticleSystem.Particle[MimicComponent.ParticleSystem.maxParticles];
            }
        }
    }
}
