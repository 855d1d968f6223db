namespace Weldevik.Internal.Accessors;

/// <summary>
/// Defines a delegate that retrieves the value of a member of the specified instance.
/// </summary>
/// <typeparam name="TMember">The type of the member of the instance.</typeparam>
/// <param name="instance">The instance whose member's value needs to be retrieved.</param>
/// <returns>The value of a member of the provided instance.</returns>
internal delegate TMember Getter<in TClass, out TMember>(TClass instance);

/// <summary>
/// Defines a delegate that sets the value of a member of the specified instance.
/// </summary>
/// <typeparam name="TMember">The type of the member of the instance.</typeparam>
/// <param name="instance">The instance whose member's value needs to be set.</param>
/// <param name="memberValue">The value to set for the member.</param>
internal delegate void Setter<in TClass, in TMember>(TClass instance, TMember memberValue);

/// <summary>
/// Defines a delegate that sets the value of a member of the specified struct or value type.
/// This is needed for value-types because the instance must be passed by ref so that
/// the change is applied to the caller's value rather than to a copy.
/// </summary>
/// <typeparam name="TMember">The type of the member of the instance.</typeparam>
/// <param name="instance">The instance whose member's value needs to be set.</param>
/// <param name="memberValue">The value to set for the member.</param>
internal delegate void RefSetter<TClass, in TMember>(ref TClass instance, TMember memberValue);
