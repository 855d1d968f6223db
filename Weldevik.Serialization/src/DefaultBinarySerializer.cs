using System;
using System.IO;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Binary;

namespace Weldevik.Serialization
{
	/// <summary>
	/// The default binary serializer.
	/// </summary>
	public class DefaultBinarySerializer : BinarySerializer
	{
		private readonly BinarySerializationOptions _options;

		/// <summary>
		/// Initializes an instance of <see cref="DefaultBinarySerializer"/> class.
		/// </summary>
		public DefaultBinarySerializer()
			: this( null )
		{
		}

		/// <summary>
		/// Initializes an instance of <see cref="DefaultBinarySerializer"/> class.
		/// </summary>
		/// <param name="options">The binary serialization options.</param>
		public DefaultBinarySerializer( BinarySerializationOptions options )
		{
			// Both constructors end here, so _options is never null. A caller's options object is
			// kept by reference, so later changes to it affect this serializer.
			_options = options ?? new BinarySerializationOptions();
		}

		/// <summary>
		/// 派生类需要实现的读取处理方法。
		/// </summary>
		/// <param name="stream">序列化流。</param>
		/// <param name="type">要读取的实例的类型。</param>
		/// <returns>读取得到的对象实例，如果出错或无法非序列化则返回null。</returns>
		protected override object ReadCore( Stream stream, Type type )
		{
			// A new InternalBinarySerializer is bound to each call's stream. Only the options are
			// shared between calls.
			var serializer = new InternalBinarySerializer( stream, _options );
			return serializer.Read( type );
		}

		/// <summary>
		/// 派生类需要实现的写入处理方法。
		/// </summary>
		/// <param name="stream">序列化流。</param>
		/// <param name="type">要序列化的对象的类型。</param>
		/// <param name="instance">要序列化的对象的实例。</param>
		protected override void WriteCore( Stream stream, Type type, object instance )
		{
			var serializer = new InternalBinarySerializer( stream, _options );
			// The type argument is not passed on here; only the instance is.
			serializer.Write( instance, true );
		}
	}
}
