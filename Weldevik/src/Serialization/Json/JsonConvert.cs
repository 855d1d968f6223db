/*
 * Static entry points that turn a JsonValue tree into an object of a requested type and back. Each
 * direction looks up a converter for that type from TextConverterFactory and wraps the given
 * options, or a fresh default set, in a new JsonSerializationInfo for that one call. The generic
 * overloads only forward typeof(T).
 */
using Weldevik.Diagnostics;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Json
{
    public static class JsonConvert
    {
        #region Deserialization

        public static T? FromJson<T>(JsonValue? jsonValue, JsonSerializationOptions? options = null)
        {
            var result = FromJson(typeof(T), jsonValue, options);

            return (T?)result;
        }

        public static object? FromJson(Type type, JsonValue? jsonValue, JsonSerializationOptions? options = null)
        {
            Checks.CheckArgNotNull(type, nameof(type));

            // A null input returns before any converter lookup, so neither the default options nor
            // the factory is reached.
            if (jsonValue is null) return null;

            options ??= new JsonSerializationOptions();

            var converter = TextConverterFactory.GetConverter(type, supportsNull: true);

            var info = new JsonSerializationInfo(options);
            var result = converter.FromJson(info, jsonValue);

            return result;
        }
        #endregion

        #region Serialization

        public static JsonValue ToJson<T>(T instance, JsonSerializationOptions? options = null)
        {
            // The converter is chosen from the static type T, not the runtime type of instance, so
            // ToJson<object>(x) resolves the converter for object.
            var result = ToJson(typeof(T), instance, options);

            return result;
        }

        public static JsonValue ToJson(Type type, object? instance, JsonSerializationOptions? options = null)
        {
            Checks.CheckArgNotNull(type, nameof(type));

            // A null instance becomes the shared JsonNull.Value and never reaches a converter.
            if (instance is null) return JsonNull.Value;

            options ??= new JsonSerializationOptions();

            var converter = TextConverterFactory.GetConverter(type, supportsNull: true);

            var info = new JsonSerializationInfo(options);
            var result = converter.ToJson(info, instance);

            return result;
        }
        #endregion
    }
}
