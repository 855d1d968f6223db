using System.Globalization;
using System.Runtime.CompilerServices;

namespace Weldevik;

/// <summary>
/// Включает сквозные методы Weldevik
/// </summary>
internal static class CoreGlobals
{
    /// <summary>
    /// Возвращает стандартную культуру
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static CultureInfo GetDefaultCulture()
        => CultureInfo.CurrentCulture;
}
