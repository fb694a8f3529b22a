using UnityEngine;

/// <summary>
/// The mind copy's progress in the server tunnels: a centred bar fills up to the copy's maximum
/// over a few seconds, stays a moment (in red with a notice when the copy is cut short), then the
/// view fades out and is removed.
/// </summary>
public class APPmindcopyprogress : SHGUIview
{
    public float fillTime = 3f;
    public float holdTime = 1.5f;
    readonly float maxProgress;
    float elapsed;
    SHGUIprogressbar bar;
    SHGUItext notice;

    public APPmindcopyprogress(bool isFirst, float maxProgress)
    {
        this.maxProgress = Mathf.Clamp01(maxProgress);
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
        int length = 40;
        bar = AddSubView(new SHGUIprogressbar(SHGUI.current.resolutionX / 2 - length / 2, SHGUI.current.resolutionY / 2, length,
            isFirst ? "copying mind" : "resuming mind copy")) as SHGUIprogressbar;
        notice = AddSubView(new SHGUItext("", bar.x, bar.y + 2, 'r')) as SHGUItext;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        elapsed += Time.unscaledDeltaTime;
        float p = maxProgress * Mathf.Clamp01(elapsed / fillTime);
        bar.currentProgress = p;
        bar.suffix = Mathf.FloorToInt(p * 100f) + "%";
        if (elapsed < fillTime) return;
        if (maxProgress < 1f && notice.text == "")
        {
            notice.text = "copy interrupted";
            bar.SetColorRecursive('r');
        }
        if (elapsed >= fillTime + holdTime) Kill();
    }
}
