// The data source container (IDataSourceContainer), written from its callers: it holds the one
// data source the host hands to the back end, as the queries' data source and mapping checks.
using System;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Implementation.BackEndWebQueries
{
    public class DataSourceContainerQueries : IDataSourceContainer
    {
        private readonly DataSourceQueriesBase _dataSource;

        internal DataSourceContainerQueries(DataSourceQueriesBase dataSource)
        {
            _dataSource = dataSource;
        }

        public event EventHandler<EventArgs> DataSourceChanged;

        internal IDataSourceQueries DataSourceQueries => _dataSource;

        internal IMappingInfoProvider DataSourceManager => _dataSource;

        private string Key => _dataSource.GetType().Name;

        public IDataSourceQueries GetSelectedDataSourceQueries() => DataSourceQueries;

        public DataSourceListData[] GetDataSourceList() => new[] { new DataSourceListData { Key = Key, Title = Key } };

        public string SetSelectedDataSource(string selectedDataSource) => Key;

        /// <summary>
        /// The host loaded another symbol configuration: the views of the data source reload.
        /// </summary>
        internal void SetSymbolConfigurationChanged() => DataSourceChanged?.Invoke(this, EventArgs.Empty);
    }
}
