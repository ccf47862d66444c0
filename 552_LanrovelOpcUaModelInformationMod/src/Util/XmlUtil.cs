namespace Lanrovel.OpcUaModel.InformationModel.Util {
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Serialization;

    public static class XmlUtil {
        /// <summary>
        ///     Creates the XML element of the specified type with the value null.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="typeString">The name of the type.</param>
        /// <returns></returns>
        public static XmlElement CreateXmlElement(string prefix, string typeString) {
            // Only types in the OpcInformationModel.Types namespace of the assembly searched by
            // Type.GetType resolve; any other name makes the method return null.
            var type = Type.GetType($"OpcInformationModel.Types.{typeString}");
            if (type != null) {
                var instance = Activator.CreateInstance(type);
                var properties = instance.GetType().GetProperties();
                foreach (var propertyInfo in properties) {
                    // String properties get an empty string so they serialize as empty elements
                    // rather than nil elements for the IsNullable=true members.
                    if (propertyInfo.PropertyType.Name == "String") {
                        propertyInfo.SetValue(instance, string.Empty);
                    }
                }
                return CreateXmlElement(prefix, instance);
            }
            return null;
        }

        /// <summary>
        ///     Creates an xml element from an instance of a value type.
        /// </summary>
        /// <param name="prefix">The prefix of the resulting element.</param>
        /// <param name="instance">The instance containing the values.</param>
        /// <returns></returns>
        public static XmlElement CreateXmlElement(string prefix, object instance) {
            if (instance == null) {
                return null;
            }

            var doc = new XmlDocument();
            // Serializing straight into the document's navigator makes the root element the
            // serialized instance, with no XML declaration.
            using (var writer = doc.CreateNavigator().AppendChild()) {
                var serializer = new XmlSerializer(instance.GetType());
                serializer.Serialize(writer, instance);
            }
            var element = doc.DocumentElement;
            if (prefix != null)
            {
                // A null prefix leaves the element prefix as the serializer wrote it.
                element.Prefix = prefix;
            }
            // The serializer adds these namespace declarations to the root; removing them keeps
            // the embedded value element free of them.
            element.RemoveAttribute("xmlns:xsd");
            element.RemoveAttribute("xmlns:xsi");

            return element;
        }

        /// <summary>
        ///     Creates an XmlElement with the specified type.
        /// </summary>
        /// <param name="typeString">The string that declares which type the element should have (for example, the element should
        ///     have the type String).</param>
        /// <returns></returns>
        public static XmlElement CreateXmlElement(string typeString) {
            var doc = new XmlDocument();
            var element = doc.CreateElement(typeString);

            // Boolean gets "false" because an empty text is not a valid boolean value; every other
            // type gets empty text.
            if (typeString == "Boolean") {
                element.InnerText = "false";
            } else {
                element.InnerText = string.Empty;
            }

            return element;
        }
    }
}
