/*
 * Title and message text for a node that cannot be mapped.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NotMappableInformation
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
