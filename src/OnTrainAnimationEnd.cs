/*
 * Accumulates scaled time while updating and, after Duration seconds, destroys TrainFakeCollider
 * and removes this component so it acts once.
 */
using UnityEngine;

    public class OnTrainAnimationEnd : MonoBehaviour
    {
        #region Fields

        public float Duration = 0.85f;
        public GameObject TrainFakeCollider;
        private float time = 0f;

        #endregion

        #region Methods

        private void Update()
        {
            time += Time.deltaTime;
            if (time >= Duration)
            {
                Destroy(TrainFakeCollider);
                Destroy(this);
            }
        }

        #endregion
    }
