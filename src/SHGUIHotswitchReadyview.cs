/*
 * Flashes "HOTSWITCH READY" across the whole screen. The constructor fires the "StaticPunch"
 * camera effect and fills a temporary child view with the wrapped phrase. Redraw counts the same
 * showTime down in unscaled time and kills this view when it runs out.
 */
#define DEBUG

using UnityEngine;
using System.Text;
using System.Linq;

public class SHGUIHotswitchReadyview : SHGUIview
{
    string text = "HOTSWITCH READY";
    private char[,] textToShow;
    private float currTime; 
    float showTime = 0.25f;
    bool fadeOut;


	public SHGUIHotswitchReadyview()
    {
        Init();
        allowCursorDraw = false;
        interactable = false;
        dontDrawViewsBelow = false;

        // The temporary child gets the same 0.25 s as the countdown below, so both expire
        // together.
        SHGUItempview tempView = new SHGUItempview(showTime);
        tempView.allowCursorDraw = false;
        tempView.interactable = false;
        tempView.dontDrawViewsBelow = false;

        Utilities.CameraEffects.CameraEffectsManager.Instance["StaticPunch"].Play();

        StringBuilder sb = new StringBuilder();
        // 130 copies of the 16-character phrase make 2080 characters, which is enough to cover the
        // screen once wrapped.
        for(int z = 0; z < 130; z++)
        {
            sb.Append("HOTSWITCH READY ");
        }

        SHGUItext t = new SHGUItext(sb.ToString(), 0, 0, 'w', false);
        t.allowCursorDraw = false;
        t.interactable = false;
        t.dontDrawViewsBelow = false;
        // BreakTextForLineLength returns a text object, so t is reassigned to keep the wrapped
        // version.
        t = t.BreakTextForLineLength(SHGUI.current.resolutionX);
        t.overrideFadeOutSpeed = 20f;
        
        tempView.AddSubView(t);
        AddSubView(tempView);

        currTime = showTime;
    }


    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        if (hidden) return;

        currTime -= Time.unscaledDeltaTime;

        // Once fadeOut is set, this branch cannot run again, so Kill is called only once.
        if(currTime < 0 && !fadeOut)
        {
            FadeOutView();
            Kill();
        }
    }

    void FadeOutView()
    {
        fadeOut = true;
    }

}
