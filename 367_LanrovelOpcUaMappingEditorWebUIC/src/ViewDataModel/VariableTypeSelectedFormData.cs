/*
 * Entered values for a new variable node: the shared naming and node-id fields as strings, plus
 * ids for type definition, optional components, parent reference and data type. It also holds the
 * value as a null flag plus submitted fields, value rank and dimensions as text, access levels as
 * string lists, the sampling interval and the historizing flag.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class VariableTypeSelectedFormData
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
        public string SelectedDatatypeNodeId { get; set; }
        public bool IsValueNull { get; set; }
        /// <summary>
        /// Each entry keeps only a FieldInfo's id, kind and entered string, dropping its limits,
        /// choices and pattern.
        /// </summary>
        public SubmittableFieldInfo[] ValueFields { get; set; }
        public string SelectedValueRank { get; set; }
        public string ArrayDimensionValue { get; set; }
        public string[] SelectedAccessLevel { get; set; }
        public string[] SelectedUserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool CanHistorize { get; set; }
    }
}
