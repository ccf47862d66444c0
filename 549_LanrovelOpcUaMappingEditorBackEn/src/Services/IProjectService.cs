/*
 * Declares the project lifecycle: creating a new project for a domain, version and publication
 * date, opening one from a file path or from streams, saving it, and importing a user node set or
 * individual project parts. It exposes the information model, data source and mapping model
 * projects that these calls work on.
 */
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services
{
    public interface IProjectService
    {
        string Name { get; }

        string ProjectFilePath { get; }
        InformationModelProject InformationModelProject { get; }
        IDataSourceProject DataSourceProject { get; }

        MappingModelProject MappingModelProject { get; }

        void New(string domain, string version, DateTime publicationDate);

        void New(string domain, string version, DateTime publicationDate, string coreModelFullFileName);

        void Open(string filePath);

        /// <summary>
        /// Loads from streams instead of a path, taking user models and required models as separate
        /// sequences plus one mapping model stream.
        /// </summary>
        void OpenFromStreams(IEnumerable<UaModelDataStream> userModels, IEnumerable<UaModelDataStream> requiredModelsData,
            Stream mappingModelDataStream);

        void ImportNewUserNodeSet(OpcInformationModel.UANodeSet uaNodeSetUserNodeSet);

        /// <summary>
        /// Save is asynchronous, so callers must await it to get its Boolean result.
        /// </summary>
        Task<bool> Save(string filePath);

        void ImportInformationModelProject(InformationModelProject informationModelProject);

        void ImportMappingItems(MappingModelProject mappingModelProject);

        void ImportDataSourceProject(IDataSourceProject dataSourceProject);
    }
}
