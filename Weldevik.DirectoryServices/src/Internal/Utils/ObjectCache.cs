/*
 * Caches two objects per context for the life of the process, keyed by the context's GetKey value:
 * the RootDSE entry and a System.DirectoryServices.ActiveDirectory context. Each lookup builds its
 * object on first use through GetOrAdd, whose factory may run more than once when threads race,
 * though only one result is kept.
 */
using System.Collections.Concurrent;
using System.DirectoryServices.ActiveDirectory;
using DirectoryContext = Weldevik.DirectoryServices.Linq.DirectoryContext;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class ObjectCache
{
    private static readonly ConcurrentDictionary<string, RootEntry> _rootEntries = new ConcurrentDictionary<string, RootEntry>();
    private static readonly ConcurrentDictionary<string, System.DirectoryServices.ActiveDirectory.DirectoryContext> _contextes = new ConcurrentDictionary<string, System.DirectoryServices.ActiveDirectory.DirectoryContext>();

    public static RootEntry GetRootEntry(DirectoryContext context)
    {
        string key = context.GetKey();
        return _rootEntries.GetOrAdd(key, _ => GetRootEntryCore(context));
    }

    public static System.DirectoryServices.ActiveDirectory.DirectoryContext GetSystemDirectoryContext(DirectoryContext context)
    {
        string key = context.GetKey();
        return _contextes.GetOrAdd(key, _ => GetSystemDirectoryContextCore(context));
    }

    private static RootEntry GetRootEntryCore(DirectoryContext context)
    {
        return RootEntry.GetRootEntry(NamingHelper.AppendPathComponent(NamingHelper.GetRootPath(context.Path), "RootDSE"), context.Credential);
    }

    /// <summary>
    /// A path with a host yields a directory-server context for 'host:port'. Otherwise the DC
    /// components name a domain, and the name of that domain's forest yields a forest context; the
    /// Domain and Forest objects are disposed once the name is read. With neither, null is returned
    /// and cached like any other value.
    /// </summary>
    private static System.DirectoryServices.ActiveDirectory.DirectoryContext GetSystemDirectoryContextCore(DirectoryContext context)
    {
        string path = context.Path;
        Credential credential = context.Credential;

        // Parse throws FormatException for a path it cannot read, and GetOrAdd then stores
        // nothing.
        DirectoryPath directoryPath = DirectoryPath.Parse(path);

        string hostAndPort = directoryPath.HostAndPort;
        if (!string.IsNullOrEmpty(hostAndPort))
        {
            return DirectoryHelper.CreateSystemDirectoryContext(DirectoryContextType.DirectoryServer, hostAndPort, credential);
        }

        string domainControllerName = directoryPath.DomainName;
        if (!string.IsNullOrEmpty(domainControllerName))
        {
            using (var domain = Domain.GetDomain(DirectoryHelper.CreateSystemDirectoryContext(DirectoryContextType.Domain, domainControllerName, credential)))
            {
                using (var forest = domain.Forest)
                {
                    return DirectoryHelper.CreateSystemDirectoryContext(DirectoryContextType.Forest, forest.Name, credential);
                }
            }
        }
        return null;
    }
}
