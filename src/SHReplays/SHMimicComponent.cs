/*
 * MonoBehaviour on each mimic GameObject holding the components that keyframes write to; each
 * mimic object subclass fills only the fields it needs, and the rest stay null.
 */
using UnityEngine;

namespace SHReplays
{

public class SHMimicComponent : MonoBehaviour
{

public Transform Transform;
public MeshFilter MeshFilter;
public Renderer Renderer;
public Camera Camera;
public Light Light;
public SkinnedMeshRenderer SkinnedMeshRenderer;
public RendererWrapper RendererWrapper;

public ParticleSystem ParticleSystem;
public ParticleSystemSimulationSpace SimulationSpace;
public ParticleSystem.Particle[] Particles;
public ParticleSystem.Particle[] PrevParticles;

public int CurrentMaterialIndex = -1;
public int CurrentMaterialPropertyID = -1;

}

}
