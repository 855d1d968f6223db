/*
 * Decides which fields and properties of a type are serialized, how they are ordered, and which
 * serialization callbacks run on an instance. A type marked [DataContract], also through
 * inheritance, takes only members carrying [DataMember]. Any other type takes public fields and
 * non-indexer properties. Either way, [IgnoreDataMember] and [NonSerialized] exclude a member. The
 * strategy and the four callback lists are each computed once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Weldevik.Metadata;

namespace Weldevik.Serialization.Metadata;

internal class SerializationMetaType : MetaType<SerializationMetaModel, SerializationMetaType, SerializationMetaMember> {
	enum SerializationStrategy {
		DataContract,
		Poco,
	}

	/// <summary>
	/// Pairs a callback with whether it takes the StreamingContext argument or no argument at all.
	/// </summary>
	class Method {
		public MethodInfo MethodInfo       { get; set; }
		public bool       UseStreamingContext { get; set; }
	}

	private readonly Lazy<SerializationStrategy> _strategy;
	private readonly Lazy<Method[]>              _onSerializingMethods;
	private readonly Lazy<Method[]>              _onSerializedMethods;
	private readonly Lazy<Method[]>              _onDeserializingMethods;
	private readonly Lazy<Method[]>              _onDeserializedMethods;

	public SerializationMetaType(
		SerializationMetaModel metaModel,
		Type                   type
	) : base(metaModel, type) {
		_strategy               = new Lazy<SerializationStrategy>(GetStrategy);
		_onSerializingMethods   = new Lazy<Method[]>(GetOnSerializingMethods);
		_onSerializedMethods    = new Lazy<Method[]>(GetOnSerializedMethods);
		_onDeserializingMethods = new Lazy<Method[]>(GetOnDeserializingMethods);
		_onDeserializedMethods  = new Lazy<Method[]>(GetOnDeserializedMethods);
	}

	private SerializationStrategy Strategy => _strategy.Value;

	protected override bool AcceptField(FieldInfo fieldInfo) {
		if(fieldInfo.GetCustomAttribute<IgnoreDataMemberAttribute>(true) != null) {
			return false;
		}

		if(fieldInfo.GetCustomAttribute<NonSerializedAttribute>(true) != null) {
			return false;
		}

		if(Strategy == SerializationStrategy.DataContract) {
			return fieldInfo.IsDefined(typeof(DataMemberAttribute), true);
		}

		// Without a data contract, only public fields take part.
		return fieldInfo.IsPublic;
	}

	protected override bool AcceptProperty(PropertyInfo propertyInfo) {
		if(propertyInfo.GetCustomAttribute<IgnoreDataMemberAttribute>(true) != null) {
			return false;
		}

		if(propertyInfo.GetCustomAttribute<NonSerializedAttribute>(true) != null) {
			return false;
		}

		if(Strategy == SerializationStrategy.DataContract) {
			return propertyInfo.IsDefined(typeof(DataMemberAttribute), true);
		}

		// Any readable or writable property takes part, whatever its accessor visibility; indexers
		// have no single value and stay out.
		return (propertyInfo.CanRead || propertyInfo.CanWrite) && propertyInfo.GetIndexParameters().Length == 0;
	}

	/// <summary>
	/// Members with a negative Order sort after all ordered ones, and ties, including two unordered
	/// members, fall back to the base comparison. Example: orders 2, -1 and 0 sort as 0, then 2,
	/// then the -1 member, which is compared as int.MaxValue.
	/// </summary>
	protected override int Compare(SerializationMetaMember x, SerializationMetaMember y) {
		int xOrder = x.Order < 0 ? int.MaxValue : x.Order;
		int yOrder = y.Order < 0 ? int.MaxValue : y.Order;
		int result = xOrder.CompareTo(yOrder);

		if(result == 0) {
			return base.Compare(x, y);
		}

		return result;
	}

	protected override SerializationMetaMember CreateMember(MemberInfo memberInfo) {
		return new SerializationMetaMember(this, memberInfo);
	}

	private SerializationStrategy GetStrategy() {
		if(Type.IsDefined(typeof(DataContractAttribute), true)) {
			return SerializationStrategy.DataContract;
		}

		return SerializationStrategy.Poco;
	}

	public void OnSerializing(StreamingContext streamingContext, object? instance) {
		_onSerializingMethods.Value.ForEach(x => Invoke(x, streamingContext, instance));
	}

	public void OnSerialized(StreamingContext streamingContext, object? instance) {
		_onSerializedMethods.Value.ForEach(x => Invoke(x, streamingContext, instance));
	}

	public void OnDeserializing(StreamingContext streamingContext, object? instance) {
		_onDeserializingMethods.Value.ForEach(x => Invoke(x, streamingContext, instance));
	}

	public void OnDeserialized(StreamingContext streamingContext, object? instance) {
		_onDeserializedMethods.Value.ForEach(x => Invoke(x, streamingContext, instance));

		// After the attribute callbacks have run, an instance implementing
		// IDeserializationCallback also gets OnDeserialization, with a null sender.
		if(instance is IDeserializationCallback callback) {
			callback.OnDeserialization(null);
		}
	}

	private Method[] GetOnSerializingMethods() {
		return GetMethods<OnSerializingAttribute>().ToArray();
	}

	private Method[] GetOnSerializedMethods() {
		return GetMethods<OnSerializedAttribute>().ToArray();
	}

	private Method[] GetOnDeserializingMethods() {
		return GetMethods<OnDeserializingAttribute>().ToArray();
	}

	private Method[] GetOnDeserializedMethods() {
		return GetMethods<OnDeserializedAttribute>().ToArray();
	}

	private IEnumerable<Method> GetMethods<TAttribute>() where TAttribute : Attribute {
		List<Type> types = new List<Type>();

		// Builds the chain from the root type down to this type by inserting each base type at the
		// front, so base class callbacks run before derived ones.
		for(Type? type = Type; type != null; type = type.BaseType) {
			types.Insert(0, type);
		}

		HashSet<MethodInfo> hashSet = new HashSet<MethodInfo>();

		foreach (Type type in types) {
			// DeclaredOnly lists each method only under the type that declares it, and the set
			// still keeps any method from being returned twice.
			MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

			foreach (MethodInfo methodInfo in methods) {
				TAttribute? attribute = methodInfo.GetCustomAttribute<TAttribute>();

				if(attribute != null && !hashSet.Contains(methodInfo)) {
					hashSet.Add(methodInfo);

					Method method = new Method {
						MethodInfo = methodInfo,
					};

					ParameterInfo[] parameters = methodInfo.GetParameters();

					// Only parameterless methods, or methods with a single parameter that can take
					// a StreamingContext, such as StreamingContext or object, are kept; any other
					// signature is skipped without error.
					if(parameters.Length == 0) {
						yield return method;
					}
					else if(parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(StreamingContext))) {
						method.UseStreamingContext = true;
						yield return method;
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes the context only to callbacks that declared a parameter for it. For static callbacks,
	/// reflection ignores the instance argument, and exceptions thrown inside a callback arrive
	/// wrapped in TargetInvocationException.
	/// </summary>
	private static void Invoke(Method method, StreamingContext streamingContext, object? instance) {
		if(method.MethodInfo == null) {
			throw new InvalidOperationException("Method not set");
		}

		if(method.UseStreamingContext) {
			method.MethodInfo.Invoke(instance, new object?[] { streamingContext });
		}
		else {
			method.MethodInfo.Invoke(instance, null);
		}
	}
}
