namespace Weldevik;

/// <summary>
/// Включает методы-расширения к типу TimeOnly
/// </summary>
public static class TimeOnlyExtensions
{
    /// <summary>
    /// Если значение типа TimeOnly? не задано, то возвращает минимально возможное значение
    /// </summary>
    public static TimeOnly GetValueOrMin(this TimeOnly? value)
        => value.GetValueOrDefault(TimeOnly.MinValue);

    /// <summary>
    /// Если значение типа TimeOnly? не задано, то возвращает максимально возможное значение
    /// </summary>
    public static TimeOnly GetValueOrMax(this TimeOnly? value)
        => value.GetValueOrDefault(TimeOnly.MaxValue);

    /// <summary>
    /// Если значение типа TimeOnly? не задано, то возвращает текущее время
    /// </summary>
    public static TimeOnly GetValueOrNow(this TimeOnly? value)
        => value.GetValueOrDefault(TimeOnly.FromDateTime(DateTime.Now));
}
