/*
 * Maps a Uri to its string form through BaseConverter; null stays null.
 */
using System;

namespace Weldevik.Internal.TypeConverters;

internal class UriConverter : BaseConverter<Uri, String>
{
	public UriConverter() : base(x => x?.ToString())
	{
	}
}
