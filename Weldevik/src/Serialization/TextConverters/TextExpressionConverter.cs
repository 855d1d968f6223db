/*
 * Serializes LINQ expression trees in two steps. DataExpressionVisitor first turns the tree into a
 * DataExpression; the converter that TextConverterFactory returns for that object's runtime type
 * then writes it. The runtime type is also recorded on the JSON object or XML element. Reading
 * reverses this: it gets the recorded type, obtains the matching converter, casts the result to
 * DataExpression and calls ToExpression. When no type is recorded, the read returns null.
 */
using System.Linq.Expressions;
using Weldevik.Serialization.Expressions;
using Weldevik.Serialization.Json;
using Weldevik.Serialization.Utils;
using Weldevik.Serialization.Xml;

namespace Weldevik.Serialization.TextConverters
{
    internal class TextExpressionConverter<T> : BaseTextConverter<T>
        where T : Expression
    {
        internal override T FromJson(JsonSerializationInfo info, JsonValue jsonValue)
        {
            var type = JsonSerializationHelper.GetType(info, jsonValue);
            if (type == null) return null;

            // If the converter's result is not a DataExpression, the as cast gives null and the ?.
            // makes the method return null instead of throwing.
            return (T)(TextConverterFactory.GetConverter(type, true)
                    .FromJson(info, jsonValue) // I will get back a DataExpression because the Visitor serialize a DataExpression
                    as DataExpression)  // So I do a cast && ToExpression()
                    ?.ToExpression();
        }

        internal override JsonValue ToJson(JsonSerializationInfo info, T value)
        {
            var visitor = new DataExpressionVisitor(value);
            var dataExpression = visitor.GetDataExpression();
            var json = TextConverterFactory.GetConverter(dataExpression.GetType(), true)
                                           .ToJson(info, dataExpression)
                                           as JsonObject;
            // The runtime type of the DataExpression, not T, is what gets recorded, and it is what
            // FromJson later reads to choose the converter.
            JsonSerializationHelper.SetType(info, json, dataExpression.GetType(), null);
            return json;
        }

        internal override T FromXml(XmlSerializationInfo info)
        {
            var type = XmlSerializationHelper.GetType(info, info.Element, null);
            if (type == null) return null;

            return (T)(TextConverterFactory.GetConverter(type, true)
                                          .FromXml(info) // I will get back a DataExpression because the Visitor serialize a DataExpression 
                                          as DataExpression) // So I do a cast && ToExpression()
                                          ?.ToExpression();
        }

        internal override void ToXml(XmlSerializationInfo info, T value)
        {
            var visitor = new DataExpressionVisitor(value);
            var dataExpression = visitor.GetDataExpression();

            TextConverterFactory.GetConverter(dataExpression.GetType(), true)
                                .ToXml(info, dataExpression);
            // The DataExpression's runtime type is recorded on the element after the converter has
            // filled it; FromXml reads this type to find the converter.
            XmlSerializationHelper.SetType(info, info.Element, dataExpression.GetType(), null);
        }
    }
}
