using System;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Base serialization converter which converts a value to and from string and byte array.
	/// </summary>
	/// <remarks>
	/// 1  You need derive from the SerializationConverter(T) class not inplement IStringConverter/IByteArrayConverter interface directly, in case subsequent version adds more methods to the interfaces.
	/// 2  Since the interfaces are explicitly implemented in SerializationConverter(T), you can override the methods with other signatures to fulfill convenience.
	/// 3. FromString/ToString and FromByteArray/ToByteArray method should not return null.
	/// </remarks>
	/// <typeparam name="T">Type of value that need convert.</typeparam>
	public abstract class SerializationConverter<T> : IStringConverter, IByteArrayConverter
	{
		#region Generic Converter

		/// <summary>
		/// Convert a string to value.
		/// </summary>
		/// <remarks>
		/// This method should not return null.
		/// </remarks>
		/// <param name="value">String to set to the value.</param>
		/// <returns>Value that converted from the string.</returns>
		protected abstract T FromString( string value );

		/// <summary>
		/// Convert a value to string.
		/// </summary>
		/// <remarks>
		/// This method should not return null.
		/// </remarks>
		/// <param name="value">Value to be converted.</param>
		/// <returns>String of the value.</returns>
		protected abstract string ToString( T value );

		/// <summary>
		/// Convert a byte array to value.
		/// </summary>
		/// <remarks>
		/// This method should not return null.
		/// </remarks>
		/// <param name="value">Byte array to set to the value.</param>
		/// <returns>Value that converted from the byte array.</returns>
		protected abstract T FromByteArray( byte[] value );

		/// <summary>
		/// Conver a value to byte array.
		/// </summary>
		/// <remarks>
		/// This method should not return null.
		/// </remarks>
		/// <param name="value">Value to be converted.</param>
		/// <returns>Byte array of the value.</returns>
		protected abstract byte[] ToByteArray( T value );

		#endregion

		#region IStringConverter

		/// <summary>
		/// Both interfaces report typeof(T), so one converter is stored under the same key in both
		/// registries.
		/// </summary>
		Type IStringConverter.Type {
			get {
				return typeof( T );
			}
		}

		/// <summary>
		/// These are explicit implementations, reachable only through the interfaces. Derived
		/// classes override the protected abstract methods instead.
		/// </summary>
		object IStringConverter.FromString( string value )
		{
			return FromString( value );
		}

		string IStringConverter.ToString( object value )
		{
			// The cast throws InvalidCastException for a value of another type. It throws
			// NullReferenceException for null when T is a value type.
			return ToString( (T)value );
		}

		#endregion

		#region IByteArrayConverter

		Type IByteArrayConverter.Type {
			get {
				return typeof( T );
			}
		}

		object IByteArrayConverter.FromByteArray( byte[] value )
		{
			// A value-type result is boxed here.
			return FromByteArray( value );
		}

		byte[] IByteArrayConverter.ToByteArray( object value )
		{
			// The same cast rules as IStringConverter.ToString apply.
			return ToByteArray( (T)value );
		}

		#endregion
	}
}
