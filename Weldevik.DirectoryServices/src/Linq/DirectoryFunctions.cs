/*
 * Marker methods for query expressions. Calling BitwiseAnd or BitwiseOr directly always throws a
 * DirectoryException naming the method, which CallerMemberName fills in, so they have meaning only
 * inside a translated query.
 */
using System.Runtime.CompilerServices;

namespace Weldevik.DirectoryServices.Linq;

public static class DirectoryFunctions
{
    #region Public Methods

    public static bool BitwiseAnd<T>(T value, T bits)
        => throw Error();

    public static bool BitwiseOr<T>(T value, T bits)
        => throw Error();

    #endregion

    #region Private Methods

    static Exception Error([CallerMemberName] string? memberName = null)
        => new DirectoryException($"The method {nameof(DirectoryFunctions)}.{memberName} cannot be called directly. " +
                                  $"It is only supported in queries for translation to Active Directory search expressions.");

    #endregion
}
