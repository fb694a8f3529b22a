using System;
using UnityEngine;

/// <summary>
/// One row of a file-commander list: its text (prefix), a value or type shown after it
/// (suffixView), the description the list shows for it (data) and what Enter on it does. A row
/// marked as downloadable stays locked, showing its transfer progress, until the download ends. The
/// settings rows override the value hooks.
/// </summary>
public class SHGUIcommanderbutton : SHGUIview
{
    public const int Width = 21;

    public string prefix;
    public string data = "";
    public bool highlighted;
    public SHGUItext suffixView;
    public SHGUIcommanderview list;
    public Action action;

    string suffixBeforeDownload;
    float downloadDelay;
    float downloadDuration;
    public float downloadProgress = 1f;

    public bool IsLocked
    {
        get { return downloadProgress < 1f; }
    }

    public SHGUIcommanderbutton(string text, char color = 'w', Action action = null)
    {
        prefix = text ?? "";
        this.color = color;
        this.action = action;
        suffixView = AddSubView(new SHGUItext("", prefix.Length, 0, color, false)) as SHGUItext;
    }

    public SHGUIcommanderbutton SetListLink(SHGUIcommanderview list)
    {
        this.list = list;
        return this;
    }

    public SHGUIcommanderbutton SetData(string data)
    {
        this.data = data ?? "";
        return this;
    }

    // Enter on the row: its action, unless it is still downloading.
    public void Run()
    {
        if (!IsLocked && action != null) action();
    }

    // The row shows a transfer after delay seconds that takes duration seconds, and is locked until it ends.
    public void MarkAsDownloadable(float delay, float duration)
    {
        if (!IsLocked) suffixBeforeDownload = suffixView.text;
        downloadDelay = delay;
        downloadDuration = Mathf.Max(duration, 0.01f);
        downloadProgress = 0f;
        suffixView.text = "";
    }

    public override void Update()
    {
        base.Update();
        if (!IsLocked) return;
        if (downloadDelay > 0f)
        {
            downloadDelay -= Time.unscaledDeltaTime;
            return;
        }
        downloadProgress = Mathf.Min(1f, downloadProgress + Time.unscaledDeltaTime / downloadDuration);
        if (IsLocked)
        {
            int done = (int)(downloadProgress * 6);
            suffixView.text = "[" + new string('#', done) + new string('.', 6 - done) + "]";
        }
        else
        {
            suffixView.text = suffixBeforeDownload;
            suffixView.PunchIn(0f);
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        if (highlighted)
            for (int i = 0; i < Width; i++) SHGUI.current.SetPixelBack('█', offx + x + i, offy + y, 'z');
        SHGUI.current.DrawText(prefix, offx + x, offy + y, IsLocked ? 'z' : color, fade);
        base.Redraw(offx, offy);
    }

    public virtual void Activate()
    {
    }

    public virtual void Deactiavate()
    {
    }

    public virtual void Increment()
    {
    }

    public virtual void Decrement()
    {
    }

    public virtual void OnChange()
    {
    }

    public virtual void SetValue(bool on)
    {
    }
}
