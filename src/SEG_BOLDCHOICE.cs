/// <summary>
/// On Init, shows two word sequences and then a single space through TextManager, then calls
/// MarkEnding.
/// </summary>
public class SEG_BOLDCHOICE : SegwayBase {

#region implemented abstract members of SegwayBase

	protected override void Init ()
	{	
        TextManager.DisplayQuick("Bold;choice|let's|leave|him|with|the", 0.4f);
        TextManager.DisplayQuick("Consequences", 2f);
        TextManager.DisplayQuick(" ", 3);
        this.MarkEnding();
    }

#endregion
}
