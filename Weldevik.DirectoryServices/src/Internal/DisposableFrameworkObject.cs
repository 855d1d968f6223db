/*
 * Gives framework objects the standard dispose pattern: both Dispose() and the finalizer route
 * into the virtual Dispose(bool), which sets the disposed flag. CheckDisposed lets members refuse
 * work once that flag is set.
 */
namespace Weldevik.DirectoryServices.Internal;

internal class DisposableFrameworkObject
    : FrameworkObject, IDisposable
{
    #region Private Fields

    bool _isDisposed;

    #endregion

    #region Destructors

    ~DisposableFrameworkObject()
    {
        Dispose(false);
    }

    #endregion

    #region Public Properties

    public bool IsDisposed => _isDisposed;

    #endregion

    #region Public Methods

    public void Dispose()
    {
        Dispose(true);
        // The finalizer is skipped once disposal has already run with disposing set to true.
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Protected Methods

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
        }

        _isDisposed = true;
    }

    protected void CheckDisposed()
    {
        if (_isDisposed)
        {
            throw new ObjectDisposedException(ToString());
        }
    }

    #endregion
}
