using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What WarningGUI shows: text lines (each line given as parts) and buttons. While shown,
/// closeAction closes it, optionally after showing a finish text.
/// </summary>
public class Warning
{
    public class Button
    {
        public string text;
        public Sprite sprite;
        public Action action;
    }

    public List<string[]> lines = new List<string[]>();
    public List<Button> buttons = new List<Button>();
    public Action<string> closeAction;

    public void AddLine(params string[] parts)
    {
        lines.Add(parts);
    }

    public void AddButton(string text, Action action, Sprite sprite = null)
    {
        buttons.Add(new Button { text = text, action = action, sprite = sprite });
    }
}
