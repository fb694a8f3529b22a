/// <summary>
/// A view with an empty constructor that adds nothing to its SHGUIview base.
/// </summary>
public class SHGUITextManagerView : SHGUIview
{
    public SHGUITextManagerView()
    {
    }
}
