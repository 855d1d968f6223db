namespace Weldevik.DirectoryServices.Linq
{
    /// <summary>
    /// Defines a base interface for all generated entity classes that concretely represent
    /// a directory entry.
    /// </summary>
    public interface IDirectoryEntity
    {
        /// <summary>
        /// Gets or sets the path for the directory entry.
        /// </summary>
        string Path { get; set; }
    }
}
