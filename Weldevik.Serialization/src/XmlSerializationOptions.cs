using System.Runtime.Serialization;
using System.Text;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Represents the options of XML serialization.
	/// </summary>
	public class XmlSerializationOptions
	{
		/// <summary>
		/// Initializes an instance of <see cref="XmlSerializationOptions"/> class.
		/// </summary>
		public XmlSerializationOptions()
		{
			// Defaults are set only in Reset, so the factory methods below start from them.
			Reset();
		}

		#region Output

		/// <summary>
		/// Gets or sets the Encoding used to write the XML data output.
		/// </summary>
		public Encoding Encoding
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the indent exists in the XML output.
		/// </summary>
		public bool Indent
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the indent characters. Only valid if Indent is true.
		/// </summary>
		/// <remarks> Default is two spaces.</remarks>
		public string IndentChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the newline characters.
		/// </summary>
		/// <remarks> Default is "\r\n". </remarks>
		public string NewLineChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether output new line for each attribute.
		/// </summary>
		public bool NewLineOnAttributes
		{
			get;
			set;
		}

		#endregion

		#region Acceptance

		/// <summary>
		/// Gets or sets the binder that maps types to and from their serialized names.
		/// </summary>
		/// <remarks> Note： Deserializing a type without annotation is required when deserializing class that has properties or fields of object type. </remarks>
		public SerializationBinder SerializationBinder
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// Resets the options to default values.
		/// </summary>
		public void Reset()
		{
			Encoding = null;
			Indent = false;
			IndentChars = "  ";
			// The default newline is set even while Indent is false. Compact options clear it
			// explicitly.
			NewLineChars = "\r\n";
			NewLineOnAttributes = false;
			SerializationBinder = null;
		}

		/// <summary>
		/// Creates a default compact XML format options. That is "Indent = false, NewLineChars = string.Empty, NewLineOnAttributes = false".
		/// </summary>
		/// <returns>The created XML options.</returns>
		public static XmlSerializationOptions CreateCompactOptions()
		{
			// The initializer runs after the constructor's Reset, so Encoding and
			// SerializationBinder keep their null defaults. IndentChars and NewLineChars are
			// emptied.
			return new XmlSerializationOptions {
				Indent = false,
				IndentChars = string.Empty,
				NewLineChars = string.Empty,
				NewLineOnAttributes = false,
			};
		}

		/// <summary>
		/// Creates a default printable XML format options. That is "Indent = true, NewLineChars = "\r\n", NewLineOnAttributes = false".
		/// </summary>
		/// <returns>The created XML options.</returns>
		public static XmlSerializationOptions CreatePrintableOptions()
		{
			// Every value here equals Reset's except Indent. The result differs from a new
			// instance only by Indent = true.
			return new XmlSerializationOptions {
				Indent = true,
				IndentChars = "  ",
				NewLineChars = "\r\n",
				NewLineOnAttributes = false,
			};
		}
	}
}
