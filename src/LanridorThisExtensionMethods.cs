/*
 * Releases the mimic object of every active LanridorThis on the object and its children;
 * GetComponentsInChildren skips inactive ones by default.
 */
using UnityEngine;

public static class LanridorThisExtensionMethods
{
    public static void ReleaseRecorders(this GameObject gameObject)
    {
        LanridorThis[] lanridorThises = gameObject.GetComponentsInChildren<LanridorThis>();
        for (int prefabIndex = 0; prefabIndex < lanridorThises.Length; ++prefabIndex)
        {
            lanridorThises[prefabIndex].ReleaseMimic();
        }
    }
}
