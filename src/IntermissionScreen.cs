/*
 * Holds the player still on an intermission screen and loads the next scene in build order on a
 * skip input.
 */
using UnityEngine;

public class IntermissionScreen : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        GameObject playerGO = GameObject.FindWithTag("Player");
        playerGO.GetComponent<PlayerController>().Stop();
        playerGO.GetComponent<PlayerController>().enabled = false;

    }

    public void ActivateSubtitle()
    {
        TextManager.SetSubtitle("click to start", true, true);
    }



    // Update is called once per frame
    void Update()
    {

        // Passes when the skip input has either of the bits with value 4 or 8 set.
        if (((int)InputSystem.SHInput.general.GetInput().skipButton & 12) > 0)
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
