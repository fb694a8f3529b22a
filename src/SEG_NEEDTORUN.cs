/// <summary>
/// On Init, displays a pipe- and semicolon-separated sequence and then a quoted line through
/// TextManager, before calling MarkEnding.
/// </summary>
public class SEG_NEEDTORUN : SegwayBase {

#region implemented abstract members of SegwayBase

	protected override void Init ()
	{		
        TextManager.DisplayQuick("need;to;run|through;the;subway|someone;there|it is;them?|", 0.6f);
        TextManager.DisplayQuick("Br>\"come;with;us\"", 2.1f);
        this.MarkEnding();
    }

#endregion
}
