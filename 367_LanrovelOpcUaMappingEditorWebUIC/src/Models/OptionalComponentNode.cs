/*
 * One node in a recursive tree of optional components, with Children nesting further nodes. Three
 * separate flags record whether selection is possible, whether it is currently enabled, and
 * whether it is made.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class OptionalComponentNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsSelectionPossible { get; set; }
        public bool IsSelectionEnabled { get; set; }
        public bool IsSelected { get; set; }
        public string IconName { get; set; }
        public OptionalComponentNode[] Children { get; set; }
    }
}
