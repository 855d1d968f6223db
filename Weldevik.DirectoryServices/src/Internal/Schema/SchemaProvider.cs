/*
 * Looks up directory schema classes and attributes by LDAP display name and caches each result per
 * provider, matching names without regard to case. The schema is queried through the context's
 * SystemDirectoryContext only on the first request for a name; later calls, and the Exists checks
 * built on the getters, reuse the cached entry. A name the schema does not contain is cached as
 * null, so it is not queried again.
 */
using Weldevik.DirectoryServices.Linq;
using System;
using System.Collections.Concurrent;
using System.DirectoryServices.ActiveDirectory;

namespace Weldevik.DirectoryServices.Internal.Schema;

internal class SchemaProvider
{
    private readonly DirectoryContext _context;

    private readonly ConcurrentDictionary<string, DirectorySchemaClass> _schemaClasses = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, DirectorySchemaProperty> _schemaProperties = new(StringComparer.OrdinalIgnoreCase);

    public SchemaProvider(DirectoryContext context)
    {
        _context = context;
    }

    public DirectoryContext Context => _context;

    /// <summary>
    /// Under concurrent first calls for the same name, GetOrAdd may run the factory more than once,
    /// but only one result is stored and returned.
    /// </summary>
    public DirectorySchemaClass GetSchemaClass(string ldapDisplayName) =>
        _schemaClasses.GetOrAdd(ldapDisplayName, name =>
        {
            try
            {
                using ActiveDirectorySchemaClass schemaClass = ActiveDirectorySchemaClass.FindByName(_context.SystemDirectoryContext, name);
                return new DirectorySchemaClass(schemaClass);
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
            }

            return null;
        });

    public DirectorySchemaProperty GetSchemaProperty(string ldapDisplayName) =>
        _schemaProperties.GetOrAdd(ldapDisplayName, name =>
        {
            try
            {
                using ActiveDirectorySchemaProperty schemaProperty = ActiveDirectorySchemaProperty.FindByName(_context.SystemDirectoryContext, name);
                return new DirectorySchemaProperty(schemaProperty);
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
            }

            return null;
        });

    public bool ExistsSchemaClass(string ldapDisplayName) =>
        GetSchemaClass(ldapDisplayName) != null;

    public bool ExistsSchemaProperty(string ldapDisplayName) =>
        GetSchemaProperty(ldapDisplayName) != null;
}
