/*
 * Helpers for reading one named property of a JSON object at a time, in a fixed order. Each read
 * throws JsonSerializationException when the property name, the token type or the CLR value type
 * differs from what the caller expects.
 */
using Newtonsoft.Json;
using System;

namespace Deployment.Repository.Package.Metadata
{
    internal static class JsonConverterHelper
    {
        public static void CheckPropertyName(JsonReader reader, string propName)
        {
            var name = GetValue<string>(reader, JsonToken.PropertyName);
            // The name is compared ignoring case, so asking for "type" matches the "Type" that the
            // converters write.
            if (!name.Equals(propName, StringComparison.InvariantCultureIgnoreCase))
                throw new JsonSerializationException("Expected property with name '" + propName + "'");
        }

        public static T GetValue<T>(JsonReader reader, JsonToken valueType)
        {
            // The token type and the CLR type must both match exactly. For example, Newtonsoft
            // reads integer tokens as long, so GetValue<int> on such a token throws.
            if (reader.TokenType == valueType && reader.ValueType == typeof(T))
                return (T)reader.Value;

            throw new JsonSerializationException($"Expected value with token type '{valueType}' and  value type '{nameof(T)}");
        }

        public static T ReadProperty<T>(JsonReader reader, string propName, JsonToken valueToken)
        {
            // The reader moves onto the property name and then onto its value, so it is left on
            // the value token for the next call.
            reader.Read();
            CheckPropertyName(reader, propName);
            reader.Read();
            return GetValue<T>(reader, valueToken);
        }
    }
}
