using System;

namespace Weldevik.Serialization;

/// <summary>Represents data format for the property or field in the serialization.</summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DataFormatAttribute : Attribute
{
	/// <summary>Gets or sets a value indicating whether the serializer should or should not omit an empty value when serializing a property or a field.</summary>
	/// <value>True if the serializer doesn't serialize empty value, otherwise false. Default = false</value>
	public bool OmitIfNull { get; set; }

	/// <summary>Gets or sets the data format kind for <see cref="System.DateTime"/> fields.</summary>
	/// <value>The <see cref="System.DateTimeKind"/> value. Default = <see cref="System.DateTimeKind.Unspecified"/></value>
	public DateTimeKind DateTimeKind { get; set; }

	/// <summary>Gets or sets the <see cref="DataEnumFormat"/> kind for Enum fields.</summary>
	/// <value>The <see cref="DataEnumFormat"/> value. Default = <see cref="DataEnumFormat.String"/></value>
	public DataEnumFormat EnumFormat { get; set; }
}
