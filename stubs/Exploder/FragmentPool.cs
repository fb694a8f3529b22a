// Stand-in for Exploder's fragment pool (Exploder.FragmentPool, Fragment, ExploderUtils): pooled fragment objects with a
// mesh, renderer, box collider and rigidbody; a fragment is free while its object is inactive, and the pool grows when
// more are asked for than are free.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Exploder
{
    public enum DeactivateOptions { None }
    public enum FadeoutOptions { None }

    public class Fragment : MonoBehaviour
    {
        public MeshFilter meshFilter;
        public MeshRenderer meshRenderer;
        public BoxCollider boxCollider;
        public Rigidbody rigidBody;

        public bool visible { get { return meshRenderer.enabled; } set { meshRenderer.enabled = value; } }
        public void Activate() { gameObject.SetActive(true); }
        public void Deactivate() { gameObject.SetActive(false); }
    }

    public class FragmentPool : MonoBehaviour
    {
        static FragmentPool instance;
        public List<Fragment> Pool = new List<Fragment>();

        public static FragmentPool Instance
        {
            get
            {
                if (instance == null) instance = new GameObject("FragmentRoot").AddComponent<FragmentPool>();
                return instance;
            }
        }

        /// <summary>
        /// meshColliders is ignored in this stub: fragments always get a BoxCollider, while
        /// Exploder gives them mesh colliders when it is true.
        /// </summary>
        public void Allocate(int count, bool meshColliders)
        {
            Pool.RemoveAll(f => f == null);
            while (Pool.Count < count) Pool.Add(NewFragment());
        }

        public List<Fragment> GetAvailableFragments(int count)
        {
            Pool.RemoveAll(f => f == null);
            List<Fragment> free = Pool.Where(f => !f.gameObject.activeSelf).Take(count).ToList();
            while (free.Count < count) { Fragment f = NewFragment(); Pool.Add(f); free.Add(f); }
            return free;
        }

        /// <summary>
        /// Empty in this stub, so fragments are never deactivated or faded on a timeout, unlike
        /// Exploder, which applies these options to its fragments.
        /// </summary>
        public void SetDeactivateOptions(DeactivateOptions options, FadeoutOptions fadeout, float timeout) { }

        Fragment NewFragment()
        {
            var go = new GameObject("fragment");
            go.transform.parent = transform;
            Fragment f = go.AddComponent<Fragment>();
            f.meshFilter = go.AddComponent<MeshFilter>();
            f.meshRenderer = go.AddComponent<MeshRenderer>();
            f.boxCollider = go.AddComponent<BoxCollider>();
            f.rigidBody = go.AddComponent<Rigidbody>();
            go.SetActive(false);
            return f;
        }
    }

    public static class ExploderUtils
    {
        public static void SetVisible(GameObject obj, bool visible)
        {
            foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true)) r.enabled = visible;
        }
    }
}
