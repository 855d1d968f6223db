/*
 * Copies the file name and the language, vendor and document-type GUIDs from a SymbolDocumentInfo
 * at construction, so later reads do not touch the source object. Formatting writes only the file
 * name.
 */
using System;
using System.Linq.Expressions;

namespace Weldevik.Linq.Analysis;

internal class DebugDocumentInfo(
    SymbolDocumentInfo symbolDocumentInfo)
    :ExpressionObject
{
    private readonly string? _fileName=symbolDocumentInfo.FileName;
    private readonly Guid _language=symbolDocumentInfo.Language;
    private readonly Guid _languageVendor=symbolDocumentInfo.LanguageVendor;
    private readonly Guid _documentType=symbolDocumentInfo.DocumentType;
    
    public string? FileName=>_fileName;
    public Guid Language=>_language;
    public Guid LanguageVendor=>_languageVendor;
    public Guid DocumentType=>_documentType;

    protected override void Format(ExpressionFormatInfo info)
    {
        // A null or empty file name prints as "@debug" plus Id.
        info.Text(!string.IsNullOrEmpty(_fileName)?_fileName:"@debug"+Id);
    }
}
