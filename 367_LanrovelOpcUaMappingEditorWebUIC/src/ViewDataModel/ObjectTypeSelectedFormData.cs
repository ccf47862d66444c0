/*
 * Entered values for a new object node as plain strings: the shared naming, node-id, display-name,
 * browse-name and description fields, plus type definition and parent reference. It adds two id
 * lists, one for optional components and one for event notifiers, making it the string-only
 * counterpart of AddInstanceFormData combined with ObjectTypeFormData.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class ObjectTypeSelectedFormData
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
        public string SelectedTypeDefinitionNodeId { get; set; }
        public string[] SelectedNodeIdsOfOptionalComponents { get; set; }
        public string ParentReferenceNodeId { get; set; }
        public string[] SelectedEventNotifiers { get; set; }
    }
}
