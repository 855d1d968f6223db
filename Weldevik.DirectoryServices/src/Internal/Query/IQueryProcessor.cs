/*
 * Disposable processor that runs a query for one element or as an enumerator of entities.
 */
using System;
using System.Collections.Generic;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal interface IQueryProcessor<out TEntity> : IDisposable
    {
        TElement ExecuteSingle<TElement>();
        IEnumerator<TEntity> ExecuteEnumerator();
    }
}
