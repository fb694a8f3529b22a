// Stand-in for Holoville.HOTween.Core: the base of tweens and sequences (time, delay, play state, callbacks) and their parameters.
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent callbackData);
    }

    public abstract class ABSTweenComponent
    {
        internal UpdateType updateType = UpdateType.Update;
        internal bool autoKill = true, killed, started, complete;
        internal float delay;
        internal TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
        internal TweenDelegate.TweenCallbackWParms onUpdateWParms;
        internal Sequence owner;
        protected bool isPaused;

        public float duration { get; protected set; }
        public float elapsed { get; private set; }
        public float timeScale { get; set; } = 1f;

        internal virtual bool TargetGone { get { return false; } }
        internal abstract void Startup();
        internal abstract void Apply(float position);

        internal void Advance(float dt)
        {
            if (TargetGone) { Kill(); return; }
            if (isPaused || complete) return;
            dt *= timeScale;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            GoTo(elapsed + dt);
        }

        public bool GoTo(float time, bool forceUpdate = false)
        {
            if (killed) return complete;
            delay = 0f;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            // Elapsed time stops after one pass from 0 to duration, because this stub has no
            // loops; HOTween's own tweens can repeat through TweenParms.Loops.
            elapsed = Mathf.Clamp(time, 0f, Mathf.Max(duration, 0f));
            Apply(elapsed);
            onUpdate?.Invoke();
            onUpdateWParms?.Invoke(new TweenEvent(this));
            if (elapsed >= duration && !complete)
            {
                complete = true;
                onComplete?.Invoke();
                if (autoKill && owner == null) Kill();
            }
            return complete;
        }

        public void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }

        // Back to the start values and playing again.
        public void Restart()
        {
            if (killed) return;
            Rewind();
            isPaused = false;
            HOTween.Add(this);
        }

        internal void Rewind()
        {
            RewindValues();
            elapsed = 0f;
            complete = false;
        }
        internal virtual void RewindValues() { if (started) Apply(0f); }
    }

    /// <summary>
    /// Only some of HOTween's common tween parameters can be set here; HOTween's own parms also
    /// take Loops, TimeScale, Id and more callbacks, such as OnStepComplete.
    /// </summary>
    public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
    {
        protected float delay;
        bool autoKill = true;
        UpdateType updateType = Holoville.HOTween.UpdateType.Update;
        TweenDelegate.TweenCallback onStart, onUpdate, onComplete;
        TweenDelegate.TweenCallbackWParms onUpdateWParms;

        public T AutoKill(bool active) { autoKill = active; return (T)this; }
        public T UpdateType(UpdateType type) { updateType = type; return (T)this; }
        public T OnStart(TweenDelegate.TweenCallback function) { onStart = function; return (T)this; }
        public T OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return (T)this; }
        public T OnUpdate(TweenDelegate.TweenCallbackWParms function) { onUpdateWParms = function; return (T)this; }
        public T OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return (T)this; }

        internal void Apply(ABSTweenComponent c)
        {
            c.delay = delay; c.autoKill = autoKill; c.updateType = updateType;
            c.onStart = onStart; c.onUpdate = onUpdate; c.onUpdateWParms = onUpdateWParms; c.onComplete = onComplete;
        }
    }
}
