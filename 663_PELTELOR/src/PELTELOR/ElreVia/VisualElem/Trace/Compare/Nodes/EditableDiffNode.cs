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
    /// variable's graph type and flags back, derived nodes their own settings. Written from its derived nodes and the
    /// trace variable compare (in no part of this assembly).
    /// </summary>
    internal abstract class EditableDiffNode : AttributedDiffNode, IDiffGenericNode, IDiffGenericNodeWithProvider, IDiffGenericNodeWithSimpleValue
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

        protected EditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry,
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
        /// modifiable object: the graph type (line and point type nodes) and the variable's flags.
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
