/*
 * Entry point that binds a directory path and a credential. It starts queries with GetQueryable
 * and loads single entities with Load. Attach, Detach, InsertOnSubmit and DeleteOnSubmit queue
 * work on a change tracker. SubmitChanges writes the queued work through a ChangeProcessor and
 * then accepts it. Those queueing and submit calls throw unless
 * Configuration.IsObjectTrackingEnabled is true. The metadata model, schema and change tracker
 * belong to this context and are created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.ChangeProcessing;
using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Internal.Query;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.Diagnostics;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Linq;

public class DirectoryContext : Finalizable
{
    private readonly string _path;
    private readonly Credential? _credential;
    private readonly DirectoryContextConfiguration _configuration;
    private string? _name;

    private readonly DirectoryLogger _logger;

    private readonly Lazy<DirectoryMetaModel> _metaModel;
    private readonly Lazy<ChangeTracker> _changeTracker;
    private readonly Lazy<DirectorySchema> _schema;

    private DirectoryEntityEventHandler? _entityInserted;
    private DirectoryEntityEventHandler? _entityUpdated;
    private DirectoryEntityEventHandler? _entityDeleted;

    /// <summary>
    /// Uses no explicit user name or password and requests secure authentication with signing and
    /// sealing.
    /// </summary>
    public DirectoryContext(string path)
        : this(path, new Credential(null, null, AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing), template: null)
    {
    }

    public DirectoryContext(string path, string? userName, string? password)
        : this(path, new Credential(userName, password, AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing), template: null)
    {
    }

    public DirectoryContext(string path, string? userName, string? password, AuthenticationTypes authenticationTypes)
        : this(path, new Credential(userName, password, authenticationTypes), template: null)
    {
    }

    /// <summary>
    /// Used to derive a context for another path that shares the template's credential and a copy
    /// of its configuration.
    /// </summary>
    internal DirectoryContext(string path, DirectoryContext? template)
        : this(path, template?.Credential, template) { }

    private DirectoryContext(string path, Credential? credential, DirectoryContext? template)
    {
        Checks.CheckArgNotNullOrEmpty(path, nameof(path));

        _path = path;
        _credential = credential;
        // A fresh configuration has object tracking off, so tracking calls fail until a caller
        // enables it.
        _configuration = new DirectoryContextConfiguration();

        if (template != null)
        {
            // The template's settings are cloned, so later changes on either context do not affect
            // the other.
            _configuration = (DirectoryContextConfiguration)template._configuration.Clone();
        }

        _logger = new DirectoryLogger(this);

        _metaModel = new Lazy<DirectoryMetaModel>(() => { return new DirectoryMetaModel(); });
        // The schema is fetched only when Schema is first read, using this context's path and
        // credential.
        _schema = new Lazy<DirectorySchema>(() => DirectorySchema.GetSchema(this));
        _changeTracker = new Lazy<ChangeTracker>(() => new ChangeTracker(this));
    }

    public string Path => _path;

    public DirectoryContextConfiguration Configuration
    {
        get { return _configuration; }
    }

    public DirectorySchema Schema => _schema.Value;

    public string? Name
    {
        get => _name;
        set => _name = value;
    }

    internal Credential? Credential => _credential;

    internal DirectoryLogger Logger => _logger;

    internal DirectoryMetaModel MetaModel => _metaModel.Value;

    internal ChangeTracker ChangeTracker => _changeTracker.Value;

    internal bool? CacheResults { get; set; }

    internal int? PageSize { get; set; }

    protected override void Dispose(bool disposing)
    {
        if (!IsDisposed)
            Cleanup();

        base.Dispose(disposing);
    }

    public override string ToString()
    {
        return GetType().Name;
    }

    public event DirectoryEntityEventHandler EntityInserted
    {
        add { _entityInserted += value; }
        remove { _entityInserted -= value; }
    }

    public event DirectoryEntityEventHandler EntityUpdated
    {
        add { _entityUpdated += value; }
        remove { _entityUpdated -= value; }
    }

    public event DirectoryEntityEventHandler EntityDeleted
    {
        add { _entityDeleted += value; }
        remove { _entityDeleted -= value; }
    }

    /// <summary>
    /// Protected virtual so a subclass can intercept the event; the internal Raise methods are the
    /// only callers shown.
    /// </summary>
    protected virtual void OnEntityInserted(DirectoryEntityEventArgs e)
    {
        _entityInserted?.Invoke(this, e);
    }

    protected virtual void OnEntityUpdated(DirectoryEntityEventArgs e)
    {
        _entityUpdated?.Invoke(this, e);
    }

    protected virtual void OnEntityDeleted(DirectoryEntityEventArgs e)
    {
        _entityDeleted?.Invoke(this, e);
    }

    internal void RaiseEntityInserted(IDirectoryEntity entity, IEnumerable<MemberValue>? members)
    {
        var e = new DirectoryEntityEventArgs(entity, members);
        OnEntityInserted(e);
    }

    internal void RaiseEntityUpdated(IDirectoryEntity entity, IEnumerable<MemberValue>? members)
    {
        var e = new DirectoryEntityEventArgs(entity, members);
        OnEntityUpdated(e);
    }

    /// <summary>
    /// Deletion events carry no member values.
    /// </summary>
    internal void RaiseEntityDeleted(IDirectoryEntity entity)
    {
        var e = new DirectoryEntityEventArgs(entity, null);
        OnEntityDeleted(e);
    }

    private void Cleanup()
    {
    }

    private void CheckObjectTrackingEnabled()
    {
        if (_configuration.IsObjectTrackingEnabled == false)
            throw Errors.ObjectTrackingRequired();
    }

    /// <summary>
    /// Builds a key from the path, user name and authentication flags, but not the password. For
    /// path P, user u and Secure it gives "P#u#Secure". A null user name leaves the two separators
    /// next to each other.
    /// </summary>
    internal string GetKey()
    {
        var result = new StringBuilder();
        result.Append(_path);
        if (_credential != null)
        {
            result.Append('#');
            result.Append(_credential.UserName);
            result.Append('#');
            result.Append(_credential.AuthenticationTypes);
        }

        return result.ToString();
    }

    internal bool ExistsSchemaClass(string schemaClassName)
    {
        return Schema.ExistsSchemaClass(schemaClassName);
    }

    internal bool ExistsSchemaProperty(DirectoryMetaMember metaDataMember)
    {
        return Schema.ExistsSchemaProperty(metaDataMember.MappedName);
    }

    internal DirectorySchemaProperty? GetSchemaProperty(DirectoryMetaMember metaDataMember)
    {
        return Schema.GetSchemaProperty(metaDataMember.MappedName);
    }

    /// <summary>
    /// Needs no object tracking; only the disposal check applies.
    /// </summary>
    public IQueryable<T> GetQueryable<T>()
        where T : IDirectoryEntity, new()
    {
        CheckDisposed();
        return new QueryProvider<T>(this, typeof(T), null);
    }

    public void Attach(IDirectoryEntity entity)
    {
        Checks.CheckArgNotNull(entity, nameof(entity));
        CheckDisposed();
        CheckObjectTrackingEnabled();
        // Attaching queues the entity as an existing entry to be updated on submit.
        ChangeTracker.AddForUpdate(entity);
    }

    public void Detach(IDirectoryEntity entity)
    {
        Checks.CheckArgNotNull(entity, nameof(entity));
        CheckDisposed();
        CheckObjectTrackingEnabled();
        ChangeTracker.Remove(entity);
    }

    /// <summary>
    /// Creates the new entry directly under this context's own path.
    /// </summary>
    public void InsertOnSubmit(IDirectoryEntity entity, string name)
    {
        InsertOnSubmit(entity, name, _path);
    }

    public void InsertOnSubmit(IDirectoryEntity entity, string name, string parentPath)
    {
        Checks.CheckArgNotNull(entity, nameof(entity));
        Checks.CheckArgNotNullOrEmpty(name, nameof(name));
        Checks.CheckArgNotNullOrEmpty(parentPath, nameof(parentPath));
        CheckDisposed();
        CheckObjectTrackingEnabled();
        ChangeTracker.AddForInsert(entity, parentPath, name);
    }

    public void DeleteOnSubmit(IDirectoryEntity entity)
    {
        Checks.CheckArgNotNull(entity, nameof(entity));
        CheckDisposed();
        CheckObjectTrackingEnabled();
        ChangeTracker.AddForDelete(entity);
    }

    public void SubmitChanges()
    {
        CheckDisposed();
        CheckObjectTrackingEnabled();
        // A new processor is created for each submit and reads the tracker's pending inserts,
        // updates and deletes.
        var processor = new ChangeProcessor(ChangeTracker, this);
        processor.SubmitChanges();
        // Reached only if SubmitChanges returns normally, so when processing throws, the pending
        // changes stay tracked and can be retried.
        ChangeTracker.AcceptChanges();
    }

    public T? Load<T>(string entityPath)
        where T : IDirectoryEntity, new()
    {
        Checks.CheckArgNotNullOrEmpty(entityPath, nameof(entityPath));
        // The end of the operation is logged in the finally block, so early returns and exceptions
        // are timed too.
        var watch = _logger.WriteStartOperation("Load Entity");
        _logger.WriteLine("\tPath: " + entityPath);
        try
        {
            // Returns default when the entry does not exist, and below when T is not a mapped
            // type.
            if (DirectoryHelper.Exists(entityPath, _credential) == false)
                return default;

            var metaType = MetaModel.GetMetaType(typeof(T));
            if (metaType is null)
            {
                return default;
            }

            var entity = Activation.CreateInstance<T>();
            entity.Path = entityPath;
            // Fills the new instance's mapped members from the directory entry at entityPath.
            LoadHelper.Reload(this, entity, metaType);
            // Adds the loaded entity to tracking only if it is not already tracked, so loading it
            // twice registers it once; an entity already tracked is returned in place of the new copy.
            if (_configuration.IsObjectTrackingEnabled)
            {
                var tracked = ChangeTracker.GetTrackedEntity(entity);
                if (tracked is null) ChangeTracker.AddForUpdate(entity);
                return tracked is null ? entity : (T)tracked;
            }

            return entity;
        }
        finally
        {
            _logger.WriteEndOperation(watch);
        }
    }
}
