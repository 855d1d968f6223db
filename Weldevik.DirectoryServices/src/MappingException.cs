/*
 * Directory exception type, inheriting DirectoryException's ErrorCode, with the standard three
 * exception constructors.
 */
using System;

namespace Weldevik.DirectoryServices;

public class MappingException : DirectoryException
{
    public MappingException() { }
    public MappingException(string message) : base(message) { }
    public MappingException(string message, Exception innerException) : base(message, innerException) { }
}
