using UnityEngine;

public class HideInPhotoMode : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Checked both at start and every frame, so toggling photo mode hides or shows the object
        // within one frame.
        gameObject.SetActive(!MainDebug.hideUI);
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.SetActive(!MainDebug.hideUI);
    }

    void onActivate()
    {
        gameObject.SetActive(!MainDebug.hideUI);
    }
}
