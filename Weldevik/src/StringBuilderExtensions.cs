using System.Text;

namespace Weldevik
{
    /// <summary>
    /// Contains extension methods for <see cref="StringBuilder"/> instances.
    /// </summary>
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Removes all leading and trailing characters in the <see cref="StringBuilder"/> instance.
        /// </summary>
        /// <param name="sb">
        /// <see cref="StringBuilder"/> instance.
        /// </param>
        /// <param name="trimChars">
        /// Characters to trim.
        /// </param>
        /// <example>
        /// The sample demonstrates how to trim a <see cref="StringBuilder"/>.
        /// <code language="cs">
        /// <![CDATA[
        /// var sb = new StringBuilder("  abcd  ");
        /// sb.Trim();
        /// trace.Invoke(sb.ToString());
        /// ]]>
        /// </code>
        /// </example>
        public static void Trim(this StringBuilder? sb, params char[] trimChars)
        {
            if (sb is not null && sb.Length > 0)
            {
                // The start is trimmed before the end; both use the same rule, whitespace when no
                // characters are given and only the given characters otherwise.
                sb.TrimStart(x => IsWhiteSpaceOrTrimChar(x, trimChars));
                sb.TrimEnd(x => IsWhiteSpaceOrTrimChar(x, trimChars));
            }
        }

        /// <summary>
        /// Removes all leading characters in the <see cref="StringBuilder"/> instance.
        /// </summary>
        /// <param name="sb">
        /// <see cref="StringBuilder"/> instance.
        /// </param>
        /// <param name="trimChars">
        /// The characters to remove.
        /// </param>
        /// <example>
        /// The sample demonstrates how to trim the start of a <see cref="StringBuilder"/>.
        /// <code language="cs">
        /// <![CDATA[
        /// var sb = new StringBuilder(@"  \t /abcd\/   ");
        /// sb.TrimStart();
        /// trace.Invoke(sb.ToString());
        /// ]]>
        /// </code>
        /// </example>
        public static void TrimStart(this StringBuilder? sb, params char[] trimChars)
        {
            if (sb is not null && sb.Length > 0)
            {
                sb.TrimStart(x => IsWhiteSpaceOrTrimChar(x, trimChars));
            }
        }

        /// <summary>
        /// Removes all trailing characters in the <see cref="StringBuilder"/> instance.
        /// </summary>
        /// <param name="sb">
        /// <see cref="StringBuilder"/> instance.
        /// </param>
        /// <param name="trimChars">
        /// The characters to remove.
        /// </param>
        /// <example>
        /// The sample demonstrates how to trim the end of a <see cref="StringBuilder"/>.
        /// <code language="cs">
        /// <![CDATA[
        /// var sb = new StringBuilder(@"  \t /abcd\/   ");
        /// sb.TrimEnd();
        /// trace.Invoke(sb.ToString());
        /// ]]>
        /// </code>
        /// </example>
        public static void TrimEnd(this StringBuilder? sb, params char[] trimChars)
        {
            if (sb is not null && sb.Length > 0)
            {
                sb.TrimEnd(x => IsWhiteSpaceOrTrimChar(x, trimChars));
            }
        }

        internal static void TrimStart(this StringBuilder? sb, Func<char, bool> match)
        {
            if (sb is not null && sb.Length > 0)
            {
                int i;
                // i stops at the first character that is kept, or at Length when every character
                // matches, which empties the builder.
                for (i = 0; i < sb.Length; i++)
                {
                    char c = sb[i];
                    // A null match removes every character, because the break is never reached.
                    if (match is not null && !match(c))
                        break;
                }
                sb.Remove(0, i);
            }
        }

        internal static void TrimEnd(this StringBuilder? sb, Func<char, bool> match)
        {
            if (sb is not null && sb.Length > 0)
            {
                int i;
                // If every character matches, i ends at -1 and the length becomes 0.
                for (i = sb.Length - 1; i >= 0; i--)
                {
                    char c = sb[i];
                    if (match is not null && !match(c))
                        break;
                }
                // Shortening Length removes the tail without copying the remaining characters.
                sb.Length = i + 1;
            }
        }

        internal static StringBuilder AppendIfNotEmpty(this StringBuilder sb, string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                sb.Append(value);
            }
            return sb;
        }

        internal static StringBuilder AppendSpaces(this StringBuilder sb, int level, bool useTabs = false)
        {
            // One tab per level, or four spaces per level; a negative level makes the string
            // constructor throw.
            string spaces = (useTabs) ? new string('\t', level) : new string(' ', level * 4);
            sb.Append(spaces);
            return sb;
        }

        private static bool IsWhiteSpaceOrTrimChar(char ch, char[]? trimChars)
        {
            // Passing characters replaces whitespace trimming; it does not add to it, so Trim('/')
            // keeps surrounding spaces.
            if (trimChars is null || trimChars.Length == 0)
            {
                return char.IsWhiteSpace(ch);
            }

            return trimChars.Contains(ch);
        }
    }
}
