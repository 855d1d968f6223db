namespace Weldevik.Runtime.ChangeTracking;

/// <summary>
/// Default is zero, so an unset field reads as Default.
/// </summary>
public enum ChangeTrackingState
{
    Default = 0,
    New = 1,
    Deleted = 2,
}
