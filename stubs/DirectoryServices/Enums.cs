// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// the enums and SortOption that Weldevik.DirectoryServices uses, with the real API's values.
namespace System.DirectoryServices;

/// <summary>Kept for the callers' signatures; over LDAP a user name always binds simply.</summary>
[Flags]
public enum AuthenticationTypes
{
    None = 0,
    Secure = 1,
    Signing = 64,
    Sealing = 128,
}

public enum SearchScope
{
    Base = 0,
    OneLevel = 1,
    Subtree = 2,
}

public enum SortDirection
{
    Ascending = 0,
    Descending = 1,
}

/// <summary>Sent as the server-side sort control when PropertyName is set.</summary>
public class SortOption
{
    public string? PropertyName { get; set; }

    public SortDirection Direction { get; set; }
}
