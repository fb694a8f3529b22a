/*
 * Manages a breakable object made of shard children with their own rigidbodies. It can be hidden
 * and restyled as a melee weapon, shown as a melee weapon with an optional combined mesh, readied
 * for a throw, readied to shatter, or exploded into debris. Awake requires a LanridorThis on the
 * same object; PrepareToThrow and UseChunkAsMeleeWeapon call its StartRecording.
 */
using System.Collections.Generic;
using UnityEngine;

  public class ShardsChunk : MonoBehaviour
{
	[System.Serializable]
	public class Shard
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Collider collider;
		public MeshRenderer renderer;
	}
  public List<Shard> Shards = new List<Shard>();
  /// <summary>
  /// Hides Component.collider; it is set in the inspector and toggled by SetAsMeleeWeapon and
  /// PrepareToThrow.
  /// </summary>
  public new Collider collider;

  public Mesh CombinedMesh;

  [Header("Attack")]
  public AttackMode attackMode;
  public enum AttackMode { Hit, Explode, Throw }
  public DamageMode damageMode;
  public enum DamageMode { Stun, Kill, Shatter, Cut }

	[Header("Throw")]
	public DamageMode thorwDamageMode;

	[Header("Explosion")]
	public float ShardLinearVelocity = 5;
	public float ShardAngularVelocity = 10;


	[Header("Attack Animation")]
	public Vector3 ContainerDefaultRotationEuler;
	public Vector3 ContainerDefaultPosition;
	public Vector3 ContainerAttackRotationEuler;
	public Vector3 ContainerAttackPosition;

  public LanridorThis Recorder { get; protected set; }

  public void Awake()
  {
	  // Needs a LanridorThis on the same object. Recording is started by hand from the throw and
	  // melee paths.
	  Recorder = this.GetComponent<LanridorThis>();
	  Recorder.StartRecordingMode = LanridorThis.EStartRecordingMode.Custom;
  }

  /// <summary>
  /// Deactivates the object and its collider, then applies the material to sharedMaterial and sets
  /// shadow casting.
  /// </summary>
  public void SetAsMeleeWeapon(Material newMaterial, bool castShadows = false)
  {
    gameObject.SetActive(false);
		collider.enabled = false;

    var renderer = gameObject.GetComponent<MeshRenderer>();
    renderer.sharedMaterial = newMaterial;
    renderer.castShadows = castShadows;
  }

  /// <summary>
  /// Moves the chunk to the Debris folder and hides its own mesh, then launches each shard. Shards
  /// are reparented to Debris before the chunk is destroyed, so they outlive it.
  /// </summary>
  public void Explode(Vector3 origin, Material newMaterial)
  {
    gameObject.SetActive(true);
		gameObject.transform.parent = Folders.Debris;
	gameObject.GetComponent<MeshRenderer>().enabled = false;

    for(var i = 0; i < Shards.Count; i++)
    {
      var shard = Shards[i];
				gameObject.transform.position = origin;
      shard.gameObject.SetActive(true);
      shard.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
      // Aims back toward the camera, jittered by up to 0.25 and raised by 0.5. Example: camera
      // facing +z gives about (0, 0.5, -1), normalized and scaled by ShardLinearVelocity (5 by
      // default).
      Vector3 direction = -Camera.main.transform.forward.normalized + UnityEngine.Random.insideUnitSphere * 0.25f + Vector3.up * 0.5f;
      shard.rigidbody.velocity = direction.normalized * ShardLinearVelocity;
      shard.rigidbody.angularVelocity = UnityEngine.Random.insideUnitSphere * ShardAngularVelocity;
      // The added AnimHDRPhase destroys the shard when its animation ends.
      var animHDRPhase = AnimHDRPhase.AddAnimHDRPhaseComponent(shard.gameObject, 0f, 2f, 0.125f);
      animHDRPhase.DestroyOnAnimEnd = true;
		shard.gameObject.transform.parent = Folders.Debris;
	}

	  Destroy(gameObject, 0f);
  }

  /// <summary>
  /// Hides the chunk mesh and activates shards with interpolation, but gives them no velocity and
  /// leaves them parented to the chunk.
  /// </summary>
  public void PrepareToShatter()
  {
    GetComponent<MeshRenderer>().enabled = false; // chunk container becomes invisible

    for(var i = 0; i < Shards.Count; i++)
    {
      var shard = Shards[i];
      shard.gameObject.SetActive(true); // shards become active
      shard.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
    }
  }

  public void PrepareToThrow()
  {
	collider.enabled = true;
	GetComponent<MeshRenderer>().enabled = true;
		Recorder.StartRecording();
  }

  /// <summary>
  /// Swaps in CombinedMesh only when one is assigned, then sets the recorder to weapon mode before
  /// it starts recording.
  /// </summary>
  public void UseChunkAsMeleeWeapon()
  {
    gameObject.SetActive(true);
	  if (CombinedMesh != null)
	  {
		  GetComponent<MeshFilter>().mesh = CombinedMesh;
	  }
	  Recorder.mode = LanridorThis.PiotringMode.Weapon;
		Recorder.StartRecording();
  }
}
