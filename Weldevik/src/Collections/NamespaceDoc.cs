namespace Weldevik.Collections
{
    /// <summary>
    /// <para><strong>Weldevik.Collections</strong> namespace contains normal and concurrent implementations
    /// of a bi-directional map, Case-8 string comparer, shortcut comparer for comparing with
    /// reference and comparisons that defined as <see cref="Comparison{T}"/> rather than
    /// <see cref="IComparer{T}"/> and <see cref="IEqualityComparer{T}"/>.</para>
/// </summary>
    internal class NamespaceDoc
    {
    }
}
