/*
 * Represents one trace variable as a titled list member in the comparison tree. The node keeps the
 * variable, its name as the compared value, and a virtual index. The parent variables node uses
 * that index to insert or remove the variable. AssignValue renames a variable in the packet being
 * modified.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualPaintCommands;

    #region Class: TraceMgrVariableDiffNode
    internal sealed class TraceMgrVariableDiffNode : TitledDiffNode, IDiffGenericNodeWithSimpleValue, IDiffGenericListMemberNode {
        private string _stVariableName;
        private ITraceMgrVariable _variable;
        private int _iIndex;
        private readonly IAssignmentDescription _assignmentDescription;
        private int _iElemId;

        /// <summary>
        /// The variable is dereferenced for the title, so it must not be null. The title and the
        /// value both take the name as it is at construction time.
        /// </summary>
        internal TraceMgrVariableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, ITraceMgrVariable variable, IAssignmentDescription assignmentDescription, int iIndex)
            : base(provider, variable.VariableName, GetIcon("VarSmall")) {
            _iElemId = iElemId;
            _stVariableName = variable.VariableName;
            _variable = variable;
            _assignmentDescription = assignmentDescription;
            _iIndex = iIndex;
            // Marks this node as the root of a variable subtree.
            AddAttribute(EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE);
        }

        #region IDiffGenericNodeWithSimpleValue Members
        /// <summary>
        /// The target is located by the assignment description's Index, not by _iIndex. Without a
        /// matching description or packet, the call does nothing.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value) {
            ITraceMgrPacket traceMgrPacket = GetPacketToModify(modifiableObject, _iElemId);
            ITraceMgrVariable variable = null;
            ITraceMgrVariableAssignmentDescription assignmentDescription = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            if (assignmentDescription != null && traceMgrPacket != null) {
                // Index must lie within the packet's Variables.
                variable = traceMgrPacket.Variables[assignmentDescription.Index];
            }
            if (variable != null) {
                // value must be a string or null, because it is cast directly.
                variable.VariableName = (string)value;
            }
        }

        /// <summary>
        /// Returns the name captured at construction, so later renames of the variable are not
        /// reflected.
        /// </summary>
        public object Value {
            get {
                return _stVariableName;
            }
        }
         #endregion

        #region Util
        /// <summary>
        /// Loads the named .ico from the embedded resources of this assembly through the engine's
        /// resource manager.
        /// </summary>
        private static System.Drawing.Icon GetIcon(string stIconName) {
            IEngine engine = APEnvironment.Engine;
            return engine.ResourceManager.GetIcon(typeof(TraceMgrVariableDiffNode), string.Format("PELTELOR.ElreVia.VisualElem.Resources.{0}.ico", stIconName));
        }
        #endregion

        #region Instances
        internal ITraceMgrVariable Variable {
            get {
                return _variable;
            }
        }
        #endregion

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// Settable so that the list ordering can be changed. The comparer sorts by this value, and
        /// the parent node uses it as the insert or remove position.
        /// </summary>
        public override int VirtualIndex {
            get {
                return _iIndex;
            }
            set {
                _iIndex = value;
            }
        }
        #endregion
    }
    #endregion
}
