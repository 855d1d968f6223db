/*
 * Turns a Version into text or bytes, passing null through as a null result while still reporting
 * success.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Weldevik.Conversion;
using Weldevik.IO;

namespace Weldevik.Internal.TypeConverters;

internal class VersionConverter : BaseConverter<Version>
{
	protected override bool ToString(Version value, ConversionOptions options, [NotNullWhen(true)] out string? result)
	{
		result = value?.ToString();
		return true;
	}

	protected override bool ToByteArray(Version value, ConversionOptions options, out byte[]? result)
	{
		// Byte order follows options.Endianness.
		result = value != null ? BinaryConverter.GetBytes(value, options.Endianness) : null;
		return true;
	}
}
