/*
 * Tests the text helpers of Weldevik.Text. UTF-32 and UTF-16 conversions split and join surrogate
 * pairs and reject lone surrogates. Look-alike punctuation maps to Latin-1, and the static
 * CharacterEncodings catalogue is checked. String and StringBuilder extensions cover case,
 * joining, searching, splitting, trimming and replacing.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using Weldevik.Text;

namespace Weldevik.Tests.Core;

public class TextTests
{
    [Fact]
    public void UnicodeConvert_SplitsAndJoinsSurrogatePairs()
    {
        // A code point above U+FFFF becomes a high surrogate followed by a low one.
        Assert.Equal("\uD83D\uDE00", UnicodeConvert.ConvertFromUtf32(0x1F600));
        Assert.Equal(new[] { 'a', 0x1F600, 'b' }, UnicodeConvert.ConvertToUtf32Array("a\uD83D\uDE00b"));
        Assert.Equal("x\uD83D\uDE00", UnicodeConvert.ToString('x', 0x1F600));
        // The length counts code points, so two surrogate pairs give 2, not the 4 chars.
        Assert.Equal(2, UnicodeConvert.GetUnicodeLength("\uD83D\uDE00\uD83D\uDE00"));
        var buffer = new char[3];
        var index = 0;
        // index moves by 1 for the plain char and by 2 for the pair, ending at 3 with the buffer
        // exactly full. U+10000, the first code point that needs a pair, encodes as D800 DC00.
        UnicodeConvert.ConvertFromUtf32('z', buffer, ref index);
        UnicodeConvert.ConvertFromUtf32(0x10000, buffer, ref index);
        Assert.Equal(("z\uD800\uDC00", 3), (new string(buffer), index));
    }

    [Fact]
    public void UnicodeConvert_RejectsLoneSurrogates()
    {
        // A high surrogate at the end, a low surrogate first, and a high surrogate before an
        // ordinary char each throw ArgumentException.
        Assert.Throws<ArgumentException>(() => UnicodeConvert.ConvertToUtf32Array("a\uD83D"));
        Assert.Throws<ArgumentException>(() => UnicodeConvert.ConvertToUtf32Array("\uDE00a"));
        Assert.Throws<ArgumentException>(() => UnicodeConvert.ConvertToUtf32Array("\uD83Dx"));
    }

    [Fact]
    public void StringConvert_MapsLookAlikePunctuationToLatin1()
    {
        // Inverted marks, curly quotes, the bullet, and the full-width comma and stop each map to
        // one Latin-1 char.
        Assert.Equal("!?'\"·,.", StringConvert.ConvertToLatin1("¡¿‘“•，．"));
        // The double exclamation mark becomes a single '!'.
        Assert.Equal("!·", StringConvert.ConvertToLatin1("\u203C\u2022"));
        // The hyphen, the en and em dashes and the horizontal bar all become '-'.
        Assert.Equal("----", StringConvert.ConvertToLatin1("\u2010\u2013\u2014\u2015"));
        // Letters of the U+02xx block stay letters.
        Assert.Equal("ȐȑȔȕȚȢȧɃȼ", StringConvert.ConvertToLatin1("ȐȑȔȕȚȢȧɃȼ"));
        // A null string gives null.
        Assert.Null(StringConvert.ConvertToLatin1((string?)null));
    }

    [Fact]
    public void CharacterEncodings_HandsOutEveryEncoding()
    {
        var properties = typeof(CharacterEncodings).GetProperties(BindingFlags.Public | BindingFlags.Static);
        // The count is fixed at 116, so adding or removing a public static property of
        // CharacterEncodings must change this number.
        Assert.Equal(116, properties.Length);
        Assert.All(properties, p => Assert.NotNull(p.GetValue(null)));
        // Ж is the single byte 0xC6 in the Windows Cyrillic code page.
        Assert.Equal(new byte[] { 0xC6 }, CharacterEncodings.WindowsCyrillic.GetBytes("Ж"));
        Assert.Equal(866, CharacterEncodings.Cp866.CodePage);
    }

    [Fact]
    public void StringExtensions_CaseAndCombine()
    {
        // A letter after any non-letter starts a word, so o'NEIL becomes O'Neil and 2nd becomes
        // 2Nd; the rest of each word goes to lower case.
        Assert.Equal("O'Neil 2Nd", "o'NEIL 2nd".CapitalizeInvariant());
        Assert.Equal("aBC", "ABC".FirstLowerInvariant());
        Assert.Equal("Abc", "abc".FirstUpper(CultureInfo.InvariantCulture));
        // Empty and null items are skipped, so no separator is doubled.
        Assert.Equal("a,b", new[] { "a", "", null!, "b" }.Combine(','));
        Assert.Equal("a - b", new[] { "a", "b" }.Combine(" - "));
        Assert.Equal("ab", new[] { "a", "b" }.Combine());
        Assert.True("ABC".EqualsIgnoreCase("abc"));
        Assert.Equal("1.5", "{0}".FormatString(CultureInfo.InvariantCulture, 1.5));
    }

    [Fact]
    public void StringExtensions_SearchSplitTrimReplace()
    {
        Assert.True("a1".ContainsDigits() && "a1".ContainsLetters() && "a b".ContainsWhiteSpaces() && "ab".Contains('b'));
        Assert.False(((string?)null).ContainsLettersOrDigits());
        // Both \r\n and \n end a line. The blank line between stays as an empty entry, and the
        // trailing newline adds no final empty line.
        Assert.Equal(new[] { "x", "", "y" }, "x\r\n\ny\n".GetLines());
        // Matching ignores case here, and text already replaced is not scanned again, so "aaaa"
        // becomes "aa" rather than "a".
        Assert.Equal("xAxA", "xaxA".Replace("a", "A", StringComparison.OrdinalIgnoreCase));
        Assert.Equal("aa", "aaaa".Replace("aa", "a", StringComparison.Ordinal));
        // Removing "a" leaves "bcbc", and trimming two chars from the end gives "bc".
        Assert.Equal("bc", "abcabc".RemoveText("a").SafeTrimEnd(2));
        Assert.Equal("yz", "wxyz".SafeTrimStart(2));
        // ToArray drops empty entries, unlike Split with StringSplitOptions.None two lines below.
        Assert.Equal(new[] { "a", "b" }, "a,,b,".ToArray(","));
        Assert.Equal(new[] { "a", "b" }, "a::b".Split("::"));
        Assert.Equal(new[] { "a", "", "b" }, "a,,b".Split(',', StringSplitOptions.None));
        // A null string splits into an empty array.
        Assert.Empty(StringExtensions.Split(null, ',', StringSplitOptions.None));
        Assert.Equal("d", ((string?)null).GetValueOrDefault("d"));
    }

    [Fact]
    public void StringBuilderExtensions_TrimWhitespaceOrGivenChars()
    {
        var sb = new StringBuilder("  /a/  ");
        sb.Trim();
        Assert.Equal("/a/", sb.ToString());
        sb.TrimStart('/');
        Assert.Equal("a/", sb.ToString());
        // TrimEnd removes any of the given chars from the end in any order, so "a/" becomes empty.
        sb.TrimEnd('/', 'a');
        Assert.Equal("", sb.ToString());
    }
}
