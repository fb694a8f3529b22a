/*
 * Returns a pooled effect to PoolerScript once both its particles and its lights are done.
 * Particles finish after LifeTime seconds when CustomLifeTime is set, otherwise when no listed
 * system is alive. Lights finish through the OnAnimEnd callback each light receives in Awake.
 * OnPoolExit resets both flags, treating an empty list as already done.
 */
using System.Collections.Generic;
using UnityEngine;


    public class ParticlesControler : MonoBehaviour, IPoolable
    {
        #region Fields

        public List<ParticleSystem> Particles = new List<ParticleSystem>();
        public List<SimpleVelrevoAnimateLight> Lights = new List<SimpleVelrevoAnimateLight>();

        public float LifeTime;
        public bool CustomLifeTime;

        private float elapsedTime = 0f;

        private bool particlesDone = false;
        private bool lightsDone = false;

        #endregion

        #region Methods

        public void Awake()
        {
            for (int i = 0; i < Lights.Count; i++)
            {
                // Each light reports back here when its animation ends; this is the only path that
                // sets lightsDone.
                Lights[i].OnAnimEnd = OnLightAnimEnd;
            }
        }

        public void Update()
        {
            if (!particlesDone)
            {
                if (CustomLifeTime)
                {
                    // Scaled time, so a paused game also holds the lifetime.
                    elapsedTime += Time.deltaTime;
                    if (elapsedTime >= LifeTime)
                    {
                        particlesDone = true;
                    }
                }
                else
                {
                    if (CheckParticles())
                    {
                        particlesDone = true;
                    }
                }
            }

            // Checked every frame, so the object is handed to the pool on the first frame both
            // flags hold.
            if (IsReady())
            {
                PoolerScript.Instance.PoolObject(gameObject);
            }
        }

        public void OnLightAnimEnd()
        {
            if (CheckLights())
            {
                lightsDone = true;
            }
        }

        /// <summary>
        /// True only when no listed system is alive; IsAlive(false) checks each system without its
        /// children. An empty list counts as done.
        /// </summary>
        public bool CheckParticles()
        {
            bool hasParticles = true;
            for (int i = 0; i < Particles.Count; i++)
            {
                if(Particles[i].IsAlive(false))
                {
                    hasParticles = false;
                    break;
                }
            }
            return hasParticles;
        }

        /// <summary>
        /// True only when no light's target is active and enabled; one still-lit light keeps
        /// lightsDone false until a later callback.
        /// </summary>
        public bool CheckLights()
        {
            bool hasLights = true;
            for (int i = 0; i < Lights.Count; i++)
            {
                if(Lights[i].target.isActiveAndEnabled)
                {
                    hasLights = false;
                    break;
                }
            }
            return hasLights;
        }

        #region IPoolable interface methods
        public void OnPoolEnter()
        {
        }

        /// <summary>
        /// Called when the object leaves the pool for reuse; the elapsed lifetime restarts from
        /// zero.
        /// </summary>
        public void OnPoolExit()
        {
            if (Particles.Count == 0)
                particlesDone = true;
            else
                particlesDone = false;

            if (Lights.Count == 0)
                lightsDone = true;
            else
                lightsDone = false;

            elapsedTime = 0f;
        }

        public bool IsReady()
        {
            return particlesDone && lightsDone;
        }

        #endregion

        #endregion
    }
