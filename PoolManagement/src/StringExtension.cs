/*
 * String and line-list helpers, mainly for generating and editing text such as lines of code.
 * Indent and GetIndent hold the shared indentation used by StringBuilderExtension. The list
 * methods find lines by substring and replace, insert or remove them in place, while Format caches
 * string.Format results per format and number.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class StringExtension
{
    public const string WindowNewLine = "\r\n";
    public const string UnixNewLine = "\n";

    /// <summary>
    /// Created on first use by the property below, and its entries are kept for the program's
    /// lifetime.
    /// </summary>
    static Dictionary<int, string> s_IndentStringCache;

    static Dictionary<int, string> IndentStringCache
    {
        get {
            if (s_IndentStringCache == null) {
                s_IndentStringCache = new Dictionary<int, string>();
            }

            return s_IndentStringCache;
        }
    }

    /// <summary>
    /// Shared, mutable indent level read by the StringBuilder helpers.
    /// </summary>
    public static int Indent = 0;

    /// <summary>
    /// Each level is four spaces, e.g. level 3 gives twelve. Each level's string is built once and
    /// then served from the cache, and a negative level gives an empty string.
    /// </summary>
    public static string GetIndent(int indentLevel)
    {
        string ret;
        if (IndentStringCache.TryGetValue(indentLevel, out ret) == false)
        {
            ret = string.Empty;
            for (int i = 0; i < indentLevel * 4; i++)
            {
                ret += " ";
            }
            IndentStringCache.Add(indentLevel, ret);
        }

        return ret;
    }

    /// <summary>
    /// Empty input, as well as null, returns the fallback.
    /// </summary>
    public static string IfNull(this string input, string ifnull)
    {
        return string.IsNullOrEmpty(input) ? ifnull : input;
    }

    /// <summary>
    /// Collects the text between each left marker and the next right marker, then scans on after
    /// each match. For example, "a&lt;x&gt;b&lt;y&gt;" with "&lt;" and "&gt;" gives "x" and "y", or
    /// "&lt;x&gt;" and "&lt;y&gt;" with includePatterns. A left marker with no right marker after
    /// it stops the scan.
    /// </summary>
    public static List<string> Matches(this string input, string leftMatch, string rightMatch, bool includePatterns = false)
    {
        List<string> matches = new List<string>();

        int leftMatchLength = leftMatch.Length;
        int rightMatchLength = rightMatch.Length;

        int index1 = 0;
        int index2 = 0;

        int index3 = -1;
        while ((index3 = input.IndexOf(leftMatch, index1)) > -1)
        {
            index2 = input.IndexOf(rightMatch, index3 + leftMatchLength);

            if (index2 > 0)
            {
                // The start skips the left marker unless patterns are kept. The length is the span
                // from the left marker's start to the right marker's start, minus the left marker
                // or plus the right one.
                matches.Add(input.Substring(index3 + (includePatterns ? 0 : leftMatchLength), index2 - index3 + (includePatterns ? rightMatchLength : -leftMatchLength)));
                index1 = index2 + rightMatchLength;
            }
            else
            {
                break;
            }
        }

        return matches;
    }

    public static string ReplaceFirst(this string input, string search, string replace)
    {
        // Only the first occurrence is replaced, and no match returns the input unchanged.
        int index = input.IndexOf(search);
        if (index < 0)
            return input;

        string result = input.Substring(0, index) + replace + input.Substring(index + search.Length);
        return result;
    }


    public static byte[] ToUTF8Bytes(this string s)
    {
        return System.Text.Encoding.UTF8.GetBytes(s);
    }

    public static int Count(this string s, char c)
    {
        int count = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i].Equals(c))
            {
                count++;
            }
        }

        return count;
    }
    public static string Wrap(this string input, int lineLength, string newLineSeparator = "\n")
    {
        // Input in which every line is already shorter than lineLength is returned as is.
        string[] lines = input.Split(new string[] { newLineSeparator },System.StringSplitOptions.None);

        if (lines.All(line => line.Length < lineLength))
        {
            return input;
        }

        // Existing breaks become spaces and the text is refilled word by word. For example, "aaa
        // bbb ccc" with lineLength 10 gives "aaa bbb", a break, then "ccc". New breaks come from
        // AppendLine, that is Environment.NewLine, not newLineSeparator.
        string[] words = input.Replace(newLineSeparator, " ").Split(' ');
        StringBuilder lines2 = new StringBuilder(input.Length);
        int currentLineLength = 0;

        foreach (string word in words)
        {
            // Each word is counted with one separator space, even at the start of a line.
            if (currentLineLength + (1 + word.Length) > lineLength)
            {
                // Overflow
                lines2.AppendLine().Append(word);
                currentLineLength = word.Length;
            } else
            {
                if (currentLineLength != 0)
                {
                    lines2.Append(" ");
                    currentLineLength++;
                }
                lines2.Append(word);
                currentLineLength += word.Length;
            }
        }

        return lines2.ToString();
    }

    /// <summary>
    /// Replaces the whole line, not just the match. Without findAll, only the first matching line
    /// changes.
    /// </summary>
    public static void ReplaceWithLine(this List<string> lines, string searched, string newValue, bool findAll = false)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].Contains(searched))
            {
                lines[i] = newValue;
                if (findAll == false)
                {
                    break;
                }
            }
        }
    }

    // Insert code before a certain element
    public static void InsertBefore(this List<string> lines, string searchedElement, string insertElement)
    {
        // Searches from the end, so the last line containing the element is the anchor.
        bool found = false;
        int index = lines.Count - 1;
        while (index >= 0 && found == false)
        {
            if (lines[index].Contains(searchedElement))
            {
                found = true;
            } else
            {
                index--;
            }
        }

        if (found == false)
        {
            UnityEngine.Debug.LogError("InsertBefore: element not found: " + searchedElement);
            return;
        }

        // We found our element
        // Check if there are multiline
        string[] insertLines = insertElement.Split('\n');
        for (int i = 0; i < insertLines.Length; i++)
        {
            lines.Insert(index + i, insertLines[i]);
        }
    }
    public static void RemoveBetween(this List<string> lines, string start, string end)
    {
        bool found = false;
        bool foundTrailer = false;
        int firstIndex = 0;
        int lastIndex = 0;

        // The scan continues until both markers are seen, and a line that contains start is never
        // tested for end.
        for (int i = 0; i < lines.Count && (foundTrailer == false || found == false); i++)
        {
            if (lines[i].Contains(start))
            {
                found = true;
                firstIndex = i;
            } else if (lines[i].Contains(end))
            {
                foundTrailer = true;
                lastIndex = i;
            }
        }
        if (foundTrailer && found)
        {
            // Removes both marker lines and everything between them, e.g. [x, START, y, END, z]
            // becomes [x, z].
            lines.RemoveRange(firstIndex, lastIndex - firstIndex + 1);
        }
        else
        {
            UnityEngine.Debug.Log("Unable to find element: " + start + " " + end);
        }

    }

    public static void RemoveFromLine(this List<string> lines, string removeElement, bool findAll = false)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].Contains(removeElement))
            {
                // Splitting on the element and joining the pieces removes every occurrence within
                // that line.
                string[] str = lines[i].Split(new string[] { removeElement }, System.StringSplitOptions.RemoveEmptyEntries);
                lines[i] = string.Join(string.Empty, str);
                if (findAll == false)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sixty-five characters, the last being the padding sign.
    /// </summary>
    public const string BASE64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";
    public static string GenerateBase64(int length)
    {
        StringBuilder sb = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            // Random.Range with int arguments excludes the max, so any index from 0 to 64 can be
            // picked, '=' included.
            sb.Append(BASE64[UnityEngine.Random.Range(0, BASE64.Length)]);
        }
        return sb.ToString();
    }

    public static string GenerateUnicode(int length)
    {
        byte[] arr = new byte[length * 2];
        System.Random rnd = new System.Random();

        for (int i = 0; i < length * 2; i += 2)
        {
            // Next returns 0 to 0xD7FE, which stays below the surrogate range beginning at 0xD800,
            // so every byte pair decodes to one character.
            int rndLetter = rnd.Next(0xD7FF); // 0 to 55,295 Unicode data code area
            arr[i + 1] = (byte)((rndLetter & 0xFF00) >> 8); // MSB (Y) 
            // Encoding.Unicode is little-endian UTF-16, so the low byte goes first.
            arr[i] = (byte)(rndLetter & 0x00FF); // LSB (X) 

        }
        return System.Text.Encoding.Unicode.GetString(arr);
    }

    public static bool ContainsFast(this string input, string searched, bool ignoreCase = false)
    {
        // Uses ordinal comparison, so the result does not depend on culture.
        return input.IndexOf(searched, ignoreCase ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal) >= 0;
    }

    public static bool ContainsAll(this string input, bool ignoreCase = false, params string[] searchedStrings)
    {
        // With no search strings this returns true, even for null or empty input.
        for (int i = 0; i < searchedStrings.Length; i++)
        {
            if (string.IsNullOrEmpty(input) || input.ContainsFast(searchedStrings[i], ignoreCase) == false)
            {
                return false;
            }
        }
        return true;
    }

    public static bool ContainsAny(this string input, bool ignoreCase, params string[] searchedStrings)
    {
        // Null or empty input never contains anything here.
        if (string.IsNullOrEmpty(input))
        {
            return false;
        }
        for (int i = 0; i < searchedStrings.Length; i++)
        {
            if (input.ContainsFast(searchedStrings[i], ignoreCase))
            {
                return true;
            }
        }
        return false;
    }

    public static int WordCount(this string input)
    {
        // Splits only on the space character, so tabs and line breaks don't separate words.
        return input.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries).Length;
    }

    public static string AddSpacesToColumnName(this string columnCaption)
    {
        if (string.IsNullOrEmpty(columnCaption) || columnCaption.Length < 2)
        {
            return columnCaption;
        }

        StringBuilder b = new StringBuilder(columnCaption.Length * 2);
        b.Append(columnCaption[0]);
        int i = 1;
        for (; i < columnCaption.Length - 1; i++)
        {
            // A space goes before an uppercase letter that follows a non-uppercase one. So
            // "MaxValue" gives "Max Value", while runs like "HTTP" stay together.
            if (char.IsUpper(columnCaption[i]) && !char.IsUpper(columnCaption[i - 1]))
                b.Append(' ');
            b.Append(columnCaption[i]);
        }
        // The last character is appended without the check, so "AbC" stays "AbC".
        b.Append(columnCaption[i]);
        return b.ToString();
    }

    /// <summary>
    /// Removes only the first occurrence, and no match returns the input unchanged.
    /// </summary>
    public static string Remove(this string input, string removeme)
    {
        int index = input.IndexOf(removeme);
        if (index == -1)
        {
            return input;
        }
        return input.Remove(index, removeme.Length);
    }

    public static string ToCSharpIdentifier(this string input)
    {
        StringBuilder sb = new StringBuilder(input.Length);

        for (int i = 0, end = input.Length; i < end; i++)
        {
            char c = input[i];

            // Only ASCII letters and digits are kept, and everything else, including non-ASCII
            // letters, becomes '_'. For example, "my-var 1" gives "my_var_1". A leading digit is
            // kept as is.
            if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
            {
                sb.Append(c);
            }
            else
            {
                sb.Append('_');
            }
        }
        return sb.ToString();
    }

    public static string Between(this string input, string leftDelimiter, string rightDelimiter)
    {
        // Uses the first occurrence of each delimiter, e.g. "a[bc]d" with "[" and "]" gives "bc".
        var left = input.IndexOf(leftDelimiter) + leftDelimiter.Length;
        var right = input.IndexOf(rightDelimiter);
        return input.Substring(left, right - left);
    }

    public static string ToLowerFirstChar(this string input)
    {
        // Empty input throws IndexOutOfRangeException.
        return char.ToLowerInvariant(input[0]) + input.Substring(1); // Lower first char
    }

    public static string ToUpperFirstChar(this string input)
    {
        return char.ToUpperInvariant(input[0]) + input.Substring(1);  // Upper first char
    }
    
    // StringFormat optimization.

    struct Index
    {
        public readonly int number;
        public readonly string format;

        private readonly int hashCode;

        public Index(string format, int number)
        {
            this.number = number;
            this.format = format;

            // The hash is precomputed. Number 0 gives 0 for every format, which only crowds
            // buckets, since Equals still tells keys apart.
            this.hashCode = number * format.GetHashCode();
        }

        public bool Equals(Index other)
        {
            return this.number == other.number && this.format == other.format;
        }

        public override int GetHashCode()
        {
            return this.hashCode;
        }

        public string GetString()
        {
            return string.Format(format, number);
        }
    }

    /// <summary>
    /// Lets the dictionary use Index's typed Equals and its stored hash.
    /// </summary>
    class IndexComparer : IEqualityComparer<Index>
    {
        public bool Equals(Index x, Index y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(Index x)
        {
            return x.GetHashCode();
        }
    }

    private static Dictionary<Index, string> s_stringTable;

    static Dictionary<Index, string> stringTable
    {
        get {
            return s_stringTable ?? (s_stringTable = new Dictionary<Index, string>(new IndexComparer()));
        }
    }

    /// <summary>
    /// Each distinct pair of format and number is formatted once and its string reused. Entries are
    /// never removed.
    /// </summary>
    public static string Format(string format, int number)
    {
        var index = new Index(format, number);

        string str;

        if (!stringTable.TryGetValue(index, out str))
        {
            str = index.GetString();

            stringTable.Add(index, str);
        }
        return str;
    }


}
