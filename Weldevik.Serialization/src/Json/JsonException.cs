/*
 * Plain Exception subclass whose constructors pass the message and inner exception to the base.
 */
using System;

namespace Weldevik.Serialization.Json {
	public class JsonException : Exception {
		public JsonException() {
		}

		public JsonException(string message) : base(message) {
		}

		public JsonException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
