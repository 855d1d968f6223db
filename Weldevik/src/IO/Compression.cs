/*
 * Compresses and decompresses whole in-memory buffers with Deflate or GZip, and wraps this for
 * strings by encoding to bytes first. In both directions null input maps to null and empty input
 * to an empty result, so empty data never goes through a compression stream. The two private
 * factories map the CompressionAlgorithm value to the matching framework stream and throw for any
 * other value.
 */
using System.IO.Compression;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.IO;

public static class Compression
{
    public static byte[]? CompressBuffer(CompressionAlgorithm algorithm, byte[]? buffer)
    {
        Checks.CheckArgIsDefined(algorithm, nameof(algorithm));

        if (buffer == null) {
            return null;
        }
        if (buffer.Length == 0) {
            return [];
        }

        using var result = new MemoryStream();
        // The compression stream must be disposed before ToArray so it writes its final block into
        // result; reading result earlier would give incomplete data.
        using (var compress = CreateCompressionStream(algorithm, result, CompressionLevel.Optimal)) {
            compress.Write(buffer, 0, buffer.Length);
        }
        return result.ToArray();
    }

    public static byte[]? CompressString(CompressionAlgorithm algorithm, string? value)
    {
        return CompressString(algorithm, value, Encoding.UTF8);
    }

    public static byte[]? CompressString(CompressionAlgorithm algorithm, string? value, Encoding encoding)
    {
        Checks.CheckArgIsDefined(algorithm, nameof(algorithm));
        Checks.CheckArgNotNull(encoding, nameof(encoding));

        if (value == null) {
            return null;
        }
        // An empty string becomes an empty array without compressing, which DecompressString turns
        // back into an empty string.
        if (value.Length == 0) {
            return [];
        }

        var buffer = encoding.GetBytes(value);
        return CompressBuffer(algorithm, buffer);
    }

    public static byte[]? DecompressBuffer(CompressionAlgorithm algorithm, byte[]? buffer)
    {
        Checks.CheckArgIsDefined(algorithm, nameof(algorithm));

        if (buffer == null) {
            return null;
        }
        if (buffer.Length == 0) {
            return [];
        }

        using var result = new MemoryStream();
        using (var source = new MemoryStream(buffer)) {
            using (var decompress = CreateDecompressionStream(algorithm, source, CompressionMode.Decompress)) {
                // Reads in 4096-byte chunks until Read returns 0, because the decompressed size is
                // not known in advance.
                const int BufferSize = 4096; // Cluster size
                var readBuffer = new byte[BufferSize];
                for (;;) {
                    var readed = decompress.Read(readBuffer, 0, readBuffer.Length);
                    if (readed <= 0) {
                        break;
                    }

                    result.Write(readBuffer, 0, readed);
                }
            }
        }
        return result.ToArray();
    }

    public static string? DecompressString(CompressionAlgorithm algorithm, byte[]? buffer)
    {
        return DecompressString(algorithm, buffer, Encoding.UTF8);
    }

    public static string? DecompressString(CompressionAlgorithm algorithm, byte[]? buffer, Encoding encoding)
    {
        Checks.CheckArgIsDefined(algorithm, nameof(algorithm));
        Checks.CheckArgNotNull(encoding, nameof(encoding));

        if (buffer == null) {
            return null;
        }
        if (buffer.Length == 0) {
            return string.Empty;
        }

        var decompressBuffer = DecompressBuffer(algorithm, buffer);
        if (decompressBuffer == null) {
            return null;
        }
        return encoding.GetString(decompressBuffer);
    }

    private static Stream CreateDecompressionStream(CompressionAlgorithm algorithm, Stream stream, System.IO.Compression.CompressionMode compressionMode)
    {
        return algorithm switch
        {
            CompressionAlgorithm.Deflate => new DeflateStream(stream, compressionMode),
            CompressionAlgorithm.GZip => new GZipStream(stream, compressionMode),
            _ => throw Exceptions.Argument_UndefinedEnumerationValue(algorithm, nameof(algorithm)),
        };
    }

    private static Stream CreateCompressionStream(CompressionAlgorithm algorithm, Stream stream, System.IO.Compression.CompressionLevel compressionLevel)
    {
        return algorithm switch
        {
            CompressionAlgorithm.Deflate => new DeflateStream(stream, compressionLevel),
            CompressionAlgorithm.GZip => new GZipStream(stream, compressionLevel),
            _ => throw Exceptions.Argument_UndefinedEnumerationValue(algorithm, nameof(algorithm)),
        };
    }
}
