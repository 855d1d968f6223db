/*
 * Pairs exception types from the base class library with ExceptionTypeId values in both
 * directions, so a known exception type can be stored as a compact id and turned back into its
 * Type. The table is built once, lazily, from the pairs GetMappings yields, and both lookups read
 * that one shared BiMap. A type or id that is not in the table is reported through the lookups'
 * bool result, leaving the caller to handle it some other way.
 */
namespace Weldevik.Serialization.Binary.Types;

using System;
using System.Collections.Generic;
using Weldevik.Collections;

internal static class ExceptionTypeMap
{
    /// <summary>
    /// Lazy&lt;T&gt; in its default mode runs the factory once even when several threads ask at the
    /// same time, so the table is filled on the first use of TryGetId or TryGetType and is not
    /// rebuilt afterwards.
    /// </summary>
    private static readonly Lazy<BiMap<Type, ExceptionTypeId>> _map = new(() =>
    {
        var map = new BiMap<Type, ExceptionTypeId>();
        foreach (var pair in GetMappings())
        {
            map.Add(pair.Item1, pair.Item2);
        }
        return map;
    });

    /// <summary>
    /// Maps a Type to its id. The table holds only the specific types listed in GetMappings, so a
    /// derived exception that is not listed has no entry of its own here.
    /// </summary>
    public static bool TryGetId(Type type, out ExceptionTypeId typeId)
    {
        return _map.Value.TryGetValue(type, out typeId);
    }

    /// <summary>
    /// Reverse lookup from an id read back from the stream to the Type it stands for; it returns
    /// false for an id that no pair in GetMappings uses.
    /// </summary>
    public static bool TryGetType(ExceptionTypeId typeId, out Type type)
    {
        return _map.Value.TryGetKey(typeId, out type);
    }

    /// <summary>
    /// Each pair ties a type to the enum member named after its namespace-qualified name with dots
    /// replaced by underscores, so System.IO.IOException goes with System_IO_IOException. Because
    /// every pairing is explicit, the order of these lines does not change which id a type gets.
    /// Adding a type needs a new ExceptionTypeId member and one line here, and each Type and each
    /// id should appear only once so that both directions give a single answer.
    /// </summary>
    private static IEnumerable<Tuple<Type, ExceptionTypeId>> GetMappings()
    {
        // Exception is the root of every entry below, and SystemException is the base of most of
        // the runtime's own exceptions.
        yield return Tuple.Create(typeof(System.Exception), ExceptionTypeId.System_Exception);
        yield return Tuple.Create(typeof(System.SystemException), ExceptionTypeId.System_SystemException);
        yield return Tuple.Create(typeof(System.AccessViolationException), ExceptionTypeId.System_AccessViolationException);
        yield return Tuple.Create(typeof(System.AggregateException), ExceptionTypeId.System_AggregateException);
        yield return Tuple.Create(typeof(System.AppDomainUnloadedException), ExceptionTypeId.System_AppDomainUnloadedException);
        yield return Tuple.Create(typeof(System.ApplicationException), ExceptionTypeId.System_ApplicationException);
        // ArgumentNullException and ArgumentOutOfRangeException both derive from
        // ArgumentException, yet each has its own id rather than sharing its base's.
        yield return Tuple.Create(typeof(System.ArgumentException), ExceptionTypeId.System_ArgumentException);
        yield return Tuple.Create(typeof(System.ArgumentNullException), ExceptionTypeId.System_ArgumentNullException);
        yield return Tuple.Create(typeof(System.ArgumentOutOfRangeException), ExceptionTypeId.System_ArgumentOutOfRangeException);
        // ArithmeticException is the base of DivideByZeroException, NotFiniteNumberException and
        // OverflowException, which appear further down in roughly alphabetical order.
        yield return Tuple.Create(typeof(System.ArithmeticException), ExceptionTypeId.System_ArithmeticException);
        yield return Tuple.Create(typeof(System.ArrayTypeMismatchException), ExceptionTypeId.System_ArrayTypeMismatchException);
        yield return Tuple.Create(typeof(System.BadImageFormatException), ExceptionTypeId.System_BadImageFormatException);
        yield return Tuple.Create(typeof(System.CannotUnloadAppDomainException), ExceptionTypeId.System_CannotUnloadAppDomainException);
        yield return Tuple.Create(typeof(System.ContextMarshalException), ExceptionTypeId.System_ContextMarshalException);
        yield return Tuple.Create(typeof(System.DataMisalignedException), ExceptionTypeId.System_DataMisalignedException);
        yield return Tuple.Create(typeof(System.DivideByZeroException), ExceptionTypeId.System_DivideByZeroException);
        yield return Tuple.Create(typeof(System.DllNotFoundException), ExceptionTypeId.System_DllNotFoundException);
        yield return Tuple.Create(typeof(System.DuplicateWaitObjectException), ExceptionTypeId.System_DuplicateWaitObjectException);
        yield return Tuple.Create(typeof(System.EntryPointNotFoundException), ExceptionTypeId.System_EntryPointNotFoundException);
        yield return Tuple.Create(typeof(System.FieldAccessException), ExceptionTypeId.System_FieldAccessException);
        yield return Tuple.Create(typeof(System.FormatException), ExceptionTypeId.System_FormatException);
        yield return Tuple.Create(typeof(System.IndexOutOfRangeException), ExceptionTypeId.System_IndexOutOfRangeException);
        yield return Tuple.Create(typeof(System.InsufficientExecutionStackException), ExceptionTypeId.System_InsufficientExecutionStackException);
        yield return Tuple.Create(typeof(System.InsufficientMemoryException), ExceptionTypeId.System_InsufficientMemoryException);
        yield return Tuple.Create(typeof(System.InvalidCastException), ExceptionTypeId.System_InvalidCastException);
        yield return Tuple.Create(typeof(System.InvalidOperationException), ExceptionTypeId.System_InvalidOperationException);
        yield return Tuple.Create(typeof(System.InvalidProgramException), ExceptionTypeId.System_InvalidProgramException);
        yield return Tuple.Create(typeof(System.InvalidTimeZoneException), ExceptionTypeId.System_InvalidTimeZoneException);
        // MemberAccessException is the base of FieldAccessException, MethodAccessException and
        // MissingMemberException, and MissingMemberException is in turn the base of
        // MissingFieldException and MissingMethodException.
        yield return Tuple.Create(typeof(System.MemberAccessException), ExceptionTypeId.System_MemberAccessException);
        yield return Tuple.Create(typeof(System.MethodAccessException), ExceptionTypeId.System_MethodAccessException);
        yield return Tuple.Create(typeof(System.MissingMemberException), ExceptionTypeId.System_MissingMemberException);
        yield return Tuple.Create(typeof(System.MissingFieldException), ExceptionTypeId.System_MissingFieldException);
        yield return Tuple.Create(typeof(System.MissingMethodException), ExceptionTypeId.System_MissingMethodException);
        yield return Tuple.Create(typeof(System.MulticastNotSupportedException), ExceptionTypeId.System_MulticastNotSupportedException);
        yield return Tuple.Create(typeof(System.NotFiniteNumberException), ExceptionTypeId.System_NotFiniteNumberException);
        yield return Tuple.Create(typeof(System.NotImplementedException), ExceptionTypeId.System_NotImplementedException);
        yield return Tuple.Create(typeof(System.NotSupportedException), ExceptionTypeId.System_NotSupportedException);
        yield return Tuple.Create(typeof(System.NullReferenceException), ExceptionTypeId.System_NullReferenceException);
        // ObjectDisposedException derives from InvalidOperationException, and
        // OperationCanceledException is the base of TaskCanceledException near the end of the
        // list.
        yield return Tuple.Create(typeof(System.ObjectDisposedException), ExceptionTypeId.System_ObjectDisposedException);
        yield return Tuple.Create(typeof(System.OperationCanceledException), ExceptionTypeId.System_OperationCanceledException);
        yield return Tuple.Create(typeof(System.OutOfMemoryException), ExceptionTypeId.System_OutOfMemoryException);
        yield return Tuple.Create(typeof(System.OverflowException), ExceptionTypeId.System_OverflowException);
        yield return Tuple.Create(typeof(System.PlatformNotSupportedException), ExceptionTypeId.System_PlatformNotSupportedException);
        yield return Tuple.Create(typeof(System.RankException), ExceptionTypeId.System_RankException);
        yield return Tuple.Create(typeof(System.StackOverflowException), ExceptionTypeId.System_StackOverflowException);
        yield return Tuple.Create(typeof(System.TimeoutException), ExceptionTypeId.System_TimeoutException);
        yield return Tuple.Create(typeof(System.TimeZoneNotFoundException), ExceptionTypeId.System_TimeZoneNotFoundException);
        yield return Tuple.Create(typeof(System.TypeLoadException), ExceptionTypeId.System_TypeLoadException);
        // TypeAccessException derives from TypeLoadException, which is listed just before it.
        yield return Tuple.Create(typeof(System.TypeAccessException), ExceptionTypeId.System_TypeAccessException);
        yield return Tuple.Create(typeof(System.TypeInitializationException), ExceptionTypeId.System_TypeInitializationException);
        yield return Tuple.Create(typeof(System.TypeUnloadedException), ExceptionTypeId.System_TypeUnloadedException);
        yield return Tuple.Create(typeof(System.UnauthorizedAccessException), ExceptionTypeId.System_UnauthorizedAccessException);
        // From here on the types come from namespaces below System, grouped by namespace.
        yield return Tuple.Create(typeof(System.Collections.Generic.KeyNotFoundException), ExceptionTypeId.System_Collections_Generic_KeyNotFoundException);
        yield return Tuple.Create(typeof(System.Diagnostics.Tracing.EventSourceException), ExceptionTypeId.System_Diagnostics_Tracing_EventSourceException);
        yield return Tuple.Create(typeof(System.Globalization.CultureNotFoundException), ExceptionTypeId.System_Globalization_CultureNotFoundException);
        yield return Tuple.Create(typeof(System.IO.InvalidDataException), ExceptionTypeId.System_IO_InvalidDataException);
        // IOException is the base of the directory, end-of-stream, file-load, file-not-found and
        // path-too-long exceptions that follow; InvalidDataException, listed before it, derives
        // from SystemException instead.
        yield return Tuple.Create(typeof(System.IO.IOException), ExceptionTypeId.System_IO_IOException);
        yield return Tuple.Create(typeof(System.IO.DirectoryNotFoundException), ExceptionTypeId.System_IO_DirectoryNotFoundException);
        yield return Tuple.Create(typeof(System.IO.EndOfStreamException), ExceptionTypeId.System_IO_EndOfStreamException);
        yield return Tuple.Create(typeof(System.IO.FileLoadException), ExceptionTypeId.System_IO_FileLoadException);
        yield return Tuple.Create(typeof(System.IO.FileNotFoundException), ExceptionTypeId.System_IO_FileNotFoundException);
        yield return Tuple.Create(typeof(System.IO.PathTooLongException), ExceptionTypeId.System_IO_PathTooLongException);
        // The reflection group; TargetInvocationException wraps the exception thrown by an invoked
        // member as its inner exception.
        yield return Tuple.Create(typeof(System.Reflection.AmbiguousMatchException), ExceptionTypeId.System_Reflection_AmbiguousMatchException);
        yield return Tuple.Create(typeof(System.Reflection.CustomAttributeFormatException), ExceptionTypeId.System_Reflection_CustomAttributeFormatException);
        yield return Tuple.Create(typeof(System.Reflection.InvalidFilterCriteriaException), ExceptionTypeId.System_Reflection_InvalidFilterCriteriaException);
        yield return Tuple.Create(typeof(System.Reflection.ReflectionTypeLoadException), ExceptionTypeId.System_Reflection_ReflectionTypeLoadException);
        yield return Tuple.Create(typeof(System.Reflection.TargetException), ExceptionTypeId.System_Reflection_TargetException);
        yield return Tuple.Create(typeof(System.Reflection.TargetInvocationException), ExceptionTypeId.System_Reflection_TargetInvocationException);
        yield return Tuple.Create(typeof(System.Reflection.TargetParameterCountException), ExceptionTypeId.System_Reflection_TargetParameterCountException);
        yield return Tuple.Create(typeof(System.Resources.MissingManifestResourceException), ExceptionTypeId.System_Resources_MissingManifestResourceException);
        yield return Tuple.Create(typeof(System.Resources.MissingSatelliteAssemblyException), ExceptionTypeId.System_Resources_MissingSatelliteAssemblyException);
        yield return Tuple.Create(typeof(System.Runtime.CompilerServices.RuntimeWrappedException), ExceptionTypeId.System_Runtime_CompilerServices_RuntimeWrappedException);
        // ExternalException is the base of COMException and SEHException in this interop group.
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.ExternalException), ExceptionTypeId.System_Runtime_InteropServices_ExternalException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.COMException), ExceptionTypeId.System_Runtime_InteropServices_COMException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.InvalidComObjectException), ExceptionTypeId.System_Runtime_InteropServices_InvalidComObjectException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.InvalidOleVariantTypeException), ExceptionTypeId.System_Runtime_InteropServices_InvalidOleVariantTypeException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.MarshalDirectiveException), ExceptionTypeId.System_Runtime_InteropServices_MarshalDirectiveException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SafeArrayRankMismatchException), ExceptionTypeId.System_Runtime_InteropServices_SafeArrayRankMismatchException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SafeArrayTypeMismatchException), ExceptionTypeId.System_Runtime_InteropServices_SafeArrayTypeMismatchException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SEHException), ExceptionTypeId.System_Runtime_InteropServices_SEHException);
        // SerializationException is also the type ArraySerializer throws for a wrong element type,
        // rank or length.
        yield return Tuple.Create(typeof(System.Runtime.Serialization.SerializationException), ExceptionTypeId.System_Runtime_Serialization_SerializationException);
        yield return Tuple.Create(typeof(System.Security.SecurityException), ExceptionTypeId.System_Security_SecurityException);
        yield return Tuple.Create(typeof(System.Security.VerificationException), ExceptionTypeId.System_Security_VerificationException);
        yield return Tuple.Create(typeof(System.Security.Cryptography.CryptographicException), ExceptionTypeId.System_Security_Cryptography_CryptographicException);
        // DecoderFallbackException and EncoderFallbackException both derive from
        // ArgumentException.
        yield return Tuple.Create(typeof(System.Text.DecoderFallbackException), ExceptionTypeId.System_Text_DecoderFallbackException);
        yield return Tuple.Create(typeof(System.Text.EncoderFallbackException), ExceptionTypeId.System_Text_EncoderFallbackException);
        yield return Tuple.Create(typeof(System.Threading.AbandonedMutexException), ExceptionTypeId.System_Threading_AbandonedMutexException);
        yield return Tuple.Create(typeof(System.Threading.LockRecursionException), ExceptionTypeId.System_Threading_LockRecursionException);
        yield return Tuple.Create(typeof(System.Threading.SemaphoreFullException), ExceptionTypeId.System_Threading_SemaphoreFullException);
        yield return Tuple.Create(typeof(System.Threading.SynchronizationLockException), ExceptionTypeId.System_Threading_SynchronizationLockException);
        yield return Tuple.Create(typeof(System.Threading.ThreadAbortException), ExceptionTypeId.System_Threading_ThreadAbortException);
        yield return Tuple.Create(typeof(System.Threading.ThreadInterruptedException), ExceptionTypeId.System_Threading_ThreadInterruptedException);
        yield return Tuple.Create(typeof(System.Threading.ThreadStartException), ExceptionTypeId.System_Threading_ThreadStartException);
        yield return Tuple.Create(typeof(System.Threading.ThreadStateException), ExceptionTypeId.System_Threading_ThreadStateException);
        yield return Tuple.Create(typeof(System.Threading.WaitHandleCannotBeOpenedException), ExceptionTypeId.System_Threading_WaitHandleCannotBeOpenedException);
        // TaskCanceledException derives from OperationCanceledException; TaskSchedulerException is
        // the last entry in the table.
        yield return Tuple.Create(typeof(System.Threading.Tasks.TaskCanceledException), ExceptionTypeId.System_Threading_Tasks_TaskCanceledException);
        yield return Tuple.Create(typeof(System.Threading.Tasks.TaskSchedulerException), ExceptionTypeId.System_Threading_Tasks_TaskSchedulerException);
    }
}
