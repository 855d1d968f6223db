/*
 * Reads the sort key from an OrderBy-style lambda. Execute visits the expression once, and
 * VisitMember maps the accessed member to its directory attribute name. GetSortOption pairs that
 * name with the direction given at construction. GetSortOption must follow Execute, or the
 * property name is still null.
 */
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Linq.Expressions;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal class OrderByVisitor : ExpressionVisitor
    {
        private readonly DirectoryMetaType _metaType;
        private readonly Expression _expression;
        private readonly SortDirection _sortDirection;
        private bool _visited;

        private string _mappedName = null!;

        internal OrderByVisitor(DirectoryMetaType metaType, Expression expression, SortDirection sortDirection)
        {
            _metaType = metaType;
            _expression = expression;
            _sortDirection = sortDirection;
        }

        public void Execute()
        {
            if (_visited)
            {
                return;
            }

            Visit(_expression);

            _visited = true;
        }

        public SortOption GetSortOption()
        {
            return new SortOption
            {
                PropertyName = _mappedName,
                Direction = _sortDirection
            };
        }

        [SuppressMessage("ReSharper", "AnnotateCanBeNullParameter")]
        protected override Expression VisitMember(MemberExpression? node)
        {
            // Only direct member access on the lambda parameter is accepted. x => x.Name passes,
            // while x => x.Manager.Name or a static member throws, because the outer node's
            // Expression is not a parameter. The base visitor is not called, so inner nodes are
            // never visited.
            if (node?.Expression == null || node.Expression.NodeType != ExpressionType.Parameter)
            {
                throw Errors.InvalidMember(node!.Member);
            }

            DirectoryMetaMember metaMember = _metaType.GetMember(node.Member);
            if (metaMember == null!)
            {
                throw Errors.UnmappedClassMember(node.Member);
            }

            _mappedName = metaMember.MappedName;

            return node;
        }
    }
}
