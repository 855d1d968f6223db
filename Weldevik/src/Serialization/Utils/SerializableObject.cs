/*
 * Holds a value together with its Type as a hex string of the bytes from DefaultBinarySerializer.
 * The value is rebuilt from that text on the first Value read and cached. Equality and hashing
 * look only at the hex text, so the Type plays no part in them. A null value leaves the text null,
 * and Value then returns null.
 */
using System;
using System.Runtime.Serialization;
using Weldevik.Diagnostics;
using Weldevik.Internal;

namespace Weldevik.Serialization.Utils
{
    [DataContract]
    internal sealed class SerializableObject
    {
        [DataMember(Name = "Type")]
        private readonly Type _type;

        [DataMember(Name = "Value")]
        private readonly string _serializedValue;

        /// <summary>
        /// The cache is not a DataMember, so only the type and the hex text reach the data
        /// contract, and a deserialized copy rebuilds the value lazily.
        /// </summary>
        [NonSerialized]
        private object _value;

        public SerializableObject(Type type, object value)
        {
            Checks.CheckArgNotNull(type, "type");

            _type = type;

            if (value != null)
            {
                _serializedValue = SerializeToString(type, value);
            }
        }

        internal SerializableObject()
        {
        }

        public object Value
        {
            get
            {
                // A value that deserializes to null is not cached, so each read deserializes it
                // again.
                if (_value == null && _serializedValue != null)
                {
                    _value = DeserializeFromString(_type, _serializedValue);
                }

                return _value;
            }
        }

        public override bool Equals(object obj)
        {
            SerializableObject other = obj as SerializableObject;

            // Two wrappers of null values are equal. Wrappers with different types but identical
            // bytes are also equal.
            return other != null && Equals(_serializedValue, other._serializedValue);
        }

        public override int GetHashCode()
        {
            return _serializedValue?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            // Reading Value here can trigger deserialization.
            if (Value == null)
            {
                return "<null>";
            }

            return Value.ToString();
        }

        private static string SerializeToString(Type type, object value)
        {
            DefaultBinarySerializer serializer = new DefaultBinarySerializer();
            byte[] bytes = serializer.WriteToByteArray(value);

            return StringHelper.ToHexString(bytes);
        }

        private static object DeserializeFromString(Type type, string text)
        {
            // This reverses SerializeToString: the hex text goes back to bytes, and the serializer
            // reads them as the stored type.
            byte[] bytes = StringHelper.FromHexString(text);

            DefaultBinarySerializer serializer = new DefaultBinarySerializer();
            return serializer.ReadFromByteArray(type, bytes);
        }
    }
}
