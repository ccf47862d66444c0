/*
 * A forest of generic tree nodes, with several roots held in Nodes.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MultiTree
    {
        public MultiTreeNode[] Nodes { get; set; }        
    }
}
