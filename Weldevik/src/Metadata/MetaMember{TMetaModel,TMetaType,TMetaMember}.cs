/*
 * Wraps one field or property of a meta type together with an accessor built once at construction,
 * and exposes the member's name, type, readability and value access through that accessor. The
 * generic parameters tie a member to its own model and meta type classes, so a derived model
 * family gets its own types back. Two members are equal when MemberHelper considers their
 * MemberInfo equal, whichever meta type holds them.
 */
using System.Reflection;
using Weldevik.Internal;
using Weldevik.Diagnostics;

namespace Weldevik.Metadata;

public abstract class MetaMember<TMetaModel, TMetaType, TMetaMember> : IMetaMember, IEquatable<MetaMember<TMetaModel, TMetaType, TMetaMember>>
	where TMetaModel : MetaModel<TMetaModel, TMetaType, TMetaMember>
	where TMetaType : MetaType<TMetaModel, TMetaType, TMetaMember>
	where TMetaMember : MetaMember<TMetaModel, TMetaType, TMetaMember>
{
	private readonly TMetaType _metaType;
	private readonly MemberInfo _memberInfo;
	private readonly IMemberAccessor _accessor;

	#region Constructors

	protected MetaMember(TMetaType metaType, MemberInfo memberInfo)
	{
		Checks.CheckArgNotNull(metaType, nameof(metaType));
		Checks.CheckArgNotNull(memberInfo, nameof(memberInfo));
		_metaType = metaType;
		_memberInfo = memberInfo;
		// The accessor is created eagerly, so constructing a member for anything other than a
		// field or property, or for one without a reflected type, throws here.
		_accessor = MemberAccessors.CreateAccessor(_memberInfo);
	}

	#endregion

	public TMetaType MetaType => _metaType;
	public MemberInfo MemberInfo => _memberInfo;
	public IMemberAccessor Accessor => _accessor;

	#region Equality Operators

	public static bool operator ==(MetaMember<TMetaModel, TMetaType, TMetaMember> value1, MetaMember<TMetaModel, TMetaType, TMetaMember> value2) => MetaMember<TMetaModel, TMetaType, TMetaMember>.Equals(value1, value2);

	public static bool operator !=(MetaMember<TMetaModel, TMetaType, TMetaMember> value1, MetaMember<TMetaModel, TMetaType, TMetaMember> value2) => MetaMember<TMetaModel, TMetaType, TMetaMember>.NotEquals(value1, value2);

	/// <summary>
	/// Two nulls are equal and a null never equals a non-null; otherwise only the wrapped
	/// MemberInfo values are compared.
	/// </summary>
	public static bool Equals(MetaMember<TMetaModel, TMetaType, TMetaMember> value1, MetaMember<TMetaModel, TMetaType, TMetaMember> value2) => value1 is null ? value2 is null : (value2 is not null && MemberHelper.Equals(value1.MemberInfo, value2.MemberInfo));

	public static bool NotEquals(MetaMember<TMetaModel, TMetaType, TMetaMember> value1, MetaMember<TMetaModel, TMetaType, TMetaMember> value2) => value1 is null ? value2 is not null : (value2 is null || !MemberHelper.Equals(value1.MemberInfo, value2.MemberInfo));

	#endregion

	#region IEquatable<MetaMember> Members

	public bool Equals(MetaMember<TMetaModel, TMetaType, TMetaMember> other) => MetaMember<TMetaModel, TMetaType, TMetaMember>.Equals(this, other);

	#endregion

	#region Overrides

	public override bool Equals(object obj) => obj is MetaMember<TMetaModel, TMetaType, TMetaMember> other && MetaMember<TMetaModel, TMetaType, TMetaMember>.Equals(this, other);

	public override int GetHashCode()
	{
		// Mixes the metadata token with the declaring module's hash, because tokens are unique
		// only within one module; a member with no declaring type hashes by its token alone.
		int hash = _memberInfo.MetadataToken;
		if (_memberInfo.DeclaringType is not null)
		{
			hash = hash ^ _memberInfo.DeclaringType.Module.GetHashCode();
		}
		return hash;
	}

	public override string ToString() => _memberInfo.ToString();

	#endregion

	#region IMetaMember Members

	public string MemberName => _memberInfo.Name;

	public Type MemberType => _accessor.MemberType;

	public bool CanRead => _accessor.CanRead;

	public bool CanWrite => _accessor.CanWrite;

	public object GetValue(object instance)
	{
		Checks.CheckArgNotNull(instance, nameof(instance));
		return _accessor.GetValue(instance);
	}

	/// <summary>
	/// Taken by ref so the accessor can assign a different object back into the caller's variable;
	/// a null instance is rejected first.
	/// </summary>
	public void SetValue(ref object instance, object value)
	{
		Checks.CheckArgNotNull(instance, nameof(instance));
		_accessor.SetValue(ref instance, value);
	}

	#endregion
}
