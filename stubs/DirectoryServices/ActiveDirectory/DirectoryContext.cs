// A stand-in replacement of System.DirectoryServices over LDAP for non-Windows machines:
// DirectoryContext, and Domain with its Forest, read from the server's root DSE.
namespace System.DirectoryServices.ActiveDirectory;

public enum DirectoryContextType
{
    Domain = 0,
    Forest = 1,
    DirectoryServer = 2,
}

/// <summary>Names a server (host[:port]), a domain or a forest (a DNS name that reaches a server),
/// with the user and password to bind with.</summary>
public class DirectoryContext
{
    public DirectoryContext(DirectoryContextType contextType, string name)
        : this(contextType, name, null, null)
    {
    }

    public DirectoryContext(DirectoryContextType contextType, string name, string? username, string? password)
    {
        ContextType = contextType;
        Name = name;
        UserName = username;
        Password = password;
    }

    internal DirectoryContextType ContextType { get; }

    internal string Name { get; }

    internal string? UserName { get; }

    internal string? Password { get; }
}

/// <summary>A domain reached by its DNS name; its forest is named after the root naming context the
/// server reports (rootDomainNamingContext, else its first namingContexts value).</summary>
public class Domain : IDisposable
{
    private Domain(Forest forest) => Forest = forest;

    public Forest Forest { get; }

    public static Domain GetDomain(DirectoryContext context)
    {
        using var connection = Ldap.Connect(context.Name, context.UserName, context.Password);
        var rootDse = Ldap.ReadEntry(connection, "", "rootDomainNamingContext", "namingContexts");
        string root = (rootDse.GetValueOrDefault("rootDomainNamingContext") ?? rootDse.GetValueOrDefault("namingContexts") ?? []).FirstOrDefault() ?? "";
        return new Domain(new Forest(Ldap.DomainName(root)));
    }

    public void Dispose()
    {
    }
}

public class Forest : IDisposable
{
    internal Forest(string name) => Name = name;

    public string Name { get; }

    public void Dispose()
    {
    }
}
