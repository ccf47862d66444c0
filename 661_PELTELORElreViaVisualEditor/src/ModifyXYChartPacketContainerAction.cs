/*
 * An undoable action that swaps the XY chart properties packet held by a named member of one
 * element between a stored old and new packet. Undo and Redo both call SetPacket with the
 * corresponding packet, which looks the element up by id, replaces the packet in the member's
 * container and invalidates that element's cached paint commands. All fields are readonly, so the
 * action always toggles between the same two packets.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region class ModifyXYChartPacketContainerAction

    internal sealed class ModifyXYChartPacketContainerAction : AbstractVisuAction
    {
        #region private fields

        private readonly int                             _nId;
        private readonly string                          _stVisualElemMember;
        private readonly IXYChartPropertiesPacket        _packetOld;
        private readonly IXYChartPropertiesPacket        _packetNew;
        #endregion

        #region constructors
        internal ModifyXYChartPacketContainerAction(VisualEditor            editor,
                                                    int                     nId,
                                                    string                  stVisualElemMember, 
                                                    IXYChartPropertiesPacket packetOld, 
                                                    IXYChartPropertiesPacket packetNew) : base(editor)
        {
            _nId                  = nId;
            _stVisualElemMember   = stVisualElemMember;
            _packetOld            = packetOld;
            _packetNew            = packetNew;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Unlike the trace packet action, this does not call GetModifiableVisualElemList before
        /// looking up the element. A missing member, a null value or a value that is not a chart
        /// properties container leaves the packet unchanged. The paint cache is still invalidated
        /// and the element is returned.
        /// </summary>
        private IVisualElem SetPacket(IXYChartPropertiesPacket packetToSet)
        {
            IVisualElem      visualElem  = _editor.FindElementById(_nId);
            IVisualElemMember member     = visualElem.GetVisualElemMember(_stVisualElemMember);

            IXYChartPropertiesPacketContainer container = null;

            if(member != null && member.Value != null)
            {
                container = member.Value as IXYChartPropertiesPacketContainer;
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
