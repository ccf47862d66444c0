/*
 * Holds a node ID together with a list of optional property node IDs.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.ExtensionObjects
{
    public class LGeneratesEvent
    {
        public string NodeId { get; set; }
        public string[] OptionalPropertyNodeIds { get; set; }
    }
}
