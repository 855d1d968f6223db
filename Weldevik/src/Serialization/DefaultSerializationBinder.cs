using System;
using System.Runtime.Serialization;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization;

/// <summary>Represents a default binder for changing type of object to compatible type.</summary>
public class DefaultSerializationBinder : SerializationBinder
{
	/// <summary>Control assembly and type names of serialized object.</summary>
	/// <param name="serializedType">The serialize type of object.</param>
	/// <param name="assemblyName">The name of the serialized assembly.</param>
	/// <param name="typeName">The name of the serialized type.</param>
	/// <returns>This method sets up the name of the serialized assembly and the name of the serialized type of object.</returns>
	public override void BindToName(Type serializedType, out string? assemblyName, out string typeName)
	{
		// No assembly name is written, so only the type name stored by the helper is used to find
		// the type again.
		assemblyName = null;
		typeName = TextSerializerTypeHelper.TypeToString(serializedType);
	}

	/// <summary>Control of type conversion from the specified assembly and type names of serialized object.</summary>
	/// <param name="assemblyName">The name of the serialized assembly.</param>
	/// <param name="typeName">The name of the serialized type.</param>
	/// <returns>This method gets the type of object.</returns>
	public override Type? BindToType(string? assemblyName, string typeName)
	{
		// The assembly name is ignored here as well, so lookup goes by the type name string alone.
		return TextSerializerTypeHelper.StringToType(typeName);
	}
}
