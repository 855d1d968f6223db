using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace Weldevik;

/// <summary>
/// Включает методы расширения к string
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Преобразует первые буквы каждого слова в верхний регистр
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? Capitalize(this string? value, CultureInfo? culture)
    {
        // Null and empty are returned as they are, which the NotNullIfNotNull contract relies on.
        if (string.IsNullOrEmpty(value))
            return value;

        culture ??= CoreGlobals.GetDefaultCulture();

        var sb = new StringBuilder();
        var isUpper = false;
        for (var i = 0; i < value.Length; i++)
        {
            var ch = value[i];
            if (char.IsLetter(ch))
            {
                // A letter is uppercased at the start or after any non-letter, including digits
                // and punctuation, and every other letter is lowercased; "o'NEIL 2nd" becomes
                // "O'Neil 2Nd".
                if (i == 0 || isUpper)
                    ch = char.ToUpper(ch, culture);
                else
                    ch = char.ToLower(ch, culture);

                // Only a letter clears the flag, so a run of separators still uppercases just the
                // next letter.
                isUpper = false;
            }
            else
                isUpper = true;

            sb.Append(ch);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Преобразует первые буквы каждого слова в верхний регистр
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? Capitalize(this string? value)
        => value.Capitalize(CoreGlobals.GetDefaultCulture());

    /// <summary>
    /// Преобразует первые буквы каждого слова в верхний регистр, используя инвариантную культуру
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? CapitalizeInvariant(this string? value)
        => value.Capitalize(CultureInfo.InvariantCulture);

    /// <summary>
    /// Объединяет группу строк в одну
    /// </summary>
    public static string Combine(this IEnumerable<string>? values)
        => values?.Combine(null) ?? string.Empty;

    /// <summary>
    /// Объединяет группу строк в одну
    /// </summary>
    public static string Combine(this IEnumerable<string>? values, char separator)
    {
        var buffer = new StringBuilder();

        if (values != null)
            foreach (var value in values)
            {
                // Null and empty items are skipped entirely, so they never produce doubled
                // separators.
                if (string.IsNullOrEmpty(value))
                    continue;

                // A separator goes only between written items, never first or last.
                if (buffer.Length > 0)
                    buffer.Append(separator);

                buffer.Append(value);
            }

        return buffer.ToString();
    }

    /// <summary>
    /// Объединяет группу строк в одну
    /// </summary>
    public static string Combine(this IEnumerable<string>? values, string? separator)
    {
        var buffer = new StringBuilder();

        if (values != null)
            foreach (var value in values)
            {
                if (string.IsNullOrEmpty(value))
                    continue;

                // A null separator concatenates the items directly; an empty one has the same
                // effect.
                if (buffer.Length > 0 && separator != null)
                    buffer.Append(separator);

                buffer.Append(value);
            }

        return buffer.ToString();
    }

    /// <summary>
    /// Проверяет наличие указанного символа в строке
    /// </summary>
    public static bool Contains(this string? value, char ch)
        => value != null && value.Any(x => x == ch);

    /// <summary>
    /// Проверяет наличие в строке хотя бы одной цифры
    /// </summary>
    public static bool ContainsDigits(this string? value)
        => value?.Any(char.IsDigit) ?? false;

    /// <summary>
    /// Проверяет наличие в строке хотя бы одной буквы из алфавита Unicode
    /// </summary>
    public static bool ContainsLetters(this string? value)
        => value?.Any(char.IsLetter) ?? false;

    /// <summary>
    /// Проверяет наличие в строке хотя бы одной буквы или цифры
    /// </summary>
    public static bool ContainsLettersOrDigits(this string? value)
        => value?.Any(char.IsLetterOrDigit) ?? false;

    /// <summary>
    /// Проверяет наличие в строке пробела или разделителя в кодировке Unicode
    /// </summary>
    public static bool ContainsWhiteSpaces(this string? value)
        => value?.Any(char.IsWhiteSpace) ?? false;

    /// <summary>
    /// Определяет, представляют ли две указанные строки одно и то же значение, используя правила регистра текущей культуры
    /// </summary>
    public static bool EqualsIgnoreCase(this string? value1, string? value2)
        => string.Compare(value1, value2, StringComparison.CurrentCultureIgnoreCase) == 0;

    /// <summary>
    /// Преобразует первый символ к нижнему регистру с учетом указанной культуры
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? FirstLower(this string? value, CultureInfo? culture = null)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        culture ??= CoreGlobals.GetDefaultCulture();

        var array = value.ToCharArray();
        // Only the first char changes; a surrogate pair at the start is left as it is.
        array[0] = culture.TextInfo.ToLower(array[0]);

        return new string(array);
    }

    /// <summary>
    /// Преобразует первый символ к нижнему регистру с учетом инвариантной культуры
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? FirstLowerInvariant(this string? value)
        => value.FirstLower(CultureInfo.InvariantCulture);

    /// <summary>
    /// Преобразует первый символ к верхнему регистру с учетом указанной культуры
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? FirstUpper(this string? value, CultureInfo? culture = null)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        culture ??= CoreGlobals.GetDefaultCulture();

        var array = value.ToCharArray();
        array[0] = culture.TextInfo.ToUpper(array[0]);

        return new string(array);
    }

    /// <summary>
    /// Преобразует первый символ к верхнему регистру с учетом инвариантной культуры
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? FirstUpperInvariant(this string? value)
        => value.FirstUpper(CultureInfo.InvariantCulture);

    /// <summary>
    /// Заменяет форматные элементы в строке соответствующими значениями
    /// </summary>
    [return: NotNullIfNotNull("format")]
    public static string? FormatString(this string? format, params object?[] args)
        => format.FormatString(null, args);

    /// <summary>
    /// Заменяет в строке форматные элементы эвивалентными ей объектами
    /// </summary>
    [return: NotNullIfNotNull("format")]
    public static string? FormatString(this string? format, CultureInfo? culture, params object?[] args)
    {
        culture ??= CoreGlobals.GetDefaultCulture();

        // Culture is resolved before the check, but an empty or null format is returned without
        // calling string.Format, so mismatched arguments go unnoticed in that case.
        return (string.IsNullOrEmpty(format)) ? format : string.Format(culture, format, args);
    }

    /// <summary>
    /// Разиває строку на строки, разделенные символами перевода строки.
    /// Реализует перебор строк текста с ленивыми вычислениями.
    /// </summary>
    public static IEnumerable<string> GetLines(this string? value)
    {
        // Null input yields an empty sequence instead of throwing.
        if (value == null)
            yield break;

        // Reading happens lazily while the caller enumerates; disposing the enumerator early
        // disposes the reader.
        using var reader = new StringReader(value);

        while (true)
        {
            // ReadLine splits on \r, \n and \r\n; a final line break adds no empty trailing line.
            var temp = reader.ReadLine();

            if (temp == null)
                break;

            yield return temp;
        }
    }

    /// <summary>
    /// Возвращает значение указанной строки или эквивалент выражения string.Empty, если строка равна null
    /// </summary>
    public static string GetValueOrEmpty(this string? value)
        => value ?? string.Empty;

    /// <summary>
    /// Возвращает значение указанной строки или null, если строка равна null
    /// </summary>
    public static string? GetValueOrNull(this string? value)
        => value ?? null;

    /// <summary>
    /// Возвращает значение указанной строки или указанное заранее значение по умолчанию, если строка равна null
    /// </summary>
    public static string? GetValueOrDefault(this string? value, string? defaultValue)
        => value ?? defaultValue;

    /// <summary>
    /// Удаляет из строки указанный фрагмент текста
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? RemoveText(this string? value, string? textFragment)
    {
        // An empty fragment would make Replace throw, so it returns the input unchanged instead.
        if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(textFragment))
            return value;

        return value.Replace(textFragment, string.Empty);
    }

    /// <summary>
    /// Замещает все вхождения заданной строки в текущей строке указанной строкой, используя заданное сравнение.
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? Replace(this string? value, string? oldValue, string? newValue, StringComparison stringComparison)
    {
        // An empty oldValue would match at every position forever, so it is rejected here.
        if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(oldValue))
            return value;

        var i = 0;
        while (i < value.Length)
        {
            //ищем вхождение подстроки
            var index = value.IndexOf(oldValue, i, stringComparison);

            if (index < 0)
                break;

            // The whole string is rebuilt for every match, so the cost grows with the number of
            // matches times the length.
            var buffer = new StringBuilder();

            //часть до подстроки
            var prefix = value[..index];
            buffer.Append(prefix);

            //вставляем новую подстроку
            if (!string.IsNullOrEmpty(newValue))
                buffer.Append(newValue);

            // After the replacement the search resumes right behind newValue, so text inside
            // newValue is never rescanned; with "aa" replaced by "a" in "aaaa" the result is "aa",
            // not "a".
            i = buffer.Length;

            //часть после подстроки
            var postfix = value[(index + oldValue.Length)..];
            buffer.Append(postfix);

            value = buffer.ToString();
        }

        return value;
    }

    /// <summary>
    /// Удаляет все начальные и конечные пробельные символы в текущей строке.
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? SafeTrim(this string? value)
        => value?.Trim();

    /// <summary>
    /// Удаляет начальные пробельные символы в текущей строке.
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? SafeTrimStart(this string? value)
        => value?.TrimStart();

    /// <summary>
    /// Удаляет конечные пробельные символы в текущей строке.
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? SafeTrimEnd(this string? value)
        => value?.TrimEnd();

    /// <summary>
    /// Обрезает строку, оставляя указанное количество последних символов.
    /// Например, может позволить обрезать логи
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? SafeTrimStart(this string? value, int maxLength)
    {
        // A negative maxLength makes the range start past the end and throws; zero gives an empty
        // string.
        if (value != null && value.Length > maxLength)
            value = value[^maxLength..];

        return value;
    }

    /// <summary>
    /// Обрезает строку, оставляя указанное количество первых символов
    /// </summary>
    [return: NotNullIfNotNull("value")]
    public static string? SafeTrimEnd(this string? value, int maxLength)
    {
        // A negative maxLength throws here as well; a value no longer than maxLength comes back
        // unchanged.
        if (value != null && value.Length > maxLength)
            value = value[..maxLength];

        return value;
    }

    /// <summary>
    /// Возвращает подстроки, разделенные указанным разделителем, из значения этой строки.
    /// </summary>
    public static string[] Split(this string? value, char separator, StringSplitOptions options)
    {
        if (value == null)
            return Array.Empty<string>();

        return value.Split(new char[] { separator }, options);
    }

    /// <summary>
    /// Разбивает строку с использованием указанной строки-разделителя
    /// </summary>
    public static string[] Split(this string? value, string? separator)
        => Split(value, separator, StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// Разбивает строку с использованием указанной строки-разделителя и указанных параметров
    /// </summary>
    public static string[] Split(this string? value, string? separator, StringSplitOptions options)
    {
        // An empty input gives an empty array even when options would keep empty entries.
        if (!string.IsNullOrEmpty(value))
        {
            // A null separator array makes string.Split split on white space.
            string[]? separators = (separator != null) ? new string[] { separator } : null;

            return value.Split(separators, options);
        }

        return Array.Empty<string>();
    }

    /// <summary>
    /// Преобразует строку в массив строк, с использованием указанной подстроки в качетсве разделителя
    /// </summary>
    public static string[] ToArray(this string? value, string? delimiter)
    {
        // Null or empty input gives an empty array rather than one empty item.
        if (string.IsNullOrEmpty(value))
            return Array.Empty<string>();

        // With no delimiter the whole text is a single item.
        if (string.IsNullOrEmpty(delimiter))
            return new string[] { value, };

        var resultList = new List<string>();

        // Each pass cuts the consumed piece and its delimiter off the front, so the loop ends when
        // nothing is left; a trailing delimiter yields no empty tail.
        while (value.Length > 0)
        {
            //Извлекаем одну строку из исходного текста
            var index = value.IndexOf(delimiter, StringComparison.Ordinal);

            if (index < 0)
            {
                resultList.Add(value);
                value = string.Empty;
                continue;
            }

            // Empty pieces between adjacent delimiters are dropped, so "a,,b" with "," gives two
            // items.
            var temp = value[..index];

            //Строки с нулевой длиной пропускаем
            if (temp.Length > 0)
                resultList.Add(temp);

            //Удаляем обработанную строку из исходного текста, вместе с разделителем
            value = value[(index + delimiter.Length)..];
        }

        return resultList.ToArray();
    }
}
