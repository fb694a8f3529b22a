/*
 * Enables the MonitorScreenDistributor on this object whose distributorName matches and disables
 * the others. The enabled one then redistributes on its next Update.
 */
using UnityEngine;


    public class MonitorScreenDistributorSwitcher : MonoBehaviour
    {
        #region Methods

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// enables desired MonitorScreenDistributor and disables others on the same gameobject
        /// </summary>
        public void SwitchDistributor(string desiredDistributorName, float maxDelay = 0f, bool withSound = false)
        {
            foreach (MonitorScreenDistributor distributor in gameObject.GetComponents<MonitorScreenDistributor>())
            {
                // Every matching distributor is enabled, so duplicate names all activate; if none
                // match, all end up disabled.
                if (distributor.distributorName == desiredDistributorName)
                {
                    // If the match was already enabled, OnEnable does not fire again, and these
                    // settings wait for a later enable.
                    distributor.MaxDelay = maxDelay;
                    distributor.enabled = true;
                    distributor.WithSound = withSound;
                }
                else
                {
                    distributor.enabled = false;
                }
            }
        }

        #endregion
    }
