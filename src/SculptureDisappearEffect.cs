/*
 * Dissolves an object and then destroys it. Play strips its navigation obstacle and mesh collider,
 * sets the shader values for the effect and passes the same timing to every
 * SculptureDisappearEffect below it. Update waits out the delay, then ramps _ColorSwap from 0 to 1
 * over effectTime in unscaled time.
 */
using UnityEngine;

public class SculptureDisappearEffect : MonoBehaviour {
    Renderer renderer;
    private float effectTime = 1f;

    private float elapsedTime = 0f;

    private bool play = false;

    private float delay = 0f;
    public void Play(float effectTime = 1f, float delay = 0f) {
        this.play = true;
        this.delay = delay;
        this.effectTime = effectTime;
        this.renderer.material.SetFloat("_Cutoff", 1);
        this.renderer.material.SetFloat("_ColorSwapFlag", 0f);
        this.renderer.material.SetFloat("_ColorSwap", 0f);
        Destroy(this.gameObject.GetComponent<UnityEngine.AI.NavMeshObstacle>());
        Destroy(this.gameObject.GetComponent<MeshCollider>());
       
        // The search includes this component itself, which is skipped; deeper descendants are
        // reached both here and through their own parent's Play, which repeats the same settings.
        var childrenEffects = this.gameObject.GetComponentsInChildren<SculptureDisappearEffect>();
        if (childrenEffects != null) {
            for (int i = 0; i < childrenEffects.Length; i++) {
                var child = childrenEffects[i];
                if (child != this) {
                    child.Play(this.effectTime, this.delay);
                }
            }

        }
    }
	void Start () {
        this.renderer = this.gameObject.GetComponent<Renderer>();
	}
	
    
	// Update is called once per frame
	void Update () {
	    if (this.play && this.delay <= 0f) {

	        elapsedTime += Time.unscaledDeltaTime;
	        if (elapsedTime >= this.effectTime) {
                this.renderer.material.SetFloat("_Cutoff", 0);
                this.renderer.material.SetFloat("_ColorSwap", 1.5f);

                if (this.gameObject != null) {
	                Destroy(this.gameObject);
	            }
	        } else {
                // For example, with effectTime 2, after 0.5 s the value is 0.25.
                this.renderer.material.SetFloat("_ColorSwap", elapsedTime / this.effectTime);

            }
	    } else {
            this.delay -= Time.unscaledDeltaTime;
        }
	}
}
