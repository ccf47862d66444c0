/*
 * Reads and writes SemanticVersion as a JSON string for Newtonsoft.Json. A JSON null maps to a
 * null reference in both directions, and parse failures are reported as
 * JsonSerializationException.
 */
using Newtonsoft.Json;

namespace Deployment.Repository.Versioning
{
    /// <summary>Supports serialization of <see cref="SemanticVersion"/> using Newtonsoft.Json package.</summary>
    public class SemanticVersionConverter : JsonConverter<SemanticVersion>
    {
        /// <summary>Reads this version from the specified <paramref name="reader"/>.</summary>
        public override SemanticVersion ReadJson(JsonReader reader, System.Type objectType, SemanticVersion existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            // Only string tokens are accepted; a numeric token such as 1 is rejected here, not
            // coerced.
            if (reader.TokenType != JsonToken.String)  throw new JsonSerializationException("Unexpected token or value when parsing SemanticVersion.");
            try
            {
                // The SemanticVersion constructor throws ArgumentException for unparsable text.
                // The catch wraps it together with the offending raw value.
                return new SemanticVersion((string)reader.Value);
            }
            catch (System.Exception ex)
            {
                throw new JsonSerializationException($"Error parsing SemanticVersion string: {reader.Value}", ex);
            }
        }

        /// <summary>Writes a version to the specified <paramref name="writer"/>.</summary>
        public override void WriteJson(JsonWriter writer, SemanticVersion value, JsonSerializer serializer)
        {
            // ToString() includes build metadata, so a value survives a write-then-read round trip
            // with its metadata intact.
            if (value == null) writer.WriteNull(); else writer.WriteValue(value.ToString());
        }
    }
}
