/*
 * Animates one body part's spawn, or its vanish when reversed, through shader properties. Start
 * finds or creates a RendererWrapper, and Play sets the starting shader values. Update first waits
 * out Delay in scaled time, then advances _ColorSwap in unscaled time. When TimeOffset plus one
 * second has passed, it resets the material, hides the renderer if reversed, decrements the
 * parent's count and removes itself.
 */
using UnityEngine;

public class EnemyBodyPartSpawnEffect : MonoBehaviour {

    private float effectTime = 1f;
    public float TimeOffset = 0.1f;
    private RendererWrapper renderer;
    private float elapsedTime;
    public float Delay;
    private bool started;
    public bool reversed;
    public EnemySpawnEffect Parent;

    // Use this for initialization
    void Start() {
        renderer = gameObject.FindComponent(typeof(RendererWrapper)) as RendererWrapper;
        if (renderer == null) {
            // With no RendererWrapper present, one is added to the object that holds the found
            // Renderer and is initialised with it.
            var r = gameObject.FindComponent(typeof(Renderer)) as Renderer;
            renderer = r.gameObject.AddComponent<RendererWrapper>();
            renderer.Renderer = r;
            renderer.Init();
        }
        if (Delay == 0f) {
            Play();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!started) {
            Delay -= Time.deltaTime;
            if (Delay <= 0) {
                Play();
            }
        }
        if (started) {
            elapsedTime += Time.unscaledDeltaTime;
            if (elapsedTime >= TimeOffset + effectTime) {
                if (reversed) {
                    renderer.material.Reset();
                    renderer.enabled = false;
                } else {
                    renderer.material.Reset();
                }
                if (Parent != null) {
                    Parent.SpawnEffectsCount--;
                }

                Destroy(this);
            } else if (elapsedTime > TimeOffset) {
                // Ramps from 0 to 1.1 over effectTime after TimeOffset; for example, with
                // TimeOffset 0.1, at 0.6 s the value is (0.5 / 1) * 1.1 = 0.55.
                renderer.material.SetFloat("_ColorSwap", ((elapsedTime - TimeOffset) / effectTime) * (1.1f));
            }
        }
    }

    private void Play() {
        started = true;
        if (!reversed) {
            renderer.enabled = true;
            renderer.material.SetFloat("_Cutoff", 1f);
            renderer.material.SetFloat("_ColorSwapFlag", 1f);
            renderer.material.SetFloat("_ColorSwap", 0f);
        } else {
            renderer.material.SetFloat("_Cutoff", 1f);
            renderer.material.SetFloat("_ColorSwapFlag", 0f);
            renderer.material.SetFloat("_ColorSwap", 0f);
        }
    }

}
