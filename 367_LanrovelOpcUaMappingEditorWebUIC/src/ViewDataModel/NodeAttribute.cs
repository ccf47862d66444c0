/*
 * One attribute of a node as a name-value pair of strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NodeAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
