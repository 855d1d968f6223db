namespace Weldevik;

/// <summary>
/// Represents an element which can be canceled.
/// </summary>
public interface ICancelable
{
    /// <summary>
    /// Gets a bool indicating whether the object has been canceled.
    /// </summary>
    bool IsCanceled { get; }

    /// <summary>
    /// Cancels the object.
    /// </summary>
    void Cancel();
}
