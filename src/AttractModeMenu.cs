/*
 * Loads the AttractPC scene once no GUI key has been seen for IdleTimeToAttractMode seconds of
 * real time.
 */
using UnityEngine;

public class AttractModeMenu : MonoBehaviour
{
    // Use this for initialization
    private float lastInputTime;
    /// <summary>
    /// In seconds; 99999 is roughly 27.8 hours of idle time.
    /// </summary>
    float IdleTimeToAttractMode = 99999;

    void Start()
    {
        lastInputTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if (InputSystem.SHInput.GUI.GetInput().key != InputSystem.KeyInfo.KeyType.NONE) 
        {
            lastInputTime = Time.realtimeSinceStartup;
        }

        if (Time.realtimeSinceStartup - lastInputTime > IdleTimeToAttractMode)
        {
            Application.LoadLevel("AttractPC");
        }
    }
}
