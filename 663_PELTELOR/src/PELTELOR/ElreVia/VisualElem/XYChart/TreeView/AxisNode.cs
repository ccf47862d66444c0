/*
 * Tree node for one chart axis. It wraps the axis properties, shows the axis name with an X or Y
 * suffix and its error state, and can be renamed in place. A valid rename updates the properties,
 * raises a changed event for this node and sends the change up the tree through NameChanged.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    [TypeGuid("{EF98DBCF-D301-485B-B6B0-E3A23A2D2E7E}")]
    [StorageVersion("3.5.12.0")]
    internal sealed class AxisNode : AbstractTreeTableNode
    {
        /// <summary>
        /// The constructor's as-cast leaves this null when it is given any other implementation of
        /// IXYChartPropertiesAxis.
        /// </summary>
        [StorageVersion("3.5.12.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Properties")]
        private XYChartPropertiesAxis _properties = null;

        #region Constructors

        public AxisNode()
        {
        }

        public AxisNode(IXYTreeTable model)
            : base(model)
        {
        }

        public AxisNode(IXYTreeTable model, IXYChartPropertiesAxis properties)
            : this(model)
        {
            _properties = properties as XYChartPropertiesAxis;
        }
        
    #endregion

        internal IXYChartPropertiesAxis Properties
        {
            get                     { return _properties; }
        }

        public override bool IsErrorPresent()
        {
            return Properties.IsErrorPresent();
        }

        public override object GetValue(int nColumnIndex)
        {
            string axisName = string.Empty;
            string stX_Y = string.Empty;
            // Children von rootAxes
            if (_properties != null)
            {
                axisName = _properties.AxisName;
                // Any position other than Axis_X shows as Y: an axis named Speed on the X axis
                // displays as "Speed (X)".
                stX_Y = (_properties.AxisPosition == EXYAxisPosition.Axis_X ? " (X)" : " (Y)");
            }

            // Daten für TreeList holen
            XYLabelTreeTableData xyLabelData = new XYLabelTreeTableData(_nodeColor, axisName, stX_Y, this.IsErrorPresent());

            return xyLabelData;
        } // 		public override object GetValue(int nColumnIndex)

        public override void SetValue(int nColumnIndex, object value)
        {
            // Only label data coming from the editor is accepted. A name rejected by
            // Common.TestAxisName is ignored without feedback, as is any edit when there are no
            // properties.
            if (value is XYLabelTreeTableData)
            {                
                XYLabelTreeTableData xyLabelData = value as XYLabelTreeTableData;
                // gültige Achsenname?
                if (Common.TestAxisName(xyLabelData.Text) == true)
                {
                    if (_properties != null)
                    {
                        _properties.AxisName = xyLabelData.Text;
                        _model.TTRaiseChanged(new TreeTableModelEventArgs(this, 0, this));
                        NameChanged();
                    }
                } // if (Common.TestAxisName(xyLabelData.Text) == true)
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public override object Clone()
        {
            // Clones the properties and builds a new node on the same model; children, parent and
            // color are not carried over.
            IXYChartPropertiesAxis properties = _properties.Clone() as IXYChartPropertiesAxis;
            AxisNode axisNode = new AxisNode(_model, properties);
            return axisNode;
        }
    }
}
