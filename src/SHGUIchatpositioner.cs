using UnityEngine;

/// <summary>
/// Holds one chat window (or prompter) and keeps it placed about its own x, y: centred, centred
/// across only, ending at x (right), or starting there (normal). With KillOnCompleteChat it leaves
/// when the chat finishes.
/// </summary>
public class SHGUIchatpositioner : SHGUIview
{
    public SHGUIchatposition position;
    public SHGUIguruchatwindow chat;
    public SHGUIprompter prompter;
    public bool KillOnCompleteChat;

    public SHGUIchatpositioner(SHGUIchatposition position)
    {
        Init();
        this.position = position;
        dontDrawViewsBelow = false;
    }

    public SHGUIguruchatwindow AddChat(SHGUIguruchatwindow chat)
    {
        this.chat = chat;
        AddSubView(chat);
        Place();
        return chat;
    }

    public SHGUIprompter AddPrompter(SHGUIprompter prompter)
    {
        this.prompter = prompter;
        AddSubView(prompter);
        Place();
        return prompter;
    }

    void Place()
    {
        if (chat != null) Place(chat, chat.width, chat.height);
        if (prompter != null) Place(prompter, prompter.GetLineLength(), prompter.CountLines());
    }

    void Place(SHGUIview view, int w, int h)
    {
        switch (position)
        {
            case SHGUIchatposition.Center:
                view.x = -w / 2;
                view.y = -h / 2;
                break;
            case SHGUIchatposition.CenterOnlyX:
                view.x = -w / 2;
                break;
            case SHGUIchatposition.right:
                view.x = -w;
                break;
        }
    }

    public override void Update()
    {
        base.Update();
        Place();
        if (KillOnCompleteChat && !fadingOut && chat != null && chat.finished) Kill();
    }
}
