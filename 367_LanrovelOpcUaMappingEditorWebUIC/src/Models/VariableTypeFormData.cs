/*
 * Variable-specific part of the add-instance form: type definition, data type and parent reference
 * as id-name pairs, value-editor metadata, value rank with its choices, and array dimensions as
 * raw text. It also holds access levels as selected and available string lists, the sampling
 * interval and the historizing flag.
 */
using System;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{        
    public class VariableTypeFormData
    {
        public String SelectedTypeDefinitionNodeId { get; set; }
        public String SelectedTypeDefinitionNodeName { get; set; }
        public String SelectedDatatypeNodeId { get; set; }
        public String SelectedDatatypeNodeName { get; set; }
        public String ParentReferenceNodeId { get; set; }
        public String ParentReferenceNodeName { get; set; }
        public ValueFieldMetadata ValueFieldMetadata { get; set; }
        /// <summary>
        /// Each ValueRankMetadata carries its own array-dimension pattern, so the pattern that
        /// pairs with ArrayDimensionValue comes from the selected rank.
        /// </summary>
        public ValueRankMetadata SelectedValueRank { get; set; }
        public ValueRankMetadata[] AvailableValueRanks { get; set; }
        public string ArrayDimensionValue { get; set; }
        public string[] SelectedAccessLevel { get; set; }
        public string[] AvailableAccessLevel { get; set; }
        public string[] SelectedUserAccessLevel { get; set; }
        public string[] AvailableUserAccessLevel { get; set; }

        public double MinimumSamplingInterval { get; set; }
        public bool CanHistorize { get; set; }
    }
}
