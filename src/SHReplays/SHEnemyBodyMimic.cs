/*
 * Groups an enemy's body parts into one mimic: Init builds one skinned mesh mimic per body part,
 * and IsEqual returns true, so any enemy body source matches an existing mimic.
 */
namespace SHReplays
{

public class SHEnemyBodyMimic : SHMimic
{

public SHSkinnedMeshMimic[] BodyPartMimics;

public override SHMimicObject CreateMimicObject()
{
    return new SHEnemyBodyMimicObject();
}

public override bool IsEqual(LanridorThis lanridorThis)
{
    return true;
}

public override void Init(int id, LanridorThis lanridorThis)
{
    base.Init(id, lanridorThis);

    BodyPartMimics = new SHSkinnedMeshMimic[lanridorThis.CountBodyParts()];
    for (int i = 0; i < BodyPartMimics.Length; i++)
    {
        BodyPartMimics[i] = new SHSkinnedMeshMimic();
        BodyPartMimics[i].Init(i * 1000000000, lanridorThis.GetBodyLanridor(i));
    }
}

}

}
