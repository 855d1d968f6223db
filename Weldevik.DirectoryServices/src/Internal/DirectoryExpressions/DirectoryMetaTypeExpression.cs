/*
 * Represents a mapped type in a query. It exposes the metadata's CLR Type as its ExpressionType
 * and the metadata's MappedName as its query text, which is never parenthesized.
 */
using System;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Query;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryMetaTypeExpression : DirectoryExpression
    {
        private readonly DirectoryMetaType _type;

        public DirectoryMetaTypeExpression(QueryContext queryContext, DirectoryMetaType type) : base(queryContext, DirectoryNodeType.MetaMember)
        {
            _type = type;
        }

        public override Type ExpressionType => _type.Type;

        public override bool RequiresParentheses => false;

        public DirectoryMetaType Type => _type;

        /// <summary>
        /// Compares and hashes by the wrapped DirectoryMetaType alone; the node type and query
        /// context play no part.
        /// </summary>
        protected override bool EqualsCore(DirectoryExpression? obj)
        {
            if (obj is not DirectoryMetaTypeExpression dmt)
            {
                return false;
            }

            return Equals(_type, dmt._type);
        }

        protected override int GetHashCodeCore()
        {
            return _type.GetHashCode();
        }

        protected override string GetQueryString()
        {
            return _type.MappedName;
        }
    }
}
