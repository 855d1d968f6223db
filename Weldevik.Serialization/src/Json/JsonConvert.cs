using System;
using Weldevik.Diagnostics;
using Weldevik.Serialization.Utils;

namespace Weldevik.Serialization.Json;

public static class JsonConvert {
	public static T? FromJson<T>(JsonValue? jsonValue, JsonSerializationOptions? options = null) {
		return (T?) FromJson(typeof(T), jsonValue, options);
	}
	public static object? FromJson(Type type, JsonValue? jsonValue, JsonSerializationOptions? options = null) {
		Checks.CheckArgNotNull(type, nameof(type));

		// A null tree yields null rather than an error.
		if(jsonValue == null) {
			return null;
		}

		if(options == null) {
			options = new JsonSerializationOptions();
		}

		JsonSerializationInfo info = new JsonSerializationInfo(options);

		// The type marker of a value written under a base type picks the converter of its own type.
		ITextConverter? converter = TextConverterFactory.GetConverter(JsonSerializationHelper.GetType(info, jsonValue, type), true);

		// With no converter for the type the result is null instead of an exception.
		if(converter == null) {
			return null;
		}

		return converter.FromJson(info, jsonValue);
	}

	public static JsonValue? ToJson<T>(T instance, JsonSerializationOptions? options = null) {
		return ToJson(typeof(T), instance, options);
	}

	public static JsonValue? ToJson(Type type, object? instance, JsonSerializationOptions? options = null) {
		Checks.CheckArgNotNull(type, nameof(type));

		// A null instance becomes JSON null, never a C# null.
		if(instance == null) {
			return JsonNull.Value;
		}

		if(options == null) {
			options = new JsonSerializationOptions();
		}

		ITextConverter? converter = TextConverterFactory.GetConverter(instance.GetType(), true);

		JsonSerializationInfo info = new JsonSerializationInfo(options);

		if(converter == null) {
			return null;
		}

		// A value of another type than the declared one is marked with its own type.
		JsonValue json = converter.ToJson(info, instance);
		JsonSerializationHelper.SetType(info, json, instance.GetType(), type);
		return json;
	}
}
