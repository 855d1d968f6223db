/*
 * Converts Version to and from text; null or unparsable text gives null instead of an exception.
 */
using System;

namespace Weldevik.Serialization.TextConverters;

internal class TextVersionConverter : BaseTextStringConverter<Version> {
	protected override Version FromString(string? value) => Version.TryParse(value, out Version? version) ? version : null;

	protected override string? ToString(Version? value) => value?.ToString();
}
