using UnityEngine;

public class BriraroAiDistraction : MonoBehaviour
{
    public float distractionChance = 1f;
    public float distractionDistance = 5f;
    // Use this for initialization
    void Start()
    {
        // Registers in Start, so BriraroAiManager.CURRENT must already be set by its Awake or this
        // throws.
        BriraroAiManager.CURRENT.RegisterDistraction(this);
    }

    void OnDestroy()
    {
        BriraroAiManager.CURRENT.UnregisterDistraction(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
