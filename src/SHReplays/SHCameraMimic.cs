/*
 * Describes a recorded camera for replay: it keeps a reference to the source Camera, matches
 * sources only by that same reference, and spawns camera mimic objects.
 */
using UnityEngine;

namespace SHReplays
{

public class SHCameraMimic : SHMimic
{

public Camera Camera { get; private set; }

public override SHMimicObject CreateMimicObject()
{
	return new SHCameraMimicObject();
}

public override bool IsEqual(LanridorThis lanridorThis)
{
    return Camera == lanridorThis.Camera;
}

public override void Init(int id, LanridorThis lanridorThis)
{
    base.Init(id, lanridorThis);
    Camera = lanridorThis.Camera;
}

}

}
