/*
 * Serializes the source-document description used by debug-info nodes, a file name plus language,
 * vendor and document-type GUIDs. It rebuilds a SymbolDocumentInfo through
 * Expression.SymbolDocument. Unlike the node types here, it is built from plain values and reads
 * nothing from the container when rebuilt.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
    [DataContract]
    internal sealed class DataSymbolDocumentInfo : DataExpressionObject
    {
        [DataMember(Name = nameof(FileName))] private string _fileName;
        [DataMember(Name = nameof(Language))] private Guid _language;
        [DataMember(Name = nameof(LanguageVendor))] private Guid _languageVendor;
        [DataMember(Name = nameof(DocumentType))] private Guid _documentType;

        internal DataSymbolDocumentInfo()
        {
        }

        public DataSymbolDocumentInfo(string fileName, Guid language, Guid languageVendor, Guid documentType)
        {
            _fileName = fileName;
            _language = language;
            _languageVendor = languageVendor;
            _documentType = documentType;
        }

        public string FileName => _fileName;

        public Guid Language => _language;

        public Guid LanguageVendor => _languageVendor;

        public Guid DocumentType => _documentType;

        protected override object CreateInstance(DataExpressionContainer container)
        {
            // Expression.SymbolDocument throws on a null file name, so the stored name goes
            // through GetValueOrEmpty first.
            return Expression.SymbolDocument(_fileName.GetValueOrEmpty(), _language, _languageVendor, _documentType);
        }
    }
}
