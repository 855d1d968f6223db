using System;
using System.IO;
using Weldevik.Diagnostics;

namespace Weldevik.Serialization
{
	/// <summary>
	/// 序列化器基类，对“序列化/非序列化”的外观模式。
	/// </summary>
	public abstract class BaseSerializer
	{
		#region Read/Write Core

		/// <summary>
		/// 派生类需要实现的读取处理方法。
		/// </summary>
		/// <param name="stream">序列化流。</param>
		/// <param name="type">要读取的实例的类型。</param>
		/// <returns>读取得到的对象实例，如果出错或无法非序列化则返回null。</returns>
		protected abstract object ReadCore(Stream stream, Type type);

		/// <summary>
		/// 派生类需要实现的写入处理方法。
		/// </summary>
		/// <param name="stream">序列化流。</param>
		/// <param name="type">要序列化的对象的类型。</param>
		/// <param name="instance">要序列化的对象的实例。</param>
		protected abstract void WriteCore(Stream stream, Type type, object instance);

		#endregion

		#region Read/Write

		/// <summary>
		/// 将指定类型的对象实例序列化到指定的流中。
		/// </summary>
		/// <typeparam name="T">要序列化的实例的类型。</typeparam>
		/// <param name="stream">箱传入的流。</param>
		/// <returns>反序列化出的实例。</returns>
		public T Read<T>(Stream stream)
		{
			return (T)Read(stream, typeof(T));
		}

		/// <summary>
		/// 将指定类型的对象实例序列化到指定的流中。
		/// </summary>
		/// <param name="stream">传入的流。</param>
		/// <param name="type">要序列化的实例的类型。</param>
		/// <returns>反序列化出的实例。</returns>
		public object Read(Stream stream, Type type)
		{
			Checks.CheckArgNotNull(stream, "stream");
			Checks.CheckArgNotNull(type, "type");

			return ReadCore(stream, type);
		}

		/// <summary>
		/// 将指定的对象实例序列化到指定的流中。
		/// </summary>
		/// <typeparam name="T">要序列化的实例的类型。</typeparam>
		/// <param name="stream">传出的流。</param>
		/// <param name="instance">要序列化的实例。</param>
		public void Write<T>(Stream stream, T instance)
		{
			Write(stream, typeof(T), instance);
		}

		/// <summary>
		/// 将指定的对象实例序列化到指定的流中。
		/// </summary>
		/// <param name="stream">传出的流。</param>
		/// <param name="type">要序列化的实例的类型。</param>
		/// <param name="instance">要序列化的实例。</param>
		public void Write(Stream stream, Type type, object instance)
		{
			Checks.CheckArgNotNull(stream, "stream");
			Checks.CheckArgNotNull(type, "type");

			Type objectType = instance != null ? instance.GetType() : type;
			WriteCore(stream, objectType, instance);
		}

		#endregion
	}
}
