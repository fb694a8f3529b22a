/*
 * A zero-duration temp view that hides the cursor and turns on SHGUI restricted access.
 */
using UnityEngine;

public class APPrestrict : SHGUItempview
{
    float timer;
    int counter;

    public APPrestrict() : base(0f)
    {
        allowCursorDraw = false;
        SHGUI.current.RestrictedAccess = true;
    }
}
