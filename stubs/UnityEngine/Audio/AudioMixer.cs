// Stand-ins for UnityEngine.Audio's AudioMixer and AudioMixerGroup: a mixer keeps its exposed parameters in a table;
// nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        AudioMixer() { }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        AudioMixerGroup() { }
    }
}
