/*
 * A reference given by its type id and target id, with its direction.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NodeReferenceModel
    {
        public bool IsForward { get; set; }
        public string ReferenceTypeNodeId { get; set; }
        public string NodeId { get; set; }        
    }
}
