/*
 * Pairs a reflected member, which is required, with a value that may be null. ToString prints them
 * as "member: value".
 */
using System.Reflection;
using Weldevik.Diagnostics;

namespace Weldevik.DirectoryServices.Linq;

public class MemberValue
{
    #region Constructors

    public MemberValue(MemberInfo member, object? value)
    {
        Checks.CheckArgNotNull(member);

        Member = member;
        Value = value;
    }

    #endregion

    #region Public Properties

    public MemberInfo Member { get; }
    public object? Value { get; }

    #endregion

    #region Public Methods

    public override string ToString()
        => $"{Member}: {Value}";

    #endregion
}
