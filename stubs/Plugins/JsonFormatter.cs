// Stand-in for the JsonFormatter helper (plug-in not available here).
using System.Text;

public static class JsonFormatter
{
    // Puts each member and element on its own line, indented by a tab a level; strings are kept as they are.
    public static string PrettyPrint(string input)
    {
        StringBuilder sb = new StringBuilder();
        int depth = 0;
        bool inString = false;
        bool escaped = false;
        foreach (char ch in input)
        {
            if (inString)
            {
                sb.Append(ch);
                if (escaped)
                    escaped = false;
                else if (ch == '\\')
                    escaped = true;
                else if (ch == '"')
                    inString = false;
                continue;
            }
            switch (ch)
            {
                case '"':
                    inString = true;
                    sb.Append(ch);
                    break;
                case '{':
                case '[':
                    depth++;
                    sb.Append(ch).Append('\n').Append('\t', depth);
                    break;
                case '}':
                case ']':
                    depth--;
                    sb.Append('\n').Append('\t', depth).Append(ch);
                    break;
                case ',':
                    sb.Append(ch).Append('\n').Append('\t', depth);
                    break;
                case ':':
                    sb.Append(": ");
                    break;
                case ' ':
                case '\t':
                case '\n':
                case '\r':
                    break;
                default:
                    sb.Append(ch);
                    break;
            }
        }
        return sb.ToString();
    }
}
