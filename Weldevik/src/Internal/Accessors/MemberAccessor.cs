/*
 * Bridges object-typed member access to typed access: the generic subclass casts object arguments
 * and forwards them to its typed abstract members.
 */
namespace Weldevik.Internal.Accessors;

using System;

using Metadata;

internal abstract class MemberAccessor : IMemberAccessor
{
	public abstract Boolean CanRead  { get; }
	public abstract Boolean CanWrite { get; }

	public abstract Type MemberType { get; }

	public abstract Object? GetValue(Object instance);
	public abstract void    SetValue(ref Object? instance, Object? memberValue);
}

internal abstract class MemberAccessor<TClass, TMember> : MemberAccessor, IMemberAccessor<TClass, TMember>
{
	public override Type MemberType => typeof(TMember);

	public abstract TMember GetValue(TClass instance);
	public abstract void    SetValue(ref TClass instance, TMember memberValue);

	public sealed override Object? GetValue(Object instance)
	{
		return GetValue((TClass) instance);
	}

	public sealed override void SetValue(ref Object? instance, Object? memberValue)
	{
		TClass reference = (TClass) instance!;

		// A null or wrongly typed value is replaced by default(TMember), so passing a string for
		// an Int32 member writes 0 instead of throwing.
		if (memberValue is not TMember)
			memberValue = default(TMember);

		SetValue(ref reference, (TMember) memberValue);
		// Writing back re-boxes a struct, so the change reaches the caller.
		instance = reference;
	}
}
