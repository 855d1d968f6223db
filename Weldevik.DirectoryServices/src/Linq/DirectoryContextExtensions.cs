/*
 * Fluent helper that turns logging on with the given callback, or off when it is null, and returns
 * the same context for chaining.
 */
using System;
using Weldevik.Diagnostics;

namespace Weldevik.DirectoryServices.Linq;

public static class DirectoryContextExtensions
{
    public static TContext ConfigureLogging<TContext>(this TContext context, Action<string>? logger)
        where TContext : DirectoryContext
    {
        Checks.CheckArgNotNull(context, nameof(context));

        context.Configuration.IsLoggingEnabled = logger != null;
        context.Configuration.Log = logger!;
        return context;
    }
}
