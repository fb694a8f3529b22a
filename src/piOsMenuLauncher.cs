/// <summary>
/// Asks for the first launch to be played again: the boot then forgets the finished levels and the
/// next piOS menu start runs the FirstLaunch script instead of the menu (a soft reset sets it).
/// </summary>
public static class piOsMenuLauncher
{
    public static bool ForceFirstLaunch;
}
