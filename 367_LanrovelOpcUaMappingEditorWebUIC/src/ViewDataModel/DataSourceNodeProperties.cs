/*
 * A name-value property of a data-source node; Children nests sub-properties, so the properties
 * form a tree.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class DataSourceNodeProperties
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public DataSourceNodeProperties[] Children { get; set; }
    }
}
