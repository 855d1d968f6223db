/*
 * Holds one collection-initializer entry, the Add method and its argument nodes, and formats it as
 * a method call with no instance. Its arguments are registered as children by ListInitNode, not
 * here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Weldevik.Linq.Analysis;

#pragma warning disable IL2026 // Suppress ExpressionVisitor trim warnings

internal class ElementInitInfo(
    MethodInfo addMethod,
    IEnumerable<ExpressionNode> arguments)
    :ExpressionObject
{
    private readonly MethodInfo _addMethod=addMethod;
    private readonly ExpressionNode[] _arguments=arguments.ToArray();

    public MethodInfo AddMethod=>_addMethod;
    public ExpressionNode[] Arguments=>_arguments;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.MethodCall(_addMethod, null, _arguments);
    }
}
