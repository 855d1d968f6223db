using System;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Serialization helper class
	/// </summary>
	public static class Serializer
	{
		#region Json

		/// <summary>
		/// Serialize the specific instance to JSON string.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>JSON string.</returns>
		public static string SerializeToJson<T>( T instance, JsonSerializationOptions options = null )
		{
			// options is passed as given, null included. instance is not checked.
			var serializer = new JsonSerializer( options );
			return serializer.WriteToString( instance );
		}

		/// <summary>
		/// Serialize the specific instance to JSON string.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>JSON string.</returns>
		public static string SerializeToJson( Type type, object instance, JsonSerializationOptions options = null )
		{
			// A null type throws before any serializer is created.
			Checks.CheckArgNotNull( type, "type" );

			var serializer = new JsonSerializer( options );
			return serializer.WriteToString( type, instance );
		}

		/// <summary>
		/// Deserialize the specific JSON string to instance.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="jsonString">The JSON string to be deserialized.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>The instance represent the JSON string.</returns>
		public static T DeserializeFromJson<T>( string jsonString, JsonSerializationOptions options = null )
		{
			// Only a null string short-circuits to default(T). An empty string still reaches the
			// reader.
			if ( jsonString == null ) {
				return default( T );
			}

			var serializer = new JsonSerializer( options );
			return serializer.ReadFromString<T>( jsonString );
		}

		/// <summary>
		/// Deserialize the specific JSON string to instance.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="jsonString">The JSON string to be deserialized.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>The instance represent the JSON string.</returns>
		public static object DeserializeFromJson( Type type, string jsonString, JsonSerializationOptions options = null )
		{
			// type is checked first, so a null type throws even when jsonString is null.
			Checks.CheckArgNotNull( type, "type" );

			if ( jsonString == null ) {
				// The non-generic path has no T, so the default comes from GetDefaultValue on the
				// type.
				return type.GetDefaultValue();
			}

			var serializer = new JsonSerializer( options );
			return serializer.ReadFromString( type, jsonString );
		}

		#endregion

		#region Xml

		/// <summary>
		/// Serialize the specific instance to XML string.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>XML string.</returns>
		public static string SerializeToXml<T>( T instance, XmlSerializationOptions options = null )
		{
			// options is passed as given, null included.
			var serializer = new XmlSerializer( options );
			return serializer.WriteToString( instance );
		}

		/// <summary>
		/// Serialize the specific instance to XML string.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>XML string.</returns>
		public static string SerializeToXml( Type type, object instance, XmlSerializationOptions options = null )
		{
			Checks.CheckArgNotNull( type, "type" );

			var serializer = new XmlSerializer( options );
			return serializer.WriteToString( type, instance );
		}

		/// <summary>
		/// Deserialize the specific XML string to instance.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="xmlString">The XML string to be deserialized.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>The instance represent the XML string.</returns>
		public static T DeserializeFromXml<T>( string xmlString, XmlSerializationOptions options = null )
		{
			// Only null short-circuits to default(T). An empty string still reaches the reader.
			if ( xmlString == null ) {
				return default( T );
			}

			var serializer = new XmlSerializer( options );
			return serializer.ReadFromString<T>( xmlString );
		}

		/// <summary>
		/// Deserialize the specific XML string to instance.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="xmlString">The XML string to be deserialized.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>The instance represent the XML string.</returns>
		public static object DeserializeFromXml( Type type, string xmlString, XmlSerializationOptions options = null )
		{
			// type is checked before xmlString, so a null type throws even for null input.
			Checks.CheckArgNotNull( type, "type" );

			if ( xmlString == null ) {
				return type.GetDefaultValue();
			}

			var serializer = new XmlSerializer( options );
			return serializer.ReadFromString( type, xmlString );
		}

		#endregion

		#region Binary

		/// <summary>
		/// Serialize the specific instance to byte array.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>Byte array that represent the instance.</returns>
		public static byte[] SerializeToByteArray<T>( T instance, BinarySerializationOptions options = null )
		{
			// A null options becomes a fresh BinarySerializationOptions inside
			// DefaultBinarySerializer, so output is big-endian.
			var serializer = new DefaultBinarySerializer( options );
			// This passes typeof(T), the static type, not instance.GetType().
			return serializer.WriteToByteArray( instance );
		}

		/// <summary>
		/// Serialize the specific instance to byte array.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="instance">The instance to be serialized.</param>
		/// <param name="options">Serialization option(not necessary).</param>
		/// <returns>Byte array that represent the instance.</returns>
		public static byte[] SerializeToByteArray( Type type, object instance, BinarySerializationOptions options = null )
		{
			// A null type throws before any serializer is created.
			Checks.CheckArgNotNull( type, "type" );

			var serializer = new DefaultBinarySerializer( options );
			return serializer.WriteToByteArray( type, instance );
		}

		/// <summary>
		/// Deserialize the byte array to instance.
		/// </summary>
		/// <typeparam name="T">Type of the instance.</typeparam>
		/// <param name="buffer">Byte array that can deserialized to specific type.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>Instance that represent the byte array.</returns>
		public static T DeserializeFromByteArray<T>( byte[] buffer, BinarySerializationOptions options = null )
		{
			// Only a null buffer short-circuits to default(T). An empty array still reaches the
			// reader.
			if ( buffer == null ) {
				return default( T );
			}

			var serializer = new DefaultBinarySerializer( options );
			return serializer.ReadFromByteArray<T>( buffer );
		}

		/// <summary>
		/// Deserialize the byte array to instance.
		/// </summary>
		/// <param name="type">Type of the instance.</param>
		/// <param name="buffer">Byte array that can deserialized to specific type.</param>
		/// <param name="options">Deserialization option(not necessary).</param>
		/// <returns>Instance that represent the byte array.</returns>
		public static object DeserializeFromByteArray( Type type, byte[] buffer, BinarySerializationOptions options = null )
		{
			// type is checked before buffer, so a null type throws even when buffer is null.
			Checks.CheckArgNotNull( type, "type" );

			if ( buffer == null ) {
				return type.GetDefaultValue();
			}

			var serializer = new DefaultBinarySerializer( options );
			return serializer.ReadFromByteArray( type, buffer );
		}

		#endregion
	}
}
