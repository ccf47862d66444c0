/*
 * Declares the mapping contract between information model nodes and data source nodes: finding
 * eligible targets for a data source node, adding and deleting mappings, autocomplete suggestions
 * and an automatic create-and-map path. Each change has a NodeChangedEventArgs event declared
 * beside it.
 */
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IMappingQueries
    {
        EligibleMappingNode[] GetEligibleInformationModelNodesForMapping(string datasourceNodeId);
        string PerformMappingOperation(MappingOperationNodes mappingOperationNodes);

        string PerformDeleteMappingOperation(string informationModelNodeId);

        bool IsMapped(string nodeId);

        event EventHandler<NodeChangedEventArgs> MappingAdded;
        event EventHandler<NodeChangedEventArgs> MappingRemoved;
        event EventHandler<NodeChangedEventArgs> MappingStateChanged;

        AutoCompleteMappingInfo[] GetAutoCompleteMappingSuggestions(string selectedInformationModelNodeId);

        NotMappableInformation GetNotMappableInformation(string informationModelNodeId, string datasourceNodeId);

        /// <summary>
        /// Takes the same two ids as CreateNodesAndMapAutomatically, so a caller can check before
        /// calling it.
        /// </summary>
        bool CanCreateNodesAndMapAutomatically(string informationModelNodeId, string datasourceNodeId);
        string CreateNodesAndMapAutomatically(string informationModelNodeId, string datasourceNodeId);
        event EventHandler<NodeChangedEventArgs> CreatedNodesAndMappedAutomatically;
    }
}
