/*
 * Turns one directory SearchResult into a query result of type TResult. The projection shape is
 * fixed at construction: a constructor with an argument-to-expression index map, a single simple
 * value, or neither, in which case the entity itself is built. Materialize chooses the path for
 * each row. Attribute values are read from the result's property collection by each meta member's
 * mapped name and converted by that member's value manager. Entity rows also pass through the
 * context's change tracker when object tracking is enabled.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;

using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query
{
	internal class DirectoryEntityMaterializer<TEntity, TResult> : FrameworkObject
	{
		private readonly DirectoryContext _context;
		private readonly ConstructorInfo? _constructor;
		/// <summary>
		/// For each constructor parameter position, the index of the select expression that
		/// supplies it; repeated indexes let several parameters share one expression.
		/// </summary>
		private readonly int[]? _constructorArgumentIndexes;
		private readonly IList<DirectoryExpression>? _selectExpressions;
		private readonly Type? _simpleType;

		public DirectoryEntityMaterializer(
			DirectoryContext context,
			ConstructorInfo? constructor,
			int[]? constructorArgumentIndexes,
			IList<DirectoryExpression>? selectExpressions,
			Type? simpleType)
		{
			_context = context;
			_constructor = constructor;
			_constructorArgumentIndexes = constructorArgumentIndexes;
			_selectExpressions = selectExpressions;
			_simpleType = simpleType;
		}

		public TResult Materialize(SearchResult searchResult)
		{
			var entityType = typeof(TEntity);
			var resultType = typeof(TResult);

			// The unprojected case, where the result type equals the entity type, is checked
			// first, so it wins even if a constructor or simple type was also supplied.
			if (entityType == resultType)
			{
				return GetItemForEntityType(searchResult);
			}

			if (_constructor is not null)
			{
				return GetItemUsingConstructor(searchResult);
			}

			if (_simpleType is not null)
			{
				return GetSimpleTypeItem(searchResult)!;
			}

			throw new NotImplementedException();
		}

		private TResult GetItemForEntityType(SearchResult searchResult)
		{
			var resultType = typeof(TResult);
			var metaType = _context.MetaModel.GetMetaType(resultType);

			if (metaType is null)
			{
				throw new InvalidOperationException();
			}

			var searchProperties = searchResult.Properties;
			var item = Activation.CreateInstance(resultType);

			if (item is IDirectoryEntity directoryEntity)
			{
				directoryEntity.Path = searchResult.Path;
			}

			// Read-only members are skipped; each writable member is filled from the attribute
			// stored under its mapped name.
			var memberArray = metaType.Members.Where(x => x.CanWrite).ToArray();

			foreach (var member in memberArray)
			{
				var propName = member.MappedName;
				var propValue = searchProperties[propName];
				member.ValueManager.SetEntityMemberValueFromPropertyCollection(_context, item, propValue);
			}

			// Tracked as Load tracks: an entity already tracked is returned in place of the new copy.
			if (item is IDirectoryEntity entity && _context.Configuration.IsObjectTrackingEnabled)
			{
				var tracked = _context.ChangeTracker.GetTrackedEntity(entity);
				// Registration happens only when no tracked copy is found, so this path does not
				// add the same entity twice.
				if (tracked is null) _context.ChangeTracker.AddForUpdate(entity);
				item = tracked ?? entity;
			}

			return (TResult)item!;
		}

		private TResult GetItemUsingConstructor(SearchResult searchResult)
		{
			var searchProperties = searchResult.Properties;
			var list = new List<object?>();
			var parameters = _constructor!.GetParameters();

			for (int index0 = 0; index0 < parameters.Length; index0++)
			{
				int index = index0;

				// The index map is used only when it has one entry per parameter; otherwise
				// parameter i reads select expression i. Example: the map [0, 0, 1] for three
				// parameters sends parameters 0 and 1 to expression 0 and parameter 2 to
				// expression 1.
				if (_constructorArgumentIndexes is not null && _constructorArgumentIndexes.Length == parameters.Length)
				{
					index = _constructorArgumentIndexes[index0];
				}

				// An index outside the select list, or an expression that is not a mapped member,
				// yields a null argument rather than an exception.
				var expression = _selectExpressions is not null && index >= 0 && index < _selectExpressions.Count ? _selectExpressions[index] : null;

				if (expression is not DirectoryMetaMemberExpression metaMemberExpression)
				{
					list.Add(null);
					continue;
				}

				var metaMember = metaMemberExpression.Member;
				var propName = metaMember.MappedName;
				var propValue = searchProperties[propName];
				var memberValue = metaMember.ValueManager.GetEntityMemberValueFromPropertyCollection(_context, propValue);
				list.Add(memberValue);
			}

			// Arguments are passed in parameter order, so list position must match the constructor
			// signature.
			return (TResult)_constructor!.Invoke(list.ToArray());
		}

		private TResult? GetSimpleTypeItem(SearchResult searchResult)
		{
			var searchProperties = searchResult.Properties;
			var countValue = searchProperties.Count;

			// A result with no properties, or a select list whose first entry is not a mapped
			// member, gives default(TResult): null for reference types and zero for numeric ones.
			if (countValue > 0)
			{
				var expression = _selectExpressions?.FirstOrDefault();
				var metaMemberExpression = expression as DirectoryMetaMemberExpression;

				if (metaMemberExpression is not null)
				{
					var metaMember = metaMemberExpression.Member;
					var propName = metaMember.MappedName;
					var propValue = searchProperties[propName];

					return (TResult)metaMember.ValueManager.GetEntityMemberValueFromPropertyCollection(_context, propValue)!;
				}
			}

			return default;
		}
	}
}
