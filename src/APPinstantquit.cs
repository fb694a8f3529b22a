// Quits the program as soon as it is shown.
using UnityEngine;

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
