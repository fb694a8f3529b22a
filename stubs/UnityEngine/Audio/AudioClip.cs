// Stand-in for UnityEngine.AudioClip: a clip's shape (samples, frequency, channels, length) without sound; a placeholder
// clip loaded through Resources lasts one second.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public int samples { get; private set; } = 44100;
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
