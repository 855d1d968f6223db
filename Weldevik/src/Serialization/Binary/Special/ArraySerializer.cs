/*
 * Serializes arrays of any rank. Write emits the element type, the rank, each dimension length, a
 * flag saying whether items carry their own type, and then every item. Read consumes the same
 * fields in the same order and rebuilds the array. Both sides visit the elements with ArrayWalker,
 * so each item lands back at the indices it was read from.
 */
using System;
using System.Collections.Generic;
using Weldevik.IO;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for an array of specific item type of subclass of <see cref="Array"/>.
/// </summary>
internal class ArraySerializer<TArray, TItem> : BaseSpecialSerializer<TArray>
{
    #region BaseSpecialSerializer

    protected override TArray Read(InternalBinarySerializer serializer, DataReader reader)
    {
        Type elementType = serializer.ReadType();
        Int32 rank = reader.ReadPackedInt32();
        Int32[] dimLengths = new Int32[rank];

        for (Int32 i = 0; i < rank; i++)
        {
            Int32 dimLength = reader.ReadPackedInt32();
            dimLengths[i] = dimLength;
        }

        Boolean encodeItemType = reader.ReadBoolean();
        // Array.CreateInstance takes all dimension lengths at once, so an array read back as rank
        // 2 with lengths 2 and 3 gets six slots.
        Array array = System.Array.CreateInstance(elementType, dimLengths);
        ArrayWalker arrayWalker = new ArrayWalker(array);

        arrayWalker.Execute
        (
            (a, indices) =>
            {
                TItem item = (TItem)serializer.Read(elementType, encodeItemType);
                a.SetValue(item, indices);
            }
        );

        return (TArray)(Object)array;
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TArray value)
    {
        Array array = (Array)(Object)value;
        Type elementType = typeof(TItem);

        serializer.WriteType(elementType);

        Int32 rank = array.Rank;
        writer.WritePackedInt32(rank);

        Int32[] dimLengths = new Int32[rank];

        for (Int32 i = 0; i < dimLengths.Length; i++)
        {
            dimLengths[i] = array.GetLength(i);
        }

        foreach (Int32 dimLength in dimLengths)
        {
            writer.WritePackedInt32(dimLength);
        }

        Boolean encodeItemType = false;
        // Items are buffered so that the type flag, which depends on every item, can be written
        // before any of them.
        List<Object> items = new List<Object>();
        ArrayWalker arrayWalker = new ArrayWalker(array);

        arrayWalker.Execute
        (
            (a, indices) =>
            {
                Object item = a.GetValue(indices);
                items.Add(item);
                // A null item, or any item whose runtime type differs from TItem, sets the flag.
                // For an Object[] holding a String, String differs from Object, so every item is
                // then written with its type.
                encodeItemType |= item?.GetType() != elementType;
            }
        );

        writer.WriteBoolean(encodeItemType);

        foreach (Object item in items)
        {
            serializer.Write(item, encodeItemType);
        }
    }

    #endregion
}
