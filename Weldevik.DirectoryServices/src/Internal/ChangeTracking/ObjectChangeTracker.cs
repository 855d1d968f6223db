
/*
 * Lists an entity's tracking lifecycle states and the kind of change recorded for a modified
 * member.
 */
namespace Weldevik.DirectoryServices.Internal.ChangeTracking
{
    internal enum TrackingState
    {
        New = 0,
        Modified = 1,
        Deleted = 2,
        Dead = 3
    }

    internal enum ModifiedMemberState
    {
        Add = 0,
        Delete = 1,
        Replace = 2
    }
}
