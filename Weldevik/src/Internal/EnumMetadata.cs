/*
 * Collects facts about an enum type once and caches them per Type. These are its named members
 * sorted by value, whether it carries FlagsAttribute, its default value, and its smallest and
 * largest members both as Enum values and as decimals. The constructor is private, so GetMetadata
 * is the way in, and GetOrAdd keeps one stored instance per type.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Weldevik.Internal;

internal class EnumMetadata
{
    #region Private Variables

    private readonly Type _enumType;
    private readonly Type _underlyingType;
    private readonly bool _isFlags;
    private readonly EnumMetadataField[] _fields;
    private readonly Enum _defaultValue;
    private readonly Enum _minValue;
    private readonly Enum _maxValue;
    private readonly decimal _minNumericValue;
    private readonly decimal _maxNumericValue;

    #endregion

    #region Constructors

    private EnumMetadata(Type enumType)
    {
        _enumType = enumType;
        _underlyingType = Enum.GetUnderlyingType(_enumType);
        _isFlags = _enumType.IsDefined(typeof(FlagsAttribute), true);
        // Must run before the Min and Max calls below, which read the fields through the Fields
        // property.
        _fields = GetFields();
        // Activator on an enum type yields its zero value, whether or not a member with that value
        // exists.
        _defaultValue = (Enum)Activation.CreateInstance(_enumType)!;
        // Min and Max over a reference type return null for an empty sequence. An enum with no
        // members therefore gets the default value at both ends and 0 for the numeric range.
        _minValue = Fields.Min(x => x.Value) ?? _defaultValue;
        _maxValue = Fields.Max(x => x.Value) ?? _defaultValue;

        // Numeric ranges
        object? minNumericValue = Fields.Min(x => x.RawValue);
        object? maxNumericValue = Fields.Max(x => x.RawValue);

        // Convert.ToDecimal covers every integral underlying type, including ulong values above
        // long.MaxValue.
        _minNumericValue = minNumericValue != null ? Convert.ToDecimal(minNumericValue) : decimal.Zero;
        _maxNumericValue = maxNumericValue != null ? Convert.ToDecimal(maxNumericValue) : decimal.Zero;
    }

    #endregion

    #region Static Variables

    private static ConcurrentDictionary<Type, EnumMetadata> _cache = new();

    #endregion

    #region Properties

    public Type UnderlyingType => _underlyingType;
    public bool IsFlags => _isFlags;
    public EnumMetadataField[] Fields => _fields;
    public Enum DefaultValue => _defaultValue;
    public Enum MinValue => _minValue;
    public Enum MaxValue => _maxValue;
    public decimal MinNumericValue => _minNumericValue;
    public decimal MaxNumericValue => _maxNumericValue;

    #endregion

    #region Methods

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static EnumMetadata GetMetadata<T>() where T : Enum
    {
        return GetMetadata(typeof(T));
    }

    public static EnumMetadata GetMetadata(Type type)
    {
        return _cache.GetOrAdd(type, x => new EnumMetadata(x));
    }

    public bool IsDefined(Enum enumValue)
    {
        // Needs exact equality with a named member, so for a flags enum the combination 1 | 2
        // counts only if some member has the value 3.
        return _fields.Any(x => Equals(x.Value, enumValue));
    }

    public bool IsDefined(string enumName)
    {
        // Name comparison is ordinal and case-sensitive.
        return _fields.Any(x => Equals(x.Name, enumName));
    }

    private EnumMetadataField[] GetFields()
    {
        var bindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        var fields = new List<EnumMetadataField>();

        // Only static fields are read, and these are the named members; the instance field holding
        // an enum's value is left out.
        foreach (var field in _enumType.GetFields(bindingFlags))
        {
            var name = field.Name;
            var value = (Enum)field.GetValue(null)!;
            var rawValue = field.GetRawConstantValue();

            fields.Add(new EnumMetadataField(name, value, rawValue));
        }

        // Sorting uses the enum's own comparison of underlying values.
        return fields.OrderBy(x => x.Value).ToArray();
    }

    #endregion
}
