/*
 * Represents one 'designator=value' part of a distinguished name. The value is escaped through
 * NamingHelper when the part is built, and designator and value are compared without regard to
 * letter case.
 */
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal class DirectoryPathComponent
{
    private readonly string _designator;
    private readonly string _value;

    public DirectoryPathComponent(string designator, string value)
    {
        _designator = designator;
        _value = NamingHelper.Escape(value);
    }

    public string Designator
    {
        get { return _designator; }
    }

    public string Value
    {
        get { return _value; }
    }

    public override bool Equals(object obj)
    {
        if (obj is DirectoryPathComponent that)
        {
            return string.Equals(_designator, that._designator, System.StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(_value, that._value, System.StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }

    /// <summary>
    /// Upper-casing both parts gives components that are equal ignoring case the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return RuntimeServices.CreateHashCode(_designator?.ToUpperInvariant(), _value?.ToUpperInvariant());
    }

    public override string ToString()
    {
        return ToDirectoryPathString();
    }

    /// <summary>
    /// Designator 'CN' with stored value 'Users' gives 'CN=Users'.
    /// </summary>
    public string ToDirectoryPathString()
    {
        return $"{_designator}{"="}{_value}";
    }
}
