/*
 * Reads and writes one field of TClass as a TMember through IL delegates emitted in the
 * constructor, falling back to FieldInfo reflection when TClass is generic and no delegate is
 * built. Writes take the instance by ref so that a struct target changes in place.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Weldevik.Internal.Accessors;

internal class FieldAccessor<TClass, TMember> : MemberAccessor<TClass, TMember>
{
	private readonly FieldInfo _field;
	private readonly Getter<TClass, TMember>? _getter;
	private readonly RefSetter<TClass, TMember>? _refSetter;

	public FieldAccessor(FieldInfo field)
	{
		_field     = field;
		_getter    = CreateGetter();
		_refSetter = CreateRefSetter();
	}

	public override Boolean CanRead  => true;
	public override Boolean CanWrite => true;

	public override TMember GetValue(TClass instance)
	{
		if (_getter != null)
			return _getter(instance);

		return (TMember) _field.GetValue(instance)!;
	}

	public override void SetValue(ref TClass instance, TMember memberValue)
	{
		if (_refSetter != null)
		{
			_refSetter(ref instance, memberValue);
			return;
		}

		// The reflection write lands in a boxed copy, so the box is cast back into instance;
		// otherwise the caller's struct would stay unchanged.
		if (typeof(TClass).IsValueType)
		{
			Object box = instance!;
			_field.SetValue(box, memberValue);
			instance = (TClass) box;
		}
		else
		{
			_field.SetValue(instance, memberValue);
		}
	}

	public override String ToString()
	{
		return _field.ToString();
	}

	private Getter<TClass, TMember>? CreateGetter()
	{
		if (typeof(TClass).IsGenericType)
			return null;

		DynamicMethod method = new("@@get_" + _field.Name, typeof(TMember), [typeof(TClass)], true);
		ILGenerator gen = method.GetILGenerator();
		gen.Emit(OpCodes.Ldarg_0);
		gen.Emit(OpCodes.Ldfld, _field);
		gen.Emit(OpCodes.Ret);
		return (Getter<TClass,TMember>) method.CreateDelegate(typeof(Getter<TClass, TMember>));
	}

	private RefSetter<TClass, TMember>? CreateRefSetter()
	{
		if (typeof(TClass).IsGenericType)
			return null;

		DynamicMethod method = new("@@set_" + _field.Name, typeof(void), [typeof(TClass).MakeByRefType(), typeof(TMember)], _field.DeclaringType, true);
		ILGenerator gen = method.GetILGenerator();
		gen.Emit(OpCodes.Ldarg_0);

		// A class ref is dereferenced to the object reference; for a struct the managed pointer
		// itself is the stfld target, so the store reaches the caller's variable.
		if (!typeof(TClass).IsValueType)
			gen.Emit(OpCodes.Ldind_Ref);

		gen.Emit(OpCodes.Ldarg_1);
		gen.Emit(OpCodes.Stfld, _field);
		gen.Emit(OpCodes.Ret);
		return (RefSetter<TClass, TMember>) method.CreateDelegate(typeof(RefSetter<TClass, TMember>));
	}
}
