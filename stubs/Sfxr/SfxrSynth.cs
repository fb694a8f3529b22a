// Stand-in for usfxr (SfxrSynth, with its settings class HSS.Audio.SfxrParams): keeps the synth settings and volume;
// Play plays nothing.
using HSS.Audio;

namespace HSS.Audio
{
    public class SfxrParams
    {
        public float masterVolume = 0.5f;
        public string settings = "";

        public void SetSettingsString(string value) { settings = value; }
    }
}

public class SfxrSynth
{
    public SfxrParams parameters = new SfxrParams();
    public void CacheMutations(int count, float amount = 0.05f) { }

    public void Play() { }
}
