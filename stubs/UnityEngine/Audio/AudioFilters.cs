// Stand-ins for UnityEngine.AudioListener (its output is silence), UnityEngine.AudioLowPassFilter (keeps its cutoff)
// and UnityEngine.AudioVelocityUpdateMode.
using System;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
}
