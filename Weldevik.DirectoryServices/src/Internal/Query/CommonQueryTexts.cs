/*
 * Sort direction for ordering results, and which single-element operator (Single, SingleOrDefault,
 * First or FirstOrDefault) ends a query.
 */
using System;
using System.DirectoryServices;
using System.Linq.Expressions;
using Weldevik.Directoryservices.Internal.Metadata;
using Weldevik.DirectoryServices.Internal.DirectoryExpressions;
using Weldevik.DirectoryServices.Linq;

namespace Weldevik.DirectoryServices.Internal.Query
{
    internal enum OrderByDirection
    {
        Ascending = 0,
        Descending = 1
    }

    internal enum SingleFunctionType
    {
        Single = 0,
        SingleOrDefault = 1,
        First = 2,
        FirstOrDefault = 3
    }
}
