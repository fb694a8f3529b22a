using UnityEngine;

/// <summary>
/// Quits the program as soon as it is shown.
/// </summary>
public class APPinstantquit : SHGUIview
{
    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        Application.Quit();
        KillInstant();
    }
}
