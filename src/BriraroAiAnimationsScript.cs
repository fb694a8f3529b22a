using UnityEngine;

public class BriraroAiAnimationsScript : StateMachineBehaviour {

    /// <summary>
    /// This must be assigned from outside. While it is null, entering and leaving states changes
    /// none of the controller's flags.
    /// </summary>
    public BriraroAiController Controller { get; set; }
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Controller != null) {
            // State names must be exactly "Punch" and "Hit" in the animator controller, or the
            // flags never change.
            if (stateInfo.IsName("Punch")) {
                Controller.IsInPunchAnim = true;
            }
            if (stateInfo.IsName("Hit")) {
               
               Controller.IsInHitAnim = true;
            }
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Controller != null) {
            if (stateInfo.IsName("Punch")) {
                Controller.IsInPunchAnim = false;                
                // The next punch variant is picked when a Punch state is left, ready for the
                // following punch.
                Controller._animator.SetNextPunchAnim();
            }
            if (stateInfo.IsName("Hit")) {
                Controller.IsInHitAnim = false;
               
            }
        }
    }
}
