/*
 * Represents a reference to a mapped member in a query. Its type comes from the member's
 * MemberType, and its query text is the member's MappedName, never parenthesized.
 */
using System;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Query;

namespace Weldevik.DirectoryServices.Internal.DirectoryExpressions
{
    internal class DirectoryMetaMemberExpression : DirectoryExpression
    {
        private readonly DirectoryMetaMember _member;

        public DirectoryMetaMemberExpression(QueryContext queryContext, DirectoryMetaMember member) : base(queryContext, DirectoryNodeType.MetaMember)
        {
            _member = member;
        }

        public override Type ExpressionType => _member.MemberType;

        public override bool RequiresParentheses => false;

        public DirectoryMetaMember Member => _member;

        /// <summary>
        /// Equality and hashing defer entirely to the wrapped DirectoryMetaMember, so two nodes
        /// built from equal members compare equal even under different query contexts.
        /// </summary>
        protected override bool EqualsCore(DirectoryExpression? obj)
        {
            if (obj is not DirectoryMetaMemberExpression dmm)
            {
                return false;
            }

            return Equals(_member, dmm._member);
        }

        protected override int GetHashCodeCore()
        {
            return _member.GetHashCode();
        }

        protected override string GetQueryString()
        {
            return _member.MappedName;
        }
    }
}
