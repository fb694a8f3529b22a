/*
 * An animator state behaviour whose state-entry callback performs no action.
 */
using UnityEngine;

public class DebugMelee : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
}
