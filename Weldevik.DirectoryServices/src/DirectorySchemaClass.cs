/*
 * Represents one schema class as plain values copied at load time, plus relationships resolved on
 * demand through the owning DirectorySchema. The parent class and the mandatory, optional and
 * combined property lists are each computed once, on first access, from stored names. Two
 * instances are equal when their names match ignoring case, whichever schema they came from. The
 * operators, static helpers and Equals overrides all route through that one name comparison.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;

namespace Weldevik.DirectoryServices
{
    public class DirectorySchemaClass : IEquatable<DirectorySchemaClass>
    {
        private readonly DirectorySchema _schema;
        /// <summary>
        /// Each Lazy delays a call into the schema until first read, so creating a class object
        /// never loads the property list.
        /// </summary>
        private readonly Lazy<DirectorySchemaClass> _baseClass;
        private readonly Lazy<DirectorySchemaProperty[]> _mandatoryProperties;
        private readonly Lazy<DirectorySchemaProperty[]> _optionalProperties;
        private readonly Lazy<DirectorySchemaProperty[]> _allProperties;

        internal DirectorySchemaClass(DirectorySchema schema)
        {
            _schema = schema;

            _baseClass = new Lazy<DirectorySchemaClass>(GetBaseClass);
            _mandatoryProperties = new Lazy<DirectorySchemaProperty[]>(GetMandatoryProperties);
            _optionalProperties = new Lazy<DirectorySchemaProperty[]>(GetOptionalProperties);
            _allProperties = new Lazy<DirectorySchemaProperty[]>(GetAllProperties);
        }


        public string Oid { get; internal set; }
        public string Name { get; internal set; }
        public string CommonName { get; internal set; }
        public string Description { get; internal set; }
        public bool IsDefunct { get; internal set; }
        public SchemaClassType ClassType { get; internal set; }

        public DirectorySchemaClass BaseClass => _baseClass.Value;
        public DirectorySchemaProperty[] MandatoryProperties => _mandatoryProperties.Value;
        public DirectorySchemaProperty[] OptionalProperties => _optionalProperties.Value;
        public DirectorySchemaProperty[] AllProperties => _allProperties.Value;


        /// <summary>
        /// Name of the parent class as stored at load time; BaseClass resolves it to an object.
        /// </summary>
        internal string SubClassOf { get; set; }
        /// <summary>
        /// Raw attribute names from the directory; the MandatoryProperties and OptionalProperties
        /// arrays are built from these.
        /// </summary>
        internal string[] MandatoryPropertyNames { get; set; }
        internal string[] OptionalPropertyNames { get; set; }


        public static bool operator ==(DirectorySchemaClass value1, DirectorySchemaClass value2)
        {
            return Equals(value1, value2);
        }

        public static bool Equals(DirectorySchemaClass value1, DirectorySchemaClass value2)
        {
            if (value1 is null)
                return value2 is null;

            if (value2 is null)
                return false;

            return string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool operator !=(DirectorySchemaClass value1, DirectorySchemaClass value2)
        {
            return NotEquals(value1, value2);
        }

        /// <summary>
        /// Written out rather than negating Equals; for every combination of null and non-null
        /// arguments it gives the inverse of Equals.
        /// </summary>
        public static bool NotEquals(DirectorySchemaClass value1, DirectorySchemaClass value2)
        {
            if (value1 is null)
                return value2 is not null;

            if (value2 is null)
                return true;

            return !string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Equals(DirectorySchemaClass other)
        {
            return Equals(this, other);
        }


        public override bool Equals(object obj)
        {
            // An argument of another type becomes null through as, so comparing with it returns
            // false.
            return Equals(this, obj as DirectorySchemaClass);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }


        private DirectorySchemaClass GetBaseClass()
        {
            if (string.IsNullOrEmpty(SubClassOf))
                return null;

            // A class that names itself as its parent is treated as the root, so walking BaseClass
            // upward ends with null instead of looping.
            if (SubClassOf.EqualsIgnoreCase(Name))
                return null;

            // Returns null when the parent name is not in the loaded schema.
            return _schema.GetSchemaClass(SubClassOf);
        }

        private DirectorySchemaProperty[] GetMandatoryProperties()
        {
            if (MandatoryPropertyNames.IsNullOrEmpty())
                return Array.Empty<DirectorySchemaProperty>();

            // Filters the schema-wide property array instead of looking up each name, so the first
            // call loads all properties, and names absent from the schema are dropped. Example:
            // names cn and objectClass give those two properties, ordered by name.
            return _schema.AllProperties.Where(x => MandatoryPropertyNames.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase)).OrderBy(x => x.Name).ToArray();
        }

        private DirectorySchemaProperty[] GetOptionalProperties()
        {
            if (OptionalPropertyNames.IsNullOrEmpty())
                return Array.Empty<DirectorySchemaProperty>();

            return _schema.AllProperties.Where(x => OptionalPropertyNames.Contains(x.Name, StringComparer.InvariantCultureIgnoreCase)).OrderBy(x => x.Name).ToArray();
        }

        private DirectorySchemaProperty[] GetAllProperties()
        {
            // A name listed as both mandatory and optional appears twice here, because Concat
            // keeps duplicates.
            return MandatoryProperties.Concat(OptionalProperties).OrderBy(x => x.Name).ToArray();
        }
    }
}
