/*
 * Each entry holds a closure that builds its view only when the entry is taken from the queue, so
 * control commands queued earlier already apply to it. Update takes entries while the timer has
 * run out, adds each entry's delay to the timer, and holds while the current prompter or chat
 * still has to finish. Show places each view at the next free row and scrolls everything up once
 * the rows pass maxlines. Keys and clicks go to the newest view, and the console kills itself when
 * nothing is left if killOnEmptyQueue is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.CameraEffects;

/// <summary>
/// The console and chat app: a queue of entries (text lines, typed prompters, chat messages, waits,
/// actions and control commands) shown one after another down the screen, scrolling up when full.
/// Each entry waits for what it shows (a prompter to type, a chat to finish) and then for its delay
/// before the next one starts.
/// </summary>
public class APPscrollconsole : SHGUIview
{
    /// <summary>
    /// show returns the view to place, or null for entries that only act or wait. height is the
    /// number of rows the view takes, and waitForView holds the queue until the view finishes.
    /// </summary>
    public class QueueEntry
    {
        public Func<SHGUIview> show;
        public int height;
        public float delay;
        public bool replacePrevious;
        public float punch;
        public bool waitForView;
    }

    public List<QueueEntry> queue = new List<QueueEntry>();
    public List<SHGUIview> lineViews = new List<SHGUIview>();
    /// <summary>
    /// Rows used below the top so far; Show never leaves this above maxlines.
    /// </summary>
    public int lines;
    public int maxlines;
    /// <summary>
    /// After a scroll, views whose y falls above top + killBelowThisY are removed.
    /// </summary>
    public int killBelowThisY;
    public bool killOnEmptyQueue = true;
    public bool skippable;
    public bool resetInputAxes = true;
    public string leaveChatLocalizedString = "LEAVE_CHAT_INPUT";
    public string leaveChatOverrideString;
    public Action defaultConsoleCallback;
    public List<string> customSkipMessages = new List<string>();

    bool chatFrames;
    bool onlyQuitInstructions;
    bool noLabels;
    bool onlyLast;
    /// <summary>
    /// The newest placed view; it receives keys and clicks, and CurrentBusy checks it.
    /// </summary>
    SHGUIview current;
    bool waitForCurrent;
    /// <summary>
    /// Seconds until the next entry. It can go below zero, and the leftover carries into the next
    /// delay.
    /// </summary>
    float timer;
    SHGUIview frame;
    SHGUItext instructions;
    SHGUIview skipPopup;

    public APPscrollconsole()
    {
        Init();
        maxlines = SHGUI.current.resolutionY;
    }

    public bool isEmptyAndFinished
    {
        get { return queue.Count == 0 && !CurrentBusy() && timer <= 0f; }
    }

    public int GetPendingMessagesCount()
    {
        return queue.Count;
    }

    bool CurrentBusy()
    {
        // Only prompters and chat windows can hold the queue, and only when their entry asked to
        // wait and they are not removed.
        if (!waitForCurrent || current == null || current.remove) return false;
        SHGUIprompter prompter = current as SHGUIprompter;
        if (prompter != null) return !prompter.IsFinished();
        SHGUIguruchatwindow chat = current as SHGUIguruchatwindow;
        if (chat != null) return !chat.finished;
        return false;
    }

    // The base entry: show the view after the previous entry, height rows down (or in place of the previous
    // line), starting its fade at punch, then wait delay seconds.
    public void AddMessageToQueue(SHGUIview view, int height, float delay, bool replacePrevious, float punch)
    {
        Enqueue(() => view, height, delay, replacePrevious, punch, false);
    }

    QueueEntry Enqueue(Func<SHGUIview> show, int height, float delay, bool replacePrevious = false, float punch = 0f, bool waitForView = false)
    {
        QueueEntry entry = new QueueEntry { show = show, height = height, delay = delay, replacePrevious = replacePrevious, punch = punch, waitForView = waitForView };
        queue.Add(entry);
        return entry;
    }

    public void AddTextToQueue(string text, float delay = 0.1f, char color = 'w', int offset = 0)
    {
        // ChatLeft is read when the line is queued, so a later ShowChatFrames does not shift lines
        // that are already waiting.
        AddMessageToQueue(new SHGUItext(text, offset + ChatLeft(), 0, color, false), 1, delay, false, 0f);
    }

    public void AddTextToQueueCentered(string text, float delay = 0.1f, char color = 'w')
    {
        // GetCenterX gives a screen column, and subtracting x turns it into the console's own
        // coordinates.
        AddMessageToQueue(new SHGUItext(text, SHGUI.current.GetCenterX(text) - x, 0, color, false), 1, delay, false, 0f);
    }

    public void AddTextToQueueCenteredBlinking(string text, float delay = 0.1f, char color = 'w')
    {
        SHGUIblinkview blink = new SHGUIblinkview(0.5f);
        blink.AddSubView(new SHGUItext(text, SHGUI.current.GetCenterX(text) - x, 0, color, false));
        AddMessageToQueue(blink, 1, delay, false, 0f);
    }

    public void AddEmptyLine(float delay = 0.1f)
    {
        AddMessageToQueue(new SHGUIview(), 1, delay, false, 0f);
    }

    /// <summary>
    /// There is no view, so the entry only adds its time to the timer.
    /// </summary>
    public void AddWait(float time)
    {
        Enqueue(null, 0, time);
    }

    public void AddAction(Action action)
    {
        // The action runs when the entry is taken, not when it is added. Returning null places
        // nothing and keeps current, but clears waitForCurrent.
        Enqueue(() =>
        {
            action();
            return null;
        }, 0, 0f);
    }

    // The queue waits for the prompter to type out when waitUntilTyped, then for delay.
    public SHGUIprompter AddPrompterToQueue(string text, float delay = 0.5f, bool waitUntilTyped = true)
    {
        SHGUIprompter prompter = NewPrompter(text);
        // The row count is taken now, after NewPrompter has set the wrap width, so wrapped lines
        // are counted.
        Enqueue(() => prompter, prompter.CountLines(), delay, false, 1f, waitUntilTyped);
        return prompter;
    }

    public SHGUIprompter AddPrompterToQueueFaster(string text, float delay = 0.5f)
    {
        SHGUIprompter prompter = AddPrompterToQueue(text, delay);
        prompter.writingSpeed = 3;
        return prompter;
    }

    // A command line: the prompt, then text the player types with keys.
    public SHGUIprompter AddInteractivePrompterToQueue(string text, string prompt)
    {
        SHGUIprompter prompter = NewPrompter(prompt + "^I" + text + "^I");
        prompter.interactive = true;
        Enqueue(() => prompter, prompter.CountLines(), 0.2f, false, 1f, true);
        return prompter;
    }

    SHGUIprompter NewPrompter(string text)
    {
        SHGUIprompter prompter = new SHGUIprompter(ChatLeft(), 0, 'w');
        // The width between both margins, less one. Setting maxLineLength rewraps the text already
        // read.
        prompter.maxLineLength = SHGUI.current.resolutionX - 2 * ChatLeft() - 1;
        prompter.SetInput(text, true);
        // defaultConsoleCallback is read when ^O runs, so setting it after queuing still takes
        // effect.
        prompter.thisConsoleCallback = () =>
        {
            if (defaultConsoleCallback != null) defaultConsoleCallback();
        };
        return prompter;
    }

    // Chat messages: the other side's on the left, typed out by itself; the player's on the right, typed key by
    // key and sent with a key (ChatOverride: typed for the player; ShowInstant: shown whole).
    public SHGUIguruchatwindow AddOtherMessage(string name, string text)
    {
        return AddChat(name, text, false, false, false);
    }

    public SHGUIguruchatwindow AddMyMessage(string name, string text)
    {
        return AddChat(name, text, true, true, false);
    }

    public SHGUIguruchatwindow AddMyMessageChatOverride(string name, string text)
    {
        return AddChat(name, text, true, false, false);
    }

    public SHGUIguruchatwindow AddMyMessageShowInstant(string name, string text)
    {
        return AddChat(name, text, true, false, true);
    }

    SHGUIguruchatwindow AddChat(string name, string text, bool mine, bool typedByPlayer, bool instant)
    {
        SHGUIguruchatwindow chat = new SHGUIguruchatwindow(null);
        chat.SetWidth(SHGUI.current.resolutionX / 2 - 4);
        chat.SetContent(typedByPlayer ? "^I" + text : text);
        chat.textElement.interactive = typedByPlayer;
        if (typedByPlayer) chat.SetInteractive();
        chat.showInstructions = typedByPlayer;
        Enqueue(() =>
        {
            // Label, position and the onlylast clean-up happen at show time, so nolabels and
            // onlylast commands queued before this entry apply to it.
            chat.SetLabel(noLabels ? "" : name);
            // Player messages sit at the right edge and the other side's messages at the left
            // margin; "- x" converts to console coordinates.
            chat.x = mine ? SHGUI.current.resolutionX - ChatLeft() - chat.width - 2 - x : ChatLeft();
            if (onlyLast)
                for (int i = 0; i < lineViews.Count; i++) if (lineViews[i] is SHGUIguruchatwindow) lineViews[i].Kill();
            if (instant) chat.ShowInstantPunchIn();
            return chat;
        }, chat.height + 1, 0.3f, false, 0f, true);
        return chat;
    }

    public void AddOtherQuit()
    {
        AddTextToQueue("APPscrollconsole.OTHER_LEFT_THE_CHAT".T(), 0.5f, 'z', 0);
    }

    public void AddMyQuit()
    {
        AddTextToQueue("APPscrollconsole.YOU_LEFT_THE_CHAT".T(), 0.5f, 'z', 0);
    }

    // "kill" closes the console, "nolabels" drops the names from later chats, "onlylast" keeps only the newest
    // chat on screen, "inter:<name>" plays that camera effect.
    public void AddControlCommand(string command)
    {
        // The command runs at its place in the queue. Unknown commands do nothing and place
        // nothing.
        Enqueue(() =>
        {
            if (command == "kill") Kill();
            else if (command == "nolabels") noLabels = true;
            else if (command == "onlylast") onlyLast = true;
            else if (command.StartsWith("inter:")) CameraEffectsManager.Instance[command.Substring(6)].Play();
            return null;
        }, 0, 0f);
    }

    // Lines shown instead of leaving when the chat can't be skipped.
    public void AddCustomSkipMessage(string message)
    {
        customSkipMessages.Add(message);
    }

    public void ShowChatFrames()
    {
        chatFrames = true;
        // Two rows are given up for the frame's top and bottom edges, and Show then starts lines
        // at row 1.
        maxlines = SHGUI.current.resolutionY - 2;
        if (frame == null)
        {
            // Added at the bottom so lines draw over the frame. The frame and instructions are
            // made once and only shown or hidden afterwards.
            frame = AddSubViewBottom(new SHGUIframe(0, 0, SHGUI.current.resolutionX - 1, SHGUI.current.resolutionY - 1, 'z', null));
            instructions = AddSubView(new SHGUItext("", 0, SHGUI.current.resolutionY - 1, 'z', false)) as SHGUItext;
        }
        frame.hidden = false;
        instructions.hidden = false;
    }

    public void HideChatFrames()
    {
        chatFrames = false;
        maxlines = SHGUI.current.resolutionY;
        if (frame != null)
        {
            frame.hidden = true;
            instructions.hidden = true;
        }
    }

    // The frame shows only the leave instruction (also without chat frames).
    public void ShowOnlyQuitInstructions()
    {
        onlyQuitInstructions = true;
        if (instructions == null) instructions = AddSubView(new SHGUItext("", 0, SHGUI.current.resolutionY - 1, 'z', false)) as SHGUItext;
        instructions.hidden = false;
    }

    int ChatLeft()
    {
        // With frames on, text keeps two cells clear of the left border.
        return chatFrames ? 2 : 0;
    }

    // Ends the running entry and the current wait at once.
    public void FastForward()
    {
        SHGUIprompter prompter = current as SHGUIprompter;
        if (prompter != null) prompter.Finish();
        SHGUIguruchatwindow chat = current as SHGUIguruchatwindow;
        // Chats the player types are left alone, because their text only advances with keys.
        // Prompters finish even when they are interactive.
        if (chat != null && !chat.textElement.interactive) chat.textElement.Finish();
        timer = 0f;
    }

    public override void Update()
    {
        base.Update();
        // Runs before the fadingOut check, so the instruction line keeps updating while the
        // console fades.
        UpdateInstructions();
        if (fadingOut) return;
        if (CurrentBusy()) return;
        timer -= Time.unscaledDeltaTime;
        // Zero-delay entries come out in the same frame. For example, timer -0.02 followed by an
        // entry with delay 0.1 leaves 0.08 before the next one.
        while (timer <= 0f && queue.Count > 0 && !fadingOut)
        {
            QueueEntry entry = queue[0];
            queue.RemoveAt(0);
            Show(entry);
            timer += entry.delay;
            // Stops right after a view the queue must wait for, even if time is left over.
            if (CurrentBusy()) return;
        }
        if (killOnEmptyQueue && isEmptyAndFinished && !fadingOut) Kill();
    }

    void Show(QueueEntry entry)
    {
        SHGUIview view = entry.show != null ? entry.show() : null;
        waitForCurrent = entry.waitForView;
        if (view == null) return;
        current = view;
        int top = chatFrames ? 1 : 0;
        // A replacement takes the last line's row and adds no rows. Without a previous line, the
        // view is placed normally.
        if (entry.replacePrevious && lineViews.Count > 0)
        {
            SHGUIview last = lineViews[lineViews.Count - 1];
            view.y = last.y;
            last.KillInstant();
            lineViews.RemoveAt(lineViews.Count - 1);
        }
        else
        {
            view.y = top + lines;
            lines += entry.height;
        }
        lineViews.Add(view);
        AddSubView(view);
        view.PunchIn(entry.punch);
        if (lines > maxlines)
        {
            int shift = lines - maxlines;
            lines = maxlines;
            // Walks backwards so RemoveAt does not skip the next view. The new view is moved but
            // never removed.
            for (int i = lineViews.Count - 1; i >= 0; i--)
            {
                lineViews[i].y -= shift;
                if (lineViews[i].y < top + killBelowThisY && lineViews[i] != view)
                {
                    lineViews[i].KillInstant();
                    lineViews.RemoveAt(i);
                }
            }
        }
    }

    void UpdateInstructions()
    {
        if (instructions == null) return;
        // The override string wins over the localized key.
        string leave = leaveChatOverrideString ?? LocalizationManager.Instance.GetLocalized(leaveChatLocalizedString);
        string text = skippable || onlyQuitInstructions ? leave : "";
        // The text is re-placed only when it changes.
        if (instructions.text != text)
        {
            instructions.text = text;
            instructions.x = SHGUI.current.resolutionX - 2;
            instructions.GoFromRight();
        }
    }

    // Esc leaves a skippable chat; otherwise it shows one of the custom skip messages. Other keys go to the
    // chat or prompter on screen.
    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;
        // Esc with neither skippable nor any custom messages falls through to the current view
        // like any other key.
        if (key == SHGUIinput.esc && (skippable || customSkipMessages.Count > 0))
        {
            if (skippable) Kill();
            else ShowSkipMessage();
        }
        else if (current != null && !current.remove && key != SHGUIinput.none)
        {
            current.ReactToInputKeyboard(key);
        }
        // Clears Unity's input state after every key, so the same press reads as released
        // elsewhere for the rest of the frame.
        if (resetInputAxes) Input.ResetInputAxes();
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut) return;
        // Only clicks are passed on; hovering and scrolling are ignored.
        if (clicked && current != null && !current.remove) current.ReactToInputMouse(x, y, clicked, scroll);
    }

    void ShowSkipMessage()
    {
        // Only one skip popup shows at a time; the earlier one is removed at once.
        if (skipPopup != null) skipPopup.KillInstant();
        // This is reached only with at least one message. The upper bound is exclusive, so any
        // message can be picked.
        string text = customSkipMessages[UnityEngine.Random.Range(0, customSkipMessages.Count)];
        skipPopup = new SHGUItempview(1f);
        skipPopup.AddSubView(new SHGUItext(text, SHGUI.current.resolutionX - 2, SHGUI.current.resolutionY - 1, 'r', true).GoFromRight());
        AddSubView(skipPopup);
        skipPopup.PunchIn(0f);
        SHGUI.current.PlaySound(SHGUIsound.noescape);
    }
}
