/*
 * Manages an AI body's limbs, highlight materials, stuns and death. Start can swap in a pumpkin
 * head, then collects and enables limb colliders and rigidbodies and caches shader property IDs.
 * Update writes the pickup and hotswitch highlight strengths to each renderer and then fades them
 * out, so they stay lit only while FadeIn is called every frame. Stun and Kill clear the
 * highlight. KillOnNextFixedUpdate delays a kill with a head shatter until the next physics step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using BodyPart = BriraroAiBodyPart;

public class PejAiBody : MonoBehaviour
{
    public BriraroAiController controller;

    public BriraroAiBodyPart head;
    public PejAiAnimator animator;
    public BodyMeshCutter bodyMeshCutter;
    public List<RendererWrapper> meshRenderers = new List<RendererWrapper>();
    public List<Collider> LimbColliders = new List<Collider>();
    public List<Rigidbody> LimbRigidbodies = new List<Rigidbody>();
    public Material EnemyMaterial;
    public Material EnemyMaterialDead;
    public Material CivilianMaterial;
    public GameObject stunImpactParticles;
    public bool beingKilled;
    public bool stunnedThisFrame;
    /// <summary>
    /// Copied from stunnedThisFrame at the start of each Update, so it reports a stun that arrived
    /// before the latest Update.
    /// </summary>
    bool stunnedLastFrame = false;
    public bool HasEverBeenStunned = false;

    /// <summary>
    /// Highlight strengths kept between 0 and 1; the FadeIn methods raise them and every Update
    /// lowers them.
    /// </summary>
    float pickupEffectIntensity = 0f;
    float hotswitchEffectIntensity = 0f;

    public float visibility = 0f;
    float visibilityCurrent = 0f;
    float visibilityDest = 0f;
    public bool VisibleOnMove = false;

    public GameObject SFXShatteringSound;
    public GameObject SFXStunningSound;

    [Header("CustomHeads")]
    public GameObject PumpkinHeadPrefab;

    public bool StunnedLastFrame
    {
        get
        {
            return stunnedLastFrame;
        }

        set
        {
            stunnedLastFrame = value;
        }
    }

    int focusMaterialValueHandle;
    int phaseMaterialValueHandle;
    int hotswitchMaterialValueHandle;

    EnemySpawnEffect enemySpawnEffect;
    MaterialSwitchEffectManager materialSwitchManager;



    // Use this for initialization
    void Start()
    {
        // The pumpkin head is added before the limbs are collected, and its renderer is added to
        // meshRenderers.
        if (GameplayModifiers.CURRENT.Pumpkins)
        {
            ReplaceHead(PumpkinHeadPrefab);
        }

        BodyPart[] bodyParts = gameObject.GetComponentsInChildren<BodyPart>();

        // Collects every collider and rigidbody on each body part in the hierarchy.
        for (int i = 0; i < bodyParts.Length; i++)
        {
            BodyPart bodyPart = gameObject.GetComponentsInChildren<BodyPart>()[i];
            LimbColliders.AddRange(bodyPart.GetComponents<Collider>());
            LimbRigidbodies.AddRange(bodyPart.GetComponents<Rigidbody>());
        }

        for (int i = 0; i < LimbColliders.Count; i++)
        {
            Collider col = LimbColliders[i];

            if (col != null)
                col.enabled = true;
        }

        for (int i = 0; i < LimbRigidbodies.Count; i++)
        {
            Rigidbody rigidbody = LimbRigidbodies[i];
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }

        visibilityCurrent = -0f;
        visibilityDest = 1f;

        // With a custom head the head bone's own collider is disabled, as ReplaceHead also does.
        if (head.CustomHead != null)
        {
            head.GetComponent<Collider>().enabled = false;
        }


        focusMaterialValueHandle = Shader.PropertyToID("_Focus"); //szybciej niz string
        hotswitchMaterialValueHandle = Shader.PropertyToID("_HotswitchFocus"); //szybciej niz string
        phaseMaterialValueHandle = Shader.PropertyToID("_Phase"); //szybciej niz string

        enemySpawnEffect = GetComponent<EnemySpawnEffect>();
        materialSwitchManager = GetComponent<MaterialSwitchEffectManager>();
    }

    public void AvailablePickupEffectFadeIn()
    {
        // Rises by 6 per unscaled second and Update lowers it by 2. Calling this every frame
        // therefore gives a net rise of 4 per second, reaching 1 in 0.25 s, and fading from 1
        // takes 0.5 s.
        pickupEffectIntensity += Time.unscaledDeltaTime * 6;
        if (pickupEffectIntensity > 1)
        {
            pickupEffectIntensity = 1;
        }
    }

    public void AvailablePickupEffectFadeOut()
    {
        pickupEffectIntensity -= Time.unscaledDeltaTime * 2;
        if (pickupEffectIntensity < 0)
        {
            pickupEffectIntensity = 0;
        }
    }
    public void AvailableHotswitchEffectFadeIn()
    {
        hotswitchEffectIntensity += Time.unscaledDeltaTime * 6;
        if (hotswitchEffectIntensity > 1)
        {
            hotswitchEffectIntensity = 1;
        }
    }

    public void AvailableHotswitchEffectFadeOut()
    {
        hotswitchEffectIntensity -= Time.unscaledDeltaTime * 2;
        if (hotswitchEffectIntensity < 0)
        {
            hotswitchEffectIntensity = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is saved and then cleared, so a stun that arrives after this Update stays
        // visible through StunnedLastFrame until the next Update.
        stunnedLastFrame = stunnedThisFrame;

        stunnedThisFrame = false;



        for (int i = 0; i < meshRenderers.Count; i++)
        {
            RendererWrapper item = meshRenderers[i];
            if (item != null)
            {
                // Highlight values are written only while some highlight, spawn or switch effect
                // is active; otherwise each material wrapper's Reset is called.
                if (pickupEffectIntensity > 0 || hotswitchEffectIntensity > 0f || enemySpawnEffect.SpawnEffectsCount > 0 || materialSwitchManager.IsSwitchingEffect)
                {
                    item.material.SetFloat(focusMaterialValueHandle, pickupEffectIntensity);//to nie wolne bo tylko dla aktywnych
                    item.material.SetFloat(hotswitchMaterialValueHandle, hotswitchEffectIntensity);
                }
                else
                {
                    item.material.Reset();
                }


            }

        }

        // The fade-out runs after the values are written, so each frame shows the strength from
        // before that frame's decay.
        AvailablePickupEffectFadeOut();
        AvailableHotswitchEffectFadeOut();


        if (GameplayModifiers.CURRENT.EnemiesVisibleOnlyOnMove)
        {
            // Visibility is half of the amount by which timeScale exceeds the minimum. For
            // example, timeScale 1 with minimum 0.1 gives 0.45. Shadows are cast only above 0.1,
            // which means timeScale must be more than 0.2 above the minimum.
            float visibility = (Time.timeScale - TimeControl.Instance.minTimescale) * 0.5f;

            for (int i = 0; i < meshRenderers.Count; i++)
            {
                RendererWrapper item = meshRenderers[i];
                item.castShadows = visibility > 0.1f;
                item.material.SetFloat(phaseMaterialValueHandle, visibility);
            }
        }

    }

    public void SetMaterial(Material m)
    {
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            var rendWrap = meshRenderers[i];
            rendWrap.GetComponent<Renderer>().materials[0] = m;
            rendWrap.GetComponent<Renderer>().material = m;
        }
    }

    public void SetMaterialToDead()
    {
    }

    public void ResetVelocities()
    {
        foreach (Rigidbody rigidbody in LimbRigidbodies)
        {
            // Kinematic rigidbodies keep their velocities.
            if (!rigidbody.isKinematic)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
        }
    }

    public void RemoveAllColliders()
    {
        foreach (var collider in LimbColliders)
        {
            // The list is not cleared, so afterwards its entries compare equal to null in Unity.
            Destroy(collider);
        }

    }

    public void Explode()
    {
        // Kill runs first. Then the head shatters and every body piece is removed with explosion
        // force 1000; about one piece in ten is cut instead of shattered.
        Kill();
        bodyMeshCutter.GetBodyPart(BodyMeshCutter.BodyPart.Head).RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter);
        bodyMeshCutter.ExplosionForce = 1000;
        foreach (BodyPartMeshCutter bodyPiece in bodyMeshCutter.bodyPartMeshCutters)
        {
            bodyPiece.RemoveBodyPart((UnityEngine.Random.value > 0.9 ? BodyPartMeshCutter.CutMode.Cut : BodyPartMeshCutter.CutMode.Shatter), true, !controller.IsCivilian());
        }
        if (animator != null)
            animator.Kill();
    }

    public void Stun(Vector3 direction)
    {
        // Throttles the stun sound to once per 0.25 s of real time. For example, stuns at 5.00 s
        // and 5.10 s play one sound, and a third at 5.30 s plays again.
        if (stunSoundRest < Time.realtimeSinceStartup)
        {
            AudioManager.Instance.PlaySound(SFXStunningSound, gameObject.transform.position, 0f, 1);
            stunSoundRest = Time.realtimeSinceStartup + 0.25f; //stun can come from two bullets, 
        }
        stunnedThisFrame = true;

        HasEverBeenStunned = true;

        if (controller != null)
        {
            controller.Stun(direction);
        }


        for (int i = 0; i < meshRenderers.Count; i++)
        {
            RendererWrapper item = meshRenderers[i];
            if (item != null)
            {
                for (int j = 0; j < item.materials.Length; j++)
                {
                    // Clears the pickup highlight on every material right away; the fade-out below
                    // also lowers the stored intensity.
                    item.materials[j].SetFloat("_Focus", 0);
                }
            }

        }

        AvailablePickupEffectFadeOut();
    }

    bool killOnNextFixedUpdate;
    float stunSoundRest;

    public void KillOnNextFixedUpdate()
    {
        // Only sets a flag. The next FixedUpdate shatters the head, if there is one, and then
        // calls Kill.
        killOnNextFixedUpdate = true;
    }

    public void FixedUpdate()
    {

        if (killOnNextFixedUpdate)
        {
            // The flag is cleared first, so each request causes only one kill.
            killOnNextFixedUpdate = false;
            if (head != null)
            {
                head.BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter);
            }
            Kill();
        }
    }

    public void Kill(Collider col = null, Bullet bullet = null)
    {
        this.transform.parent = Folders.AI;
        for (int i = 0; i < meshRenderers.Count; i++)
        {
            RendererWrapper item = meshRenderers[i];
            if (item != null)
            {
                for (int j = 0; j < item.materials.Length; j++)
                {
                    MaterialWrapper m = item.materials[j];
                    m.SetFloat("_Focus", 0f);
                    m.SetFloat("_HotswitchFocus", 0f);
                }
            }

        }

        AvailablePickupEffectFadeOut();

        // The controller is killed only once. Repeated calls still clear the highlights, play the
        // shatter sound and disable this component.
        if (!controller.IsDead)
        {
            controller.Kill(bullet);
        }
        if (SFXShatteringSound != null)
        {
            AudioManager.Instance.PlaySound(SFXShatteringSound, transform.position);
        }
        // Disabling the component stops Update and FixedUpdate, so highlight writes and any
        // pending deferred kill stop as well.
        this.enabled = false;

    }

    public void ReplaceHead(GameObject headPrefab)
    {
        // The head is instantiated under the head bone at zero local offset; the prefab must have
        // a CustomEnemyHead component.
        GameObject gameObject = Instantiate(headPrefab);

        gameObject.transform.SetParent(head.transform);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;

        CustomEnemyHead customEnemyHead = gameObject.GetComponent<CustomEnemyHead>();
        head.CustomHead = customEnemyHead;
        // Disables the head collider and links the head and the custom head in both directions.
        head.GetComponent<Collider>().enabled = false;
        head.BodyPartMeshCutter.CustomEnemyHead = customEnemyHead;
        customEnemyHead.Head = head;

        // Adding the renderer to meshRenderers lets the highlight and material updates reach the
        // new head.
        meshRenderers.Add(customEnemyHead.Renderer);
    }
}
