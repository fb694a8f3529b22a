/// <summary>
/// On Init, displays a pipe-separated line at 0.4, then one word at 2, then calls MarkEnding.
/// </summary>
public class SEG_MASTERS_SHOW : SegwayBase {

#region implemented abstract members of SegwayBase

	protected override void Init ()
	{	
        TextManager.DisplayQuick("we'll|put|up|a show|for|your", 0.4f);
        TextManager.DisplayQuick("Masters", 2f);
        this.MarkEnding();
    }

#endregion
}
