using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene object the player uses with the empty hand (or cuffed, where allowed): aiming at it
/// focuses it, using it activates it once.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
    public bool Used;
    public bool CanBeUsedHandCuffed;
    public List<Renderer> highlightedRenderers = new List<Renderer>();
    protected float focusEffectIntensity;

    public virtual void SetFocus(bool focus = true)
    {
        focusEffectIntensity = focus ? 1f : 0f;
    }

    public virtual void Activate()
    {
        Used = true;
    }

    protected void SetHighlight(bool highlight)
    {
        foreach (Renderer r in highlightedRenderers)
            if (r != null)
                foreach (Material m in r.materials)
                    m.SetFloat("_Highlight", highlight ? 1f : 0f);
    }
}
