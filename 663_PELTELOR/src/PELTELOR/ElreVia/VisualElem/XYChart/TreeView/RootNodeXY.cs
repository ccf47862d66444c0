/*
 * Top node of the XY chart tree. It holds the chart's properties packet and reports an error when
 * either the packet or any direct child is in error. Name changes arriving from the groups end
 * here and are handed to the model.
 */
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    [TypeGuid("{A5BE6B31-26EA-4053-AC5E-E3740552D5EA}")]
    [StorageVersion("3.5.12.0")] // Root-Node verändert
    internal sealed class RootNodeXY : AbstractTreeTableNode
    {
        /// <summary>
        /// The Properties setter stores null when the value is not an XYChartPropertiesPacket.
        /// </summary>
        [StorageVersion("3.5.12.0")] // Properties: "set" hinzugefügt
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Properties")]
        private XYChartPropertiesPacket _properties = null;

        #region Constructors

        public RootNodeXY()
        {
        }

        internal RootNodeXY(IXYTreeTable model)
            : base(model)
        {
            // The model creates this node without a packet, so Properties must be assigned before
            // IsErrorPresent or Clone is used.
            _properties = null;
        }

        /// <summary>
        /// Used by Clone to pair the model with a cloned packet.
        /// </summary>
        private RootNodeXY(IXYTreeTable model, IXYChartPropertiesPacket properties)
            : this(model)
        {
            _properties = properties as XYChartPropertiesPacket;
        }
        
    #endregion

        internal IXYChartPropertiesPacket Properties
        {
            get { return _properties; }
            set { _properties = value as XYChartPropertiesPacket; }
        }

        public override bool IsErrorPresent()
        {
            // The packet is checked first; the child check runs only when the packet reports no
            // error.
            return Properties.IsErrorPresent() || ChildrenInError();
        }

        public override object GetValue(int nColumnIndex)
        {
            // Daten für TreeList holen
            XYLabelTreeTableData xyLabelData = new XYLabelTreeTableData(Resources.XYChart_Name, IsErrorPresent());

            return xyLabelData;
        } // 		public override object GetValue(int nColumnIndex)

        public override void ChildNameChanged(AbstractTreeTableNode child)
        {
            // End of the name-change walk: the model forwards the renamed node to its listener.
            Model.NodeNameChanged(child);
        }

        public override object Clone()
        {
            IXYChartPropertiesPacket properties = _properties.Clone() as IXYChartPropertiesPacket;
            RootNodeXY rootNodeXY = new RootNodeXY(_model, properties);
            return rootNodeXY;
        }
    }
}
