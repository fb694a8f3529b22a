/*
 * Pushes one screen configuration to every MonitorScreenController among this object's children
 * each time the component is enabled. OnEnable raises a flag, and the next Update calls
 * DistributeScreen.
 */
using UnityEngine;
using System;


    public class MonitorScreenDistributor : MonoBehaviour
    {
        #region Fields

        public Texture textureOnScreen;
        public int framesHorizontally = 1;
        public int framesVertically = 1;
        public int framesPerSecond = 24;
        public string distributorName;
        public bool overrideScreenWithCamera = false;
        public float MaxDelay = -1f;

        MeshRenderer renderer;

        private bool updateNextFrame = true;

        public bool WithSound = false;

        #endregion

        #region Methods

        protected void DistributeScreen()
        {
            foreach (MonitorScreenController screen in gameObject.GetComponentsInChildren<MonitorScreenController>())
            {
                // Delay must be set before setScreen, which checks it to decide whether to apply
                // immediately. With the default MaxDelay of -1, delays fall in [-1, 0], so screens
                // apply at once or on their next Update.
                screen.Delay = UnityEngine.Random.Range(0f,MaxDelay);
                screen.setScreen(textureOnScreen, framesHorizontally, framesVertically, framesPerSecond, overrideScreenWithCamera);
                if (WithSound)
                {
                    // Clears the controller's played flag so its one-time sound plays when its
                    // values are next applied.
                    screen.HasPlayedSoundAlready = false;
                }
            }

            updateNextFrame = false;
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            updateNextFrame = true;
        }

        void Update()
        {
            // Distributes once, on the first Update after this component is enabled.
            if (updateNextFrame)
            {
                updateNextFrame = false;
                DistributeScreen();
            }
        }

        #endregion
    }
