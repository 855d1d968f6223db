/*
 * Node kinds for directory filter expressions: conditional and comparison operators, bitwise
 * operators, negation, and leaf nodes. Two delegates turn one or two objects into a string.
 */
namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal enum DirectoryNodeType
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
        LogicalNot = 10,
        Constant = 11,
        Literal = 12,
        MetaMember = 13
    }

    internal delegate string Func1(object arg);

    internal delegate string Func2(object arg1, object arg2);
}
