/*
 * Converts between string members and directory values: any non-null value becomes a string
 * through ToString, and a string is written back only when the member's schema property maps to
 * string.
 */
#region Using Directives

using System;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Directoryservices.Internal.Metadata;

#endregion


namespace Weldevik.DirectoryServices.Internal.Converters
{
	internal class StringConverter : Converter<string>
	{
		#region Base Methods

		protected override bool IsEmpty(string value)
		{
			// Null and empty strings count as empty before the base rule is consulted.
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}

			return base.IsEmpty(value);
		}

		protected override string ToMemberValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember, object value)
		{
			if (value == null)
			{
				return null;
			}

			string stringValue = value as string;

			if (stringValue != null)
			{
				return stringValue;
			}

			return value.ToString();
		}

		protected override object ToDirectoryValue(DirectoryContext directoryContext, DirectoryMetaMember dataMember, string value)
		{
			DirectorySchemaProperty schemaProperty = directoryContext.GetSchemaProperty(dataMember);

			// A missing schema property gives null rather than an error, while a schema type other
			// than string throws.
			if (schemaProperty == null)
			{
				return null;
			}

			if (schemaProperty.ManagedType == typeof(string))
			{
				return value;
			}

			throw Errors.CannotConvertToDirectoryPropertyValue(dataMember, schemaProperty.Syntax);
		}

		#endregion
	}
}
