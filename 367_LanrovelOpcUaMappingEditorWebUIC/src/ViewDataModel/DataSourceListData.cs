/*
 * One data source in a list: a Title to show and a Key to identify it.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class DataSourceListData
    {
        public string Title { get; set; }
        public string Key { get; set; }
    }
}
