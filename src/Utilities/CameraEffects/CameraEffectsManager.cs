/*
 * Loads every effect from the table once, in Awake, into interpolators keyed by name. Each channel
 * becomes an AnimationCurve tied by reflection to a field of a class in the
 * Utilities.CameraEffects namespace. Update advances every effect each frame. Callers reach an
 * effect through the indexer, which creates and caches a default one for an unknown name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Utilities.CameraEffects
{
    /// <summary>
    /// The named camera effects, read from Resources/CameraEffects (one effect a line: "name |
    /// duration | loops | real or game time | Component.field = time:value, time:value | ..."),
    /// advanced every frame. One for the whole run, made on first use; a name not in the table gets
    /// a plain one-second effect.
    /// </summary>
    public class CameraEffectsManager : MonoBehaviour
    {
        static CameraEffectsManager instance;
        readonly Dictionary<string, CameraEffectsInterpolator> effects = new Dictionary<string, CameraEffectsInterpolator>();

        public static CameraEffectsManager Instance
        {
            get
            {
                // AddComponent runs Awake at once, so the table is loaded and instance is set
                // before the getter returns.
                if (instance == null) instance = new GameObject("CameraEffectsManager").AddComponent<CameraEffectsManager>();
                return instance;
            }
        }

        public CameraEffectsInterpolator this[string name]
        {
            get
            {
                // An unknown name warns only once: its default effect is cached, so later lookups
                // find it silently.
                if (!effects.TryGetValue(name, out CameraEffectsInterpolator effect))
                {
                    Debug.LogWarning("CameraEffectsManager: no effect named " + name);
                    effects[name] = effect = new CameraEffectsInterpolator(name);
                }
                return effect;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            var table = Resources.Load<TextAsset>("CameraEffects");
            // Without the table there are no effects, and every lookup falls back to a default
            // one.
            if (table == null) return;
            foreach (string line in table.text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                // For example "fade | 0.5 | 1 | game | Foo.bar = 0:0, 0.5:1" gives Name "fade",
                // Duration 0.5, Loops 1, Realtime false, and one channel with keys (0, 0) and
                // (0.5, 1) on field bar of type Utilities.CameraEffects.Foo.
                string[] f = line.Split('|').Select(s => s.Trim()).ToArray();
                var effect = new CameraEffectsInterpolator(f[0])
                {
                    Duration = Number(f[1]),
                    Loops = int.Parse(f[2]),
                    Realtime = f[3] == "real",
                };
                foreach (string channel in f.Skip(4))
                {
                    string[] c = channel.Split('=');
                    string target = c[0].Trim();
                    // The last dot splits the type from the field, so the type part may itself
                    // contain dots.
                    int dot = target.LastIndexOf('.');
                    Type type = typeof(CameraEffectsManager).Assembly.GetType("Utilities.CameraEffects." + target.Substring(0, dot));
                    Keyframe[] keys = c[1].Split(',').Select(k => k.Split(':')).Select(k => new Keyframe(Number(k[0]), Number(k[1]))).ToArray();
                    var curve = new AnimationCurveWrapper(target, Color.white) { Curve = new AnimationCurve(keys) };
                    effect.Channels.Add(new KeyValuePair<AnimationCurveWrapper, FieldInfo>(curve, type.GetField(target.Substring(dot + 1))));
                }
                effects[effect.Name] = effect;
            }
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same on systems whose decimal separator is a
        /// comma.
        /// </summary>
        static float Number(string s) { return float.Parse(s.Trim(), CultureInfo.InvariantCulture); }

        void Update()
        {
            // Iterates a copy, so an effect added through the indexer during an update does not
            // break the loop.
            foreach (CameraEffectsInterpolator effect in effects.Values.ToArray()) effect.Update();
        }

        public void ResetAll()
        {
            foreach (CameraEffectsInterpolator effect in effects.Values) effect.Reset();
        }
    }
}
