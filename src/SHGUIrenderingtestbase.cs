using UnityEngine;

/// <summary>
/// Base of the 3D primitive test apps: the app owns a primitive placed in front of the camera and
/// turns it a little every frame; the screen shows the app's label scrolling across, row after row.
/// The primitive goes with the app.
/// </summary>
public class SHGUIrenderingtestbase : SHGUIappbase
{
    public GameObject plane;
    public string label = "";
    float scroll;

    // Some subclasses name the primitive a.
    protected GameObject a
    {
        get { return plane; }
        set { plane = value; }
    }

    public SHGUIrenderingtestbase(string name) : base(name, true)
    {
    }

    public override void Update()
    {
        base.Update();
        scroll += Time.unscaledDeltaTime * 8f;
        if (plane != null) plane.transform.Rotate(new Vector3(20f, 30f, 10f) * Time.unscaledDeltaTime);
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden) return;
        if (label.Length > 0)
        {
            for (int row = 1; row < SHGUI.current.resolutionY - 1; row++)
            {
                for (int col = 1; col < SHGUI.current.resolutionX - 1; col++)
                {
                    int i = SHGUI.ProperMod(col + row * 3 + (int)scroll, label.Length);
                    SHGUI.current.SetPixelFront(label[i], col + offx + x, row + offy + y, row % 2 == 0 ? 'w' : 'z');
                }
            }
        }
        base.Redraw(offx, offy);
        RedrawAppGui(offx, offy);
    }

    public override void Kill()
    {
        if (plane != null) Object.Destroy(plane);
        base.Kill();
    }
}
