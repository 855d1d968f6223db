/*
 * Holds a debug-info node in serializable form. The converted document and the four span numbers
 * are stored as given. CreateInstance rebuilds the document through the container and then builds
 * either a cleared debug-info node or a normal one.
 */
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions;

/// <summary>
/// Serializable debug-info node: a document and the span of source it marks.
/// </summary>
[DataContract]
internal sealed class DataDebugInfoExpression : DataExpression
{
    [DataMember(Name = "Document")]
    private DataSymbolDocumentInfo _document;

    [DataMember(Name = "StartLine")]
    private int _startLine;

    [DataMember(Name = "StartColumn")]
    private int _startColumn;

    [DataMember(Name = "EndLine")]
    private int _endLine;

    [DataMember(Name = "EndColumn")]
    private int _endColumn;

    public DataDebugInfoExpression(DebugInfoExpression debugInfoExpression, DataSymbolDocumentInfo document,
        int startLine, int startColumn, int endLine, int endColumn) : base(debugInfoExpression)
    {
        _document = document;
        _startLine = startLine;
        _startColumn = startColumn;
        _endLine = endLine;
        _endColumn = endColumn;
    }

    internal DataDebugInfoExpression()
    {
    }

    public DataSymbolDocumentInfo Document => _document;

    protected override object CreateInstance(DataExpressionContainer container)
    {
        // The document must be present, as it is used without a null check. On the cleared path
        // below, only the start line is looked at, because Expression.ClearDebugInfo sets the
        // whole span itself.
        var document = _document.GetSystemInstance<SymbolDocumentInfo>(container);

        // A cleared sequence point is stored with the special line 0xfeefee, which DebugInfo rejects.
        return _startLine == 0xfeefee
            ? Expression.ClearDebugInfo(document)
            : Expression.DebugInfo(document, _startLine, _startColumn, _endLine, _endColumn);
    }
}
