/*
 * Base exception for this directory library, with an ErrorCode that only code in this assembly can
 * set.
 */
namespace Weldevik.DirectoryServices;

public class DirectoryException : global::System.Exception
{
    public DirectoryException() { }
    public DirectoryException(string message) : base(message) { }
    public DirectoryException(string message, global::System.Exception innerException) : base(message, innerException) { }

    public int ErrorCode { get; internal set; }
}
