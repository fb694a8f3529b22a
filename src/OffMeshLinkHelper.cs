using UnityEngine;

// Holds the marker object drawn for an off-mesh link, which SimpleAIOffMeshLink hides at runtime.
public class OffMeshLinkHelper : MonoBehaviour
{
    public GameObject link;
}
