/*
 * Drives shader properties on chosen material slots of a MeshRenderer, so a monitor shows either a
 * sprite-sheet texture or a shared global monitor texture. A distributor sets Delay and then calls
 * setScreen; a negative Delay applies the values at once. Otherwise Update counts Delay down in
 * unscaled time and applies them after it passes zero, optionally playing a switch-off sound once.
 * UpdateMaterialValues relies on the renderer, material array and property IDs that Start caches.
 */
using UnityEngine;


    public class MonitorScreenController : MonoBehaviour
    {
        #region Fields

        protected GameObject target;
        protected Texture textureOnScreen;

        protected int framesHorizontally;
        protected int framesVertically;
        protected int framesPerSecond;

        public bool overrideScreenWithCamera = false;

        /// <summary>
        /// Indices into the renderer's material array that receive the screen values; each must be
        /// a valid slot.
        /// </summary>
        public int[] materialList = new int[1];

        MeshRenderer renderer;
        Material[] cachedMaterials;

        /// <summary>
        /// Pending-update flag; it starts true so the first Update after Delay runs out applies the
        /// values.
        /// </summary>
        private bool updateNextFrame = true;

        /// <summary>
        /// Seconds left before the values are applied; any negative value means apply immediately.
        /// </summary>
        public float Delay = -1f;
        /// <summary>
        /// False arms the switch-off sound for the next applied update; the true default means no
        /// sound.
        /// </summary>
        public bool HasPlayedSoundAlready = true;

        #region ids
        private int _PositionOffsetID;
        private int _NumXID;
        private int _NumYID;
        private int _PlaybackSpeedID;
        private int _MainTexID;
        #endregion

        #endregion

        #region Methods

        public void setScreen(Texture tos, int fh, int fv, int fps, bool over=false)
        {
            textureOnScreen = tos;
            framesHorizontally = fh;
            framesVertically = fv;
            framesPerSecond = fps;
            overrideScreenWithCamera = over;
            if (Delay < 0)
            {
                UpdateMaterialValues();
            }
        }

        public void setScreen(bool over)
        {
            overrideScreenWithCamera = true;
            if (Delay < 0)
            {
                UpdateMaterialValues();
            }
        }

        public void UpdateMaterialValues()
        {
            int matIndex = -1;

            for (int i = 0; i < materialList.Length; i++)
            {
                matIndex = materialList[i];

                // Offset is the slot index times the sum of the world coordinates. E.g. slot 1 at
                // (2,0,3) gets 5; slot 0 always gets 0.
                cachedMaterials[matIndex].SetFloat(_PositionOffsetID, (matIndex) * ((transform.position.x) + (transform.position.y) + (transform.position.z)));

                if (overrideScreenWithCamera)
                {
                    // Camera mode shows the global texture as one 1x1 frame. If that singleton is
                    // absent, the flag requests another attempt.
                    if (GlobalShaderValueControl.Instance != null)
                    {
                        cachedMaterials[matIndex].SetFloat(_NumXID, 1);
                        cachedMaterials[matIndex].SetFloat(_NumYID, 1);
                        cachedMaterials[matIndex].SetFloat(_PlaybackSpeedID, framesPerSecond);
                        cachedMaterials[matIndex].SetTexture(_MainTexID, GlobalShaderValueControl.Instance.GlobalMonitorTexture);
                    }
                    else
                    {
                        updateNextFrame = true;
                    }
                }
                else
                {
                    // Sprite-sheet mode passes the stored grid size, frame rate and texture from
                    // setScreen.
                    cachedMaterials[matIndex].SetFloat(_NumXID, framesHorizontally);
                    cachedMaterials[matIndex].SetFloat(_NumYID, framesVertically);
                    cachedMaterials[matIndex].SetFloat(_PlaybackSpeedID, framesPerSecond);

                    cachedMaterials[matIndex].SetTexture(_MainTexID, textureOnScreen);
                }

                // Assigning the edited cached array back pushes the changes to the renderer; this
                // happens once per listed slot.
                renderer.materials = cachedMaterials;
            }
        }

        private void Start()
        {

            // Without an assigned target, the component's own object is used.
            if (target == null)
            {
                target = gameObject;
            }
            renderer = target.gameObject.GetComponent<MeshRenderer>();
            // Reading materials yields per-renderer instances, so edits affect only this renderer.
            cachedMaterials = renderer.materials;

            _PositionOffsetID = Shader.PropertyToID("_PositionOffset");
            _NumXID = Shader.PropertyToID("_NumX");
            _NumYID = Shader.PropertyToID("_NumY");
            _PlaybackSpeedID = Shader.PropertyToID("_PlaybackSpeed");
            _MainTexID = Shader.PropertyToID("_MainTex");
        }

        void Update()
        {
            Delay -= Time.unscaledDeltaTime;
            // Once Delay is negative the flag is raised every frame, so the materials are
            // reapplied every frame from then on.
            if (Delay < 0)
            {
                updateNextFrame = true;
            }
            else
                return;
            if (updateNextFrame)
            {
                updateNextFrame = false;
                UpdateMaterialValues();

                // The sound plays once per arming: a distributor with sound clears the flag, and
                // this sets it back.
                if (!HasPlayedSoundAlready)
                {
                    HasPlayedSoundAlready = true;
                    AudioManager.Instance.PlayClip(AudioManager.AudioClips["HackerMonitorSwitchOff"], (Vector3?)transform.position, 0.02f, AudioManager.Instance.mixerInterfaceSFX, 128, false, false, true).gameObject.AddComponent<RandomizePitchOnStart>();
                }
            }
        }

        #endregion
    }
