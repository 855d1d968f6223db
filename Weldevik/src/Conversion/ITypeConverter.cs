/*
 * Contract each type converter fulfils: convert a value to a target type, reporting success.
 */
namespace Weldevik.Conversion;

internal interface ITypeConverter
{
    Type ConversionType { get; }
    ITypeConverter? UnderlyingConverter { get; }
    bool ThrowExceptionIfNotSupported { get; set; }
    
    bool TryConvert(Type targetType, object? value, ConversionOptions options, out object? result);
}
