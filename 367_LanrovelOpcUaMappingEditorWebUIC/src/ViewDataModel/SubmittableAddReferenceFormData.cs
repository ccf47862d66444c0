/*
 * Describes a new reference between SelectedNodeId and TargetNodeId, with its type and a direction
 * flag.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class SubmittableAddReferenceFormData
    {
        public string ReferenceTypeNodeId { get; set; }
        public string TargetNodeId { get; set; }
        public string SelectedNodeId { get; set; }
        public bool IsForward { get; set; }
    }
}
