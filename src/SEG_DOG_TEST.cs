/// <summary>
/// On Init, displays one string with timing value 3, then calls MarkEnding.
/// </summary>
public class SEG_DOG_TEST : SegwayBase {

	#region implemented abstract members of SegwayBase

	protected override void Init ()
	{
        TextManager.DisplayQuick("test", 3);
        this.MarkEnding();
    }

	#endregion
}
