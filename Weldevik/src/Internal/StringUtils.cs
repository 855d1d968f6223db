/*
 * Converts byte arrays to and from Base64 and hexadecimal text. Null or empty input maps to an
 * empty string or an empty array.
 */
namespace Weldevik.Internal;

internal static class StringUtils
{
    #region Methods

    public static string ToBase64String(byte[]? value)
    {
        if (value == null || value.Length == 0)
        {
            return string.Empty;
        }

        return Convert.ToBase64String(value, Base64FormattingOptions.None);
    }

    public static byte[] FromBase64String(this string? value)
    {
        if (value == null)
        {
            return [];
        }

        // Text that is not valid Base64 makes Convert throw a FormatException.
        return Convert.FromBase64String(value);
    }

    public static string ToHexString(byte[]? value)
    {
        if (value == null || value.Length == 0)
        {
            return string.Empty;
        }

        var hex = new char[value.Length * 2];

        for (int i = 0; i < value.Length; i++)
        {
            // Writes the high nibble first, in upper case: 0xAF gives 10 and 15, written as "AF".
            hex[i * 2] = ToHex(value[i] >> 4);
            hex[i * 2 + 1] = ToHex(value[i] & 0xF);
        }

        return new string(hex);
    }

    public static byte[] FromHexString(this string? value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return [];
        }

        // An odd trailing character is dropped, so "ABC" gives the single byte 0xAB.
        var bytes = new byte[value.Length / 2];

        for (int i = 0; i < bytes.Length; i++)
        {
            byte x0 = ToByte(value[i * 2]);
            byte x1 = ToByte(value[i * 2 + 1]);

            bytes[i] = (byte)((x0 << 4) | x1);
        }

        return bytes;
    }

    private static byte ToByte(char value)
    {
        // Both cases are accepted: 'f' gives 102 - 97 + 10 = 15, 'B' gives 66 - 65 + 10 = 11 and
        // '7' gives 55 - 48 = 7.
        if (value >= 'a')
        {
            return (byte)(value - 97 + 10);
        }

        if (value >= 'A')
        {
            return (byte)(value - 65 + 10);
        }

        return (byte)(value - 48);
    }

    private static char ToHex(int value)
    {
        if (value < 10)
        {
            return (char)(48 + value);
        }

        return (char)(65 + (value - 10));
    }

    #endregion
}
