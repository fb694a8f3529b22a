/*
 * Records one object into the SHReplays system. Depending on mode, Initialize caches what to
 * capture: mesh and material through a RendererWrapper, a skinned renderer, a followed camera, a
 * light, a particle system, or an EnemyMaster's body-part recorders. GetMimic picks the matching
 * mimic type, whose object then receives frames. Recording starts on OnEnable, when the wrapper
 * reports its renderer enabled, or by a direct StartRecording call, and a pending flag lets Start
 * and Update retry once the manager records. FixedUpdate paces LateUpdate's recording and
 * OnDisable releases the mimic object.
 */
using SHReplays;
using System.Collections.Generic;
using UnityEngine;

public class LanridorThis : MonoBehaviour {

	public enum PiotringMode {
		Simple,
		EnemyMaster,
		Cam,
		Particle,
		Light,
		Lightmapped,
		Weapon,
		SkinnedMesh,
		WeaponSkinnedMesh,
		EnemySlave
	}

	/// <summary>
	/// When false, FixedUpdate never sets recordKey, so frames come only from direct Record calls.
	/// </summary>
	public bool AutoRecording = true;

	public enum EStartRecordingMode {
		OnEnable,
		OnRendererEnable,
		Custom
	}

	public List<string> monitorMaterialValues = new List<string>();

	public PiotringMode mode;
	public bool inited;
	[Header ("__ SHReplays __ ")]
	public List<LanridorThis> BodyPiotrs = new List<LanridorThis> ();
	public int id;

	public LanridorThisSlave[] slaves;
	public RendererWrapper[] slaveRenderers;
	public BriraroAiBodyPart[] slavesBodyParts;
	public GameObject particlePrefab;
	public float particleTimer = 0;
	public bool saveWholeMesh = false;

	public string ParticleSystemID = "";

	public List<string> MaterialPropertiesToRecord = new List<string>();

	public Vector3 MovementVector = Vector3.zero;
	[System.NonSerialized]
	public int CurrentMaterialIndex = -1;
	[System.NonSerialized]
	public int CurrentMaterialPropertyID = -1;
	/// <summary>
	/// These indexes start at -1; GetCurrentBone needs CurrentBoneIndex set to a valid bone first.
	/// </summary>
	[System.NonSerialized]
	public int CurrentBoneIndex = -1;

	public bool Initialized = false;
	[System.NonSerialized]
	public Transform Transform;
	[System.NonSerialized]
	public SkinnedMeshRenderer SkinnedMeshRenderer;
	[System.NonSerialized]
	public RendererWrapper RendererWrapper;
	[System.NonSerialized]
	public Mesh Mesh;
	[System.NonSerialized]
	public Material Material;
	[System.NonSerialized]
	public Camera Camera;
	[System.NonSerialized]
	public Light Light;
	[System.NonSerialized]
	public ParticleSystem ParticleSystem;

	[System.NonSerialized]
	public bool CameraRelative = false;
	[System.NonSerialized]
	public bool Lightmapped = false;
	public EStartRecordingMode StartRecordingMode;
	/// <summary>
	/// Set by StartRecording and cleared by DelayedRecordingStart after a call made while the
	/// manager records.
	/// </summary>
	private bool startRecording = false;

	[System.NonSerialized]
	public SHMimic Mimic;
	[System.NonSerialized]
	public SHMimicObject MimicObject;
	[System.NonSerialized]
	public float SimulationStartTime;

	protected Transform[] BonesCache;

	/// <summary>
	/// Set by FixedUpdate and consumed by LateUpdate, so several fixed steps in one frame still
	/// give one recorded frame.
	/// </summary>
	private bool recordKey;

    private void LateUpdate()
    {
        if (SHReplaysManager.Instance.IsRecording)
        {
            if (recordKey)
            {
                Record();
                recordKey = false;
            }
        }
    }

    public void Record()
    {
        // EnemySlave recorders never record themselves, and nothing is recorded before a mimic
        // object is acquired.
        if (MimicObject != null && mode != PiotringMode.EnemySlave)
        {
            MimicObject.RecordFrame(this);
        }
    }

    public void Start()
    {
        DelayedRecordingStart();
    }

    public void Update()
    {
        DelayedRecordingStart();
    }

    /// <summary>
    /// If StartRecording already ran while recording, it is called again here; Initialize and
    /// AcquireMimic redo only what isn't cached, so the repeat just clears the flag.
    /// </summary>
    public void DelayedRecordingStart()
    {
        if(SHReplaysManager.Instance.IsRecording)
        {
            if(startRecording)
            {
                StartRecording();
                startRecording = false;
            }            
        }        
    }

    public void OnEnable()
    {
        if(StartRecordingMode == EStartRecordingMode.OnEnable)
        {
            StartRecording();
        }
        else if(StartRecordingMode == EStartRecordingMode.OnRendererEnable)
        {
            StartRecordingOnRendererEnable();
        }
    }

    public void StartRecordingOnRendererEnable()
    {
        StartRecordingMode = EStartRecordingMode.OnRendererEnable;
        RendererWrapper renderer = GetComponent<RendererWrapper>();
        if(renderer != null)
        {
            // Assignment replaces any earlier OnEnableRenderer callback on that wrapper.
            renderer.OnEnableRenderer = OnRendererEnable;
        }
    }

    public void OnRendererEnable()
    {
        // Does nothing if StartRecordingMode was changed after the callback was registered.
        if (StartRecordingMode == EStartRecordingMode.OnRendererEnable)
        {
            StartRecording();
        }
    }

    public void StartRecording()
    {
        // The flag is set even when not recording, so DelayedRecordingStart can finish the start
        // later.
        startRecording = true;

        if (SHReplaysManager.Instance.IsRecording)
        {
            Initialize();
            AcquireMimic();
        }
    }

    public void OnDisable()
    {
        // Only the mimic object is released; Mimic stays cached so a later enable reuses it.
        ReleaseMimic();
    }

    public void Clear()
    {
        // Drops cached references and both lists so the next Initialize rebuilds them; it neither
        // releases the mimic object nor resets BonesCache.
        RendererWrapper = null;
        Initialized = false;

        Transform = null;

        SkinnedMeshRenderer = null;

        Mesh = null;
        Material = null;
        
        Camera = null;

        Light = null;

        ParticleSystem = null;

        CameraRelative = false;

        MaterialPropertiesToRecord.Clear();

        BodyPiotrs.Clear();

        Mimic = null;
        MimicObject = null;
    }

	public void Initialize()
	{
		// Initialized is set even when components were missing, so caching runs once until Clear
		// resets it, while property collection below runs on every call.
		if(!Initialized)
		{
			Transform = this.transform;

			switch (mode)
			{
				case PiotringMode.Simple:
                case PiotringMode.Lightmapped:
                case PiotringMode.Weapon:
					{
						MeshFilter meshFilter = GetComponent<MeshFilter> ();
						Renderer renderer = GetComponent<Renderer> ();
						// A MeshFilter and a Renderer are both required; otherwise only the
						// transform is cached.
						if (meshFilter != null && renderer != null) {
							RendererWrapper = GetComponent<RendererWrapper> ();
							// A missing or destroyed wrapper is replaced by a new one; the
							// renderer is assigned only if the wrapper has none, and Init runs
							// only in play mode.
							if (RendererWrapper == null || (RendererWrapper != null && RendererWrapper.IsDestroyed)) {
								RendererWrapper = gameObject.AddComponent<RendererWrapper> ();
							}
							if (RendererWrapper.Renderer == null) {
								RendererWrapper.Renderer = renderer;
								if (Application.isPlaying) {
									RendererWrapper.Init ();
								}
							}
							Mesh = meshFilter.sharedMesh;
							Material = renderer.sharedMaterial;

							if (mode == PiotringMode.Weapon)
							{
								CameraRelative = true;
							}

                            if (mode == PiotringMode.Lightmapped)
                            {
                                Lightmapped = true;
                            }

							// Properties are added automatically only in play mode, for Simple
							// recorders with none configured whose material definition ID is 1.
							if (Application.isPlaying && mode == PiotringMode.Simple && MaterialPropertiesToRecord.Count == 0)
							{
								if (RendererWrapper.material.MaterialDefinition.ID == 1)
								{
									MaterialPropertiesToRecord.Add("_HDRPhase");
								}
							}
						}
					}
					break;
				case PiotringMode.Cam:
					{
						DampedCameraFollower dampedCameraFollower = GetComponent<DampedCameraFollower>();
						if(dampedCameraFollower != null)
						{
							Camera = dampedCameraFollower.CameraToFollow;
						}
					}
					break;
				case PiotringMode.SkinnedMesh:
				case PiotringMode.WeaponSkinnedMesh:
				case PiotringMode.EnemySlave:
					{
						SkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
						if(SkinnedMeshRenderer != null)
						{
							RendererWrapper = GetComponent<RendererWrapper>();
							// Unlike the mesh branch, an existing wrapper keeps whatever renderer
							// it already has.
							if(RendererWrapper == null || (RendererWrapper != null && RendererWrapper.IsDestroyed))
							{
								RendererWrapper = gameObject.AddComponent<RendererWrapper>();
								RendererWrapper.Renderer = SkinnedMeshRenderer;
								if(Application.isPlaying)
								{
									RendererWrapper.Init();
								}
							}

							if (mode == PiotringMode.WeaponSkinnedMesh)
							{
								CameraRelative = true;
							}
						}

						break;
					}
				case PiotringMode.EnemyMaster:
					{
                        // Each body part runs its own Initialize, so its own mode decides what it
                        // caches.
                        for(int i = 0 ; i < BodyPiotrs.Count ; i++)
                        {
                            BodyPiotrs[i].Initialize();
                        }
						break;
					}
				case PiotringMode.Light:
					{
						Light = GetComponent<Light>();
						break;
					}
				case PiotringMode.Particle:
					{
						ParticleSystem = GetComponent<ParticleSystem>();
						break;
					}
			}
			Initialized = true;
		}

		if (Application.isPlaying)
		{
			CollectRecordableProperties();
		}
	}

	public void CollectRecordableProperties()
	{
		if (Application.isPlaying)
		{
			// Names go to the wrapper and the list is emptied, so each is registered once; a
			// non-empty list needs RendererWrapper already set.
			for (int i = 0; i < MaterialPropertiesToRecord.Count; i++)
			{
				RendererWrapper.AddRecordableProperty(MaterialPropertiesToRecord[i]);
			}
			MaterialPropertiesToRecord.Clear();
		}
	}

	public Transform GetCurrentBone()
	{
		// Bones are copied once; later changes to the renderer's bone array are not seen.
		if(BonesCache == null)
		{
			BonesCache = new Transform[SkinnedMeshRenderer.bones.Length];
			for(int i = 0 ; i < SkinnedMeshRenderer.bones.Length; i++)
			{
				BonesCache[i] = SkinnedMeshRenderer.bones[i];
			}
		}
		return BonesCache[CurrentBoneIndex];
	}

	public int CountBodyParts()
	{
		return BodyPiotrs.Count;
	}

	public LanridorThis GetBodyLanridor(int index)
	{
		return BodyPiotrs[index];
	}

    int counter = 0;

    private void FixedUpdate()
    {
        if (AutoRecording)
        {
            // counter starts at 0, so the first fixed step flags a record; after a reset to N the
            // next flag comes N fixed steps later: weapons every step, lights every 6th, the rest
            // every 3rd.
            if (--counter <= 0)
            {
                recordKey = true;

                if(mode==PiotringMode.Weapon || mode== PiotringMode.WeaponSkinnedMesh)
                {
                    counter = 0;
                }
                else if (mode == PiotringMode.Light)
                {
                    counter = 6;
                }
                else
                {
                    counter = 3;
                }
            }
        }
    }

    #region SHReplays Integration

    // SHReplays Integration

    public void AcquireMimic()
    {
        if (SHReplaysManager.Instance.IsRecording)
        {
            // The mimic is looked up once and kept across release and reacquire.
            if (Mimic == null)
            {
                Mimic = GetMimic();
            }

            if (Mimic != null && MimicObject == null)
            {
                MimicObject = Mimic.AcquireMimic(this);
                // Weapon modes mark their mimic object through CameraRelative, which Initialize
                // sets.
                MimicObject.IsWeapon = CameraRelative;
            }
        }
    }

    public void ReleaseMimic()
    {
        if (Mimic != null && MimicObject != null)
        {
            MimicObject.Release(this);
            MimicObject = null;
        }
    }

    SHMimic GetMimic()
    {
        SHMimic mimic = null;

        Transform = transform;

        // EnemySlave has no case and yields null, so AcquireMimic acquires nothing for it.
        switch (mode)
        {
            case PiotringMode.Simple:
            case PiotringMode.Lightmapped:
            case PiotringMode.Weapon:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHMeshMimic>(this);
                break;
            case PiotringMode.Cam:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHCameraMimic>(this);
                break;
            case PiotringMode.SkinnedMesh:
            case PiotringMode.WeaponSkinnedMesh:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHSkinnedMeshMimic>(this);
                break;
            case PiotringMode.EnemyMaster:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHEnemyBodyMimic>(this);
                break;
            case PiotringMode.Light:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHLightMimic>(this);
                break;
            case PiotringMode.Particle:
                mimic = SHReplaysManager.Instance.MimicsManager.GetMimic<SHParticleSystemMimic>(this);
                break;
        }

        return mimic;
    }

    #endregion
}
