/*
 * Gives each instance a process-wide id from an atomically incremented static counter, and bases
 * equality, hash code and the ToString text on that id alone.
 */
namespace Weldevik.DirectoryServices.Internal;

internal class FrameworkObject
    : IEquatable<FrameworkObject?>
{
    static long _counter = 0;
    /// <summary>
    /// Interlocked keeps ids distinct when objects are created on several threads at once; the
    /// first id handed out is 1.
    /// </summary>
    readonly long _id = Interlocked.Increment(ref _counter);

    public long Id => _id;

    #region IEquatable Methods

    public bool Equals(FrameworkObject? other)
        => other is not null && Equals(_id, other._id);

    #endregion

    #region Object Methods

    public override bool Equals(object? obj)
        => Equals(obj as FrameworkObject);

    public override int GetHashCode()
        => _id.GetHashCode();

    public override string ToString()
        => $"{GetType().Name} (Id={_id})";

    #endregion
}
