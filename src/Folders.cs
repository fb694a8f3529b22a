using UnityEngine;

/// <summary>
/// The scene's parent objects that spawned things are put under, one per kind, named after it
/// ("AI", "Bullets", ...); each is found in the scene or made there when first asked for.
/// </summary>
public static class Folders
{
    static Transform ai, bullets, pickups, debris, particles;

    public static Transform AI { get { return Get(ref ai, "AI"); } }
    public static Transform Bullets { get { return Get(ref bullets, "Bullets"); } }
    public static Transform Pickups { get { return Get(ref pickups, "Pickups"); } }
    public static Transform Debris { get { return Get(ref debris, "Debris"); } }
    public static Transform Particles { get { return Get(ref particles, "Particles"); } }

    static Transform Get(ref Transform folder, string name)
    {
        if (folder == null)
        {
            GameObject go = GameObject.Find(name) ?? new GameObject(name);
            folder = go.transform;
        }
        return folder;
    }
}
