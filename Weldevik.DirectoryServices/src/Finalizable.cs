using System;

namespace Weldevik.DirectoryServices;

/// <summary>
/// Disposable base with a finalizer; subclasses release their resources in Dispose(bool).
/// </summary>
public abstract class Finalizable : IDisposable
{
    private bool _isDisposed;

    ~Finalizable()
    {
        Dispose(false);
    }

    public bool IsDisposed => _isDisposed;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        _isDisposed = true;
    }

    protected void CheckDisposed()
    {
        if (_isDisposed)
        {
            throw new ObjectDisposedException(GetType().Name);
        }
    }
}
