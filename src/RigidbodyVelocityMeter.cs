/*
 * Tracks the fastest point velocity among all instances each frame and, when a bullet-layer object
 * hits this body, swaps it for a prepared shattered copy, marks the dog chain as broken, scatters
 * the pieces, plays a shatter sound and destroys this object along with an optional force field.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class RigidbodyVelocityMeter : MonoBehaviour {

    /// <summary>
    /// Shared by every instance: raised in Update and reset in LateUpdate, so it holds the frame's
    /// maximum only between those two passes.
    /// </summary>
    public static float MaxVelocity = 0;
    Rigidbody rb;
    public GameObject ShatteredInstance;
    public AudioClip ShatterSoundClip;
    public GameObject ForceField;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.solverIterations = 14;
        if(ShatterSoundClip== null)
        {
            ShatterSoundClip = AudioManager.AudioClips["Sounds/shatterable_shatter"];
        }
    }

    void Update()
    {
        if (rb.GetPointVelocity(transform.position).magnitude > MaxVelocity)
        {
            MaxVelocity = rb.GetPointVelocity(transform.position).magnitude;
        }
    }

    void LateUpdate()
    {
        MaxVelocity = 0;
    }

    void OnCollisionEnter(Collision info)
    {
        if (info.gameObject.layer == LayerMask.NameToLayer("Bullets"))
        {
            var P = transform.position;
            if (ShatteredInstance != null)
            {
                FindObjectOfType<DogChainFlowControl>().ChainBroken = true;
                ShatteredInstance.SetActive(true);
                // Reparenting under Folders.Debris means destroying this object below cannot take
                // the pieces with it.
                ShatteredInstance.transform.parent = Folders.Debris;
                for (int i = 0; i < ShatteredInstance.GetComponentsInChildren<Rigidbody>().Length; i++)
                {
                   var rb = ShatteredInstance.GetComponentsInChildren<Rigidbody>()[i];
                    rb.velocity = GetComponent<Rigidbody>().velocity/10;

                    rb.mass = 0.15f;
                    rb.angularDrag = 0.0f;
                    rb.interpolation = RigidbodyInterpolation.Interpolate;
                    // Integer Random.Range(1,2) returns 1, so each piece gets a 0.5 impulse burst
                    // from P within radius 1.
                    rb.AddExplosionForce(0.5f*UnityEngine.Random.Range(1,2), P, 1f, 0.0f, ForceMode.Impulse);
                    rb.AddForce(UnityEngine.Random.insideUnitSphere * .1f, ForceMode.Impulse);
                    AnimHDRPhase.AddAnimHDRPhaseComponent(rb.gameObject, 0.0f, 2f, 0.125f);       
                }
                AudioManager.Instance.PlayClip(ShatterSoundClip, transform.position, 1, AudioManager.Instance.mixerSfxEnvironment, 128, false, false, true);
            }
            Destroy(gameObject, 0.0f);
            if(ForceField != null)
            {
                Destroy(ForceField);
            }
        }
    }
}
