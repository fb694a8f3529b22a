/// <summary>
/// The kind of mimic a recorded object's keyframe belongs to.
/// </summary>
public enum LanridorMimicType
{
	Mesh,
	Camera,
	SkinnedMesh,
	EnemyBody,
	Light,
	Particle
}
