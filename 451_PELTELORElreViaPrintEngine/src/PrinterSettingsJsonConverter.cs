using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Collections;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// JSON converter class for PrinterResolution collection class.
    /// </summary>
    public class PrinterResultionCollectionConverter : JsonConverter
    {
        /// <summary>
        /// Retruns true if can be the class converted to JSON format ot not.
        /// </summary>
        /// <param name="objectType">Object type to be converted to JSON.</param>
        /// <returns>True if object type equals to the wanted object type, otherwise false.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Exact type match only; types derived from the collection are not handled.
            return (objectType == typeof(PrinterSettings.PrinterResolutionCollection));
        }

        /// <summary>
        /// Tries to convert the JSON string to PrinterResolution collection.
        /// </summary>
        /// <param name="reader"><see cref="JsonReader"/> isntance to read the JSON string.</param>
        /// <param name="objectType">Object type to be converted to PrinterResolution collection.</param>
        /// <param name="existingValue">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <returns>If successfully converted the <see cref="PrinterSettings.PrinterResolutionCollection"/> instance, if failed to deserialize the JSON, reteruns an empty collection.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The collection starts empty, so every exit, including a non-array token and a caught
            // failure, returns a collection rather than null.
            var returnValue = new PrinterSettings.PrinterResolutionCollection(new PrinterResolution[] { });
            try
            {
                // Any token other than an array start, such as null, yields the empty collection.
                if (reader.TokenType==JsonToken.StartArray )
                {
                    JArray ja = JArray.Load(reader);
                    foreach (var jToken in ja)
                    {
                        // Each element is turned back into text and parsed with the static
                        // JsonConvert. Converters registered only on the serializer passed in are
                        // therefore not applied to the elements.
                        PrinterResolution item = JsonConvert.DeserializeObject<PrinterResolution>(jToken.ToString());
                        returnValue.Add(item);
                    }
                    
                    return returnValue;
                }
                return returnValue;
            }
            catch
            {
                // Elements added before the failure stay in the result, e.g. an array whose third
                // element cannot be read returns the first two.
                return returnValue;
            }
        }

        /// <summary>
        /// Writing to JSON is not implemented.
        /// </summary>
        /// <param name="writer">Not used.</param>
        /// <param name="value">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// JSON converter class for PapeSize collection class.
    /// </summary>
    public class PaperSizeCollectionConverter : JsonConverter
    {
        /// <summary>
        /// Retruns true if can be the class converted to JSON format ot not.
        /// </summary>
        /// <param name="objectType">Object type to be converted to JSON.</param>
        /// <returns>True if object type equals to the wanted object type, otherwise false.</returns>
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(PrinterSettings.PaperSizeCollection));
        }

        /// <summary>
        /// Tries to convert the JSON string to PaperSize collection.
        /// </summary>
        /// <param name="reader"><see cref="JsonReader"/> isntance to read the JSON string.</param>
        /// <param name="objectType">Object type to be converted to PaperSize collection.</param>
        /// <param name="existingValue">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <returns>If successfully converted the <see cref="PrinterSettings.PaperSizeCollection"/> instance, if failed to deserialize the JSON, reteruns an empty collection.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // As with resolutions, every exit that reads no array returns this empty collection.
            var returnValue = new PrinterSettings.PaperSizeCollection(new PaperSize[] { });
            try
            {
                if (reader.TokenType == JsonToken.StartArray)
                {
                    JArray ja = JArray.Load(reader);
                    foreach (var jToken in ja)
                    {

                        // Parsed with the static JsonConvert, outside the serializer passed in, so
                        // its converters do not apply here.
                        PaperSize item = JsonConvert.DeserializeObject<PaperSize>(jToken.ToString());
                        returnValue.Add(item);
                    }
                    
                    return returnValue;
                }
                return returnValue;
            }
            catch
            {
                // Sizes added before the failure remain in the returned collection.
                return returnValue;
            }
        }

        /// <summary>
        /// Writing to JSON is not implemented.
        /// </summary>
        /// <param name="writer">Not used.</param>
        /// <param name="value">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// JSON converter class for PapeSize object.
    /// </summary>
    public class PaperSizeConverter : JsonConverter
    {
        /// <summary>
        /// Retruns true if can be the class converted to JSON format ot not.
        /// </summary>
        /// <param name="objectType">Object type to be converted to JSON.</param>
        /// <returns>True if object type equals to the wanted object type, otherwise false.</returns>
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(PaperSize));
        }

        /// <summary>
        /// Tries to convert the JSON string to PaperSize.
        /// </summary>
        /// <param name="reader"><see cref="JsonReader"/> isntance to read the JSON string.</param>
        /// <param name="objectType">Object type to be converted to PaperSize.</param>
        /// <param name="existingValue">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <returns>The <see cref="PaperSize"/> instance read from the JSON; missing values are replaced by an empty name or zero.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader must be on an object. Any other token makes JObject.Load throw, and
            // nothing here catches it, unlike the collection converters.
            JObject joResource = JObject.Load(reader);
            // A missing or null name becomes an empty string, never null.
            var paperSizeName = ((joResource["PaperName"] != null) ? joResource["PaperName"].Value<string>() : null) ?? string.Empty;
            // Missing numbers become zero, while a value that is not a number throws from
            // Value<int>.
            var paperRawKind = (joResource["RawKind"] != null) ? joResource["RawKind"].Value<int>() : 0;
            var paperWidth = (joResource["Width"] != null) ? joResource["Width"].Value<int>() : 0;
            var paperHeight = (joResource["Height"] != null) ? joResource["Height"].Value<int>() : 0;
            return new PaperSize() {PaperName=paperSizeName, Width=paperWidth, Height=paperHeight, RawKind=paperRawKind };
        }

        /// <summary>
        /// Converts the instance of <see cref="PaperSize"/> to JSON representation of it.
        /// </summary>
        /// <param name="writer">The <see cref="JsonWriter"/> instance to write the JSON string.</param>
        /// <param name="value">The <see cref="PaperSize"/> object to convert.</param>
        /// <param name="serializer">Not used.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value is written as JSON null, so the property still appears in the output.
            if(value == null)
            {
                writer.WriteNull();
                return;
            }
            var ps = value as PaperSize;
            if (ps == null)
                return;
            writer.WriteStartObject();
            // The keys come from the shared constants, and ReadJson looks for the same text.
            // Changing one side alone makes saved sizes read back with empty or zero fields.
            writer.WritePropertyName(PrintSettingsSerialization.KEY_PAPERNAME);
            writer.WriteValue(ps.PaperName);
            writer.WritePropertyName(PrintSettingsSerialization.KEY_RAWKIND);
            writer.WriteValue(ps.RawKind);
            writer.WritePropertyName(PrintSettingsSerialization.KEY_WIDTH);
            writer.WriteValue(ps.Width);
            writer.WritePropertyName(PrintSettingsSerialization.KEY_HEIGHT);
            writer.WriteValue(ps.Height);
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// JSON converter class for PaperSource collection class.
    /// </summary>
    public class PaperSourceCollectionConverter : JsonConverter
    {
        /// <summary>
        /// Retruns true if can be the class converted to JSON format ot not.
        /// </summary>
        /// <param name="objectType">Object type to be converted to JSON.</param>
        /// <returns>True if object type equals to the wanted object type, otherwise false.</returns>
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(PrinterSettings.PaperSourceCollection));
        }

        /// <summary>
        /// Tries to convert the JSON string to PaperSource collection.
        /// </summary>
        /// <param name="reader"><see cref="JsonReader"/> isntance to read the JSON string.</param>
        /// <param name="objectType">Object type to be converted to PaperSource collection.</param>
        /// <param name="existingValue">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <returns>If successfully converted the <see cref="PrinterSettings.PaperSourceCollection"/> instance, if failed to deserialize the JSON, reteruns an empty collection.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Every exit that reads no array returns this empty collection.
            var returnValue = new PrinterSettings.PaperSourceCollection(new PaperSource[] { });
            try
            {
                if (reader.TokenType == JsonToken.StartArray)
                {
                    JArray ja = JArray.Load(reader);
                    foreach (var jToken in ja)
                    {
                        // Parsed with the static JsonConvert, so converters on the serializer
                        // passed in are not used for the elements.
                        PaperSource item = JsonConvert.DeserializeObject<PaperSource>(jToken.ToString());
                        returnValue.Add(item);
                    }
                    return returnValue;
                }
                return returnValue;
            }
            catch
            {
                // Sources added before the failure remain in the returned collection.
                return returnValue;
            }
        }

        /// <summary>
        /// Writing to JSON is not implemented.
        /// </summary>
        /// <param name="writer">Not used.</param>
        /// <param name="value">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// JSON converter class for PaperSource object.
    /// </summary>
    public class PaperSourceConverter : JsonConverter
    {
        /// <summary>
        /// Retruns true if can be the class converted to JSON format ot not.
        /// </summary>
        /// <param name="objectType">Object type to be converted to JSON.</param>
        /// <returns>True if object type equals to the wanted object type, otherwise false.</returns>
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(PaperSource));
        }

        /// <summary>
        /// Tries to convert the JSON string to PaperSource.
        /// </summary>
        /// <param name="reader"><see cref="JsonReader"/> isntance to read the JSON string.</param>
        /// <param name="objectType">Object type to be converted to PaperSource.</param>
        /// <param name="existingValue">Not used.</param>
        /// <param name="serializer">Not used.</param>
        /// <returns>The <see cref="PaperSource"/> instance read from the JSON; missing values are replaced by an empty name or zero.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader must be on an object, and a load failure is not caught here.
            JObject joResource = JObject.Load(reader);
            // A missing or null name becomes an empty string; a missing RawKind becomes zero.
            var paperSourceName = ((joResource["SourceName"] != null) ? joResource["SourceName"].Value<string>() : null) ?? string.Empty;
            var paperRawKind = (joResource["RawKind"] != null)? joResource["RawKind"].Value<int>() : 0;
            return new PaperSource() {SourceName = paperSourceName, RawKind = paperRawKind};
        }

        /// <summary>
        /// Converts the instance of <see cref="PaperSource"/> to JSON representation of it.
        /// </summary>
        /// <param name="writer">The <see cref="JsonWriter"/> instance to write the JSON string.</param>
        /// <param name="value">The <see cref="PaperSource"/> object to convert.</param>
        /// <param name="serializer">Not used.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var ps = value as PaperSource;
            if (ps == null)
                return;
            writer.WriteStartObject();
            // The key names must stay equal to the literals that ReadJson reads, or saved sources
            // come back with an empty name and zero kind.
            writer.WritePropertyName(PrintSettingsSerialization.KEY_SOURCENAME);
            writer.WriteValue(ps.SourceName);
            writer.WritePropertyName(PrintSettingsSerialization.KEY_RAWKIND);
            writer.WriteValue(ps.RawKind);
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// JSON contract resolver class to help to filter some properties of JSON serialized objects.
    /// </summary>
    public class IgnorePropertiesResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        private readonly HashSet<string> _propsToIgnore;

        /// <summary>
        /// Creates a new instance of the <see cref="IgnorePropertiesResolver"/> class with the specified parameters.
        /// </summary>
        /// <param name="propNamesToIgnore"><see cref="IEnumerable{String}"/> list to of names of properties which should be ignored when the serialized object's properties ar listed.</param>
        public IgnorePropertiesResolver(IEnumerable<string> propNamesToIgnore)
        {
            // Names are compared case sensitively, duplicates collapse, and a null list throws
            // ArgumentNullException.
            this._propsToIgnore = new HashSet<string>(propNamesToIgnore);
        }

        /// <summary>
        /// Adds an item to the properties to be filtered out.
        /// </summary>
        /// <param name="propName">The name of the property to add.</param>
        public void AddPropNameToIgnore(string propName)
        {
            // Contracts are cached per resolver instance, so a name added after a type was first
            // resolved does not affect that type.
            if(!this._propsToIgnore.Contains(propName))
            {
                this._propsToIgnore.Add(propName);
            }
        }

        /// <summary>
        /// Overriden method to create the properties of a serialized object.
        /// </summary>
        /// <param name="type">The type to create the properties for.</param>
        /// <param name="memberSerialization">The member serialication mode for the type.</param>
        /// <returns>Creates properties for the given <see cref="JsonObjectContract"/>.</returns>
        protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Filters by PropertyName, the JSON name after any renaming attribute, not the CLR
            // member name.
            return base.CreateProperties(type, memberSerialization).Where(p => !_propsToIgnore.Contains(p.PropertyName)).ToList();
        }
    }
}
