/*
 * Describes one input field of a value editor: its kind, choice list, id, current value, numeric
 * limits, decimal places and pattern. The selected value stays a string whatever the field's kind.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class FieldInfo
    {
        public InputFieldType InputFieldType { get; set; }
        public string[] FieldValueSource { get; set; }
        public string FieldId { get; set; }
        public string SelectedFieldValue { get; set; }
        public double MinimumValue { get; set; }
        public double MaximumValue { get; set; }
        public int NumberOfAllowedDecimalPlaces { get; set; }
        public string ValidationRegEx { get; set; }
    }
}
