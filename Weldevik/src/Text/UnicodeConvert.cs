namespace Weldevik.Text;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Weldevik.Diagnostics;

/// <summary>
/// Provides extensions to convert <see cref="string"/> and <see cref="char"/>
/// array to unicode values and vice versa.
/// </summary>
/// <remarks>
/// The code is based on <see href="http://stackoverflow.com/questions/7450770/convert-string-to-unicode-u-string"/>.
/// </remarks>
public static class UnicodeConvert
{
    #region CONST

    /// <summary>
    /// Surrogate halves occupy 0xD800–0xDBFF (high) and 0xDC00–0xDFFF (low), each a 1024-value
    /// block.
    /// </summary>
    private const int HighSurrogateStart = 0x00D800;
    private const int LowSurrogateStart  = 0x00DC00;
    /// <summary>
    /// Code points below this fit in one UTF-16 unit. Code points at or above it need a surrogate
    /// pair.
    /// </summary>
    private const int UnicodePlane0Start = 0x010000;

    #endregion CONST

    #region STATIC

    /// <summary>
    /// Converts an utf32 value to its utf16 string.
    /// </summary>
    /// <param name="utf32Value">Unicode character to be converted.</param>
    /// <returns>Returns utf16 string using surrogate reference.</returns>
    public static string ConvertFromUtf32(int utf32Value)
    {
        // Values below 0x10000 are cast straight to one char without validation. A lone surrogate
        // value therefore yields a lone surrogate, and negative values wrap through the cast.
        if (utf32Value < UnicodePlane0Start)
        {
            return char.ToString((char)utf32Value);
        }

        // After subtracting 0x10000 the 20-bit remainder splits into high and low 10 bits. For
        // example, 0x1F600 becomes 0xF600, so the high unit is 0xF600/1024 + 0xD800 = 0xD83D and
        // the low unit is 0xF600%1024 + 0xDC00 = 0xDE00.
        utf32Value -= UnicodePlane0Start;

        return new string([
            (char)(utf32Value / 1024 + HighSurrogateStart),
            (char)(utf32Value % 1024 + LowSurrogateStart)
        ]);
    }

    /// <summary>
    /// Converts an utf32 value to its utf16 string.
    /// </summary>
    /// <param name="utf32Value">Unicode character to be converted.</param>
    /// <param name="charBuffer">Char buffer to write results to.</param>
    /// <param name="index">Starting index for writing the results in the provided buffer.</param>
    public static void ConvertFromUtf32(int utf32Value, char[] charBuffer, ref int index)
    {
        // The caller must leave room for two chars at index. The index is advanced by one or two
        // so consecutive calls can fill the buffer sequentially.
        Checks.CheckArgNotNull(charBuffer, nameof(charBuffer));

        if (utf32Value < UnicodePlane0Start)
        {
            charBuffer[index++] = (char)utf32Value;
            return;
        }

        utf32Value -= UnicodePlane0Start;
        charBuffer[index++] = (char)(utf32Value / 1024 + HighSurrogateStart);
        charBuffer[index++] = (char)(utf32Value % 1024 + LowSurrogateStart);
    }

    /// <summary>
    /// Converts a utf16 character array to an enumeration of utf32 values.
    /// </summary>
    /// <param name="value">Character array representing a string to be converted.</param>
    /// <returns>Returns the enumeration of utf32 values converted.</returns>
    public static IEnumerable<int> ConvertToUtf32(char[]? value)
    {
        // Because this is an iterator, nothing runs and no exception surfaces until the result is
        // enumerated. Values already yielded reach the caller before an invalid surrogate throws.
        if (value == null || value.Length == 0)
            yield break;

        for (int length = value.Length, index = 0; index < length; index++)
        {
            int current_result;
            // Subtracting 0xD800 puts high surrogates in 0–0x3FF and low surrogates in
            // 0x400–0x7FF. Any other char lands outside 0–0x7FF and is returned as is.
            int current_value = value[index] - HighSurrogateStart;

            if (current_value >= 0 &&
                current_value <= 0x7ff)
            {
                if (current_value <= 0x3ff)
                {
                    // A high surrogate in the last position has no partner and is rejected.
                    if (index < value.Length - 1)
                    {
                        // The pre-increment consumes the low unit, so the loop's own increment
                        // moves past the whole pair. An error raised here reports the low unit's
                        // index.
                        int low_current_value = value[++index] - LowSurrogateStart;

                        if (low_current_value >= 0 &&
                            low_current_value <= 0x3ff)
                        {
                            // This is the inverse of ConvertFromUtf32: high*0x400 + low + 0x10000.
                            // For example, 0x3D*0x400 + 0x200 + 0x10000 = 0x1F600.
                            current_result = (current_value * 0x400) + low_current_value + UnicodePlane0Start;
                            yield return current_result;
                        }
                        else
                        {
                            throw Exceptions.Argument_InvalidHighSurrogate(nameof(value), index);
                        }
                    }
                    else
                    {
                        throw Exceptions.Argument_InvalidHighSurrogate(nameof(value), index);
                    }
                }
                else
                {
                    // A low surrogate that is not preceded by a high one is rejected.
                    throw Exceptions.Argument_InvalidLowSurrogate(nameof(value), index);
                }
            }
            else
            {
                current_result = value[index];
                yield return current_result;
            }
        }
    }

    /// <summary>
    /// Converts a utf16 string to an enumeration of utf32 values.
    /// </summary>
    /// <param name="value">String to be converted.</param>
    /// <returns>Returns the enumeration of utf32 values converted.</returns>
    public static IEnumerable<int> ConvertToUtf32(string value)
    {
        Checks.CheckArgNotNull(value, nameof(value));

        return ConvertToUtf32(value.GetValueOrEmpty().ToCharArray());
    }

    /// <summary>
    /// Converts a utf16 character array to unicode int array.
    /// </summary>
    /// <param name="value">Character array representing a string to be converted.</param>
    /// <returns>Returns the array of unicode values associated with the string provided.</returns>
    public static int[] ConvertToUtf32Array(char[] value)
    {
        Checks.CheckArgNotNull(value, nameof(value));

        // Materializing the array forces the lazy conversion, so invalid surrogates throw here.
        return [.. ConvertToUtf32(value)];
    }

    /// <summary>
    /// Converts a utf16 string to unicode int array.
    /// </summary>
    /// <param name="value">string to be converted.</param>
    /// <returns>Returns the array of unicode values associated with the string provided.</returns>
    public static int[] ConvertToUtf32Array(string? value)
    {
        // Null and empty both give an empty array rather than throwing, unlike the char[]
        // overload.
        if (string.IsNullOrEmpty(value))
        {
            return [];
        }

        return ConvertToUtf32Array(value.ToCharArray());
    }

    /// <summary>
    /// Returns the apparent length of the provided string. The length
    /// of a string considers utf32 and other multibyte encoding.
    /// </summary>
    /// <param name="value">String value to be analyzed.</param>
    /// <returns>Returns the apparent length of the string.</returns>
    public static int GetUnicodeLength(string value)
        => ConvertToUtf32Array(value).Length;

    /// <summary>
    /// Converts a unicode value to its utf16 string equivalent.
    /// </summary>
    /// <param name="unicodeValue">Unicode value to be converted.</param>
    /// <returns>Returns the string utf16 conversion of the provided unicode value.</returns>
    public static string ToString(int unicodeValue)
        => ToString([unicodeValue]);

    /// <summary>
    /// Converts a unicode value to its utf16 string equivalent.
    /// </summary>
    /// <param name="unicodeValues">Unicode values to be converted.</param>
    /// <returns>Returns the string utf16 conversion of the provided unicode value.</returns>
    public static string ToString(params int[] unicodeValues)
        => ToString((IEnumerable<int>)unicodeValues);

    /// <summary>
    /// Converts a unicode value to its utf16 string equivalent.
    /// </summary>
    /// <param name="unicodeValues">Unicode values to be converted.</param>
    /// <returns>Returns the string utf16 conversion of the provided unicode value.</returns>
    public static string ToString(IEnumerable<int>? unicodeValues)
    {
        // A null sequence yields an empty string instead of throwing. Each value goes through
        // ConvertFromUtf32, so values above 0x10FFFF are not checked.
        if (unicodeValues == null)
            return string.Empty;

        StringBuilder result = new();
        foreach (string character in unicodeValues.Select(ConvertFromUtf32))
        {
            result.Append(character);
        }

        return result.ToString();
    }

    #endregion STATIC
}
