/*
 * Reads one data source's tree. Nodes name their children only by id in ChildrenIds, so walking
 * the tree means calling GetDataSourceSpecificNode for each id, starting from the root.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IDataSourceQueries
    {
        DataSourceNodeProperties[] GetDataSourceNodeProperties(string nodeId);
        DataSourceNodeInfo GetDataSourceRootNode();
        DataSourceNodeInfo GetDataSourceSpecificNode(string nodeId);
    }
}
