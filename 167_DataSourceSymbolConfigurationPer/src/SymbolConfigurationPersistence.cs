/*
 * Converts a Symbolconfiguration object to indented XML text and back with XmlSerializer, using
 * the same type in both directions so that text from Export can be passed to Import. Neither
 * method keeps state between calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DataSource.SymbolConfiguration.Persistence.Contracts;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;

namespace DataSource.SymbolConfiguration.Persistence
{
    /// <summary>
    /// Persistence of the symbol configuration.
    /// </summary>
    public class SymbolConfigurationPersistence : ISymbolConfigurationPersistence
    {
        /// <summary>
        /// Exports the symbol configuration.
        /// </summary>
        /// <param name="symbolConfiguration">The symbol configuration.</param>
        /// <returns>The symbol configuration serialized as indented XML.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="symbolConfiguration"/> is null.</exception>
        public string Export(Symbolconfiguration symbolConfiguration)
        {
            if (symbolConfiguration == null)
            {
                throw new ArgumentNullException(nameof(symbolConfiguration));
            }

            // XmlSerializer maps the public members of Symbolconfiguration to XML, so Import must
            // use the same type to read the shape back.
            var serializer = new XmlSerializer(typeof(Symbolconfiguration));

            // Indent puts each element on its own line for readable output.
            var xmlSettings = new XmlWriterSettings { Indent = true };
            using (var strWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(strWriter, xmlSettings))
                {
                    serializer.Serialize(xmlWriter, symbolConfiguration);

                    // Because the target is a StringWriter, the XML declaration names utf-16 as
                    // its encoding.
                    return strWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Null input throws ArgumentNullException; empty or malformed text fails inside
        /// Deserialize instead.
        /// </summary>
        public Symbolconfiguration Import(string symbolConfiguration)
        {
            if (symbolConfiguration == null)
            {
                throw new ArgumentNullException(nameof(symbolConfiguration));
            }

            var reader = new XmlSerializer(typeof(Symbolconfiguration));

            using (XmlReader xmlReader = XmlReader.Create(new StringReader(symbolConfiguration)))
            {
                // Deserialize returns object, so the result is cast back to Symbolconfiguration.
                return (Symbolconfiguration)reader.Deserialize(xmlReader);
            }
        }
    }
}
