using Weldevik.Diagnostics;
using System.Globalization;

namespace Weldevik.Collections;

/// <summary>
/// Represents a string comparison operation that uses specific comparison rules.
/// </summary>
/// <remarks><para>
/// This comparer always use a specified <see cref="CompareInfo"/> to compare strings.
/// </para>
/// </remarks>
public class CultureAwareStringComparer : StringComparer
{
    private readonly CompareInfo _compareInfo;
    private readonly CompareOptions _options;

    /// <summary>
    /// Initializes a new instance of the <see cref="CultureAwareStringComparer"/> class
    /// with the specified <see cref="CompareInfo"/> and <see cref="CompareOptions"/>.
    /// </summary>
    public CultureAwareStringComparer(CompareInfo compareInfo, CompareOptions options)
    {
        Checks.CheckArgNotNull(compareInfo, nameof(compareInfo));
        _compareInfo = compareInfo;
        _options = options;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CultureAwareStringComparer"/> class
    /// with the specified <see cref="CompareInfo"/> and a boolean that determines whether to ignore casing or not.
    /// </summary>
    public CultureAwareStringComparer(CompareInfo compareInfo, bool ignoreCase)
    {
        Checks.CheckArgNotNull(compareInfo, nameof(compareInfo));
        _compareInfo = compareInfo;
        _options = ignoreCase ? CompareOptions.IgnoreCase : CompareOptions.None;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CultureAwareStringComparer"/> class
    /// with the specified <see cref="CultureInfo"/> and <see cref="CompareOptions"/>.
    /// </summary>
    public CultureAwareStringComparer(CultureInfo culture, CompareOptions options)
    {
        Checks.CheckArgNotNull(culture, nameof(culture));
        _compareInfo = culture.CompareInfo;
        _options = options;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CultureAwareStringComparer"/> class
    /// with the specified <see cref="CultureInfo"/> and a boolean that determines whether to ignore casing or not.
    /// </summary>
    public CultureAwareStringComparer(CultureInfo culture, bool ignoreCase)
    {
        Checks.CheckArgNotNull(culture, nameof(culture));
        _compareInfo = culture.CompareInfo;
        _options = ignoreCase ? CompareOptions.IgnoreCase : CompareOptions.None;
    }

    #region Implementation of StringComparer

    public override int Compare(string? x, string? y)
    {
        // Catches identical references, including two nulls, before the null checks.
        if (ReferenceEquals(x, y))
        {
            return 0;
        }

        // Null sorts before any string.
        if (x is null)
        {
            return -1;
        }
        
        if (y is null)
        {
            return 1;
        }
        
        return _compareInfo.Compare(x, y, _options);
    }

    public override bool Equals(string? x, string? y) => Compare(x, y) == 0;

    /// <summary>
    /// Uses the same options as Compare, so strings that compare equal also hash equally.
    /// </summary>
    public override int GetHashCode(string obj) => _compareInfo.GetHashCode(obj, _options);

    #endregion

    /// <summary>
    /// Determines whether the specified object  is equal to the current object.
    /// </summary>
    /// <param name="obj">The object to compare with the current object. </param>
    public override bool Equals(object? obj)
    {
        if (obj is not CultureAwareStringComparer other)
            return false;
        
        return _options == other._options &&
               _compareInfo.Equals(other._compareInfo);
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    public override int GetHashCode()
    {
        // The mask clears the sign bit of the options value before mixing it into the hash.
        return _compareInfo.GetHashCode() ^ ((int) _options & int.MaxValue);
    }
}
