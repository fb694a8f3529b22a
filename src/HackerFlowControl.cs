using UnityEngine;
using Utilities.CameraEffects;

/// <summary>
/// The hacker room's own steps beside its timeline: the security-camera view with its "ESC to
/// disconnect" line, the disconnect punch, a repeating disconnect message, and the blow the player
/// deals himself.
/// </summary>
public class HackerFlowControl : MonoBehaviour
{
    public Camera SecurityCamera;
    public float DisconnectMessageInterval = 3f;

    bool loopMessages;
    float messageTimer;

    public void OnSecurityCameraStart()
    {
        if (SecurityCamera != null) CameraManager.Instance.ReplaceStandardCamera(SecurityCamera);
        TextManager.SetSubtitle("ESC_TO_DISCONNECT_INPUT".T(), true);
    }

    public void OnSecurityCameraEnd()
    {
        if (SecurityCamera != null) CameraManager.Instance.ReturnToStandardCamera();
        TextManager.SetSubtitle("", true, true);
    }

    public void OnDisconnectYourself()
    {
        CameraEffectsManager.Instance["StaticPunch"].Play();
        TextManager.DisplayQuick("LevelTest77_HackerRoomFlowControlVariantH4x0rR00m.03.DISCONNECT".T());
    }

    public void LoopDisconnectMessages(bool loop)
    {
        loopMessages = loop;
        messageTimer = 0f;
    }

    public void OnHittingYourself()
    {
        CameraEffectsManager.Instance["RedTextPunch"].Play();
        AudioManager.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1f, AudioManager.Instance.mixerInterfaceSFX);
    }

    void Update()
    {
        if (!loopMessages) return;
        messageTimer -= Time.unscaledDeltaTime;
        if (messageTimer > 0f) return;
        messageTimer = DisconnectMessageInterval;
        OnDisconnectYourself();
    }
}
