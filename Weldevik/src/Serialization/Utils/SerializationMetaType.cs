/*
 * Decides how a reflected type takes part in serialization: which of its fields and properties
 * become members, how those members are ordered, and which callback methods run around
 * serialization and deserialization. A type carrying DataContractAttribute is treated as a data
 * contract, and any other type as a plain object; the member filters branch on that choice. The
 * strategy and the four callback lists are each worked out on first use and then reused. Callbacks
 * are gathered from the whole inheritance chain and invoked by reflection, base-type methods
 * first.
 */
using Weldevik.Metadata;
using Weldevik.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Utils;

internal class SerializationMetaType : MetaType<SerializationMetaModel, SerializationMetaType, SerializationMetaMember>
{
    /// <summary>
    /// Holds the strategy, computed on the first read of Strategy.
    /// </summary>
    private readonly Lazy<SerializationStrategy> _strategy;
    private readonly Lazy<Method[]> _onSerializingMethods;
    private readonly Lazy<Method[]> _onSerializedMethods;
    private readonly Lazy<Method[]> _onDeserializingMethods;
    private readonly Lazy<Method[]> _onDeserializedMethods;

    public SerializationMetaType(SerializationMetaModel metaModel, Type type) : base(metaModel, type)
    {
        _strategy = new Lazy<SerializationStrategy>(GetStrategy);
        _onSerializingMethods = new Lazy<Method[]>(GetOnSerializingMethods);
        _onSerializedMethods = new Lazy<Method[]>(GetOnSerializedMethods);
        _onDeserializingMethods = new Lazy<Method[]>(GetOnDeserializingMethods);
        _onDeserializedMethods = new Lazy<Method[]>(GetOnDeserializedMethods);
    }

    private SerializationStrategy Strategy => _strategy.Value;

    protected override bool AcceptField(FieldInfo fieldInfo)
    {
        // Either opt-out attribute excludes the field even if it also carries DataMemberAttribute,
        // because these checks run first.
        if (fieldInfo.GetCustomAttribute<IgnoreDataMemberAttribute>(true) != null) return false;
        if (fieldInfo.GetCustomAttribute<NonSerializedAttribute>(true) != null) return false;
        if (Strategy == SerializationStrategy.DataContract)
        {
            if (fieldInfo.IsDefined(typeof(DataMemberAttribute), true)) return true;
        }

        // Fields are never taken for plain objects, only marked fields of data contracts.
        return false;
    }

    protected override bool AcceptProperty(PropertyInfo propertyInfo)
    {
        if (propertyInfo.GetCustomAttribute<IgnoreDataMemberAttribute>(true) != null) return false;
        if (propertyInfo.GetCustomAttribute<NonSerializedAttribute>(true) != null) return false;

        if (Strategy == SerializationStrategy.DataContract)
        {
            return propertyInfo.IsDefined(typeof(DataMemberAttribute), true);
        }
        else if (Strategy == SerializationStrategy.Poco)
        {
            // Called without arguments, GetGetMethod and GetSetMethod return only public
            // accessors. A plain object's property therefore needs both a public getter and a
            // public setter; read-only or privately settable properties are skipped.
            return propertyInfo.GetGetMethod() != null && propertyInfo.GetSetMethod() != null;
        }

        return false;
    }

    protected override int Compare(SerializationMetaMember x, SerializationMetaMember y)
    {
        // A negative Order maps to int.MaxValue, so unordered members sort after ordered ones. For
        // orders 2, -1 and 0 the sequence is 0, 2, then the -1 member; equal values fall to the
        // base comparison.
        var xOrder = x.Order < 0 ? int.MaxValue : x.Order;
        var yOrder = y.Order < 0 ? int.MaxValue : y.Order;

        var compareOrderResult = xOrder.CompareTo(yOrder);
        if (compareOrderResult == 0)
            return base.Compare(x, y);

        return compareOrderResult;
    }

    protected override SerializationMetaMember CreateMember(MemberInfo memberInfo)
    {
        return new SerializationMetaMember(this, memberInfo);
    }

    private SerializationStrategy GetStrategy()
    {
        // Inherited attributes count, so a subclass of a data contract is also a data contract.
        if (Type.IsDefined(typeof(DataContractAttribute), true))
            return SerializationStrategy.DataContract;

        return SerializationStrategy.Poco;
    }


    public void OnSerializing(StreamingContext streamingContext, object instance)
    {
        _onSerializingMethods.Value.ForEach(x => Invole(x, streamingContext, instance));
    }
    public void OnSerialized(StreamingContext streamingContext, object instance)
    {
        _onSerializedMethods.Value.ForEach(x => Invole(x, streamingContext, instance));
    }
    public void OnDeserializing(StreamingContext streamingContext, object instance)
    {
        _onDeserializingMethods.Value.ForEach(x => Invole(x, streamingContext, instance));
    }
    public void OnDeserialized(StreamingContext streamingContext, object instance)
    {
        // Attribute-marked callbacks run before the IDeserializationCallback hook.
        _onDeserializedMethods.Value.ForEach(x => Invole(x, streamingContext, instance));

        // 直接对象支持
        if (instance is IDeserializationCallback obj)
            obj.OnDeserialization(null);
    }

    private Method[] GetOnSerializingMethods() => GetMethods<OnSerializingAttribute>().ToArray();
    private Method[] GetOnSerializedMethods() => GetMethods<OnSerializedAttribute>().ToArray();
    private Method[] GetOnDeserializingMethods() => GetMethods<OnDeserializingAttribute>().ToArray();
    private Method[] GetOnDeserializedMethods() => GetMethods<OnDeserializedAttribute>().ToArray();

    private IEnumerable<Method> GetMethods<TAttribute>() where TAttribute : Attribute
    {
        // Each type is inserted at the front, so the list runs from the root of the hierarchy down
        // to Type. Base-type callbacks are therefore yielded, and later invoked, before derived
        // ones.
        var types = new List<Type>();
        for (var type = Type;
            type != null;
            type = type.BaseType)
        {
            types.Insert(0, type);
        }

        var methods = new HashSet<MethodInfo>();
        foreach (var type in types)
        {
            var methodsOfType = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            foreach (var methodInfo in methodsOfType)
            {
                if (methodInfo.GetCustomAttribute<TAttribute>() == null)
                    continue;

                // GetMethods also returns inherited members, so the DeclaringType test keeps a
                // method only at the level that declares it, which preserves root-first order. The
                // set skips any method already taken.
                if (methodInfo.DeclaringType != type || methods.Contains(methodInfo))
                    continue;

                methods.Add(methodInfo);
                var method = new Method
                {
                    MethodInfo = methodInfo
                };

                var parameterInfos = methodInfo.GetParameters();
                // Accepts only callbacks with no parameters or with one parameter that can receive
                // a StreamingContext; any other signature is dropped without error.
                if (parameterInfos.Length == 0)
                {
                    yield return method;
                    continue;
                }

                if (parameterInfos.Length == 1 && parameterInfos[0].ParameterType.IsAssignableFrom(typeof(StreamingContext)))
                {
                    method.UseStreamingContext = true;
                    yield return method;
                }
            }
        }
    }

    private static void Invole(Method method, StreamingContext streamingContext, object instance)
    {
        if (method.UseStreamingContext)
        {
            // Exceptions thrown inside the callback surface wrapped in TargetInvocationException.
            method.MethodInfo.Invoke(instance, new object[] { streamingContext });
            return;
        }

        method.MethodInfo.Invoke(instance, null);
    }

    /// <summary>
    /// Pairs a callback with whether the streaming context must be passed as its single argument.
    /// </summary>
    private class Method
    {
        public MethodInfo MethodInfo { get; set; }
        public bool UseStreamingContext { get; set; }
    }

    private enum SerializationStrategy
    {
        DataContract,
        Poco
    }
}
