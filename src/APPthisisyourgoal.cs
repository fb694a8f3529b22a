/*
 * Plays a timed intro sequence built from animation phases queued in the constructor, which run in
 * the order they are added. Captions show for fixed times, short flashes of a recorded
 * "PiPiramidaTease" view appear between them, and a sound plays. A looping tease and a low caption
 * follow, and the sequence ends by putting an APPnextlevel view on top. Captions marked
 * clickthrough can end early once a mouse click or Enter sets clickedThisPhase. Each text phase
 * clears that flag when it starts.
 */
using UnityEngine;
using System.Linq;

using HSS.Audio;

public class APPthisisyourgoal : SHGUIanimationtimeline
{
	private SfxrSynth bang;
	private SHGUIview piPyraView;
	private APPplayrecordedtext tease;
	/// <summary>
	/// Set by Update and both input handlers, and cleared when a text phase starts or when a
	/// clickthrough condition consumes it, so one click ends at most one phase.
	/// </summary>
	private bool clickedThisPhase;

	public APPthisisyourgoal () {
		tease = new APPplayrecordedtext ("PiPiramidaTease");

		bang = new SfxrSynth();
		bang.parameters.SetSettingsString("3;,5;;,2204;,5532;,3907;,3;,0501;;;;;;;;;;;;;;;;;;1;;;;;;");
		bang.parameters.masterVolume = 3;
		bang.CacheMutations (5);

		NewPhase ().EndAfter (0.5f);
		AddTextPhase (4, "DO I HAVE YOUR FULL ATETNTION?");
		NewPhase ().EndAfter (0.5f);
		AddTextPhase (2, "LOOK CLOSELY");
		BlinkPiramidaPhase ();
		NewPhase ().EndAfter (0.75f);
		AddTextPhase (3, "IT'S IMPORTANT FOR YOU");
		AddTextPhase (2, "CLICK TO SEE IT AGAIN", true);
		BlinkPiramidaPhase ();
		AddTextPhase (3, "THIS SHOULD BURN INTO YOUR MIND. CLICK", true);
		BlinkPiramidaPhase ();
		AddTextPhase (3, "A SIMPLE SHAPE. FOR A SIMPLE MIND. CLICK", true);
		BlinkPiramidaPhase ();
		AddTextPhase (2, "YOU WILL SEE IT INSIDE THE SIMULATION. REMEMBER. CLICK", true);
		BlinkPiramidaPhase ();
		AddTextPhase (2, "IT'S AN IMPORTANT PART OF YOUR MISSION. CLICK", true);
		BlinkPiramidaPhase ();
		AddTextPhase (2, "YOU'RE ON OUR MISSION NOW");
		NewPhase ().EndAfter (0.5f);

		NewPhase ().OnStart (() => {
			bang.Play ();
			// This overwrites the field, so the Kill two phases later acts on this instance.
			tease = new APPplayrecordedtext ("PiPiramidaTease");
			tease.overrideFadeInSpeed = 0.5f;
			tease.overrideFadeOutSpeed = 0.5f;
			tease.loop = true;
			AddSubView (tease);
		}).EndAfter (3f);
		AddTextPhaseLow (4, " THIS IS  YOUR GOAL");
		NewPhase ().OnStart (() => {
			tease.Kill ();
		}).EndAfter (1.5f);
		AddTextPhase (3, "YOUR FINAL TEST BEGINS NOW");
		NewPhase ().OnStart (() => {
			SHGUI.current.AddViewOnTop (new APPnextlevel (""));
		}).EndAfter (0.5f);
	}

	/// <summary>
	/// Each call adds a 0.4 s phase that creates a new looping tease with fast fades and kills it
	/// at phase end.
	/// </summary>
	private void BlinkPiramidaPhase () {
		NewPhase ().OnStart (() => {
			tease = new APPplayrecordedtext ("PiPiramidaTease");
			tease.overrideFadeInSpeed = 10f;
			tease.overrideFadeOutSpeed = 10f;
			tease.loop = true;
			AddSubView (tease);
		}).OnEnd (() => {
			tease.Kill ();
		}).EndAfter (0.4f);
	}

	/// <summary>
	/// Row y fills only x in (0, minWidth), and minWidth grows by 2 per row. For height 2, maxWidth
	/// is 5, and each row spans x from -2 to 4, which is 7 characters plus a newline. Row 0 gets no
	/// blocks and row 1 gets 2.
	/// </summary>
	private string GetTriangleString (int height) {
		System.Text.StringBuilder str = new System.Text.StringBuilder ();
		int minWidth = 1;
		int maxWidth = 1 + height * 2;
		for (int y = 0; y < height; y++) {
			for (int x = -(maxWidth / 2) + minWidth / 2; x < maxWidth; x++) {
				if (x < minWidth && x > 0) {
					str.Append ('█');
				} else {
					str.Append (' ');
				}
			}
			str.Append ('\n');
			minWidth += 2;
		}
		return str.ToString ();
	}

	private void AddTextPhase (float time, string content, bool clickthrough = false) {
		SHGUIview view = new SHGUIview ();
		// Integer division centers the text, rounding odd lengths down.
		view.x = SHGUI.current.resolutionX / 2 - content.Length/2;
		view.y = SHGUI.current.resolutionY / 2 - 1;
		view.AddSubView (new SHGUItext (content));
		SHGUIanimationphase phase = NewPhase ().OnStart (() => {
			clickedThisPhase = false;
			AddSubView (view);
		}).OnEnd (() => {
			view.Kill ();
		}).EndAfter (time);
		// The condition resets the flag as it returns true, so a click made during one phase can't
		// also end the next.
		if (clickthrough) {
			phase.EndCondition (() => {
				if (clickedThisPhase){
					clickedThisPhase = false;
					return true;
				}
				return false;
			}).EndInstantly ();
		}
	}

	private void AddTextPhaseLow (float time, string content, bool clickthrough = false) {
		SHGUIview view = new SHGUIview ();
		view.x = SHGUI.current.resolutionX / 2 - content.Length/2;
		// Uses fixed row 17 instead of the vertical center.
		view.y = 17;
		view.AddSubView (new SHGUItext (content));
		SHGUIanimationphase phase = NewPhase ().OnStart (() => {
			clickedThisPhase = false;
			AddSubView (view);
		}).OnEnd (() => {
			view.Kill ();
		}).EndAfter (time);
		if (clickthrough) {
			phase.EndCondition (() => {
				if (clickedThisPhase){
					clickedThisPhase = false;
					return true;
				}
				return false;
			}).EndInstantly ();
		}
	}

	public override void Update()
	{
		base.Update();
		// Polls the left mouse button directly as well as through ReactToInputMouse.
		if(Input.GetMouseButtonDown(0)){
			clickedThisPhase = true;
		}
	}

	public override void Redraw(int offx, int offy)
	{
		base.Redraw(offx, offy);
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		// Input is ignored while the view fades out.
		if (fadingOut) return;
		if (key == SHGUIinput.enter)
			clickedThisPhase = true;
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
	{
		if(fadingOut) return;
		if(clicked)
			clickedThisPhase = true;
	}
}
