/*
 * An information-model tree node: the shared node fields plus mapping state, node type, attached
 * event notifiers and a numeric namespace id.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class InformationModelNodeInfo : NodeInfo
    {
        public MappingInfo MappingInfo { get; set; }
        public InformationModelNodeType NodeType { get; set; }
        public EventTypeNotifierNode[] EventNotifierNodes { get; set; }
        public int NamespaceId { get; set; }
    }
}
