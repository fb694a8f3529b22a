using UnityEngine;

/// <summary>
/// A view that lives for a set time (unscaled seconds) and then fades out; its children show
/// meanwhile.
/// </summary>
public class SHGUItempview : SHGUIview
{
    public float time;
    public float elapsed;

    public SHGUItempview(float time = 1f)
    {
        Init();
        this.time = time;
    }

    public SHGUItempview SetCursorDraw(bool draw)
    {
        allowCursorDraw = draw;
        return this;
    }

    // Share of the lifetime gone, 0..1.
    public float GetCurrentProgress()
    {
        return time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
    }

    public override void Update()
    {
        base.Update();
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= time && !fadingOut) Kill();
    }
}
