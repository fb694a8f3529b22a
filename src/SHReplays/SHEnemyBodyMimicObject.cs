/*
 * Records and replays an enemy body as a set of skinned mesh mimic objects, one per body part. The
 * body itself has no timelines; Acquire, Release, RecordFrame, UpdateMimicObject,
 * PrepareMimicObjectInternal and OnDestroy forward to the part at each index, pairing part i with
 * the parent's BodyPartMimics[i] and with the source's GetBodyLanridor(i).
 */
using UnityEngine;

namespace SHReplays {
public class SHEnemyBodyMimicObject : SHMimicObject
{

public SHSkinnedMeshMimicObject[] BodyParts;

protected override void InitTimelines(LanridorThis lanridorThis)
{
}

/// <summary>
/// Propagates the flag to every created part so their Release also skips the last frame; before the
/// first Acquire there are no parts to update.
/// </summary>
public override bool IgnoreRecordingLastFrame {
    get {
        return base.IgnoreRecordingLastFrame;
    }
    set {
        base.IgnoreRecordingLastFrame = value;
        if (BodyParts != null)
        {
            for (int i = 0; i < BodyParts.Length;i++)
            {
                BodyParts[i].IgnoreRecordingLastFrame = value;
            }
        }
    }
}

public override void Acquire(LanridorThis lanridorThis)
{
    base.Acquire(lanridorThis);

    // Parts are created on the first Acquire only, and a reused pool entry keeps them. Part IDs
    // step by 10000 from this object's ID, e.g. MimicObjectID 3 gives parts 10003, 20003 and so
    // on.
    if (BodyParts == null)
    {
        BodyParts = new SHSkinnedMeshMimicObject[lanridorThis.CountBodyParts()];
        for (int i = 0; i < BodyParts.Length; i++)
        {
            var bodyPartLanridor = lanridorThis.GetBodyLanridor(i);
            bodyPartLanridor.CollectRecordableProperties();
            BodyParts[i] = new SHSkinnedMeshMimicObject();
            BodyParts[i].Init(MimicID, MimicObjectID + (i + 1) * 10000, bodyPartLanridor);
        }
    }
    
    // On every Acquire each part's source is rebound to its part mimic and mimic object, and
    // disabling the part's renderer releases it through ReleaseMimic.
    var mimic = lanridorThis.Mimic as SHEnemyBodyMimic;
    for (int i = 0; i < BodyParts.Length; i++)
    {
        var bodyPartLanridor = lanridorThis.GetBodyLanridor(i);
        bodyPartLanridor.Mimic = mimic.BodyPartMimics[i];
        bodyPartLanridor.CollectRecordableProperties();
        BodyParts[i].Acquire(bodyPartLanridor);
        bodyPartLanridor.MimicObject = BodyParts[i];
        bodyPartLanridor.RendererWrapper.OnDisableRenderer = bodyPartLanridor.ReleaseMimic;
    }
}

public override void Release(LanridorThis lanridorThis)
{
    base.Release(lanridorThis);

    for (int i = 0; i < BodyParts.Length; i++)
    {
        LanridorThis bodyPart = lanridorThis.GetBodyLanridor(i);
        // Parts whose source is gone or already released are skipped, so a part released early by
        // its renderer is not released twice.
        if (bodyPart != null && BodyParts[i].IsAcquired)
        {
            BodyParts[i].Release(bodyPart);
        }
    }
}

public override void RecordFrame(LanridorThis lanridorThis)
{
    base.RecordFrame(lanridorThis);

    for (int i = 0; i < BodyParts.Length; i++)
    {
        LanridorThis bodyPart = lanridorThis.GetBodyLanridor(i);
        if (bodyPart != null && BodyParts[i].IsAcquired)
        {
            BodyParts[i].RecordFrame(bodyPart);
        }
    }
}

public override void  UpdateMimicObject(float time)
{
    base.UpdateMimicObject(time);

    for (int i = 0; i < BodyParts.Length;i++)
    {
        BodyParts[i].UpdateMimicObject(time);
    }
}

protected override void PrepareMimicObjectInternal(SHMimic parent)
{
    SHEnemyBodyMimic enemyMimic = parent as SHEnemyBodyMimic;

    for (int i = 0; i < BodyParts.Length; i++)
    {
        BodyParts[i].PrepareMimicObject(enemyMimic.BodyPartMimics[i]);
    }
}

public override void OnDestroy()
{
    for (int i = 0; i < BodyParts.Length; i++)
    {
        BodyParts[i].OnDestroy();
    }

    base.OnDestroy();
}

}

}
