using System;
using System.IO;
using System.Linq;
using OpcInformationModel;
using OpcUaMappingEditor.Persistence.Contracts;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.InformationModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel.Symbols;
using System.Collections.Generic;
using Lanrovel.OpcUaModel.DataSources.Contracts;

namespace OpcUaMappingEditor.Persistence.Implementation
{
    /// <summary>
    /// Provides a concrete implementation of the <see cref="IProjectPersistence"/> interface defining methods to 
    /// load a project form streams and to store a project to streams.
    /// </summary>
    public class ProjectPersistence : IProjectPersistence
    {
        #region " Construction and initialization "

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectPersistence"/> class providing in the reference
        /// to an <see cref="IInformationModelPersistence"/> and <see cref="IMappingModelPersistence"/> instance, which
        /// will be utilized for loading and storing between serialized data models and the opc ua information model.
        /// </summary>
        /// <param name="informationModelPersistence">The <see cref="IInformationModelPersistence"/> that is needed for loading and storing the information model.</param>
        /// <param name="mappingModelPersistence">The <see cref="IMappingModelPersistence"/> that is needed for loading and storing the mapping model.</param>
        public ProjectPersistence(IInformationModelPersistence informationModelPersistence, IMappingModelPersistence mappingModelPersistence)
        {
            // Both dependencies are stored without null checks; LoadFromStreams builds its own
            // persistence objects and does not use them.
            this._informationModelPersistence = informationModelPersistence;
            this._mappingModelPersistence = mappingModelPersistence;
        }

        #endregion

        #region " Variable declaration"

        /// <summary>
        /// The information model persistence instance.
        /// </summary>
        private readonly IInformationModelPersistence _informationModelPersistence;

        /// <summary>
        /// The mapping model persistence instance.
        /// </summary>
        private readonly IMappingModelPersistence _mappingModelPersistence;

        /// <summary>
        /// The <see cref="Uri"/> of the <see cref="OpcInformationModel.UANodeSet"/> uri in the package.
        /// </summary>
        private readonly Uri _infoModelUri = new Uri("/UaModel/UaModel.xml", UriKind.Relative);

        /// <summary>
        /// The <see cref="Uri"/> of the <see cref="MappingModel"/> uri in the package.
        /// </summary>
        private readonly Uri _mappingPartUri = new Uri("/MappingModel/MappingModel.xml", UriKind.Relative);

        /// <summary>
        /// The <see cref="Uri"/> of the <see cref="SymbolModel"/> uri in the package.
        /// </summary>
        private readonly Uri _symbolConfigPartUri = new Uri("/SymbolModel/SymbolModel.xml", UriKind.Relative);

        /// <summary>
        /// The <see cref="Uri"/> of the <see cref="RequiredUaModel"/>s in the package.
        /// </summary>
        private readonly Uri _requiredModelsUri = new Uri("/RequiredModels/RequiredModels.xml", UriKind.Relative);

        #endregion

        #region " IProjectPersistence implementations "

        /// <summary>
        /// Loads a <see cref="Project"/> from a <see cref="UaInformationModel"/>, a list of <see cref="RequiredUaModel"/>
        /// a <see cref="MappingModel"/> and a <see cref="SymbolModel"/>.
        /// </summary>
        /// <param name="stream">The source stream for load the uaInfomrationModel and the requirements from.</param>
        /// <returns>Returns a instance of type <see cref="Project"/> providing everything.</returns>
        public Project Load(Stream stream) => null;

        /// <summary>
        /// Loads the <see cref="Project"/> from a project structure provided as multiple xml streams.
        /// </summary>
        /// <param name="userModels">The <see cref="UaModelDataStream"/> instances containing the <see cref="UaModel"/>s.</param>
        /// <param name="requiredModelsData">The <see cref="UaModelDataStream"/> instances containing the <see cref="RequiredUaModel"/>s.</param>
        /// <param name="mappingModelDataStream">The <see cref="Stream"/>instance containing the <see cref="MappingModel"/>.</param>
        /// <returns>Returns a <see cref="Project"/> instance.</returns>
        public Project LoadFromStreams(IEnumerable<UaModelDataStream> userModels, IEnumerable<UaModelDataStream> requiredModelsData, Stream mappingModelDataStream)
        {
            // A null mapping stream is not checked here and fails at Seek below.
            if(userModels == null || requiredModelsData == null)
                return null;

            var uaInformationModel = new UaInformationModel();
            var infoModelPersistence = new InformationModelPersistence();
            var mappingModelPersistence = new MappingModelPersistence();

            foreach (var userModel in userModels)
            {
                // Streams may already have been written or read, so each is rewound before
                // reading; this requires seekable streams.
                userModel.StreamNodeSet.Seek(0, SeekOrigin.Begin);

                // Closing the StreamReader also closes the underlying stream, so the explicit
                // Close below has no further effect on it.
                TextReader reader = new StreamReader(userModel.StreamNodeSet);
                uaInformationModel.MainUaModel = infoModelPersistence.ImportUaNodeSet(reader.ReadToEnd());
                reader.Close();

                userModel.StreamNodeSet.Close();
                // Only the first user model becomes MainUaModel; any further entries are ignored
                // and their streams stay open.
                break;
            }

            // Every required model is imported and its stream closed, in input order; CanBeUsed
            // and FileName are copied from the stream wrapper.
            foreach (var requiredModelData in requiredModelsData)
            {
                requiredModelData.StreamNodeSet.Seek(0, SeekOrigin.Begin);

                TextReader reader = new StreamReader(requiredModelData.StreamNodeSet);
                uaInformationModel.RequiredUaModels.Add(new RequiredUaModel() { CanBeUsed = requiredModelData.CanBeUsed, UaNodeSet = infoModelPersistence.ImportUaNodeSet(reader.ReadToEnd()), FileName = requiredModelData.FileName });
                reader.Close();

                requiredModelData.StreamNodeSet.Close();
            }

            // The mapping stream is rewound as well; an empty stream yields an empty MappingModel
            // through Import.
            mappingModelDataStream.Seek(0, SeekOrigin.Begin);

            TextReader readerMappingModel = new StreamReader(mappingModelDataStream);
            var loadedMappingModel = mappingModelPersistence.Import(readerMappingModel.ReadToEnd());
            readerMappingModel.Close();
            mappingModelDataStream.Close();

            // The second Project argument is always null here, so no symbol model is loaded.
            return new Project(uaInformationModel, null, loadedMappingModel);
        }


        /// <summary>
        /// Builds a project from a newly imported node set, keeping only the supplied required
        /// models that its first model declares as required.
        /// </summary>
        public Project ImportNewUserNodeSet(UANodeSet uaNodeSetUserNodeSet, RequiredUaModel[] requiredModels)
        {
            var uaInformationModel = new UaInformationModel();

            uaInformationModel.MainUaModel = uaNodeSetUserNodeSet;

            // With no candidates the project has the main model only, and Models is not touched.
            if (requiredModels == null || requiredModels.Length == 0)
                return new Project(uaInformationModel, null, null);

            // Only Models[0] is consulted; a node set whose Models is null or empty throws here.
            foreach (var requiredModel in uaNodeSetUserNodeSet.Models[0].RequiredModel)
            {
                // Model URIs are matched case-insensitively, and only the first candidate with an
                // equal URI is used. Each candidate must have a UaNodeSet with at least one model.
                var modelToAdd = requiredModels.FirstOrDefault(item =>
                        string.Compare(item.UaNodeSet.Models[0].ModelUri, requiredModel.ModelUri,
                            StringComparison.InvariantCultureIgnoreCase) == 0);

                // Declared requirements with no matching candidate are skipped silently.
                if (modelToAdd != null)
                {
                    // A new RequiredUaModel wrapper is created, but the UaNodeSet reference is
                    // shared with the caller's candidate.
                    uaInformationModel.RequiredUaModels.Add(new RequiredUaModel()
                    {
                        CanBeUsed = modelToAdd.CanBeUsed,
                        UaNodeSet = modelToAdd.UaNodeSet,
                        FileName = modelToAdd.FileName
                    });
                }
            }
            
            return new Project(uaInformationModel, null, null);
        }


        /// <summary>
        /// Saves a <see cref="Project"/> into a <see cref="Stream"/>.
        /// </summary>
        /// <param name="project">The <see cref="Project"/> to save.</param>
        /// <returns>Returns the <see cref="Stream"/> holding the saved project.</returns>
        public Stream Save(Project project) => null;

        #endregion
    }
}
