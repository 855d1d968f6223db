/*
 * Reads the RootDSE attributes of a directory server into an object whose properties have private
 * setters. GetRootEntry is the only way to build one: the private constructor binds once through
 * CreateDirectoryEntry, copies each attribute with typed GetString, GetInt32, GetBoolean and
 * GetStringArray reads, and then releases the entry. GetSchemaNamingContext reads a single
 * attribute without keeping a RootEntry. Both go through CreateDirectoryEntry, which falls back to
 * the default server's RootDSE when the path is null or empty.
 */
using System.DirectoryServices;

namespace Weldevik.DirectoryServices.Internal.Utils;

/// <summary>
/// Snapshot of RootDSE attributes read once at construction; the values are not refreshed.
/// </summary>
internal class RootEntry
{
    /// <summary>
    /// The caller passes the full RootDSE path. ObjectCache.GetRootEntryCore builds it by appending
    /// "RootDSE" to the context's root path.
    /// </summary>
    private RootEntry(string ldapPath, Credential? credential)
    {
        // All attributes are read through a single entry, which is disposed once they have been
        // read.
        using (DirectoryEntry entry = CreateDirectoryEntry(ldapPath, credential))
        {
            ConfigurationNamingContext = entry.GetString("configurationNamingContext");
            CurrentTime = entry.GetString("currentTime");
            DefaultNamingContext = entry.GetString("defaultNamingContext");
            DnsHostName = entry.GetString("dnsHostName");
            // The integer and boolean properties are nullable, which lets an attribute that is not
            // present be held as null.
            DomainControllerFunctionality = entry.GetInt32("domainControllerFunctionality");
            DomainFunctionality = entry.GetInt32("domainFunctionality");
            DsServiceName = entry.GetString("dsServiceName");
            ForestFunctionality = entry.GetInt32("forestFunctionality");
            // highestCommittedUSN and isGlobalCatalogReady are stored as the text the entry
            // returns and are not converted to a number or a boolean.
            HighestCommittedUsn = entry.GetString("highestCommittedUSN");
            IsGlobalCatalogReady = entry.GetString("isGlobalCatalogReady");
            IsSynchronized = entry.GetBoolean("isSynchronized");
            LdapServiceName = entry.GetString("ldapServiceName");
            // Multi-valued attributes are read as string arrays, keeping every value rather than
            // only the first.
            NamingContexts = entry.GetStringArray("namingContexts");
            RootDomainNamingContext = entry.GetString("rootDomainNamingContext");
            SchemaNamingContext = entry.GetString("schemaNamingContext");
            ServerName = entry.GetString("serverName");
            SubschemaSubentry = entry.GetString("subschemaSubentry");
            SupportedCapabilities = entry.GetStringArray("supportedCapabilities");
            SupportedControl = entry.GetStringArray("supportedControl");
            SupportedLdapPolicies = entry.GetStringArray("supportedLDAPPolicies");
            SupportedLdapVersion = entry.GetStringArray("supportedLDAPVersion");
            SupportedSaslMechanisms = entry.GetStringArray("supportedSASLMechanisms");
        }
    }

    public string ConfigurationNamingContext { get; private set; }
    public string CurrentTime { get; private set; }
    public string DefaultNamingContext { get; private set; }
    public string DnsHostName { get; private set; }
    public int? DomainControllerFunctionality { get; private set; }
    public int? DomainFunctionality { get; private set; }
    public string DsServiceName { get; private set; }
    public int? ForestFunctionality { get; private set; }
    public string HighestCommittedUsn { get; private set; }
    public string IsGlobalCatalogReady { get; private set; }
    public bool? IsSynchronized { get; private set; }
    public string LdapServiceName { get; private set; }
    public string[] NamingContexts { get; private set; }
    public string RootDomainNamingContext { get; private set; }
    public string SchemaNamingContext { get; private set; }
    public string ServerName { get; private set; }
    public string SubschemaSubentry { get; private set; }
    public string[] SupportedCapabilities { get; private set; }
    public string[] SupportedControl { get; private set; }
    public string[] SupportedLdapPolicies { get; private set; }
    public string[] SupportedLdapVersion { get; private set; }
    public string[] SupportedSaslMechanisms { get; private set; }

    /// <summary>
    /// Each call binds and reads again. Reuse comes from ObjectCache, which keeps one instance per
    /// context key.
    /// </summary>
    public static RootEntry GetRootEntry(string ldapPath, Credential? credential)
    {
        RootEntry entry = new RootEntry(ldapPath, credential);
        return entry;
    }

    /// <summary>
    /// Passes no credential, reads only this attribute and disposes the entry before returning the
    /// copied string.
    /// </summary>
    public static string GetSchemaNamingContext(string ldapPath)
    {
        using (DirectoryEntry entry = CreateDirectoryEntry(ldapPath))
        {
            return entry.GetString("schemaNamingContext");
        }
    }

    private static DirectoryEntry CreateDirectoryEntry(string ldapPath, Credential? credential = null)
    {
        if (string.IsNullOrEmpty(ldapPath))
        {
            // An empty path binds to RootDSE of the default server.
            ldapPath = "LDAP://RootDSE";
        }

        // The credential is passed on unchanged, including null from GetSchemaNamingContext.
        var entry = DirectoryHelper.CreateDirectoryEntry(ldapPath, credential);
        return entry;
    }
}
