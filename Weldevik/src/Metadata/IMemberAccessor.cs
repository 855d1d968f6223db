namespace Weldevik.Metadata;

/// <summary>
/// Represents an interface for getting or setting the value of property or
/// field types as <see cref="object"/>.
/// </summary>
/// <threadsafety static="true" instance="true"/>
public interface IMemberAccessor
{
    /// <summary>
    /// Gets a flag indicating whether getting the property value is supported.
    /// </summary>
    bool CanRead { get; }
    
    /// <summary>
    /// Gets a flag indicating whether setting the property value is supported.
    /// </summary>
    bool CanWrite { get; }
    
    /// <summary>
    /// Gets a related member type, whether it is a property of a field.
    /// </summary>
    Type MemberType { get; }
    
    /// <summary>
    /// Gets the value of the property or field type as <see cref="object"/>.
    /// </summary>
    /// <param name="instance">The target instance.</param>
    /// <returns>Value of the member.</returns>
    object? GetValue(object? instance);
    
    /// <summary>
    /// Sets the value of the property or field type as <see cref="object"/>.
    /// </summary>
    /// <param name="instance">The target instance.</param>
    /// <param name="memberValue">The value to set.</param>
    void SetValue(ref object? instance, object? memberValue);
}

/// <summary>
/// Represents an interface for getting or setting the value of property or
/// field types.
/// </summary>
/// <typeparam name="TClass">The type of the declaring class.</typeparam>
/// <typeparam name="TMember">The type of the member.</typeparam>
/// <threadsafety static="true" instance="true"/>
public interface IMemberAccessor<TClass, TMember> : IMemberAccessor
{
    /// <summary>
    /// Gets the value of the property or field type as <typeparamref name="TMember"/>.
    /// </summary>
    /// <param name="instance">The target instance.</param>
    /// <returns>Value of the member.</returns>
    TMember GetValue(TClass instance);
    
    /// <summary>
    /// Sets the value of the property or field type as <typeparamref name="TMember"/>.
    /// </summary>
    /// <param name="instance">The target instance.</param>
    /// <param name="memberValue">The value to set.</param>
    void SetValue(ref TClass instance, TMember memberValue);
}
