/*
 * Contract for producing a clone of a value, given a change-tracking container.
 */
namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal interface ICloner
{
    object CreateClone(ChangeTrackingObjectContainer container, object value);
}
