/*
 * Spawns particle effects for the scene. Awake publishes the instance as CURRENT. Static
 * InstantiateParticles reuses a pooled copy of a prefab or instantiates one, then resets the
 * copy's child lights, particle systems and growth components and activates it. Spawning returns
 * null while lightsCount exceeds MainDebug.maxParticleLights. InstantiateBulletFragments spawns
 * one copy of each fragment prefab at a transform.
 */
using Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StaticParticles : MonoBehaviour
{
	public struct OptimisablePair
	{
		public float distance;

		public Light one;

		public Light two;

		public OptimisablePair(float d, Light l1, Light l2)
		{
			one = l1;
			two = l2;
			distance = d;
		}
	}

	public AnimHDRPhaseDefault AnimHDRPhaseDefault = new AnimHDRPhaseDefault();

	public GameObject BlackCrystalShatterParticles;

	public List<GameObject> BulletFragmentPrefabs = new List<GameObject>();

	public GameObject SpawnEffectPrefab;

	public Material GlitchDisappearMaterial;

	public GameObject GlassShatterParticles;

	public static StaticParticles CURRENT;

	public static List<Light> ParticleLights = new List<Light>();

	public static float maxLightPairingDistance = 0.5f;

	public static List<OptimisablePair> LightPairs = new List<OptimisablePair>();

	public GameObject ParticleDisappearSound;

	public static int particlesCount = 0;

	public static int lightsCount = 0;

	private float initLightRange = 0f;

	private static GameObject ReplacementLightPrefab;

	public List<GameObject> InstantiateBulletFragments(Transform transform)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < BulletFragmentPrefabs.Count; i++)
		{
			GameObject original = BulletFragmentPrefabs[i];
			list.Add(UnityEngine.Object.Instantiate(original, transform.position, transform.rotation));
		}
		return list;
	}

	private void Awake()
	{
		CURRENT = this;
	}

	private void Start()
	{
		// ParticleLights and ReplacementLightPrefab are static and outlive scene loads. The list
		// is cleared and the prefab reloaded from Resources here.
		ParticleLights.Clear();
		ReplacementLightPrefab = (Resources.Load("Particle Emitters/ReplacementLight") as GameObject);
	}

	public static GameObject InstantiateParticles(GameObject ParticlesPrefab, Vector3 Position, Quaternion Rotation, Transform Parent = null)
	{
		GameObject gameObject = InstantiateParticlesInternal(ParticlesPrefab, Position, Rotation, Parent);
		// The internal call returns null when over the light limit. This check passes that null to
		// the caller instead of throwing, and starts recording on a PoolableObject if one is
		// present.
		PoolableObject component = (gameObject != null) ? gameObject.GetComponent<PoolableObject>() : null;
		if ((bool)component)
		{
			component.StartRecording();
		}
		return gameObject;
	}

	public static GameObject InstantiateParticlesInternal(GameObject ParticlesPrefab, Vector3 Position, Quaternion Rotation, Transform Parent = null)
	{
		if (lightsCount > MainDebug.maxParticleLights)
		{
			return null;
		}
		// The pool is tried first, and a fresh instance is created when GetObject returns null.
		GameObject gameObject = PoolerScript.Instance.GetObject(ParticlesPrefab);
		if (gameObject == null)
		{
			gameObject = UnityEngine.Object.Instantiate(ParticlesPrefab);
		}
		gameObject.transform.position = Position;
		gameObject.transform.rotation = Rotation;
		// Only direct children are visited. Each particle system is rewound, cleared and replayed,
		// so a reused object does not resume its earlier emission.
		foreach (Transform item in gameObject.transform)
		{
			if ((bool)item.GetComponent<Light>())
			{
				item.gameObject.SetActive(value: true);
			}
			if (item.GetComponent<ParticleSystem>() != null)
			{
				ParticleSystem component = item.GetComponent<ParticleSystem>();
				component.GetComponent<Renderer>().enabled = true;
				component.time = 0f;
				component.Clear(withChildren: true);
				component.Play(withChildren: true);
			}
			GrowToTargetScale growToTargetScale = item.GetComponent<GrowToTargetScale>();
			if (growToTargetScale != null)
			{
				growToTargetScale.Restart();
			}
		}
		// The object is activated last, after its position and children are reset.
		gameObject.SetActive(value: true);
		return gameObject;
	}

	public static void OptimizeLights()
	{
	}

	private void Update()
	{
	}
}
