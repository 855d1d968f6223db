/*
 * Node kinds for query expressions. The numeric values line up with DirectoryNodeType, with
 * matching-rule AND/OR at 8 and 9 and Not at 10.
 */
namespace Weldevik.DirectoryServices.Internal.QueryExpressions
{
    internal enum QueryExpressionNodeType
    {
        ConditionalAnd = 0,
        ConditionalOr = 1,
        Equal = 2,
        NotEqual = 3,
        GreaterThan = 4,
        LessThan = 5,
        GreaterThanOrEqual = 6,
        LessThanOrEqual = 7,
        MatchingRuleAnd = 8,
        MatchingRuleOr = 9,
        Not = 10,
        Constant = 11,
        Literal = 12,
        MetaMember = 13
    }
}
