/*
 * Immutable record of one changed member: its metadata, the value read from the entity, and
 * whether it is added, replaced or deleted; ToString renders it for diagnostics.
 */
#region Using Directives

using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;

#endregion


namespace Weldevik.DirectoryServices.Internal.ChangeTracking
{
	internal class ModifiedMember
	{
		public ModifiedMember(DirectoryMetaMember member, object value, ModifiedMemberState state)
		{
			Member = member;
			Value = value;
			State = state;
		}

		public DirectoryMetaMember Member { get; }
		public object Value { get; }
		public ModifiedMemberState State { get; }

		public override string ToString()
		{
			return State + " ==> " + Member.MemberName + " (\"" + Member.MappedName + "\"): " + DirectoryLogger.ToReadableText(Value);
		}
	}
}
