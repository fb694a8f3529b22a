/*
 * Hides the link marker on start by disabling its own renderer and collider and those on the
 * object referenced by OffMeshLinkHelper.link. SimpleAIEnemy reads TraverseSpeedOverride as the
 * agent speed while crossing this link.
 */
using UnityEngine;
using UnityEngine.AI;

public class SimpleAIOffMeshLink : MonoBehaviour {
    public OffMeshLink link;
    public SimpleAIOffMeshLinkType customType;
    public float TraverseSpeedOverride = 1f;

    void Start()
    {
        link = gameObject.GetComponent<OffMeshLink>();

        GetComponent<Renderer>().enabled = false;
        GetComponent<Collider>().enabled = false;

        GetComponent<OffMeshLinkHelper>().link.GetComponent<Renderer>().enabled = false;
        GetComponent<OffMeshLinkHelper>().link.GetComponent<Collider>().enabled = false;
    }
}
