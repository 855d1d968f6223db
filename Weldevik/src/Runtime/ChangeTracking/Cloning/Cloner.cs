/*
 * Lets a typed cloner be called through the untyped ICloner interface by casting the value to T
 * before the typed override runs.
 */
namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal interface ICloner
{
	object CreateClone(ChangeTrackingObjectContainer container, object value);
}

internal abstract class Cloner<T> : ICloner
{
	protected abstract T CreateClone(ChangeTrackingObjectContainer container, T value);

	public object CreateClone(ChangeTrackingObjectContainer container, object value) => CreateClone(container, (T)value);
}
