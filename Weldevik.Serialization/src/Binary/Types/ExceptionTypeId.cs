namespace Weldevik.Serialization.Binary.Types;

/// <summary>
/// Represents the list of common exception types.
/// </summary>
internal enum ExceptionTypeId : byte
{
    /// <summary>
    /// Unknown type.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Represents the <see cref="Exception"/> type.
    /// </summary>
    System_Exception = 1,

    /// <summary>
    /// Represents the <see cref="System.SystemException"/> type.
    /// </summary>
    System_SystemException = 2,
    
    /// <summary>
    /// Represents the <see cref="AccessViolationException"/> type.
    /// </summary>
    System_AccessViolationException = 3,

    /// <summary>
    /// Represents the <see cref="AggregateException"/> type.
    /// </summary>
    System_AggregateException = 4,

    /// <summary>
    /// Represents the <see cref="AppDomainUnloadedException"/> type.
    /// </summary>
    System_AppDomainUnloadedException = 5,

    /// <summary>
    /// Represents the <see cref="ApplicationException"/> type.
    /// </summary>
    System_ApplicationException = 6,
    
    /// <summary>
    /// Represents the <see cref="ArgumentException"/> type.
    /// </summary>
    System_ArgumentException = 7,

    /// <summary>
    /// Represents the <see cref="ArgumentNullException"/> type.
    /// </summary>
    System_ArgumentNullException = 8,

    /// <summary>
    /// Represents the <see cref="ArgumentOutOfRangeException"/> type.
    /// </summary>
    System_ArgumentOutOfRangeException = 9,

    /// <summary>
    /// Represents the <see cref="ArithmeticException"/> type.
    /// </summary>
    System_ArithmeticException = 10,

    /// <summary>
    /// Represents the <see cref="ArrayTypeMismatchException"/> type.
    /// </summary>
    System_ArrayTypeMismatchException = 11,

    /// <summary>
    /// Represents the <see cref="BadImageFormatException"/> type.
    /// </summary>
    System_BadImageFormatException = 12,

    /// <summary>
    /// Represents the <see cref="CannotUnloadAppDomainException"/> type.
    /// </summary>
    System_CannotUnloadAppDomainException = 13,

    /// <summary>
    /// Represents the <see cref="ContextMarshalException"/> type.
    /// </summary>
    System_ContextMarshalException = 14,

    /// <summary>
    /// Represents the <see cref="DataMisalignedException"/> type.
    /// </summary>
    System_DataMisalignedException = 15,

    /// <summary>
    /// Represents the <see cref="DivideByZeroException"/> type.
    /// </summary>
    System_DivideByZeroException = 16,

    /// <summary>
    /// Represents the <see cref="DllNotFoundException"/> type.
    /// </summary>
    System_DllNotFoundException = 17,

    /// <summary>
    /// Represents the <see cref="DuplicateWaitObjectException"/> type.
    /// </summary>
    System_DuplicateWaitObjectException = 18,

    /// <summary>
    /// Represents the <see cref="EntryPointNotFoundException"/> type.
    /// </summary>
    System_EntryPointNotFoundException = 19,

    /// <summary>
    /// Represents the <see cref="FieldAccessException"/> type.
    /// </summary>
    System_FieldAccessException = 20,

    /// <summary>
    /// Represents the <see cref="FormatException"/> type.
    /// </summary>
    System_FormatException = 21,

    /// <summary>
    /// Represents the <see cref="IndexOutOfRangeException"/> type.
    /// </summary>
    System_IndexOutOfRangeException = 22,

    /// <summary>
    /// Represents the <see cref="InsufficientExecutionStackException"/> type.
    /// </summary>
    System_InsufficientExecutionStackException = 23,

    /// <summary>
    /// Represents the <see cref="InsufficientMemoryException"/> type.
    /// </summary>
    System_InsufficientMemoryException = 24,

    /// <summary>
    /// Represents the <see cref="InvalidCastException"/> type.
    /// </summary>
    System_InvalidCastException = 25,

    /// <summary>
    /// Represents the <see cref="InvalidOperationException"/> type.
    /// </summary>
    System_InvalidOperationException = 26,

    /// <summary>
    /// Represents the <see cref="InvalidProgramException"/> type.
    /// </summary>
    System_InvalidProgramException = 27,

    /// <summary>
    /// Represents the <see cref="InvalidTimeZoneException"/> type.
    /// </summary>
    System_InvalidTimeZoneException = 28,
    
    /// <summary>
    /// Represents the <see cref="MemberAccessException"/> type.
    /// </summary>
    System_MemberAccessException = 29,

    /// <summary>
    /// Represents the <see cref="MethodAccessException"/> type.
    /// </summary>
    System_MethodAccessException = 30,

    /// <summary>
    /// Represents the <see cref="MissingMemberException"/> type.
    /// </summary>
    System_MissingMemberException = 31,

    /// <summary>
    /// Represents the <see cref="MissingFieldException"/> type.
    /// </summary>
    System_MissingFieldException = 32,

    /// <summary>
    /// Represents the <see cref="MissingMethodException"/> type.
    /// </summary>
    System_MissingMethodException = 33,

    /// <summary>
    /// Represents the <see cref="MulticastNotSupportedException"/> type.
    /// </summary>
    System_MulticastNotSupportedException = 34,

    /// <summary>
    /// Represents the <see cref="NotFiniteNumberException"/> type.
    /// </summary>
    System_NotFiniteNumberException = 35,

    /// <summary>
    /// Represents the <see cref="NotImplementedException"/> type.
    /// </summary>
    System_NotImplementedException = 36,

    /// <summary>
    /// Represents the <see cref="NotSupportedException"/> type.
    /// </summary>
    System_NotSupportedException = 37,

    /// <summary>
    /// Represents the <see cref="NullReferenceException"/> type.
    /// </summary>
    System_NullReferenceException = 38,

    /// <summary>
    /// Represents the <see cref="ObjectDisposedException"/> type.
    /// </summary>
    System_ObjectDisposedException = 39,
    
    /// <summary>
    /// Represents the <see cref="OperationCanceledException"/> type.
    /// </summary>
    System_OperationCanceledException = 40,

    /// <summary>
    /// Represents the <see cref="OutOfMemoryException"/> type.
    /// </summary>
    System_OutOfMemoryException = 41,

    /// <summary>
    /// Represents the <see cref="OverflowException"/> type.
    /// </summary>
    System_OverflowException = 42,

    /// <summary>
    /// Represents the <see cref="PlatformNotSupportedException"/> type.
    /// </summary>
    System_PlatformNotSupportedException = 43,

    /// <summary>
    /// Represents the <see cref="RankException"/> type.
    /// </summary>
    System_RankException = 44,

    /// <summary>
    /// Represents the <see cref="StackOverflowException"/> type.
    /// </summary>
    System_StackOverflowException = 45,

    /// <summary>
    /// Represents the <see cref="TimeoutException"/> type.
    /// </summary>
    System_TimeoutException = 46,

    /// <summary>
    /// Represents the <see cref="TimeZoneNotFoundException"/> type.
    /// </summary>
    System_TimeZoneNotFoundException = 47,

    /// <summary>
    /// Represents the <see cref="TypeLoadException"/> type.
    /// </summary>
    System_TypeLoadException = 48,

    /// <summary>
    /// Represents the <see cref="TypeAccessException"/> type.
    /// </summary>
    System_TypeAccessException = 49,

    /// <summary>
    /// Represents the <see cref="TypeInitializationException"/> type.
    /// </summary>
    System_TypeInitializationException = 50,

    /// <summary>
    /// Represents the <see cref="TypeUnloadedException"/> type.
    /// </summary>
    System_TypeUnloadedException = 51,

    /// <summary>
    /// Represents the <see cref="UnauthorizedAccessException"/> type.
    /// </summary>
    System_UnauthorizedAccessException = 52,

    /// <summary>
    /// Represents the <see cref="Collections.Generic.KeyNotFoundException"/> type.
    /// </summary>
    System_Collections_Generic_KeyNotFoundException = 53,

    /// <summary>
    /// Represents the <see cref="Diagnostics.Tracing.EventSourceException"/> type.
    /// </summary>
    System_Diagnostics_Tracing_EventSourceException = 54,

    /// <summary>
    /// Represents the <see cref="Globalization.CultureNotFoundException"/> type.
    /// </summary>
    System_Globalization_CultureNotFoundException = 55,

    /// <summary>
    /// Represents the <see cref="System.IO.InvalidDataException"/> type.
    /// </summary>
    System_IO_InvalidDataException = 56,

    /// <summary>
    /// Represents the <see cref="System.IO.IOException"/> type.
    /// </summary>
    System_IO_IOException = 57,
    
    /// <summary>
    /// Represents the <see cref="System.IO.DirectoryNotFoundException"/> type.
    /// </summary>
    System_IO_DirectoryNotFoundException = 58,

    /// <summary>
    /// Represents the <see cref="System.IO.EndOfStreamException"/> type.
    /// </summary>
    System_IO_EndOfStreamException = 59,

    /// <summary>
    /// Represents the <see cref="System.IO.FileLoadException"/> type.
    /// </summary>
    System_IO_FileLoadException = 60,

    /// <summary>
    /// Represents the <see cref="System.IO.FileNotFoundException"/> type.
    /// </summary>
    System_IO_FileNotFoundException = 61,

    /// <summary>
    /// Represents the <see cref="System.IO.PathTooLongException"/> type.
    /// </summary>
    System_IO_PathTooLongException = 62,

    /// <summary>
    /// Represents the <see cref="Reflection.AmbiguousMatchException"/> type.
    /// </summary>
    System_Reflection_AmbiguousMatchException = 63,

    /// <summary>
    /// Represents the <see cref="Reflection.CustomAttributeFormatException"/> type.
    /// </summary>
    System_Reflection_CustomAttributeFormatException = 64,

    /// <summary>
    /// Represents the <see cref="Reflection.InvalidFilterCriteriaException"/> type.
    /// </summary>
    System_Reflection_InvalidFilterCriteriaException = 65,

    /// <summary>
    /// Represents the <see cref="Reflection.ReflectionTypeLoadException"/> type.
    /// </summary>
    System_Reflection_ReflectionTypeLoadException = 66,
    
    /// <summary>
    /// Represents the <see cref="Reflection.TargetException"/> type.
    /// </summary>
    System_Reflection_TargetException = 67,

    /// <summary>
    /// Represents the <see cref="Reflection.TargetInvocationException"/> type.
    /// </summary>
    System_Reflection_TargetInvocationException = 68,

    /// <summary>
    /// Represents the <see cref="Reflection.TargetParameterCountException"/> type.
    /// </summary>
    System_Reflection_TargetParameterCountException = 69,
    
    /// <summary>
    /// Represents the <see cref="Resources.MissingManifestResourceException"/> type.
    /// </summary>
    System_Resources_MissingManifestResourceException = 70,

    /// <summary>
    /// Represents the <see cref="Resources.MissingSatelliteAssemblyException"/> type.
    /// </summary>
    System_Resources_MissingSatelliteAssemblyException = 71,

    /// <summary>
    /// Represents the <see cref="Runtime.CompilerServices.RuntimeWrappedException"/> type.
    /// </summary>
    System_Runtime_CompilerServices_RuntimeWrappedException = 72,
    
    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.ExternalException"/> type.
    /// </summary>
    System_Runtime_InteropServices_ExternalException = 73,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.COMException"/> type.
    /// </summary>
    System_Runtime_InteropServices_COMException = 74,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.InvalidComObjectException"/> type.
    /// </summary>
    System_Runtime_InteropServices_InvalidComObjectException = 75,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.InvalidOleVariantTypeException"/> type.
    /// </summary>
    System_Runtime_InteropServices_InvalidOleVariantTypeException = 76,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.MarshalDirectiveException"/> type.
    /// </summary>
    System_Runtime_InteropServices_MarshalDirectiveException = 77,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.SafeArrayRankMismatchException"/> type.
    /// </summary>
    System_Runtime_InteropServices_SafeArrayRankMismatchException = 78,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.SafeArrayTypeMismatchException"/> type.
    /// </summary>
    System_Runtime_InteropServices_SafeArrayTypeMismatchException = 79,

    /// <summary>
    /// Represents the <see cref="Runtime.InteropServices.SEHException"/> type.
    /// </summary>
    System_Runtime_InteropServices_SEHException = 80,
    
    /// <summary>
    /// Represents the <see cref="Runtime.Serialization.SerializationException"/> type.
    /// </summary>
    System_Runtime_Serialization_SerializationException = 81,

    /// <summary>
    /// Represents the <see cref="Security.SecurityException"/> type.
    /// </summary>
    System_Security_SecurityException = 82,

    /// <summary>
    /// Represents the <see cref="Security.VerificationException"/> type.
    /// </summary>
    System_Security_VerificationException = 83,

    /// <summary>
    /// Represents the <see cref="Security.Cryptography.CryptographicException"/> type.
    /// </summary>
    System_Security_Cryptography_CryptographicException = 84,

    /// <summary>
    /// Represents the <see cref="Text.DecoderFallbackException"/> type.
    /// </summary>
    System_Text_DecoderFallbackException = 85,

    /// <summary>
    /// Represents the <see cref="Text.EncoderFallbackException"/> type.
    /// </summary>
    System_Text_EncoderFallbackException = 86,

    /// <summary>
    /// Represents the <see cref="Threading.AbandonedMutexException"/> type.
    /// </summary>
    System_Threading_AbandonedMutexException = 87,

    /// <summary>
    /// Represents the <see cref="Threading.LockRecursionException"/> type.
    /// </summary>
    System_Threading_LockRecursionException = 88,
    
    /// <summary>
    /// Represents the <see cref="Threading.SemaphoreFullException"/> type.
    /// </summary>
    System_Threading_SemaphoreFullException = 89,

    /// <summary>
    /// Represents the <see cref="Threading.SynchronizationLockException"/> type.
    /// </summary>
    System_Threading_SynchronizationLockException = 90,
    
    /// <summary>
    /// Represents the <see cref="Threading.ThreadAbortException"/> type.
    /// </summary>
    System_Threading_ThreadAbortException = 91,
    
    /// <summary>
    /// Represents the <see cref="Threading.ThreadInterruptedException"/> type.
    /// </summary>
    System_Threading_ThreadInterruptedException = 92,
    
    /// <summary>
    /// Represents the <see cref="Threading.ThreadStartException"/> type.
    /// </summary>
    System_Threading_ThreadStartException = 93,

    /// <summary>
    /// Represents the <see cref="Threading.ThreadStateException"/> type.
    /// </summary>
    System_Threading_ThreadStateException = 94,

    /// <summary>
    /// Represents the <see cref="Threading.WaitHandleCannotBeOpenedException"/> type.
    /// </summary>
    System_Threading_WaitHandleCannotBeOpenedException = 95,

    /// <summary>
    /// Represents the <see cref="Threading.Tasks.TaskCanceledException"/> type.
    /// </summary>
    System_Threading_Tasks_TaskCanceledException = 96,

    /// <summary>
    /// Represents the <see cref="Threading.Tasks.TaskSchedulerException"/> type.
    /// </summary>
    System_Threading_Tasks_TaskSchedulerException = 97,
}
