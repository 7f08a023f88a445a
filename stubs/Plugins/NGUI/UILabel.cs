// Stand-in for NGUI's UILabel (NGUI not available here).
using System.Text;

public class UILabel : UIWidget
{
    public string text = "";
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public int overflowWidth;
    public int fontSize = 16;

    // No font exists here: every character takes one fontSize-wide cell, so a line holds
    // width / fontSize characters and the height holds height / fontSize lines (at least one of each).
    // Returns false when the text does not fit; final then holds the lines that fit.
    public bool Wrap(string text, out string final, int height)
    {
        int perLine = System.Math.Max(1, width / fontSize);
        int maxLines = System.Math.Max(1, height / fontSize);
        StringBuilder sb = new StringBuilder();
        int lines = 1;
        int column = 0;
        foreach (char ch in text)
        {
            if (ch == '\n' || column == perLine)
            {
                if (lines == maxLines)
                {
                    final = sb.ToString();
                    return false;
                }
                sb.Append('\n');
                lines++;
                column = 0;
                if (ch == '\n')
                    continue;
            }
            sb.Append(ch);
            column++;
        }
        final = sb.ToString();
        return true;
    }
}
