using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Utils;

internal static class SerializationHelper
{
	private static readonly Lazy<SerializationBinder> _defaultSerializationBinder = new Lazy<SerializationBinder>(() => new DefaultSerializationBinder());

	/// <summary>
	/// Gets the DateTimeKind of the member where applicable. Defaults to DateTimeKind.Unspecified.
	/// </summary>
	/// <param name="metaMember">The member where the DateTimeKind may be defined. Could be null.</param>
	/// <returns>A <see cref="DateTimeKind"/> instance.</returns>
	internal static DateTimeKind GetDateTimeKind(Metadata.SerializationMetaMember? metaMember)
	{
		if (metaMember != null)
		{
			return metaMember.DateTimeKind;
		}
		else
		{
			return DateTimeKind.Unspecified;
		}
	}

	/// <summary>
	/// Builds a sequence that has no ICollection&lt;T&gt;.Add, such as Queue&lt;T&gt; or Stack&lt;T&gt;, through
	/// its constructor taking the items. A stack enumerates those in reverse, so it is built from them
	/// reversed. Without such a constructor the sequence comes back empty.
	/// </summary>
	internal static TCollection CreateCollection<TCollection, TItem>(Type type, List<TItem> items)
	{
		var constructor = type.GetConstructor([typeof(IEnumerable<TItem>)]);
		if (constructor == null)
		{
			return (TCollection)Weldevik.Internal.Activation.CreateInstance(type);
		}

		var collection = (TCollection)constructor.Invoke([items]);
		if (!((IEnumerable<TItem>)collection!).SequenceEqual(items))
		{
			items.Reverse();
			collection = (TCollection)constructor.Invoke([items]);
		}

		return collection;
	}

	/// <summary>
	/// Without a member, enums are written as numbers.
	/// </summary>
	internal static DataEnumFormat GetEnumFormat(this Metadata.SerializationMetaMember? metaMember)
	{
		if (metaMember != null)
		{
			return metaMember.DataEnumFormat;
		}
		else
		{
			return DataEnumFormat.Number;
		}
	}

	/// <summary>
	/// Checks whether the specified type is a final type. A final type is a type which is sealed or is a primitive type.
	/// </summary>
	/// <param name="type">The specified type to check.</param>
	/// <returns>
	/// true if the specified type is a final type; otherwise false.
	/// </returns>
	public static bool IsFinalType(Type type)
	{
		// Value types and arrays count as final as well, not only sealed and primitive types.
		return type.IsSealed || type.IsPrimitive || type.IsValueType || type.IsArray;
	}

	/// <summary>
	/// Checks whether the specified type is a jagged array.
	/// </summary>
	/// <param name="type">The type to check.</param>
	/// <returns>
	/// true if the specified type is a jagged array; otherwise false.
	/// </returns>
	public static bool IsJaggedArray(Type type)
	{
		// Only the outer element type is checked, so an array of multi-dimensional arrays also
		// counts as jagged.
		return type.IsArray && type.GetElementType()!.IsArray;
	}

	/// <summary>
	/// Checks whether the specified type is an one-dimensional array.
	/// </summary>
	/// <param name="type">The type to check.</param>
	/// <returns>
	/// true if the specified type is an one-dimensional array; otherwise false.
	/// </returns>
	public static bool IsOneDimensionalArray(Type type)
	{
		return type.IsArray && type.GetArrayRank() == 1;
	}

	/// <summary>
	/// Returns whether the specified type is a multi-dimensional array.
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public static bool IsMultiDimensionalArray(Type type)
	{
		return type.IsArray && type.GetArrayRank() > 1;
	}

	/// <summary>
	/// Gets the name of the specified <see cref="MemberInfo"/> instance.
	/// </summary>
	/// <remarks>
	/// <see cref="MemberInfo"/> objects for constructors and methods always return the name as <see cref="ConstructorInfo.ConstructorName"/> and <see cref="MethodBase.Name"/> respectively.
	/// This method returns the signature of the constructor or method.
	/// </remarks>
	/// <param name="value">The <see cref="MemberInfo"/> instance from which to get the signature.</param>
	/// <returns>If the member info represents a constructor or method the signature of the constructor or method, otherwise the name of the member info.</returns>
	public static string? GetMemberName(this MemberInfo value)
	{
		if (value == null) return null;

		if (value is MethodInfo mi)
		{
			if (mi.IsGenericMethod) mi = mi.GetGenericMethodDefinition();
			// Generic methods are named by their open definition so the text matches GetMember's
			// lookup.
			return mi.ToString();
		}

		if (value is ConstructorInfo ci)
		{
			return ci.ToString();
		}

		return value.Name;
	}

	/// <summary>
	/// Gets a <see cref="MemberInfo"/> instance of the specified declaring type and the specified member instance.
	/// </summary>
	/// <param name="declaringType">The <see cref="Type"/> instance of the declaring type.</param>
	/// <param name="memberType">The <see cref="Type"/> instance of the member type.</param>
	/// <param name="memberName">The name of the member type which can be <see cref="MethodInfo"/>, <see cref="ConstructorInfo"/>, <see cref="PropertyInfo"/>, etc.</param>
	/// <returns>A <see cref="MemberInfo"/> instance if found; otherwise null.</returns>
	public static MemberInfo? GetMember(this Type declaringType, Type memberType, string? memberName)
	{
		// Methods and constructors are matched by their ToString signature, as produced by
		// GetMemberName; other members, events included, by plain name, first match wins.
		if (string.IsNullOrEmpty(memberName))
		{
			return null;
		}

		if (typeof(MethodInfo).IsAssignableFrom(memberType))
		{
			return declaringType.GetMethods(BindingFlags.Instance
											 | BindingFlags.Static
											 | BindingFlags.Public
											 | BindingFlags.NonPublic
											 | BindingFlags.FlattenHierarchy
											 | BindingFlags.OptionalParamBinding)
								.FirstOrDefault(x => x.ToString() == memberName);
		}

		if (typeof(ConstructorInfo).IsAssignableFrom(memberType))
		{
			return declaringType.GetConstructors(BindingFlags.Instance
												  | BindingFlags.Static
												  | BindingFlags.Public
												  | BindingFlags.NonPublic
												  | BindingFlags.FlattenHierarchy)
								.FirstOrDefault(x => x.ToString() == memberName);
		}

		if (typeof(EventInfo).IsAssignableFrom(memberType))
		{
			return declaringType.GetEvents(BindingFlags.Instance
											| BindingFlags.Static
											| BindingFlags.Public
											| BindingFlags.NonPublic
											| BindingFlags.FlattenHierarchy)
								.FirstOrDefault(x => x.Name == memberName);
		}

		return declaringType.GetMembers(BindingFlags.Instance
										 | BindingFlags.Static
										 | BindingFlags.Public
										 | BindingFlags.NonPublic
										 | BindingFlags.FlattenHierarchy)
							.FirstOrDefault(x => x.Name == memberName);
	}

	public static string? TypeToString(Type? type, SerializationBinder? binder = null)
	{
		if (type == null)
		{
			return null;
		}

		if (binder == null)
		{
			binder = _defaultSerializationBinder.Value;
		}

		binder.BindToName(type, out var assemblyName, out var typeName);
		// A binder may return a null type name; it becomes empty text.
		typeName = typeName.GetValueOrEmpty();

		// Produces "TypeName, AssemblyName", the form GetAssemblyAndType splits back apart.
		return !string.IsNullOrEmpty(assemblyName) ? $"{typeName}, {assemblyName}" : typeName;
	}

	public static Type? StringToType(string? fullTypeName)
	{
		return StringToType(fullTypeName, null, null);
	}

	public static Type? StringToType(string? fullTypeName, SerializationBinder? binder)
	{
		return StringToType(fullTypeName, null, binder);
	}

	public static Type? StringToType(string? fullTypeName, Type? defaultType, SerializationBinder? binder)
	{
		// Divides the type name into the type name and the assembly name.

		GetAssemblyAndType(fullTypeName, out var assemblyName, out var typeName);

		if (binder == null)
		{
			binder = _defaultSerializationBinder.Value;
		}

		// Loads the type with the specified type name. Nullable is supported the same way as the C# compiler does it.

		return binder.BindToType(assemblyName, typeName) ?? defaultType;
	}

	private static void GetAssemblyAndType(string? fullTypeName, [NotNull] out string? assemblyName, [NotNull] out string? typeName)
	{
		// Null input gives two empty names instead of null.
		if (fullTypeName == null)
		{
			assemblyName = string.Empty;
			typeName = string.Empty;

			return;
		}

		var index = GetAssemblyDelimiterIndex(fullTypeName);
		if (index != null)
		{
			assemblyName = fullTypeName[(index.Value + 1)..].Trim();
			typeName = fullTypeName[..index.Value].Trim();
		}
		else
		{
			assemblyName = string.Empty;
			typeName = fullTypeName;
		}
	}

	/// <summary>
	/// Finds the first comma outside brackets; e.g. in "List`1[[Int32, Core]], Lib" only the comma
	/// before Lib qualifies, while Int32's assembly comma sits inside the brackets.
	/// </summary>
	private static int? GetAssemblyDelimiterIndex(string fullTypeName)
	{
		// We need to handle generic types and ignore commas within the generic types.

		int depth = 0;
		for (int i = 0; i < fullTypeName.Length; i++)
		{
			switch (fullTypeName[i])
			{
				case ',':
					{
						if (depth == 0)
						{
							return i;
						}

						break;
					}

				case '[':
					{
						depth++;
						break;
					}

				case ']':
					{
						depth--;
						break;
					}
			}
		}

		return null;
	}
}
