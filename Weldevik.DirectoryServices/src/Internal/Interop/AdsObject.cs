/*
 * Wraps one directory path and the credentials used to reach it, caching the bound DirectoryEntry
 * until Unbind. Each property that reads the directory calls Bind first, so callers need no set-up
 * call. The outcome of a bind, failed or not, is kept until Unbind resets the state. Parent and
 * Schema each create a second AdsObject with the same credentials; each is cached after first
 * access and disposed together with this one. Delete removes the object through its parent
 * container, falls back to deleting the whole subtree, and unbinds afterwards whatever the
 * outcome.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using Weldevik.DirectoryServices.Internal.Utils;

namespace Weldevik.DirectoryServices.Internal.Interop
{
    /// <summary>
    /// Lazily bound directory object, reached through DirectoryEntry. Binding happens on first use,
    /// and a failed bind leaves the entry null, so the properties return null and Exists returns
    /// false instead of throwing.
    /// </summary>
    internal class AdsObject : IDisposable
    {
        private readonly string _path;
        private readonly string _userName;
        private readonly string _password;

        private readonly AuthenticationTypes _authenticationTypes;
        private bool _disposed;
        /// <summary>
        /// Set after the first bind attempt that ends in success or a COMException, so that bind is
        /// not repeated until Unbind clears it.
        /// </summary>
        private bool _bound;
        private DirectoryEntry _adsObject;

        /// <summary>
        /// Records that Parent was computed, so a missing parent (null) is cached too and
        /// ParentPath is not read again.
        /// </summary>
        private bool _parentObjectInitialized;
        private AdsObject _parentObject;

        private bool _schemaObjectInitialized;
        private AdsObject _schemaObject;

        public AdsObject(string path, string userName = null, string password = null, AuthenticationTypes authenticationTypes = AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing)
        {
            _path = path;
            // An empty user name or password is stored as null, so an empty string and no value
            // reach DirectoryEntry the same way.
            _userName = !string.IsNullOrEmpty(userName) ? userName : null;
            _password = !string.IsNullOrEmpty(password) ? password : null;
            _authenticationTypes = authenticationTypes;
        }

        ~AdsObject()
        {
            Dispose(false);
        }

        public bool Exists
        {
            get
            {
                Bind();
                return _adsObject != null;
            }
        }

        public string Path
        {
            get { return _path; }
        }

        public string Name
        {
            get
            {
                Bind();
                return _adsObject?.Name;
            }
        }

        public string SchemaClassName
        {
            get
            {
                Bind();
                return _adsObject?.SchemaClassName;
            }
        }

        public AdsObject Parent
        {
            get
            {
                if (!_parentObjectInitialized)
                {
                    string parentPath = ParentPath;
                    if (!string.IsNullOrEmpty(parentPath))
                    {
                        _parentObject = new AdsObject(parentPath, _userName, _password, _authenticationTypes);
                    }

                    _parentObjectInitialized = true;
                }

                return _parentObject;
            }
        }

        public string ParentPath
        {
            get
            {
                Bind();
                return _adsObject?.Parent.Path;
            }
        }

        public AdsObject Schema
        {
            get
            {
                if (!_schemaObjectInitialized)
                {
                    string schemaPath = SchemaPath;
                    if (!string.IsNullOrEmpty(schemaPath))
                    {
                        _schemaObject = new AdsObject(schemaPath, _userName, _password, _authenticationTypes);
                    }

                    _schemaObjectInitialized = true;
                }

                return _schemaObject;
            }
        }

        public string SchemaPath
        {
            get
            {
                Bind();
                return _adsObject?.SchemaEntry.Path;
            }
        }

        public DirectoryEntry ContainerObject
        {
            get
            {
                Bind();
                // When the bind failed it returns null.
                return _adsObject;
            }
        }

        public static AdsObject Create(string path, Credential credential)
        {
            // A null or empty credential falls back to the constructor defaults: no user name or
            // password, and Secure, Signing and Sealing authentication.
            return credential != null && !credential.IsEmpty ? new AdsObject(path, credential.UserName, credential.Password, credential.AuthenticationTypes) : new AdsObject(path);
        }

        public static bool ExistsAdsObject(string path, Credential credential)
        {
            // Binds only to test existence, then disposes the wrapper so the entry is released at
            // once.
            using (AdsObject directoryObject = Create(path, credential))
            {
                return directoryObject.Exists;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the entries; from the finalizer (disposing false)
        /// managed objects are left alone. Later calls do nothing, because _disposed stays set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Unbind();
                }
            }

            _disposed = true;
        }

        public override string ToString()
        {
            return _path;
        }

        public bool Delete()
        {
            Bind();
            // When the bind failed there is nothing to delete, and the method returns false.
            if (_adsObject != null)
            {
                try
                {
                    // Deleting through the parent container removes this object as a leaf.
                    if (Parent != null)
                    {
                        DirectoryEntry parentContainer = Parent?.ContainerObject;
                        if (parentContainer != null)
                        {
                            parentContainer.Children.Remove(_adsObject);
                            return true;
                        }
                    }
                }
                catch (COMException ex)
                {
                    // The operation can be performed only on a leaf object.
                    if (ex.ErrorCode == unchecked((int)0x80072015))
                    {
                        try
                        {
                            // An object with children must be deleted as a whole tree.
                            _adsObject.DeleteTree();
                            return true;
                        }
                        catch (COMException)
                        {
                        }
                    }
                }
                finally
                {
                    // Runs on every path, including the returns above. It keeps this object
                    // reachable until here so the finalizer cannot run mid-call, then releases
                    // this entry and the cached parent and schema objects.
                    GC.KeepAlive(this);
                    Unbind();
                }
            }

            // Reached when the bind failed, no parent container was available, or one of the COM
            // errors above was swallowed.
            return false;
        }

        private void Bind()
        {
            if (!_bound)
            {
                // Reading the entry binds it; a failed bind leaves it null, as the native open did.
                _adsObject = new DirectoryEntry(_path, _userName, _password, _authenticationTypes);
                // RefreshCache forces the actual bind. Only a COMException turns into a null
                // entry; any other exception leaves _bound false, so the next access tries again.
                try { _adsObject.RefreshCache(); }
                catch (COMException) { _adsObject.Dispose(); _adsObject = null; }
                _bound = true;
            }
        }

        private void Unbind()
        {
            // The cached parent and schema wrappers are disposed here because this object created
            // them with its own credentials.
            _parentObject?.Dispose();
            _parentObject = null;

            _schemaObject?.Dispose();
            _schemaObject = null;

            if (_adsObject != null)
            {
                // Releases the entry's binding at once instead of waiting for garbage collection.
                _adsObject.Dispose();
            }

            _adsObject = null;
            // Clearing the flag lets the next property access bind again, for example after
            // Delete.
            _bound = false;
        }
    }
}
