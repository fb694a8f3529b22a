/*
 * Forwards Play and PlayReversed calls to ObjectTransformer components. Play and PlayReversed
 * reach one transformer under each object in connectedTransformers, skipping entries without one.
 * The AllNested variants reach every transformer on this object and its active children.
 */
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// used by SHX type levels, to distribute functions
    /// </summary>
    public class ObjectTransformerDistributor : MonoBehaviour
    {
        #region Fields

        public List<GameObject> connectedTransformers = new List<GameObject>();

        #endregion

        #region Methods

        void Start()
        {

        }

        void Update()
        {

        }

        public void Play()
        {
            foreach (GameObject connectedTransformer in connectedTransformers)
            {
                // GetComponentInChildren checks the object and its active descendants and returns
                // the first match, so further transformers under the same entry are not played.
                ObjectTransformer transformer = connectedTransformer.GetComponentInChildren<ObjectTransformer>();
                if (transformer != null)
                {
                    transformer.Play();
                }
            }
        }

        public void PlayReversed()
        {
            foreach (GameObject connectedTransformer in connectedTransformers)
            {
                ObjectTransformer transformer = connectedTransformer.GetComponentInChildren<ObjectTransformer>();
                if (transformer != null)
                {
                    transformer.PlayReversed();
                }
            }
        }

        public void PlayAllNested()
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so
            // transformers under inactive children are not played.
            foreach (ObjectTransformer transformer in GetComponentsInChildren<ObjectTransformer>())
            {
                transformer.Play();
            }
        }

        public void PlayReversedAllNested()
        {
            foreach (ObjectTransformer transformer in GetComponentsInChildren<ObjectTransformer>())
            {
                transformer.PlayReversed();
            }
        }

        #endregion
    }
