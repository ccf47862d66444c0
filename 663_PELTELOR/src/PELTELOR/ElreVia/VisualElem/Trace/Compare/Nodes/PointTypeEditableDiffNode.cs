/*
 * Shows a graph type setting as its point type in the comparison tree. The text comes from
 * Utils.ConvertToPointType, and the icon from the display form of that point type.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;
    using PELTELOR.ElreVia.VisualPaintCommands;

    #region Class: PointTypeEditableDiffNode
    internal sealed class PointTypeEditableDiffNode : EditableDiffNode {
        internal PointTypeEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, EGraphType eGraphType, IAssignmentDescription assignmentDescription)
            : base(iElemId, provider, eGraphType, ConfigurationEntry.PointType, assignmentDescription) {
        }

        #region IDiffGenericSimpleNode Members

        public override string GetString() {
            // A value that is not an EGraphType falls back to the base text.
            if (_value is EGraphType) {
                return Utils.ConvertToPointType((EGraphType)_value).ToString();
            }
            return base.GetString();
        }

        public override System.Drawing.Icon Icon {
            get {
                // The icon is built once and cached. The cast is unchecked, so _value must be an
                // EGraphType when the icon is first read.
                if (_icon == null) {
                    EPointTypeDisplay ePoint = Utils.PointType_to_PointTypeDisplay(Utils.ConvertToPointType((EGraphType)_value));
                    _icon = Utils.GetIcon(ePoint);
                }
                return _icon;
            }
        }
        #endregion
    }
    #endregion
}
