using UnityEngine;

public class AlphaSetter : MonoBehaviour
{

    public float TargetAlpha = 1.0f;

    // Use this for initialization
    void Start()
    {
        // Reading material makes a per-renderer material instance, so other users of the shared
        // material keep their alpha.
        GetComponent<Renderer>().material.SetFloat("_Alpha", TargetAlpha);
    }

    // Update is called once per frame
    void Update()
    {

    }


}
