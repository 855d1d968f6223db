/*
 * Selects between the Deflate and GZip compression formats.
 */
namespace Weldevik.IO;

public enum CompressionAlgorithm
{
    Deflate,
    GZip
}
