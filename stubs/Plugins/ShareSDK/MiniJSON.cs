// Stand-in for the MiniJSON encoder that ships with ShareSDK (plug-in not available here).
using System.Collections;
using System.Globalization;
using System.Text;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// Only encoding is here; ShareSDK's MiniJSON also parses text with jsonDecode.
    /// </summary>
    public class MiniJSON
    {
        // Dictionaries, lists, strings, numbers, booleans and null; anything else as its string.
        public static string jsonEncode(object json)
        {
            StringBuilder sb = new StringBuilder();
            Encode(json, sb);
            return sb.ToString();
        }

        private static void Encode(object value, StringBuilder sb)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                EncodeString((string)value, sb);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                IDictionary dict = (IDictionary)value;
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first)
                        sb.Append(',');
                    EncodeString(entry.Key.ToString(), sb);
                    sb.Append(':');
                    Encode(entry.Value, sb);
                    first = false;
                }
                sb.Append('}');
            }
            else if (value is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IList)value)
                {
                    if (!first)
                        sb.Append(',');
                    Encode(item, sb);
                    first = false;
                }
                sb.Append(']');
            }
            else if (value is char)
            {
                EncodeString(value.ToString(), sb);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                sb.Append(((System.IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else
            {
                EncodeString(value.ToString(), sb);
            }
        }

        private static void EncodeString(string str, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
