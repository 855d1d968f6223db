/*
 * Decides how one value is copied during change tracking, handing nested values back to the
 * container for their own copies. Primitives, enums, strings and other value types come back as
 * they are, arrays and ICloneable objects are copied here, and everything else goes to a cloner
 * chosen by the collection interfaces the type implements, falling back to a field-by-field copy.
 */
using System.Reflection;
using Weldevik.Internal;

namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal static class CloneHelper
{
	public static object CreateClone(ChangeTrackingObjectContainer container, object value)
	{
		if (value == null)
		{
			return null;
		}

		Type type = value.GetType();
		if (type.IsPrimitive || type.IsEnum || value is string)
		{
			return value;
		}

		if (value is ValueType)
		{
			return value;
		}

		if (value is Array array)
		{
			return CloneArray(container, array);
		}

		if (value is ICloneable cloneable)
		{
			return cloneable.Clone();
		}

		ICloner cloner = CreateCloner(value);
		// A null cloner marks a read-only list or dictionary, which is returned as it is rather
		// than copied.
		return cloner?.CreateClone(container, value) ?? value;
	}

	private static Array CloneArray(ChangeTrackingObjectContainer container, Array array)
	{
		var copy = (Array)array.Clone();
		// The shallow copy fixes the shape and bounds for any rank; the walker then visits every
		// index and overwrites each slot with the container's clone of the original element.
		new ArrayWalker(array).Execute((source, indices) => copy.SetValue(container.CreateClone(source.GetValue(indices)), indices));
		return copy;
	}

	private static ICloner CreateCloner(object value)
	{
		var type = value.GetType();
		Type[] interfaces = type.GetInterfaces();
		if (IsReadOnly(value, interfaces))
		{
			return null;
		}

		// Dictionaries are tested before collections because every IDictionary<K,V> is also an
		// ICollection<KeyValuePair<K,V>> and would otherwise be copied as a plain collection.
		var iDictionaryType = interfaces.FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>));
		if (iDictionaryType != null)
		{
			Type iDictionaryKeyType = iDictionaryType.GenericTypeArguments[0];
			Type iDictionaryValueType = iDictionaryType.GenericTypeArguments[1];
			return (ICloner)Activation.CreateInstance(typeof(DictionaryCloner<,,>).MakeGenericType(type, iDictionaryKeyType, iDictionaryValueType));
		}

		if (value is System.Collections.IDictionary)
		{
			return (ICloner)Activation.CreateInstance(typeof(DictionaryCloner<>).MakeGenericType(type));
		}

		var iCollectionType = interfaces.FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(ICollection<>));
		if (iCollectionType != null)
		{
			Type iCollectionItemType = iCollectionType.GenericTypeArguments[0];
			return (ICloner)Activator.CreateInstance(typeof(CollectionCloner<,>).MakeGenericType(type, iCollectionItemType));
		}

		if (value is System.Collections.ICollection)
		{
			return (ICloner)Activator.CreateInstance(typeof(CollectionCloner<>).MakeGenericType(type));
		}

		return new MemberwiseCloner();
	}

	private static bool IsReadOnly(object value, Type[] interfaces)
	{
		if (value is System.Collections.IList list)
		{
			return list.IsReadOnly;
		}

		if (value is System.Collections.IDictionary dictionary)
		{
			return dictionary.IsReadOnly;
		}

		return false;
	}
}
