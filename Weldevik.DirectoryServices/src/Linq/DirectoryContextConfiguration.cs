/*
 * Mutable settings for one DirectoryContext: timeouts, search scope, schema-error handling,
 * logging and object tracking. Only this assembly can create an instance; callers reach it through
 * DirectoryContext.Configuration. A context built from a template gets its own copy made by Clone.
 */
using System;
using System.DirectoryServices;

namespace Weldevik.DirectoryServices.Linq;

public class DirectoryContextConfiguration : ICloneable
{
    /// <summary>
    /// Both timeouts default to minus one second.
    /// </summary>
    private System.TimeSpan _clientTimeout = new System.TimeSpan(0, 0, -1);
    private System.TimeSpan _serverTimeout = new System.TimeSpan(0, 0, -1);
    private bool _ignoreSchemaErrors;
    private bool _isLoggingEnabled;
    private Action<string> _log;
    /// <summary>
    /// Defaults to false, which makes the context's tracking methods throw until it is set.
    /// </summary>
    private bool _isObjectTrackingEnabled;
    /// <summary>
    /// Searches default to the whole subtree below the base path.
    /// </summary>
    private SearchScope _scope = SearchScope.Subtree;
    private bool _searchAllProperties;

    internal DirectoryContextConfiguration()
    {
    }

    public System.TimeSpan ClientTimeout
    {
        get => _clientTimeout;
        set => _clientTimeout = value;
    }

    public System.TimeSpan ServerTimeout
    {
        get => _serverTimeout;
        set => _serverTimeout = value;
    }

    public bool IgnoreSchemaErrors
    {
        get => _ignoreSchemaErrors;
        set => _ignoreSchemaErrors = value;
    }

    public bool IsLoggingEnabled
    {
        get => _isLoggingEnabled;
        set => _isLoggingEnabled = value;
    }

    public Action<string> Log
    {
        get => _log;
        set => _log = value;
    }

    public bool IsObjectTrackingEnabled
    {
        get => _isObjectTrackingEnabled;
        set => _isObjectTrackingEnabled = value;
    }

    public SearchScope Scope
    {
        get => _scope;
        set => _scope = value;
    }

    public bool SearchAllProperties
    {
        get => _searchAllProperties;
        set => _searchAllProperties = value;
    }

    /// <summary>
    /// Copies every field one by one. The Log delegate reference is shared, but the two
    /// configurations can then be changed independently.
    /// </summary>
    public object Clone()
    {
        return new DirectoryContextConfiguration
        {
            _clientTimeout = _clientTimeout,
            _serverTimeout = _serverTimeout,
            _ignoreSchemaErrors = _ignoreSchemaErrors,
            _isLoggingEnabled = _isLoggingEnabled,
            _log = _log,
            _isObjectTrackingEnabled = _isObjectTrackingEnabled,
            _scope = _scope,
            _searchAllProperties = _searchAllProperties
        };
    }
}
