// Stand-in for Holoville.HOTween (v1): tweens fields and properties of any object by name, advanced each frame by a
// hidden "HOTween" object's Update/LateUpdate/FixedUpdate in scaled or unscaled time.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// This stub has only these twelve ease types; HOTween's own EaseType also has the other In,
    /// Out and InOut forms, such as EaseInQuad and EaseInBounce.
    /// </summary>
    public enum EaseType { Linear, EaseOutQuad, EaseInOutQuad, EaseOutSine, EaseInOutSine, EaseInExpo, EaseOutExpo, EaseInOutExpo, EaseOutElastic, EaseOutBack, EaseInOutBack, EaseInOutBounce }
    public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static HOTweenDriver driver;

        /// <summary>
        /// Only the TweenParms form of To exists here; HOTween also has To overloads that take a
        /// property name and an end value directly.
        /// </summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var tweener = new Tweener(target, duration, parms);
            Add(tweener);
            return tweener;
        }

        internal static void Add(ABSTweenComponent tween)
        {
            if (driver == null)
            {
                var go = new GameObject("HOTween") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<HOTweenDriver>();
            }
            if (!tweens.Contains(tween)) tweens.Add(tween);
        }

        internal static void Remove(ABSTweenComponent tween) { tweens.Remove(tween); }

        // The driver is gone (Engine.Reset): the tweens it ran go with it.
        internal static void Clear() { tweens.Clear(); driver = null; }

        internal static void Advance(UpdateType type, float dt)
        {
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                if (t.updateType != type || t.killed) continue;
                try { t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    sealed class HOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            HOTween.Advance(UpdateType.Update, Time.deltaTime);
            HOTween.Advance(UpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
        }
        void LateUpdate() { HOTween.Advance(UpdateType.LateUpdate, Time.deltaTime); }
        void FixedUpdate() { HOTween.Advance(UpdateType.FixedUpdate, Time.fixedDeltaTime); }
        void OnDestroy() { HOTween.Clear(); }
    }

    public class TweenEvent
    {
        public readonly ABSTweenComponent tween;
        internal TweenEvent(ABSTweenComponent tween) { this.tween = tween; }
    }
}
