/*
 * Wraps a literal value with its declared type and renders it as the value text of an LDAP filter.
 * Rendering first turns enum values into their underlying integral value, then picks a format by
 * runtime type. Strings and chars are escaped, numbers use invariant culture, booleans become TRUE
 * or FALSE, and GUIDs and byte arrays become backslash-prefixed hex pairs. DateTime becomes a UTC
 * timestamp, and a SecurityIdentifier becomes its SID string. Null and empty strings render as
 * empty, and any other type throws.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using System;

namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld;

using Weldevik.DirectoryServices.Internal.Utils;

internal class ObsoleteQueryConstantExpression : ObsoleteQueryExpression
{
	private readonly Type _expressionType;
	private readonly object _value;

	public ObsoleteQueryConstantExpression(ObsoleteQueryExpressionNodeType nodeType, Type expressionType, object value) : base(nodeType)
	{
		_expressionType = expressionType;
		_value = value;
	}

	public override Type ExpressionType
	{
		get { return _expressionType; }
	}

	public object Value
	{
		get { return _value; }
	}

	public override string ToQueryString()
	{
		// Null and the empty string contribute nothing to a parent filter.
		if ((_value == null) ||
			((_value is string stringValue) && (stringValue.Length == 0)))
		{
			return String.Empty;
		}

		object value = _value;
		Type valueType = value.GetType();

		if (TypeHelper.IsNullableType(valueType))
		{
			valueType = Nullable.GetUnderlyingType(valueType);
		}

		// An enum value is converted to its underlying integral type, so a member with value 2
		// backed by int renders as "2" through the numeric branch.
		if (valueType != null && valueType.IsEnum)
		{
			valueType = Enum.GetUnderlyingType(valueType);
			value = Convert.ChangeType(value, valueType);
		}

		if (value is string stringWalue)
		{
			if (String.IsNullOrEmpty(stringWalue))
			{
				return String.Empty;
			}

			return Escape(stringWalue);
		}
		else if (value is char)
		{
			var val = (char)value;
			return Escape(val.ToString());
		}
		else if (valueType != null && TypeHelper.IsNumber(valueType))
		{
			return GetFormattedNumericValue(value);
		}
		else if (value is bool val)
		{
			return GetFormattedBoolValue(val);
		}
		else if (value is Guid guidValue)
		{
			return GetFormattedGuidValue(guidValue);
		}
		else if (value is DateTime dateTimeValue)
		{
			return GetFormattedDateTimeValue(dateTimeValue);
		}
		else if (value is byte[] byteArrayValue)
		{
			return GetFormattedByteArrayValue(byteArrayValue);
		}
		else if (value is SecurityIdentifier securityIdentifier)
		{
			return GetFormattedSecurityIdentifierValue(securityIdentifier);
		}

		throw Diagnostics.Errors.InvalidConstantValue(value);
	}

	private static string GetFormattedBoolValue(bool value)
	{
		return value ? "TRUE" : "FALSE";
	}

	private static string GetFormattedNumericValue(object value)
	{
		if (value is IFormattable formattable)
		{
			// The invariant culture keeps decimal separators culture-independent, e.g. 1.5 always
			// renders as "1.5".
			return formattable.ToString(null, CultureInfo.InvariantCulture);
		}

		return value.ToString();
	}

	private static string GetFormattedDateTimeValue(DateTime value)
	{
		// ToUniversalTime treats Local and Unspecified kinds as local time. The format gives
		// fourteen digits from year to second, followed by a literal ".0Z".
		value = value.ToUniversalTime();

		return value.ToString("yyyyMMddHHmmss.0Z", CultureInfo.InvariantCulture);
	}

	private static string GetFormattedGuidValue(Guid value)
	{
		// Guid.ToByteArray stores the first three fields little-endian, so the hex bytes follow
		// that layout and not the GUID's textual digit order.
		return GetFormattedByteArrayValue(value.ToByteArray());
	}

	/// <summary>
	/// Each byte becomes a backslash plus two uppercase hex digits, e.g. bytes 0x0A and 0xFF give
	/// \0A\FF. An empty sequence gives an empty string.
	/// </summary>
	private static string GetFormattedByteArrayValue(IEnumerable<byte> value)
	{
		var queryBuilder = new StringBuilder();

		foreach (byte val in value)
		{
			queryBuilder.Append('\\');
			queryBuilder.Append(val.ToString("X2"));
		}

		return queryBuilder.ToString();
	}

	private static string GetFormattedSecurityIdentifierValue(SecurityIdentifier value)
	{
		return value.Value;
	}

	// http://tools.ietf.org/html/rfc2254
	private static string Escape(string value)
	{
		var stringBuilder = new StringBuilder();

		if (value != null)
		{
			foreach (char character in value)
			{
				switch (character)
				{
					// https://learn.microsoft.com/en-us/windows/win32/adsi/search-filter-syntax (\00)
					case '\0':
						stringBuilder.Append(@"\00");
						break;

					// RFC 2254 Escaping for LDAP
					case '(':
						stringBuilder.Append(@"\28");
						break;
					case ')':
						stringBuilder.Append(@"\29");
						break;
					case '*':
						stringBuilder.Append(@"\2A");
						break;
					case '/':
						stringBuilder.Append(@"\2F");
						break;
					// The backslash itself is escaped so that input text cannot form an escape
					// sequence of its own.
					case '\\':
						stringBuilder.Append(@"\5C");
						break;

					default:
						stringBuilder.Append(character);
						break;
				}
			}
		}

		return stringBuilder.ToString();
	}
}
