/*
 * Equality and hashing for directory entities based on their Path, compared without regard to
 * case.
 */
using System.DirectoryServices;

using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Utils;

internal static class DirectoryEntityHelper
{
    internal static bool Equals(IDirectoryEntity? entity1, IDirectoryEntity? entity2)
    {
        // A null first entity equals only a null second entity.
        if (entity1 == null)
            return object.Equals(entity2, null);
        if (entity2 == null)
            return false;
        if (object.ReferenceEquals(entity1, entity2))
            return true;
        // Two different instances that both lack a path are unequal.
        if (String.IsNullOrEmpty(entity1.Path) && String.IsNullOrEmpty(entity2.Path))
            return false;

        return String.Equals(entity1.Path, entity2.Path, StringComparison.OrdinalIgnoreCase);
    }

    internal static int GetHashCode(IDirectoryEntity? entity)
    {
        if (entity == null)
            return 0;
        if (entity.Path == null)
            return 0;

        // Lowercases the path so paths differing only in case get the same hash; null and missing
        // paths hash to 0.
        return entity.Path.ToLowerInvariant().GetHashCode();
    }
}
