/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Weldevik;

internal class NamespaceDoc
{
}
