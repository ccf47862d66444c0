/*
 * An undoable action that swaps the packet held by a named member of one element between a stored
 * old and new packet. Undo and Redo both go through SetPacket, which finds the element by id,
 * replaces the packet inside the member's container, and invalidates the element's cached paint
 * commands. The element itself is returned as the result.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region class ModifyTraceMgrPacketContainerAction

    internal sealed class ModifyTraceMgrPacketContainerAction : AbstractVisuAction
    {
        #region private fields

        /// <summary>
        /// The element id, the member name and both packets are stored as the caller supplied them
        /// and are reused on every Undo and Redo.
        /// </summary>
        private int                   _nId;
        private string                _stVisualElemMember;
        private ITraceMgrPacket       _packetOld;
        private ITraceMgrPacket       _packetNew;
        #endregion

        #region constructors
        internal ModifyTraceMgrPacketContainerAction(VisualEditor editor,
                                                     int          nId,
                                                     string       stVisualElemMember, 
                                                     ITraceMgrPacket packetOld, 
                                                     ITraceMgrPacket packetNew) : base(editor)
        {
            _nId                  = nId;
            _stVisualElemMember   = stVisualElemMember;
            _packetOld            = packetOld;
            _packetNew            = packetNew;
        }
        #endregion

        #region private methods
        /// <summary>
        /// The element is looked up by id on each call instead of being held. If the member is
        /// missing, its value is null, or the value is not a packet container, no packet changes.
        /// Even then the paint cache is still invalidated and the element is returned.
        /// </summary>
        private IVisualElem SetPacket(ITraceMgrPacket packetToSet)
        {
            // Called for its effect only; the returned list is not used here.
            GetModifiableVisualElemList();

            IVisualElem      visualElem  = _editor.FindElementById(_nId);
            IVisualElemMember member     = visualElem.GetVisualElemMember(_stVisualElemMember);

            ITraceMgrPacketContainer container = null;

            if(member != null && member.Value != null)
            {
                container = member.Value as ITraceMgrPacketContainer;
            }

            if (container != null)
            {
                container.Packet = packetToSet;
            }

            _editor.InvalidateCachedPaintCommands(visualElem);
            return visualElem;
        }
        #endregion

        #region public methods

        public override object Undo()
        {
            return SetPacket(_packetOld);
        }

        public override object Redo()
        {
            return SetPacket(_packetNew);
        }
        #endregion 

        #region public properties

        public override string Description
        {
            get { return string.Empty; }
        }

        #endregion
    }
    #endregion

}
