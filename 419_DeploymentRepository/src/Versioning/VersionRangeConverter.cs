/*
 * Serializes a VersionRange as a JSON string that itself contains a JSON object with From and To,
 * for example the text {"From":"1.0","To":null}, and reads it back the same way. Bounds are
 * written with ToString and rebuilt through TVersion's single-string constructor. That constructor
 * is found once, by reflection, when the converter is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Newtonsoft.Json;

namespace Deployment.Repository.Versioning
{
    /// <summary>
    /// Converter <see cref="VersionRange{TVersion}"/> to a string-based format for JSON serialization, and vice versa.
    /// </summary>
    public class VersionRangeConverter<TVersion> : JsonConverter<VersionRange<TVersion>>
        where TVersion : class
    {
        private readonly IComparer<TVersion> _comparer;
        private readonly ConstructorInfo _constructor;

        public VersionRangeConverter(IComparer<TVersion> comparer)
        {
            _comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));

            // Looking up the constructor here makes a TVersion without one fail when the converter
            // is built, not on the first read.
            _constructor = typeof(TVersion).GetConstructor(new[] { typeof(string) });
            if (_constructor == null) throw new InvalidOperationException(nameof(TVersion) + " does not have a constructor with a single string parameter.");
        }

        public override VersionRange<TVersion>? ReadJson(JsonReader reader, Type objectType, VersionRange<TVersion>? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Only a null or a string token is accepted; an object or number throws.
            if (reader.TokenType != JsonToken.String) throw new JsonSerializationException("Unexpected token or value when parsing VersionRange.");

            // The string's content is parsed a second time, as RangeSchema.
            var value = JsonConvert.DeserializeObject<RangeSchema>((string)reader.Value!)!;
            var fromVersion = ParseVersion(value.From);
            var toVersion = ParseVersion(value.To);
            var range = new VersionRange<TVersion>(fromVersion, toVersion, _comparer);
            return range;
        }

        public override void WriteJson(JsonWriter writer, VersionRange<TVersion> value, JsonSerializer serializer)
        {
            var schema = new RangeSchema()
            {
                From = value.From?.ToString(),
                To = value.To?.ToString()
            };

            var jsonString = JsonConvert.SerializeObject(schema);
            writer.WriteValue(jsonString);
        }

        /// <summary>
        /// Null or empty text maps to an unbounded end. Otherwise the constructor is invoked, and
        /// any exception it throws surfaces wrapped in a TargetInvocationException.
        /// </summary>
        private TVersion? ParseVersion(string? s)
        {
            return string.IsNullOrEmpty(s)
                ? null
                : (TVersion?)this._constructor.Invoke(new[] { s });
        }

        private class RangeSchema
        {
            public string? From { get; set; }

            public string? To { get; set; }
        }
    }
}
