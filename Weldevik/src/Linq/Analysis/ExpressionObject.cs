/*
 * Base for analysis expression nodes: each instance takes a unique id from a shared counter, and
 * that id alone decides equality and hashing, while text output comes from the subclass's Format
 * override.
 */
namespace Weldevik.Linq.Analysis;

[System.Diagnostics.DebuggerDisplay("{DebugString}")]
abstract class ExpressionObject
{
    /// <summary>
    /// Shared by every instance and thread, so ids never repeat within a process.
    /// </summary>
    private static long _count;
    private readonly long _id;
    
    protected ExpressionObject()
    {
        _id = GetNextId();
    }
    public long Id 
    {
        get { return _id; }
    }
    public string DebugType => GetType().Name;
    public string DebugString => GetFormattedString(0); // for debugger display

    public override bool Equals(object obj)
    {
        var i = obj as ExpressionObject;
        // Nodes with identical content but different ids are unequal.
        return i != null ? _id == i._id : false;
    }

    public override int GetHashCode()
    {
        return _id.GetHashCode();
    }

    public override string ToString()
    {
        return GetFormattedString(0);
    }

    public string GetFormattedString(int indentLevel)
    {
        return GetFormattedString(null, indentLevel);
    }

    public string GetFormattedString(ExpressionFormatInfo? info, int indentLevel = 0)
    {
        if (info == null)
        {
            info = new ExpressionFormatInfo(0);
        }
        // Format writes into this new info with the requested indent, never into the caller's
        // info.
        var newInfo = new ExpressionFormatInfo(indentLevel)
        {
            IndentChars = info.IndentChars,
            IsIndented = info.IsIndented,
            NewLineChars = info.NewLineChars
        };
        Format(newInfo);
        return newInfo.ToString();
    }

    protected abstract void Format(ExpressionFormatInfo info);

    private static long GetNextId()
    {
        // Atomic increment, so the first id is 1.
        return System.Threading.Interlocked.Increment(ref _count);
    }
}
