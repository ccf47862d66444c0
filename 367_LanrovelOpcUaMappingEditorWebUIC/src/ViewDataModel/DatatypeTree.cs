/*
 * Wraps the data-type hierarchy as a single root of the generic MultiTreeNode shape.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class DatatypeTree
    {
        public MultiTreeNode RootNode { get; set; }
    }
}
