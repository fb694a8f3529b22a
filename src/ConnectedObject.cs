/*
 * Component that holds one inspector-assigned GameObject reference; its Start and Update are
 * empty.
 */
using UnityEngine;

public class ConnectedObject : MonoBehaviour
{
    public GameObject connectedObject;

    void Start()
    {
    }

    void Update()
    {
    }
}
