using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    /// <summary>
    /// A leaf of the trace compare holding one setting's value (a colour, a font, a line or point type, a flag):
    /// the element it belongs to (-1: none), the provider it was read from, which setting it is, and where its value
    /// is written back (the assignment description). Derived nodes show and compare the value; this node writes a
    /// variable's settings back, derived nodes their own settings. Written from its derived nodes and the trace variable
    /// compare (TraceMgrVariableDiffContentProvider), which creates it for the plain settings, with an icon where it has one.
    /// </summary>
    internal class EditableDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithProvider, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>Marks the line and point type nodes, which show the one graph type of a variable.</summary>
        internal const string ATTRIBUTE_GRAPH_TYPE = "GraphType";

        /// <summary>Marks the root node of a traced variable.</summary>
        internal const string ATTRIBUTE_VARIABLE_ROOT_NODE = "VariableRootNode";

        protected readonly int _iElemId;
        protected readonly IDiffGenericContentProviderBase _provider;
        protected readonly IAssignmentDescription _assignmentDescription;
        protected object _value;
        protected ConfigurationEntry _eConfigurationEntry;
        protected Icon _icon;

        protected EditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry)
            : this(iElemId, provider, value, eConfigurationEntry, null)
        {
        }

        internal EditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry,
            IAssignmentDescription assignmentDescription, Icon icon)
            : this(iElemId, provider, value, eConfigurationEntry, assignmentDescription)
        {
            _icon = icon;
        }

        internal EditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry,
            IAssignmentDescription assignmentDescription)
        {
            _iElemId = iElemId;
            _provider = provider;
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _assignmentDescription = assignmentDescription;
        }

        /// <summary>The id of the element the setting belongs to; -1 for none.</summary>
        internal int ElemId
        {
            get { return _iElemId; }
        }

        public object Value
        {
            get { return _value; }
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        /// <summary>A leaf: a new empty list each time.</summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get { return new IDiffGenericNode[0]; }
        }

        /// <summary>Equal when the other node is of the same kind, for the same setting, with an equal value (two nulls are equal).</summary>
        public virtual bool EqualsFlat(IDiffGenericNode other)
        {
            EditableDiffNode otherNode = other as EditableDiffNode;
            if (otherNode == null || otherNode.GetType() != GetType() || otherNode._eConfigurationEntry != _eConfigurationEntry)
            {
                return false;
            }
            return _value != null ? _value.Equals(otherNode._value) : otherNode._value == null;
        }

        public virtual Icon Icon
        {
            get { return _icon; }
        }

        public virtual string GetString()
        {
            return _value != null ? _value.ToString() : String.Empty;
        }

        /// <summary>
        /// Writes the value back into the variable the assignment description names, in the trace packet of the
        /// modifiable object: the graph type (line and point type nodes), the variable's flags and its plain settings.
        /// </summary>
        public virtual void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);
            ITraceMgrVariableAssignmentDescription variableAssignment = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            if (packet == null || variableAssignment == null)
            {
                return;
            }
            ITraceMgrVariable variable = packet.Variables[variableAssignment.Index];
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.LineType:
                case ConfigurationEntry.PointType:
                    variable.GraphType = (EGraphType)value;
                    break;
                case ConfigurationEntry.ActivateMinWarning:
                    variable.ActivateMinWarning = (bool)value;
                    break;
                case ConfigurationEntry.ActivateMaxWarning:
                    variable.ActivateMaxWarning = (bool)value;
                    break;
                case ConfigurationEntry.UseFillColor:
                    ITraceMgrVariable7 variable7 = variable as ITraceMgrVariable7;
                    if (variable7 != null)
                    {
                        variable7.CurveAreaUseFillColor = (bool)value;
                    }
                    break;
                case ConfigurationEntry.MinWarningArea:
                    variable.MinWarningArea = (float)value;
                    break;
                case ConfigurationEntry.MaxWarningArea:
                    variable.MaxWarningArea = (float)value;
                    break;
                default:
                    AssignExtendedValue(variable, value);
                    break;
            }
        }

        /// <summary>The settings of the later variable interfaces (record condition, line, curve area and its gradient).</summary>
        private void AssignExtendedValue(ITraceMgrVariable variable, object value)
        {
            ITraceMgrVariable3 variable3 = variable as ITraceMgrVariable3;
            ITraceMgrVariable5 variable5 = variable as ITraceMgrVariable5;
            ITraceMgrVariable7 variable7 = variable as ITraceMgrVariable7;
            ITraceMgrVariable8 variable8 = variable as ITraceMgrVariable8;
            IXYGradientViewEx gradient = variable7 != null ? variable7.CurveAreaFillGradient : null;
            switch (_eConfigurationEntry)
            {
                case ConfigurationEntry.VisibilityVariableName:
                    if (variable3 != null) variable3.VisibilityVariableName = (string)value;
                    break;
                case ConfigurationEntry.LineStyle:
                    if (variable5 != null) variable5.LineStyle = (EPenStyle)value;
                    break;
                case ConfigurationEntry.LineWidth:
                    if (variable5 != null) variable5.LineWidth = (byte)value;
                    break;
                case ConfigurationEntry.RecordCondition:
                    if (variable8 != null) variable8.RecordCondition = (string)value;
                    break;
                case ConfigurationEntry.CurveType:
                    if (variable7 != null) variable7.CurveType = (ECurveType)value;
                    break;
                case ConfigurationEntry.FillingType:
                    if (variable7 != null) variable7.CurveAreaFillingType = (EFillingType)value;
                    break;
                case ConfigurationEntry.FillingAlphaColor:
                    if (variable7 != null) variable7.CurveAreaFillAlphaColor = (int)value;
                    break;
                case ConfigurationEntry.GradientType:
                    if (gradient != null) gradient.GradientType = (int)value;
                    break;
                case ConfigurationEntry.GradientAngle:
                    if (gradient != null) gradient.Angle = (int)value;
                    break;
                case ConfigurationEntry.GradientCenterX:
                    if (gradient != null) gradient.CenterX = (int)value;
                    break;
                case ConfigurationEntry.GradientCenterY:
                    if (gradient != null) gradient.CenterY = (int)value;
                    break;
                case ConfigurationEntry.GradientBrightness:
                    if (gradient != null) gradient.Brightness = (int)value;
                    break;
                case ConfigurationEntry.GradientUseTwoColors:
                    // The compare shows a stored UseTwoColors of 0 as true (see the content provider).
                    if (gradient != null) gradient.UseTwoColors = (bool)value ? 0 : 1;
                    break;
            }
        }

        /// <summary>
        /// The trace packet to write into: through the snippet provider's parent, for the node's element where the
        /// parent tells packets by element.
        /// </summary>
        protected ITraceMgrPacket GetPacketToModify(IObject modifiableObject)
        {
            IDiffGenericSnippetProvider snippetProvider = _provider as IDiffGenericSnippetProvider;
            if (snippetProvider == null)
            {
                return null;
            }
            ITraceMgrPacketDiffGenericContentProvider2 byElement = snippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider2;
            if (byElement != null)
            {
                return byElement.GetPacket(modifiableObject, _iElemId);
            }
            ITraceMgrPacketDiffGenericContentProvider parent = snippetProvider.Parent as ITraceMgrPacketDiffGenericContentProvider;
            return parent != null ? parent.GetPacket(modifiableObject) : null;
        }
    }
}
