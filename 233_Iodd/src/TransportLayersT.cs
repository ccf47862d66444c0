/*
 * Container for transport layer details whose only named child is PhysicalLayer; CreateChild
 * builds it as PhysicalLayerT while reading, and the getter returns it.
 */
namespace Iodd
{
    public class TransportLayersT : ElementT
    {
        public const string ConstTransportLayers = "TransportLayers";

        public TransportLayersT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "PhysicalLayer":
                    newElement = new PhysicalLayerT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstTransportLayers;

        /// <summary>
        /// Null when there is no PhysicalLayer child, or when the child with that name is not a
        /// PhysicalLayerT.
        /// </summary>
        public PhysicalLayerT PhysicalLayer => GetFirstChildWith("PhysicalLayer") as PhysicalLayerT;
    }
}
