/*
 * Holds only the name copied from a directory schema class, so it stays usable after the source
 * schema object is disposed.
 */
#region Using Directives

using System.DirectoryServices.ActiveDirectory;

#endregion

namespace Weldevik.DirectoryServices.Internal.Schema;

internal class DirectorySchemaClass
{
    #region Constructor

    public DirectorySchemaClass(ActiveDirectorySchemaClass value)
    {
        Name = value.Name;
    }

    #endregion

    #region Properties

    public string Name { get; set; }

    #endregion
}
