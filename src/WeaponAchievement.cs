/*
 * Counts weapon events for achievements. The persisted counters live in
 * AchievementSerializer.Instance.Stats under the runtime type name plus the counter name, so each
 * subclass on the object keeps its own set behind the same properties. Kills per shot (shotKills)
 * and CurrentWeapon exist only in memory, and Initialize clears them. ClearCurrentGameStats also
 * zeroes the stored counters of every WeaponAchievement component on the GameObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The weapon counters the achievements read: kept as achievement stats under
/// "&lt;kind&gt;.&lt;counter&gt;" (the kinds derive from this class), plus the kills of each shot
/// and the counters of the weapon in hand, which are not kept.
/// </summary>
[DataSerialize]
public class WeaponAchievement : MonoBehaviour
{
    public class WeaponCounters
    {
        public int throwKill;
    }

    /// <summary>
    /// Static, so one set is shared by all instances; it is replaced rather than zeroed, so a
    /// reference taken earlier keeps its old counts.
    /// </summary>
    public static WeaponCounters CurrentWeapon = new WeaponCounters();

    private readonly Dictionary<int, int> shotKills = new Dictionary<int, int>();

    /// <summary>
    /// An increment reads through Get and writes through Set, so a counter missing from Stats
    /// starts at 0; for a subclass Foo, primaryKill++ turns a missing "Foo.primaryKill" into 1.
    /// </summary>
    [DataSerialize] public float primaryKill { get { return Get("primaryKill"); } set { Set("primaryKill", value); } }
    [DataSerialize] public float headshotKill { get { return Get("headshotKill"); } set { Set("headshotKill", value); } }
    [DataSerialize] public float bulletShot { get { return Get("bulletShot"); } set { Set("bulletShot", value); } }
    [DataSerialize] public float bulletDestroyed { get { return Get("bulletDestroyed"); } set { Set("bulletDestroyed", value); } }
    [DataSerialize] public float jumpKills { get { return Get("jumpKills"); } set { Set("jumpKills", value); } }
    [DataSerialize] public float endlessKills { get { return Get("endlessKills"); } set { Set("endlessKills", value); } }

    protected float Get(string counter)
    {
        object v;
        // Convert.ToSingle accepts whatever numeric type the stored value has, such as a double.
        return AchievementSerializer.Instance.Stats.TryGetValue(GetType().Name + "." + counter, out v) ? Convert.ToSingle(v) : 0f;
    }

    protected void Set(string counter, float value)
    {
        AchievementSerializer.Instance.Stats[GetType().Name + "." + counter] = value;
    }

    public void Initialize()
    {
        shotKills.Clear();
        CleanCurrentWeapon();
    }

    public void PrimaryKill(int shotId = -1)
    {
        primaryKill++;
        // A negative shotId, the default, counts only toward the total.
        if (shotId >= 0)
        {
            int n;
            // TryGetValue leaves n at 0 for a new shot, so its first kill stores 1.
            shotKills.TryGetValue(shotId, out n);
            shotKills[shotId] = n + 1;
        }
    }

    public void ClearShotKills(int shotId)
    {
        shotKills.Remove(shotId);
    }

    /// <summary>
    /// Gives 0 when no shot has kills.
    /// </summary>
    public int GetHighestShotKills()
    {
        int best = 0;
        foreach (int n in shotKills.Values)
            best = Math.Max(best, n);
        return best;
    }

    public void HeadshotKill() { headshotKill++; }

    public void BulletShot() { bulletShot++; }

    public void BulletDestroyed() { bulletDestroyed++; }

    public void CleanCurrentWeapon()
    {
        CurrentWeapon = new WeaponCounters();
    }

    public void ClearCurrentGameStats()
    {
        foreach (WeaponAchievement kind in GetComponents<WeaponAchievement>())
        {
            // Every public property marked DataSerialize, inherited ones included, is set to 0f,
            // so counters that subclasses add are cleared too.
            foreach (PropertyInfo p in kind.GetType().GetProperties())
                if (p.IsDefined(typeof(DataSerialize), true))
                    p.SetValue(kind, 0f, null);
            kind.shotKills.Clear();
        }
        CleanCurrentWeapon();
    }
}
