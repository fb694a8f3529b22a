// Stand-ins for UnityEngine.Audio's AudioMixer and AudioMixerGroup: a mixer keeps its exposed parameters in a table and
// hands out its groups by path (a placeholder mixer holds the groups that are asked for); nothing is mixed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        AudioMixer() { }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!groups.Any(g => g.path.Contains(subPath)))
                groups.Add(new AudioMixerGroup(this, subPath));
            return groups.Where(g => g.path.Contains(subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string path = "";

        AudioMixerGroup() { }
        internal AudioMixerGroup(AudioMixer mixer, string path)
        {
            audioMixer = mixer;
            this.path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
        }

        public AudioMixer audioMixer { get; private set; }
    }
}
