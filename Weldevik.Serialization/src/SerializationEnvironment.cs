using System;
using System.Collections.Concurrent;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Represents the running environment for serialization.
	/// </summary>
	public static class SerializationEnvironment
	{
		/// <summary>
		/// These static registries are process-wide and keyed by the converter's declared Type.
		/// Concurrent dictionaries let registration and lookup run on several threads.
		/// </summary>
		private static readonly ConcurrentDictionary<Type,IStringConverter> _stringConverters = new ConcurrentDictionary<Type, IStringConverter>();
		private static readonly ConcurrentDictionary<Type,IByteArrayConverter> _byteArrayConverters = new ConcurrentDictionary<Type, IByteArrayConverter>();

		/// <summary>
		/// Registers string and byte-array converters on an instance.
		/// </summary>
		/// <remarks>
		/// This method will do nothing if the instance doesn't support <see cref="IStringConverter"/> or <see cref="IByteArrayConverter"/> interfaces.
		/// </remarks>
		/// <param name="instance">The converter instance that support string or binary serialization.</param>
		public static void RegisterConverter( object instance )
		{
			Weldevik.Diagnostics.Checks.CheckArgNotNull( instance, "instance" );

			// An instance implementing both interfaces goes into both registries. One implementing
			// neither is ignored without error.
			IStringConverter stringConverter = instance as IStringConverter;

			if ( stringConverter != null ) {
				// Assigning through the indexer replaces any converter already stored for the
				// type, so the last registration wins.
				_stringConverters[stringConverter.Type] = stringConverter;
			}

			IByteArrayConverter byteArrayConverter = instance as IByteArrayConverter;

			if ( byteArrayConverter != null ) {
				_byteArrayConverters[byteArrayConverter.Type] = byteArrayConverter;
			}
		}

		internal static IStringConverter GetStringConverter( Type type )
		{
			IStringConverter converter;

			// Lookup is by exact Type, with no fallback to base types or interfaces. A missing
			// entry yields null.
			if ( !_stringConverters.TryGetValue( type, out converter ) ) {
				return null;
			}

			return converter;
		}

		internal static IByteArrayConverter GetByteArrayConverter( Type type )
		{
			IByteArrayConverter converter;

			if ( !_byteArrayConverters.TryGetValue( type, out converter ) ) {
				return null;
			}

			return converter;
		}
	}
}
