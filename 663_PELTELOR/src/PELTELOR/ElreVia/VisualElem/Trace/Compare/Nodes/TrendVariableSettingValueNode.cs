/*
 * Leaf node holding one setting value of a trend variable row, used for comparison and editing.
 * The display text is built from the value instead of a stored string. Writing back is handled
 * only for the visibility entry: the new value goes into the matching row of the packet's diagram
 * variable settings.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    internal class TrendVariableSettingValueNode : TrendVariableSettingsSimpleValueNodeBase
    {
        #region construction
        /// <summary>
        /// The base display string is null because GetString formats the value instead. RowValue is
        /// the row this value came from, and AssignValue uses it later to find that row in the
        /// packet.
        /// </summary>
        internal TrendVariableSettingValueNode(IDiffGenericContentProviderBase provider, object value, ConfigurationEntry eConfigurationEntry, ITrendVariableDisplayInfo RowValue)
            : base(provider, null)
        {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
            _RowValue = RowValue;
        }
        #endregion construction

        #region overwritten operations

        /// <summary>
        /// Null-safe value comparison: two null values match and a null never matches a non-null.
        /// Otherwise the stored value's Equals decides, so the string 1 and the int 1 do not match.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            TrendVariableSettingValueNode ctherNode = other as TrendVariableSettingValueNode;
            if (ctherNode == null)
            {
                return false;
            }
            if (_value == null)
            {
                return ctherNode._value == null;
            }
            return _value.Equals(ctherNode._value);
        }

        public override string GetString()
        {
            // A null value shows as an empty string instead of throwing.
            if (_value == null)
            {
                return String.Empty;
            }
            return _value.ToString();
        }

        public override object Value
        {
            get 
            {
                return _value;
            }
        }

        #endregion overwritten operations

        #region implementation

        protected override void AssignValue(ITraceMgrPacket packet, object value)
        {
            // Any entry other than the visibility entry, a null packet, or a diagram without
            // IDiagramSettings5 leaves the packet unchanged.
            if ((packet != null) && (_eConfigurationEntry == ConfigurationEntry.TrendVariableSettingVisibilityValue))
            {
                IDiagramSettings5 diagramsetting = packet.Appearance.Diagram as IDiagramSettings5;
                if (diagramsetting != null)
                {
                    foreach (ITrendVariableDisplayInfo traVariable in diagramsetting.VariableSettings)
                    {
                        // A row is identified by both its variable name and its old visibility
                        // value, and only the first match changes. The value must be a string or
                        // null, since the cast throws InvalidCastException for any other type.
                        if ((traVariable.VariableName == _RowValue.VariableName) && (traVariable.VisibilityValue==_RowValue.VisibilityValue))
                        {
                            traVariable.VisibilityValue = (string)value;
                            break;
                        }
                    }
                }
            }
        }

        #endregion implementation

        #region fields
        private object _value;
        private ConfigurationEntry _eConfigurationEntry;
        private ITrendVariableDisplayInfo _RowValue;
        #endregion fields
    }
}
