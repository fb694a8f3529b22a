/// <summary>
/// On Init, passes one long pipe-separated instruction sequence to TextManager.DisplayQuick at 0.4,
/// then calls MarkEnding.
/// </summary>
public class SEG_THATWASCLOSE : SegwayBase {

#region implemented abstract members of SegwayBase

	protected override void Init ()
	{
        TextManager.DisplayQuick("open the trunk|take the suitcase|it's the|device|deliver;to the;bar|wait|for|your|contact|wait;for;her", 0.4f);
        this.MarkEnding();
	}

#endregion
}
