using UnityEngine;

using Utilities.CameraEffects;

/// <summary>
/// Animates the wall shader's _Phase over time.
/// </summary>
public class barAlphaWallScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The timer is unscaled, so the effect ignores slow motion. Accessing material gives this
        // renderer its own material copy.
        gameObject.GetComponent<Renderer>().material.SetFloat("_Phase", 0.006f * Time.unscaledTime);
    }
}
