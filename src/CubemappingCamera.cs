using UnityEngine;

/// <summary>
/// A capture point for CityscapeCubemapBaker: the cube it bakes into and the objects hidden while
/// it bakes.
/// </summary>
public class CubemappingCamera : MonoBehaviour
{
    public Cubemap cube;
    public GameObject[] hidable = new GameObject[0];

    public void hideHidable() { foreach (GameObject g in hidable) if (g != null) g.SetActive(false); }

    public void showHidable() { foreach (GameObject g in hidable) if (g != null) g.SetActive(true); }
}
