using System;

namespace Weldevik.Serialization
{
	/// <summary>
	/// Represents the serialization format attribute of the specified property or field.
	/// </summary>
	[AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field)]
	public class DataFormatAttribute : Attribute
	{
		/// <summary>
		/// Should omit the property when the value of the property is null.
		/// </summary>
		/// <remarks>
		/// * XML format:          If true, the element for this field will be omitted when the value of the field or the value of the property is null.
		/// * JSON format:         If true, the object member will be omitted when the value of the field or the value of the property is null.
		/// * Binary format:       Ignored.
		/// * Other text formats:  Ignored.
		/// </remarks>
		public bool OmitIfNull
		{
			// Defaults to false, so null members are written unless a member asks to omit them.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the kind of System.DateTime represented by this System.DateTime object.
		/// </summary>
		public DateTimeKind DateTimeKind
		{
			// Unset, this is default(DateTimeKind), which is Unspecified.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the serialization format of the Enum value.
		/// </summary>
		public DataEnumFormat EnumFormat
		{
			// Unset, this is default(DataEnumFormat).
			get;
			set;
		}
	}
}
