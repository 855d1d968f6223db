/*
 * Serializes the source-file information used by debug-info nodes (a file name plus three Guids
 * for language, vendor and document type). It rebuilds it with Expression.SymbolDocument.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Weldevik.Serialization.Expressions
{
	[DataContract]
	internal sealed class DataSymbolDocumentInfo : DataExpressionObject
	{
		[DataMember(Name = "FileName")]
		private string _fileName;
		[DataMember(Name = "Language")]
		private Guid _language;
		[DataMember(Name = "LanguageVendor")]
		private Guid _languageVendor;
		[DataMember(Name = "DocumentType")]
		private Guid _documentType;

		internal DataSymbolDocumentInfo()
		{
			
		}

		/// <summary>
		/// Takes the values directly rather than a SymbolDocumentInfo, and the Guids pass unchanged
		/// into the rebuilt document.
		/// </summary>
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
			return Expression.SymbolDocument(_fileName, _language, _languageVendor, _documentType);
		}
	}
}
