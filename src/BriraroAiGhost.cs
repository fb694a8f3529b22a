/*
 * Registers with the manager in Start, then counts DestroyTime down by frame time; once it drops
 * below zero, it unregisters and destroys itself.
 */
using UnityEngine;

//a HACK
public class BriraroAiGhost : MonoBehaviour
{
    public float DestroyTime = 0.2f;

    void Start()
    {
        BriraroAiManager.CURRENT.RegisterGhost(this);
    }

    // Update is called once per frame
    void Update()
    {
        DestroyTime -= Time.deltaTime;
        if (DestroyTime < 0f)
        {
            BriraroAiManager.CURRENT.UnregisterGhost(this);
            Destroy(gameObject);
        }
    }

}
