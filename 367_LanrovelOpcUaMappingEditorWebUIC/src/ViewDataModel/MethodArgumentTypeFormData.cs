/*
 * The form for one method argument: a name with its pattern, a data type as an id plus a name, a
 * value rank chosen from the available ranks, array dimensions as text, and a localized
 * description. The selected rank carries the pattern that pairs with ArrayDimensionValue.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class MethodArgumentTypeFormData
    {
        public string Name { get; set; }
        public string NameValidationRegEx { get; set; }
        public string SelectedDatatypeNodeId { get; set; }
        public string SelectedDatatypeNodeName { get; set; }
        public string ArrayDimensionValue { get; set; }
        public ValueRankMetadata SelectedValueRank { get; set; }
        public ValueRankMetadata[] AvailableValueRanks { get; set; }
        public string DescriptionLocale { get; set; }
        public string DescriptionValue { get; set; }
    }
}
