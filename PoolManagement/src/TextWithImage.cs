using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text block built line by line: each line's parts are joined with spaces and the lines shown
/// one below the other in Text (this object's Text when none is set).
/// </summary>
public class TextWithImage : MonoBehaviour
{
    public Text Text;

    private readonly List<string> lines = new List<string>();

    private Text Target
    {
        get
        {
            if (Text == null)
            {
                Text = GetComponent<Text>();
            }
            return Text;
        }
    }

    public void Clear()
    {
        lines.Clear();
        Refresh();
    }

    public void AddLine(string[] parts)
    {
        lines.Add(parts == null ? string.Empty : string.Join(" ", parts));
        Refresh();
    }

    private void Refresh()
    {
        if (Target != null)
        {
            Target.text = string.Join("\n", lines);
        }
    }
}
