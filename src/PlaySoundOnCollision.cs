using UnityEngine;

/// <summary>
/// Plays a sound where the object hits something hard enough (glass shards on the floor).
/// </summary>
public class PlaySoundOnCollision : MonoBehaviour
{
    public float minimumVelocity;
    public GameObject hitSound;

    private void OnCollisionEnter(Collision col)
    {
        if (hitSound != null && col.relativeVelocity.magnitude >= minimumVelocity)
            AudioManager.Instance.PlaySound(hitSound, transform.position);
    }
}
