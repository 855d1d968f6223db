/*
 * Converts arrays through the shared collection helpers. Writing enumerates the elements cast to
 * TItem. Reading collects the items and materializes a TItem[]. Every method checks the rank of
 * TArray first, so a multidimensional array type throws NotSupportedException before any data is
 * touched.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextArrayConverter<TArray, TItem> : BaseTextConverter<Array>
{
    #region Methods (Protected Override)

    internal override Array FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        CheckArrayRank(1);

        return JsonSerializationHelper
            .ReadCollection<TItem>(info, jsonValue as JsonArray)
            .ToArray();
    }

    internal override JsonValue ToJson(JsonSerializationInfo info, Array value)
    {
        CheckArrayRank(1);

        // Cast<TItem> enumerates the array lazily while the helper writes. An element that is not
        // a TItem would throw InvalidCastException.
        var items = value.Cast<TItem>();
        return JsonSerializationHelper.WriteCollection<TItem>(info, items);
    }

    internal override Array FromXml(XmlSerializationInfo info)
    {
        CheckArrayRank(1);

        return XmlSerializationHelper
            .ReadCollection<TItem>(info)
            .ToArray();
    }

    internal override void ToXml(XmlSerializationInfo info, Array value)
    {
        CheckArrayRank(1);

        var items = value.Cast<TItem>();
        XmlSerializationHelper.WriteCollection<TItem>(info, items);
    }

    #endregion

    #region Methods (Private)

    /// <summary>
    /// For example, int[,] has rank 2 and throws, while int[] has rank 1 and passes. A jagged
    /// int[][] is also rank 1.
    /// </summary>
    private static void CheckArrayRank(int maxRank)
    {
        var rank = GetRank();
        if (rank > maxRank)
        {
            throw new NotSupportedException($"Arrays with ranks greater than {maxRank} are not supported");
        }
    }

    /// <summary>
    /// GetArrayRank throws for a non-array type. The factory builds this converter only for types
    /// where IsArray is true.
    /// </summary>
    private static int GetRank()
        => typeof(TArray).GetArrayRank();

    #endregion
}
