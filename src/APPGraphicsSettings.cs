/*
 * Builds the graphics page of the settings menu and keeps the quality preset consistent with the
 * individual effect toggles. The constructor adds the gamma, vsync, preset and frame cap entries,
 * then a separator, then the effect toggles, collecting the effect toggles in presetOptions.
 * Picking a preset drives every toggle in that list, while changing any single toggle forces the
 * preset to Custom. The effect toggles must exist in presetOptions before the closing
 * ChangePreset(true) call, which syncs them to the stored preset without asking for a restart.
 */
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using InputSystem;
using UnityEngine;
using Utilities;
using Utilities.CameraEffects;
using PlayMode = Utilities.CameraEffects.PlayMode;

internal class APPGraphicsSettings : APPSettings
{
    private SHGUIEnumButton<SHQuality.SHQualityOption> presetButton;

    /// <summary>
    /// Holds only the toggles a preset controls. Entries added above the separator are not in it,
    /// so presets never touch vsync or the frame cap.
    /// </summary>
    private List<SHGUIBoolButton> presetOptions;

    public APPGraphicsSettings()
        : base(
              "Graphics Settings",
              "Graphics")
    {
        string desc =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.gammaDescription.01.DEPENDING_ON_THE_SCREEN_THE_GAME");
        string desc2 =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.aaDescription.02.ANTIALIASING_FXAA1");
        string desc3 =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.chromAberrDescription.03.CHROMATIC_ABERRATION");
        LocalizationAccessHelperExtensions.T("APPGraphicsSettings.qualityDescription.04.DYNAMIC_SHADOW_QUALITY_N_THIS");
        string desc4 =
            LocalizationAccessHelperExtensions.T(
                "APPGraphicsSettings.qualityPresetDescription.05.QUALITY_PRESETS");
        string desc5 =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.vsyncDescription.06.VERTICAL_SYNC");
        string desc6 = "Set max framerate to 60";
        
        string label =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.gammaDescriptionLabel.07.GAMMA");
        string label2 =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.aaDescriptionLabel.08.ANTIALIASING");
        string label3 =
            LocalizationAccessHelperExtensions.T(
                "APPGraphicsSettings.chromAberrDescriptionLabel.09.CHROMAABERR");
        LocalizationAccessHelperExtensions.T("APPGraphicsSettings.qualityDescriptionLabel.10.SHADOWS");
        string label4 =
            LocalizationAccessHelperExtensions.T(
                "APPGraphicsSettings.qualityPresetDescriptionLabel.11.PRESET");
        string label5 =
            LocalizationAccessHelperExtensions.T("APPGraphicsSettings.vsyncDescriptionLabel.12.VSYNC");
        string label6 = "60 FPS";

        // Must be created before the AddBoolValue calls below append to it.
        presetOptions = new List<SHGUIBoolButton>();
        
        AddFloatValue(
            "Gamma",
            Settings.Instance.Gamma,
            0.1f,
            0.8f,
            1.2f,
            desc,
            label,
            delegate
            {
                CameraEffectsManager.Instance["MenuImageIn"].Play();
            },
            delegate
            {
                CameraEffectsManager.Instance["MenuImageIn"].Play(PlayMode.Reversed);
            });
        AddBoolValue(
            "Vsync",
            Settings.Instance.Vsync,
            desc5,
            label5,
            null,
            null,
            delegate
            {
                // All three callbacks reapply the same expression, so whichever one fires,
                // vSyncCount ends at 1 when Vsync is on and 0 when it is off.
                QualitySettings.vSyncCount = (Settings.Instance.Vsync ? 1 : 0);
            },
            delegate
            {
                QualitySettings.vSyncCount = (Settings.Instance.Vsync ? 1 : 0);
            },
            delegate
            {
                QualitySettings.vSyncCount = (Settings.Instance.Vsync ? 1 : 0);
            });
        
        presetButton = AddEnumValue<SHQuality.SHQualityOption>(
            "QualitySettings",
            Settings.Instance.QualitySettings,
            desc4,
            label4,
            null,
            null,
            delegate
            {
                // ChangeQuality applies the chosen preset, then ChangePreset pushes it onto the
                // effect toggles and stores the matching quality level.
                SHQuality.ChangeQuality(Settings.Instance.QualitySettings);
                ChangePreset();
            },
            delegate
            {
                SHQuality.ChangeQuality(Settings.Instance.QualitySettings);
                ChangePreset();
            },
            "Custom");
        
        AddBoolValue(
            "block60FPS",
            Settings.Instance.block60FPS,
            desc6,
            label6,
            null,
            null,
            delegate
            {
                // A target of -1 removes the cap, so only an enabled block60FPS limits the frame
                // rate to 60.
                Application.targetFrameRate =  Settings.Instance.block60FPS ? 60 : -1;
            },
            delegate
            {
                Application.targetFrameRate =  Settings.Instance.block60FPS ? 60 : -1;
            },
            delegate
            {
                Application.targetFrameRate =  Settings.Instance.block60FPS ? 60 : -1;
            });

        AddButtonView(new SHGUIcommanderbutton("------------│--------", 'w').SetListLink(this).SetData(""));
        
        presetOptions.Add(AddBoolValue("AAEffect", Settings.Instance.AAEffect, desc2, label2, null, null, OnButtonPresetChange,
            OnButtonPresetChange, OnButtonPresetChange));

        presetOptions.Add(AddBoolValue(
            "ChromaticAberrationEffect",
            Settings.Instance.ChromaticAberrationEffect,
            desc3,
            label3,
            null,
            null,
            OnButtonPresetChange,
            OnButtonPresetChange,
            OnButtonPresetChange));

        // Called with onLoad true, so the toggles follow the loaded preset but shouldRestart stays
        // unset.
        ChangePreset(true);
        PrepereButtons();
    }

    /// <summary>
    /// Any manual toggle change moves the preset to Custom. ChangePreset is not called here, so the
    /// other toggles keep their individual values.
    /// </summary>
    public void OnButtonPresetChange()
    {
        Settings.Instance.QualitySettings = SHQuality.SHQualityOption.Custom;
        SHQuality.ChangeQuality(SHQuality.SHQualityOption.Custom);
        presetButton.Value();
    }

    /// <summary>
    /// A Custom preset returns at once and leaves the toggles alone. Otherwise Best turns every
    /// preset toggle on and any other preset turns them all off. Outside of loading, Best maps to
    /// HIGH and anything else to LOW; for example Best gives SavedQualitySettings HIGH, sets
    /// shouldRestart, and then ChangeQuality(HIGH) runs.
    /// </summary>
    public void ChangePreset(bool onLoad = false)
    {
        if (Settings.Instance.QualitySettings == SHQuality.SHQualityOption.Custom)
        {
            return;
        }

        foreach (SHGUIBoolButton presetOption in presetOptions)
        {
            presetOption.SetValue(Settings.Instance.QualitySettings == SHQuality.SHQualityOption.Best);
        }
        
        if(!onLoad)
        {
            Settings.Instance.SavedQualitySettings = ((Settings.Instance.QualitySettings == SHQuality.SHQualityOption.Best) ? Assets.Scripts.SHQualitySettings.QualityLevelID.HIGH : Assets.Scripts.SHQualitySettings.QualityLevelID.LOW);
            shouldRestart = true;
        }

        // Runs both on load and on change, so the saved level is applied even when nothing new is
        // stored.
        SHQuality.ChangeQuality(Settings.Instance.SavedQualitySettings);
    }
}
