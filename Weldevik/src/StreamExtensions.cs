/*
 * Adds a Stream helper that writes a whole byte array and skips null or empty arrays.
 */
using System.IO;

namespace Weldevik;

internal static class StreamExtensions
{
	public static void WriteBytes(this Stream stream, byte[] value)
	{
		if (value != null && value.Length != 0)
		{
			stream.Write(value, 0, value.Length);
		}
	}
}
