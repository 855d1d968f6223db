/*
 * Works out which directory attributes a query has to load for a Select. With no projection, or
 * one whose body yields the mapped type itself, it lists every mapped member plus adsPath and
 * objectClass and keeps no projection. Otherwise the constructor walks the projection body at once
 * and records the mapped name of each member read from the lambda parameter. PropertiesToLoad
 * turns the recorded names into a sorted array with case-insensitive duplicates removed, computed
 * once and cached.
 */
using System;
using System.Collections.Generic;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.DirectoryServices.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Weldevik.Metadata;
using Weldevik.Directoryservices.Internal.Metadata;

namespace Weldevik.DirectoryServices.Internal.QueryOld
{
    internal class ProjectionVisitor : ExpressionVisitor
    {
        private readonly DirectoryMetaType _metaType;
        private readonly LambdaExpression _projectionExpression;
        private readonly List<string> _propertyNames;
        private string[] _propertiesToLoad;

        public ProjectionVisitor(DirectoryMetaType metaType, LambdaExpression projectionExpression = null)
        {
            _metaType = metaType;

            // A projection such as x => x returns the whole entity, so it is handled like no
            // projection.
            if (projectionExpression == null || projectionExpression.Body.Type == metaType.Type)
            {
                _projectionExpression = null;
                _propertyNames = metaType.Members
                    .Select(x => x.MappedName)
                    .ToList();

                _propertyNames.Add("adsPath");
                _propertyNames.Add("objectClass");
            }
            else
            {
                _projectionExpression = projectionExpression;
                _propertyNames = new List<string>();
                Execute();
            }
        }

        /// <summary>
        /// False when the projection reads no mapped member, as in x =&gt; 42; ProcessSelect then
        /// leaves that Select for in-memory replay.
        /// </summary>
        public bool HasMappedProperties => _propertyNames.Count > 0;

        public string[] PropertiesToLoad
        {
            get
            {
                // Names equal except for case keep the first spelling seen, so "mail", "CN", "cn"
                // gives "CN", "mail".
                return _propertiesToLoad
                       ?? (_propertiesToLoad = new HashSet<string>(_propertyNames, StringComparer.OrdinalIgnoreCase)
                           .OrderBy(x => x)
                           .ToArray());
            }
        }

        public LambdaExpression ProjectionExpression => _projectionExpression;

        private void Execute()
        {
            if (_projectionExpression != null)
            {
                Visit(_projectionExpression.Body);
            }
        }

        protected override Expression VisitMember(MemberExpression memberExpression)
        {
            var member = memberExpression.Member;
            // Only reads made directly on the lambda parameter are allowed; a nested read such as
            // x.Manager.Name, a captured local or a static member throws.
            if (memberExpression.Expression == null || memberExpression.Expression.NodeType != ExpressionType.Parameter)
            {
                throw Errors.InvalidMember(member);
            }

            var dataMember = _metaType.GetMember(member);
            if (dataMember != null)
            {
                _propertyNames.Add(dataMember.MappedName);
            }
            else if (IsProperty(member as PropertyInfo, (IDirectoryEntity x) => x.Path))
            {
                _propertyNames.Add("adsPath");
            }
            return memberExpression;
        }

        /// <summary>
        /// Tells whether a class property's public getter is the method that implements the given
        /// interface property's getter, using the declaring type's interface map.
        /// </summary>
        private static bool IsProperty<T>(PropertyInfo classProperty, Expression<Func<T, object>> interfacePropertyExpression)
        {
            if (classProperty == null) return false;

            var declaringType = classProperty.DeclaringType;
            if (declaringType == null) return false;

            var classGetMethod = classProperty.GetGetMethod();
            if (classGetMethod == null) return false;

            var interfaceType = typeof (T);
            var interfacePropertyInfo = interfacePropertyExpression.GetMemberInfo() as PropertyInfo;
            if (interfacePropertyInfo == null) return false;

            if (!declaringType.ImplementsInterface(interfaceType)) return false;
            var interfaceGetMethod = interfacePropertyInfo.GetGetMethod();

            var map = declaringType.GetInterfaceMap(interfaceType);
            // The two arrays are parallel, so one index pairs an interface getter with the class
            // method that implements it.
            for (var i = 0; i < map.InterfaceMethods.Length; i++)
            {
                if (map.InterfaceMethods[i] != interfaceGetMethod) continue;
                if (map.TargetMethods[i] == classGetMethod) return true;
            }
            return false;
        }
    }
}
