/*
 * Holds one schema attribute's definition as values copied at load time, with equality by name
 * ignoring case. ManagedType maps the attribute's directory syntax to the .NET type used for its
 * values, computed once on first read. IsNumeric marks the integer and enumeration syntaxes, the
 * same ones that map to int or long.
 */
using System;
using System.DirectoryServices.ActiveDirectory;

namespace Weldevik.DirectoryServices
{
    public class DirectorySchemaProperty : IEquatable<DirectorySchemaProperty>
    {
        private readonly DirectorySchema _schema;
        /// <summary>
        /// Computed once from Syntax; the schema sets Syntax in an object initializer right after
        /// construction, before anything can read ManagedType.
        /// </summary>
        private readonly Lazy<Type> _managedType;

        internal DirectorySchemaProperty(DirectorySchema schema)
        {
            _schema = schema;
            _managedType = new Lazy<Type>(GetManagedType);
        }


        public string Oid { get; internal set; }
        public string Name { get; internal set; }
        public string CommonName { get; internal set; }
        public string Description { get; internal set; }
        public bool IsDefunct { get; internal set; }
        /// <summary>
        /// Stored as the inverse of the directory's single-valued flag.
        /// </summary>
        public bool IsMultiValued { get; internal set; }
        /// <summary>
        /// Null when the schema defines no lower bound; RangeUpper follows the same rule.
        /// </summary>
        public int? RangeLower { get; internal set; }
        public int? RangeUpper { get; internal set; }
        public ActiveDirectorySyntax Syntax { get; internal set; }

        public Type ManagedType => _managedType.Value;

        /// <summary>
        /// Covers exactly the syntaxes that GetManagedType maps to int or long.
        /// </summary>
        internal bool IsNumeric => Syntax == ActiveDirectorySyntax.Int || Syntax == ActiveDirectorySyntax.Int64 || Syntax == ActiveDirectorySyntax.Enumeration;


        public static bool operator ==(DirectorySchemaProperty value1, DirectorySchemaProperty value2)
        {
            return Equals(value1, value2);
        }

        public static bool Equals(DirectorySchemaProperty value1, DirectorySchemaProperty value2)
        {
            if (value1 is null)
                return value2 is null;

            if (value2 is null)
                return false;

            // The name comparison ignores case, so properties from different schema instances with
            // the same name are equal.
            return string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool operator !=(DirectorySchemaProperty value1, DirectorySchemaProperty value2)
        {
            return NotEquals(value1, value2);
        }

        public static bool NotEquals(DirectorySchemaProperty value1, DirectorySchemaProperty value2)
        {
            if (value1 is null)
                return value2 is not null;

            if (value2 is null)
                return true;

            return !string.Equals(value1.Name, value2.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public bool Equals(DirectorySchemaProperty other)
        {
            return Equals(this, other);
        }


        public override bool Equals(object obj)
        {
            // Objects of other types become null through as and compare unequal.
            return Equals(this, obj as DirectorySchemaProperty);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }


        /// <summary>
        /// A plain switch on Syntax; for example Int64 yields long, GeneralizedTime yields DateTime
        /// and Sid yields a byte array.
        /// </summary>
        private Type GetManagedType()
        {
            switch (Syntax)
            {
                case ActiveDirectorySyntax.DirectoryString:
                case ActiveDirectorySyntax.CaseExactString:
                case ActiveDirectorySyntax.CaseIgnoreString:
                case ActiveDirectorySyntax.DN:
                case ActiveDirectorySyntax.DNWithBinary:
                case ActiveDirectorySyntax.Oid:
                case ActiveDirectorySyntax.IA5String:
                case ActiveDirectorySyntax.PrintableString:
                // Text-like and distinguished-name syntaxes are all handled as strings.
                case ActiveDirectorySyntax.ORName:
                    return typeof(string);
                case ActiveDirectorySyntax.Bool:
                    return typeof(bool);
                // Binary syntaxes, including security descriptors and SIDs, come back as raw byte
                // arrays.
                case ActiveDirectorySyntax.OctetString:
                case ActiveDirectorySyntax.SecurityDescriptor:
                case ActiveDirectorySyntax.Sid:
                case ActiveDirectorySyntax.ReplicaLink:
                    return typeof(byte[]);
                // Enumeration values are stored as integers, so they share int with Int.
                case ActiveDirectorySyntax.Int:
                case ActiveDirectorySyntax.Enumeration:
                    return typeof(int);
                case ActiveDirectorySyntax.Int64:
                    return typeof(long);
                case ActiveDirectorySyntax.GeneralizedTime:
                case ActiveDirectorySyntax.UtcTime:
                    return typeof(DateTime);
                case ActiveDirectorySyntax.NumericString:
                case ActiveDirectorySyntax.DNWithString:
                    return typeof(string);
                // These syntaxes get no specific type and fall back to object, as does any syntax
                // not listed.
                case ActiveDirectorySyntax.AccessPointDN:
                case ActiveDirectorySyntax.PresentationAddress:
                    return typeof(object);
                default:
                    return typeof(object);
            }
        }
    }
}
