/*
 * Turns an enumerator into a lazy sequence that advances the same enumerator, so items already
 * read are not replayed on a later pass.
 */
namespace Weldevik.DirectoryServices.Internal;

internal static class EnumeratorExtensions
{
    public static IEnumerable<T> AsIEnumerable<T>(this IEnumerator<T> enumerator)
    {
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current;
        }
    }
}
