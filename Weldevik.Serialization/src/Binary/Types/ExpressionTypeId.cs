namespace Weldevik.Serialization.Binary.Types;

/// <summary>
/// Represents the list of expression types.
/// </summary>
internal enum ExpressionTypeId : byte
{
    /// <summary>
    /// Unknown type.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Represents the <see cref="Expression"/> type.
    /// </summary>
    Expression = 1,

    /// <summary>
    /// Represents the <see cref="BinaryExpression"/> type.
    /// </summary>
    BinaryExpression = 2,

    /// <summary>
    /// Represents the <see cref="BlockExpression"/> type.
    /// </summary>
    BlockExpression = 3,

    /// <summary>
    /// Represents the <see cref="ConditionalExpression"/> type.
    /// </summary>
    ConditionalExpression = 4,

    /// <summary>
    /// Represents the <see cref="ConstantExpression"/> type.
    /// </summary>
    ConstantExpression = 5,

    /// <summary>
    /// Represents the <see cref="DebugInfoExpression"/> type.
    /// </summary>
    DebugInfoExpression = 6,

    /// <summary>
    /// Represents the <see cref="DefaultExpression"/> type.
    /// </summary>
    DefaultExpression = 7,

    /// <summary>
    /// Represents the <see cref="System.Linq.Expressions.DynamicExpression"/> type.
    /// </summary>
    DynamicExpression = 8,

    /// <summary>
    /// Represents the <see cref="GotoExpression"/> type.
    /// </summary>
    GotoExpression = 9,

    /// <summary>
    /// Represents the <see cref="IndexExpression"/> type.
    /// </summary>
    IndexExpression = 10,

    /// <summary>
    /// Represents the <see cref="InvocationExpression"/> type.
    /// </summary>
    InvocationExpression = 11,

    /// <summary>
    /// Represents the <see cref="LabelExpression"/> type.
    /// </summary>
    LabelExpression = 12,

    /// <summary>
    /// Represents the <see cref="ListInitExpression"/> type.
    /// </summary>
    ListInitExpression = 13,

    /// <summary>
    /// Represents the <see cref="LoopExpression"/> type.
    /// </summary>
    LoopExpression = 14,

    /// <summary>
    /// Represents the <see cref="MemberExpression"/> type.
    /// </summary>
    MemberExpression = 15,

    /// <summary>
    /// Represents the <see cref="MemberInitExpression"/> type.
    /// </summary>
    MemberInitExpression = 16,

    /// <summary>
    /// Represents the <see cref="MethodCallExpression"/> type.
    /// </summary>
    MethodCallExpression = 17,

    /// <summary>
    /// Represents the <see cref="NewArrayExpression"/> type.
    /// </summary>
    NewArrayExpression = 18,

    /// <summary>
    /// Represents the <see cref="NewExpression"/> type.
    /// </summary>
    NewExpression = 19,

    /// <summary>
    /// Represents the <see cref="ParameterExpression"/> type.
    /// </summary>
    ParameterExpression = 20,

    /// <summary>
    /// Represents the <see cref="RuntimeVariablesExpression"/> type.
    /// </summary>
    RuntimeVariablesExpression = 21,

    /// <summary>
    /// Represents the <see cref="SwitchExpression"/> type.
    /// </summary>
    SwitchExpression = 22,

    /// <summary>
    /// Represents the <see cref="TryExpression"/> type.
    /// </summary>
    TryExpression = 23,

    /// <summary>
    /// Represents the <see cref="TypeBinaryExpression"/> type.
    /// </summary>
    TypeBinaryExpression = 24,

    /// <summary>
    /// Represents the <see cref="UnaryExpression"/> type.
    /// </summary>
    UnaryExpression = 25,

    /// <summary>
    /// Represents the <c><see cref="Expression{T}"/></c> generic type.
    /// </summary>
    ExpressionT = 26,
}
