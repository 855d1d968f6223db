/*
 * Copies dictionaries into a fresh instance obtained from the container, cloning keys and values
 * through the container, in an untyped and a generic variant.
 */
namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal class DictionaryCloner<TDictionary> : Cloner<TDictionary> where TDictionary : System.Collections.IDictionary
{
	#region Overrides

	protected override TDictionary CreateClone(ChangeTrackingObjectContainer container, TDictionary value)
	{
		if (value is null)
		{
			return default;
		}

		var newDictionary = (TDictionary)container.CreateNewInstance(typeof(TDictionary), value);

		foreach (object key in value.Keys)
		{
			object keyCopy = container.CreateClone(key);
			// Entries whose cloned key is null are left out, since a non-generic dictionary does
			// not accept a null key.
			if (keyCopy != null)
			{
				var itemClone = container.CreateClone(value[key]);
				newDictionary.Add(keyCopy, itemClone);
			}
		}

		return newDictionary;
	}

	#endregion
}

internal class DictionaryCloner<TDictionary, TKey, TValue> : Cloner<TDictionary> where TDictionary : IDictionary<TKey, TValue>
{
	#region Overrides

	protected override TDictionary CreateClone(ChangeTrackingObjectContainer container, TDictionary value)
	{
		if (value is null)
		{
			return default;
		}

		var newDictionary = (TDictionary)container.CreateNewInstance(typeof(TDictionary), value);

		foreach (KeyValuePair<TKey, TValue> item in value)
		{
			// Keys and values are cloned as objects and cast back, so the container has to return
			// values of TKey and TValue or the cast throws.
			object keyClone = (object)container.CreateClone(item.Key);
			object valueClone = (object)container.CreateClone(item.Value);
			newDictionary.Add((TKey)keyClone, (TValue)valueClone);
		}

		return newDictionary;
	}

	#endregion
}
