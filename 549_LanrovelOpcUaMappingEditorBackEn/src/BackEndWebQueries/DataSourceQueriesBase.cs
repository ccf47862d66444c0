/*
 * Declares an abstract base that makes a data source implementation supply both the data source
 * queries and the mapping queries, with every operation left abstract. Implementations share a
 * settable repository that exposes the information model, mapping model and data source projects.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using System.Collections.Generic;
using Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Services;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries
{
    public abstract class DataSourceQueriesBase :IDataSourceQueries, IMappingInfoProvider
    {
        /// <summary>
        /// Nothing here assigns it, so it stays null until the owner sets it.
        /// </summary>
        public IRepository Repository { get; set; }
        public abstract EligibleMappingNode[] GetEligibleInformationModelNodesForMapping(string nodeId);
        public abstract bool CheckIfSingleMappingItemIsValid(MappingItem mappingItem, out string errorMessage);
        /// <summary>
        /// The item is passed by reference, so an implementation may replace the caller's instance
        /// instead of only filling it.
        /// </summary>
        public abstract void CreateMappingItem(ref MappingItem mappingItem, string uaNodeId, string symbolPath);
        public abstract void HandleNewMappingItemInsertion(string uaNodeId, string symbolPath);
        public abstract void UpdateMappingItem(MappingItem mappingItem, List<string> affectedNodeAddresses);
        public abstract DataSourceNodeProperties[] GetDataSourceNodeProperties(string nodeId);
        public abstract DataSourceNodeInfo GetDataSourceRootNode();
        public abstract DataSourceNodeInfo GetDataSourceSpecificNode(string nodeId);
    }
}
