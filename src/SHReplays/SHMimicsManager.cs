/*
 * Keeps one container of mimics for each supported mimic type. While recording, GetMimic finds or
 * creates the mimic matching a recorded object and appends it to that type's linked list.
 * PrepareMimics then freezes every list into an array, and the per-frame Update, HideWeaponMimics
 * and ShowWeaponMimics walk those arrays. Clear destroys the prepared mimics and restarts ID
 * numbering. The array-based calls read mimicsArray without a null check, so PrepareMimics has to
 * run first after construction or Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SHReplays
{
    public class SHMimicsManager
    {
        /// <summary>
        /// Non-generic base, so containers for different mimic types can share one dictionary and
        /// one array.
        /// </summary>
        private abstract class MimicsContainer
        {
            public abstract void Clear();
            public abstract void Prepare();
            public abstract void Update(float time);
            public abstract void HideWeaponMimics();
            public abstract void ShowWeaponMimics();
            public abstract void IgnoreRecordingLastFrame();
        }

        private class MimicsContainerGeneric<T> : MimicsContainer
            where T : SHMimic
        {
            /// <summary>
            /// Collects mimics while recording; Prepare empties it and moves its contents into
            /// Array.
            /// </summary>
            public System.Collections.Generic.LinkedList<T> List = new System.Collections.Generic.LinkedList<T>();
            /// <summary>
            /// Null until Prepare runs; Update, HideWeaponMimics and ShowWeaponMimics index it
            /// without a null check.
            /// </summary>
            public T[] Array;

            public override void Clear()
            {
                // Array is null before any Prepare, so only mimics that were prepared get
                // DestroyMimics here.
                if (Array != null)
                {
                    for (int i = 0; i < Array.Length; ++i)
                    {
                        Array[i].DestroyMimics();
                    }
                }

                List.Clear();
                Array = null;
            }

            /// <summary>
            /// Walks List, so it reaches mimics only before Prepare moves them into Array.
            /// </summary>
            public override void IgnoreRecordingLastFrame()
            {
                foreach (var mimic in List)
                {
                    mimic.IgnoreRecordingLastFrame();
                }
            }

            public override void Prepare()
            {
                // The array keeps list order, which is creation order and therefore ascending
                // mimic ID.
                Array = List.ToArray();
                List.Clear();

                for (int i = 0; i < Array.Length; ++i)
                {
                    Array[i].PrepareMimics();
                }
            }

            public override void Update(float time)
            {
                for (int i = 0; i < Array.Length; ++i)
                {
                    Array[i].UpdateMimics(time);
                }
            }

            public override void HideWeaponMimics()
            {
                for (int i = 0; i < Array.Length; ++i)
                {
                    Array[i].HideWeaponMimics();
                }
            }

            public override void ShowWeaponMimics()
            {
                for (int i = 0; i < Array.Length; ++i)
                {
                    Array[i].ShowWeaponMimics();
                }
            }
        }

        /// <summary>
        /// Snapshot of the dictionary's containers taken by PrepareMimics; it is null again after
        /// Clear.
        /// </summary>
        MimicsContainer[] mimicsArray;

        /// <summary>
        /// Next ID to hand out; each new mimic takes the current value before it is incremented,
        /// and Clear resets it to zero.
        /// </summary>
        public int LastMimicID { get; private set; }

        private Dictionary<Type, MimicsContainer> mimics = new Dictionary<Type, MimicsContainer>();

        public SHMimicsManager()
        {
            LastMimicID = 0;
            InitMimicsDictionary();
        }

        /// <summary>
        /// Returns the stored mimic of type T that matches the recorded object, or else creates,
        /// initialises and stores a new one. For example, with LastMimicID at 3 and no match, the
        /// new mimic gets ID 3 and LastMimicID becomes 4. T must be registered in
        /// InitMimicsDictionary, or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public T GetMimic<T>(LanridorThis lanridorThis)
            where T : SHMimic, new()
        {
            T foundMimic = null;
            var container = GetMimicsContainer<T>();
            // Linear search over List only, so a call after PrepareMimics starts from an empty
            // list and always creates a new mimic.
            foreach (var mimic in container.List)
            {
                if (mimic.IsEqual(lanridorThis))
                {
                    foundMimic = mimic;
                    break;
                }
            }

            if (foundMimic == null)
            {
                foundMimic = new T();
                foundMimic.Init(LastMimicID++, lanridorThis);
                container.List.AddLast(foundMimic);
            }

            return foundMimic;
        }

        public void Clear()
        {
            foreach (var container in mimics)
            {
                container.Value.Clear();
            }

            mimicsArray = null;
            LastMimicID = 0;
        }

        public void IgnoreRecordingLastFrame()
        {
            foreach (var container in mimics)
            {
                container.Value.IgnoreRecordingLastFrame();
            }
        }

        /// <summary>
        /// Turns each container's collected list into its playback array and prepares each mimic in
        /// it.
        /// </summary>
        public void PrepareMimics()
        {
            mimicsArray = mimics.Values.ToArray();

            for (int i = 0; i < mimicsArray.Length; ++i)
            {
                mimicsArray[i].Prepare();
            }
        }

        public void UpdateMimics(float time)
        {
            for (int i = 0; i < mimicsArray.Length; ++i)
            {
                mimicsArray[i].Update(time);
            }
        }

        public void HideWeaponMimics()
        {
            for (int i = 0; i < mimicsArray.Length; ++i)
            {
                mimicsArray[i].HideWeaponMimics();
            }
        }

        public void ShowWeaponMimics()
        {
            for (int i = 0; i < mimicsArray.Length; ++i)
            {
                mimicsArray[i].ShowWeaponMimics();
            }
        }

        /// <summary>
        /// Each supported mimic type gets its own container; Dictionary.Add throws if a type is
        /// registered twice.
        /// </summary>
        private void InitMimicsDictionary()
        {
            AddMimicContainer<SHCameraMimic>();
            AddMimicContainer<SHMeshMimic>();
            AddMimicContainer<SHSkinnedMeshMimic>();
            AddMimicContainer<SHEnemyBodyMimic>();
            AddMimicContainer<SHLightMimic>();
            AddMimicContainer<SHParticleSystemMimic>();
        }

        private void AddMimicContainer<T>()
            where T : SHMimic
        {
            mimics.Add(typeof(T), new MimicsContainerGeneric<T>());
        }

        private MimicsContainerGeneric<T> GetMimicsContainer<T>()
            where T : SHMimic
        {
            // The cast matches for every registered type, because AddMimicContainer pairs each key
            // with a container of that same type.
            return mimics[typeof(T)] as MimicsContainerGeneric<T>;
        }
    }
}
