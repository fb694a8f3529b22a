/// <summary>
/// Builds an audio settings page with three sliders, for master, ambient and sound-effect volume,
/// each stepping by 0.1 between 0 and 1 and showing a translated title and label. Both callbacks
/// given to each slider read the current value from Settings.Instance and send it to the matching
/// AudioManager mixer group through VolumeChange. PrepereButtons runs once all three sliders are
/// added.
/// </summary>
class AppAudioSettings : APPSettings {
    public AppAudioSettings()
        : base("Audio Settings", "Audio") {
			string t_mastervol = "AppAudioSettings.MasterVolume.01.MASTER_VOLUME".T();
			string t_ambientvol = "AppAudioSettings.AmbientVolume.02.AMBIENT_VOLUME".T();
			string t_sfxvol = "AppAudioSettings.SFXVolume.03.SOUND_EFFECTS_VOLUME".T();

			string t_mastervollabel= "AppAudioSettings.MasterVolumeLabel.04.SOUND_VOLUME".T();
			string t_ambientvollabel = "AppAudioSettings.AmbientVolumeLabel.05.MUSIC_VOLUME".T();
			string t_sfxvollabel = "AppAudioSettings.SFXVolumeLabel.06.SFX__VOLUME".T();

        AddFloatValue("MasterVolume", Unset(Settings.Instance.MasterVolume),
            0.1f,0f,1f,
            t_mastervol,t_mastervollabel,
            null,null,
            () => { this.VolumeChange("Master", Settings.Instance.MasterVolume); },
            () => { this.VolumeChange("Master", Settings.Instance.MasterVolume); });

        // The ambient setting drives the mixer group named "Music".
        AddFloatValue("AmbientVolume", Unset(Settings.Instance.AmbientVolume),
            0.1f,0f,1f,
            t_ambientvol,t_ambientvollabel,
            null, null,
            () => { this.VolumeChange("Music", Settings.Instance.AmbientVolume); },
            () => { this.VolumeChange("Music", Settings.Instance.AmbientVolume); });

        AddFloatValue("SFXVolume", Unset(Settings.Instance.SFXVolume),
            0.1f,0f,1f,
            t_sfxvol, t_sfxvollabel,
            null,null,
            () => { this.VolumeChange("SFX", Settings.Instance.SFXVolume); },
            () => { this.VolumeChange("SFX", Settings.Instance.SFXVolume); });

        PrepereButtons();
    }

    // A volume never set (-1) plays at full volume (see AudioManager.ChangeMixerVolume), so its slider starts at 1.
    static float Unset(float volume) { return volume < 0f ? 1f : volume; }

    /// <summary>
    /// Passes the group name and value straight to AudioManager.ChangeMixerVolume.
    /// </summary>
    public void VolumeChange(string name, float volume) {
        AudioManager.Instance.ChangeMixerVolume(name, volume);
    }
}
