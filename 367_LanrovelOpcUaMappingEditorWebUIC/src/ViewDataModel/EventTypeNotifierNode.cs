/*
 * A notifier node with its own mapping state. Its Children are attribute entries rather than
 * notifier nodes, so each such tree has exactly one notifier at its root.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EventTypeNotifierNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public MappingInfo MappingInfo { get; set; }
        public EventTypeNotifierNodeAttributes[] Children { get; set; }
    }
}
