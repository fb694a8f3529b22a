using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


    [Serializable]
    /// <summary>
    /// Class which controls looking at specified target
    /// Target and looking mode is set programatically in Update()
    /// Lookat target can be pushed onto lookat stack, by specifying target's transform or position
    /// By default last added lookat target transform position is is used as aimtarget's position
    /// Transform can be specified optionally with a time delay, which will pop it from stack after delay time elapses
    /// In such case position of target transform will be cached and used until delay time elapses
    /// If target transform is dissapears before delay time elapses, aim target's position will be set to last cached transform's position.
    /// If delay is not specified, then target is instantly removed from the stack.
    /// </summary>
	public class PejAiLookAtController : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Rates per second of scaled time. For example, BlendInSpeed 1 goes from 0 to 1 in one
        /// second, and BlendOutSpeed 5 goes from 1 to 0 in 0.2 seconds.
        /// </summary>
        public float BlendInSpeed = 1f;
        public float BlendOutSpeed = 5f;

        //lookat target stack is a list of all transforms which could be currently looked at, last object is used as primary aim target
        protected List<LookAtTarget> LookAtTargetsStack = new List<LookAtTarget>();
        protected State blendState;
        protected float blendValue = 0;

        /// <summary>
        /// Proxies the AimIK solver's weight, so AimIK must be assigned.
        /// </summary>
        public float IKWeight
        {
            get
            {
                return AimIK.GetIKSolver().GetIKPositionWeight();
            }
            set
            {
                AimIK.GetIKSolver().SetIKPositionWeight(value);
            }
        }

        /// <summary>
        /// targetPosition is what UpdateIK writes to AimIKTarget. oldTargetPosition holds the value
        /// at the last StartLooking.
        /// </summary>
        protected Vector3 targetPosition = Vector3.zero;
        protected Vector3 oldTargetPosition = Vector3.zero;

        public RootMotion.FinalIK.AimIK AimIK;
        public Transform AimIKTarget;
        public PejAiLookAtTarget PejAiLookAtTarget;

        #endregion

        #region Methods

        protected enum State
        {
            None,
            BlendIn,
            BlendOut,
            Looking
        }

        [Serializable]
        /// <summary>
        /// This class represents a looking at transform
        /// For such transform an identity can be specified
        /// Target can be cached in memory instead of transform to ensure its availability when 
        /// transform it points to is destroyed
        /// </summary>
        public class LookAtTarget
        {
            public bool UsePopDelay;
            public float Delay;
            public float StartTime;
            public Transform Transform;

            protected Vector3 positionCache = Vector3.zero;

            /// <summary>
            /// Reads the live transform position while it exists and caches it. Once the transform
            /// is destroyed, the last seen position is returned.
            /// </summary>
            public Vector3 Position
            {
                get
                {
                    if (Transform != null)
                    {
                        positionCache = Transform.position;
                    }
                    return positionCache;
                }
            }

            /// <summary>
            /// Position targets always pop on a timer. Popping needs the elapsed time to exceed
            /// Delay, so with a delay of 0 the target survives its own frame and pops on a later
            /// check.
            /// </summary>
            public LookAtTarget(Vector3 position, float delay)
            {
                UsePopDelay = true;
                Delay = delay;
                StartTime = Time.timeSinceLevelLoad;
                positionCache = position;
                Transform = null;
            }

            /// <summary>
            /// With a delay of 0, the target stays until its transform is destroyed. Any nonzero
            /// delay switches to timed popping, and a negative delay pops at the next check.
            /// </summary>
            public LookAtTarget(Transform transform, float delay = 0)
            {
                Transform = transform;
                if (delay != 0)
                {
                    UsePopDelay = true;
                    Delay = delay;
                    StartTime = Time.timeSinceLevelLoad;
                }
            }
        }

        /// <summary>
        /// Seeds both positions from AimIKTarget so the aim holds still at first. AimIKTarget must
        /// be set before Start.
        /// </summary>
        public void Start()
        {
            targetPosition = oldTargetPosition = AimIKTarget.position;
        }

        public void PushLookAtTarget(Vector3 position, float delay)
        {
            //prepare data
            LookAtTarget newTarget = new LookAtTarget(position, delay);

            // Called before the push, so oldTargetPosition records the aim from before the new
            // target.
            StartLooking();

            //add on the top of the stack
            LookAtTargetsStack.Add(newTarget);
        }

        public void PushLookAtTarget(Transform t)
        {
            // The duplicate check applies only when the stack already holds two or more entries.
            if (LookAtTargetsStack.Count > 1 && LookAtTargetsStack[LookAtTargetsStack.Count - 1].Transform == t)
            {
                return;
            }

            LookAtTarget newTarget = new LookAtTarget(t, 0f);
            StartLooking();

            LookAtTargetsStack.Add(newTarget);
        }

        /// <summary>
        /// Removes last looking target from stack
        /// </summary>
        protected void PopLookAtTarget()
        {
            // The last remaining entry is not removed one by one; StopLooking clears the stack and
            // blends out instead.
            if (LookAtTargetsStack.Count > 1)
            {
                LookAtTargetsStack.RemoveAt(LookAtTargetsStack.Count - 1);
                StartLooking();
            }
            else
            {
                StopLooking();
            }
        }

        protected void StartLooking()
        {
            // While in BlendIn or Looking, the state is kept, so a new push doesn't restart the
            // blend.
            if (blendState == State.None || blendState == State.BlendOut)
            {
                blendState = State.BlendIn;
            }
            oldTargetPosition = targetPosition;
        }

        public void StopLooking()
        {
            // targetPosition keeps its last value, so the aim holds there while blending out.
            LookAtTargetsStack.Clear();
            blendState = State.BlendOut;
        }

        /// <summary>
        /// Returns last target in lookat stack
        /// </summary>
        /// <returns></returns>
        protected LookAtTarget GetLastLookAtTarget()
        {
            LookAtTarget last = null;

            if (LookAtTargetsStack.Count > 0)
            {
                last = LookAtTargetsStack[LookAtTargetsStack.Count - 1];
            }

            return last;
        }

        /// <summary>
        /// Resolves lookat targets - if target has to be popped now as delay time has elapsed
        /// cache its position for as long as its transform is destroyed 
        /// have to pop it in this frame.
        /// </summary>
        protected void CheckLookAtStack()
        {
            // Keeps popping expired or destroyed entries from the top until a valid one remains.
            // Popping the final entry clears the stack, which ends the recursion.
            LookAtTarget last = GetLastLookAtTarget();

            if (last != null)
            {
                if (last.UsePopDelay)
                {
                    // Measured from push time. For example, a target pushed at 10 s with Delay 2
                    // pops on the first check after 12 s.
                    if (Time.timeSinceLevelLoad - last.StartTime > last.Delay)
                    {
                        PopLookAtTarget();
                        CheckLookAtStack();
                    }
                }
                else
                {
                    // Untimed targets stay until their transform is destroyed.
                    if (last.Transform == null)
                    {
                        PopLookAtTarget();
                        CheckLookAtStack();
                    }
                }
            }
        }

        /// <summary>
        /// Updates look at IK - should be called in Update()
        /// </summary>
        public void Update()
        {
            switch (blendState)
            {
                case State.BlendIn:
                    blendValue += BlendInSpeed * Time.deltaTime;
                    blendValue = Mathf.Clamp(blendValue, 0, 1);
                    // The clamp makes the exact comparison reachable.
                    if (blendValue == 1)
                    {
                        blendState = State.Looking;
                    }
                    break;
                case State.BlendOut:
                    blendValue -= BlendOutSpeed * Time.deltaTime;
                    blendValue = Mathf.Clamp(blendValue, 0, 1);
                    if (blendValue == 0)
                    {
                        blendState = State.None;
                    }
                    break;
                case State.Looking:
                    blendValue = 1;
                    break;
                case State.None:
                    blendValue = 0;
                    break;
            }

            // The weight is written before the stack check, so a stop triggered this frame lowers
            // the weight from the next frame on.
            IKWeight = blendValue;

            //make sure that last looking target is valid in this frame
            //cache its position, if its transform dissapears before delay time elapses
            CheckLookAtStack();

            // An empty stack leaves targetPosition at its last value.
            LookAtTarget last = GetLastLookAtTarget();
            if (last != null)
            {
                targetPosition = last.Position;
            }
        }

        /// <summary>
        /// Call after Update each frame. The solver is stepped by hand only while not idle, with
        /// DoUpdate raised just around that step.
        /// </summary>
        public void UpdateIK()
        {
            if (AimIKTarget != null)
            {
                AimIKTarget.position = targetPosition;
            }

            if (blendState != State.None)
            {
                AimIK.GetIKSolver().DoUpdate = true;
                AimIK.GetIKSolver().Update();
                AimIK.GetIKSolver().DoUpdate = false;
            }
        }

        /// <summary>
        /// Drops the weight to zero and disables the AimIK component.
        /// </summary>
        public void OnKill()
        {
            IKWeight = 0f;
            AimIK.enabled = false;
        }

        /// <summary>
        /// Jumps straight to Looking, then runs one Update and UpdateIK so the full weight and
        /// target position take effect this frame.
        /// </summary>
        public void ForceInstantLook()
        {
            blendState = State.Looking;

            Update();
            UpdateIK();
        }

        #endregion
    }
