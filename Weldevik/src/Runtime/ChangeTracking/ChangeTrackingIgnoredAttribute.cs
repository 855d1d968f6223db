namespace Weldevik.Runtime.ChangeTracking;

using System;

/// <summary>
/// Denotes that the member is not tracked by the change tracker.
/// </summary>
[AttributeUsage ( AttributeTargets.Property | AttributeTargets.Field )]
public sealed class ChangeTrackingIgnoredAttribute
   : Attribute
{
}
