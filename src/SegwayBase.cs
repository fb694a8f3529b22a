using UnityEngine;

/// <summary>
/// A segway scene's script (the SEG_* classes, added by a level's addObject): Init queues its words
/// on the text overlay and marks the ending; once the words have all gone, the next level loads.
/// </summary>
public abstract class SegwayBase : MonoBehaviour
{
    bool ending;

    protected abstract void Init();

    void Start()
    {
        Init();
    }

    protected void AddPhrase(string words)
    {
        TextManager.DisplayQuick(words);
    }

    protected void MarkEnding()
    {
        ending = true;
    }

    void Update()
    {
        if (!ending || !TextManager.THIS.IsClean()) return;
        ending = false;
        SHGUI.current.AddViewOnTop(new APPnextlevel());
    }
}
