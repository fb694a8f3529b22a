/// <summary>
/// During Init, hands one pipe- and semicolon-separated phrase string to AddPhrase.
/// </summary>
public class SEG_GETTOTHELAB : SegwayBase {

	protected override void Init ()
	{		
		AddPhrase("they|wanted|to|steal|it|they;didn't;cooperate|you will;plant;the device;in their lab|nobody;fucks;with the;system|nobody");
    }
}
