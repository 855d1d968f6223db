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

		// Items are copied through IList, or through Push or Enqueue for stacks and queues;
		// otherwise the copy is returned empty.
		if(newCollection is System.Collections.IList list)
		{
			foreach (object item in value)
			{
				object itemClone = container.CreateClone(item);
				list.Add(itemClone);
			}
		}
		else
		{
			var collectionType = newCollection.GetType();
			var push = collectionType.GetMethod("Push");
			var add = push ?? collectionType.GetMethod("Enqueue");
			if (add is not null)
			{
				var items = new List<object>();
				foreach (object item in value)
				{
					items.Add(container.CreateClone(item));
				}

				// A stack enumerates from the top, so push in reverse to keep the same order.
				if (push is not null)
				{
					items.Reverse();
				}

				foreach (object itemClone in items)
				{
					add.Invoke(newCollection, new[] { itemClone });
				}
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
