// Replacement for NGUI's NGUIText (outside plug-in), written from the game's calls.
using System.Text;

public static class NGUIText
{
    // Removes the colour codes: [rrggbb], [rrggbbaa] and [-].
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text ?? string.Empty;
        StringBuilder sb = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            int skip = SymbolLength(text, i);
            if (skip > 0)
            {
                i += skip;
                continue;
            }
            sb.Append(text[i]);
            i++;
        }
        return sb.ToString();
    }

    static int SymbolLength(string text, int i)
    {
        if (text[i] != '[')
            return 0;
        if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
            return 3;
        foreach (int digits in new[] { 6, 8 })
        {
            int end = i + 1 + digits;
            if (end >= text.Length || text[end] != ']')
                continue;
            bool hex = true;
            for (int k = i + 1; k < end && hex; k++)
                hex = System.Uri.IsHexDigit(text[k]);
            if (hex)
                return digits + 2;
        }
        return 0;
    }
}
