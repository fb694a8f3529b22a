/*
 * Describes a particle system for replay, matched by ParticleSystemID. Init clones the source's
 * GameObject once per mimic, parks the clone inactive under Folders.Particles with playOnAwake
 * off, and stores the source's local position, rotation and simulation space.
 */
using UnityEngine;

namespace SHReplays
{

public class SHParticleSystemMimic : SHMimic
{

public GameObject ParticleSystemObject { get; private set; }

public string ParticleSystemID { get; private set; }
public Vector3 LocalPosition { get; private set; }
public Quaternion LocalRotation { get; private set; }
public ParticleSystemSimulationSpace SimulationSpace { get; private set; }

public override SHMimicObject CreateMimicObject()
{
	return new SHParticleSystemMimicObject();
}

public override bool IsEqual(LanridorThis lanridorThis)
{
    return lanridorThis.ParticleSystemID == ParticleSystemID;
}

public override void Init(int id, LanridorThis lanridorThis)
{
    base.Init(id, lanridorThis);

    ParticleSystemID = lanridorThis.ParticleSystemID;
    LocalPosition = lanridorThis.ParticleSystem.gameObject.transform.localPosition;
    LocalRotation = lanridorThis.ParticleSystem.gameObject.transform.localRotation;
    ParticleSystemObject = Object.Instantiate(lanridorThis.ParticleSystem.gameObject);
    // The clone is named from the ID, e.g. "Sparks" becomes "Sparks(SHREPLAYS)".
    ParticleSystemObject.name = ParticleSystemID + "(SHREPLAYS)";
    ParticleSystemObject.transform.SetParent(Folders.Particles);
    ParticleSystemObject.transform.ResetLocalTransform();
    ParticleSystem particleSystem = ParticleSystemObject.GetComponent<ParticleSystem>();
    // Turned off so the clone does not start playing by itself when activated.
    particleSystem.playOnAwake = false;
    SimulationSpace = particleSystem.simulationSpace;
    ParticleSystemObject.SetActive(false);
}

}

}
