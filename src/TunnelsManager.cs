using System.Collections.Generic;
using System.Linq;
using SHLibrary;
using UnityEngine;

/// <summary>
/// The tunnel recordings (ScriptableTunnel assets under Resources) and the ranges, durations and
/// curves the tunnel apps play them with. A TextRecorder recording (Resources/&lt;name&gt;.txt)
/// stands for a missing asset of its name; a recording that is missing altogether loads as one
/// blank (black) frame of the 80 by 24 terminal.
/// </summary>
public class TunnelsManager : MonoBehaviour
{
    static TunnelsManager instance;

    public bool OverrideProgress;
    public float OverrideProgressVelue;

    public float TunnelsLongStart = 0f, TunnelsLongEnd = 1f, TunnelsLongDuration = 4f;
    public float TunnelsShortStart = 0f, TunnelsShortEnd = 1f, TunnelsShortDuration = 2f;
    public float TunnelsOutLongStart = 0f, TunnelsOutLongEnd = 1f, TunnelsOutLongDuration = 4f;
    public float TunnelsOutShortStart = 0f, TunnelsOutShortEnd = 1f, TunnelsOutShortDuration = 2f;
    public AnimationCurve TunnelsLongCurve = Linear(), TunnelsShortCurve = Linear(), TunnelsOutLongCurve = Linear(), TunnelsOutShortCurve = Linear();

    public static TunnelsManager Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<TunnelsManager>();
            if (!instance)
            {
                GameObject go = new GameObject("TunnelsManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TunnelsManager>();
            }
            return instance;
        }
    }

    public static ScriptableTunnel GetTexts(string name)
    {
        ScriptableTunnel tunnel = Resources.Load<ScriptableTunnel>(name);
        if (tunnel.frames == null || tunnel.frames.Length == 0)
        {
            TextAsset recording = Resources.Load<TextAsset>(name);
            if (recording.bytes.Length > 0)
            {
                // A TextRecorder recording of that name (Resources/<name>.txt) gives the frames.
                List<TextFrame> frames = TextPlayer.Read(recording.bytes);
                tunnel.frames = frames.Select(f => f.display).ToArray();
                tunnel.color = frames.Select(f => f.color).ToArray();
                return tunnel;
            }
            int size = 80 * 24;
            tunnel.frames = new[] { new string(' ', size) };
            tunnel.color = new[] { new string('0', size) };
        }
        return tunnel;
    }

    static AnimationCurve Linear()
    {
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }
}
