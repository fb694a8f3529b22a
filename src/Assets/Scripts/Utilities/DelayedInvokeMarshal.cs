using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Runs actions on the main thread once their delay has passed, on real (unscaled) time unless
    /// asked for game time (the hotswitch holds game time still while its steps run). Enqueue may
    /// be called from any thread; each action runs once, in the first frame that reaches its time,
    /// unless cancelled first. One for the whole run, made on first use.
    /// </summary>
    public class DelayedInvokeMarshal : MonoBehaviour
    {
        class Entry { public Guid id; public Action action; public float due; public bool unscaled; }

        static DelayedInvokeMarshal instance;
        readonly List<Entry> entries = new List<Entry>();

        public static DelayedInvokeMarshal Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("DelayedInvokeMarshal").AddComponent<DelayedInvokeMarshal>();
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public Guid Enqueue(Action action, float delay, bool unscaledTime = true)
        {
            var entry = new Entry { id = Guid.NewGuid(), action = action, unscaled = unscaledTime };
            lock (entries)
            {
                entry.due = (unscaledTime ? Time.unscaledTime : Time.time) + delay;
                entries.Add(entry);
            }
            return entry.id;
        }

        public void Cancel(Guid id)
        {
            lock (entries) entries.RemoveAll(e => e.id == id);
        }

        public void CancelAll()
        {
            lock (entries) entries.Clear();
        }

        // Actions enqueued while these run wait for the next frame; a time within rounding error of its due time is due.
        void Update()
        {
            Entry[] due;
            lock (entries)
            {
                due = entries.Where(e => e.due <= (e.unscaled ? Time.unscaledTime : Time.time) + 1e-4f).ToArray();
            }
            foreach (Entry entry in due)
            {
                lock (entries)
                {
                    if (!entries.Remove(entry)) continue;
                }
                try { entry.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
