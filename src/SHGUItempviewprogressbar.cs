/// <summary>
/// A view at a set position that holds a frameless progress bar mirroring its parent's progress. On
/// each Update, when the parent is an SHGUItempview, the bar takes its GetCurrentProgress value.
/// Values under 0.1 become -1 and values over 0.9 become 1. When force is set and any parent
/// exists, forceValue overrides that value.
/// </summary>
public class SHGUItempviewprogressbar : SHGUIview
{
    public SHGUIprogressbar bar;
    public bool force;
    public float forceValue;
    public SHGUItempviewprogressbar(int X, int Y, int length)
    {
        Init();
        x = X;
        y = Y;
        bar = new SHGUIprogressbar(0, 0, length, "", "");
        bar.SetFrameHidden(true);
        bar.SetStyle("z█z░z█");
        AddSubView(bar);
    }
    public override void Update()
    {
        if (parent != null)
        {
            if(parent as SHGUItempview != null)
            {
                bar.currentProgress = (parent as SHGUItempview).GetCurrentProgress();
                if(bar.currentProgress < 0.1f)
                {
                    bar.currentProgress = -1;
                }
                if (bar.currentProgress > 0.9f)
                {
                    bar.currentProgress = 1;
                }
                
            }
            if (force)
            {
                bar.currentProgress = forceValue;
            }
        }
        base.Update();
    }
}
