/*
 * Blocks the calling thread until an async delegate finishes, returning its result where there is
 * one. Each overload hands the delegate to Task.Factory.StartNew, unwraps the Task<Task> that
 * comes back, and waits with GetAwaiter().GetResult(), which rethrows the first exception directly
 * instead of an AggregateException.
 */
using System;
using System.Threading.Tasks;

namespace Weldevik.Threading
{
    public static class TaskHelper
    {
        public static void RunSync(Func<Task> function)
        {
            // Without Unwrap, the wait would end as soon as the delegate returned its task, not
            // when that task completed.
            Task.Factory.StartNew(function).Unwrap().GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult>(Func<Task<TResult>> function)
        {
            return Task.Factory.StartNew(function).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The argument is captured in a lambda, so StartNew still receives a parameterless
        /// delegate.
        /// </summary>
        public static void RunSync<T>(Func<T, Task> function, T arg)
        {
            Task.Factory.StartNew(() => function(arg)).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// TResult comes first in the type parameters, ahead of the argument types.
        /// </summary>
        public static TResult RunSync<TResult, T>(Func<T, Task<TResult>> function, T arg)
        {
            return Task.Factory.StartNew(() => function(arg)).Unwrap().GetAwaiter().GetResult();
        }

        public static void RunSync<T1, T2>(Func<T1, T2, Task> function, T1 arg1, T2 arg2)
        {
            Task.Factory.StartNew(() => function(arg1, arg2)).Unwrap().GetAwaiter().GetResult();
        }

        public static void RunSync<T1, T2, T3>(Func<T1, T2, T3, Task> function, T1 arg1, T2 arg2, T3 arg3)
        {
            Task.Factory.StartNew(() => function(arg1, arg2, arg3)).Unwrap().GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult, T1, T2>(Func<T1, T2, Task<TResult>> function, T1 arg1, T2 arg2)
        {
            return Task.Factory.StartNew(() => function(arg1, arg2)).Unwrap().GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult, T1, T2, T3>(Func<T1, T2, T3, Task<TResult>> function, T1 arg1, T2 arg2, T3 arg3)
        {
            return Task.Factory.StartNew(() => function(arg1, arg2, arg3)).Unwrap().GetAwaiter().GetResult();
        }
    }
}
