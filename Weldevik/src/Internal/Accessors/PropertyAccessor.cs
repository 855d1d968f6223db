/*
 * Reads and writes one property of TClass as a TMember through delegates bound to its accessor
 * methods, built once in the constructor. Class targets use a direct setter delegate; struct
 * targets use an emitted method that calls the setter on a managed pointer, so the caller's struct
 * is changed in place.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Weldevik.Internal.Accessors;

internal class PropertyAccessor<TClass, TMember> : MemberAccessor<TClass, TMember>
{
	private readonly PropertyInfo _property;
	private readonly Getter<TClass, TMember>? _getter;
	private readonly Setter<TClass, TMember>? _setter;
	private readonly RefSetter<TClass, TMember>? _refSetter;

	public PropertyAccessor(PropertyInfo property)
	{
		_property  = property;
		_getter    = CreateGetter();
		_setter    = CreateSetter();
		_refSetter = CreateRefSetter();
	}

	public override Boolean CanRead  => _property.CanRead;
	public override Boolean CanWrite => _property.CanWrite;

	public override TMember GetValue(TClass instance)
	{
		// A property with no get accessor has no getter, so reading it throws.
		if (_getter == null)
			throw new InvalidOperationException();

		return _getter(instance);
	}

	public override void SetValue(ref TClass instance, TMember memberValue)
	{
		// At most one of the two setters is non-null for a given TClass; with neither, as for a
		// read-only property, the call does nothing.
		if (_setter != null)
			_setter(instance, memberValue);
		else
			_refSetter?.Invoke(ref instance, memberValue);
	}

	public override String ToString()
	{
		return _property.ToString();
	}

	private Getter<TClass, TMember>? CreateGetter()
	{
		MethodInfo? method = _property.GetGetMethod(true);

		if (method == null)
			return null;

		// Passing false makes a failed bind return null instead of throwing, and the getter then
		// falls back to invoking the accessor by reflection.
		Getter<TClass, TMember>? getter = (Getter<TClass, TMember>?) Delegate.CreateDelegate(typeof(Getter<TClass, TMember>), method, false);

		if (getter != null)
			return getter;

		return instance => (TMember) method.Invoke(instance, null)!;
	}

	private Setter<TClass, TMember>? CreateSetter()
	{
		if (!_property.CanWrite)
			return null;

		if (typeof(TClass).IsValueType)
			return null;

		MethodInfo? method = _property.GetSetMethod(true);

		if (method == null)
			return null;

		// Here a failed bind throws, which surfaces in the constructor.
		return (Setter<TClass, TMember>) Delegate.CreateDelegate(typeof(Setter<TClass, TMember>), method, true);
	}

	private RefSetter<TClass, TMember>? CreateRefSetter()
	{
		if (!_property.CanWrite)
			return null;

		if (!typeof(TClass).IsValueType)
			return null;

		DynamicMethod res = new("@@set_" + _property.Name, typeof(void), [typeof(TClass).MakeByRefType(), typeof(TMember)], _property.DeclaringType, true);
		MethodInfo? method = _property.GetSetMethod(true);

		if (method == null)
			return null;

		ILGenerator gen = res.GetILGenerator();
		gen.Emit(OpCodes.Ldarg_0);

		if (!typeof(TClass).IsValueType)
			gen.Emit(OpCodes.Ldind_Ref);

		gen.Emit(OpCodes.Ldarg_1);
		gen.Emit(OpCodes.Call, method);
		gen.Emit(OpCodes.Ret);

		return (RefSetter<TClass, TMember>) res.CreateDelegate(typeof(RefSetter<TClass, TMember>));
	}
}
