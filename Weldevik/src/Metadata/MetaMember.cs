/*
 * Non-generic member class of the default meta model.
 */
using System.Reflection;

namespace Weldevik.Metadata;

public class MetaMember(MetaType metaType, MemberInfo memberInfo) : MetaMember<MetaModel, MetaType, MetaMember>(metaType, memberInfo)
{
}
