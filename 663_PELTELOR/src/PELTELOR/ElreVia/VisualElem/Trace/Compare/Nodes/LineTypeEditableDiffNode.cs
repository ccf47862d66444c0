/*
 * Shows a graph type setting as its line type in the comparison tree, both as text and as an icon.
 * Both are derived through Utils.ConvertToLineType.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;
    using PELTELOR.ElreVia.VisualPaintCommands;

    #region Class: LineTypeEditableDiffNode
    internal  sealed class LineTypeEditableDiffNode : EditableDiffNode {
        internal LineTypeEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, EGraphType eGraphType, IAssignmentDescription assignmentDescription) 
            : base(iElemId, provider, eGraphType, ConfigurationEntry.LineType, assignmentDescription) {
        }

        #region IDiffGenericSimpleNode Members

        public override string GetString() {
            // A value that is not an EGraphType falls back to the base text.
            if (_value is EGraphType) {
                return Utils.ConvertToLineType((EGraphType)_value).ToString();
            }
            return base.GetString();
        }

        public override System.Drawing.Icon Icon {
            get {
                // The icon is computed on first access and then cached in _icon. Unlike GetString,
                // it casts _value without a check, so the value must be an EGraphType when the
                // icon is first read.
                if (_icon == null) {
                    ELineType ePoint = Utils.ConvertToLineType((EGraphType)_value);
                    _icon = Utils.GetIcon(ePoint);
                }
                return _icon;
            }
        }
        #endregion
    }
    #endregion
}
