/*
 * Factory helpers that check whether a directory path exists and build DirectoryContext,
 * DirectoryEntry and DirectorySearcher objects. A credential is applied only when it is non-null
 * and has a user name; otherwise the object is built without explicit credentials.
 */
using System.DirectoryServices;

using Weldevik.DirectoryServices.Internal.Interop;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class DirectoryHelper
{
    public static bool Exists(string path, Credential? credential = null)
    {
        return AdsObject.ExistsAdsObject(path, credential);
    }

    public static System.DirectoryServices.ActiveDirectory.DirectoryContext CreateSystemDirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType type, string contextName, Credential? credential = null)
    {
        if (credential != null && !credential.IsEmpty) {
            // This overload takes no authentication flags, so the credential's AuthenticationTypes
            // are not used for this context.
            return new System.DirectoryServices.ActiveDirectory.DirectoryContext(type, contextName, credential.UserName, credential.Password);
        }

        return new System.DirectoryServices.ActiveDirectory.DirectoryContext(type, contextName);
    }

    public static DirectoryEntry CreateDirectoryEntry(string path, Credential? credential)
    {
        if (credential != null && !credential.IsEmpty) {
            // Here the credential's authentication flags are passed on, so the Signing, Secure and
            // Sealing default applies unless the caller chose others.
            return new DirectoryEntry(path, credential.UserName, credential.Password, credential.AuthenticationTypes);
        }
        else {
            return new DirectoryEntry(path);
        }
    }

    /// <summary>
    /// Scope and timeouts come from the context's configuration, and maxResult chooses between a
    /// result cap and paging.
    /// </summary>
    public static DirectorySearcher CreateDirectorySearcher(DirectoryContext directoryContext, DirectoryEntry directoryEntry, int maxResult)
    {
        var directorySearcher = new DirectorySearcher(directoryEntry) {
            SearchScope = directoryContext.Configuration.Scope,
            ClientTimeout = directoryContext.Configuration.ClientTimeout,
            ServerTimeLimit = directoryContext.Configuration.ServerTimeout
        };
        // A positive maxResult sets SizeLimit and leaves paging off; zero or a negative value
        // means no cap.
        if (maxResult > 0) {
            directorySearcher.SizeLimit = maxResult;
        }
        else {
            directorySearcher.PageSize = 100;  // Enable paging to get more than 1000 records
        }
        return directorySearcher;
    }
}
