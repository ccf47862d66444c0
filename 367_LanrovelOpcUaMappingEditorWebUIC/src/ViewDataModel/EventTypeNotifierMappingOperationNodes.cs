/*
 * Repeats the two node ids of MappingOperationNodes and adds the id of the event-notifier node the
 * mapping concerns.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EventTypeNotifierMappingOperationNodes
    {
        public string InformationModelSelectedNodeId { get; set; }
        public string DataSourceSelectedNodeId { get; set; }
        public string EventTypeNotifierNodeId { get; set; }
    }
}
