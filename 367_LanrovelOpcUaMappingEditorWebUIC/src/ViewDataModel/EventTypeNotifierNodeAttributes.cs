/*
 * An attribute entry under an event notifier, with its own mapping state; Children nests more
 * entries of this type, so attributes form a tree of any depth.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EventTypeNotifierNodeAttributes
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public MappingInfo MappingInfo { get; set; }
        public EventTypeNotifierNodeAttributes[] Children { get; set; }
    }
}
