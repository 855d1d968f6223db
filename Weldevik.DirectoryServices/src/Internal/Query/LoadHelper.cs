/*
 * Runs directory searches for LINQ queries and reloads single entities. Execute translates the
 * expression, configures a searcher from the translation and the context settings, and
 * materializes the hits into a typed list. The translation's method processor then produces the
 * final result from that list. The three reload entry points share PerformReload, which searches
 * one entry at base scope and writes its properties back into an existing entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Weldevik.DirectoryServices.Internal.Diagnostics;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.Utils;
using Weldevik.DirectoryServices.Linq;
using Weldevik.Internal;

namespace Weldevik.DirectoryServices.Internal.Query {
	internal static class LoadHelper {
		public static object? Execute(DirectoryContext context, Expression query, bool executeSubquery = false) {
			DirectoryLogger logger = context.Logger;
			System.Diagnostics.Stopwatch stopwatch = logger.WriteStartOperation(executeSubquery ? "Execute Subquery" : "Execute Query");
			// Subqueries return untracked entities, while top-level queries let the materializer
			// attach or reuse tracked instances.
			bool trackEntities = !executeSubquery;
			// When the configuration asks for all properties, PropertiesToLoad stays empty below,
			// and the searcher then returns every property.
			bool isFieldSelectionSpecified = !context.Configuration.SearchAllProperties;

			try {
				using(DirectoryEntry entry = DirectoryHelper.CreateDirectoryEntry(context.Path, context.Credential))
				using(DirectorySearcher searcher = DirectoryHelper.CreateDirectorySearcher(context, entry, 0)) {
					var queryTranslator = new QueryTranslator(query);
					QueryTranslationResult translationResult = queryTranslator.Execute();

					searcher.Filter = translationResult.QueryString;
					searcher.SizeLimit = translationResult.SizeLimit;
					if(translationResult.SortOption != null)
						searcher.Sort = translationResult.SortOption;

					if(isFieldSelectionSpecified) {
						searcher.PropertiesToLoad.AddRange(translationResult.PropertiesToLoad);
					}

					// These nullable context settings override the searcher only when set;
					// otherwise the searcher keeps what CreateDirectorySearcher gave it.
					if(context.CacheResults != null)
						searcher.CacheResults = (bool)context.CacheResults;

					if(context.PageSize != null)
						searcher.PageSize = (int)context.PageSize;

					logger.WriteInfo(searcher, isFieldSelectionSpecified);

					List<SearchResult> results = new List<SearchResult>();
					// A size limit of exactly one uses FindOne, which yields null when nothing
					// matches; the materializer skips that null entry.
					if(translationResult.SizeLimit == 1) {
						SearchResult result = searcher.FindOne();
						results.Add(result);
					}
					else {
						results.AddRange(SafeFindAll(searcher));
					}

					logger.WriteLine("Number of loaded objects: " + results.Count);

					// The list's element type follows the projection's result type, so a query
					// selecting a string member yields a List of string.
					var resultEntityType = translationResult.ProjectionExpression == null ? translationResult.MetaType.Type : translationResult.ProjectionExpression.Body.Type;
					var materializer = new EntityMaterializer(context, translationResult.MetaType, results, translationResult.ProjectionExpression, trackEntities);
					var listType = typeof(List<>).MakeGenericType(resultEntityType);
					var resultCollection = (IList)Activation.CreateInstance(listType);
					foreach(var item in materializer.GetItems())
						resultCollection.Add(item);

					return translationResult.MethodProcessor.InvokeMethods(resultCollection);
				}
			}
			catch(COMException ex) {
				// COM errors from the directory are logged and rethrown unchanged, and the finally
				// block still logs the end of the operation.
				logger.WriteInfo(ex);
				throw;
			}
			finally {
				logger.WriteEndOperation(stopwatch);
			}
		}

		public static void Reload(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType) {
			PerformReload(context, entity, metaType, null);
		}

		public static void SyncOnInsert(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType) {
			PerformReload(context, entity, metaType, metaType.AutoSyncOnInsertMembers);
		}

		public static void SyncOnUpdate(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType) {
			PerformReload(context, entity, metaType, metaType.AutoSyncOnUpdateMembers);
		}

		private static void PerformReload(DirectoryContext context, IDirectoryEntity entity, DirectoryMetaType metaType, IEnumerable<DirectoryMetaMember>? membersToLoad) {
			string path = entity.Path!;
			DirectoryLogger logger = context.Logger;

			try {
				// A path that no longer exists leaves the entity untouched, though the finally
				// block still resets its path.
				if(!DirectoryHelper.Exists(path, context.Credential))
					return;
				else {
					using(DirectoryEntry entry = DirectoryHelper.CreateDirectoryEntry(path, context.Credential))
					using(DirectorySearcher searcher = DirectoryHelper.CreateDirectorySearcher(context, entry, 1)) {
						searcher.SearchScope = SearchScope.Base;

						string[]? propertiesToLoad = null;
						if(membersToLoad != null) {
							DirectoryMetaMember[] dataMembersToReload = membersToLoad.ToArray();
							// An empty member list adds nothing to PropertiesToLoad, so the reload
							// fetches all properties, just as with a null list.
							if(dataMembersToReload.Length > 0) {
								propertiesToLoad = (from x in dataMembersToReload
													select x.MappedName).OrderBy(x => x, StringComparer.OrdinalIgnoreCase).ToArray();

								if(context.Configuration.IsLoggingEnabled) {
									logger.WriteLine("AutoSync Members:");
									foreach(DirectoryMetaMember dataMemberToLoad in dataMembersToReload)
										logger.WriteLine("\t" + logger.ToText(dataMemberToLoad));
								}

								searcher.PropertiesToLoad.AddRange(propertiesToLoad);
							}
						}

						var results = SafeFindAll(searcher).ToArray();

						var materializer = new EntityMaterializer(context, metaType, results, null, true);
						materializer.Materialize(entity);
					}
				}
			}
			finally {
				// Restores the path read on entry, so the entity keeps that path whatever the
				// materialization assigned.
				entity.Path = path;
			}
		}

		private static IEnumerable<SearchResult> SafeFindAll(DirectorySearcher searcher) {
			// NOTE:
			// The use of DirectorySearch.FindAll() causes included DirectoryEntry to be left open.
			// For more information see http://support.microsoft.com/kb/822803/nl/

			using var resultCollection = searcher.FindAll();
			// The iterator is lazy: FindAll runs on the first MoveNext, and the collection is
			// disposed only when enumeration ends or the enumerator is disposed. Both callers
			// drain it with AddRange or ToArray.
			foreach(SearchResult searchResult in resultCollection) {
				yield return searchResult;
			}
		}
	}
}
