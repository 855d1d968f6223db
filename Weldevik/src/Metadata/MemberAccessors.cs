/*
 * Builds typed accessors for fields and properties, either from a lambda that selects a member or
 * from a reflected MemberInfo. Both paths pick FieldAccessor or PropertyAccessor by the kind of
 * member and throw for any other kind.
 */
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Internal;
using Weldevik.Internal.Accessors;
using Weldevik.Diagnostics;

namespace Weldevik.Metadata;

public static class MemberAccessors
{
	#region Creation

	/// <summary>
	/// The member comes from GetMemberInfo, and the accessor's generic arguments come straight from
	/// the expression's types, so x =&gt; x.Age on Person gives an accessor typed Person and int.
	/// </summary>
	public static IMemberAccessor<TClass, TMember> CreateAccessor<TClass, TMember>(Expression<Func<TClass, TMember>> expression)
	{
		Checks.CheckArgNotNull(expression, nameof(expression));
		var member = expression.GetMemberInfo();
		if (member is FieldInfo field)
		{
			return new FieldAccessor<TClass, TMember>(field);
		}
		if (member is PropertyInfo property)
		{
			return new PropertyAccessor<TClass, TMember>(property);
		}
		throw Exceptions.MetaModel_Cannot_Create_MemberAccessor(member);
	}

	public static IMemberAccessor CreateAccessor(MemberInfo member)
	{
		Checks.CheckArgNotNull(member, nameof(member));

		if (member is FieldInfo field)
		{
			// The generic arguments are closed at runtime from ReflectedType and the member's own
			// type, so an int property Age obtained through typeof(Person) yields
			// PropertyAccessor<Person, int>. With no reflected type the accessor cannot be built.
			Type type = field.ReflectedType;
			if (type != null)
			{
				return (MemberAccessor)Activation.CreateInstance(typeof(FieldAccessor<,>).MakeGenericType(type, field.FieldType), field);
			}
			throw Exceptions.MetaModel_Cannot_Create_MemberAccessor(member);
		}

		if (member is PropertyInfo property)
		{
			Type type = property.ReflectedType;
			if (type != null)
			{
				return (MemberAccessor)Activation.CreateInstance(typeof(PropertyAccessor<,>).MakeGenericType(type, property.PropertyType), property);
			}
			throw Exceptions.MetaModel_Cannot_Create_MemberAccessor(member);
		}

		throw Exceptions.MetaModel_Cannot_Create_MemberAccessor(member);
	}

	#endregion
}
