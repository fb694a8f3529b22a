/// <summary>
/// On Init, displays a pipe-separated question at 0.3 and its final word at 0.7, then marks the
/// ending.
/// </summary>
public class SEG_DOYOUHAVETHEPOWER : SegwayBase {

#region implemented abstract members of SegwayBase

	protected override void Init ()
	{	
        TextManager.DisplayQuick("Do|you|have|the|power|to", 0.3f);
        TextManager.DisplayQuick("stop", 0.7f);
        this.MarkEnding();
    }

#endregion
}
