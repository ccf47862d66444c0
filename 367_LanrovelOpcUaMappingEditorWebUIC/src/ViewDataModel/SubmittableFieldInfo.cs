/*
 * Keeps three parts of a FieldInfo: the field id, its kind and the entered string.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class SubmittableFieldInfo
    {
        public InputFieldType InputFieldType { get; set; }                        
        public string SelectedFieldValue { get; set; }
        public string FieldId { get; set; }
    }
}
