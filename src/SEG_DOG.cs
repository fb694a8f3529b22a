/// <summary>
/// On Init, displays one word via TextManager, then calls MarkEnding.
/// </summary>
public class SEG_DOG : SegwayBase
{
	#region implemented abstract members of SegwayBase

	protected override void Init()
	{
		TextManager.DisplayQuick("DOG", 1.5f);
		this.MarkEnding();
	}

	#endregion

}
