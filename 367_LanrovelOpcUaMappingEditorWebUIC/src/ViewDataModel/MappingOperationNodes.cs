/*
 * Pairs the ids of the information-model node and the data-source node involved in one mapping
 * operation.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MappingOperationNodes
    {
        public string InformationModelSelectedNodeId { get; set; }
        public string DataSourceSelectedNodeId { get; set; }
    }
}
