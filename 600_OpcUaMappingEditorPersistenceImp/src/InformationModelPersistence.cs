using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts;
using OpcUaMappingEditor.Persistence.Contracts.Helper;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;

namespace OpcUaMappingEditor.Persistence.Implementation
{
    /// <summary>
    /// A concrete implementation for the <see cref="IInformationModelPersistence"/> interface.
    /// </summary>
    public class InformationModelPersistence : IInformationModelPersistence
    {
        /// <summary>
        /// Exports the <see cref="UANodeSet"/> into a <see cref="System.String"/>.
        /// </summary>
        /// <param name="uaNodeSet">The <see cref="UANodeSet"/> which should be exported.</param>
        /// <returns>Returns a <see cref="System.String"/> containing the serialized <see cref="UANodeSet"/>.</returns>
        public string ExportUaNodeSet(UANodeSet uaNodeSet) => InformationModelPersistor.SaveToXml(uaNodeSet, null); 

        /// <summary>
        /// Imports the <see cref="UANodeSet"/> from a <see cref="System.String"/> into the corresponding instance.
        /// </summary>
        /// <param name="uaNodeSet">The string containing a serialized <see cref="UANodeSet"/> data structure.</param>
        /// <returns>Returns a <see cref="UANodeSet"/> instance.</returns>
        public UANodeSet ImportUaNodeSet(string uaNodeSet) => InformationModelPersistor.LoadFromXml(uaNodeSet);

        /// <summary>
        /// Imports a list of <see cref="RequiredUaModel"/> instances by loading the contents from the serialized string <paramref name="requireModelsXml"/>.
        /// </summary>
        /// <param name="requireModelsXml">The serialized string of the <see cref="RequiredUaModel"/>s.</param>
        /// <returns>
        /// Returns an <see cref="System.Collections.Generic.IEnumerable{T}"/> of type <see cref="RequiredUaModel"/> 
        /// containing the deserialized <see cref="UANodeSet"/>s.
        /// </returns>
        public IEnumerable<RequiredUaModel> ImportRequiredUaModels(string requireModelsXml)
        {
            // Null is rejected separately so callers get an ArgumentNullException rather than the
            // ArgumentException used below for empty or whitespace text.
            if(requireModelsXml == null)
                throw new ArgumentNullException(nameof(requireModelsXml));

            if(string.IsNullOrWhiteSpace(requireModelsXml))
                throw new ArgumentException("The argument '" + nameof(requireModelsXml) + "' can't be empty or whitespace.", nameof(requireModelsXml));

            // Assigned inside the using block so the reader is disposed before the conversion loop
            // runs.
            var requiredUaModelDataCollection = default(RequiredUaModelDataCollection);
            var serializer = new XmlSerializer(typeof(RequiredUaModelDataCollection));

            // read the whole XML utilizing an in memory reader.
            using (var reader = XmlReader.Create(new StringReader(requireModelsXml)))
            {
                // XmlSerializer throws InvalidOperationException when the text is not a valid
                // RequiredUaModelDataCollection document.
                requiredUaModelDataCollection = (RequiredUaModelDataCollection)serializer.Deserialize(reader);
            }

            // convert each the UANodeSets of each RequiredModel
            var requiredModels = new List<RequiredUaModel>();
            // If the XML has no RequiredModels element, this property stays null and the loop
            // throws; an empty element gives an empty list.
            foreach (var requiredUaModelData in requiredUaModelDataCollection.RequiredModels)
            {
                // Each stored NodeSet is itself XML text kept as a string, so it is parsed a
                // second time through ImportUaNodeSet.
                var requiredModel = new RequiredUaModel()
                {
                    FileName = requiredUaModelData.FileName,
                    CanBeUsed = requiredUaModelData.CanBeUsed,
                    UaNodeSet = ImportUaNodeSet(requiredUaModelData.NodeSet)
                };
                requiredModels.Add(requiredModel);
            }

            // The result is a fully built list in document order, not a lazy sequence, so later
            // changes to the input string have no effect.
            return requiredModels;
        }

        /// <summary>
        /// Exports a list of <see cref="RequiredUaModel"/> instances by converting the UANodeSets into a serialized string.
        /// </summary>
        /// <param name="requiredUaModels">The <see cref="RequiredUaModel"/>s which should be exported.</param>
        /// <returns>
        /// Returns a serialized 
        /// <see cref="System.String"/> representing the <see cref="RequiredUaModel"/>s.
        /// </returns>
        public string ExportRequiredUaModels(IEnumerable<RequiredUaModel> requiredUaModels)
        {
            // An empty sequence is allowed and produces a collection element with no entries.
            if (requiredUaModels == null)
                throw new ArgumentNullException(nameof(requiredUaModels));

            // The list is created up front so Add below never meets a null, and the exported XML
            // always contains the RequiredModels element.
            var requiredUaModelDataCollection = new RequiredUaModelDataCollection()
            {
                RequiredModels = new List<RequiredUaModelData>()
            };

            foreach (var requiredUaModel in requiredUaModels)
            {
                // Each UANodeSet is exported to its own XML string and nested as text, which is
                // the form ImportRequiredUaModels expects.
                var requiredUaModelData = new RequiredUaModelData()
                {
                    FileName = requiredUaModel.FileName,
                    CanBeUsed = requiredUaModel.CanBeUsed,
                    NodeSet = ExportUaNodeSet(requiredUaModel.UaNodeSet)
                };
                requiredUaModelDataCollection.RequiredModels.Add(requiredUaModelData);
            }

            var serializer = new XmlSerializer(typeof(RequiredUaModelDataCollection));

            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter))
                {
                    serializer.Serialize(xmlWriter, requiredUaModelDataCollection);
                    // Reading the StringWriter while the XmlWriter is still open relies on
                    // Serialize having flushed; moving this after more writes could return
                    // truncated text.
                    return textWriter.ToString();
                }
            }
        }

        /// <summary>
        /// This is required to utilize a xml serializer to serialize a list of <see cref="UANodeSet"/>s.
        /// </summary>
        public class RequiredUaModelData
        {
            public string FileName { get; set; }
            public bool CanBeUsed { get; set; }
            public string NodeSet { get; set; }
        }

        /// <summary>
        /// This is required to utilize a xml serializer to serialize a list of <see cref="UANodeSet"/>s.
        /// </summary>
        public class RequiredUaModelDataCollection
        {
            public List<RequiredUaModelData> RequiredModels { get; set; }
        }

    }
}
