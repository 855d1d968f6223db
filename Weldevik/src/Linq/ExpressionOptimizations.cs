namespace Weldevik.Linq;

/// <summary>
/// Represents the optimizations to apply when converting statements to expressions.
/// </summary>
[Flags]
internal enum ExpressionOptimizations
{
    None,
    /// <summary>
    /// Every bit set, so All also covers flags added later.
    /// </summary>
    All = ~0,
    ConvertDefaultToConstant = 1 << 0,
    EvaluateConstant = 1 << 1,
}
