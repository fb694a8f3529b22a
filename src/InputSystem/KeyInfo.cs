namespace InputSystem
{
    /// <summary>
    /// The menu key kinds under the names some callers use (SHInput.GUI's key is an SHGUIinput).
    /// </summary>
    public static class KeyInfo
    {
        public static class KeyType
        {
            public const SHGUIinput NONE = SHGUIinput.none;
        }
    }
}
