/*
 * Shows two scramble progress bars of the given length, one on the top row and one on the bottom
 * row, both centred horizontally. The owner sets currentProgress, and each Redraw copies that
 * value to the bars. While progress is above zero the bars stay shown. After 0.75 s of unscaled
 * time at zero progress, the bars are reset and this view is hidden.
 */
#define DEBUG

using UnityEngine;

public class SHGUIHotswitchview : SHGUIview
{
    public float currentProgress;

    SHGUIscramblebar HotswitchProgressBarUp;
    SHGUIscramblebar HotswitchProgressBarDown;
    int Lenght;
    float time = 0.75f;

	public SHGUIHotswitchview(int length)
    {
        Init();
        x = 0;
        y = 0;
        Lenght = length;
        // Left edge is resolutionX/2 - length/2 + 1. For example, a width of 80 and a length of 20
        // give 40 - 10 + 1 = 31.
        HotswitchProgressBarUp = AddSubView(new SHGUIscramblebar(SHGUI.current.resolutionX / 2 - length / 2 + 1, 0, length)) as SHGUIscramblebar;
        HotswitchProgressBarDown = AddSubView(new SHGUIscramblebar(SHGUI.current.resolutionX / 2 - length / 2 + 1, SHGUI.current.resolutionY-1, length)) as SHGUIscramblebar;

    }


    public override void Update()
    {
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        if (hidden) return;

        if (currentProgress > 0)
        {
            HotswitchProgressBarUp.Show();
            HotswitchProgressBarDown.Show();
            hidden = false;
            fade = 1f;
            time = 0.75f;
        }
        else
        {
            // This grace timer counts down only while progress is zero, and it is restored to 0.75
            // whenever progress is positive.
            time -= Time.unscaledDeltaTime;
            if (time < 0)
            {
                HotswitchProgressBarUp.Reset();
                HotswitchProgressBarDown.Reset();
                hidden = true;
                fade = 0f;
            }
        }

        // The bars receive progress plus 0.03, so 0.5 becomes 0.53 and zero becomes 0.03.
        HotswitchProgressBarUp.currentProgress = currentProgress * 1 + 0.03f;
        HotswitchProgressBarDown.currentProgress = currentProgress * 1 + 0.03f;
    }

}
