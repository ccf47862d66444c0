/*
 * Declares the mapping operations a data source supplies: listing the information model nodes
 * eligible for mapping from a node, validating one mapping item with an error message, and
 * creating, inserting and updating items that link a UA node ID with a symbol path.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;
using System.Collections.Generic;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries
{
    public interface IMappingInfoProvider
    {
        EligibleMappingNode[] GetEligibleInformationModelNodesForMapping(string nodeId);
        bool CheckIfSingleMappingItemIsValid(MappingItem mappingItem, out string errorMessage);
        void CreateMappingItem(ref MappingItem mappingItem, string uaNodeId, string symbolPath);
        void HandleNewMappingItemInsertion(string uaNodeId, string symbolPath);
        void UpdateMappingItem(MappingItem mappingItem, List<string> affectedNodeAddresses);
    }
}
