// The back end's entry point (IBackEndQueries), written from its callers: the queries hold it and
// reach their siblings, the message handler and the data source container through it.
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    public class BackEndQueries : IBackEndQueries
    {
        internal BackEndQueries(IRepository repository, DataSourceQueriesBase dataSource, IToolQueries toolQueries)
        {
            MessageHandler = new MessageHandler();
            HostQueries = new HostQueries(this);
            DataSourceContainerQueries = new DataSourceContainerQueries(dataSource);
            DataSourceContainer = DataSourceContainerQueries;
            MappingQueries = new MappingQueries(repository, this);
            InformationModelQueries = new InformationModelQueries(repository, this);
            ToolQueries = toolQueries;
        }

        public IInformationModelQueries InformationModelQueries { get; set; }

        IMappingQueries IBackEndQueries.MappingQueries
        {
            get => MappingQueries;
            set => MappingQueries = (MappingQueries)value;
        }

        internal MappingQueries MappingQueries { get; private set; }

        public IDataSourceContainer DataSourceContainer { get; set; }

        public IToolQueries ToolQueries { get; set; }

        public IMessageHandler MessageHandler { get; set; }

        public HostQueries HostQueries { get; }

        internal DataSourceContainerQueries DataSourceContainerQueries { get; }

        /// <summary>
        /// Taken by every query that changes the models, so that one change runs at a time.
        /// </summary>
        internal object GlobalChangeModelActionsLockObject { get; } = new object();
    }
}
