// Replacement for NGUI's UITextList (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UITextList : MonoBehaviour
{
    internal int maxLines = 50;
    internal readonly List<string> lines = new List<string>();

    // Appends a line (dropping the oldest past maxLines); the object's label shows the lines.
    public void Add(string text)
    {
        lines.Add(text ?? string.Empty);
        while (lines.Count > maxLines)
            lines.RemoveAt(0);
        UILabel label = GetComponent<UILabel>();
        if (label != null)
            label.text = string.Join("\n", lines);
    }
}
