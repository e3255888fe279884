// Replacement for NGUI's UILabel (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UILabel : UIWidget
{
    string m_Text = string.Empty;
    int m_FontSize = 20;
    UIFont m_Font;

    public string text
    {
        get { return m_Text; }
        set { string v = value ?? string.Empty; if (v != m_Text) { m_Text = v; MarkAsChanged(); } }
    }

    public int fontSize
    {
        get { return m_FontSize; }
        set { m_FontSize = value; MarkAsChanged(); }
    }

    public UIFont bitmapFont
    {
        get { return m_Font; }
        set { m_Font = value; MarkAsChanged(); }
    }

    // Plain metrics: each character is half the font size wide, each line the font size high.
    public Vector2 printedSize
    {
        get
        {
            string shown = NGUIText.StripSymbols(m_Text);
            if (shown.Length == 0)
                return Vector2.zero;
            string[] lines = shown.Split('\n');
            int longest = 0;
            foreach (string line in lines)
                if (line.Length > longest)
                    longest = line.Length;
            return new Vector2(longest * m_FontSize * 0.5f, lines.Length * m_FontSize);
        }
    }
}
