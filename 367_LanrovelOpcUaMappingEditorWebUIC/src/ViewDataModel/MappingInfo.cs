/*
 * Mapping state of one node. A new instance reads as valid and deletable but not mappable, because
 * only the second and third flags start out true.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MappingInfo
    {
        public bool IsMappingPossible { get; set; }
        public bool IsMappingValid { get; set; } = true;
        public bool CanMappingBeDeleted { get; set; } = true;
        public string MappedDataSourceNodeId { get; set; }
        public string PathOfMappedDataSourceNode { get; set; }
        public string ErrorMessageIfMappingInvalid { get; set; }
    }
}
