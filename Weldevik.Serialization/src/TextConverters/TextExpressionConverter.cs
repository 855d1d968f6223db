/*
 * Serializes expression trees by turning them into a DataExpression with DataExpressionVisitor and
 * converting that with the converter for its runtime type. The result is nested under an
 * "Expression" key or child element. Reading reverses this: it finds the wrapped data, resolves
 * its type marker, gets the converter, deserializes a DataExpression and calls ToExpression.
 * Whenever a step returns null, reading returns default and writing emits JsonNull or no element.
 */
using Weldevik.Serialization.Expressions;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Xml;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace Weldevik.Serialization.TextConverters
{
    /// <summary>
    /// Text converter for converting an expression to and from string, JSON and XML data.
    /// </summary>
    /// <typeparam name="T">The expression type.</typeparam>
    internal class TextExpressionConverter<T> : BaseTextConverter<T>
        where T : Expression
    {
        // The data form is kept under its own key, so the type marker that a containing object or
        // collection puts on this value (the expression's runtime type) does not clash with the
        // data form's marker.
        private const string DataName = "Expression";

        internal override T? FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            // On success jsonValue is replaced by the inner value, so the rest of the method works
            // on the wrapped data only.
            if (jsonValue is not JsonObject jsonObject || !jsonObject.TryGetValue(DataName, out jsonValue))
                return default;

            // There is no fallback type, so this depends on the marker that ToJson puts on the
            // inner object.
            var type = JsonSerializationHelper.GetType(info, jsonValue);

            if (type is null)
                return default;

            var converter = TextConverterFactory.GetConverter(type, true);

            if (converter is null)
                return default;

            // Any converter result that is not a DataExpression becomes null, and so does the
            // method's result.
            var anyExpression = converter.FromJson(info, jsonValue) as DataExpression;
            return (T?) anyExpression?.ToExpression();
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T value)
        {
            var visitor = new DataExpressionVisitor(value);
            var expression = visitor.GetDataExpression();

            if (expression is null)
                return JsonNull.Value;

            var converter = TextConverterFactory.GetConverter(expression.GetType(), true);

            if (converter is null)
                return JsonNull.Value;

            var result = converter.ToJson(info, expression);

            // Only object results get a type marker. A non-object result would be written without
            // one, and FromJson would then find no type.
            if (result is JsonObject jsonObject)
                JsonSerializationHelper.SetType(info, jsonObject, expression.GetType(), null);

            return new JsonObject { [DataName] = result };
        }

        internal override T? FromXml(XmlSerializationInfo info)
        {
            var element = info.Element.Element(DataName);

            if (element is null)
                return default;

            // From here on, the info is scoped to the child element, so type lookup and conversion
            // read that element.
            info = new XmlSerializationInfo(info, element);
            var type = XmlSerializationHelper.GetType(info, info.Element);

            if (type is null)
                return default;

            var converter = TextConverterFactory.GetConverter(type, true);

            if (converter is null)
                return default;

            var anyExpression = converter.FromXml(info) as DataExpression;
            return (T?) anyExpression?.ToExpression();
        }

        internal override void ToXml(XmlSerializationInfo info, T value)
        {
            var visitor = new DataExpressionVisitor(value);
            var expression = visitor.GetDataExpression();

            if (expression is null)
                return;

            var converter = TextConverterFactory.GetConverter(expression.GetType(), true);

            if (converter is null)
                return;

            // The child element is attached before conversion, and the type marker is set on it
            // only after the converter has written its content.
            var element = new XElement(DataName);
            info.Element.Add(element);
            info = new XmlSerializationInfo(info, element);
            converter.ToXml(info, expression);
            XmlSerializationHelper.SetType(info, info.Element, expression.GetType());
        }
    }
}
