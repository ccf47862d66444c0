/*
 * A generic tree node with an id, name, icon and selectable flag; Children nests nodes of the same
 * type to any depth.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MultiTreeNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public bool IsSelectable { get; set; }
        public MultiTreeNode[] Children { get; set; }
    }
}
