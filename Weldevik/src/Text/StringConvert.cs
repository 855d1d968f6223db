namespace Weldevik.Text;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Provides string conversions for cross-platform cross-culture compatibility.
/// </summary>
public class StringConvert
{
    #region STATIC

    /// <summary>
    /// Maps each look-alike punctuation character to the plain mark that heads its row in the
    /// static constructor. Every plain mark also maps to itself, so a lookup never turns an already
    /// plain character into something else.
    /// </summary>
    private static readonly SortedList<char, char> _latin2CharMap;

    static StringConvert()
    {
        // Built once in the static constructor and only read afterwards, which is what lets
        // concurrent readers share it.
        _latin2CharMap = [];

        // The first character of each row is the target and the rest are its variants. A variant
        // that appears in two rows ('‚' in the single-quotes and comma rows) maps to the later row.
        List<char[]> map =
        [
            /* exclamation */
            ['!', '¡', '‼', '！', '﹗'],
            /* question */
            ['?', '¿', '﹖'],
            /* single-quotes */
            ['\'', '‘', '’', '‚', '‛', '＇'],
            /* double-quotes */
            ['"', '“', '”', '„', '‟', '＂'],
            /* hyphen */
            ['-', '‐', '‑', '‒', '–', '—', '―', '－'],
            /* underscore */
            ['_', '＿'],
            /* period */
            ['.', '．', '﹒'],
            /* separator dot */
            ['·', '•', '‧', '⁃'],
            /* comma */
            [',', '‚', '，', '﹐', '﹑'],
            /* colon */
            [':', '：', '﹕'],
            /* semicolon */
            [';', '；', '﹔'],
            /* lefparenthesis */
            ['(', '（', '﹙'],
            /* rightparenthesis */
            [')', '）', '﹚'],
            /* leftsquarebracket */
            ['[', '［', '﹝'],
            /* rightsquarebracket */
            [']', '］', '﹞'],
            /* leftcurvedbracket */
            ['{', '｛', '﹛'],
            /* rightcurvedbracket */
            ['}', '｝', '﹜']
        ];

        // Assignment through the indexer replaces an existing entry rather than throwing on a
        // duplicate key, which is why repeated characters across rows are tolerated.
        foreach (char[] map_char_line in map)
        {
            char key = map_char_line[0];
            // The key is also in the row itself, so the ForEach below writes it again; the result
            // is the same self-mapping.
            _latin2CharMap[key] = key;

            map_char_line.ForEach(x => _latin2CharMap[x] = key);
        }
    }

    /// <summary>
    /// Converts a unicode character to a latin1 compatible character.
    /// </summary>
    /// <param name="value">Unicode character to convert.</param>
    /// <returns>Return latin1 version of the character or the input value.</returns>
    public static char ConvertToLatin1(char value)
    {
        // Characters with no entry pass through unchanged, so the output always has the same
        // length as the input.
        return _latin2CharMap.TryGetValue(value, out char result) ? result : value;
    }

    /// <summary>
    /// Converts a unicode string to a latin1 compatible string.
    /// </summary>
    /// <param name="value">Unicode string to convert.</param>
    /// <returns>Return latin1 version of the string or null if value was null.</returns>
    public static string? ConvertToLatin1(string? value)
    {
        // Each UTF-16 unit is mapped on its own, so surrogate halves pass through untouched
        // because no row contains them.
        return value == null ? null : new string([.. value.Select(ConvertToLatin1)]);
    }

    #endregion STATIC
}
