/*
 * Defines the replay keyframe types. Each frame captures one kind of state from a recorder object
 * (LanridorThis) and later writes it back onto a playback object (SHMimicComponent). A frame is
 * made through a static CreateKeyFrame, stamped with the manager's current time by the
 * constructor, filled by Init, and checked against live state with IsEqual. On playback,
 * ApplyKeyFrame sets the stored value outright when no previous frame is passed. Otherwise it
 * blends from a previous frame of the same type, using the fraction of time elapsed between the
 * two frames. GetCopy builds a fresh instance and fills it through a CopyData chain that writes
 * the base fields before the subclass's own.
 */
using System;
using UnityEngine;

namespace SHReplays
{
    /// <summary>
    /// Base for every frame type. It holds the time stamp and flags common to all kinds and
    /// supplies defaults: IsEqual and CanBeInterpolated return true, and ApplyKeyFrame does
    /// nothing. A subclass overrides only what its data needs.
    /// </summary>
    public abstract class SHKeyFrame
    {
        /// <summary>
        /// The interpolating subclasses divide by the difference between two frames' Time values,
        /// so a frame and the previous frame passed to its ApplyKeyFrame need different times.
        /// </summary>
        public float Time;
        public abstract SHKeyFrame GetCopy();

        public bool CameraRelative;
        /// <summary>
        /// Defaults to true and is carried over by CopyData; none of the ApplyKeyFrame methods in
        /// this file read it.
        /// </summary>
        public bool Visible = true;

        public SHKeyFrame()
        {
            // Requires SHReplaysManager.Instance to exist whenever any frame is constructed,
            // including inside GetCopy, where CopyData then replaces this stamp with the source
            // frame's time.
            this.Time = SHReplaysManager.Instance.CurrentTime;
        }

        /// <summary>
        /// Subclasses add overloads that take their own type rather than overriding this method.
        /// GetCopy passes a variable of the concrete type, so overload resolution picks the most
        /// specific version, which calls this one first through base.CopyData.
        /// </summary>
        protected virtual void CopyData(SHKeyFrame target)
        {
            target.Time = this.Time;
            target.Visible = this.Visible;
            target.CameraRelative = this.CameraRelative;
        }

        /// <summary>
        /// Captures state from the recorder; subclasses call this before reading their own value so
        /// that CameraRelative is always recorded.
        /// </summary>
        public virtual void Init(LanridorThis lanridorThis)
        {
            this.CameraRelative = lanridorThis.CameraRelative;
        }

        /// <summary>
        /// The default reports a match, so a frame type with no data of its own always counts as
        /// unchanged against the recorder.
        /// </summary>
        public virtual bool IsEqual(LanridorThis lanridorThis)
        {
            return true;
        }

        public virtual bool CanBeInterpolated(LanridorThis lanridorThis, float time, SHKeyFrame prevKeyFrame)
        {
            return true;
        }

        /// <summary>
        /// Contract for subclasses: with prevKeyFrame null, apply this frame's value as is;
        /// otherwise blend from prevKeyFrame toward this frame at the given time.
        /// </summary>
        public virtual void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0.0f)
        {
        }
    }

    public class SHEmptyKeyFrame : SHKeyFrame
    {
        /// <summary>
        /// Has no data beyond the base fields, so the base CopyData is enough.
        /// </summary>
        public override SHKeyFrame GetCopy()
        {
            SHEmptyKeyFrame f = new SHEmptyKeyFrame();
            this.CopyData(f);
            return f;
        }
    }

    /// <summary>
    /// Bridges the recorder-based API to the Transform-based overloads inherited from
    /// SHTransformKeyFrame, always using the recorder's current bone.
    /// </summary>
    public class SHBoneTransformKeyFrame : SHTransformKeyFrame
    {
        public static SHKeyFrame CreateKeyFrame()
        {
            SHBoneTransformKeyFrame bKeyFrame = new SHBoneTransformKeyFrame();
            return bKeyFrame;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            // Sets CameraRelative itself instead of calling base.Init, then hands the bone to the
            // Transform overload of Init.
            this.CameraRelative = lanridorThis.CameraRelative;

            Transform bone = lanridorThis.GetCurrentBone();
            this.Init(bone);
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            Transform bone = lanridorThis.GetCurrentBone();
            return this.IsEqual(bone);
        }

        public override bool CanBeInterpolated(LanridorThis lanridorThis, float time, SHKeyFrame prevKeyFrame)
        {
            Transform bone = lanridorThis.GetCurrentBone();
            // The as-cast yields null when the previous frame is not a transform frame, so the
            // Transform overload then receives no previous frame.
            return this.CanBeInterpolated(bone, time, prevKeyFrame as SHTransformKeyFrame);
        }

        public override SHKeyFrame GetCopy()
        {
            SHBoneTransformKeyFrame f = new SHBoneTransformKeyFrame();
            this.CopyData(f);
            return f;
        }

    }

    /// <summary>
    /// Records a light's intensity and blends it linearly on playback.
    /// </summary>
    public class SHLightIntensityKeyFrame : SHKeyFrame
    {
        public float LightIntensity;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHLightIntensityKeyFrame kf = new SHLightIntensityKeyFrame();
            return kf;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.LightIntensity = lanridorThis.Light.intensity;
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            // Compares floats exactly, unlike the Epsilon tolerance used by
            // SHFloatMaterialPropertyKeyFrame, so any tiny change in intensity counts as a
            // difference.
            return this.LightIntensity == lanridorThis.Light.intensity;

        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            // No previous frame: snap straight to the stored intensity.
            if (prevKeyFrame == null)
            {
                mimicComponent.Light.intensity = this.LightIntensity;
            }
            else
            {
                // The explicit cast throws InvalidCastException if the previous frame is of
                // another type, so frames must be paired with their own kind.
                SHLightIntensityKeyFrame prevRendererVisibilityKeyFrame = (SHLightIntensityKeyFrame)prevKeyFrame;

                // Fraction of the way from the previous frame to this one; for example, prev at
                // 2.0, this at 4.0 and time 3.0 give t = 0.5.
                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);
                // Mathf.Lerp clamps t to 0..1, so a time before the previous frame holds its
                // intensity and a time after this frame holds this one.
                mimicComponent.Light.intensity = Mathf.Lerp(prevRendererVisibilityKeyFrame.LightIntensity, this.LightIntensity, t);
            }
        }

        public override SHKeyFrame GetCopy()
        {
            SHLightIntensityKeyFrame f = new SHLightIntensityKeyFrame();
            this.CopyData(f);
            return f;
        }

        /// <summary>
        /// An overload rather than an override; GetCopy reaches it because f is typed as
        /// SHLightIntensityKeyFrame.
        /// </summary>
        protected virtual void CopyData(SHLightIntensityKeyFrame target)
        {
            base.CopyData(target);
            target.LightIntensity = this.LightIntensity;
        }
    }

    /// <summary>
    /// Records one float property of one material on the recorder's renderer and replays it onto
    /// the same material index and property ID of the mimic's renderer.
    /// </summary>
    public class SHFloatMaterialPropertyKeyFrame : SHKeyFrame
    {
        /// <summary>
        /// Absolute tolerance used by IsEqual; being static, it is shared by every instance. For
        /// example, 0.5 and 0.5005 differ by 0.0005 and count as equal.
        /// </summary>
        public static float Epsilon = 0.001f;

        public float Value;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHFloatMaterialPropertyKeyFrame kf = new SHFloatMaterialPropertyKeyFrame();
            return kf;
        }

        public override SHKeyFrame GetCopy()
        {
            SHFloatMaterialPropertyKeyFrame f = new SHFloatMaterialPropertyKeyFrame();
            this.CopyData(f);
            return f;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.Value = this.GetValueFromRecorder(lanridorThis);
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            float value = this.GetValueFromRecorder(lanridorThis);
            return Mathf.Abs(this.Value - value) < Epsilon;

        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            if (prevKeyFrame == null)
            {
                this.SetValueOnMimic(mimicComponent, this.Value);
            }
            else
            {
                SHFloatMaterialPropertyKeyFrame prevSHValueByMaterialPropertyKeyFrame = (SHFloatMaterialPropertyKeyFrame)prevKeyFrame;

                // Same time fraction as the other frames; the blended value goes through
                // SetValueOnMimic rather than being written directly.
                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);
                this.SetValueOnMimic(mimicComponent, Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value, this.Value, t));
            }
        }

        protected virtual void CopyData(SHFloatMaterialPropertyKeyFrame target)
        {
            base.CopyData(target);
            target.Value = this.Value;
        }

        /// <summary>
        /// Reads the material selected by the recorder's CurrentMaterialIndex and
        /// CurrentMaterialPropertyID, so those must be set before Init or IsEqual is called.
        /// </summary>
        public float GetValueFromRecorder(LanridorThis lanridorThis)
        {
            return lanridorThis.RendererWrapper.materials[lanridorThis.CurrentMaterialIndex].GetFloat(lanridorThis.CurrentMaterialPropertyID);
        }

        /// <summary>
        /// Uses the mimic's own index and property ID, which must select the same slot and property
        /// as the recorder's for playback to land on the right value.
        /// </summary>
        public void SetValueOnMimic(SHMimicComponent mimicComponent, float value)
        {
            mimicComponent.RendererWrapper.materials[mimicComponent.CurrentMaterialIndex].SetFloat(mimicComponent.CurrentMaterialPropertyID, value);
        }
    }

    /// <summary>
    /// Color counterpart of the float material frame, using the same recorder and mimic selectors.
    /// </summary>
    public class SHColorMaterialPropertyKeyFrame : SHKeyFrame
    {
        /// <summary>
        /// Black is only a placeholder until Init reads the real color.
        /// </summary>
        public Color Value = Color.black;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHColorMaterialPropertyKeyFrame kf = new SHColorMaterialPropertyKeyFrame();
            return kf;
        }

        public override SHKeyFrame GetCopy()
        {
            SHColorMaterialPropertyKeyFrame f = new SHColorMaterialPropertyKeyFrame();
            this.CopyData(f);
            return f;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.Value = this.GetValueFromRecorder(lanridorThis);
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            Color value = this.GetValueFromRecorder(lanridorThis);
            // Uses Equals, with no Epsilon tolerance as in the float frame.
            return this.Value.Equals(value);
        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            if (prevKeyFrame == null)
            {
                this.SetValueOnMimic(mimicComponent, this.Value);
            }
            else
            {
                SHColorMaterialPropertyKeyFrame prevSHValueByMaterialPropertyKeyFrame = (SHColorMaterialPropertyKeyFrame)prevKeyFrame;

                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);
                // Color.Lerp clamps t to 0..1 and blends each channel, alpha included.
                this.SetValueOnMimic(mimicComponent, Color.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value, this.Value, t));
            }
        }

        protected virtual void CopyData(SHColorMaterialPropertyKeyFrame target)
        {
            base.CopyData(target);
            target.Value = this.Value;
        }

        public Color GetValueFromRecorder(LanridorThis lanridorThis)
        {
            return lanridorThis.RendererWrapper.materials[lanridorThis.CurrentMaterialIndex].GetColor(lanridorThis.CurrentMaterialPropertyID);
        }

        public void SetValueOnMimic(SHMimicComponent mimicComponent, Color value)
        {
            mimicComponent.RendererWrapper.materials[mimicComponent.CurrentMaterialIndex].SetColor(mimicComponent.CurrentMaterialPropertyID, value);
        }
    }

    /// <summary>
    /// Vector4 counterpart of the float material frame.
    /// </summary>
    public class SHVectorMaterialPropertyKeyFrame : SHKeyFrame
    {
        public Vector4 Value = Vector4.zero;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHVectorMaterialPropertyKeyFrame kf = new SHVectorMaterialPropertyKeyFrame();
            return kf;
        }

        public override SHKeyFrame GetCopy()
        {
            SHVectorMaterialPropertyKeyFrame f = new SHVectorMaterialPropertyKeyFrame();
            this.CopyData(f);
            return f;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.Value = this.GetValueFromRecorder(lanridorThis);
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            Vector4 value = this.GetValueFromRecorder(lanridorThis);
            // Uses Equals, with no Epsilon tolerance.
            return this.Value.Equals(value);
        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            if (prevKeyFrame == null)
            {
                this.SetValueOnMimic(mimicComponent, this.Value);
            }
            else
            {
                SHVectorMaterialPropertyKeyFrame prevSHValueByMaterialPropertyKeyFrame = (SHVectorMaterialPropertyKeyFrame)prevKeyFrame;

                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);
                // Vector4.Lerp clamps t to 0..1 and blends each of the four components.
                this.SetValueOnMimic(mimicComponent, Vector4.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value, this.Value, t));
            }
        }

        protected virtual void CopyData(SHVectorMaterialPropertyKeyFrame target)
        {
            base.CopyData(target);
            target.Value = this.Value;
        }

        public Vector4 GetValueFromRecorder(LanridorThis lanridorThis)
        {
            return lanridorThis.RendererWrapper.materials[lanridorThis.CurrentMaterialIndex].GetVector(lanridorThis.CurrentMaterialPropertyID);
        }

        public void SetValueOnMimic(SHMimicComponent mimicComponent, Vector4 value)
        {
            mimicComponent.RendererWrapper.materials[mimicComponent.CurrentMaterialIndex].SetVector(mimicComponent.CurrentMaterialPropertyID, value);
        }
    }

    /// <summary>
    /// Matrix counterpart of the float material frame; the blend is element-wise, not a
    /// rotation-aware interpolation.
    /// </summary>
    public class SHMatrixMaterialPropertyKeyFrame : SHKeyFrame
    {
        /// <summary>
        /// Identity is only a placeholder until Init reads the real matrix.
        /// </summary>
        public Matrix4x4 Value = Matrix4x4.identity;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHMatrixMaterialPropertyKeyFrame kf = new SHMatrixMaterialPropertyKeyFrame();
            return kf;
        }

        public override SHKeyFrame GetCopy()
        {
            SHMatrixMaterialPropertyKeyFrame f = new SHMatrixMaterialPropertyKeyFrame();
            this.CopyData(f);
            return f;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.Value = this.GetValueFromRecorder(lanridorThis);
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            Matrix4x4 value = this.GetValueFromRecorder(lanridorThis);
            return this.Value.Equals(value);
        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            if (prevKeyFrame == null)
            {
                this.SetValueOnMimic(mimicComponent, this.Value);
            }
            else
            {
                SHMatrixMaterialPropertyKeyFrame prevSHValueByMaterialPropertyKeyFrame = (SHMatrixMaterialPropertyKeyFrame)prevKeyFrame;

                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);

                // Starts from zero, and every one of the sixteen elements is then overwritten
                // below.
                Matrix4x4 interpolatedMatrix = Matrix4x4.zero;

                // Each element is lerped on its own; for example, m00 going from 1 to 0 at t = 0.5
                // gives 0.5. A blend between two rotations can therefore yield a matrix that is no
                // longer a pure rotation.
                interpolatedMatrix.m00 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m00, this.Value.m00, t);
                interpolatedMatrix.m01 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m01, this.Value.m01, t);
                interpolatedMatrix.m02 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m02, this.Value.m02, t);
                interpolatedMatrix.m03 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m03, this.Value.m03, t);

                interpolatedMatrix.m10 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m10, this.Value.m10, t);
                interpolatedMatrix.m11 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m11, this.Value.m11, t);
                interpolatedMatrix.m12 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m12, this.Value.m12, t);
                interpolatedMatrix.m13 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m13, this.Value.m13, t);

                interpolatedMatrix.m20 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m20, this.Value.m20, t);
                interpolatedMatrix.m21 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m21, this.Value.m21, t);
                interpolatedMatrix.m22 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m22, this.Value.m22, t);
                interpolatedMatrix.m23 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m23, this.Value.m23, t);

                interpolatedMatrix.m30 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m30, this.Value.m30, t);
                interpolatedMatrix.m31 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m31, this.Value.m31, t);
                interpolatedMatrix.m32 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m32, this.Value.m32, t);
                interpolatedMatrix.m33 = Mathf.Lerp(prevSHValueByMaterialPropertyKeyFrame.Value.m33, this.Value.m33, t);

                this.SetValueOnMimic(mimicComponent, interpolatedMatrix);
            }
        }

        protected virtual void CopyData(SHMatrixMaterialPropertyKeyFrame target)
        {
            base.CopyData(target);
            target.Value = this.Value;
        }

        public Matrix4x4 GetValueFromRecorder(LanridorThis lanridorThis)
        {
            return lanridorThis.RendererWrapper.materials[lanridorThis.CurrentMaterialIndex].GetMatrix(lanridorThis.CurrentMaterialPropertyID);
        }

        public void SetValueOnMimic(SHMimicComponent mimicComponent, Matrix4x4 value)
        {
            mimicComponent.RendererWrapper.materials[mimicComponent.CurrentMaterialIndex].SetMatrix(mimicComponent.CurrentMaterialPropertyID, value);
        }
    }

    /// <summary>
    /// Rebuilds a particle system's state at the frame's time by re-simulating it from
    /// SimulationStartTime, then blends particles between frames and applies a world-space offset.
    /// </summary>
    public class SHParticleSystemTimeKeyFrame : SHKeyFrame
    {
        /// <summary>
        /// Offset taken from the recorder. It is blended between frames and applied against
        /// particle positions in ApplyMovementVector.
        /// </summary>
        public Vector3 MovementVector = Vector3.zero;
        /// <summary>
        /// Time at which the recorded simulation began; the frame's Time minus this value is how
        /// far Simulate fast-forwards.
        /// </summary>
        public float SimulationStartTime;

        /// <summary>
        /// Stays true in endless levels, so every apply re-simulates. Otherwise the first apply
        /// clears it and caches Particles for later applies.
        /// </summary>
        public bool ResimulateParticlesFlag = true;
        /// <summary>
        /// Cached particle snapshot, filled only outside endless levels; endless levels use the
        /// mimic's shared PrevParticles and Particles buffers instead.
        /// </summary>
        public ParticleSystem.Particle[] Particles;
        /// <summary>
        /// Count returned by GetParticles. It bounds every particle loop and the SetParticles call.
        /// </summary>
        public int ActiveParticles;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHParticleSystemTimeKeyFrame kf = new SHParticleSystemTimeKeyFrame();
            return kf;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.SimulationStartTime = lanridorThis.SimulationStartTime;
            this.MovementVector = lanridorThis.MovementVector;
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            // Never reports a match, unlike the base default.
            return false;
        }

        public void ResimulateParticles(SHMimicComponent mimicComponent, bool prevParticles = false)
        {
            if (LevelSetup.IsEndless)
            {
                // Restarts the system and fast-forwards it by the elapsed time (withChildren
                // false, restart true), then reads the live particles into one of the mimic's two
                // shared buffers. This frame's ActiveParticles is always overwritten.
                mimicComponent.ParticleSystem.Simulate(this.Time - this.SimulationStartTime, false, true);
                if (prevParticles)
                    ActiveParticles = mimicComponent.ParticleSystem.GetParticles(mimicComponent.PrevParticles);
                else
                    ActiveParticles = mimicComponent.ParticleSystem.GetParticles(mimicComponent.Particles);
            }
            else
            {
                mimicComponent.ParticleSystem.Simulate(this.Time - this.SimulationStartTime, false, true);

                // Outside endless levels, the snapshot gets its own array sized to maxParticles,
                // so it survives later simulations by other frames.
                Particles = new ParticleSystem.Particle[mimicComponent.ParticleSystem.maxParticles];
                ActiveParticles = mimicComponent.ParticleSystem.GetParticles(Particles);

                // Clearing the flag makes later applies reuse the cached snapshot instead of
                // simulating again.
                ResimulateParticlesFlag = false;
            }
        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            Vector3 movementVector = Vector3.zero;
            // Done first, so in endless levels this frame's particles land in
            // mimicComponent.Particles before the previous frame fills PrevParticles.
            if (this.ResimulateParticlesFlag)
                this.ResimulateParticles(mimicComponent);
            // No previous frame: use this frame's offset and particles unblended.
            if (prevKeyFrame == null)
            {
                movementVector = this.MovementVector;
            }
            else
            {
                SHParticleSystemTimeKeyFrame prevParticleSystemTimeKeyFrame = (SHParticleSystemTimeKeyFrame)prevKeyFrame;
                float t = (time - prevKeyFrame.Time) / (this.Time - prevKeyFrame.Time);
                movementVector = Vector3.Lerp(prevParticleSystemTimeKeyFrame.MovementVector, this.MovementVector, t);

                // The previous frame writes into PrevParticles (prevParticles = true), so it does
                // not overwrite this frame's data in mimicComponent.Particles.
                if (prevParticleSystemTimeKeyFrame.ResimulateParticlesFlag)
                    prevParticleSystemTimeKeyFrame.ResimulateParticles(mimicComponent, true);
                // Both branches write the blended result into mimicComponent.Particles; only the
                // source arrays differ.
                if (LevelSetup.IsEndless)
                    this.InterpolateParticles(mimicComponent.PrevParticles, mimicComponent.Particles, t, mimicComponent);
                else
                    this.InterpolateParticles(prevParticleSystemTimeKeyFrame.Particles, this.Particles, t, mimicComponent);
            }

            // The offset is applied only for world-space systems. The target array matches the one
            // handed to SetParticles on the next line.
            if (mimicComponent.SimulationSpace == ParticleSystemSimulationSpace.World)
                this.ApplyMovementVector(movementVector, ((prevKeyFrame == null && !LevelSetup.IsEndless) ? this.Particles : mimicComponent.Particles), time);

            // Unblended non-endless playback pushes the cached snapshot; every other case pushes
            // the mimic's working buffer.
            mimicComponent.ParticleSystem.SetParticles(((prevKeyFrame == null && !LevelSetup.IsEndless) ? this.Particles : mimicComponent.Particles), this.ActiveParticles);
        }

        protected void ApplyMovementVector(Vector3 movementVector, ParticleSystem.Particle[] particles, float time)
        {
            for (int i = 0; i < this.ActiveParticles; i++)
            {
                // Scales the offset by particle age over elapsed simulation time, clamped to 0..1.
                // For example, startLifetime 5 and remainingLifetime 3 give age 2; with time minus
                // SimulationStartTime = 4, t = 0.5, so a movement vector of (2,0,0) shifts the
                // particle by (-1,0,0).
                float t = Mathf.Clamp01((particles[i].startLifetime - particles[i].remainingLifetime) / (time - this.SimulationStartTime));
                particles[i].position += (-movementVector) * t;
            }
        }

        /// <summary>
        /// Indexes both input arrays and mimicComponent.Particles up to this frame's
        /// ActiveParticles, so each must hold at least that many entries.
        /// </summary>
        protected void InterpolateParticles(ParticleSystem.Particle[] prevParticles, ParticleSystem.Particle[] particles, float t, SHMimicComponent mimicComponent)
        {
            for (int i = 0; i < this.ActiveParticles; i++)
            {
                // If the slot's remaining life has not grown, it is taken as the same particle
                // aging, and lifetime, position and 3D rotation are blended. Otherwise the slot
                // holds a newer particle and snaps to the current frame.
                if (prevParticles[i].remainingLifetime >= particles[i].remainingLifetime)
                {
                    mimicComponent.Particles[i].remainingLifetime = Mathf.Lerp(prevParticles[i].remainingLifetime, particles[i].remainingLifetime, t);
                    mimicComponent.Particles[i].position = Vector3.Lerp(prevParticles[i].position, particles[i].position, t);
                    mimicComponent.Particles[i].rotation3D = Vector3.Lerp(prevParticles[i].rotation3D, particles[i].rotation3D, t);
                }
                else
                {
                    mimicComponent.Particles[i].remainingLifetime = particles[i].remainingLifetime;
                    mimicComponent.Particles[i].position = particles[i].position;
                    mimicComponent.Particles[i].rotation3D = particles[i].rotation3D;
                }

                // All remaining properties always come from the current frame, whichever branch
                // ran above.
                mimicComponent.Particles[i].angularVelocity = particles[i].angularVelocity;
                mimicComponent.Particles[i].angularVelocity3D = particles[i].angularVelocity3D;
                mimicComponent.Particles[i].axisOfRotation = particles[i].axisOfRotation;
                mimicComponent.Particles[i].randomSeed = particles[i].randomSeed;
                mimicComponent.Particles[i].rotation = particles[i].rotation;
                mimicComponent.Particles[i].startColor = particles[i].startColor;
                mimicComponent.Particles[i].startLifetime = particles[i].startLifetime;
                mimicComponent.Particles[i].startSize = particles[i].startSize;
                mimicComponent.Particles[i].velocity = particles[i].velocity;
            }
        }

        public override SHKeyFrame GetCopy()
        {
            SHParticleSystemTimeKeyFrame f = new SHParticleSystemTimeKeyFrame();
            this.CopyData(f);
            return f;
        }

        /// <summary>
        /// A copy starts with ResimulateParticlesFlag true and no cached Particles, so its first
        /// ApplyKeyFrame simulates afresh.
        /// </summary>
        protected virtual void CopyData(SHParticleSystemTimeKeyFrame target)
        {
            base.CopyData(target);
            target.SimulationStartTime = this.SimulationStartTime;
        }
    }

    /// <summary>
    /// Records whether the renderer is enabled. A bool cannot be blended, so playback switches in
    /// steps.
    /// </summary>
    public class SHRendererVisibilityKeyFrame : SHKeyFrame
    {
        public bool RendererVisibility;

        public static SHKeyFrame CreateKeyFrame()
        {
            SHRendererVisibilityKeyFrame kf = new SHRendererVisibilityKeyFrame();
            return kf;
        }

        public override void Init(LanridorThis lanridorThis)
        {
            base.Init(lanridorThis);
            this.RendererVisibility = lanridorThis.RendererWrapper.enabled;
        }

        public override bool IsEqual(LanridorThis lanridorThis)
        {
            return this.RendererVisibility == lanridorThis.RendererWrapper.enabled;
        }

        public override void ApplyKeyFrame(SHMimicComponent mimicComponent, SHKeyFrame prevKeyFrame = null, float time = 0)
        {
            // With a previous frame, the previous frame's visibility is held for the whole
            // interval, and this frame's value appears only when it is applied without a previous
            // frame.
            if (prevKeyFrame != null)
            {
                // The explicit cast throws if the previous frame is of another type.
                SHRendererVisibilityKeyFrame prevRendererVisibilityKeyFrame = (SHRendererVisibilityKeyFrame)prevKeyFrame;
                bool newVisible = prevRendererVisibilityKeyFrame.RendererVisibility;

                mimicComponent.RendererWrapper.enabled = newVisible;
            }
            else
            {
                mimicComponent.RendererWrapper.enabled = this.RendererVisibility;
            }
        }

        public override SHKeyFrame GetCopy()
        {
            SHRendererVisibilityKeyFrame f = new SHRendererVisibilityKeyFrame();
            this.CopyData(f);
            return f;
        }

        /// <summary>
        /// Overload picked by GetCopy through the concrete type of f; it adds the visibility flag
        /// after the base fields.
        /// </summary>
        protected virtual void CopyData(SHRendererVisibilityKeyFrame target)
        {
            base.CopyData(target);
            target.RendererVisibility = this.RendererVisibility;
        }
    }
}
