using UnityEngine;

/// <summary>
/// Holds the marker object drawn for an off-mesh link, which SimpleAIOffMeshLink hides at runtime.
/// </summary>
public class OffMeshLinkHelper : MonoBehaviour
{
    public GameObject link;
}
