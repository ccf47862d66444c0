/*
 * Tree node for one chart curve. It wraps the curve properties, shows the curve name followed by
 * the axis it uses and its error state, and can be renamed in place. A name accepted by
 * Common.TestCurveName is written to the properties, refreshes this row and travels up the tree
 * through NameChanged.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    [TypeGuid("{503A870C-D918-407C-8D9A-0D570FCAE643}")]
    [StorageVersion("3.5.12.0")]
    internal sealed class CurveNode : AbstractTreeTableNode
    {
        [StorageVersion("3.5.12.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Properties")]
        private XYChartPropertiesCurve _properties = null;

        #region Constructors

        public CurveNode() { }

        public CurveNode(IXYTreeTable model)
            : base(model)
        {
        }

        public CurveNode(IXYTreeTable model, IXYChartPropertiesCurve properties)
            : this(model)
        {
            // The as-cast leaves this null for any other implementation of
            // IXYChartPropertiesCurve.
            _properties = properties as XYChartPropertiesCurve;
        }
    #endregion

        internal IXYChartPropertiesCurve Properties
        {
            get { return _properties; }
        }

        public override bool IsErrorPresent()
        {
            return Properties.IsErrorPresent();
        }

        public override object GetValue(int nColumnIndex)
        {
            string curveName = string.Empty;
            string strAxis = string.Empty;
            // Children von rootAxes
            if (_properties != null)
            {
                curveName = _properties.CurveName;
                // The axis name appears in brackets after the curve name: curve Temp on axis Y1
                // displays as "Temp [Y1]".
                strAxis = " [" + _properties.AxisToUse + "]";
            }

            // Daten für TreeList holen
            XYLabelTreeTableData xyLabelData = new XYLabelTreeTableData(_nodeColor, curveName, strAxis, this.IsErrorPresent());

            return xyLabelData;
        } // 		public override object GetValue(int nColumnIndex)

        public override void SetValue(int nColumnIndex, object value)
        {
            // Non-label values, names rejected by the check, and edits made when there are no
            // properties all leave the node unchanged.
            if (value is XYLabelTreeTableData)
            {
                XYLabelTreeTableData xyLabelData = value as XYLabelTreeTableData;
                // gültige Kurvenname?
                if (Common.TestCurveName(xyLabelData.Text) == true)
                {
                    if (_properties != null)
                    {
                        _properties.CurveName = xyLabelData.Text;
                        _model.TTRaiseChanged(new TreeTableModelEventArgs(this, 0, this));
                        NameChanged();
                    }
                }
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public override object Clone()
        {
            // Only the properties are cloned; the new node starts with no children or parent and
            // with a black color.
            IXYChartPropertiesCurve properties = _properties.Clone() as IXYChartPropertiesCurve;
            CurveNode curveNode = new CurveNode(_model, properties);
            return curveNode;
        }
    }
}
