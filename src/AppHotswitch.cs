/*
 * Manages the hotswitch overlay: a full-screen scramble layer that fills or clears, a cooldown
 * progress bar, and short info texts. Update moves Scramble.Fill toward full or empty based on
 * IsFilling and hides the whole view once nothing is left to show. It also plays the finishing
 * sound when the scramble empties and sets the bar from TeleportPower's timer. When no
 * TeleportPower exists, pressing hotswitch shows a refusal line and a camera flash through
 * CacheteInOut. CacheteInOutWithText and TextInScramble set infoText and showInfoTime, which
 * Redraw reads to print the text on the top and bottom rows.
 */
using System;
using System.Linq;
using Assets.Scripts.Utilities;
using InputSystem;
using UnityEngine;
using Utilities.CameraEffects;
using PlayMode = Utilities.CameraEffects.PlayMode;

public class AppHotswitch : SHGUIview
{
    private bool isFilling;
    
    public SHGUIScrambHotswitch Scramble;

    public SHGUIHotswitchview HotswitchProgressBar;

    public bool DrawProgressbar;
    
    public bool PlaySound;
    /// <summary>
    /// Ensures the finishing sound plays only once. It is private and never reset here, so it fires
    /// at most once per instance.
    /// </summary>
    private bool PlayOnce;

    public SHGUIHotswitchReadyview ReadyView;
    
    /// <summary>
    /// These arrays are static but refilled on every construction, so the last instance's
    /// localization wins.
    /// </summary>
    private static string[] notYetTexts;

    private static string[] wrongLevelTexts;
    
    public float EffectLength = 2f;

    private float showInfoTime;

    private string infoText = "";
    
    private string pattern = "░▒▓█████▓▒░                        ";

    private string patternSource = "█░▒▓    ";
    
    public string Name = "";
    public float Speed = 1f;

    public AppHotswitch()
    {
        notYetTexts = LocalizationAccessHelperExtensions.ListT("AppHotswitch.notYetTexts.01.NOT_YET__DON_T_TOUCH_IT__NOTHING").ToArray();
        wrongLevelTexts = LocalizationAccessHelperExtensions.ListT("AppHotswitch.wrongLevelTexts.02.NOT_HERE__WRONG_SIMULATION").ToArray();

        // The scramble covers the whole screen, from (0,0) to the last column and row.
        Scramble = AddSubView(new SHGUIScrambHotswitch(0, 0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 1)) as SHGUIScrambHotswitch;
        HotswitchProgressBar = AddSubView(new SHGUIHotswitchview(32)) as SHGUIHotswitchview;
        HotswitchProgressBar.hidden = true;
        // isFilling is still false here, so the scramble starts full (Fill = 1) and clears.
        Scramble.Fill = isFilling ? 0 : 1;
        Scramble.dontDrawViewsBelow = false;
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
        // A static value that Update divides by, so it also sets the scramble speed.
        PlayerActions.duration = 3f;
    }

    public void PlayScrambleOutSound()
    {
        // Playback is skipped while a GameObject with this name exists, so loops are not stacked.
        if (GameObject.Find("audio: R_Terminal_LoadingC") == null)
        {
            AudioManager.Instance.PlayClip(
                AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"],
                null,
                AudioManager.LoadingSoundVolume,
                AudioManager.Instance.mixerInterfaceLoading,
                128,
                true,
                true);

            if (isFilling)
                AudioManager.Instance.AudioFadeOutBGFader();
        }
    }

    public bool IsFilling
    {
        get
        {
            return isFilling;
        }

        // Resetting Fill puts the scramble at the start of the chosen direction: empty when
        // filling begins, full when clearing begins.
        set
        {
            isFilling = value;
            Scramble.Fill = isFilling ? 0 : 1;
        }
    }

    public override void Update()
    {
        // With Speed 1 and duration 3 the divisor is 0.6, so clearing from full takes 0.6 s and
        // filling, at 1.5 times that rate, takes 0.4 s.
        float a = Speed * Time.unscaledDeltaTime / (PlayerActions.duration * 0.2f);
        Scramble.Fill += isFilling ? a * 1.5f : -a;
        Scramble.Fill = Mathf.Clamp01(Scramble.Fill);
        Scramble.hidden = (Scramble.Fill == 0);

        // The view hides only when the bar is hidden, the scramble is empty and no info text is
        // still showing.
        if (HotswitchProgressBar.hidden && Scramble.hidden && showInfoTime < Time.unscaledTime)
            hidden = true;
        else
            hidden = false;

        if (PlaySound && Scramble.Fill == 0 && !PlayOnce)
        {
            // The finish sound plays only if a loading sound was found to fade, so it doesn't fire
            // on its own.
            var obj = AudioManager.Instance.FindObjectAndFade("R_Terminal_LoadingC", 0.2f, 0, true);
            if (obj.Length != 0)
                AudioManager.Instance.PlayClip(
                    AudioManager.AudioClips["INTERscramble_FINISHED"],
                    null,
                    0.1f,
                    AudioManager.Instance.mixerInterfaceLoading,
                    128,
                    true,
                    false);

            PlayOnce = true;
        }

        var teleportPower = TeleportPower.Instance;
        if (teleportPower == null)
        {
            if (notYetTexts != null && SHInput.hotswitch.GetInput().activate && PlayerActions.CURRENT.CanPerformActions())
            {
                // The saved hotswitchReady flag picks the refusal set: wrong-level lines once
                // hotswitch is unlocked, not-yet lines before that.
                TextManager.DisplayQuick(
                    (bool)SaveManager.Instance.GetValue("hotswitchReady", false) ? wrongLevelTexts[UnityEngine.Random.Range(0, wrongLevelTexts.Count())] : notYetTexts[UnityEngine.Random.Range(0, notYetTexts.Count())],
                    0.4f);

                CacheteInOut();
            }
            // Returns before the bar update, which reads TeleportPower.Instance.
            return;
        }

        // The bar shows the fraction of cooldown elapsed; for example, time 1.5 with cooldownTime
        // 3 gives 0.5.
        HotswitchProgressBar.currentProgress = TeleportPower.Instance.time / TeleportPower.Instance.cooldownTime;

        if (DrawProgressbar && !MainDebug.hideUI)
        {
            HotswitchProgressBar.hidden = false;
            HotswitchProgressBar.fade = 1;
        }
        else
        {
            HotswitchProgressBar.hidden = true;
            HotswitchProgressBar.fade = 0;
        }
    }

    /// <summary>
    /// Plays the effect reversed at four times speed, then plays it forward after 1.3 times the
    /// reversed length. With a 1 s effect that delay is 1 / 4 * 1.3 = 0.325 s.
    /// </summary>
    public void CacheteInOut()
    {
        CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4;
        CameraEffectsManager.Instance["HotswitchRealtime"].Play(PlayMode.Reversed);

        DelayedInvokeMarshal.Instance.Enqueue(
            delegate
            {
                CameraEffectsManager.Instance["HotswitchRealtime"].Play();
                CameraEffectsManager.Instance["TextPunch"].Play();
            },
            CameraEffectsManager.Instance["HotswitchRealtime"].Duration / CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale * 1.3f);
    }

    public void CacheteInOutWithText(string text, float displayTime)
    {
        // Old text is cleared first so it isn't shown while the effect plays reversed. The new
        // text appears only with the forward flash.
        showInfoTime = 0;
        infoText = "";

        CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale = 4;
        CameraEffectsManager.Instance["HotswitchRealtime"].Play(PlayMode.Reversed);

        DelayedInvokeMarshal.Instance.Enqueue(
            delegate
            {
                CameraEffectsManager.Instance["HotswitchRealtime"].Play();
                CameraEffectsManager.Instance["TextPunch"].Play();
                infoText = text;
                showInfoTime = Time.unscaledTime + displayTime;
            },
            CameraEffectsManager.Instance["HotswitchRealtime"].Duration / CameraEffectsManager.Instance["HotswitchRealtime"].TimeScale * 1.3f);
    }

    public void TextInScramble(string text, float displayTime)
    {
        infoText = text;
        showInfoTime = Time.unscaledTime + displayTime;
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);

        if (showInfoTime > Time.unscaledTime)
        {
            // Both rows share one x; for example, 80 columns and a 10-character text give 40 - 17
            // + 5 + 1 = 29.
            SHGUI.current.DrawText(infoText, SHGUI.current.resolutionX / 2 - 17 + infoText.Length / 2 + 1, 0, 'w');
            SHGUI.current.DrawText(infoText, SHGUI.current.resolutionX / 2 - 17 + infoText.Length / 2 + 1, SHGUI.current.resolutionY - 1, 'w');
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        // Neither input handler calls the base class, so the overlay ignores keyboard and mouse.
        bool fadingOut2 = fadingOut;
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        bool fadingOut2 = fadingOut;
    }

    public void SetFillWithTransparency(bool fill)
    {
        Scramble.FillGapsWithTransparency = fill;
    }
}
