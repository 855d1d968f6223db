using System;
using System.IO;
using System.Text;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization
{
	/// <summary>
	/// 文本序列化器基类。
	/// </summary>
	public abstract class TextSerializer : BaseSerializer
	{
		#region Core

		/// <summary>
		/// 派生类需要实现的读取处理方法。
		/// </summary>
		/// <param name="type">要读取的实例的类型。</param>
		/// <param name="textReader">箱传入的TextReader。</param>
		/// <returns>读取得到的对象实例，如果出错或无法非序列化则返回null。</returns>
		protected abstract object ReadCore( Type type, TextReader textReader );

		/// <summary>
		/// 派生类需要实现的写入处理方法。
		/// </summary>
		/// <param name="type">要序列化的对象的类型。</param>
		/// <param name="textWriter">传出的TextWriter。</param>
		/// <param name="instance">要序列化的对象的实例。</param>
		protected abstract void WriteCore( Type type, TextWriter textWriter, object instance );

		#endregion

		#region Read/Write

		/// <summary>
		/// 初始化一个<see cref="TextSerializer" />类实例。
		/// </summary>
		/// <param name="encoding">文本编码。</param>
		protected TextSerializer( Encoding encoding )
		{
			_encoding = encoding ?? Encoding.UTF8;
		}

		private readonly Encoding _encoding;

		/// <summary>
		/// 将字符串反序列化为指定的类型的实例。
		/// </summary>
		/// <typeparam name="T">要序列化的实例的类型。</typeparam>
		/// <param name="text">传入的字符串。</param>
		/// <returns>反序列化出的实例。</returns>
		public T ReadFromString<T>( string text )
		{
			return (T)ReadFromString( typeof( T ), text );
		}

		/// <summary>
		/// 将字符串反序列化为指定的类型的实例。
		/// </summary>
		/// <param name="type">要序列化的实例的类型。</param>
		/// <param name="text">传入的字符串。</param>
		/// <returns>反序列化出的实例。</returns>
		public object ReadFromString( Type type, string text )
		{
			Checks.CheckArgNotNull( type, "type" );
			Checks.CheckArgNotNull( text, "text" );

			using ( StringReader reader = new StringReader( text ) )
			{
				return ReadCore( type, reader );
			}
		}

		/// <summary>
		/// 将指定的对象实例序列化为指定的类型字符串。
		/// </summary>
		/// <typeparam name="T">要序列化的实例的类型。</typeparam>
		/// <param name="instance">要序列化的实例。</param>
		/// <returns>传出的字符串。</returns>
		public string WriteToString<T>( T instance )
		{
			return WriteToString( typeof( T ), instance );
		}

		/// <summary>
		/// 将指定的对象实例序列化为指定的类型字符串。
		/// </summary>
		/// <param name="type">要序列化的实例的类型。</param>
		/// <param name="instance">要序列化的实例。</param>
		/// <returns>传出的字符串。</returns>
		public string WriteToString( Type type, object instance )
		{
			Checks.CheckArgNotNull( type, "type" );

			using ( StringWriter writer = new StringWriter() )
			{
				WriteCore( type, writer, instance );

				return writer.ToString();
			}
		}

		#endregion

		#region BaseSerializer

		sealed protected override object ReadCore( Stream stream, Type type )
		{
			using ( StreamReader streamReader = new StreamReader( stream, _encoding, leaveOpen: true ) )
			{
				return ReadCore( type, streamReader );
			}
		}

		sealed protected override void WriteCore( Stream stream, Type type, object instance )
		{
			using ( StreamWriter streamWriter = new StreamWriter( stream, _encoding, leaveOpen: true ) )
			{
				WriteCore( type, streamWriter, instance );
			}
		}

		#endregion
	}
}
