/*
 * Collects the scripted actions and wait conditions for a church sequence. Methods returning
 * Status act as polled conditions and report Running until their condition holds. Slowmo tweens
 * SlowmoValue toward a target in a quarter second of real time, while Update copies it into
 * TimeControl.forcedTimeScale; ReleaseTimeScale writes -1 there. Other members toggle objects and
 * camera effects, fire a fake shotgun, wait for player input, store a skip flag through
 * SaveManager, and give the last remaining enemy a new behaviour subtree.
 */
using UnityEngine;
using Holoville.HOTween;
using Utilities.CameraEffects;

public class ZenrorenChurchFlowControl : MonoBehaviour
{


    public GameObject JesusTakeTheWheelObject;
    public GameObject FakeShotgun;
    public GameObject SpawnEffect;
    Tweener slowmoTweener;
    public float SlowmoValue = 0.25f;
    bool updateSlowmo = false;

    public GameObject LastEnemySubTree;
     
    void Update()
    {
        // Only while the tween runs does the forced scale follow SlowmoValue. After completion,
        // TimeControl keeps the last value written until something else sets it.
        if ( updateSlowmo )
        {
            TimeControl.forcedTimeScale = SlowmoValue;
        }
    }
    public void Slowmo(float value)
    {

        // Starting from the current Time.timeScale lets the ease begin at the present speed, for
        // example 1 easing down to 0.25, with no sudden jump.
        SlowmoValue = Time.timeScale;
        // Time-scale-independent updating keeps the tween at real-time pace even as it slows the
        // game.
        slowmoTweener = HOTween.To(this, 0.25f, new TweenParms().Prop("SlowmoValue", value).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseInOutQuad).AutoKill(true).OnComplete(SlowmoTweenComplete));
        updateSlowmo = true;
    }
    void SlowmoTweenComplete()
    {
        updateSlowmo = false;
    }

    public void JesusTakeTheWheel()
    {
        // Turning the object off and then on fires OnDisable and OnEnable, so it restarts even if
        // it was already active.
        JesusTakeTheWheelObject.SetActive(false);
        JesusTakeTheWheelObject.SetActive(true);
    }
    
    public void EnterBlackout()
    {
        CameraManager.Instance.FadeToValue(1, 0, 0, null, true);
    }

    public void ExitBlackout()
    {
        CameraManager.Instance.FadeToValue(0, 0, 0, null, true);
    }

    public void PlayCameraAnimation(CameraPathAnimator animator)
    {
        animator.Play();
    }

    public Status WaitUntilCameraAnimationPlaying(CameraPathAnimator animator)
    {
        // Succeeds as soon as the animator is not playing, so PlayCameraAnimation must be called
        // first or this wait ends at once.
        if (!animator.isPlaying)
        {
            return Status.Success;
        }
        return Status.Running;
    }

    public void ShotgunAttack()
    {
        FakeShotgun.SetActive(true);
        AttackWithBriraroAiWeapon(FakeShotgun.GetComponent<PejAiWeapon>());
    }

    public void AttackWithBriraroAiWeapon(PejAiWeapon weapon)
    {
        weapon.SetAttackReady();
        weapon.Attack(Vector3.zero);
    }

    public void StopRunEffect()
    {
        CameraEffectsManager.Instance["RunEffect"].Stop();
    }

    public void StartWoundedEffect()
    {
		CameraEffectsManager.Instance["WoundedEffect"].Play();
    }

    public void StopWoundedEffect()
    {
        CameraEffectsManager.Instance["WoundedEffect"].Stop();
    }

    public Status WaitForInput()
    {
        // The prompt is set on every poll and cleared on the frame the skip button is pressed or
        // held.
        TextManager.SetSubtitle("click to take over the control", true, true);
        // A bitwise test that passes if either the DOWN flag or the PRESSED flag is set in the
        // skip button state.
        if ((InputSystem.SHInput.GUI.GetInput().skipButton & (InputSystem.SHInput.InputState.DOWN | InputSystem.SHInput.InputState.PRESSED)) > 0)
        {
            TextManager.SetSubtitle("", true, true);
            return Status.Success;
        }
        return Status.Running;
    }

    public void ReleaseTimeScale()
    {
        TimeControl.forcedTimeScale = -1f;
    }

    public Status StopScaredEffectsAndWait()
    {
        var scaredEffect = CameraEffectsManager.Instance["ScaredEffect"];
        var scaredLookDownEffect = CameraEffectsManager.Instance["ScaredLookDownEffect"];
        var connectToClientEffect = CameraEffectsManager.Instance["ConnectToClientEffect"];

        var ret = Status.Success;

        // Effects are checked in priority order, and only the first one playing has its Loops set
        // to 1 on each call. Success comes only on a call where none of the three effects is
        // playing.
        if (scaredLookDownEffect.State == InterpolatorState.Playing)
        {
            scaredLookDownEffect.Loops = 1;
            ret = Status.Running;
        }
        else if (scaredEffect.State == InterpolatorState.Playing)
        {
            scaredEffect.Loops = 1;
            ret = Status.Running;
        }
        else if (connectToClientEffect.State == InterpolatorState.Playing)
        {
            connectToClientEffect.Loops = 1;
            ret = Status.Running;
        }

        return ret;
    }

    public bool SkipIntro()
    {
        // Reads the flag that SetSkipIntro stores under the same key.
        return (bool)SaveManager.Instance.GetValue("ZenrorenChurchSkipLevel" , false );
        
    }

    public void SetSkipIntro()
    {
        SaveManager.Instance.SetValue("ZenrorenChurchSkipLevel", true );
    }

    public Status TurnLastOneIntoCivilian()
    {
        // Polls until exactly one enemy remains. It then injects LastEnemySubTree under "Script"
        // into the first controller and asks for re-evaluation on the next frame so the new
        // behaviour takes over.
        if (BriraroAiManager.CURRENT.GetCurrentEnemyCount() == 1)
        {
            BriraroAiManager.CURRENT.controllers[0].InjectSubTree("Script", LastEnemySubTree);
            BriraroAiManager.CURRENT.controllers[0].ReevaluateBehaviourTreeNextFrame();
            return Status.Success;
        }
        return Status.Running;
    }

    public void StartSpawnEffect()
    {
        SpawnEffect.SetActive(true);
    }

    public void StopSpawnEffect()
    {
        SpawnEffect.SetActive(false);
    }
}
