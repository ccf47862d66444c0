/*
 * Entered values for a new method node, all as strings: name, parent, namespace, node-id type and
 * value, display name, browse name with its namespace index, description and parent reference. It
 * mirrors the fields shared with AddInstanceFormData, without patterns or choice lists.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MethodTypeSelectedFormData
    {
        public string Name { get; set; }
        public string ParentNodeId { get; set; }
        public string SelectedNamespace { get; set; }
        public string SelectedNodeIdType { get; set; }
        public string NodeIdValue { get; set; }
        public string DisplayNameLocale { get; set; }
        public string DisplayNameValue { get; set; }
        public string SelectedBrowseNameNsIndex { get; set; }
        public string BrowseNameValue { get; set; }
        public string DescriptionLocale { get; set; }
        public string DescriptionValue { get; set; }
        public string ParentReferenceNodeId { get; set; }
    }
}
