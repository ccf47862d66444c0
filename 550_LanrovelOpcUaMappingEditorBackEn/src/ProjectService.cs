// The project service (IProjectService, and the repository the queries read), written from its
// callers: it holds the information model, mapping and data source projects and loads them
// through the persistence (600).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaModel.DataSources.Contracts.Project;
using Lanrovel.OpcUaModel.InformationModel.Project;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;
using Lanrovel.OpcUaModel.Mapping.Contracts.Project;
using OpcUaMappingEditor.Persistence.Contracts;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using OpcUaMappingEditor.Persistence.Implementation;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation
{
    /// <summary>
    /// The three project properties change only through the Import methods below. New and Open set
    /// the information model and mapping projects but leave DataSourceProject as it was.
    /// </summary>
    public class ProjectService : IProjectService, IRepository
    {
        private readonly IRequiredModelDefaultSearchPathProvider _requiredModelDefaultSearchPathProvider;
        /// <summary>
        /// One persistence instance per service handles loading, node set import and saving.
        /// </summary>
        private readonly ProjectPersistence _persistence = new ProjectPersistence(new InformationModelPersistence(), new MappingModelPersistence());

        public ProjectService(IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            _requiredModelDefaultSearchPathProvider = requiredModelDefaultSearchPathProvider;
        }

        /// <summary>
        /// Name follows ProjectFilePath, so it is null until Open or a successful Save sets a path.
        /// </summary>
        public string Name => Path.GetFileNameWithoutExtension(ProjectFilePath);

        public string ProjectFilePath { get; private set; }

        public InformationModelProject InformationModelProject { get; private set; }

        public IDataSourceProject DataSourceProject { get; private set; }

        public MappingModelProject MappingModelProject { get; private set; }

        /// <summary>
        /// New starts with an empty mapping project and does not reset ProjectFilePath, so a
        /// previously opened path remains.
        /// </summary>
        public void New(string domain, string version, DateTime publicationDate)
        {
            ImportInformationModelProject(InformationModelProject.Create(domain, version, publicationDate, _requiredModelDefaultSearchPathProvider));
            ImportMappingItems(new MappingModelProject());
        }

        public void New(string domain, string version, DateTime publicationDate, string coreModelFullFileName)
        {
            ImportInformationModelProject(InformationModelProject.CreateCoreModelFromFile(domain, version, publicationDate, coreModelFullFileName, _requiredModelDefaultSearchPathProvider));
            ImportMappingItems(new MappingModelProject());
        }

        public void Open(string filePath)
        {
            // The file stream is disposed once loading ends. ProjectFilePath is assigned only
            // after Import succeeds, so a failed load keeps the old path.
            using (var stream = File.OpenRead(filePath))
            {
                Import(_persistence.Load(stream));
            }

            ProjectFilePath = filePath;
        }

        public void OpenFromStreams(IEnumerable<UaModelDataStream> userModels, IEnumerable<UaModelDataStream> requiredModelsData, Stream mappingModelDataStream)
            => Import(_persistence.LoadFromStreams(userModels, requiredModelsData, mappingModelDataStream));

        /// <summary>
        /// The new main node set keeps those of the current required models that it requires; the
        /// mappings stay.
        /// </summary>
        public void ImportNewUserNodeSet(OpcInformationModel.UANodeSet uaNodeSetUserNodeSet)
        {
            // Without a current information model project, null is passed as the list of required
            // models.
            var project = _persistence.ImportNewUserNodeSet(uaNodeSetUserNodeSet, InformationModelProject?.UaInformationModel.RequiredUaModels.ToArray());
            ImportInformationModelProject(new InformationModelProject(project.UaInformationModel, _requiredModelDefaultSearchPathProvider));
        }

        /// <summary>
        /// Saving runs on a thread pool task and needs both InformationModelProject and
        /// MappingModelProject to be set. The data source part of the saved Project is passed as
        /// null.
        /// </summary>
        public Task<bool> Save(string filePath)
        {
            return Task.Run(() =>
            {
                var stream = _persistence.Save(new Project(InformationModelProject.UaInformationModel, null, MappingModelProject.MappingModel));
                // A null stream from the persistence reports false and leaves ProjectFilePath
                // unchanged.
                if (stream == null)
                    return false;
                // The serialized stream is copied into a newly created or overwritten file, and
                // both streams are disposed afterwards.
                using (stream)
                using (var file = File.Create(filePath))
                {
                    stream.CopyTo(file);
                }

                // The path is set only after the copy completes. It is written from the background
                // task.
                ProjectFilePath = filePath;
                return true;
            });
        }

        public void ImportInformationModelProject(InformationModelProject informationModelProject) => InformationModelProject = informationModelProject;

        public void ImportMappingItems(MappingModelProject mappingModelProject) => MappingModelProject = mappingModelProject;

        /// <summary>
        /// Only this method sets DataSourceProject. Open, New and Save never change it.
        /// </summary>
        public void ImportDataSourceProject(IDataSourceProject dataSourceProject) => DataSourceProject = dataSourceProject;

        private void Import(Project project)
        {
            // A null project from the persistence becomes an InvalidDataException, so callers see
            // a failure instead of empty projects.
            if (project == null)
                throw new InvalidDataException("The project could not be loaded.");

            ImportInformationModelProject(new InformationModelProject(project.UaInformationModel, _requiredModelDefaultSearchPathProvider));
            // A loaded project without mapping data still gets an empty mapping project, so
            // MappingModelProject is not null after a successful load.
            ImportMappingItems(project.MappingModel != null ? new MappingModelProject(project.MappingModel) : new MappingModelProject());
        }
    }
}
