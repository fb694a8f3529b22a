// Something that draws itself with the immediate-mode GUI inside a box.
using UnityEngine;

public interface IDrawMe
{
    void Display(Rect boundingBox, int fontSize);
}
