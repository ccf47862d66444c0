/*
 * The chosen notifier type id plus the ids of the optional components selected for it.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EventTypeNotifierSelectedFormData
    {
        public string SelectedTypeDefinitionNodeId { get; set; }
        public string[] SelectedNodeIdsOfOptionalComponents { get; set; }
    }
}
