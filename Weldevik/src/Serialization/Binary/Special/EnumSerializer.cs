/*
 * Serializes an enum as its TBase value without type information. Write converts with
 * Convert.ChangeType, so a byte-based enum value 3 becomes the Byte 3. Read reads a TBase and
 * turns it back into the enum with Enum.ToObject.
 */
using System;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special;

/// <summary>
/// Represents the serializer for <see cref="Enum"/>.
/// </summary>
internal class EnumSerializer<TEnum, TBase> : BaseSpecialSerializer<TEnum>
    where TEnum : struct, Enum
{
    #region BaseSpecialSerializer

    protected override TEnum Read(InternalBinarySerializer serializer, DataReader reader)
    {
        Object value = serializer.Read(typeof(TBase), false);
        return (TEnum)System.Enum.ToObject(typeof(TEnum), value);
    }

    protected override void Write(InternalBinarySerializer serializer, DataWriter writer, TEnum value)
    {
        Object baseValue = Convert.ChangeType(value, typeof(TBase));
        serializer.Write(baseValue, false);
    }

    #endregion
}
