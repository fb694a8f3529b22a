/*
 * Holds per-spawn settings that Apply copies onto a freshly created BriraroAiController. Many
 * settings take effect only when their override flag is set. Some are copied only when true, and a
 * few are written every time. Apply first turns a random weapon choice into a concrete one, then
 * gives the weapon, and then layers the other settings, the archetype and the predictive chance on
 * top. GiveWeapon also hides the new weapon behind a spawn effect unless SkipBodySpawnEffect is
 * set or the weapon is Civilian or Melee.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class BriraroAiIniter : MonoBehaviour
{
    public WeaponSelector Weapon = WeaponSelector.Pistol;

    public bool StartAware;
    /// <summary>
    /// This is a percentage. Apply divides it by 100, so 75 becomes 0.75 in predictiveAimingChance,
    /// and only when overridePredictiveChance is set.
    /// </summary>
    public int predictiveChance = 75;
    public AIArchetypeSelector AIArchetype;

    public bool overridePredictiveChance;
    public bool overrideSightDistance;
    public bool overrideAttackSpeed;
    public float attackSpeed;
    public bool overrideSeekSpeed;
    public float seekSpeed;
    public bool overrideWanderSpeed;
    public float wanderSpeed;

    public string SpawnedEnemyName = "Enemy";

    /// <summary>
    /// Copied only when overrideSightDistance is set.
    /// </summary>
    public float sightDistance = 1999f;
    public bool overrideStunWalkSpeed = false;
    public float stunWalkSpeed = 6f;

    public bool overrideCanSeeAfterGlow = false;
    public float canSeeAfterGlow = 10f;

    /// <summary>
    /// alwaysAlert, dropsEmptyWeapon and MakeCivilianOnStun are copied only when true, so false
    /// leaves the prefab's own value unchanged.
    /// </summary>
    public bool alwaysAlert = false;

    public bool overrideWeaponSpeedMultiplier = false;
    public float weaponSpeedMultiplier = 1f;

    public bool overrideSpread = false;
    public float spread = 1f;


    public bool overrideMinimumDistanceToPlayer = false;
    public bool overrideMinimumMeleeDistanceToPlayer = false;
    public float minimumDistanceToPlayer = 5f;
    public float minimumMeleeDistanceToPlayer = 3f;

    /// <summary>
    /// Sets standsStillWhileShooting only when true. It is also written unconditionally to
    /// standStillWhileShooting at the end of Apply.
    /// </summary>
    public bool standStillWhileShooting = false;

    public bool dropsEmptyWeapon = false;

    public bool DontAllowWeaponPickup = false;

    public bool spawnWithEffect = false;

    public bool VisibleOnMove = false;

    public bool standStill = false;

    public bool MakeCivilianOnStun = false;
    public GameObject MeleeWeapon;

    /// <summary>
    /// An empty string skips SetArmorPreset entirely.
    /// </summary>
    public string ArmorPreset = "";

    public Material CustomMaterial;

    public bool OverrideIdlePose = false;
    /// <summary>
    /// Each pose or animation index reaches the animator only when its matching Override flag is
    /// set.
    /// </summary>
    public int IdlePose = 0;

    public bool OverridePistolAimPose = false;
    public int PistolAimPose = 0;

    public bool OverridePunchAnim = false;
    public int PunchAnim = 0;

    public bool SkipBodySpawnEffect = false;

    public void Apply(BriraroAiController p)
    {
        p.Body.GetComponent<PejAiBody>().VisibleOnMove = VisibleOnMove;

        p.IsAware = StartAware;
        // Must run before GiveWeapon, which has no branch for the Random selectors. The pick is
        // written back into Weapon, so a second Apply from this initer reuses the first pick
        // instead of drawing again.
        TryRandomizeWeapon(p);
        p.gameObject.name = SpawnedEnemyName;

        if (overrideWeaponSpeedMultiplier)
            p.weaponSpeedMultiplier = weaponSpeedMultiplier;

        //Hack
        if (CustomMaterial != null)
            p.Body.GetComponent<BodyMeshCutter>().BaseMaterial = CustomMaterial;

        // This runs after the CustomMaterial line. For a civilian, GiveWeapon's CivilianMaterial
        // replaces any CustomMaterial.
        GiveWeapon(p);
        if (overrideSightDistance)
            p.sightDistance = sightDistance;

        if (overrideStunWalkSpeed)
            p.StunWalkSpeed = stunWalkSpeed;

        if (overrideMinimumDistanceToPlayer)
            p.MinimumDistanceToPlayer = minimumDistanceToPlayer;

        if (overrideMinimumMeleeDistanceToPlayer)
            p.MinimumMeleeDistanceToPlayer = minimumMeleeDistanceToPlayer;

        if (overrideCanSeeAfterGlow)
            p.canSeeAfterGlowTime = canSeeAfterGlow;

        if (standStillWhileShooting)
            p.standsStillWhileShooting = true;

        if (DontAllowWeaponPickup)
            p.canPickupWeapons = false;

        if (overrideSpread)
            p.Spread = spread;

        if (alwaysAlert)
            p.AlwaysAlert = alwaysAlert;

        if (dropsEmptyWeapon)
            p.dropsEmptyWeapon = dropsEmptyWeapon;

        if (MakeCivilianOnStun)
            p.MakeCivilianOnStun = MakeCivilianOnStun;

        if (spawnWithEffect)
        {
            // Spawn particles are placed one unit above the controller's pivot.
            var pos = p.transform.position + Vector3.up;
            StaticParticles.InstantiateParticles(StaticParticles.CURRENT.SpawnEffectPrefab, pos, p.transform.rotation);
        }

        if(!string.IsNullOrEmpty(ArmorPreset))
        {
            p.SetArmorPreset(ArmorPreset);
        }

        if(OverrideIdlePose)
        {
            p._animator.OverrideIdlePose = IdlePose;
        }

        if (OverridePistolAimPose)
        {
            p._animator.OverridePistolAimPose = PistolAimPose;
        }

        if (OverridePunchAnim)
        {
            p._animator.OverridePunchAnim = PunchAnim;
        }

        //Hack to skip bodyspawn effect if we want avoid the case when enemy spawn location not visibe for player and user watch TV from window ( then he can look into it's eyes ' body spawn effect is gorgeous )
        p._animator.gameObject.GetComponent<EnemySpawnEffect>().SkipEffect = SkipBodySpawnEffect;

        // If there's no spawn effect, just cancel the spawn effect movement timer timer
        if (!spawnWithEffect)
        {
            // With no spawn effect, the body's effect delay is zeroed. GiveWeapon has already used
            // a delay of 0 for the weapon effect in this case, so the body and weapon stay in
            // step.
            p.Body.GetComponent<EnemySpawnEffect>().Delay = 0.0f;
        }
        p.SetAIArchetype(AIArchetype);

        if (overridePredictiveChance)
            p.predictiveAimingChance = predictiveChance / 100f;

        // Unlike the flags above, this field is written every time, including false.
        p.standStillWhileShooting = standStillWhileShooting;
    }

    /// <summary>
    /// Maps the concrete selector to one of the controller's weapon prefabs. Only MeleeWeapon
    /// passes the initer's own MeleeWeapon object along; any other value gets no weapon from this
    /// chain.
    /// </summary>
    private void GiveWeapon(BriraroAiController controller)
    {
        #region GiveWeapon

        if (Weapon == WeaponSelector.Civilian)
        {

            controller.PickupWeapon(controller.CivilianWeaponPrefab, null, SkipBodySpawnEffect);

            //Hack
            controller.Body.GetComponent<BodyMeshCutter>().BaseMaterial = controller.CivilianMaterial;

        }
        else if (Weapon == WeaponSelector.Pistol)
        {
            controller.PickupWeapon(controller.PistolWeaponPrefab, null, SkipBodySpawnEffect);
        }
        else if (Weapon == WeaponSelector.Shotgun)
        {
            controller.PickupWeapon(controller.ShotGunWeaponPrefab, null, SkipBodySpawnEffect);
        }
        else if (Weapon == WeaponSelector.MachineGun)
        {
            controller.PickupWeapon(controller.MachineGunWeaponPrefab, null, SkipBodySpawnEffect);
        }
        else if (Weapon == WeaponSelector.Melee)
        {
            controller.PickupWeapon(controller.MeleeWeaponPrefab, null, SkipBodySpawnEffect);
        }
        else if (Weapon == WeaponSelector.MeleeWeapon)
        {
            controller.PickupWeapon(controller.MeleeWWeaponPrefab, MeleeWeapon, SkipBodySpawnEffect);
        }
        else if (Weapon == WeaponSelector.Katana)
        {
            controller.PickupWeapon(controller.KatanaWeaponPrefab, null, SkipBodySpawnEffect);
        }
        #endregion

        // Civilian and Melee get no weapon spawn effect. For the others, controller.weapon is
        // expected to be set by the PickupWeapon call above.
        if (!SkipBodySpawnEffect && Weapon != WeaponSelector.Civilian && Weapon != WeaponSelector.Melee)
        {
            Renderer rend = controller.weapon.GetComponent<Renderer>();
            if (rend == null)
            {
                //Melee weapon prefab has one of renderers as material rotator owner, and we cannot put effect on it, LanridorThis.
                //we gonna use first child renderer then
                rend = controller.weapon.GetComponentInChildren<Renderer>();
            }


            if (rend != null)
            {
                // Melee Weapon
                if (controller.weapon is MeleeWeaponPejAiWeapon)
                {
                    LanridorThis[] pts = controller.weapon.GetComponentsInChildren<LanridorThis>();
                    foreach (LanridorThis pt in pts)
                    {
                        pt.StartRecording();
                    }
                }
                else
                {
                    var sef = controller.weapon.gameObject.AddComponent<EnemyBodyPartSpawnEffect>();
                    rend.enabled = false;

                    // With spawnWithEffect set, the weapon waits for the same delay as the body's
                    // EnemySpawnEffect; otherwise it appears at once.
                    sef.Delay = spawnWithEffect ? controller.GetComponentInChildren<EnemySpawnEffect>().Delay : 0f;

                    LanridorThis pt = rend.GetComponent<LanridorThis>();
                    if (pt != null)
                        pt.StartRecordingOnRendererEnable();
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every listed option can be picked.
    /// For example, RandomAny gives each of its five options a 1 in 5 chance.
    /// RandomAnyAttackerButMoreMelee lists Melee three times out of six, so melee is 1/2 and each
    /// gun 1/6. Each check after a pick fails, because the pick is never a Random value.
    /// </summary>
    private void TryRandomizeWeapon(BriraroAiController controller)
    {
        #region TryRandomizeWeapon

        if (Weapon == WeaponSelector.RandomAny)
        {
            WeaponSelector[] weaponOptions = new WeaponSelector[] { WeaponSelector.Civilian, WeaponSelector.MachineGun, WeaponSelector.Shotgun, WeaponSelector.Pistol, WeaponSelector.Melee };
            Weapon = weaponOptions[UnityEngine.Random.Range(0, weaponOptions.Length)];
        }

        if (Weapon == WeaponSelector.RandomAnyAttacker)
        {
            WeaponSelector[] weaponOptions = new WeaponSelector[] { WeaponSelector.MachineGun, WeaponSelector.Shotgun, WeaponSelector.Pistol, WeaponSelector.Melee };
            Weapon = weaponOptions[UnityEngine.Random.Range(0, weaponOptions.Length)];
        }

        if (Weapon == WeaponSelector.RandomAnyAttackerButMoreMelee)
        {
            WeaponSelector[] weaponOptions = new WeaponSelector[] { WeaponSelector.MachineGun, WeaponSelector.Shotgun, WeaponSelector.Pistol, WeaponSelector.Melee, WeaponSelector.Melee, WeaponSelector.Melee };
            Weapon = weaponOptions[UnityEngine.Random.Range(0, weaponOptions.Length)];
        }

        if (Weapon == WeaponSelector.RandomGun)
        {
            WeaponSelector[] weaponOptions = new WeaponSelector[] { WeaponSelector.MachineGun, WeaponSelector.Shotgun, WeaponSelector.Pistol };
            Weapon = weaponOptions[UnityEngine.Random.Range(0, weaponOptions.Length)];
        }

        #endregion
    }
}
