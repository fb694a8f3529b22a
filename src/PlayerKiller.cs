using UnityEngine;

/// <summary>
/// If the player enters the collider, kills him.
/// </summary>
public class PlayerKiller : MonoBehaviour {

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Any Player-tagged object must carry PlayerActions. Kill receives this trigger's own
            // position.
            col.gameObject.GetComponent<PlayerActions>().Kill(transform.position, false);
        }
    }

}
