namespace Weldevik.Runtime.ChangeTracking;

/// <summary>
/// Unchanged is zero, so an unset field reads as Unchanged.
/// </summary>
public enum ChangeTrackingState
{
    Unchanged = 0,
    New = 1,
    Deleted = 2,
}
