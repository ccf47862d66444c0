/*
 * Pairs a node's identifier with the name shown for it.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class DisplayNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
