/*
 * Swaps an intact head for a pre-built set of fragments and flings them apart. Shatter hides the
 * intact renderer and collider, then detaches and shows the shattered object. It averages the
 * children's positions into a centre and pushes each child outward and upward from it with a
 * randomised impulse. Each child gets an even share of Mass, then fades and destroys itself.
 * Update keeps the linked body part's own mesh hidden, and the static lookup maps a collider back
 * to that body part through its parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomEnemyHead : MonoBehaviour {
    public RendererWrapper Renderer;
    public Collider Collider;
    public Material InteriorMaterial;
    public GameObject ShatteredInstance;
    public BriraroAiBodyPart Head;
    public float ExplosionForce = 5;
    public float Mass = 5;

    public List<GameObject> Shatter() {
        var fragments = new List<GameObject>();

        Renderer.enabled = false;
        Collider.enabled = false;

        ShatteredInstance.SetActive(true);
        ShatteredInstance.transform.SetParent(null);

        var center = Vector3.zero;

        for (var i = 0; i < ShatteredInstance.transform.childCount; i++) {
            var g = ShatteredInstance.transform.GetChild(i).gameObject;
            fragments.Add(g);
            center += g.transform.position;
        }

        center /= fragments.Count;

        foreach (var g in fragments) {
            var dir = (g.transform.position - center);
            dir.Normalize();
            // Adding half a unit of up before renormalising tilts each push upward; a sideways
            // (1,0,0) becomes about (0.89,0.45,0).
            dir += Vector3.up * 0.5f;
            dir.Normalize();
            dir *= ExplosionForce * Random.Range(2f, 4f);

            var rb = g.GetComponent<Rigidbody>();
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
            // Mass 5 over 10 fragments gives 0.5 each; the impulse below is scaled by that mass,
            // so the resulting speed change does not depend on it.
            rb.mass = Mass / fragments.Count;
            rb.drag = 1;
            rb.AddTorque(Random.insideUnitSphere * 10);
            rb.AddForceAtPosition(dir * rb.mass, g.transform.position, ForceMode.Impulse);
            rb.AddRelativeTorque(dir * 2 * rb.mass, ForceMode.Impulse);
            g.transform.SetParent(null);
            var anim = AnimHDRPhase.AddAnimHDRPhaseComponent(g, 0, 2, 0.125f, null);
            anim.DestroyOnAnimEnd = true;
        }

        return fragments;
    }

    public void Update() {
        if (Head != null) {
            Head.BodyPartMeshCutter.RendererWrapper.enabled = false;
        }
    }

    public static BriraroAiBodyPart GetBodyPartFromCustomHeadCollider(GameObject collider) {
        BriraroAiBodyPart bodyPart = null;
        if (collider != null && collider.transform.parent != null) {
            var customEnemyHead = collider.transform.parent.GetComponent<CustomEnemyHead>();
            if (customEnemyHead != null) {
                bodyPart = customEnemyHead.Head;
            }
        }
        return bodyPart;
    }
}
