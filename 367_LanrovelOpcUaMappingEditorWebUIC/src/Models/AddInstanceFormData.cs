/*
 * Holds one add-instance form: the chosen node class with enabled and visible flags per class, one
 * nested form-data object per class, and the naming, node-id, display-name, browse-name and
 * description fields that all classes share. Choices come as pairs: a selected string beside an
 * array of available strings.
 */
using System;
using Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class AddInstanceFormData
    {
        public NodeClassType SelectedNodeClass { get; set; }
        public bool IsObjectNodeClassEnabled { get; set; }
        public bool IsObjectNodeClassVisible { get; set; }
        public bool IsVariableNodeClassEnabled { get; set; }
        public bool IsVariableNodeClassVisible { get; set; }
        /// <summary>
        /// The three nested objects are separate references that default to null, so a reader
        /// cannot assume each one is filled.
        /// </summary>
        public ObjectTypeFormData ObjectTypeFormData { get; set; }
        public VariableTypeFormData VariableTypeFormData { get; set; }
        public MethodTypeFormData MethodTypeFormData { get; set; }


        public String Name { get; set; }
        /// <summary>
        /// Patterns travel as plain strings beside the values they constrain; nothing in this class
        /// applies them.
        /// </summary>
        public String NameValidationRegEx { get; set; }
        public String ParentNodeId { get; set; }
        public String ParentNodeName { get; set; }
        public String SelectedNamespace { get; set; }
        public String[] AvailableNamespaces { get; set; }
        public String SelectedNodeIdType { get; set; }
        public String[] AvailableNodeIdType { get; set; }
        public bool IsEditingNodeIdTypeAllowed { get; set; }
        public String NodeIdValue { get; set; }
        public bool IsEditingNodeIdValue { get; set; }
        public String DisplayNameLocale { get; set; }
        public String DisplayNameValue { get; set; }
        public string DisplayNameValueValidationRegEx { get; set; }
        public String SelectedBrowseNameNsIndex { get; set; }
        public String[] AvailableBrowseNameNsIndex { get; set; }
        public String BrowseNameValue { get; set; }
        public string BrowseNameValueValidationRegEx { get; set; }
        public String DescriptionLocale { get; set; }
        public String DescriptionValue { get; set; }
        public bool IsMethodNodeClassEnabled { get; set; }
        public bool IsMethodNodeClassVisible { get; set; }
    }
}
