/*
 * An object instance node that adds an event notifier byte and raw XML extension elements. Its
 * NodeClass stays the inherited Object.
 */
using System.Xml;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaObjectModel : UaInstanceModel
    {
        public UaObjectModel(NodeId nodeId) : base(nodeId)
        {
        }

        public byte EventNotifier { get; set; }
        public XmlElement[] Extensions { get; set; }
    }
}
