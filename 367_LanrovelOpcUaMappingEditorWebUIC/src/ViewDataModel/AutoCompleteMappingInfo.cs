/*
 * Pairs a data-source node id with the path text shown for it.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class AutoCompleteMappingInfo
    {
        public string DataSourceNodeId { get; set; }
        public string DataSourceNodePath { get; set; }
    }
}
