/*
 * Extension methods that append text to a StringBuilder, ending each line with a CRLF break. The
 * Indent variants prefix spaces for the shared StringExtension.Indent level. Callers change that
 * static level to nest output, and every builder reads the same value.
 */
using System.Text;

using static StringExtension;
public static class StringBuilderExtension
{
    
    /// <summary>
    /// Adds the indent but no line break.
    /// </summary>
    public static StringBuilder IndentAppend(this StringBuilder sb, string value)
    {
        return sb.Append(GetIndent(Indent)).Append(value);
    }

    public static StringBuilder AppendLineWindows(this StringBuilder sb, string value) {
        return sb.Append(value).Append(WindowNewLine);
    }

    /// <summary>
    /// The one- to four-argument overloads add no indent, only the line break after the formatted
    /// text.
    /// </summary>
    public static StringBuilder AppendLineWindowsFormat(this StringBuilder sb, string value, object p1)
    {
        return sb.AppendFormat(value, p1).Append(WindowNewLine);
    }
    public static StringBuilder AppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2)
    {
        return sb.AppendFormat(value, p1,p2).Append(WindowNewLine);
    }
    public static StringBuilder AppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3)
    {
        return sb.AppendFormat(value, p1, p2, p3).Append(WindowNewLine);
    }
    public static StringBuilder AppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3, object p4)
    {
        return sb.AppendFormat(value, p1, p2, p3,p4).Append(WindowNewLine);
    }

    /// <summary>
    /// Unlike the shorter overloads of this name, the five-argument one also prefixes the current
    /// indent.
    /// </summary>
    public static StringBuilder AppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3, object p4, object p5)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1, p2, p3, p4,p5).Append(WindowNewLine);
    }

    public static StringBuilder IndentAppendLineWindows(this StringBuilder sb, string value)
    {
        // With Indent 2 and value "x", this appends eight spaces, "x", then "\r\n".
        return sb.Append(GetIndent(Indent)).Append(value).Append(WindowNewLine);
    }

    public static StringBuilder IndentAppendLineWindowsFormat(this StringBuilder sb, string value, object p1)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1).Append(WindowNewLine);
    }
    public static StringBuilder IndentAppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1, p2).Append(WindowNewLine);
    }
    public static StringBuilder IndentAppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1, p2, p3).Append(WindowNewLine);
    }
    public static StringBuilder IndentAppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3, object p4)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1, p2, p3, p4).Append(WindowNewLine);
    }
    public static StringBuilder IndentAppendLineWindowsFormat(this StringBuilder sb, string value, object p1, object p2, object p3, object p4, object p5)
    {
        return sb.Append(GetIndent(Indent)).AppendFormat(value, p1, p2, p3, p4, p5).Append(WindowNewLine);
    }
    /// <summary>
    /// Appends only the CRLF, giving an empty line.
    /// </summary>
    public static StringBuilder AppendLineWindows(this StringBuilder sb)
    {
        return sb.Append(WindowNewLine);
    }
}
