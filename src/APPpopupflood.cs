using UnityEngine;

/// <summary>
/// Copies of a message popping up all over the screen, one more every tenth of a second, until the
/// screen is flooded (starting from the given count); then it leaves. Esc leaves early when
/// skippable.
/// </summary>
public class APPpopupflood : SHGUIview
{
    public bool skippable = true;
    public string text;
    public int count;
    public int maxCount = 40;
    float timer;

    public APPpopupflood(int count, string text)
    {
        Init();
        this.count = count;
        this.text = text;
        for (int i = 0; i < count; i++) AddPopup();
    }

    void AddPopup()
    {
        int px = Random.Range(0, System.Math.Max(1, SHGUI.current.resolutionX - text.Length - 4));
        int py = Random.Range(0, SHGUI.current.resolutionY - 3);
        SHGUIview popup = new SHGUIview();
        popup.x = px;
        popup.y = py;
        popup.AddSubView(new SHGUIrect(0, 0, text.Length + 3, 2, '0', ' ', 2));
        popup.AddSubView(new SHGUIframe(0, 0, text.Length + 3, 2, 'r', null));
        popup.AddSubView(new SHGUItext(text, 2, 1, 'r', false));
        AddSubView(popup);
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut) return;
        timer += Time.unscaledDeltaTime;
        while (timer >= 0.1f && count < maxCount)
        {
            timer -= 0.1f;
            count++;
            AddPopup();
        }
        if (count >= maxCount && timer >= 1f) Kill();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (skippable && key == SHGUIinput.esc) Kill();
    }
}
