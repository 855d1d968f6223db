namespace Weldevik.Serialization.Binary.Types;

using System;
using System.Collections.Generic;
using Weldevik.Collections;

internal static class ExceptionTypeMap
{
    private static readonly Lazy<BiMap<Type, ExceptionTypeId>> _map = new(() =>
    {
        var map = new BiMap<Type, ExceptionTypeId>();
        foreach (var pair in GetMappings())
        {
            map.Add(pair.Item1, pair.Item2);
        }
        return map;
    });

    public static bool TryGetId(Type type, out ExceptionTypeId typeId)
    {
        return _map.Value.TryGetValue(type, out typeId);
    }

    public static bool TryGetType(ExceptionTypeId typeId, out Type type)
    {
        return _map.Value.TryGetKey(typeId, out type);
    }

    private static IEnumerable<Tuple<Type, ExceptionTypeId>> GetMappings()
    {
        yield return Tuple.Create(typeof(System.Exception), ExceptionTypeId.Exception);
        yield return Tuple.Create(typeof(System.SystemException), ExceptionTypeId.SystemException);
        yield return Tuple.Create(typeof(System.AccessViolationException), ExceptionTypeId.AccessViolationException);
        yield return Tuple.Create(typeof(System.AggregateException), ExceptionTypeId.AggregateException);
        yield return Tuple.Create(typeof(System.AppDomainUnloadedException), ExceptionTypeId.AppDomainUnloadedException);
        yield return Tuple.Create(typeof(System.ApplicationException), ExceptionTypeId.ApplicationException);
        yield return Tuple.Create(typeof(System.ArgumentException), ExceptionTypeId.ArgumentException);
        yield return Tuple.Create(typeof(System.ArgumentNullException), ExceptionTypeId.ArgumentNullException);
        yield return Tuple.Create(typeof(System.ArgumentOutOfRangeException), ExceptionTypeId.ArgumentOutOfRangeException);
        yield return Tuple.Create(typeof(System.ArithmeticException), ExceptionTypeId.ArithmeticException);
        yield return Tuple.Create(typeof(System.ArrayTypeMismatchException), ExceptionTypeId.ArrayTypeMismatchException);
        yield return Tuple.Create(typeof(System.BadImageFormatException), ExceptionTypeId.BadImageFormatException);
        yield return Tuple.Create(typeof(System.CannotUnloadAppDomainException), ExceptionTypeId.CannotUnloadAppDomainException);
        yield return Tuple.Create(typeof(System.ContextMarshalException), ExceptionTypeId.ContextMarshalException);
        yield return Tuple.Create(typeof(System.DataMisalignedException), ExceptionTypeId.DataMisalignedException);
        yield return Tuple.Create(typeof(System.DivideByZeroException), ExceptionTypeId.DivideByZeroException);
        yield return Tuple.Create(typeof(System.DllNotFoundException), ExceptionTypeId.DllNotFoundException);
        yield return Tuple.Create(typeof(System.DuplicateWaitObjectException), ExceptionTypeId.DuplicateWaitObjectException);
        yield return Tuple.Create(typeof(System.EntryPointNotFoundException), ExceptionTypeId.EntryPointNotFoundException);
        yield return Tuple.Create(typeof(System.FieldAccessException), ExceptionTypeId.FieldAccessException);
        yield return Tuple.Create(typeof(System.FormatException), ExceptionTypeId.FormatException);
        yield return Tuple.Create(typeof(System.IndexOutOfRangeException), ExceptionTypeId.IndexOutOfRangeException);
        yield return Tuple.Create(typeof(System.InsufficientExecutionStackException), ExceptionTypeId.InsufficientExecutionStackException);
        yield return Tuple.Create(typeof(System.InsufficientMemoryException), ExceptionTypeId.InsufficientMemoryException);
        yield return Tuple.Create(typeof(System.InvalidCastException), ExceptionTypeId.InvalidCastException);
        yield return Tuple.Create(typeof(System.InvalidOperationException), ExceptionTypeId.InvalidOperationException);
        yield return Tuple.Create(typeof(System.InvalidProgramException), ExceptionTypeId.InvalidProgramException);
        yield return Tuple.Create(typeof(System.InvalidTimeZoneException), ExceptionTypeId.InvalidTimeZoneException);
        yield return Tuple.Create(typeof(System.MemberAccessException), ExceptionTypeId.MemberAccessException);
        yield return Tuple.Create(typeof(System.MethodAccessException), ExceptionTypeId.MethodAccessException);
        yield return Tuple.Create(typeof(System.MissingMemberException), ExceptionTypeId.MissingMemberException);
        yield return Tuple.Create(typeof(System.MissingFieldException), ExceptionTypeId.MissingFieldException);
        yield return Tuple.Create(typeof(System.MissingMethodException), ExceptionTypeId.MissingMethodException);
        yield return Tuple.Create(typeof(System.MulticastNotSupportedException), ExceptionTypeId.MulticastNotSupportedException);
        yield return Tuple.Create(typeof(System.NotFiniteNumberException), ExceptionTypeId.NotFiniteNumberException);
        yield return Tuple.Create(typeof(System.NotImplementedException), ExceptionTypeId.NotImplementedException);
        yield return Tuple.Create(typeof(System.NotSupportedException), ExceptionTypeId.NotSupportedException);
        yield return Tuple.Create(typeof(System.NullReferenceException), ExceptionTypeId.NullReferenceException);
        yield return Tuple.Create(typeof(System.ObjectDisposedException), ExceptionTypeId.ObjectDisposedException);
        yield return Tuple.Create(typeof(System.OperationCanceledException), ExceptionTypeId.OperationCanceledException);
        yield return Tuple.Create(typeof(System.OutOfMemoryException), ExceptionTypeId.OutOfMemoryException);
        yield return Tuple.Create(typeof(System.OverflowException), ExceptionTypeId.OverflowException);
        yield return Tuple.Create(typeof(System.PlatformNotSupportedException), ExceptionTypeId.PlatformNotSupportedException);
        yield return Tuple.Create(typeof(System.RankException), ExceptionTypeId.RankException);
        yield return Tuple.Create(typeof(System.StackOverflowException), ExceptionTypeId.StackOverflowException);
        yield return Tuple.Create(typeof(System.TimeoutException), ExceptionTypeId.TimeoutException);
        yield return Tuple.Create(typeof(System.TimeZoneNotFoundException), ExceptionTypeId.TimeZoneNotFoundException);
        yield return Tuple.Create(typeof(System.TypeLoadException), ExceptionTypeId.TypeLoadException);
        yield return Tuple.Create(typeof(System.TypeAccessException), ExceptionTypeId.TypeAccessException);
        yield return Tuple.Create(typeof(System.TypeInitializationException), ExceptionTypeId.TypeInitializationException);
        yield return Tuple.Create(typeof(System.TypeUnloadedException), ExceptionTypeId.TypeUnloadedException);
        yield return Tuple.Create(typeof(System.UnauthorizedAccessException), ExceptionTypeId.UnauthorizedAccessException);
        yield return Tuple.Create(typeof(System.Collections.Generic.KeyNotFoundException), ExceptionTypeId.KeyNotFoundException);
        yield return Tuple.Create(typeof(System.Diagnostics.Tracing.EventSourceException), ExceptionTypeId.EventSourceException);
        yield return Tuple.Create(typeof(System.Globalization.CultureNotFoundException), ExceptionTypeId.CultureNotFoundException);
        yield return Tuple.Create(typeof(System.IO.InvalidDataException), ExceptionTypeId.InvalidDataException);
        yield return Tuple.Create(typeof(System.IO.IOException), ExceptionTypeId.IOException);
        yield return Tuple.Create(typeof(System.IO.DirectoryNotFoundException), ExceptionTypeId.DirectoryNotFoundException);
        yield return Tuple.Create(typeof(System.IO.EndOfStreamException), ExceptionTypeId.EndOfStreamException);
        yield return Tuple.Create(typeof(System.IO.FileLoadException), ExceptionTypeId.FileLoadException);
        yield return Tuple.Create(typeof(System.IO.FileNotFoundException), ExceptionTypeId.FileNotFoundException);
        yield return Tuple.Create(typeof(System.IO.PathTooLongException), ExceptionTypeId.PathTooLongException);
        yield return Tuple.Create(typeof(System.Reflection.AmbiguousMatchException), ExceptionTypeId.AmbiguousMatchException);
        yield return Tuple.Create(typeof(System.Reflection.CustomAttributeFormatException), ExceptionTypeId.CustomAttributeFormatException);
        yield return Tuple.Create(typeof(System.Reflection.InvalidFilterCriteriaException), ExceptionTypeId.InvalidFilterCriteriaException);
        yield return Tuple.Create(typeof(System.Reflection.ReflectionTypeLoadException), ExceptionTypeId.ReflectionTypeLoadException);
        yield return Tuple.Create(typeof(System.Reflection.TargetException), ExceptionTypeId.TargetException);
        yield return Tuple.Create(typeof(System.Reflection.TargetInvocationException), ExceptionTypeId.TargetInvocationException);
        yield return Tuple.Create(typeof(System.Reflection.TargetParameterCountException), ExceptionTypeId.TargetParameterCountException);
        yield return Tuple.Create(typeof(System.Resources.MissingManifestResourceException), ExceptionTypeId.MissingManifestResourceException);
        yield return Tuple.Create(typeof(System.Resources.MissingSatelliteAssemblyException), ExceptionTypeId.MissingSatelliteAssemblyException);
        yield return Tuple.Create(typeof(System.Runtime.CompilerServices.RuntimeWrappedException), ExceptionTypeId.RuntimeWrappedException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.ExternalException), ExceptionTypeId.ExternalException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.COMException), ExceptionTypeId.ComException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.InvalidComObjectException), ExceptionTypeId.InvalidComObjectException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.InvalidOleVariantTypeException), ExceptionTypeId.InvalidOleVariantTypeException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.MarshalDirectiveException), ExceptionTypeId.MarshalDirectiveException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SafeArrayRankMismatchException), ExceptionTypeId.SafeArrayRankMismatchException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SafeArrayTypeMismatchException), ExceptionTypeId.SafeArrayTypeMismatchException);
        yield return Tuple.Create(typeof(System.Runtime.InteropServices.SEHException), ExceptionTypeId.SehException);
        yield return Tuple.Create(typeof(System.Runtime.Serialization.SerializationException), ExceptionTypeId.SerializationException);
        yield return Tuple.Create(typeof(System.Security.SecurityException), ExceptionTypeId.SecurityException);
        yield return Tuple.Create(typeof(System.Security.VerificationException), ExceptionTypeId.VerificationException);
        yield return Tuple.Create(typeof(System.Security.Cryptography.CryptographicException), ExceptionTypeId.CryptographicException);
        yield return Tuple.Create(typeof(System.Text.DecoderFallbackException), ExceptionTypeId.DecoderFallbackException);
        yield return Tuple.Create(typeof(System.Text.EncoderFallbackException), ExceptionTypeId.EncoderFallbackException);
        yield return Tuple.Create(typeof(System.Threading.AbandonedMutexException), ExceptionTypeId.AbandonedMutexException);
        yield return Tuple.Create(typeof(System.Threading.LockRecursionException), ExceptionTypeId.LockRecursionException);
        yield return Tuple.Create(typeof(System.Threading.SemaphoreFullException), ExceptionTypeId.SemaphoreFullException);
        yield return Tuple.Create(typeof(System.Threading.SynchronizationLockException), ExceptionTypeId.SynchronizationLockException);
        yield return Tuple.Create(typeof(System.Threading.ThreadAbortException), ExceptionTypeId.ThreadAbortException);
        yield return Tuple.Create(typeof(System.Threading.ThreadInterruptedException), ExceptionTypeId.ThreadInterruptedException);
        yield return Tuple.Create(typeof(System.Threading.ThreadStartException), ExceptionTypeId.ThreadStartException);
        yield return Tuple.Create(typeof(System.Threading.ThreadStateException), ExceptionTypeId.ThreadStateException);
        yield return Tuple.Create(typeof(System.Threading.WaitHandleCannotBeOpenedException), ExceptionTypeId.WaitHandleCannotBeOpenedException);
        yield return Tuple.Create(typeof(System.Threading.Tasks.TaskCanceledException), ExceptionTypeId.TaskCanceledException);
        yield return Tuple.Create(typeof(System.Threading.Tasks.TaskSchedulerException), ExceptionTypeId.TaskSchedulerException);
    }
}
