namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld
{
    /// <summary>
    /// Same numbers as DirectoryNodeType; Not here is LogicalNot there.
    /// </summary>
    internal enum ObsoleteQueryExpressionNodeType
    {
        ConditionalAnd = 0,
        ConditionalOr = 1,
        Equal = 2,
        NotEqual = 3,
        GreaterThan = 4,
        LessThan = 5,
        GreaterThanOrEqual = 6,
        LessThanOrEqual = 7,
        BitwiseAnd = 8,
        BitwiseOr = 9,
        Not = 10,
        Constant = 11,
        Literal = 12,
        MetaMember = 13
    }
}
