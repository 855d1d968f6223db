/*
 * Converts one-dimensional arrays of TItem, where TArray is the concrete array type and is used
 * only to check its rank. Items go through the JSON and XML collection helpers, and read results
 * are copied into a new array.
 */
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters;

internal class TextArrayConverter<TArray, TItem> : BaseTextConverter<Array>
{
    internal override Array? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
    {
        CheckArrayRank(1);

        var result = JsonSerializationHelper.ReadCollection<TItem>(info, jsonValue as JsonArray);
        return result.ToArray();
    }

    internal override JsonValue ToJson(JsonSerializationInfo info, Array? value)
    {
        CheckArrayRank(1);

        // A null array is written as an empty collection rather than as null.
        var items = value == null ? Array.Empty<TItem>() : value.Cast<TItem>();
        return JsonSerializationHelper.WriteCollection<TItem>(info, items);
    }

    internal override Array? FromXml(XmlSerializationInfo info)
    {
        CheckArrayRank(1);

        var result = XmlSerializationHelper.ReadCollection<TItem>(info);
        return result.ToArray();
    }

    internal override void ToXml(XmlSerializationInfo info, Array? value)
    {
        CheckArrayRank(1);

        var items = value == null ? Array.Empty<TItem>() : value.Cast<TItem>();
        XmlSerializationHelper.WriteCollection<TItem>(info, items);
    }

    /// <summary>
    /// Every member calls this first, so an array type of rank 2 or more, such as int[,], fails
    /// with NotSupportedException before any data is read or written.
    /// </summary>
    private static void CheckArrayRank(int maxRank)
    {
        var rank = GetRank();
        if (rank > maxRank)
        {
            throw new NotSupportedException($"Arrays with ranks greater than {maxRank} are not supported");
        }
    }

    private static int GetRank()
    {
        // GetArrayRank throws ArgumentException if TArray is not an array type.
        return typeof(TArray).GetArrayRank();
    }
}
