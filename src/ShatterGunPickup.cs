/*
 * Counts TimeToShatter down each frame and, once below zero, shatters this object's GunPickup and
 * removes itself; outside endless levels it just removes itself.
 */
using UnityEngine;

public class ShatterGunPickup : MonoBehaviour
{
    public float TimeToShatter = 5.0f;

    private void Start()
    {
    }

    private void Update()
    {
        TimeToShatter -= Time.deltaTime;

        if (!LevelSetup.IsEndless)
        {
            Destroy(this);
        }

        if (TimeToShatter < 0)
        {
            var gunPickup = gameObject.GetComponent<GunPickup>();
            if (gunPickup != null)
            {
                gunPickup.Shatter();
            }

            Destroy(this);
        }
    }
}
