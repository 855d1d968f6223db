/*
 * Copies an arbitrary object field by field into a new instance from the container, cloning every
 * field value through the container.
 */
using System.Reflection;

namespace Weldevik.Runtime.ChangeTracking.Cloning;

internal class MemberwiseCloner : ICloner
{
	private const BindingFlags InstanceBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	#region ICloner Members

	public object CreateClone(ChangeTrackingObjectContainer container, object value)
	{
		if (value is null)
		{
			return null;
		}

		var valueType = value.GetType();
		object newInstance = container.CreateNewInstance(valueType, value);

		// Walking each base type up to object reaches private fields declared in base classes,
		// which GetFields on the derived type does not return.
		for (Type type = valueType; type != null && type != typeof(object); type = type.BaseType)
		{
			var fields = type.GetFields(InstanceBindingFlags);
			foreach (FieldInfo field in fields)
			{
				var value1 = field.GetValue(value);
				var value2 = container.CreateClone(value1);
				field.SetValue(newInstance, value2);
			}
		}

		return newInstance;
	}

	#endregion
}
