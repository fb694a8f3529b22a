/*
 * Holds a string and draws it as one unwrapped label, anchored top-left, in the caller's box and
 * font size.
 */
using UnityEngine;

public class TextWindow : IDrawMe {
  public string text;

  public TextWindow(string output) {
    text = output;
  }

  public void Display(Rect boundingBox, int fontSize) {
    GUIStyle lStyle = GUI.skin.GetStyle("Label");
    lStyle.fontSize = fontSize;
    lStyle.alignment = TextAnchor.UpperLeft;
    lStyle.wordWrap = false;
    
    GUI.Label(boundingBox, text, lStyle);
  }
}
