/*
 * A type-definition tree node that nests further nodes through Children. IsSelectable and
 * IsAbstract are independent flags, so the code filling them decides whether abstract nodes can be
 * chosen.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class TypeDefinitionTreeNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public bool IsSelectable { get; set; }
        public TypeDefinitionTreeNode[] Children { get; set; }
        public string Description { get; set; }
        public bool IsAbstract { get; set; }
    }
}
