// The player's weapons as prefabs: the guns with their pickups (Prefabs/Weapons/<Gun>Pickup, as EnemyPistol and the
// others load them), the pooled bullet, the katana and the takedown weapon (the empty hand HandManager.takedownWeapon
// holds), and the fight parts a level scene holds (the bullet pool, the particle spawner, the replay marker). The level
// builder calls BuildFight(); Scenes.BuildPickup places a weapon pickup in the level. The art is blank: primitives.
using UnityEngine;

public static partial class Scenes
{
    static readonly string[] Guns = { "Katana", "PistolGun", "ShotGun", "MachineGun", "UziGun" };

    static System.Type GameType(string name) { return typeof(Weapon).Assembly.GetType(name); }

    // The level's fight parts, and the prefabs the code loads by path.
    public static void BuildFight()
    {
        foreach (string gun in Guns)
        {
            string name = gun;
            Resources.RegisterPrefab("Prefabs/Weapons/" + name + "Pickup", () => Pickup(name));
        }
        Resources.RegisterPrefab("Prefabs/Weapons/TestBullet", () => BulletPrefab("EnemyBullet"));
        Resources.RegisterPrefab("Prefabs/Weapons/TakedownWeapon", Takedown);
        Resources.RegisterPrefab("Prefabs/Other/Trail", () => new GameObject("Trail"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bullets"), LayerMask.NameToLayer("Player"));
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Pickups"), LayerMask.NameToLayer("Player")); // the player walks over the weapons lying about
        HandManager hands = Object.FindObjectOfType<HandManager>();
        if (hands != null && hands.takedownWeapon == null)
        {
            foreach (Collider volume in hands.GetComponentsInChildren<Collider>()) volume.gameObject.layer = hands.gameObject.layer;
            Transform container = hands.transform.Find("Head/CameraContainer");
            if (container != null && Object.FindObjectOfType<CameraShaker>() == null) container.gameObject.AddComponent<CameraShaker>();
            hands.takedownWeapon = BuildTakedownWeapon();
            hands.gunList = System.Array.ConvertAll(Guns, gun => ((GameObject)Resources.Load("Prefabs/Weapons/" + gun + "Pickup")).GetComponent<GunPickup>().gunPrefab);
        }
        Crosshair2D crosshairs = Object.FindObjectOfType<Crosshair2D>();
        if (crosshairs != null && crosshairs.GetComponentInChildren<Crosshair>() == null)
            foreach (CrosshairType type in System.Enum.GetValues(typeof(CrosshairType)))
            {
                GameObject shape = Part(crosshairs.gameObject, type.ToString());
                shape.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                shape.AddComponent<Crosshair>().Type = type;
            }
        foreach (System.Type part in new[] { typeof(PoolerScript), typeof(StaticParticles), typeof(BralarixRecorder), typeof(GlowHitter) })
            if (Object.FindObjectOfType(part) == null) new GameObject(part.Name).AddComponent(part);
        StaticParticles effects = Object.FindObjectOfType<StaticParticles>(); // the shatter particles: blank placeholders
        if (effects.BlackCrystalShatterParticles == null) effects.BlackCrystalShatterParticles = new GameObject("BlackCrystalShatterParticles");
        if (effects.GlassShatterParticles == null) effects.GlassShatterParticles = new GameObject("GlassShatterParticles");
    }

    // A weapon pickup of the named gun ("PistolGun", "ShotGun", "MachineGun", "UziGun", "Katana") lying at a point.
    public static GunPickup BuildPickup(string gun, Vector3 position)
    {
        var pickup = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Weapons/" + gun + "Pickup"), position, Quaternion.identity);
        return pickup.GetComponent<GunPickup>();
    }

    // A pane of glass (a thin box on the Glass layer) standing at a point, with its shattered instance of four shards.
    public static BreakGlass BuildGlass(Vector3 position, Vector3 size)
    {
        GameObject pane = GameObject.CreatePrimitive(PrimitiveType.Cube);
        pane.name = "Glass";
        pane.SetActive(false);
        pane.layer = LayerMask.NameToLayer("Glass");
        pane.transform.position = position;
        pane.transform.localScale = size;
        var shattered = new GameObject("Shattered Instance");
        shattered.transform.SetParent(pane.transform, false);
        shattered.AddComponent<BreakGlassAfter>();
        for (int i = 0; i < 4; i++)
        {
            GameObject shard = GameObject.CreatePrimitive(PrimitiveType.Cube);
            shard.transform.SetParent(shattered.transform, false);
            shard.transform.localPosition = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0f) * 0.5f;
            shard.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        var glass = pane.AddComponent<BreakGlass>();
        glass.brokenGlassInstance = shattered;
        glass.shatterEventReceiverList = new GlassShatterEventReceiver[0];
        pane.SetActive(true);
        return glass;
    }

    // The empty hand: the prefab HandManager.takedownWeapon names.
    public static GameObject BuildTakedownWeapon()
    {
        return (GameObject)Resources.Load("Prefabs/Weapons/TakedownWeapon");
    }

    static GameObject Takedown()
    {
        var hand = new GameObject("TakedownWeapon");
        var weapon = hand.AddComponent<TakedownWeapon>();
        weapon.PlayerHand = hand.AddComponent<PlayerHand>();
        Part(hand, "Hand").AddComponent<MeshRenderer>();
        weapon.takedownAttackMask = weapon.attackMask = LayerMask.GetMask("Default", "Environment", "Enemies", "Pickups", "Glass");
        weapon.attackDelay = 0.3f;
        weapon.attackingPlaneRange = 1.5f;
        return hand;
    }

    // The pickup lying in the level and the weapon it puts in the hand (which throws it back as a copy of the pickup).
    static GameObject Pickup(string gun)
    {
        GameObject pickup = GameObject.CreatePrimitive(PrimitiveType.Cube);
        pickup.name = gun + "Pickup";
        pickup.transform.localScale = new Vector3(0.1f, 0.2f, 0.4f);
        pickup.AddComponent<Rigidbody>();
        pickup.AddComponent<LanridorThis>(); // recorded into the replay from the moment it is placed or thrown
        var gunPickup = gun == "HandGrenade" ? pickup.AddComponent<HandGrenadePickup>() : pickup.AddComponent<GunPickup>();
        gunPickup.IsKatana = gun == "Katana";
        gunPickup.IsGun = !gunPickup.IsKatana;

        var held = new GameObject(gun);
        var weapon = (Weapon)held.AddComponent(GameType(gun));
        weapon.throwawayModel = pickup;
        foreach (string part in new[] { "Container", "Muzzle", "MuzzleFlash" })
            Part(held, part).transform.localPosition = new Vector3(0f, 0f, part == "Container" ? 0f : 0.3f);
        Part(held, "Model").AddComponent<MeshRenderer>(); // hidden while the player possesses an enemy
        if (weapon is Gun g)
        {
            g.bulletPrefab = BulletPrefab("PlayerBullet");
            g.ammoMin = gun == "PistolGun" ? 3 : gun == "ShotGun" ? 2 : 10;
            g.ammoMax = g.ammoMin + 2;
            g.attackDelay = gun == "ShotGun" ? 0.6f : 0.3f;
        }
        if (weapon is HandGrenade) // it and the copy it throws explode after the same countdown
        {
            held.AddComponent<Explosive>();
            GameObject blast = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            blast.SetActive(false);
            pickup.AddComponent<Explosive>().blastwavePrefab = blast;
            gunPickup.shattersOnEnemyHit = false; // thrown at an enemy, it stays by it until it blows up
        }
        if (weapon is Katana k) { k.attackingPlaneRange = 2.5f; k.attackingPlaneWidth = 1f; k.SwingTrailPrefab = new GameObject("SwingTrail"); }
        gunPickup.gunPrefab = held;
        return pickup;
    }

    static int bulletIds;

    static GameObject BulletPrefab(string name)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.name = name;
        go.layer = LayerMask.NameToLayer("Bullets");
        go.transform.localScale = Vector3.one * 0.1f;
        var bullet = go.AddComponent<Bullet>();
        bullet.BulletCollider = go.GetComponent<Collider>();
        bullet.BulletRigidbody = go.AddComponent<Rigidbody>();
        bullet.BulletRigidbody.useGravity = false;
        bullet.MeshRenderer = go.GetComponent<MeshRenderer>();
        bullet.AudioSource = go.AddComponent<AudioSource>();
        bullet.sliceParticlesPrefab = new GameObject("SliceParticles");
        var poolable = go.AddComponent<PoolableObject>();
        poolable.ID = 1000 + bulletIds++;
        poolable.PoolableComponents.Add(bullet);
        poolable.LanridorThisArray = new LanridorThis[0];
        return go;
    }
}
