using System;
using System.IO;
using System.Text;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Json;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Represents the serializer that serializes instances of .NET Framework types to JSON, and deserializes JSON back to instances.
	/// </summary>
	public class JsonSerializer : TextSerializer
	{
		private readonly JsonSerializationOptions _options;

		/// <summary>
		/// Initializes a <see cref="JsonSerializer"/> instance.
		/// </summary>
		public JsonSerializer()
			: this( null )
		{
		}

		/// <summary>
		/// Initializes a <see cref="JsonSerializer"/> instance.
		/// </summary>
		/// <param name="options">The JSON serialization options.</param>
		public JsonSerializer( JsonSerializationOptions options )
			: base( options != null ? options.Encoding : null )
		{
			_options = options ?? JsonSerializationOptions.CreatePrintableFormat();
		}

		/// <summary>
		/// 派生类需要实现的读取处理方法。
		/// </summary>
		/// <param name="type">要读取的实例的类型。</param>
		/// <param name="textReader">箱传入的TextReader。</param>
		/// <returns>读取得到的对象实例，如果出错或无法非序列化则返回null。</returns>
		protected override object ReadCore( Type type, TextReader textReader )
		{
			JsonValue value = JsonValue.Load( textReader, _options );

			return JsonConvert.FromJson( type, value, _options );
		}

		/// <summary>
		/// 派生类需要实现的写入处理方法。
		/// </summary>
		/// <param name="type">要序列化的对象的类型。</param>
		/// <param name="textWriter">传出的TextWriter。</param>
		/// <param name="instance">要序列化的对象的实例。</param>
		protected override void WriteCore( Type type, TextWriter textWriter, object instance )
		{
			var data = JsonConvert.ToJson( type, instance, _options );
			data?.Save( textWriter, _options );
		}
	}

}
