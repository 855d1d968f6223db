/*
 * Converts arrays of any rank to and from the binary stream. Write emits the element type, the
 * rank, each dimension's length, one flag saying whether every item carries its own type, and then
 * the items in ArrayWalker order. Read consumes exactly that sequence, refills an array made by
 * Array.CreateInstance and visits cells in the same walker order, so each value lands in the cell
 * it came from.
 */
namespace Weldevik.Serialization.Binary.Special;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Weldevik.Internal;
using Weldevik.IO;
using Weldevik.Serialization.Internal;
using Weldevik.Serialization.Utils;

internal class ArraySerializer<TArray, TItem> : BaseSpecialSerializer<TArray>
{
    protected override TArray Read(InternalBinarySerializer serializer, BinaryDataReader reader)
    {
        var elementType = serializer.ReadType();
        if (elementType != typeof(TItem))
        {
            throw new SerializationException($"Array element type '{elementType}' does not match expected type '{typeof(TItem)}'.");
        }
        var rank = reader.ReadPackedInt32();
        // Zero means TArray is not itself an array type, which lets the check below accept any
        // rank read from the stream.
        var expectedRank = typeof(TArray).IsArray ? typeof(TArray).GetArrayRank() : 0;
        // 32 is the runtime's limit on array rank; a stream rank of 0 or 33 is rejected before any
        // lengths are read.
        if (rank < 1 || rank > 32 || (expectedRank != 0 && rank != expectedRank))
        {
            throw new SerializationException($"Invalid array rank {rank}.");
        }
        var lengths = new int[rank];
        for (var i = 0; i < rank; i++)
        {
            var length = reader.ReadPackedInt32();
            if (length < 0)
            {
                throw new SerializationException($"Invalid array length {length}.");
            }
            lengths[i] = length;
        }
        // One flag covers the whole array, so either every item was written with its type or none
        // was.
        var encodeItemType = reader.ReadBoolean();

        var array = Array.CreateInstance(elementType, lengths);

        var walker = new ArrayWalker(array);
        walker.Execute((array, indices) =>
        {
            var item = (TItem)serializer.Read(elementType, encodeItemType)!;
            array.SetValue(item, indices);
        });

        return (TArray)(object)array;
    }

    protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TArray value)
    {
        var array = (Array)(object)value;
        var elementType = typeof(TItem);

        serializer.WriteType(elementType);

        var rank = array.Rank;
        writer.WritePackedInt32(rank);

        var lengths = new int[rank];
        for (var i = 0; i < lengths.Length; i++)
        {
            lengths[i] = array.GetLength(i);
        }

        foreach (var length in lengths)
        {
            writer.WritePackedInt32(length);
        }

        // Items are collected first because the flag must be written before them but depends on
        // all of them.
        var encodeItemType = false;
        var items = new List<object?>();
        var walker = new ArrayWalker(array);
        walker.Execute((array, indices) =>
        {
            var item = array.GetValue(indices);
            items.Add(item);
            // A null item also sets the flag, since null?.GetType() is null; for object[] { 1, "a"
            // } with TItem object, Int32 differs from Object and the flag turns on.
            encodeItemType = encodeItemType || item?.GetType() != elementType;
        });

        writer.WriteBoolean(encodeItemType);

        foreach (var item in items)
        {
            serializer.Write(item, encodeItemType);
        }
    }
}
