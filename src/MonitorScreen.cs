/*
 * Counts delay down in unscaled time and, once it reaches zero, swaps the renderer's second
 * material slot to tvMat a single time. With the float.MaxValue default it waits indefinitely
 * until delay is set lower.
 */
using UnityEngine;

public class MonitorScreen : MonoBehaviour
{
    public bool activated = false;
    public float delay = float.MaxValue;
    public Material tvMat;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        delay -= Time.unscaledDeltaTime;
        if (delay <= 0f && !activated)
        {
            activated = true;
            // Renderer.materials returns a copy of the array, so the slot is edited and the array
            // assigned back.
            Material[] mats = gameObject.GetComponent<MeshRenderer>().materials;
            mats[1] = tvMat;
            gameObject.GetComponent<MeshRenderer>().materials = mats;
        }
    }
}
