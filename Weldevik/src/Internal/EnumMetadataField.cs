/*
 * Holds one named enum member as its name, its boxed Enum value and its raw underlying constant;
 * ToString gives text such as "Red: 1".
 */
namespace Weldevik.Internal;

internal class EnumMetadataField
{
    #region Private Variables

    private readonly string _name;
    private readonly Enum? _value;
    private readonly object? _rawValue;

    #endregion

    #region Constructors

    public EnumMetadataField(string name, Enum? value, object? rawValue)
    {
        _name = name;
        _value = value;
        _rawValue = rawValue;
    }

    #endregion

    #region Properties

    public string Name => _name;
    public Enum? Value => _value;
    public object? RawValue => _rawValue;

    #endregion

    public override string ToString()
    {
        return $"{_name}: {_rawValue}";
    }
}
