/// <summary>
/// Plays an interface sound on its first update, then leaves.
/// </summary>
public class SHGUIplaysound : SHGUIview
{
    public SHGUIsound sound;
    bool played;

    public SHGUIplaysound(SHGUIsound sound)
    {
        Init();
        this.sound = sound;
        dontDrawViewsBelow = false;
        interactable = false;
    }

    public override void Update()
    {
        base.Update();
        if (played) return;
        played = true;
        SHGUI.current.PlaySound(sound);
        KillInstant();
    }
}
