/*
 * Wraps a boolean setting as an editable diff node and shows it in the comparison as the localized
 * yes or no text. Construction and all other editing behaviour are passed to EditableDiffNode
 * unchanged.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualPaintCommands;

    internal sealed class BoolEditableDiffNode : EditableDiffNode {

        internal BoolEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, bool bValue, ConfigurationEntry eConfigurationEntry) 
            : base(iElemId, provider, bValue, eConfigurationEntry) {
        }

        internal BoolEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, bool bValue, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(iElemId, provider, bValue, eConfigurationEntry, assignmentDescription)
        {
        }

        #region IDiffGenericSimpleNode Members
        public override string GetString() {
            // A node without a value shows an empty cell instead of yes or no.
            if (_value == null) {
                return string.Empty;
            }
            // _value is unboxed here, so whenever it is not null it must hold a bool.
            if ((bool)_value) {
                return Strings.CompareYes_Text;
            }
            return Strings.CompareNo_Text;
        }
        #endregion
    }
}
