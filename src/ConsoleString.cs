/*
 * Builds a console script string by chaining appends to one private buffer, mixing plain text with
 * caret-prefixed control tokens that carry a letter and an optional number or color argument;
 * GetText returns the accumulated string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsoleString
{
    private string TEXT = "";

    public ConsoleString Add(string text)
    {
        TEXT += text;
        return this;
    }

    public ConsoleString AddLine(string text)
    {
        TEXT += text + "\n";
        return this;
    }

    public ConsoleString NewLine()
    {
        TEXT += "\n";
        return this;
    }

    public ConsoleString TypingInput()
    {
        TEXT += "^I";
        return this;
    }

    public ConsoleString DelayLongPersistant(int x)
    {
        TEXT += "^M" + x;
        return this;
    }

    public ConsoleString DelayPersistant(int x)
    {
        TEXT += "^m" + x;
        return this;
    }

    public ConsoleString Wait(int x)
    {
        TEXT += "^w" + x;
        return this;
    }

    public ConsoleString WaitLong(int x)
    {
        TEXT += "^W" + x;
        return this;

    }

    public ConsoleString Color(string c)
    {
        TEXT += "^C" + c;
        return this;
    }

    public string GetText()
    {
        return TEXT;
    }

    public ConsoleString AddDialogueLineOther(string name, string text)
    {
        TEXT += "^Cb" + text + "\n";
        return this;
    }

    public ConsoleString AddDialogueLineMine(string name, string text)
    {
        TEXT += "^Cw^I" + text + "^I\n";
        return this;
    }

    public ConsoleString AddCommandInputLine(string text)
    {
        // Same shape as AddDialogueLineMine, with a >: prompt ahead of the first ^I.
        TEXT += "^Cw>:^I" + text + "^I\n";
        return this;
    }
}
