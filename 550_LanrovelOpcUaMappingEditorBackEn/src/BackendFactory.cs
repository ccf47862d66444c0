// Creates the back end for a host (the mapping editor plug-in, 626): the project service that
// holds the models, the queries over them and the host queries, written from that caller.
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation
{
    public static class BackendFactory
    {
        public static BackendData CreateBackendData(DataSourceQueriesBase dataSource, IToolQueries toolQueries, IRequiredModelDefaultSearchPathProvider requiredModelDefaultSearchPathProvider)
        {
            var projectService = new ProjectService(requiredModelDefaultSearchPathProvider);
            // The data source gets the same project service that is passed to the queries below as
            // their repository, so the data source, the mapping queries and the information model
            // queries all work on one set of models.
            dataSource.Repository = projectService;
            var backEndQueries = new BackEndWebQueries.BackEndQueries(projectService, dataSource, toolQueries);
            return new BackendData(projectService, backEndQueries);
        }
    }

    public class BackendData
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly gets a BackendData only from
        /// CreateBackendData.
        /// </summary>
        internal BackendData(IProjectService projectService, BackEndWebQueries.BackEndQueries backEndQueries)
        {
            ProjectService = projectService;
            BackEndQueries = backEndQueries;
        }

        public IProjectService ProjectService { get; }

        public IBackEndQueries BackEndQueries { get; }

        /// <summary>
        /// The cast always succeeds: BackEndQueries is get-only and set once in the constructor,
        /// which accepts only the concrete BackEndQueries type. HostQueries is reached this way
        /// because IBackEndQueries does not expose it.
        /// </summary>
        public IHostQueries HostQueries => ((BackEndWebQueries.BackEndQueries)BackEndQueries).HostQueries;
    }
}
