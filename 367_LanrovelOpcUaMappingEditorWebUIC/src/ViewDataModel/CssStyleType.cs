/*
 * The two UI sizing styles, read through IToolQueries.StyleType.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public enum CssStyleType
    {
        Compact,
        Large
    }
}
