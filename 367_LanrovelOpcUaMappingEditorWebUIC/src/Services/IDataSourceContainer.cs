/*
 * Lists data sources as title-key pairs, selects one by string, and hands out the query object for
 * the selection. DataSourceChanged uses plain EventArgs, so handlers must query again to learn the
 * new state.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IDataSourceContainer
    {
        IDataSourceQueries GetSelectedDataSourceQueries();
        event EventHandler<EventArgs> DataSourceChanged;

        DataSourceListData[] GetDataSourceList();
        String SetSelectedDataSource(string selectedDataSource);
    }
}
