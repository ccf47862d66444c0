/*
 * One value-rank choice as a string, with its array-dimension pattern.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class ValueRankMetadata
    {
        public string ValueRank { get; set; }
        public string ArrayDimensionValidationRegEx { get; set; }
    }
}
