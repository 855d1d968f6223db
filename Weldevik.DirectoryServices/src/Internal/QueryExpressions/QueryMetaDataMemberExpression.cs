/*
 * Renders a mapped directory member as its attribute name in a query, and reports the member's
 * type as its expression type.
 */
using System;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.QueryExpressions
{
    internal class QueryMetaDataMemberExpression : QueryExpression
    {
        private readonly DirectoryMetaMember _metaDataMember;

        public QueryMetaDataMemberExpression(QueryExpressionNodeType nodeType, DirectoryMetaMember metaDataMember)
            : base(nodeType)
        {
            _metaDataMember = metaDataMember;
        }

        public override Type ExpressionType
        {
            get { return _metaDataMember.MemberType; }
        }

        public override string ToQueryString()
        {
            // The mapped name is returned unescaped, as the attribute part of a filter item.
            return _metaDataMember.MappedName;
        }
    }
}
