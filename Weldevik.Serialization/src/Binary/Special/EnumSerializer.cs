/*
 * Serializes an enum through TBase: writes convert the value to TBase, and reads take a TBase and
 * turn it back into TEnum.
 */
using System;
using Weldevik.IO;

namespace Weldevik.Serialization.Binary.Special
{
    internal class EnumSerializer<TEnum, TBase> : BaseSpecialSerializer<TEnum> where TEnum : struct, Enum
    {
        protected override TEnum Read(InternalBinarySerializer serializer, BinaryDataReader reader)
        {
            object value = serializer.Read(typeof(TBase), false);
            return (TEnum)Enum.ToObject(typeof(TEnum), value!);
        }

        protected override void Write(InternalBinarySerializer serializer, BinaryDataWriter writer, TEnum value)
        {
            // Convert.ChangeType throws if the enum value does not fit into TBase.
            object tmp = Convert.ChangeType(value, typeof(TBase));
            serializer.Write(tmp, false);
        }
    }
}
