/*
 * Abstract base for a reusable recording template, shared by every source that IsEqual accepts.
 * During recording, AcquireMimicInternal hands out pooled mimic objects kept in a linked list;
 * PrepareMimics then moves them into an array and builds their GameObjects, after which
 * UpdateMimics, HideWeaponMimics, ShowWeaponMimics and DestroyMimics work on that array.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace SHReplays
{
public abstract class SHMimic
{

public int ID { get; private set; }
public SHMimicObject[] MimicObjectsArray;
public LinkedList<SHMimicObject> MimicObjects = new LinkedList<SHMimicObject>();

protected int lastMimicObjectId;

public SHMimic()
{
    ID = -1;
}

public virtual void Init(int id, LanridorThis lanridorThis)
{
    ID = id;
}

public abstract bool IsEqual(LanridorThis lanridorThis);

public virtual SHMimicObject AcquireMimic(LanridorThis lanridorThis)
{
    return AcquireMimicInternal(lanridorThis);
}

/// <summary>
/// Reuses the first pooled object that is not acquired; only when all are in use is a new one
/// created with the next lastMimicObjectId, e.g. IDs 0, 1, 2 for three overlapping sources.
/// </summary>
public SHMimicObject AcquireMimicInternal(LanridorThis lanridorThis)
{
    SHMimicObject mimicObject = null;
    foreach (SHMimicObject current in MimicObjects)
    {
        if (!current.IsAcquired)
        {
            mimicObject = current;
            break;
        }
    }

    if (mimicObject == null)
    {
        mimicObject = CreateMimicObject();
        mimicObject.Init(ID, lastMimicObjectId++, lanridorThis);
        MimicObjects.AddLast(mimicObject);
    }

    mimicObject.Acquire(lanridorThis);
    return mimicObject;
}

/// <summary>
/// Reaches only objects still in MimicObjects, that is before PrepareMimics empties the list.
/// </summary>
public virtual void IgnoreRecordingLastFrame()
{
    foreach (SHMimicObject mimicObject in MimicObjects)
    {
        mimicObject.IgnoreRecordingLastFrame = true;
    }
}

public virtual void PrepareMimics()
{
    MimicObjectsArray = MimicObjects.ToArray();
    MimicObjects.Clear();

    for (int i = 0; i < MimicObjectsArray.Length; i++)
    {
        MimicObjectsArray[i].PrepareMimicObject(this);
    }
}

/// <summary>
/// Needs PrepareMimics first, since MimicObjectsArray stays null until then.
/// </summary>
public virtual void UpdateMimics(float time)
{
    for (int i = 0; i < MimicObjectsArray.Length; i++)
    {
        MimicObjectsArray[i].UpdateMimicObject(time);
    }
}

public virtual void DestroyMimics()
{
    if (MimicObjectsArray != null)
    {
        for (int i = 0; i < MimicObjectsArray.Length; i++)
        {
            // Objects that were never prepared have no GameObject and are skipped.
            if (MimicObjectsArray[i].MimicObject != null)
            {
                MimicObjectsArray[i].OnDestroy();
            }
        }
        MimicObjectsArray = null;
    }
}

public abstract SHMimicObject CreateMimicObject();

/// <summary>
/// Only weapon objects whose hidden state differs are toggled, so repeated calls do nothing.
/// </summary>
public void HideWeaponMimics()
{
    if (MimicObjectsArray != null)
    {
        for (int i = 0; i < MimicObjectsArray.Length; i++)
        {
            var mimicObject = MimicObjectsArray[i];
            if (mimicObject.IsWeapon && !mimicObject.IsHidden)
            {
                mimicObject.Hide();
            }
        }
    }
}

public void ShowWeaponMimics()
{
    if (MimicObjectsArray != null)
    {
        for (int i = 0; i < MimicObjectsArray.Length; i++)
        {
            var mimicObject = MimicObjectsArray[i];
            if (mimicObject.IsWeapon && mimicObject.IsHidden)
            {
                mimicObject.Show();
            }
        }
    }
}

}

}
