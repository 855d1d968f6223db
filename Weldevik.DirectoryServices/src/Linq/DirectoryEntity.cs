using System;
using System.Collections.Concurrent;
using System.DirectoryServices;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal;
using Weldevik.DirectoryServices.Internal.ChangeTracking;
using Weldevik.DirectoryServices.Internal.Converters;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Linq
{
    /// <summary>
    /// Specifies the behavior of automatic synchronization by the DirectoryContext.
    /// </summary>
    [Flags]
    public enum AutoSync
    {
        /// <summary>
        /// Instructs the DirectoryContext to never synchronize during SaveChanges operations.
        /// </summary>
        Never = 0x00,
        /// <summary>
        /// Instruct the DirectoryContext to synchronize new objects after they are created
        /// using the SaveChanges method.
        /// </summary>
        OnInsert = 0x01,
        /// <summary>
        /// Instruct the DirectoryContext to synchronize updated objects after they are updated
        /// using the SaveChanges method.
        /// </summary>
        OnUpdate = 0x02,
        /// <summary>
        /// Instruct the DirectoryContext to synchronize all new and updated objects after they
        /// are created/updated using the SaveChanges method.
        /// </summary>
        Always = OnInsert | OnUpdate
    }

    /// <summary>
    /// Specifies how LINQ to Active Directory treats a member property's value.
    /// </summary>
    /// <remarks>
    /// Active Directory generally specifies time as the number of days (and parts of days) since
    /// either 00:00:00 January 1, 1970 (UNIX time) or 00:00:00 January 1, 1601 (FILETIME).
    /// Both UNIX time and FILETIME are stored as an integer (or large integer) or string. You can
    /// use the DirectoryTemporalType enumeration to specify how such temporal values are exposed.
    /// </remarks>
    public enum DirectoryTemporalType
    {
        /// <summary>
        /// Specifies that the property not be treated as temporal value.
        /// </summary>
        None = 0,
        /// <summary>
        /// Specifies that the property be treated as a FILETIME value.
        /// </summary>
        FileTime = 1
    }

    /// <summary>
    /// Defines an event handler that is called when a new entity instance is created.
    /// </summary>
    public delegate void DirectoryEntityEventHandler(object sender, DirectoryEntityEventArgs e);
}
