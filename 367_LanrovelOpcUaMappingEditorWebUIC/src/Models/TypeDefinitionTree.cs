/*
 * Wraps a type-definition hierarchy as a single root node whose Children hold the rest.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class TypeDefinitionTree
    {
        public TypeDefinitionTreeNode RootNode { get; set; }        
    }
}
