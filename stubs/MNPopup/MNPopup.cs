// Stand-in for Mobile Native Popups' MNPopup (Stan's Assets): the popup's title, message and buttons go to the console.
using System;
using System.Collections.Generic;

public class MNPopup
{
    private readonly string title;
    private readonly string message;
    private readonly List<string> actions = new List<string>();

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action callback)
    {
        actions.Add(title);
    }

    public void AddDismissListener(Action callback)
    {
    }

    public void Show()
    {
        Console.WriteLine("[Popup] " + title + ": " + message + (actions.Count > 0 ? " [" + string.Join("] [", actions) + "]" : string.Empty));
    }
}
