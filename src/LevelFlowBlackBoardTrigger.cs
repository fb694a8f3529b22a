/*
 * Trigger that destroys its own object when a collider on one of the CollidableLayers enters it.
 */
using UnityEngine;

public class LevelFlowBlackBoardTrigger : MonoBehaviour
{
    public string VariableName = "";
    public bool Value = true;
    private LevelFlowControl flow;
    public LayerMask CollidableLayers;
    // Use this for initialization
    void Start()
    {
        flow = GameObject.FindObjectOfType<LevelFlowControl>();
    }

    void OnTriggerEnter(Collider col)
    {
        // The bit at the collider's layer index must be set in the mask; for example, layer 8
        // needs mask bit 256.
        if ((CollidableLayers.value & 1 << col.gameObject.layer) != 0)
        {
            Destroy(gameObject);
        }
    }
}
