/*
 * Builds and caches a read-only view of a directory's schema, one DirectorySchema per context key,
 * held in a process-wide dictionary. On first access to AllClasses or AllProperties, the whole
 * schema is read once through ActiveDirectorySchema. Active and defunct entries alike are
 * converted to DirectorySchemaClass and DirectorySchemaProperty objects and sorted by name. Name
 * lookups scan those arrays and remember the result per name, so every later lookup of that name
 * is a dictionary hit. Converted classes keep only the names of their parent and properties, and
 * resolve them later by calling back into the same schema.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;

using Weldevik.DirectoryServices.Linq;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices
{
    public class DirectorySchema
    {
        /// <summary>
        /// Process-wide cache: every context with the same key shares one schema instance and
        /// therefore one read of the directory schema.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DirectorySchema> _schemas = new ConcurrentDictionary<string, DirectorySchema>();
        private readonly DirectoryContext _context;
        /// <summary>
        /// Remembers each lookup by name, filled by GetSchemaClass; keys compare
        /// case-insensitively, so "User" and "user" share one entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, DirectorySchemaClass> _schemaClasses = new ConcurrentDictionary<string, DirectorySchemaClass>(StringComparer.CurrentCultureIgnoreCase);
        private readonly ConcurrentDictionary<string, DirectorySchemaProperty> _schemaProperties = new ConcurrentDictionary<string, DirectorySchemaProperty>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Loaded on first use only; Lazy in its default mode runs GetAllClasses once even when
        /// several threads ask at the same time, and later reads return the same array.
        /// </summary>
        private readonly Lazy<DirectorySchemaClass[]> _allClasses;
        private readonly Lazy<DirectorySchemaProperty[]> _allProperties;

        private DirectorySchema(DirectoryContext context)
        {
            _context = context;

            _allClasses = new Lazy<DirectorySchemaClass[]>(GetAllClasses);
            _allProperties = new Lazy<DirectorySchemaProperty[]>(GetAllProperties);
        }

        public DirectorySchemaClass[] AllClasses => _allClasses.Value;
        public DirectorySchemaProperty[] AllProperties => _allProperties.Value;

        internal static DirectorySchema GetSchema(DirectoryContext context)
        {
            string key = context.GetKey();

            // The factory runs only on a cache miss, so the context passed by the first caller for
            // a key is the one this schema keeps for all later reads.
            return _schemas.GetOrAdd(key, _ => new DirectorySchema(context));
        }

        internal DirectorySchemaClass GetSchemaClass(string ldapDisplayName)
        {
            // A name not in the schema yields null, and ConcurrentDictionary stores that null, so
            // a repeated miss costs no rescan. Under contention the factory may run twice for one
            // name, which is harmless because it only reads the cached array.
            return _schemaClasses.GetOrAdd(ldapDisplayName, GetSchemaClassCore);
        }

        internal DirectorySchemaProperty GetSchemaProperty(string ldapDisplayName)
        {
            return _schemaProperties.GetOrAdd(ldapDisplayName, GetSchemaPropertyCore);
        }


        /// <summary>
        /// Existence is just a lookup that returns null on a miss; the check also fills the
        /// per-name cache.
        /// </summary>
        internal bool ExistsSchemaClass(string ldapDisplayName)
        {
            return GetSchemaClass(ldapDisplayName) != null;
        }

        internal bool ExistsSchemaProperty(string ldapDisplayName)
        {
            return GetSchemaProperty(ldapDisplayName) != null;
        }


        /// <summary>
        /// Reads the full class list once; defunct classes are included so names of retired classes
        /// still resolve.
        /// </summary>
        private DirectorySchemaClass[] GetAllClasses()
        {
            List<DirectorySchemaClass> list = new();

            using ActiveDirectorySchema activeDirectorySchema = ActiveDirectorySchema.GetSchema(ObjectCache.GetSystemDirectoryContext(_context));

            foreach (ActiveDirectorySchemaClass item in activeDirectorySchema.FindAllClasses())
            {
                list.Add(Convert(item));
            }

            foreach (ActiveDirectorySchemaClass item in activeDirectorySchema.FindAllDefunctClasses())
            {
                list.Add(Convert(item));
            }

            // Sorted by name so AllClasses has a stable order; the lookups themselves do not
            // depend on it.
            return list.OrderBy(x => x.Name).ToArray();
        }

        private DirectorySchemaProperty[] GetAllProperties()
        {
            List<DirectorySchemaProperty> list = new();

            // The schema handle is disposed once reading ends; the converted objects keep no
            // reference to it or to its entries.
            using (ActiveDirectorySchema activeDirectorySchema = ActiveDirectorySchema.GetSchema(ObjectCache.GetSystemDirectoryContext(_context)))
            {
                foreach (ActiveDirectorySchemaProperty item in activeDirectorySchema.FindAllProperties())
                {
                    list.Add(Convert(item));
                }

                foreach (ActiveDirectorySchemaProperty item in activeDirectorySchema.FindAllDefunctProperties())
                {
                    list.Add(Convert(item));
                }
            }

            return list.OrderBy(x => x.Name).ToArray();
        }


        private DirectorySchemaClass GetSchemaClassCore(string ldapDisplayName)
        {
            // Linear scan of the whole array; this runs at most once per distinct name because
            // GetSchemaClass remembers the outcome.
            return _allClasses.Value.FirstOrDefault(x => string.Equals(x.Name, ldapDisplayName, StringComparison.InvariantCultureIgnoreCase));
        }

        private DirectorySchemaProperty GetSchemaPropertyCore(string ldapDisplayName)
        {
            return _allProperties.Value.FirstOrDefault(x => string.Equals(x.Name, ldapDisplayName, StringComparison.InvariantCultureIgnoreCase));
        }


        /// <summary>
        /// Copies plain values and flattens the parent and property collections to name strings.
        /// DirectorySchemaClass turns those names back into objects lazily through this schema, so
        /// no linked graph has to be built while the list is still being filled.
        /// </summary>
        private DirectorySchemaClass Convert(ActiveDirectorySchemaClass item)
        {
            return new(this)
            {
                Oid = item.Oid,
                Name = item.Name,
                CommonName = item.CommonName,
                Description = item.Description,
                IsDefunct = item.IsDefunct,
                SubClassOf = item.SubClassOf?.Name,
                ClassType = item.Type,
                MandatoryPropertyNames = item.MandatoryProperties.OfType<ActiveDirectorySchemaProperty>().Select(x => x.Name).ToArray(),
                OptionalPropertyNames = item.OptionalProperties.OfType<ActiveDirectorySchemaProperty>().Select(x => x.Name).ToArray()
            };
        }

        /// <summary>
        /// IsMultiValued inverts IsSingleValued; the range bounds stay nullable, with null meaning
        /// the schema sets no bound.
        /// </summary>
        private DirectorySchemaProperty Convert(ActiveDirectorySchemaProperty item)
        {
            return new(this)
            {
                Oid = item.Oid,
                Name = item.Name,
                CommonName = item.CommonName,
                Description = item.Description,
                IsDefunct = item.IsDefunct,
                IsMultiValued = !item.IsSingleValued,
                RangeLower = item.RangeLower,
                RangeUpper = item.RangeUpper,
                Syntax = item.Syntax
            };
        }
    }
}
