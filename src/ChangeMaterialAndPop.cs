/*
 * Makes an object pop away after a delay. Once the scaled timer passes timeToPop or the unscaled
 * timer passes realTimeToPop, it switches every child renderer to the shared glitch-disappear
 * material and optionally plays a sound. It then shrinks the object to zero and either destroys it
 * or deactivates it. OnEnable restores the original delays and adds random jitter, so a reused
 * object gets new timing each time it is enabled.
 */
using UnityEngine;

public class ChangeMaterialAndPop : MonoBehaviour {

    public float realTimeToPop = 1.0f;
    public float timeToPop = 0.2f;
    private float originalRealTimeToPop;
    private float originalTimeToPop;
    private bool inited;
    public bool destroy = true;
    private float time;
    private float unscaledTime;
    private float scale = 1.0f;
    private float poppingTime;
    private bool isPopping;
    public bool playSound = true;
    private float poppingDuration;

    public GameObject popSound;

	// Use this for initialization
	void Start () {
        // Start runs after the first OnEnable has already saved the original realTimeToPop, so
        // this extra of up to 20% applies only to the first run.
        realTimeToPop += Random.Range(0f, realTimeToPop / 5f);
	}
    void OnEnable()
    {
        if (!inited)
        {
            originalTimeToPop = timeToPop;
            originalRealTimeToPop = realTimeToPop;
            inited = true;
        }
        else
        {
            timeToPop = originalTimeToPop;
            realTimeToPop = originalRealTimeToPop;
        }
        gameObject.isStatic = false;
        isPopping = false;
        poppingDuration = 0.04f;
        time = unscaledTime = 0.0f; scale = 1.0f;
        // For example, a timeToPop of 0.2 becomes a value between 0.2 and 1.2.
        timeToPop += Random.Range(0, 1f);
        realTimeToPop += Random.Range(0, 1f);
    }
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        unscaledTime += Time.unscaledDeltaTime;
        if(time>timeToPop || unscaledTime>realTimeToPop)
        {
            if (!isPopping)
            {
                isPopping = true;
                Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
                foreach (Renderer rend in rends)
                {
                    rend.material = StaticParticles.CURRENT.GlitchDisappearMaterial;
                }
                gameObject.isStatic = true;
                if (playSound)
                {
                    if (popSound != null)
                    {
                        popSound.GetComponent<AudioSource>().outputAudioMixerGroup = AudioManager.Instance.mixerSfxUnscaledEnvironment;
                        AudioManager.Instance.PlaySound(popSound, gameObject.transform.position);
                    }
                }
            }
            else
            {
                // Shrinks by 10 units per scaled second, going from 1 to 0 in about 0.1 s of game
                // time.
                scale -= 10 * Time.deltaTime;
                transform.localScale = new Vector3(scale, scale, scale);

                // Ends when the scale goes negative, or when the scaled timer passes realTimeToPop
                // plus the 0.04 s popping duration.
                if (scale < 0 || time > realTimeToPop + poppingDuration)
                {
                    transform.localScale = new Vector3(0, 0, 0);
                    if(destroy)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        StartDeactivation();
                    }
                }
            }
        }
	}

    public void StartDeactivation()
    {
        // A zero-delay Invoke moves the deactivation out of the current Update call.
        Invoke("OnDeactivate", 0.0f);
    }

    private void OnDeactivate()
    {
        gameObject.SetActive(false);

        foreach (Transform child in transform)
        {
            if (child.GetComponent<ParticleSystem>() != null)
            {
                child.GetComponent<ParticleSystem>().Stop();
                child.GetComponent<ParticleSystem>().time = 0;
                child.GetComponent<ParticleSystem>().Clear(true);
                child.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
            }
        }
    }
}
