using System.Text;

namespace Weldevik.Serialization
{
	/// <summary>
	/// 表示二进制序列化的选项。
	/// </summary>
	public class BinarySerializationOptions
	{
		/// <summary>
		/// 初始化类<see cref="BinarySerializationOptions"/>的新实例。
		/// </summary>
		public BinarySerializationOptions()
		{
			// Defaults are set only in Reset, so a new instance and a reset instance always match.
			Reset();
		}

		#region Options

		/// <summary>
		/// 获取或设置类型名字绑定类。
		/// </summary>
		public System.Runtime.Serialization.SerializationBinder SerializationBinder
		{
			get;
			set;
		}

		/// <summary>
		/// 获取或设置二进制序列化时字节的序为高为字节在前（大端模式）还是低位字节在前（小端模式）。
		/// </summary>
		public Endianness Endianness
		{
			get;
			set;
		}

		/// <summary>
		/// 获取或设置二进制序列化时字符串字符的编码方式。
		/// </summary>
		public Encoding Encoding
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// 将选项重置为默认值。
		/// </summary>
		public void Reset()
		{
			// Big-endian is the default byte order. Encoding and SerializationBinder stay null
			// until a caller sets them.
			Endianness = Endianness.BigEndian;
			Encoding = null;
			SerializationBinder = null;
		}
	}
}
