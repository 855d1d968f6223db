/*
 * Describes one Type by lazily discovering its instance fields and properties, walking from the
 * root base type down to the type itself. Members are kept in a map keyed by MemberInfo for lookup
 * and in an array sorted by Compare, which is built from the map on first use. Derived classes
 * choose members through AcceptField and AcceptProperty and supply them through CreateMember.
 * Equality and hashing use only the described Type, so meta types from different models for the
 * same Type are equal.
 */
using System.Reflection;
using Weldevik.Collections;
using Weldevik.Linq;
using Weldevik.Diagnostics;

namespace Weldevik.Metadata;

public abstract class MetaType<TMetaModel, TMetaType, TMetaMember> : IEquatable<MetaType<TMetaModel, TMetaType, TMetaMember>>
	where TMetaModel : MetaModel<TMetaModel, TMetaType, TMetaMember>
	where TMetaType : MetaType<TMetaModel, TMetaType, TMetaMember>
	where TMetaMember : MetaMember<TMetaModel, TMetaType, TMetaMember>
{
	private readonly TMetaModel _metaModel;
	private readonly Type _type;
	private readonly System.Lazy<Dictionary<MemberInfo, TMetaMember>> _memberMap;
	private readonly System.Lazy<TMetaMember[]> _members;

	#region Constructors

	protected MetaType(TMetaModel metaModel, Type type)
	{
		Checks.CheckArgNotNull(metaModel, nameof(metaModel));
		Checks.CheckArgNotNull(type, nameof(type));
		_metaModel = metaModel;
		_type = type;
		// Both values are lazy, so the overridable methods are not called from the base
		// constructor; the default Lazy mode builds each value once, even under concurrent access.
		_memberMap = new System.Lazy<Dictionary<MemberInfo, TMetaMember>>(GetMemberMap);
		_members = new System.Lazy<TMetaMember[]>(GetAllMembers);
	}

	#endregion

	#region Properties

	public TMetaModel MetaModel => _metaModel;
	public Type Type => _type;
	public TMetaMember[] Members => _members.Value;

	#endregion

	#region Methods

	protected abstract TMetaMember CreateMember(MemberInfo memberInfo);

	#endregion

	#region GetMember

	/// <summary>
	/// Returns null for a null MemberInfo or for one the map does not hold, such as a member
	/// rejected by AcceptField or skipped because an earlier member had its name.
	/// </summary>
	public TMetaMember GetMember(MemberInfo memberInfo) => memberInfo != null && _memberMap.Value.TryGetValue(memberInfo, out TMetaMember member) ? member : default;

	/// <summary>
	/// A null sequence means all members and returns the sorted array itself; otherwise unknown
	/// members are dropped and the input order is kept.
	/// </summary>
	public ICollection<TMetaMember> GetMembers(IEnumerable<MemberInfo> memberInfos) => memberInfos is null ? Members : memberInfos.Select(GetMember).Where(x => x is not null).ToList<TMetaMember>();

	#endregion

	#region Overridable members

	protected virtual bool AcceptField(FieldInfo fieldInfo) => true;

	protected virtual bool AcceptProperty(PropertyInfo propertyInfo) => true;

	/// <summary>
	/// The default order is by name under the current culture, so the order of Members can differ
	/// between cultures.
	/// </summary>
	protected virtual int Compare(TMetaMember x, TMetaMember y) => string.Compare(x.MemberName, y.MemberName, StringComparison.CurrentCulture);

	#endregion

	#region Member Map

	private TMetaMember[] GetAllMembers() => _memberMap.Value.Values.OrderByExtended(x => x, Compare).ToArray();

	private Dictionary<MemberInfo, TMetaMember> GetMemberMap()
	{
		var result = new Dictionary<MemberInfo, TMetaMember>(new MemberInfoEqualityComparer<MemberInfo>());

		var types = new List<Type>();
		// Inserting at the front puts the root first, so for class D : B the order is object, B,
		// D, and base members claim their names before derived ones.
		for (Type t = _type; t is not null; t = t.BaseType)
		{
			types.Insert(0, t);
		}
		// Non-private fields and all properties share this set, so a later one with a name already
		// used is skipped, while private fields bypass it and every level keeps its own.
		var names = new HashSet<string>();
		foreach (Type mainType in types)
		{
			// Fields

			foreach (FieldInfo fi in mainType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy))
			{
				if (!AcceptField(fi))
				{
					continue;
				}
				if (result.ContainsKey(fi))
				{
					continue;
				}

				string name = fi.Name;
				if (!fi.IsPrivate)
				{
					if (names.Contains(name))
					{
						continue;
					}
					names.Add(name);
				}

				TMetaMember mi = CreateMember(fi);
				result.Add(fi, mi);
			}

			// Properties

			foreach (PropertyInfo pi in mainType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy))
			{
				if (!AcceptProperty(pi))
				{
					continue;
				}
				if (result.ContainsKey(pi))
				{
					continue;
				}

				string name = pi.Name;
				// For example, if B declares a property Name and D hides it with a new Name, B's
				// property is added first and D's is skipped here.
				if (names.Contains(name))
				{
					continue;
				}
				names.Add(name);

				TMetaMember mi = CreateMember(pi);
				result.Add(pi, mi);
			}
		}

		return result;
	}

	#endregion

	#region Equality Members

	public static bool operator ==(MetaType<TMetaModel, TMetaType, TMetaMember> value1, MetaType<TMetaModel, TMetaType, TMetaMember> value2) => MetaType<TMetaModel, TMetaType, TMetaMember>.Equals(value1, value2);

	public static bool operator !=(MetaType<TMetaModel, TMetaType, TMetaMember> value1, MetaType<TMetaModel, TMetaType, TMetaMember> value2) => MetaType<TMetaModel, TMetaType, TMetaMember>.NotEquals(value1, value2);

	public static bool Equals(MetaType<TMetaModel, TMetaType, TMetaMember> value1, MetaType<TMetaModel, TMetaType, TMetaMember> value2) => value1 is null ? value2 is null : (value2 is not null && value1._type == value2._type);

	public static bool NotEquals(MetaType<TMetaModel, TMetaType, TMetaMember> value1, MetaType<TMetaModel, TMetaType, TMetaMember> value2) => value1 is null ? value2 is not null : (value2 is null || value1._type != value2._type);

	#endregion

	#region IEquatable<MetaType> Members

	public bool Equals(MetaType<TMetaModel, TMetaType, TMetaMember> other) => MetaType<TMetaModel, TMetaType, TMetaMember>.Equals(this, other);

	#endregion

	#region Overrides

	public override bool Equals(object obj) => obj is MetaType<TMetaModel, TMetaType, TMetaMember> other && MetaType<TMetaModel, TMetaType, TMetaMember>.Equals(this, other);

	public override int GetHashCode() => _type.GetHashCode();

	public override string ToString() => _type.ToString();

	#endregion
}
