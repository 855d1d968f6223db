using System;
using System.IO;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization
{
	/// <summary>
	/// 二进制序列化器基类。
	/// </summary>
	/// <remarks>
	/// 不同二进制序列化器的区别在于如何序列相应类型的值。
	/// </remarks>
	public abstract class BinarySerializer : BaseSerializer
	{
		/// <summary>
		/// 从字节数组读取给定类型的对象。
		/// </summary>
		/// <typeparam name="T">类型参数。</typeparam>
		/// <param name="buffer">字节数组。</param>
		/// <returns>读取出来的对象。</returns>
		public T ReadFromByteArray<T>(byte[] buffer)
		{
			// A result that is not a T throws InvalidCastException. A null result throws when T is
			// a value type.
			return (T)ReadFromByteArray(typeof(T), buffer);
		}

		/// <summary>
		/// 从字节数组读取给定类型的对象。
		/// </summary>
		/// <param name="type">类型参数。</param>
		/// <param name="buffer">字节数组。</param>
		/// <returns>读取出来的对象。</returns>
		public object ReadFromByteArray(Type type, byte[] buffer)
		{
			Checks.CheckArgNotNull(type, "type");
			Checks.CheckArgNotNull(buffer, "buffer");

			// The stream reads the caller's array in place. The array must not change while Read
			// runs.
			using (MemoryStream stream = new MemoryStream(buffer))
			{
				return Read(stream, type);
			}
		}

		/// <summary>
		/// 将对象写入字节数组。
		/// </summary>
		/// <typeparam name="T">类型参数。</typeparam>
		/// <param name="instance">要序列化的对象。</param>
		/// <returns>表示对象的字节数组。</returns>
		public byte[] WriteToByteArray<T>(T instance)
		{
			return WriteToByteArray(typeof(T), instance);
		}

		/// <summary>
		/// 将对象写入字节数组。
		/// </summary>
		/// <param name="type">类型参数。</param>
		/// <param name="instance">要序列化的对象。</param>
		/// <returns>表示对象的字节数组。</returns>
		public byte[] WriteToByteArray(Type type, object instance)
		{
			// Only type is checked. A null instance is passed on to Write as is.
			Checks.CheckArgNotNull(type, "type");

			using (var stream = new MemoryStream())
			{
				Write(stream, type, instance);
				// ToArray returns only the bytes written, not the stream's spare capacity.
				return stream.ToArray();
			}
		}
	}
}
