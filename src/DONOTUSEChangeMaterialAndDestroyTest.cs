/*
 * Counts a timer down in unscaled time. When it passes zero, it either destroys the object or
 * deactivates it, stopping and clearing its children's particle systems.
 */
using UnityEngine;

public class DONOTUSEChangeMaterialAndDestroyTest : MonoBehaviour {
    public float time = 0.1f;
    public bool playSound = true;
    public bool dontDestroy = true;
    private float originalTime;
    private bool inited = false;

    // Use this for initialization
    void Start() {
        Debug.Log("DO NOT USE THIS");
    }

    private void OnEnable() {
        if (!inited) {
            originalTime = time;
        } else {
            time = originalTime;
        }
    }
    // Update is called once per frame
    void Update() {
        time -= Time.unscaledDeltaTime;
        if (time < 0f) {
            if (dontDestroy)
                StartDeactivation();
            else
                Destroy(gameObject);
        }
    }

    public void StartDeactivation() {
        // Invoke with zero delay runs OnDeactivate through Unity's invoke scheduling rather than
        // inline, and it finds the method by name, so renaming OnDeactivate breaks it.
        this.Invoke("OnDeactivate", 0.0f);
    }

    private void OnDeactivate() {
        gameObject.SetActive(false);

        foreach (Transform child in transform) {
            if (child.GetComponent<ParticleSystem>() != null) {
                child.GetComponent<ParticleSystem>().Stop();
                child.GetComponent<ParticleSystem>().time = 0;
                child.GetComponent<ParticleSystem>().Clear(true);
                child.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
            }
        }
        // Only this component is removed, so the deactivated object and its children stay in
        // place.
        Destroy(this);
    }
}
