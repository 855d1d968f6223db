/*
 * Anything that can render itself as query text through ToQueryString.
 */
namespace Weldevik.DirectoryServices.Internal.Query
{
    internal interface IQueryText
    {
        string ToQueryString();
    }
}
