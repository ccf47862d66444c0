/*
 * Drop handler for elements whose trace packet lives in their own "Trace" member. The object it
 * modifies is the visualization currently open in the editor, and the packet is read from the
 * member when its value is an ITraceMgrPacketContainer.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    [TypeGuid("{05543025-DA88-4B4D-BCE2-B95942B17EC3}")]
    internal sealed class TraceElementDragDropHandler : TraceMgrPacketElementDragDropHandler
    {
        internal override IMetaObject GetObjectToModify(IVisualElem elem)
        {
            return _visualEditor.GetObjectToModify();
        }

        /// <summary>
        /// Ignores moObjectToModify and reads the packet from the element alone; returns null if
        /// the member is missing or its value is not a container.
        /// </summary>
        internal override ITraceMgrPacket GetTraceMgrPacketToModify(IMetaObject moObjectToModify, IVisualElem elem)
        {
            ITraceMgrPacket traceMgrPacket = null;
            IVisualElemMember visualMember = elem.GetVisualElemMember("Trace");
            if (visualMember != null)
            {
                ITraceMgrPacketContainer container = visualMember.Value as ITraceMgrPacketContainer;
                if (container != null)
                {
                    traceMgrPacket = container.Packet;
                }
            }
            return traceMgrPacket;
        }
    }
}
