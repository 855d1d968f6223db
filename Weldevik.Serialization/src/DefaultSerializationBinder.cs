/*
 * Maps types to names and back by handing both directions to TextSerializerTypeHelper; the
 * assembly name is written as an empty string and is ignored when binding back to a type.
 */
using System;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization
{
	public class DefaultSerializationBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override void BindToName( Type serializedType, out string assemblyName, out string typeName )
		{
			assemblyName = string.Empty;
			typeName = TextSerializerTypeHelper.TypeToString( serializedType );
		}

		public override Type BindToType( string assemblyName, string typeName )
		{
			return TextSerializerTypeHelper.StringToType( typeName );
		}
	}
}
