namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal class CollectionCloner<TCollection> : Cloner<TCollection> where TCollection : System.Collections.ICollection
{
	#region Overrides

	protected override TCollection CreateClone(ChangeTrackingObjectContainer container, TCollection value)
	{
		if (value is null)
		{
			return default;
		}

		// The new collection must start empty, or copied items are appended to existing ones.
		var newCollection = (TCollection)container.CreateNewInstance(typeof(TCollection), value);

		// Items are copied only when the new instance is an IList; otherwise the copy is returned
		// empty.
		if(newCollection is System.Collections.IList list)
		{
			foreach (object item in value)
			{
				object itemClone = container.CreateClone(item);
				list.Add(itemClone);
			}
		}

		return newCollection;
	}

	#endregion
}

internal class CollectionCloner<TCollection, TItem> : Cloner<TCollection> where TCollection : ICollection<TItem>
{
	#region Overrides

	protected override TCollection CreateClone(ChangeTrackingObjectContainer container, TCollection value)
	{
		if (value is null)
		{
			return default;
		}

		var newCollection = (TCollection)container.CreateNewInstance(typeof(TCollection), value);

		// Items are cloned in enumeration order, so ordered collections keep their order.
		foreach (TItem item in value)
		{
			object itemClone = container.CreateClone(item);
			newCollection.Add((TItem)itemClone);
		}

		return newCollection;
	}

	#endregion
}
