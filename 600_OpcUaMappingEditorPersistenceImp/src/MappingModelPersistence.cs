using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using OpcUaMappingEditor.Persistence.Contracts;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;

namespace OpcUaMappingEditor.Persistence.Implementation
{
    /// <summary>
    /// A concrete implementation for the <see cref="IMappingModelPersistence"/> interface.
    /// </summary>
    public class MappingModelPersistence : IMappingModelPersistence
    {
        /// <summary>
        /// Exports the <see cref="MappingModel"/> into a <see cref="System.String"/>.
        /// </summary>
        /// <param name="mappingModel">The <see cref="MappingModel"/> which should be exported.</param>
        /// <returns>Returns a <see cref="System.String"/> containing the serialized <see cref="MappingModel"/>.</returns>
        public string Export(MappingModel mappingModel)
        {
            if(mappingModel == null)
                throw new ArgumentNullException(nameof(mappingModel));

            // Same serializer type as Import, so the element names written here are the ones
            // Import reads back.
            var serializer = new XmlSerializer(typeof(MappingModel));

            // the xml settings for the xml generation
            var xmlSettings = new XmlWriterSettings()
            {
                Indent = true
            };

            // this is the XML text writer
            using (StringWriter textWriter = new StringWriter())
            {
                // this is the XML writer
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, xmlSettings))
                {
                    // serialize the model information
                    serializer.Serialize(xmlWriter, mappingModel);

                    // Read while the XmlWriter is still open, so the text holds what Serialize has
                    // flushed by this point.
                    return textWriter.ToString();
                }
            }
        }

        /// <summary>
        /// Imports the <see cref="MappingModel"/> from a <see cref="System.String"/> into the corresponding instance.
        /// </summary>
        /// <param name="mappingModelXml">The string containing a serialized <see cref="MappingModel"/> data structure.</param>
        /// <returns>Returns a <see cref="MappingModel"/> instance.</returns>
        public MappingModel Import(string mappingModelXml)
        {
            // check if the string is empty
            if(mappingModelXml == null || string.IsNullOrEmpty(mappingModelXml))
            {
                // if it is, return a new instance of a MappingModel
                var emptyMappingModel = new MappingModel();

                // if there are no MappingItems defined, create new ones
                if(emptyMappingModel.MappingItems == null)
                {
                    // Guarantees the returned model always has a non-null MappingItems list, so
                    // callers can add items without checking.
                    emptyMappingModel.MappingItems = new System.Collections.Generic.List<MappingItem>();
                }

                // Null or empty input is treated as a project without a mapping and yields an
                // empty model instead of an exception; whitespace-only input still reaches the
                // parser.
                return emptyMappingModel;
            }

            var serializer = new XmlSerializer(typeof(MappingModel));

            using (XmlReader reader = XmlReader.Create(new StringReader(mappingModelXml)))
            {
                // Unlike the empty case, this path does not ensure MappingItems is non-null when
                // the XML omits it.
                return (MappingModel)serializer.Deserialize(reader);
            }
        }
    }
}
