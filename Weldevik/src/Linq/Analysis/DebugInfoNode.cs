/*
 * Records the source span of a DebugInfoExpression: its document and its start and end line and
 * column. Each value is copied at construction, the document is wrapped in a new
 * DebugDocumentInfo, and no children are registered.
 */
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DebugInfoNode: ExpressionNode
{
    private readonly DebugDocumentInfo _document;
    private readonly int _startLine;
    private readonly int _startColumn;
    private readonly int _endLine;
    private readonly int _endColumn;

    public DebugInfoNode(DebugInfoExpression debugInfoExpression)
        :base(debugInfoExpression)
    {
        _document=new DebugDocumentInfo(debugInfoExpression.Document);
        _startLine=debugInfoExpression.StartLine;
        _startColumn=debugInfoExpression.StartColumn;
        _endLine=debugInfoExpression.EndLine;
        _endColumn=debugInfoExpression.EndColumn;
    }

    public DebugDocumentInfo Document=>_document;
    public int StartLine=>_startLine;
    public int StartColumn=>_startColumn;
    public int EndLine=>_endLine;
    public int EndColumn=>_endColumn;

    protected override void Format(ExpressionFormatInfo info)
    {
        info.Text(
            $"<DebugInfo:{_document?.FileName}; {_startLine}:{_startColumn}; {_endLine}:{_endColumn}>");
    }
}
