namespace Weldevik;

/// <summary>
/// Represents an element which can be executed to produce a result.
/// </summary>
public interface IExecutable<out T>
{
    /// <summary>
    /// Executes the element and returns its result.
    /// </summary>
    T Execute();
}
