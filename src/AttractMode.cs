using UnityEngine;

/// <summary>
/// Loads the attract scene after the player has stayed still for IdleTimeToAttractMode real
/// seconds.
/// </summary>
public class AttractMode : MonoBehaviour
{

    // GameObject that is the player
    // Will be used to check if the player is still moving around
    private GameObject Player;

    // Private variables for Player / last known position
    private Vector3 _lastPosition;
    private Quaternion _lastRotation;
    private float _lastTimePlayerMoved;
    
    // Seconds before we go into Attract Mode
    // Set really high so we don't accidentally go into attract mode on pressing a button for getting into vr
    private float IdleTimeToAttractMode = 99999f;

    // Use this for setting initial variables
    void Start ()
    {
        Player = GameObject.Find("_Player");
        _lastPosition = Player.transform.position;
        _lastRotation = Player.transform.rotation;
        _lastTimePlayerMoved = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    // Used to check the state of the game
    // Checks to see if the player has moved
    // If they haven't for IdleTimeToAttractMode seconds
    // Go into Attract Mode
	void Update ()
    {
        // Any change in position or rotation resets the idle timer. Real time is used so that a
        // low timescale still counts as idle.
        if(_lastPosition != Player.transform.position || _lastRotation != Player.transform.rotation)
        {
            _lastTimePlayerMoved = Time.realtimeSinceStartup;
        }

        _lastPosition = Player.transform.position;
        _lastRotation = Player.transform.rotation;

        if(Time.realtimeSinceStartup - _lastTimePlayerMoved > IdleTimeToAttractMode)
        {
            Application.LoadLevel("AttractPC");
        }
	}
}
