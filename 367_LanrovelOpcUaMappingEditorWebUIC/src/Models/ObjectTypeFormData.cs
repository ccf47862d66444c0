/*
 * Object-specific part of the add-instance form: the chosen type definition and parent reference,
 * each as an id plus a name, and event notifiers as a selected subset beside all available
 * choices.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class ObjectTypeFormData
    {
        public String SelectedTypeDefinitionNodeId { get; set; }
        public String SelectedTypeDefinitionNodeName { get; set; }
        public String ParentReferenceNodeId { get; set; }
        public String ParentReferenceNodeName { get; set; }
        public string[] SelectedEventNotifiers { get; set; }
        public string[] AvailableEventNotifiers { get; set; }
    }
}
