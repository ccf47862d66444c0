/*
 * The type definition chosen for an event notifier, given as an id plus a display name.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EventTypeNotifierFormData
    {
        public string SelectedTypeDefinitionNodeId { get; set; }
        public string SelectedTypeDefinitionNodeName { get; set; }
    }
}
