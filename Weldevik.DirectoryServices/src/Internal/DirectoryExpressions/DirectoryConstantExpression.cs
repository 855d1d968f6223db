/*
 * Holds a literal value in the directory expression tree and renders it as escaped LDAP filter
 * text. The constructor replaces an enum value by its underlying integral value and type, so
 * equality, hashing and rendering all see the number. GetQueryString picks a format from the
 * runtime type of the value, in a fixed order: strings and chars are escaped, numbers use the
 * invariant culture and booleans become TRUE or FALSE. Guids and byte arrays become backslash-hex
 * sequences, a DateTime becomes a UTC time string and a security identifier uses its string form.
 * A null or empty value renders empty, which DirectoryBinaryExpression reads as an absence or
 * presence test; any other type throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Principal;
using System.Text;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.Runtime;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "valueType")]
    internal class DirectoryConstantExpression : DirectoryExpression
    {
        private readonly Type _expressionType;
        private readonly object _value;

        public DirectoryConstantExpression(QueryContext queryContext, Type expressionType, object value)
            : base(queryContext, DirectoryNodeType.Constant)
        {
            _expressionType = expressionType;
            _value = value;

            // An enum value is stored as its underlying integral value and type. An enum member
            // with value 2 therefore compares equal to a constant built with value 2 and that
            // integral type.
            if (value is Enum enumValue)
            {
                _expressionType = enumValue.GetType().GetEnumUnderlyingType();
                _value = Convert.ChangeType(value, _expressionType);
            }
        }

        public override Type ExpressionType
        {
            get { return _expressionType; }
        }

        public override bool RequiresParentheses
        {
            get { return false; }
        }

        /// <summary>
        /// True only for a null value. An empty string is not null here, even though it also
        /// renders empty.
        /// </summary>
        public override bool IsNull
        {
            get { return _value == null; }
        }

        public object Value
        {
            get { return _value; }
        }

        protected override bool EqualsCore(DirectoryExpression obj)
        {
            DirectoryConstantExpression other = obj as DirectoryConstantExpression;
            if (other == null)
            {
                return false;
            }

            return _expressionType == other._expressionType && object.Equals(_value, other._value);
        }

        protected override int GetHashCodeCore()
        {
            return RuntimeServices.CreateHashCode(_expressionType, _value);
        }

        protected override string GetQueryString()
        {
            // Null and the empty string render as nothing, which DirectoryBinaryExpression turns
            // into attribute presence tests.
            if (_value == null || (_value as string) == string.Empty)
            {
                return string.Empty;
            }

            object value = _value;
            Type valueType = value.GetType();
            if (valueType.IsNullableType())
            {
                valueType = Nullable.GetUnderlyingType(valueType);
            }

            if (valueType != null && valueType.IsEnum)
            {
                valueType = Enum.GetUnderlyingType(valueType);
                value = Convert.ChangeType(value, valueType);
            }

            if (value is string stringValue)
            {
                if (string.IsNullOrEmpty(stringValue))
                {
                    return string.Empty;
                }

                return Escape(stringValue);
            }

            if (value is char charValue)
            {
                return Escape(charValue.ToString());
            }

            // Checked after string and char, so those are escaped as text whatever IsNumber says
            // of them.
            if (valueType != null && valueType.IsNumber())
            {
                return GetFormattedNumericValue(value);
            }

            if (value is bool boolValue)
            {
                return GetFormattedBoolValue(boolValue);
            }

            if (value is Guid guidValue)
            {
                return GetFormattedGuidValue(guidValue);
            }

            if (value is DateTime dtValue)
            {
                return GetFormattedDateTimeValue(dtValue);
            }

            if (value is byte[] data)
            {
                return GetFormattedByteArrayValue(data);
            }

            if (value is SecurityIdentifier securityIdentifier)
            {
                return GetFormattedSecurityIdentifierValue(securityIdentifier);
            }

            // Any runtime type not matched above ends here, with the error built by
            // Errors.InvalidConstantValue.
            throw Errors.InvalidConstantValue(value);
        }

        private static string GetFormattedBoolValue(bool value)
        {
            return value ? "TRUE" : "FALSE";
        }

        private static string GetFormattedNumericValue(object value)
        {
            // Invariant culture keeps the decimal separator a period whatever the thread culture:
            // 1.5 stays "1.5" rather than "1,5".
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static string GetFormattedDateTimeValue(DateTime value)
        {
            // Local and unspecified values are converted to UTC first. The result is the
            // four-digit year through the seconds, followed by ".0Z".
            value = value.ToUniversalTime();
            return value.ToString("yyyyMMddHHmmss.0Z", CultureInfo.InvariantCulture);
        }

        private static string GetFormattedGuidValue(Guid value)
        {
            // Uses the byte order of Guid.ToByteArray, so the hex sequence follows that order
            // rather than the digit order of the Guid's usual text form.
            return GetFormattedByteArrayValue(value.ToByteArray());
        }

        private static string GetFormattedByteArrayValue(IEnumerable<byte> value)
        {
            StringBuilder builder = new StringBuilder();

            // Each byte becomes a backslash and two uppercase hex digits: bytes 0x01 and 0xAB give
            // "\01\AB".
            foreach (byte data in value)
            {
                builder.Append('\\');
                builder.Append(data.ToString("X2"));
            }

            return builder.ToString();
        }

        private static string GetFormattedSecurityIdentifierValue(SecurityIdentifier value)
        {
            return value.Value;
        }

        private static string Escape(string value)
        {
            StringBuilder builder = new StringBuilder();

            if (value != null)
            {
                foreach (char c in value)
                {
                    // Characters with special meaning in a filter value, plus NUL and the slash,
                    // are replaced by a backslash and their two-digit hex code, so "a*(b)" becomes
                    // "a\2A\28b\29". Every other character is copied as it is.
                    switch (c)
                    {
                        case '\0':
                            builder.Append("\\00");
                            continue;

                        case '(':
                            builder.Append("\\28");
                            continue;

                        case ')':
                            builder.Append("\\29");
                            continue;

                        case '*':
                            builder.Append("\\2A");
                            continue;

                        case '/':
                            builder.Append("\\2F");
                            continue;

                        case '\\':
                            builder.Append("\\5C");
                            continue;
                    }

                    builder.Append(c);
                }
            }

            return builder.ToString();
        }
    }
}
