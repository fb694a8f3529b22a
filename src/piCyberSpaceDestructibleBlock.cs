/*
 * Makes a cube that can be highlighted and then shrunk away. piCyberSpaceEraser sets animateHover
 * on each frame it aims at the block, and calls StartDestruction when it breaks it. The static
 * CubeCount rises in each block's Start and falls when a block is destroyed, and the level
 * timelines compare against it to end their phases. Two sound synths are static and shared by all
 * blocks.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class piCyberSpaceDestructibleBlock : MonoBehaviour
{
    public GameObject particlesPrefab;
    public static int CubeCount;
    float destructionTime = 0.35f;
    Vector3 startScale;
    float timer;
    public bool destructionStarted;
    public bool animateHover;
    static SfxrSynth beepIn;
    static SfxrSynth beepOut;
    public Material animateHoverMaterial;
    Material startMaterial;
    Renderer r;
    public bool Highlighted;

    // Use this for initialization
    void Start()
    {
        startScale = transform.localScale;
        CubeCount++;
        r = GetComponent<Renderer>();
        
        // These synths are created once, by the first block to start. StartDestruction plays
        // beepIn, so some block's Start must run before any destruction.
        if (beepIn == null)
        {
            beepIn = new SfxrSynth();
            beepIn.parameters.SetSettingsString("1;,5;;,3433;;,4856;,3;,2574;;,1907;;,2816;,382;;;;;;;;;;;;;1;;;;;;");
            beepIn.parameters.masterVolume = 0.01f;
            beepIn.CacheMutations(5, 0.005f);
        }
        
        if (beepOut == null)
        {
            beepOut = new SfxrSynth();
            beepOut.parameters.SetSettingsString("3;,5;;,325;,3129;,2685;,3;,3402;;-,2141;;;;;;;;;;;;;;;;1;;;;;;");
            beepOut.parameters.masterVolume = 0.01f;
            beepOut.CacheMutations(5, 0.005f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animateHover && !Highlighted && !destructionStarted)
        {
            if (startMaterial == null)
                startMaterial = gameObject.GetComponent<Renderer>().materials[0];
            r.materials[0] = animateHoverMaterial;
            r.material = animateHoverMaterial;
            Highlighted = true;
        }
        else if (!animateHover && Highlighted)
        {
            r.materials[0] = startMaterial;
            r.material = startMaterial;
            Highlighted = false;
        }

        if (destructionStarted)
        {
            timer += Time.deltaTime;
            r.material = animateHoverMaterial;
            float a = 0.05f + (Mathf.Sin(Time.realtimeSinceStartup * 100f) + 0.01f);
            r.materials[0].color = new Color(a, a, a, 1);
            r.material.color = new Color(a, a, a, 1);
            // The cube shrinks linearly with progress. At timer 0.175 of the 0.35 destruction
            // time, progress is 0.5 and the cube is half size.
            transform.localScale = startScale * (1 - GetProgress());

            if (timer > destructionTime)
            {
                // Destroy takes effect at the end of the frame, so the transform position used for
                // the particles below is still valid.
                Destroy(gameObject);
                Utilities.CameraEffects.CameraEffectsManager.Instance["RedTextPunch"].Play();
                Utilities.CameraEffects.CameraEffectsManager.Instance["TextPunch"].Play();
                beepOut.Play();
                CubeCount--;
                Instantiate(particlesPrefab, transform.position, Quaternion.identity);
            }
        }

        // This flag is cleared every frame, so the highlight lasts only while the eraser keeps
        // setting animateHover.
        animateHover = false;
    }

    float GetProgress() { return Mathf.Clamp01(timer / destructionTime); }

    /// <summary>
    /// The eraser calls this. It resets the timer so Update begins the 0.35-second shrink, and it
    /// locks the player's view on this block.
    /// </summary>
    public void StartDestruction()
    {
        beepIn.Play();
        timer = 0;
        destructionStarted = true;
        CameraEffectsManager.Instance["RedTextPunch"].Play();
        LevelFlowControl.Instance.LockPlayerLookAt(transform, true, 4);
    }
}
