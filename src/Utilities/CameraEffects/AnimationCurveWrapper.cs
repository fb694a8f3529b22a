using System;
using UnityEngine;

namespace Utilities.CameraEffects
{
    /// <summary>
    /// A named curve with the colour it is drawn in; until keys are given it rises linearly from 0
    /// to 1 over 0..1.
    /// </summary>
    [Serializable]
    public class AnimationCurveWrapper
    {
        public string Name;
        public Color Color;
        public AnimationCurve Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        public AnimationCurveWrapper(string name, Color color)
        {
            Name = name;
            Color = color;
        }

        public float Evaluate(float time)
        {
            return Curve.Evaluate(time);
        }
    }
}
