/*
 * Loads a lookup from icon kinds to geometry strings once, from an embedded resource, and serves
 * it through the public lookup, which returns null for _None or a kind with no entry. The resource
 * holds records of a 32-bit kind value followed by a length-prefixed ASCII string, and a later
 * record replaces an earlier one for the same kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Weldevik.Media.MaterialIcons;

public static class MaterialIcons {
    /// <summary>
    /// Gets the geometry data related to a MaterialIconKind.
    /// </summary>
    /// <returns>geometry data involving the provided material icon, or null if not found</returns>
    public static string? GetGeometryData(MaterialIconKind kind) {
        if (kind == MaterialIconKind._None || !MaterialIconResources.Data.TryGetValue(kind, out string? geometryData))
            return default(string?);
        return geometryData;
    }
}

internal static class MaterialIconResources {
    /// <summary>
    /// Create runs only on the first read of Data, and Lazy's default mode runs it once across
    /// threads.
    /// </summary>
    private static readonly Lazy<IDictionary<MaterialIconKind, string>> _data = new(Create);
    internal static IDictionary<MaterialIconKind, string> Data => _data.Value;

    private static IDictionary<MaterialIconKind, string> Create() {
        Dictionary<MaterialIconKind, string> data = new();
        Assembly assembly = typeof(MaterialIconResources).Assembly;
        // If no resource name ends with this suffix, the lookup stays empty and every query
        // returns null.
        string? resourceName = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith("MaterialIcon.data", StringComparison.OrdinalIgnoreCase));
        if (resourceName != null) {
            using var resourceStream = assembly.GetManifestResourceStream(resourceName);
            if (resourceStream != null) {
                using var reader = new BinaryReader(resourceStream, Encoding.ASCII);
                while (resourceStream.Position < resourceStream.Length) {
                    var key = (MaterialIconKind)reader.ReadInt32();
                    // The string's byte length comes from its 7-bit encoded prefix, so a record
                    // cut short throws EndOfStreamException.
                    var val = reader.ReadString();
                    data[key] = val;
                }
            }
        }
        return data;
    }
}
