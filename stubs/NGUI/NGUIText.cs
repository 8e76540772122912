// Stand-in for NGUI: NGUIText, colour encoding in text and text measuring. Measuring uses a
// plain metric (half the font size for single-byte characters, the full size for others).
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public static int fontSize = 16;
    public static int spacingX = 0;
    public static int spacingY = 0;
    public static bool encoding = true;
    public static int maxLines = 0;
    public static int rectWidth = 1000000;

    /// <summary>Colour as six hex digits, RRGGBB.</summary>
    public static string EncodeColor(Color c) { return EncodeColor24(c); }

    public static string EncodeColor24(Color c)
    {
        int i = 0xFFFFFF & (ColorToInt(c) >> 8);
        return i.ToString("X6");
    }

    static int ColorToInt(Color c)
    {
        int retVal = 0;
        retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f) << 24;
        retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f) << 16;
        retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f) << 8;
        retVal |= Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f);
        return retVal;
    }

    static int HexToDecimal(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
        return 0xF;
    }

    /// <summary>Reads RRGGBB at offset in text; alpha is 1.</summary>
    public static Color ParseColor24(string text, int offset)
    {
        int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
        int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
        int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
        float f = 1f / 255f;
        return new Color(f * r, f * g, f * b);
    }

    static bool IsHex(char ch)
    {
        return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    /// <summary>Length of the encoding tag at index, or 0 when none starts there.</summary>
    static int SymbolLength(string text, int index)
    {
        if (text[index] != '[') return 0;
        int close = text.IndexOf(']', index);
        if (close < 0) return 0;
        string inner = text.Substring(index + 1, close - index - 1);
        switch (inner)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
                return close - index + 1;
        }
        if (inner.StartsWith("url=")) return close - index + 1;
        if (inner.Length == 6 || inner.Length == 8)
        {
            for (int i = 0; i < inner.Length; ++i) if (!IsHex(inner[i])) return 0;
            return close - index + 1;
        }
        return 0;
    }

    /// <summary>Text without its colour and style tags.</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int len = SymbolLength(text, i);
            if (len > 0) { i += len; continue; }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }

    /// <summary>Size of the text with the current settings, wrapped at rectWidth.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripSymbols(text);
        float maxWidth = 0f;
        float lineWidth = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                maxWidth = Mathf.Max(maxWidth, lineWidth);
                lineWidth = 0f;
                ++lines;
                continue;
            }
            float w = (ch < 128 ? fontSize * 0.5f : fontSize) + spacingX;
            if (lineWidth > 0f && lineWidth + w > rectWidth)
            {
                maxWidth = Mathf.Max(maxWidth, lineWidth);
                lineWidth = 0f;
                ++lines;
            }
            lineWidth += w;
        }
        maxWidth = Mathf.Max(maxWidth, lineWidth);
        if (maxLines > 0 && lines > maxLines) lines = maxLines;
        return new Vector2(maxWidth, lines * fontSize + (lines - 1) * spacingY);
    }
}
