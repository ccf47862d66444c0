/*
 * One row in a node's reference list: target id, reference type, node class, name, modelling rule,
 * data type, and whether a delete button is shown.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NodeReference
    {
        public string Id { get; set; }
        public string ReferenceType { get; set; }
        public string NodeClass { get; set; }
        public string Name { get; set; }
        public string ModellingRule { get; set; }
        public string DataType { get; set; }
        public bool DeleteButton { get; set; }        
    }
}
