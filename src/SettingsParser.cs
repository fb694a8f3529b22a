using System.Reflection;

/// <summary>
/// Snapshots of a settings object: Copy copies every field of one into another, Compare tells
/// whether all fields are equal.
/// </summary>
public static class SettingsParser
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Copy<T>(T from, T to)
    {
        foreach (FieldInfo f in typeof(T).GetFields(Fields)) f.SetValue(to, f.GetValue(from));
    }

    public static bool Compare<T>(T a, T b)
    {
        foreach (FieldInfo f in typeof(T).GetFields(Fields))
            if (!Equals(f.GetValue(a), f.GetValue(b))) return false;
        return true;
    }
}
