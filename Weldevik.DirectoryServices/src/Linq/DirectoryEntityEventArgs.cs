/*
 * Carries an entity and a snapshot of member values to event handlers. The member sequence is
 * copied into an array once, and a null sequence becomes an empty array.
 */
using Weldevik.Diagnostics;

namespace Weldevik.DirectoryServices.Linq;

public class DirectoryEntityEventArgs
    : EventArgs
{
    #region Fields

    readonly IDirectoryEntity _entity;
    readonly MemberValue[] _members;

    #endregion

    #region Constructors

    public DirectoryEntityEventArgs(IDirectoryEntity entity, IEnumerable<MemberValue>? members = null)
    {
        Checks.CheckArgNotNull(entity);

        _entity = entity;
        _members = members != null ? members.ToArray() : [];
    }

    #endregion

    #region Public Properties

    public IDirectoryEntity Entity => _entity;
    public MemberValue[] Members => _members;

    #endregion
}
