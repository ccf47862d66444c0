/*
 * Holds a forest of base-model entries: several top-level nodes, each with its own nested
 * children.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class BaseModelReferenceTree
    {
        public BaseModelReferenceTreeNode[] Nodes { get; set; }
    }
}
