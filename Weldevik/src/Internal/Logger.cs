/*
 * Sends text to a delegate given at construction or, when none is given, to the console, where a
 * null text is skipped. The WriteLine overloads call Write and then write Environment.NewLine in a
 * separate call, so a custom delegate receives the line break on its own.
 */
using System.Globalization;

namespace Weldevik.Internal;

internal class Logger
{
    #region Constructors

    public Logger()
        : this(null)
    {
    }

    public Logger(Action<string>? logAction)
    {
        _logAction = logAction ?? Log;
    }

    #endregion

    #region Private Variables

    private readonly Action<string> _logAction;

    #endregion

    #region Methods

    public void WriteLine()
    {
        Write(Environment.NewLine);
    }

    public void WriteLine(string msg)
    {
        Write(msg);
        WriteLine();
    }

    public void Write(string? text)
    {
        // A null text reaches the delegate as is; only the default console delegate skips it.
        _logAction.Invoke(text!);
    }

    public void Write(string msg, params object?[] args)
    {
        // Warning: This check is needed because  string.Format will throw an exception if no
        // arguments are provided.
        if (msg != null && args != null && args.Length > 0)
        {
            // Uses the current UI culture; with no arguments the message is written unchanged,
            // braces included.
            msg = string.Format(CultureInfo.CurrentUICulture, msg, args);
        }

        Write(msg);
    }

    public void WriteLine(string msg, params object?[] args)
    {
        Write(msg, args);
        WriteLine();
    }

    public void Write(object? obj)
    {
        // A null object writes an empty string rather than nothing.
        Write(obj?.ToString() ?? string.Empty);
    }

    public void WriteLine(object? obj)
    {
        Write(obj);
        WriteLine();
    }

    #endregion

    #region Static Methods

    private static void Log(string? text)
    {
        if (text == null)
        {
            return;
        }

        // Posting to the console
        Console.Write(text);
    }

    #endregion
}
