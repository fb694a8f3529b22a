/*
 * Handles a breakable glass pane and its pre-fractured shards, which sit under
 * brokenGlassInstance. Awake prepares every shard's physics and looks, then keeps the shard root
 * inactive. Break hides the pane and, when shattering is enabled, shows the shards in the pane's
 * pose with sound and particles. The InitRadialScattering, InitPlanarScattering and ImmediateBreak
 * methods pass the impulse work to the BreakGlassAfter component on the shard root and stun nearby
 * AI bodies. A collision stored in collisionToHandleOnFixedUpdate is handled on the next physics
 * step, and it breaks the other object, not this one. isAlreadyBroken keeps the effects of Break
 * from running twice.
 */
using UnityEngine;
using UnityEngine.AI;

public class BreakGlass : MonoBehaviour
{
  /// <summary>
  /// The root whose children are the shard pieces; it stays inactive until Break turns it on.
  /// </summary>
  public GameObject brokenGlassInstance;

  [ SerializeField ]
  private float shardLifetime;

  [ SerializeField ]
  private float shardMass = 0.001f;

  [ SerializeField ]
  private float shardDrag;

  [ SerializeField ]
  private float shardAngularDrag = 2f;

  [ SerializeField ]
  private Material shardMaterial;

  public bool UnParentOnAwake = true;
  /// <summary>
  /// Holds the axis index (0 = x, 1 = y, 2 = z) from the most recent GetSmallestDimension call,
  /// which is the last shard set up, not this pane.
  /// </summary>
  private int smallestDimension;
  public AudioClip breakingSound;
  private GameObject particlesPrefab;
  private bool isAlreadyBroken;
  public bool shatterEdges;
  public bool windSoundOnBreak;
  public AudioSource windSound;
  /// <summary>
  /// Set from outside; FixedUpdate handles it once and then clears it to null.
  /// </summary>
  public Collision collisionToHandleOnFixedUpdate;

  public GlassShatterEventReceiver[] shatterEventReceiverList;

  public Material InteriorMaterial;

  public void Awake()
  {
    if ( brokenGlassInstance != null )
    {
      brokenGlassInstance.SetActive( false );

      // While the shard root is still a child, hiding the pane in Break also hides the shards;
      // when this flag is false, InitRadialScattering moves them to Folders.Debris later.
      if ( UnParentOnAwake )
        brokenGlassInstance.transform.parent = Folders.Debris;
    }

    SetupShatteredInstance();
    gameObject.AddComponent<LanridorThis>();
  }

  private void FixedUpdate()
  {
    if ( collisionToHandleOnFixedUpdate != null )
    {
      HandleCollision( collisionToHandleOnFixedUpdate );
      collisionToHandleOnFixedUpdate = null;
    }
  }

  /// <summary>
  /// Breaks the other object's BreakGlass. The break velocity is the reversed relative velocity,
  /// raised to a length of at least 8. For example, a relative velocity of (0,0,-3) becomes
  /// (0,0,3), which has length 3, so it is scaled to (0,0,8).
  /// </summary>
  private void HandleCollision( Collision col )
  {
    if ( col.collider == null )
      return;
    BreakGlass breakGlass = col.gameObject.GetComponent<BreakGlass>();

    if ( breakGlass != null )
    {
      Vector3 breakVelocity = col.relativeVelocity * -1f;

      if ( breakVelocity.magnitude < 8f )
      {
        breakVelocity = breakVelocity.normalized * 8f;

        // Only a zero relative velocity still has a length below 1 after scaling, because
        // normalizing zero gives zero; in that case the direction of this body's own velocity is
        // used.
        if ( breakVelocity.magnitude < 1f && GetComponent<Rigidbody>() != null )
          breakVelocity = GetComponent<Rigidbody>().velocity.normalized * 8f;
      }

      // If both velocities were zero the length is still 0, so nothing breaks and a log line is
      // written.
      if ( breakVelocity.magnitude > 1f )
      {
        breakGlass.Break();
        // Uses the first contact point as the scatter centre, so the collision needs at least one
        // contact.
        breakGlass.InitRadialScattering( col.contacts[ 0 ].point, breakVelocity );
      }
      else
      {
        Debug.Log( "tried breaking glass with low break velocity: " + breakVelocity + ". aborted" );
      }
    }
  }

  /// <summary>
  /// Turns the shard root on for setup and then off again, so the shards stay hidden until Break.
  /// </summary>
  private void SetupShatteredInstance()
  {
    if ( brokenGlassInstance != null )
    {
      brokenGlassInstance.SetActive( true );
      brokenGlassInstance.transform.localScale = transform.lossyScale;

      // With no shard material set, the shards take the pane's own shared material.
      if ( shardMaterial == null )
        shardMaterial = gameObject.GetComponent<Renderer>().sharedMaterial;

      for ( int index = 0; index < brokenGlassInstance.transform.childCount; ++index )
        SetupShard( brokenGlassInstance.transform.GetChild( index ), index );
      brokenGlassInstance.SetActive( false );
    }
  }

  /// <summary>
  /// Event receivers are told and the pane is hidden on every call; the guards below skip only the
  /// sound, shards and effects when shattering is off or the glass is already broken.
  /// </summary>
  public void Break()
  {
    foreach ( var e in shatterEventReceiverList )
      e.receiveGlassShatterEvent();

    gameObject.SetActive( false );

    if ( MainDebug.isShatteringActive == false )
      return;
    if ( isAlreadyBroken )
      return;
    // Removes the pane's NavMeshObstacle once it breaks.
    if ( GetComponent<NavMeshObstacle>() != false )
      Destroy( GetComponent<NavMeshObstacle>() );
    AudioManager.Instance.PlayClip( AudioManager.AudioClips["Sounds/Source/glass_break"], transform.position, 1f, AudioManager.Instance.mixerSfxEnvironment );

    if ( windSoundOnBreak )
    {
      // This local shadows the gameObject property inside this block only; after the block,
      // gameObject means the pane again.
      GameObject gameObject = GameObject.Find( "ATM: Wind Noise" );

      if ( gameObject != null )
      {
        AudioSource windNoiseSource = gameObject.GetComponent<AudioSource>();

        if ( !windNoiseSource.isPlaying )
          windNoiseSource.Play();
      }
      else if ( windSound != null && !windSound.isPlaying )
        windSound.Play();
    }

    if ( brokenGlassInstance != null )
    {
      brokenGlassInstance.SetActive( true );
      brokenGlassInstance.transform.position = gameObject.transform.position;
      brokenGlassInstance.transform.rotation = gameObject.transform.rotation;

      for ( int index = 0; index < brokenGlassInstance.transform.childCount; ++index )
      {
        Component shard = brokenGlassInstance.transform.GetChild( index );
        Collider collider = shard.GetComponent<Collider>();
        // Reading .material gives each shard renderer its own material copy, so this value changes
        // per shard.
        shard.gameObject.GetComponent<Renderer>().material.SetFloat( "_BlikPower", 1f );
      }

      // Integer division sets the particle count: 25 shards give 2 particle systems and fewer than
      // 10 give none. Shards are picked at random with replacement, so one shard can get two.
      for ( int index = 0; index < brokenGlassInstance.transform.childCount / 10; ++index )
      {
        Transform child = brokenGlassInstance.transform.GetChild( Random.Range( 0, brokenGlassInstance.transform.childCount ) );
        AddParticlesToShard( child );
      }

      GameObject.FindWithTag( "Player" ).GetComponent<PlayerActions>().ShakeGlowReaction( gameObject.transform.position, 100f, 0.0f, 1f );
      brokenGlassInstance.AddComponent<DestroyIfNoChilds>();
    }

    // This is reached only when shattering is on, so the ImmediateBreak guard does not block a
    // later break made while it was off.
    isAlreadyBroken = true;
  }

  /// <summary>
  /// Replaces any shard root with a new child named "Shattered Instance". It carries
  /// BreakGlassAfter and a disabled FracturedObject that fractures this object and saves its mesh
  /// data to an asset named after it. Nothing is created when a BreakGlassAfter already exists
  /// somewhere in the children.
  /// </summary>
  public void CreateShatteredInstance()
  {
    if ( brokenGlassInstance != null )
      DestroyImmediate( brokenGlassInstance );

    if ( gameObject.GetComponentInChildren<BreakGlassAfter>() == null )
    {
      GameObject gameObject = new GameObject();
      gameObject.name = "Shattered Instance";
      gameObject.transform.parent = transform;
      gameObject.transform.localPosition = new Vector3();
      gameObject.transform.localRotation = Quaternion.identity;
      gameObject.transform.localScale = new Vector3( 1f, 1f, 1f );
      brokenGlassInstance = gameObject;
      gameObject.AddComponent<BreakGlassAfter>();
      FracturedObject fracturedObject = gameObject.AddComponent<FracturedObject>();
      fracturedObject.GenerateChunkConnectionInfo = true;
      fracturedObject.ShowChunkColoredRandomly = true;
      fracturedObject.SaveMeshDataToAsset = true;

      // The split-face material is taken from the global glass interior material only when this
      // object has a renderer with a material.
      if ( this.gameObject.GetComponent<Renderer>() != null && this.gameObject.GetComponent<Renderer>().sharedMaterial != null )
        fracturedObject.SplitMaterial = GlobalShaderValueControl.Instance.GlassInsideMaterial;

      fracturedObject.MeshAssetDataFile = "Assets/_PROCEDURAL/" + this.gameObject.name + ".asset";
      fracturedObject.SourceObject = this.gameObject;
      fracturedObject.AlwaysComputeColliders = false;
      fracturedObject.enabled = false;
    }
  }

  /// <summary>
  /// Gives each shard a random impulse of up to ±0.1 per axis and a random torque of up to ±3 per
  /// axis; every child needs a Rigidbody, which SetupShard adds.
  /// </summary>
  public void RandomShatter()
  {
    float forceRange = 0.1f;
    float torqueRange = 3f;
    foreach ( Transform transform in brokenGlassInstance.transform )
    {
      Component shard = transform;
      shard.GetComponent<Rigidbody>().AddForce( new Vector3( Random.Range( -forceRange, forceRange ), Random.Range( -forceRange, forceRange ), Random.Range( -forceRange, forceRange ) ), ForceMode.Impulse );
      shard.GetComponent<Rigidbody>().AddTorque( new Vector3( Random.Range( -torqueRange, torqueRange ), Random.Range( -torqueRange, torqueRange ), Random.Range( -torqueRange, torqueRange ) ), ForceMode.Impulse );
    }
  }

  public void InitRadialScattering( Vector3 point, Vector3 velocity )
  {
    if ( MainDebug.isShatteringActive == false )
      return;

    if ( !UnParentOnAwake && brokenGlassInstance != null )
      brokenGlassInstance.transform.parent = Folders.Debris;

    if ( brokenGlassInstance != null )
    {
      // This needs a BreakGlassAfter on the shard root, as CreateShatteredInstance sets up.
      // shatterEdges is copied after the call, which is still in time, because the call's
      // same-frame Update applies no forces.
      brokenGlassInstance.GetComponent<BreakGlassAfter>().InitRadialScattering( point, velocity );
      brokenGlassInstance.GetComponent<BreakGlassAfter>().shatterEdges = shatterEdges;
    }
    // AI bodies are stunned even when there is no shard root.
    StunInDirection( point, velocity );
  }

  public void InitPlanarScattering( Vector3 point, Vector3 normal, Vector3 direction, Vector3 forward )
  {
    if ( MainDebug.isShatteringActive == false )
      return;

    if ( brokenGlassInstance != null )
    {
      brokenGlassInstance.GetComponent<BreakGlassAfter>().InitPlanarScattering( point, normal, direction, forward );
      brokenGlassInstance.GetComponent<BreakGlassAfter>().shatterEdges = shatterEdges;
    }
    StunInDirection( point, direction );
  }

  public void ImmediateBreak( Vector3 point )
  {
    if ( MainDebug.isShatteringActive == false )
      return;
    if ( isAlreadyBroken )
      return;
    // ExplosionBreak only calls Break, so this runs the usual break effects.
    ExplosionBreak( point, 0.1f );
    if ( brokenGlassInstance != null )
    {
      // With all delays zeroed and no scatter started, the next BreakGlassAfter Update skips the
      // push phase, turns gravity on for every shard and removes itself, so the shards just fall.
      brokenGlassInstance.GetComponent<BreakGlassAfter>().SetImmediate();
      brokenGlassInstance.GetComponent<BreakGlassAfter>().shatterEdges = shatterEdges;
    }
    isAlreadyBroken = true;
  }

  /// <summary>
  /// Places the sphere one radius ahead of the point along dir, so it touches the point and reaches
  /// forward. For example, point (0,0,0), dir (0,0,5) and radius 1 give a centre at (0,0,1). The
  /// list makes sure each body is stunned only once, even when several of its parts overlap.
  /// </summary>
  private void StunInDirection( Vector3 point, Vector3 dir, float radius = 1f )
  {
    Collider[] colliderArray = Physics.OverlapSphere( point + dir.normalized * radius, radius );
    var bodies = new System.Collections.Generic.List<PejAiBody>();

    for ( int index = 0; index < colliderArray.Length; ++index )
    {
      BriraroAiBodyPart comp = colliderArray[ index ].gameObject.GetComponent<BriraroAiBodyPart>();

      if ( comp != null && !bodies.Contains( comp.GetBody() ) )
      {
        comp.GetBody().Stun( dir );
        bodies.Add( comp.GetBody() );
      }
    }
  }

  public void ExplosionBreak( Vector3 explosionPoint, float velocityMultiplier = 1f )
  {
    Break();
  }

  /// <summary>
  /// Sets a shard up to wait: gravity is off until BreakGlassAfter turns it on, the mass is small,
  /// it sits on the Debris layer, it has one solver iteration and it casts no shadows.
  /// </summary>
  private void SetupShard( Transform t, int index )
  {
    Rigidbody rigidbody = t.GetComponent<Rigidbody>();

    if ( rigidbody == null )
      rigidbody = t.gameObject.AddComponent<Rigidbody>();

    t.gameObject.layer = LayerMask.NameToLayer( "Debris" );

    if ( t.gameObject.GetComponent<LanridorThis>() == null )
      t.gameObject.AddComponent<LanridorThis>();

    rigidbody.useGravity = false;
    rigidbody.mass = shardMass;
    rigidbody.drag = shardDrag;
    rigidbody.angularDrag = shardAngularDrag;
    rigidbody.solverIterations = 1;
    rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
    rigidbody.velocity = Vector3.zero;
    rigidbody.angularVelocity = Vector3.zero;
    Renderer shardRenderer = t.gameObject.GetComponent<Renderer>();
    shardRenderer.receiveShadows = false;
    shardRenderer.castShadows = false;
    // A collider that is not a BoxCollider casts to null, so a BoxCollider is added alongside it.
    BoxCollider boxCollider = t.gameObject.GetComponent<Collider>() as BoxCollider;

    if ( boxCollider == null )
      boxCollider = t.gameObject.AddComponent<BoxCollider>();

    if ( boxCollider != null )
    {
      Vector3 localScale = t.localScale;
      // Makes the thinnest axis thicker: the scale grows by 1.2–1.4 and the collider by 4–8. The
      // collider's size is local, so changing the scale does not change which axis is thinnest.
      // For example, size (0.5,0.4,0.01) picks z, and z becomes 0.04–0.08.
      localScale[ GetSmallestDimension( boxCollider ) ] = localScale[ GetSmallestDimension( boxCollider ) ] * Random.Range( 1.2f, 1.4f );
      t.localScale = localScale;
      Vector3 size = boxCollider.size;
      size[ GetSmallestDimension( boxCollider ) ] = size[ GetSmallestDimension( boxCollider ) ] * Random.Range( 4f, 8f );
      boxCollider.size = size;
    }

    if ( shardMaterial )
      shardRenderer.material = shardMaterial;

    // The check keeps repeated setup from adding more than one AnimHDRPhase.
    if ( t.gameObject.GetComponent<AnimHDRPhase>() == null )
    {
      AnimHDRPhase hdrPhaseComponent = AnimHDRPhase.AddAnimHDRPhaseComponent( t.gameObject, 0.0f, 5.5f, 1f );
      hdrPhaseComponent.DestroyOnAnimEnd = true;
    }
  }

  /// <summary>
  /// An axis wins only if it is strictly smaller, so ties go to the later axis: (1,1,1) gives 2 and
  /// (0.1,0.1,1) gives 1. As a side effect it updates smallestDimension.
  /// </summary>
  private int GetSmallestDimension( BoxCollider c )
  {
    if ( c.size.x < c.size.y && c.size.x < c.size.z )
    {
      smallestDimension = 0;
      return 0;
    }

    if ( c.size.y < c.size.z )
    {
      smallestDimension = 1;
      return 1;
    }
    smallestDimension = 2;
    return 2;
  }

  /// <summary>
  /// Maps the cached axis onto this pane's transform, and it returns right when no shard has been
  /// set up yet.
  /// </summary>
  public Vector3 GetSmallestDimensionNormal()
  {
    if ( smallestDimension == 0 )
      return transform.right;

    if ( smallestDimension == 1 )
      return transform.up;
    return transform.forward;
  }

  private void AddParticlesToShard( Transform t )
  {
    // Turns the prefab's down axis toward a random direction, so each particle burst points a
    // different way.
    Quaternion rotation = Quaternion.FromToRotation( Vector3.down, Random.insideUnitSphere );
    particlesPrefab = StaticParticles.CURRENT.GlassShatterParticles;

    if ( particlesPrefab != null )
    {
      GameObject gameObject = Instantiate( particlesPrefab, t.gameObject.transform.position, rotation );

      if ( gameObject != null )
      {
        // The particles are attached to the shard and placed at its box collider centre when there
        // is one, and they are removed after 10 seconds.
        gameObject.transform.parent = t.gameObject.transform;
        BoxCollider boxCollider = t.gameObject.GetComponent<Collider>() as BoxCollider;

        if ( boxCollider != null )
          gameObject.transform.localPosition = boxCollider.center;
        Destroy( gameObject, 10f );
      }
    }
  }
}
