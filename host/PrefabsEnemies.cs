// The enemy as its prefab would be built (Prefabs/Enemies/Enemy): the root with the behaviour-tree controller, its
// NavMeshAgent, rigidbody, obstruction capsule and the targets it moves out to the AI folder, and the "Body" with the
// animator, body, mesh cutter and spawn effect, whose parts (Head, Torso, Hips, the legs) are cuttable boxes on the
// Enemies layer; the weapons it is given (pistol, fists, civilian hands) and the ghost it leaves. Level parts: the AI
// environment and material definitions the enemy needs, an enemy factory with its initer (Scenes.BuildFactory), a
// spawner with points and a factory template (Scenes.BuildSpawner). The art is blank: primitives.
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;

public static partial class Scenes
{
    // The level's enemy parts (the BriraroAiManager comes with the managers).
    public static void BuildEnemies()
    {
        Resources.RegisterPrefab("Prefabs/Enemies/Enemy", Enemy);
        if (Object.FindObjectOfType<MaterialDefinitions>() == null) new GameObject("MaterialDefinitions").AddComponent<MaterialDefinitions>();
        if (Object.FindObjectOfType<AIEnvironment>() == null)
            new GameObject("AIEnvironment").AddComponent<AIEnvironment>().LayersAICanSee = LayerMask.GetMask("Default", "Environment", "Player");
        StaticParticles particles = Object.FindObjectOfType<StaticParticles>();
        if (particles != null && particles.SpawnEffectPrefab == null) particles.SpawnEffectPrefab = new GameObject("SpawnEffect");
    }

    // The player's hotswitch power (TeleportPower with its particles marker), for the levels that give it.
    public static TeleportPower BuildHotswitch()
    {
        var go = new GameObject("TeleportPower");
        go.SetActive(false);
        var power = go.AddComponent<TeleportPower>();
        power.ParticlesPrefab = new GameObject("HotswitchParticles");
        go.SetActive(true);
        return power;
    }

    // A factory that spawns the enemy at a point: at once, or when its Spawn() queues it with the manager.
    public static BriraroAiFactory BuildFactory(Vector3 position, bool spawnImmediately, WeaponSelector weapon = WeaponSelector.Pistol)
    {
        GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Cube);
        marker.name = "EnemyFactory";
        Object.Destroy(marker.GetComponent<Collider>());
        marker.transform.position = position;
        var factory = marker.AddComponent<BriraroAiFactory>();
        factory.SpawnImmediately = spawnImmediately;
        factory.Prefab = (GameObject)Resources.Load("Prefabs/Enemies/Enemy");
        factory.Initer = Part(marker, "Initer");
        var initer = factory.Initer.AddComponent<BriraroAiIniter>();
        initer.Weapon = weapon;
        initer.SkipBodySpawnEffect = true;
        return factory;
    }

    // A spawner that spawns enemies (its factory template copied) at its points, facing the player, up to count of them.
    public static PejAiSpawner BuildSpawner(Vector3[] points, int count)
    {
        var go = new GameObject("Spawner");
        go.SetActive(false);
        GameObject pointsFolder = Part(go, "Points");
        foreach (Vector3 p in points) Part(pointsFolder, "Point").transform.SetPositionAndRotation(p, Quaternion.Euler(0f, 180f, 0f));
        BriraroAiFactory template = BuildFactory(Vector3.zero, true);
        template.transform.SetParent(go.transform, false);
        template.gameObject.SetActive(false);
        var spawner = go.AddComponent<PejAiSpawner>();
        spawner.EnemiesLeft = count;
        go.SetActive(true);
        return spawner;
    }

    static GameObject Enemy()
    {
        var root = new GameObject("Enemy");
        var agent = root.AddComponent<NavMeshAgent>();
        agent.stoppingDistance = 0.5f;
        var rb = root.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        var controller = root.AddComponent<BriraroAiController>();
        controller._agent = agent;
        controller._rigidbody = rb;
        controller._brick = Part(root, "Brick"); // the solid block that a stunned enemy slides on, under physics
        controller._brick.layer = LayerMask.NameToLayer("Debris");
        controller._brick.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        controller._brick.SetActive(false);
        controller._obstruction = Part(root, "Obstruction").AddComponent<CapsuleCollider>();
        controller._obstruction.enabled = false;
        controller.NavigationTarget = Part(root, "NavigationTarget").transform;
        controller.aimTarget = Part(root, "AimTarget").transform;
        controller.animationAimTarget = Part(root, "AnimationAimTarget").transform;
        controller._direction = Part(root, "Direction").transform;
        controller.DebugFocusPoint = Part(root, "DebugFocusPoint").transform;
        controller.DebugTextMesh = Part(root, "DebugText").AddComponent<TextMesh>(); // what the controller writes its state to in a development build
        controller.groundLayers = LayerMask.GetMask("Default", "Environment");
        controller.eyesightLayerMask = LayerMask.GetMask("Default", "Environment", "Player");
        Resources.RegisterPrefab("Prefabs/Enemies/Ghost", () => new GameObject("Ghost", typeof(BriraroAiGhost)));
        controller.ghostPrefab = (GameObject)Resources.Load("Prefabs/Enemies/Ghost"); // an asset: a live ghost would destroy itself, and Kill would clone null
        controller.GoombaTakedownParticles = new GameObject("GoombaTakedownParticles"); // what a stomp on the head leaves

        // The body: animator, body, mesh cutter and effects, with its parts.
        GameObject body = Part(root, "Body");
        controller._body = body.transform;
        var animator = body.AddComponent<PejAiAnimator>();
        animator.mind = controller;
        animator.animator = body.AddComponent<Animator>();
        animator.animator.runtimeAnimatorController = EnemyAnimations();
        controller._animator = animator;
        var enemyBody = body.AddComponent<PejAiBody>();
        enemyBody.controller = controller;
        enemyBody.animator = animator;
        controller.enemyBody = enemyBody;
        enemyBody.bodyMeshCutter = body.AddComponent<BodyMeshCutter>();
        enemyBody.bodyMeshCutter.BaseMaterial = new Material(Shader.Find("Standard"));
        enemyBody.bodyMeshCutter.Particles = new GameObject("ShatterParticles");
        enemyBody.stunImpactParticles = new GameObject("StunImpactParticles");
        enemyBody.SFXStunningSound = new GameObject("StunSound");
        body.AddComponent<EnemySpawnEffect>();
        var switchEffects = body.AddComponent<MaterialSwitchEffectManager>();
        animator.IKSolverX = body.AddComponent<FullBodyBipedIK>();
        animator.IKGrounder = body.AddComponent<GrounderFBBIK>();

        GameObject hips = BodyPart(enemyBody, body, "Hips", BodyMeshCutter.BodyPart.Hips, new Vector3(0f, 0.9f, 0f), new Vector3(0.4f, 0.3f, 0.3f));
        GameObject torso = BodyPart(enemyBody, body, "Torso", BodyMeshCutter.BodyPart.Torso, new Vector3(0f, 1.35f, 0f), new Vector3(0.5f, 0.6f, 0.3f));
        GameObject head = BodyPart(enemyBody, body, "Head", BodyMeshCutter.BodyPart.Head, new Vector3(0f, 1.8f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
        GameObject leftLeg = BodyPart(enemyBody, body, "LeftLeg", BodyMeshCutter.BodyPart.LeftThigh, new Vector3(-0.1f, 0.375f, 0f), new Vector3(0.2f, 0.75f, 0.2f)); // floor to hips: nothing goes under them
        GameObject rightLeg = BodyPart(enemyBody, body, "RightLeg", BodyMeshCutter.BodyPart.RightThigh, new Vector3(0.1f, 0.375f, 0f), new Vector3(0.2f, 0.75f, 0.2f));
        foreach (GameObject part in new[] { head, torso, hips, leftLeg, rightLeg })
        {
            var effect = part.AddComponent<MaterialSwitchEffect>();
            effect.Manager = switchEffects;
            effect.Renderer = part.GetComponent<RendererWrapper>();
            part.GetComponent<BriraroAiBodyPart>().MaterialSwitchEffect = effect;
            if (switchEffects.MaterialSwitchEffects.Count > 0) // linked both ways to the part before: the switch spreads from the head to each part
            {
                MaterialSwitchEffect before = switchEffects.MaterialSwitchEffects[switchEffects.MaterialSwitchEffects.Count - 1];
                effect.ConnectedEffects.Add(before);
                before.ConnectedEffects.Add(effect);
            }
            switchEffects.MaterialSwitchEffects.Add(effect);
        }
        enemyBody.head = head.GetComponent<BriraroAiBodyPart>();
        enemyBody.head.isHead = true;
        controller._eyes = Part(head, "Eyes").transform;
        animator.Head = head.transform;
        animator.Spine = torso.transform;
        torso.AddComponent<SpinePose>();
        animator.RightHand = Part(torso, "RightHand").transform;
        animator.IKSolverX.solver.rightHandEffector.bone = animator.RightHand;
        animator.RightHandGrabOld = Part(body, "RightHandGrabOld").transform;
        animator.MeleeWeaponSocket = Part(torso, "MeleeWeaponSocket").transform;
        animator.meleeWeaponIK = Part(torso, "MeleeWeaponIK").AddComponent<CCDIK>();
        animator.LookAt = Part(head, "LookAt").transform;
        foreach (WeaponType type in new[] { WeaponType.Pistol, WeaponType.None }) // the pistol's socket and the civilian's hands
        {
            GameObject socket = Part(torso, type + "Socket");
            var weaponSocket = socket.AddComponent<WeaponSocket>();
            weaponSocket.AimIK = socket.AddComponent<AimIK>();
            weaponSocket.WeaponType = type;
            animator.WeaponSockets.Add(weaponSocket);
        }
        controller.AimTargetComponent = controller.animationAimTarget.gameObject.AddComponent<AimTarget>();
        controller.AimTargetComponent.Animator = animator;
        controller.AimTargetComponent.Target = controller.aimTarget;
        controller.AimTargetComponent.Body = body.transform;
        var look = Part(body, "LookAtIK").AddComponent<PejAiLookAtController>();
        look.AimIK = look.gameObject.AddComponent<AimIK>();
        look.AimIKTarget = Part(root, "LookAtIKTarget").transform;
        look.PejAiLookAtTarget = look.AimIKTarget.gameObject.AddComponent<PejAiLookAtTarget>();
        look.PejAiLookAtTarget.Head = head.transform;
        look.PejAiLookAtTarget.Body = body.transform;
        animator.LookAtIK = look;

        // The weapons the initer hands out.
        controller.PistolWeaponPrefab = EnemyGun();
        controller.MeleeWeaponPrefab = EnemyWeapon<MeleePejAiWeapon>("EnemyFists");
        controller.CivilianWeaponPrefab = EnemyWeapon<CivilianPejAiWeapon>("EnemyCivilian");
        return root;
    }

    // The enemy's animator controller: the melee punch (entered on "Shoot" while
    // "IsMelee", its clip opening the damage window), the standing turns (on "TurnLeft"/"TurnRight") and the behaviour
    // that reports it to the controller.
    static RuntimeAnimatorController EnemyAnimations()
    {
        var animations = new RuntimeAnimatorController { layerCount = 8 };
        animations.behaviours.Add(ScriptableObject.CreateInstance<BriraroAiAnimationsScript>());
        animations.transitions.Add(("Shoot", "IsMelee", (int)PejAiAnimator.MechanimLayers.Melee, "Punch"));
        var punch = new AnimationClip();
        punch.AddEvent(new AnimationEvent { time = 0.3f, functionName = "MeleeDamageStart" });
        punch.AddEvent(new AnimationEvent { time = 0.6f, functionName = "MeleeDamageEnd" });
        animations.clips["Punch"] = punch;
        foreach (string side in new[] { "Left", "Right" }) // a standing enemy's turn: its clip turns the body a quarter round
        {
            animations.transitions.Add(("Turn" + side, null, 0, "Turn" + side));
            var turn = new AnimationClip();
            turn.AddEvent(new AnimationEvent { time = 0.01f, functionName = "StartBodyRotation" + side });
            animations.clips["Turn" + side] = turn;
        }
        return animations;
    }

    static GameObject BodyPart(PejAiBody enemyBody, GameObject body, string name, BodyMeshCutter.BodyPart id, Vector3 position, Vector3 size)
    {
        GameObject part = Part(body, name);
        part.layer = LayerMask.NameToLayer("Enemies");
        part.transform.localPosition = position;
        part.AddComponent<BoxCollider>().size = size;
        var rb = part.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        var skin = part.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMaterial = enemyBody.bodyMeshCutter.BaseMaterial;
        skin.bones = new[] { part.transform };
        var wrapper = part.AddComponent<RendererWrapper>();
        wrapper.Renderer = skin;
        var cutter = part.AddComponent<BodyPartMeshCutter>();
        cutter.PartId = id;
        cutter.RigidBodies.Add(rb);
        part.AddComponent<BriraroAiBodyPart>().BodyPartMeshCutter = cutter;
        enemyBody.meshRenderers.Add(wrapper);
        return part;
    }

    static GameObject EnemyGun()
    {
        var gun = EnemyWeapon<GunPejAiWeapon>("EnemyPistol");
        var weapon = gun.GetComponent<GunPejAiWeapon>();
        weapon.bulletPrefab = (GameObject)Resources.Load("Prefabs/Weapons/TestBullet");
        weapon.bulletSpawnPoint = Part(gun, "BulletSpawnPoint").transform;
        weapon.bulletSpawnPoint.localPosition = new Vector3(0f, 0f, 0.6f); // the muzzle of a gun held out, clear of its own body
        weapon.pickupPrefab = (GameObject)Resources.Load("Prefabs/Weapons/PistolGunPickup");
        return gun;
    }

    static GameObject EnemyWeapon<T>(string name) where T : PejAiWeapon
    {
        var go = new GameObject(name);
        go.AddComponent<T>();
        return go;
    }
}

// Stand-in for the spine pose the enemy's clips write each frame: the aim twist PejAiAnimator adds after animation is
// undone before the next, so it doesn't pile up and turn the gun on its own body.
public class SpinePose : MonoBehaviour
{
    void Update() { if (GetComponentInParent<Animator>().enabled) transform.localRotation = Quaternion.identity; }
}
