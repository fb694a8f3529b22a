using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A view on the terminal: a position relative to its parent, a colour, a fade that rises on entry
/// and falls after Kill (the view is removed at 0), child views drawn on top of it, and the input
/// hooks SHGUI calls on the top view.
/// </summary>
public class SHGUIview
{
    // Fade units per second at speed 1: a view fades in or out in a quarter second.
    public const float FadeSpeed = 4f;
    static int nextId;

    public int id = ++nextId;
    public int x;
    public int y;
    public char color = 'w';
    public float fade;
    public bool fadingIn = true;
    public bool fadingOut;
    public bool hidden;
    public bool remove;
    public List<SHGUIview> children = new List<SHGUIview>();
    public SHGUIview parent;
    public bool interactable = true;
    public bool dontDrawViewsBelow = true;
    public bool allowCursorDraw = true;
    // Speed multipliers for this view's fades; 0 keeps the parent's (or the standard) speed.
    public float? overrideFadeInSpeed;
    public float overrideFadeOutSpeed;
    public bool DisregardParentsFadeSpeeds;
    public bool DontKillOnFadeOut;
    public bool UpdateOnlyWhenVisible;
    // Apps close on a click unless this is cleared.
    public bool shouldCloseOnClick = true;
    float fixedTimer;

    public SHGUIview()
    {
        Init();
    }

    public void Init()
    {
        if (children == null) children = new List<SHGUIview>();
    }

    public SHGUIview AddSubView(SHGUIview view)
    {
        view.parent = this;
        children.Add(view);
        return view;
    }

    public SHGUIview AddSubViewBottom(SHGUIview view)
    {
        view.parent = this;
        children.Insert(0, view);
        return view;
    }

    public void RemoveView(SHGUIview view)
    {
        if (children.Remove(view)) view.parent = null;
    }

    // Fades this view and its children out; each is removed when its fade reaches 0.
    public virtual void Kill()
    {
        KillWithoutChildren();
        for (int i = 0; i < children.Count; i++) children[i].Kill();
    }

    public virtual void KillWithoutChildren()
    {
        fadingOut = true;
        fadingIn = false;
    }

    public void KillInstant()
    {
        fadingOut = true;
        fadingIn = false;
        fade = 0f;
        remove = true;
    }

    // Restarts the fade-in from the given fade, here and in every child (1 shows the view at once).
    public void PunchIn(float from = 0f)
    {
        fade = from;
        if (!fadingOut) fadingIn = true;
        for (int i = 0; i < children.Count; i++) children[i].PunchIn(from);
    }

    public void ForceFadeRecursive(float value)
    {
        fade = value;
        for (int i = 0; i < children.Count; i++) children[i].ForceFadeRecursive(value);
    }

    public virtual SHGUIview SetColor(char color)
    {
        this.color = color;
        return this;
    }

    public SHGUIview SetColorRecursive(char color)
    {
        SetColor(color);
        for (int i = 0; i < children.Count; i++) children[i].SetColorRecursive(color);
        return this;
    }

    // Runs fades, then updates the children and drops those whose remove is set.
    public virtual void Update()
    {
        if (parent == null) FadeUpdate();
        for (int i = 0; i < children.Count; i++)
        {
            if (!children[i].remove) children[i].Update();
        }
        for (int i = children.Count - 1; i >= 0; i--)
        {
            if (children[i].remove)
            {
                children[i].parent = null;
                children.RemoveAt(i);
            }
        }
    }

    public virtual void FadeUpdate(float inSpeedMulti = 1.0f, float outSpeedMulti = 1.0f)
    {
        if (DisregardParentsFadeSpeeds)
        {
            inSpeedMulti = 1f;
            outSpeedMulti = 1f;
        }
        if (overrideFadeInSpeed > 0f) inSpeedMulti = overrideFadeInSpeed.Value;
        if (overrideFadeOutSpeed > 0f) outSpeedMulti = overrideFadeOutSpeed;
        float step = Time.unscaledDeltaTime * FadeSpeed;
        if (fadingOut)
        {
            if (step > 0f) fade -= step * outSpeedMulti;
            if (fade <= 0f)
            {
                fade = 0f;
                if (!DontKillOnFadeOut) remove = true;
            }
        }
        else if (fade < 1f)
        {
            if (step > 0f) fade = Mathf.Min(1f, fade + step * inSpeedMulti);
            fadingIn = fade < 1f;
        }
        else
        {
            fadingIn = false;
        }
        for (int i = 0; i < children.Count; i++) children[i].FadeUpdate(inSpeedMulti, outSpeedMulti);
    }

    // Draws the children at this view's position; subclasses draw themselves, then call this.
    public virtual void Redraw(int offx, int offy)
    {
        if (hidden) return;
        for (int i = 0; i < children.Count; i++)
        {
            if (!children[i].remove) children[i].Redraw(offx + x, offy + y);
        }
    }

    // Input reaches the interactable view on top; by default it passes to the interactable children.
    public virtual void ReactToInputKeyboard(SHGUIinput key)
    {
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i].interactable && !children[i].remove) children[i].ReactToInputKeyboard(key);
        }
    }

    public virtual void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        for (int i = 0; i < children.Count; i++)
        {
            if (children[i].interactable && !children[i].remove) children[i].ReactToInputMouse(x, y, clicked, scroll);
        }
    }

    // True once every step seconds (unscaled), for views that animate at a fixed rate.
    public bool FixedUpdater(float step)
    {
        fixedTimer += Time.unscaledDeltaTime;
        if (fixedTimer < step) return false;
        fixedTimer -= step;
        if (fixedTimer > step) fixedTimer = 0f;
        return true;
    }

    // Called when the view becomes the top of SHGUI's stack, and when it leaves it.
    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }
}
