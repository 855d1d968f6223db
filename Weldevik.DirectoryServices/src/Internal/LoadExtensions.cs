/*
 * Extension methods that read values from DirectoryEntry and SearchResult property collections as
 * objects, strings, booleans, integers and dates. Every reader goes through GetValuesCore, which
 * turns the property into an object array and returns an empty array when reading throws. Scalar
 * readers take the first value, turn it into a string and parse it, so an absent or unparsable
 * value gives null instead of an exception. The tick-based date reader for DirectoryEntry also
 * accepts large-integer objects through ReadLargeInteger; the SearchResult version accepts only a
 * boxed long.
 */
using System.Collections.Concurrent;
using System.DirectoryServices;
using System.Globalization;
using System.Reflection;

namespace Weldevik.DirectoryServices.Internal;

internal static class LoadExtensions
{
    /// <summary>
    /// OfType&lt;object&gt; drops null elements. Any exception while indexing or enumerating the
    /// property yields an empty array, so callers cannot tell a failure from a property with no
    /// values.
    /// </summary>
    private static object[] GetValuesCore(this DirectoryEntry item, string propertyName)
    {
        try {
            return item.Properties[propertyName].OfType<object>().ToArray();
        }
        catch {
            return [];
        }
    }

    private static object[] GetValuesCore(this SearchResult item, string propertyName)
    {
        try {
            return item.Properties[propertyName].OfType<object>().ToArray();
        }
        catch {
            return [];
        }
    }

    public static object? GetValue(this DirectoryEntry item, string propertyName)
        => (item.GetValuesCore(propertyName)).FirstOrDefault();

    public static object[] GetValueArray(this DirectoryEntry item, string propertyName)
        => item.GetValuesCore(propertyName);

    /// <summary>
    /// Returns null when the property has no values, because FirstOrDefault on the empty array is
    /// null.
    /// </summary>
    public static string? GetString(this DirectoryEntry item, string propertyName)
        => item.GetValue(propertyName)?.ToString() ?? null;

    /// <summary>
    /// Never returns null here: an absent property gives an empty array, not null.
    /// </summary>
    public static string[]? GetStringArray(this DirectoryEntry item, string propertyName)
        => item.GetValueArray(propertyName).Select(x => x?.ToString()).ToArray();

    public static bool? GetBoolean(this DirectoryEntry item, string propertyName)
    {
        // bool.TryParse ignores case and surrounding whitespace, so "TRUE" gives true; a null
        // string or "1" gives null.
        if (bool.TryParse(item.GetString(propertyName), out var result)) {
            return result;
        }

        return null;
    }

    public static int? GetInt32(this DirectoryEntry item, string propertyName)
    {
        // NumberStyles.Any with the invariant culture accepts signs, thousands separators and
        // parentheses, so "1,234" gives 1234 and "(5)" gives -5; anything outside the int range
        // gives null.
        if (int.TryParse(item.GetString(propertyName), NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) {
            return result;
        }

        return null;
    }

    public static DateTime? GetDateTime(this DirectoryEntry item, string propertyName)
    {
        // Parses with the current thread culture, so the same string can give different dates, or
        // null, under different cultures.
        if (DateTime.TryParse(item.GetString(propertyName), out var result)) {
            return result;
        }

        return null;
    }

    /// <summary>
    /// The value counts 100-nanosecond ticks since 1601-01-01 UTC. Zero and long.MaxValue both
    /// yield null; for example 864000000000 ticks gives 1601-01-02 UTC. Values that are neither a
    /// boxed long nor a large-integer object also yield null.
    /// </summary>
    public static DateTime? GetDateTimeFromTicks(this DirectoryEntry item, string propertyName)
    {
        if (ReadLargeInteger(item.GetValue(propertyName)) is long value && value > 0 && value != long.MaxValue) {
            return new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(value);
        }
        return null;
    }


    /// <summary>
    /// Reads HighPart and LowPart by late-bound reflection, so any object exposing two int
    /// properties with those names is accepted; if either lookup or the int cast fails, the result
    /// is null.
    /// </summary>
    private static long? ReadLargeInteger(object? raw)
    {
        if (raw is long direct) {
            return direct;
        }
        if (raw is null) {
            return null;
        }
        try {
            var type = raw.GetType();
            var high = (int)type.InvokeMember("HighPart", BindingFlags.GetProperty, null, raw, null)!;
            var low = (int)type.InvokeMember("LowPart", BindingFlags.GetProperty, null, raw, null)!;
            // The low part is cast to uint so its sign bit is not spread into the high word; for
            // example HighPart 1 and LowPart -1 give 0x1_FFFFFFFF, which is 8589934591.
            return ((long)high << 32) | (uint)low;
        }
        catch {
            return null;
        }
    }

    public static object? GetValue(this SearchResult item, string propertyName)
        => item.GetValuesCore(propertyName).FirstOrDefault();

    public static object[] GetValueArray(this SearchResult item, string propertyName)
        => item.GetValuesCore(propertyName);

    public static string? GetString(this SearchResult item, string propertyName)
        => item.GetValue(propertyName)?.ToString() ?? null;

    public static string[]? GetStringArray(this SearchResult item, string propertyName)
        => item.GetValueArray(propertyName).Select(x => x?.ToString()).ToArray();

    public static bool? GetBoolean(this SearchResult item, string propertyName)
    {
        if (bool.TryParse(item.GetString(propertyName), out var result)) {
            return result;
        }

        return null;
    }

    public static int? GetInt32(this SearchResult item, string propertyName)
    {
        if (int.TryParse(item.GetString(propertyName), NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) {
            return result;
        }

        return null;
    }

    public static DateTime? GetDateTime(this SearchResult item, string propertyName)
    {
        if (DateTime.TryParse(item.GetString(propertyName), out var result)) {
            return result;
        }

        return null;
    }

    public static DateTime? GetDateTimeFromTicks(this SearchResult item, string propertyName)
    {
        // Unlike the DirectoryEntry overload, only a boxed long is accepted; any other object,
        // including a large-integer object, gives null.
        if (item.GetValue(propertyName) is long value && value > 0 && value != long.MaxValue) {
            return new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(value);
        }
        return null;
    }
}
