/*
 * Groups five back-end service handles behind one object; every handle is settable, so each can be
 * replaced independently.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Services
{
    public interface IBackEndQueries
    {
        IInformationModelQueries InformationModelQueries { get; set; }
        IMappingQueries MappingQueries { get; set; }
        IDataSourceContainer DataSourceContainer { get; set; }
        IToolQueries ToolQueries { get; set; }
        IMessageHandler MessageHandler { get; set; }
    }
}
