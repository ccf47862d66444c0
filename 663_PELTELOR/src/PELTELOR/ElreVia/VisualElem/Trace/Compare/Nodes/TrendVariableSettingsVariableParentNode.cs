/*
 * Node for one row of the trend variable settings list, standing for a variable by its name. Its
 * children hold the row's setting values, which TrendVariableSettingsListAdapter reads to rebuild
 * the row. Assigning a value renames the matching row in the packet.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    internal class TrendVariableSettingsVariableParentNode : TrendVariableSettingsSimpleValueNodeBase
    {
        #region construction
        internal TrendVariableSettingsVariableParentNode(IDiffGenericContentProviderBase provider, String stDisplayString, ITrendVariableDisplayInfo value)
            : base(provider, stDisplayString)
        {
            _settingvalue = value;
        }
        #endregion construction

        #region overwritten operations

        /// <summary>
        /// The name is both the compared value and what the list adapter uses as the variable name
        /// of a rebuilt row.
        /// </summary>
        public override object Value
        {
            get
            {
                return _settingvalue.VariableName;
            }
        }

        /// <summary>
        /// Rows match flat by variable name only, so two rows with the same name but different
        /// visibility values pair up, and the difference appears in their children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            TrendVariableSettingsVariableParentNode ctherNode = other as TrendVariableSettingsVariableParentNode;
            if (ctherNode == null)
            {
                return false;
            }
            return _settingvalue.VariableName == ctherNode._settingvalue.VariableName;
        }

        public override Icon Icon
        {
            get
            {
                // The icon is requested from the resource manager on every read.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
            }
        }

        #endregion overwritten operations

        #region implementation

        protected override void AssignValue(ITraceMgrPacket packet, object value)
        {
            if (packet != null)
            {
                IDiagramSettings5 diagramsetting = packet.Appearance.Diagram as IDiagramSettings5;
                foreach (ITrendVariableDisplayInfo traVariable in diagramsetting.VariableSettings)
                {
                    // The target row must match both the stored name and the stored visibility
                    // value, and only the first such row is renamed. A value that is neither a
                    // string nor null makes the cast throw InvalidCastException.
                    if ((traVariable.VariableName == _settingvalue.VariableName)
                            && (traVariable.VisibilityValue == _settingvalue.VisibilityValue))
                    {
                        traVariable.VariableName = (string)value;
                        break;
                    }
                }
            }
        }

        #endregion implementation

        #region fields
        private ITrendVariableDisplayInfo _settingvalue;
        #endregion fields
    }
}
