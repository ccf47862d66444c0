/*
 * Reads an OPC UA nodeset XML file and turns its first model entry into an OpcUaInformationModel
 * that holds that model's identification and the identifications of its required models. Each
 * identification is built from the model URI, a publisher taken from that URI, and the publication
 * date. When a repository is passed, each required model is replaced by the identification of a
 * matching installed model, if one is found.
 */
using PELTELOR.ElreVia.Utilities;
using OpcInformationModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal static class OpcUaInformationModelParser
    {
        #region Parser

        /// <summary>
        /// Creates a <see cref="OpcUaInformationModelIdentification"/> from a given <see cref="ModelTableEntry"/> instance.
        /// </summary>
        /// <param name="modelTableEntry">The <see cref="ModelTableEntry"/> instance.</param>
        /// <returns>The <see cref="OpcUaInformationModelIdentification"/> instance.</returns>
        private static OpcUaInformationModelIdentification CreatenModelIdentificationFromModelTableEntry(ModelTableEntry modelTableEntry)
        {
            // first check whether we can read the host from the model uri
            string stPublisher = GetPublisher(new UriBuilder(modelTableEntry.ModelUri));


            // If no publication date is given, DateTime.MinValue is used. A ModelUri that
            // UriBuilder cannot parse throws before this line.
            return new OpcUaInformationModelIdentification(modelTableEntry.ModelUri, stPublisher, modelTableEntry.PublicationDateSpecified ? modelTableEntry.PublicationDate : DateTime.MinValue);
        }

        private static string GetPublisher(UriBuilder uriBilder)
        {
            if (!string.IsNullOrEmpty(uriBilder.Uri.Host))
            {
                return uriBilder.Uri.Host;
            }
            if ("urn" == uriBilder.Scheme)
            {
                string publisher = uriBilder.Path.Split(':').FirstOrDefault();
                if (!string.IsNullOrEmpty(publisher))
                {
                    return publisher;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses a given nodeset2.xml file to a information model.
        /// </summary>
        /// <param name="repo">optional repository source, if not given the models will not be checked</param>
        internal static OpcUaInformationModel ParseFile(string stFileName, RepositorySource repo = null)
        {
            UANodeSet nodeset = null;
            using (AuthFileStream stream = AuthFile.OpenRead(stFileName))
            {
                // The whole file is deserialized before the stream is closed. Malformed XML throws
                // from Deserialize.
                nodeset = (UANodeSet)new System.Xml.Serialization.XmlSerializer(typeof(UANodeSet)).Deserialize(stream);
            }

            // A nodeset without model entries is rejected. When there are several entries, only
            // the first one is used.
            if (nodeset.Models == null || nodeset.Models.Length == 0)
            {
                throw new ArgumentException("Empty NodeSet");
            }

            ModelTableEntry modelTableEntry = nodeset.Models.FirstOrDefault();

            OpcUaInformationModelIdentification identification = CreatenModelIdentificationFromModelTableEntry(modelTableEntry);

            List<OpcUaInformationModelIdentification> requiredModels = new List<OpcUaInformationModelIdentification>();
            // The RequiredModel array may be null, and then the result lists no dependencies.
            if (modelTableEntry.RequiredModel != null)
            {
                foreach (ModelTableEntry requiredModel in modelTableEntry.RequiredModel)
                {
                    var requiredOpcUaInformationModelIdentification = CreatenModelIdentificationFromModelTableEntry(requiredModel);

                    // check if an installed model matches to use its identification
                    try
                    {
                        // With a null repo the null-conditional operator skips the lookup, so the
                        // declared identification is kept.
                        var oummodel = repo?.FindInformationModelByIdentUnchecked(requiredOpcUaInformationModelIdentification);
                        if (oummodel != null)
                        {
                            requiredOpcUaInformationModelIdentification = (OpcUaInformationModelIdentification)oummodel.Identification;
                        }
                    }                                      
                    // ignore missing directory exception
                    catch (DirectoryNotFoundException)
                    {                        
                    }

                    // A required model is always listed, whether or not it was resolved against an
                    // installed one.
                    requiredModels.Add(requiredOpcUaInformationModelIdentification);
                }
            }


            // The identification comes only from the file and is never replaced by an installed
            // model's identification.
            return new OpcUaInformationModel(identification, requiredModels);
        }
        #endregion

    }
}
