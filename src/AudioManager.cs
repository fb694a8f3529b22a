using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The game's sound player, one for the whole run (made on first use, kept across scene loads):
/// clips and sound prefabs looked up by Resources name, sources started on new objects named
/// "audio: &lt;clip&gt;", volume fades over unscaled time, and the mixer groups and channels
/// (master, submaster, background fader, terminal loop) whose volumes it sets in dB.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static class AUDIO_PRIORITY
    {
        public const int High = 64;
        public const int Medium = 128;
        public const int Low = 200;
    }

    // Resources assets looked up by name and kept once loaded; a missing one is the stand-in's blank placeholder.
    public class AssetLookup<T> where T : Object
    {
        readonly Dictionary<string, T> loaded = new Dictionary<string, T>();
        public T this[string name]
        {
            get
            {
                if (!loaded.TryGetValue(name, out T asset) || asset == null) loaded[name] = asset = Resources.Load<T>(name);
                return asset;
            }
        }
    }

    public static readonly AssetLookup<AudioClip> AudioClips = new AssetLookup<AudioClip>();
    public static readonly AssetLookup<GameObject> AudioClipsGameObjects = new AssetLookup<GameObject>();
    public static float LoadingSoundVolume = 0.3f;

    const float SilentDb = -80f;
    const float ChannelFadeTime = 1f;
    static AudioManager instance;

    public AudioMixer mixer;
    public AudioMixerGroup mixerMaster, mixerMusic, mixerSfxEnvironment, mixerSfxUnscaledEnvironment, mixerGunshots,
        mixerInterfaceSFX, mixerInterfaceLoading, mixerInterfaceAmbience, mixerInterfaceVoice;

    // Objects whose sources follow the audio time scale (bullets' whizz); -1 follows Time.timeScale.
    public List<GameObject> Audios = new List<GameObject>();
    public float CustomAudioTimescale = -1f;
    // When each sound prefab was last started by PlaySound, in real time.
    public Dictionary<GameObject, float> lastPlayTime = new Dictionary<GameObject, float>();

    readonly List<AudioSource> started = new List<AudioSource>();
    readonly List<AudioSource> looped = new List<AudioSource>();
    readonly Dictionary<string, Coroutine> channelFades = new Dictionary<string, Coroutine>();

    public static AudioManager Instance
    {
        get
        {
            if (instance == null) instance = new GameObject("AudioManager").AddComponent<AudioManager>();
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        mixer = Resources.Load<AudioMixer>("Audio/Mixer");
        mixerMaster = Group("Master");
        mixerMusic = Group("Music");
        mixerSfxEnvironment = Group("SfxEnvironment");
        mixerSfxUnscaledEnvironment = Group("SfxUnscaledEnvironment");
        mixerGunshots = Group("Gunshots");
        mixerInterfaceSFX = Group("InterfaceSFX");
        mixerInterfaceLoading = Group("InterfaceLoading");
        mixerInterfaceAmbience = Group("InterfaceAmbience");
        mixerInterfaceVoice = Group("InterfaceVoice");
    }

    // The group asset is named after the last part of its path ("InterfaceSFX", ...).
    static AudioMixerGroup Group(string name) { return Resources.Load<AudioMixerGroup>("Audio/Mixer/" + name); }

    void Update()
    {
        // A finished one-shot source takes its object with it.
        foreach (AudioSource s in started.ToArray())
        {
            if (s == null) started.Remove(s);
            else if (!s.isPlaying && !s.loop) { started.Remove(s); Destroy(s.gameObject); }
        }
        looped.RemoveAll(s => s == null);
        Audios.RemoveAll(go => go == null);
        float scale = CustomAudioTimescale >= 0f ? CustomAudioTimescale : Time.timeScale;
        foreach (GameObject go in Audios)
            foreach (AudioSource s in go.GetComponents<AudioSource>()) s.pitch = scale;
    }

    // Starts a clip on a new object at position (or on a 2D object when there is none). With handles set the object is
    // kept under this manager and outlives a scene load; looped sources play until stopped.
    public AudioSource PlayClip(AudioClip clip, Vector3? position = null, float sfxvol = 1f, AudioMixerGroup mixerInterfaceSFX = null,
        int topVoices = 128, bool handles = false, bool looped = false, bool is3D = false, bool is2D = false, bool loop = false)
    {
        var go = new GameObject("audio: " + (clip != null ? clip.name : ""));
        if (handles) go.transform.SetParent(transform, false);
        if (position.HasValue) go.transform.position = position.Value;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = sfxvol;
        source.outputAudioMixerGroup = mixerInterfaceSFX;
        source.priority = topVoices;
        source.loop = looped || loop;
        source.spatialBlend = is3D && !is2D ? 1f : 0f;
        source.Play();
        started.Add(source);
        if (source.loop) this.looped.Add(source);
        return source;
    }

    public AudioSource PlayLoopedClip(AudioClip clip, float volume, AudioMixerGroup mixerGroup)
    {
        return PlayClip(clip, null, volume, mixerGroup, 128, true, true);
    }

    public AudioSource PlayLoopedTerminalClip(AudioClip clip, float volume, AudioMixerGroup mixerGroup)
    {
        return PlayLoopedClip(clip, volume, mixerGroup);
    }

    public AudioSource PlayTerminalClip(AudioClip clip, float volume, AudioMixerGroup mixerGroup, int topVoices, bool handles, bool looped, float pitch)
    {
        AudioSource source = PlayClip(clip, null, volume, mixerGroup, topVoices, handles, looped);
        source.pitch = pitch;
        return source;
    }

    public void StopLoopedClip(AudioClip clip)
    {
        foreach (AudioSource s in looped.Where(s => s != null && s.clip == clip).ToArray())
        {
            looped.Remove(s);
            Destroy(s.gameObject);
        }
    }

    // Instantiates a sound prefab at position and starts its source after delay seconds.
    public AudioSource PlaySound(GameObject prefab, Vector3 position, float delay = 0f, int priority = 128)
    {
        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        AudioSource source = go.GetComponent<AudioSource>() ?? go.AddComponent<AudioSource>();
        source.priority = priority;
        lastPlayTime[prefab] = Time.realtimeSinceStartup;
        StartCoroutine(PlayAfter(source, delay));
        return source;
    }

    IEnumerator PlayAfter(AudioSource source, float delay)
    {
        if (delay > 0f) yield return new WaitForSeconds(delay);
        if (source == null) yield break;
        source.Play();
        started.Add(source);
    }

    // Fades every sound whose object's name contains name: from its volume (or from silence when fadeOut is false) to
    // targetVolume over time seconds, destroying it at the end when asked. Returns the objects found.
    public GameObject[] FindObjectAndFade(string name, float time, float targetVolume, bool fadeOut = true, bool destroy = false)
    {
        GameObject[] found = FindAudioSourceOnScene(name).Select(s => s.gameObject).Distinct().ToArray();
        foreach (GameObject go in found) StartCoroutine(Fade(go, time, fadeOut ? (float?)null : 0f, targetVolume, destroy));
        return found;
    }

    // The fades that music and scene volumes ask for by object are logged when they end.
    public void FadeInAudio(GameObject go, float time, float volume) { if (go != null) StartCoroutine(Fade(go, time, 0f, volume, false, true)); }
    public void FadeoutAndLeave(GameObject go, float time, float volume) { if (go != null) StartCoroutine(Fade(go, time, null, volume, false, true)); }
    public void FadeoutAndDestroy(GameObject go, float time) { if (go != null) StartCoroutine(Fade(go, time, null, 0f, true)); }

    IEnumerator Fade(GameObject go, float time, float? from, float to, bool destroy, bool logged = false)
    {
        AudioSource[] sources = go.GetComponents<AudioSource>();
        float[] start = sources.Select(s => from ?? s.volume).ToArray();
        for (float t = 0f; go != null; t += Time.unscaledDeltaTime)
        {
            float k = time > 0f ? Mathf.Clamp01(t / time) : 1f;
            for (int i = 0; i < sources.Length; i++) if (sources[i] != null) sources[i].volume = Mathf.Lerp(start[i], to, k);
            if (k >= 1f) break;
            yield return null;
        }
        if (logged && go != null) Debug.Log(go.name + ": volume " + to + " after a " + time + " s fade");
        if (destroy && go != null) Destroy(go);
    }

    public List<AudioSource> FindAudioSourceOnScene(string name)
    {
        return FindObjectsOfType<AudioSource>().Where(s => s.gameObject.name.Contains(name)).ToList();
    }

    // Sets a mixer group's volume ("Master", "Music", "SFX") from a 0..1 setting; a negative setting (not set) is full volume.
    public void ChangeMixerVolume(string name, float volume)
    {
        mixer.SetFloat(name + "Volume", volume < 0f ? 0f : volume <= 0.0001f ? SilentDb : 20f * (float)System.Math.Log10(volume));
    }

    public void AudioFadeInSubmasterChannel() { FadeChannel("SubmasterVolume", 0f); }
    public void AudioFadeOutSubmasterChannel() { FadeChannel("SubmasterVolume", SilentDb); }
    public void AudioFadeIntBGFader() { FadeChannel("BGFaderVolume", 0f); }
    public void AudioFadeOutBGFader() { FadeChannel("BGFaderVolume", SilentDb); }
    public void AudioFadeInTerminalLoop() { FadeChannel("TerminalLoopVolume", 0f); }

    // Moves a mixer channel's volume to targetDb over ChannelFadeTime unscaled seconds; a new fade replaces a running one.
    void FadeChannel(string parameter, float targetDb)
    {
        if (channelFades.TryGetValue(parameter, out Coroutine running)) StopCoroutine(running);
        channelFades[parameter] = StartCoroutine(FadeChannelRoutine(parameter, targetDb));
    }

    IEnumerator FadeChannelRoutine(string parameter, float targetDb)
    {
        if (!mixer.GetFloat(parameter, out float from)) from = 0f;
        for (float t = 0f; ; t += Time.unscaledDeltaTime)
        {
            float k = Mathf.Clamp01(t / ChannelFadeTime);
            mixer.SetFloat(parameter, Mathf.Lerp(from, targetDb, k));
            if (k >= 1f) yield break;
            yield return null;
        }
    }
}
