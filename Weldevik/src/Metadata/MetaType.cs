/*
 * Default concrete meta type, creating a MetaMember for each accepted field or property.
 */
using System.Reflection;

namespace Weldevik.Metadata;

public class MetaType(MetaModel metaModel, Type type) : MetaType<MetaModel, MetaType, MetaMember>(metaModel, type)
{
	protected override MetaMember CreateMember(MemberInfo memberInfo) => new MetaMember(this, memberInfo);
}
