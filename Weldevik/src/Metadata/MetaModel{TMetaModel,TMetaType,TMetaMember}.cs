/*
 * Caches one meta type per Type in a concurrent map and creates each one on first request through
 * the derived model's factory. Types refused by AcceptType are cached as null, so later requests
 * return null without asking again, and GetMetaTypes hides those entries.
 */
using System.Collections.Concurrent;
using Weldevik.Diagnostics;

namespace Weldevik.Metadata;

public abstract class MetaModel<TMetaModel, TMetaType, TMetaMember>
	where TMetaModel : MetaModel<TMetaModel, TMetaType, TMetaMember>
	where TMetaType : MetaType<TMetaModel, TMetaType, TMetaMember>
	where TMetaMember : MetaMember<TMetaModel, TMetaType, TMetaMember>
{
	private readonly ConcurrentDictionary<Type, TMetaType> _typeMap = new ConcurrentDictionary<Type, TMetaType>();

	protected abstract TMetaType CreateMetaType(Type type);

	/// <summary>
	/// Works as an iterator, allowing you to only evaluate the meta types you need.
	/// </summary>
	public IEnumerable<TMetaType> GetMetaTypes() => _typeMap.Values.Where(x => x is not null);

	public TMetaType GetMetaType(Type type)
	{
		Checks.CheckArgNotNull(type, nameof(type));

		// Under contention GetOrAdd may run the factory more than once for the same type, but only
		// one result is stored and returned to every caller.
		return _typeMap.GetOrAdd(type, x => AcceptType(x) ? CreateMetaType(x) : default);
	}

	public TMetaType GetMetaType<T>() => GetMetaType(typeof(T));

	public virtual void Clear() => _typeMap.Clear();

	protected virtual bool AcceptType(Type type) => true;
}
