/*
 * Shared constants for building LDAP paths, naming common attributes, and choosing the default
 * port and authentication flags.
 */
using System.Collections.Concurrent;
using System.DirectoryServices;

namespace Weldevik.DirectoryServices.Internal
{
    internal static class Globals
    {
        internal const string LdapUriScheme = "LDAP";
        internal const string SchemeDelimiter = "://";
        internal const string LocalHost = "localhost";
        internal const string LdapLocalHostPath = $"{LdapUriScheme}{SchemeDelimiter}{LocalHost}";
        internal const string RootDSE = "RootDSE";
        internal const string RootDsePath = $"{LdapUriScheme}{SchemeDelimiter}{RootDSE}";
        internal const string AdsPathPropertyName = "adsPath";
        internal const string ObjectClassPropertyName = "objectClass";
        internal const int DefaultLdapPort = 389;
        /// <summary>
        /// Secure authentication combined with signing and sealing of traffic.
        /// </summary>
        internal const AuthenticationTypes DefaultAuthType = AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing;
    }
}
