using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Represents the options of JSON serialization.
	/// </summary>
	public class JsonSerializationOptions
	{
		/// <summary>
		/// Initializes an instance of <see cref="JsonSerializationOptions"/> class.
		/// </summary>
		public JsonSerializationOptions()
		{
			// Defaults are set only in Reset, so the factory methods below start from them.
			Reset();
		}

		#region Acceptance

		/// <summary>
		/// Gets or sets the binder that maps types to and from their serialized names.
		/// </summary>
		public SerializationBinder SerializationBinder
		{
			get;
			set;
		}

		#endregion

		#region Input

		/// <summary>
		/// Gets or sets the Encoding used to read the JSON data.
		/// </summary>
		public Encoding Encoding
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether accepting comments in Json data.
		/// </summary>
		public bool AllowComments
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether accepting trailing commas in Json data.
		/// </summary>
		public bool AllowTrailingCommas
		{
			get;
			set;
		}

		#endregion

		#region Output

		/// <summary>
		/// Gets or sets a value indicating whether the indent exists in the Json output.
		/// </summary>
		public bool Indent
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the indent characters. Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is two spaces.
		/// </remarks>
		public string IndentChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether escape strings when writing Json data.
		/// </summary>
		public bool Escape
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the new-line characters. Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is "\r\n".
		/// </remarks>
		public string NewLineChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the leading chars of member name separator (like ":"). Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is empty. Please do not modify unless you konw what you are doing.
		/// </remarks>
		public string NameSeparatorLeadingChars
		{
			// With the defaults (empty leading, one space trailing), the name separator comes out
			// as ": " and the value separator as ", ".
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the trailing chars of member name separator (like ":"). Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is one space. Please do not modify unless you konw what you are doing.
		/// </remarks>
		public string NameSeparatorTrailingChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the leading chars of member value separator (like ","). Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is empty. Please do not modify unless you konw what you are doing.
		/// </remarks>
		public string ValueSeparatorLeadingChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the trailing chars of member value separator (like ","). Only valid if <see cref="JsonSerializationOptions.Indent"/> is true.
		/// </summary>
		/// <remarks>
		/// Default is one space. Please do not modify unless you konw what you are doing.
		/// </remarks>
		public string ValueSeparatorTrailingChars
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the IComparer`string` instance to sort properties. If null then the properties are not sorted.
		/// </summary>
		public IComparer<string> PropertyComparer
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
			AllowComments = false;
			AllowTrailingCommas = false;
			Indent = false;
			// Reset leaves Escape false, unlike CreateCompactFormat. The indent and separator
			// strings keep their printable values even though Indent is false.
			IndentChars = "  ";
			Escape = false;
			NewLineChars = "\r\n";
			NameSeparatorLeadingChars = string.Empty;
			NameSeparatorTrailingChars = " ";
			ValueSeparatorLeadingChars = string.Empty;
			ValueSeparatorTrailingChars = " ";
			SerializationBinder = null;
			PropertyComparer = null;
		}

		/// <summary>
		/// Creates a default compact JSON format options. That is "Indent = false, Escape = true".
		/// </summary>
		/// <returns>The created JSON options.</returns>
		public static JsonSerializationOptions CreateCompactFormat()
		{
			// The initializer runs after the constructor's Reset. Encoding, AllowComments,
			// AllowTrailingCommas, SerializationBinder and PropertyComparer therefore keep Reset's
			// values. Only whitespace is cleared and Escape is turned on.
			return new JsonSerializationOptions {
				Indent = false,
				IndentChars = string.Empty,
				Escape = true,
				NewLineChars = string.Empty,
				NameSeparatorLeadingChars = string.Empty,
				NameSeparatorTrailingChars = string.Empty,
				ValueSeparatorLeadingChars = string.Empty,
				ValueSeparatorTrailingChars = string.Empty,
			};
		}

		/// <summary>
		/// Creates a default printable JSON format options. That is "Indent = true, Escape = false".
		/// </summary>
		/// <returns>The created JSON options.</returns>
		public static JsonSerializationOptions CreatePrintableFormat()
		{
			// Every value here equals Reset's except Indent. The result differs from a new
			// instance only by Indent = true.
			return new JsonSerializationOptions {
				Indent = true,
				IndentChars = "  ",
				Escape = false,
				NewLineChars = "\r\n",
				NameSeparatorLeadingChars = string.Empty,
				NameSeparatorTrailingChars = " ",
				ValueSeparatorLeadingChars = string.Empty,
				ValueSeparatorTrailingChars = " ",
			};
		}
	}
}
