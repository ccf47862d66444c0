/*
 * Flattened form of MethodArgumentTypeFormData: the same entered values, with the value rank
 * reduced to a string and no patterns, data-type name or choice lists.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MethodArgumentTypeSelectedFormData
    {
        public string Name { get; set; }
        public string SelectedDatatypeNodeId { get; set; }
        public string ArrayDimensionValue { get; set; }
        public string SelectedValueRank { get; set; }        
        public string DescriptionLocale { get; set; }
        public string DescriptionValue { get; set; }
    }
}
