// Stand-in for UnityEngine.Rigidbody (with ForceMode, RigidbodyConstraints, RigidbodyInterpolation,
// CollisionDetectionMode) and ConstantForce: forces change the velocities at the next physics step, which moves the
// body with gravity and drag, stops it at static and kinematic colliders (losing the speed into them, and some of the
// speed along them to friction; a continuous body one step later) and lets it sleep when it comes to rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float Friction = 0.6f;
        Vector3 linear, angular, pendingLinear, pendingAngular;
        bool kinematic, sleeping;
        float restTime;
        internal Vector3 impactVelocity;
        internal List<RaycastHit> stepHits = new List<RaycastHit>();

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool freezeRotation;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public int solverIterations = 6;
        public float maxAngularVelocity = 7f;

        Rigidbody() { Physics.Register(this); }

        public Vector3 velocity { get { return linear; } set { linear = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angular; } set { angular = value; sleeping = false; } }
        public bool isKinematic { get { return kinematic; } set { kinematic = value; sleeping = false; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void WakeUp() { sleeping = false; restTime = 0f; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            pendingLinear += Change(force, mode);
            sleeping = false;
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            pendingAngular += Change(torque, mode);
            sleeping = false;
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
        // The push falls off linearly to nothing at the radius (no falloff for radius 0), away from the centre lowered
        // by the upwards modifier.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = (transform.position - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(away.normalized * (explosionForce * falloff), mode);
        }
        public Vector3 GetPointVelocity(Vector3 worldPoint) { return linear + Vector3.Cross(angular, worldPoint - transform.position); }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        // One step: the new world pose from the pose at the step's start; box is the body's solid shape there (null for
        // none) and blockersNear gives what it can stop at within a box.
        internal void Step(float dt, Vector3 pos, Quaternion rot, Bounds? box, Func<Bounds, List<KeyValuePair<Collider, Bounds>>> blockersNear, out Vector3 newPos, out Quaternion newRot)
        {
            newPos = pos; newRot = rot;
            stepHits.Clear();
            impactVelocity = linear;
            if (sleeping && box.HasValue && blockersNear(Physics.Grow(box.Value)).Count == 0) sleeping = false;
            if (kinematic || sleeping) { pendingLinear = pendingAngular = Vector3.zero; return; }
            Vector3 v = linear + pendingLinear, w = angular + pendingAngular;
            pendingLinear = pendingAngular = Vector3.zero;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            w *= Mathf.Clamp01(1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            for (int i = 0; i < 3; i++)
            {
                if (((int)constraints & (2 << i)) != 0) v[i] = 0f;
                if (freezeRotation || ((int)constraints & (16 << i)) != 0) w[i] = 0f;
            }
            impactVelocity = v;
            Vector3 motion = v * dt;
            if (box.HasValue && detectCollisions) motion = Physics.Sweep(box.Value, motion, blockersNear, stepHits);
            bool continuous = collisionDetectionMode == CollisionDetectionMode.Continuous || collisionDetectionMode == CollisionDetectionMode.ContinuousDynamic;
            foreach (RaycastHit hit in stepHits)
            {
                float into = Vector3.Dot(v, hit.normal);
                // A continuous body met on its way is stopped there but keeps its speed for this step: the contact takes it
                // at the next step, as the engine's continuous detection does.
                if (into >= 0f || continuous && hit.distance > Physics.ContactOffset) continue;
                v -= hit.normal * into;
                Vector3 slide = v - hit.normal * Vector3.Dot(v, hit.normal);
                v -= slide.normalized * Mathf.Min(slide.magnitude, Friction * -into);
            }
            newPos = pos + motion;
            if (w != Vector3.zero) newRot = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rot;
            linear = v; angular = w;
            bool resting = stepHits.Count > 0 && v.sqrMagnitude < 0.01f && w.sqrMagnitude < 0.01f;
            restTime = resting ? restTime + dt : 0f;
            if (restTime > 0.5f) { sleeping = true; linear = angular = Vector3.zero; }
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    [RequireComponent(typeof(Rigidbody))]
    public class ConstantForce : Behaviour
    {
        public Vector3 force;

        ConstantForce() { Physics.Register(this); }
    }
}
