using System.Text;
using UnityEngine;

/// <summary>
/// Sets a label's text broken into lines at spaces, so that a word is never split across two lines
/// of the label's width. Text without spaces, or a single word wider than the label, is left for the
/// label to break as it does.
/// </summary>
public static class WordwrapUtil
{
    public static void WrappedUILabel(UILabel label, string text)
    {
        if (label == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(text))
        {
            label.text = text;
            return;
        }
        label.UpdateNGUIText();
        // Measure each line unbroken and compare it with the label's own width.
        NGUIText.rectWidth = 1000000;
        int width = label.width;
        StringBuilder result = new StringBuilder(text.Length + 8);
        string[] paragraphs = text.Split('\n');
        for (int p = 0; p < paragraphs.Length; ++p)
        {
            if (p > 0)
            {
                result.Append('\n');
            }
            string[] words = paragraphs[p].Split(' ');
            string line = words[0];
            for (int w = 1; w < words.Length; ++w)
            {
                string candidate = line + " " + words[w];
                if (line.Length > 0 && NGUIText.CalculatePrintedSize(candidate).x > width)
                {
                    result.Append(line).Append('\n');
                    line = words[w];
                }
                else
                {
                    line = candidate;
                }
            }
            result.Append(line);
        }
        label.text = result.ToString();
    }
}
