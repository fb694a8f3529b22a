/*
 * Bullet that runs the base collision handling on each contact, then spawns explosionPrefab, when
 * set, at its own pose.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Gun/Rocket")]
public class Rocket : Bullet
{
    public GameObject explosionPrefab;

    void OnCollisionEnter(Collision col)
    {
        HandleCollision(col);

        Debug.Log("EXPLODING");
        if (explosionPrefab != null)
        {
            GameObject.Instantiate(explosionPrefab, transform.position, transform.rotation);
        }
    }
}
