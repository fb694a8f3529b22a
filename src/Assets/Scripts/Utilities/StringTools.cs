namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// String helpers: a renderer's material name without the " (Instance)" the engine appends to
    /// copies.
    /// </summary>
    public static class StringTools
    {
        public static string PrepareMaterialName(string name)
        {
            while (name.EndsWith(" (Instance)"))
                name = name.Substring(0, name.Length - " (Instance)".Length);
            return name;
        }
    }
}
