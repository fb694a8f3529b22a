/*
 * Animator state behaviour that, on each state update, sets upperBodyBlend to 1 when the state is
 * named Idle and AllowUpperBodyIdleBlend is on, and to -1 otherwise.
 */
using UnityEngine;


    public class PejAiIdleStandBehaviour : StateMachineBehaviour
    {
        #region Fields

        public bool AllowUpperBodyIdleBlend;
        public float UpperBodyBlendSpeed = 1f;

        private float upperBodyBlend;

        private float upperBodyBlendWeight;

        #endregion

        #region Methods

        public void ForceMaxBlendWeight()
        {
            upperBodyBlendWeight = 1f;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // IsName compares against the current state's name, so any other state, or the flag
            // being off, gives -1.
            if (stateInfo.IsName("Idle") && AllowUpperBodyIdleBlend)
            {
                upperBodyBlend = 1f;
            }
            else
            {
                upperBodyBlend = -1;
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        #endregion
    }
