using UnityEngine;

/// <summary>
/// Something that draws itself with the immediate-mode GUI inside a box.
/// </summary>
public interface IDrawMe
{
    void Display(Rect boundingBox, int fontSize);
}
