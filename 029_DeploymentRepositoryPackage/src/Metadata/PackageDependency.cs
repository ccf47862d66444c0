/*
 * Defines the dependency kinds a package can declare: a minimum profile, given as a path and
 * optional profile bytes, and minimum or maximum plug-in versions keyed by Guid. It also defines a
 * Newtonsoft converter that writes each kind as a flat JSON object whose first property is "Type"
 * and reads it back. Reading is strictly positional: properties must appear in the order WriteJson
 * emits them, and the object must end right after the last one. Version values are handled by a
 * SemanticVersionConverter held by the converter.
 */
using ELREVIA.AuthZipArchive;
using Deployment.Repository.Versioning;
using Newtonsoft.Json;
using System;

namespace Deployment.Repository.Package.Metadata
{
    /// <summary>
    /// Only the concrete subclasses are created; the converter picks the JSON shape from the
    /// runtime type.
    /// </summary>
    public abstract class PackageDependency
    {
        protected PackageDependency()
        {
        }
    }

    public class MinimumProfileDependency : PackageDependency
    {
        public string Path { get; set; }

        /// <summary>
        /// Null means no profile. It is written as an empty string and read back as null.
        /// </summary>
        public ChunkedMemoryStream? Profile { get; set; }
    }

    public abstract class AbstractPlugInVersionDependency : PackageDependency
    {
        public Guid PlugIn { get; set; }

        public SemanticVersion Version { get; set; }
    }

    public class MinimumPlugInVersionDependency : AbstractPlugInVersionDependency
    {

    }

    public class MaximumPlugInVersionDependency : AbstractPlugInVersionDependency
    {

    }

    public class PackageDependencyConverter : JsonConverter<PackageDependency>
    {
        /// <summary>
        /// One instance handles the Version property in both directions.
        /// </summary>
        private readonly JsonConverter<SemanticVersion> _semanticVersionConverter = new SemanticVersionConverter();

        /// <summary>
        /// Each branch writes "Type" first, because ReadJson requires it to be the first property.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PackageDependency value, JsonSerializer serializer)
        {
            if (value is MinimumProfileDependency minimumProfileDependency)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("MinimumProfileDependency");
                writer.WritePropertyName("Path");
                // A null path is written as an empty string so the reader, which requires a String
                // token, still finds one. It reads back as "" rather than null.
                writer.WriteValue(minimumProfileDependency.Path ?? "");
                writer.WritePropertyName("Profile");
                // The whole stream is written as one Base64 string.
                writer.WriteValue(minimumProfileDependency.Profile != null ? Convert.ToBase64String(minimumProfileDependency.Profile.ToArray()) : "");
                writer.WriteEndObject();
            }
            else if (value is MinimumPlugInVersionDependency minimumPlugInDependency)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("MinimumPlugInVersionDependency");
                writer.WritePropertyName("PlugIn");
                // Guid.ToString gives the hyphenated form, which Guid.Parse accepts when reading.
                writer.WriteValue(minimumPlugInDependency.PlugIn.ToString());
                writer.WritePropertyName("Version");
                // The version value is written directly after its property name, with no wrapper
                // object.
                _semanticVersionConverter.WriteJson(writer, minimumPlugInDependency.Version, serializer);
                writer.WriteEndObject();
            }
            else if (value is MaximumPlugInVersionDependency maximumPlugInDependency)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Type");
                writer.WriteValue("MaximumPlugInVersionDependency");
                writer.WritePropertyName("PlugIn");
                writer.WriteValue(maximumPlugInDependency.PlugIn.ToString());
                writer.WritePropertyName("Version");
                _semanticVersionConverter.WriteJson(writer, maximumPlugInDependency.Version, serializer);
                writer.WriteEndObject();
            }
        }

        public override PackageDependency ReadJson(JsonReader reader, Type objectType, PackageDependency existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // The reader must be positioned on the object's StartObject token.
            if (reader.TokenType != JsonToken.StartObject)
                throw new JsonSerializationException("Expected object start");

            PackageDependency packageDependency = null;
            // "Type" must be the first property. Its name is matched ignoring case, but the value
            // below is matched exactly.
            var type = JsonConverterHelper.ReadProperty<string>(reader, "type", JsonToken.String);

            switch (type)
            {
                case "MinimumProfileDependency":
                    {
                        var path = JsonConverterHelper.ReadProperty<string>(reader, "Path", JsonToken.String);
                        var profileBase64String = JsonConverterHelper.ReadProperty<string>(reader, "Profile", JsonToken.String);
                        // An empty string maps to a null profile. Text that is not valid Base64
                        // makes Convert.FromBase64String throw FormatException.
                        var profileBytes = !string.IsNullOrEmpty(profileBase64String) ? Convert.FromBase64String(profileBase64String) : null;
                        packageDependency = new MinimumProfileDependency { Path = path, Profile = profileBytes != null ? new ChunkedMemoryStream(profileBytes) : null };
                        break;
                    }
                case "MinimumPlugInVersionDependency":
                    {
                        var plugInGuidString = JsonConverterHelper.ReadProperty<string>(reader, "PlugIn", JsonToken.String);
                        // A malformed Guid string makes Guid.Parse throw FormatException.
                        var plugInGuid = Guid.Parse(plugInGuidString);
                        // ReadProperty is not used here because the value is parsed by the
                        // SemanticVersionConverter rather than taken as a single primitive. The
                        // reader is advanced to the name and then onto the value before handing
                        // over.
                        reader.Read();
                        JsonConverterHelper.CheckPropertyName(reader, "Version");
                        reader.Read();
                        // The end check below requires the converter to leave the reader on the
                        // last token of the version value.
                        var version = _semanticVersionConverter.ReadJson(reader, typeof(SemanticVersion), null, false, serializer);
                        packageDependency = new MinimumPlugInVersionDependency { PlugIn = plugInGuid, Version = version };
                        break;
                    }
                case "MaximumPlugInVersionDependency":
                    {
                        // Same steps as the minimum case; only the type constructed differs.
                        var plugInGuidString = JsonConverterHelper.ReadProperty<string>(reader, "PlugIn", JsonToken.String);
                        var plugInGuid = Guid.Parse(plugInGuidString);
                        reader.Read();
                        JsonConverterHelper.CheckPropertyName(reader, "Version");
                        reader.Read();
                        var version = _semanticVersionConverter.ReadJson(reader, typeof(SemanticVersion), null, false, serializer);
                        packageDependency = new MaximumPlugInVersionDependency { PlugIn = plugInGuid, Version = version };
                        break;
                    }
                default:
                    // Any other Type value is rejected, including a known name in different letter
                    // case, because the switch compares exactly.
                    throw new JsonSerializationException("Unknown package dependency");
            }

            // One more Read must land on EndObject, so any extra property after the expected ones
            // fails.
            reader.Read();
            if (reader.TokenType != JsonToken.EndObject)
                throw new JsonSerializationException("Expected object end");

            return packageDependency;
        }
    }
}
