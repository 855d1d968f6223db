/*
 * Abstract base for query nodes with two operands that are fixed at construction. Optimizing the
 * node optimizes the left operand first and then the right.
 */
namespace Weldevik.DirectoryServices.Internal.QueryExpressionsOld;

internal abstract class ObsoleteQueryBinaryExpression : ObsoleteQueryExpression
{
	private readonly ObsoleteQueryExpression _left;
	private readonly ObsoleteQueryExpression _right;

	protected ObsoleteQueryBinaryExpression(ObsoleteQueryExpressionNodeType nodeType, ObsoleteQueryExpression left, ObsoleteQueryExpression right) : base(nodeType)
	{
		_left = left;
		_right = right;
	}

	public ObsoleteQueryExpression Left
	{
		get { return _left; }
	}

	public ObsoleteQueryExpression Right
	{
		get { return _right; }
	}

	/// <summary>
	/// Runs behind the base Optimize guard, and each operand has its own guard, so no operand is
	/// optimized twice.
	/// </summary>
	protected override void PerformOptimization()
	{
		_left.Optimize();
		_right.Optimize();
	}
}
