/*
 * Represents one color setting of a trace packet in a compare tree and writes a chosen color back
 * into a packet. The constructor records a plain Color and an optional named style color, and the
 * style color decides which of the two the node stands for. EqualsFlat and GetString compare and
 * show whichever kind is present. AssignValue gets the packet from the base class and resolves the
 * target variable, axis or diagram. The configuration entry together with the runtime type of the
 * new value then decides which property is set.
 */
using System;
using System.Drawing;
using System.Globalization;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.CommonObjects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region class ColorEditableDiffNode
    internal sealed class ColorEditableDiffNode : EditableDiffNode
    {
        #region construction
        /// <summary>
        /// Convenience overload that passes -1 as the element id.
        /// </summary>
        internal ColorEditableDiffNode(IDiffGenericContentProviderBase provider, Color color, ConfigurationEntry eConfigurationEntryColor
            , INamedStyleColor namedStyleColor, ConfigurationEntry eConfigurationEntryNamedStyleColor, IAssignmentDescription assignmentDescription)
            : this(-1, provider, color, eConfigurationEntryColor, namedStyleColor, eConfigurationEntryNamedStyleColor, assignmentDescription)
        { }

        internal ColorEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, Color color, ConfigurationEntry eConfigurationEntryColor
            , INamedStyleColor namedStyleColor, ConfigurationEntry eConfigurationEntryNamedStyleColor, IAssignmentDescription assignmentDescription)
            : base(iElemId, provider, null, ConfigurationEntry.Undefined, assignmentDescription)
        {
            // The base gets a null value and an Undefined entry, and the inherited _value and
            // _eConfigurationEntry are filled in below once the color kind is known.
            _color = color;
            _namedStyleColor = namedStyleColor;
            _eConfigurationEntryColor = eConfigurationEntryColor;
            _eConfigurationEntryNamedStyleColor = eConfigurationEntryNamedStyleColor;
            // A non-null style color takes precedence: the icon is drawn from its OriginalColor,
            // and the entry and value become the style ones, so a node built with both kinds acts
            // as a style color node.
            if (namedStyleColor == null)
            {
                _icon = ColorIconManager.Singleton.GetIconFromColor(color, 16);
                _eConfigurationEntry = eConfigurationEntryColor;
                _value = color;
            }
            else
            {
                _icon = ColorIconManager.Singleton.GetIconFromColor(namedStyleColor.OriginalColor, 16);
                _eConfigurationEntry = eConfigurationEntryNamedStyleColor;
                _value = namedStyleColor;
            }
        }
        #endregion construction

        #region fields
        /// <summary>
        /// Both originals are kept whichever kind the node represents, because EqualsFlat and
        /// GetString inspect them directly.
        /// </summary>
        private Color _color;
        private INamedStyleColor _namedStyleColor;
        private ConfigurationEntry _eConfigurationEntryColor;
        private ConfigurationEntry _eConfigurationEntryNamedStyleColor;
        #endregion fields

        #region overwritten operations

        /// <summary>
        /// Nodes match only when both are ColorEditableDiffNodes of the same kind. Two style colors
        /// match by CanonicalName and two plain colors by Color.Equals, which also compares the
        /// known-color state, so Color.Red does not equal Color.FromArgb(255, 0, 0). A style color
        /// never matches a plain color, even when both look alike.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            ColorEditableDiffNode ctherEditableDiffNode = other as ColorEditableDiffNode;
            if (ctherEditableDiffNode == null)
            {
                return false;
            }
            if (_namedStyleColor != null && ctherEditableDiffNode._namedStyleColor != null)
            {
                return _namedStyleColor.CanonicalName.Equals(ctherEditableDiffNode._namedStyleColor.CanonicalName);
            }
            else if (_namedStyleColor == null && ctherEditableDiffNode._namedStyleColor == null)
            {
                return _color.Equals(ctherEditableDiffNode._color);
            }
            return false;
        }


        public override String GetString()
        {
            // A plain color is shown with Color.ToString, such as Color [Red] for a known color or
            // Color [A=255, R=0, G=128, B=0] for an ARGB value.
            if (_namedStyleColor == null)
            {
                return _color.ToString();
            }
            else
            {
                // A canonical name made only of hex digits is read as a 32-bit ARGB number and
                // shown like a plain color; any other name is shown as it is. For example,
                // FF008000 parses to a negative int whose bytes give A=255, R=0, G=128, B=0.
                int iColorValue = 0;
                if (int.TryParse(_namedStyleColor.CanonicalName, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out iColorValue))
                {
                    return Color.FromArgb(iColorValue).ToString();
                }
                else
                {
                    return _namedStyleColor.CanonicalName;
                }
            }
        }
        #endregion overwritten operations


        #region operations

        public override void AssignValue(IObject modifiableObject, Object value)
        {
            // When GetPacketToModify yields null, the variable, diagram and axis all stay null and
            // the method writes nothing.
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);
            ITraceMgrVariable variable = null;
            ITraceMgrVariable2 variable2 = null;
            ITraceMgrVariable7 variable7 = null;

            ITraceMgrVariableAssignmentDescription variableAssignment = _assignmentDescription as ITraceMgrVariableAssignmentDescription;
            // The variable is looked up only for a variable assignment description, using Index
            // directly as a position in Variables; each extended interface below is null when the
            // variable does not implement it.
            if (variableAssignment != null && packet != null)
            {
                variable = packet.Variables[variableAssignment.Index];
                variable2 = variable as ITraceMgrVariable2;
                variable7 = variable as ITraceMgrVariable7;
            }

            // Diagram settings are resolved independently of the assignment description, so the
            // background color can be written whatever the description is.
            IDiagramSettings diagramSettings = packet != null ? packet.Appearance.Diagram : null;
            IDiagramSettings3 diagramSettings3 = diagramSettings as IDiagramSettings3;
            IDiagramSettings4 diagramSettings4 = diagramSettings as IDiagramSettings4;

            IAxisSettings axisSettings = null;
            IAxisSettings3 axisSettings2 = null;

            IAxisSettingsAssignmentDescription axisAssignment = _assignmentDescription as IAxisSettingsAssignmentDescription;
            if (axisAssignment != null && packet != null)
            {
                // The flags are checked in order, TimeAxis before YAxisCommon. The additional-axis
                // index is used only when both are false and the diagram implements
                // IDiagramSettings4.
                if (axisAssignment.TimeAxis)
                {
                    axisSettings = packet.Appearance.TimeAxis;
                }
                else if (axisAssignment.YAxisCommon)
                {
                    axisSettings = packet.Appearance.YAxisCommon;
                }
                else if (diagramSettings4 != null)
                {
                    IAxisSettings[] additionalAxes = diagramSettings4.AdditionalYAxes;
                    int i = 0;
                    // The loop walks every additional axis and keeps the one at the matching
                    // position. For index 1 with three axes, the second axis is chosen; -1 or an
                    // index past the end leaves axisSettings null.
                    foreach (IAxisSettings item in additionalAxes)
                    {
                        if (i == axisAssignment.AdditionalAxisIndex)
                        {
                            axisSettings = item;
                        }
                        i++;
                    }
                }
                // Grid colors can be set only when the resolved axis also implements
                // IAxisSettings3, which is checked further down.
                axisSettings2 = axisSettings as IAxisSettings3;
            }
            // The plain and style entry of each pair share a case, so the runtime type of value
            // decides what is written. A Color is stored as its ARGB int on the base variable
            // interface, an INamedStyleColor goes to ITraceMgrVariable2, and any other value
            // changes nothing.
            if (variable != null && variable2 != null)
            {
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.GraphColor:
                    case ConfigurationEntry.GraphStyleColor:
                        {
                            if (value is Color)
                            {
                                variable.GraphColor = ((Color)(value)).ToArgb();
                            }
                            else if (value is INamedStyleColor)
                            {
                                variable2.GraphStyleColor = ((INamedStyleColor)(value));
                            }
                        }
                        break;
                    case ConfigurationEntry.MinColor:
                    case ConfigurationEntry.MinStyleColor:
                        {
                            if (value is Color)
                            {
                                variable.MinColor = ((Color)(value)).ToArgb();
                            }
                            else if (value is INamedStyleColor)
                            {
                                variable2.MinStyleColor = ((INamedStyleColor)(value));
                            }
                        }
                        break;
                    case ConfigurationEntry.MaxColor:
                    case ConfigurationEntry.MaxStyleColor:
                        {
                            if (value is Color)
                            {
                                variable.MaxColor = ((Color)(value)).ToArgb();
                            }
                            else if (value is INamedStyleColor)
                            {
                                variable2.MaxStyleColor = ((INamedStyleColor)(value));
                            }
                        }
                        break;
                }
            }

            // Fill and gradient entries accept only INamedStyleColor values; a plain Color passed
            // for them is ignored.
            if (variable7 != null)
            {
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.FillingColor:
                    case ConfigurationEntry.FillingStyleColor:
                        {
                            if (value is INamedStyleColor)
                            {
                                variable7.CurveAreaFillStyleColor = ((INamedStyleColor)(value));
                            }
                        }
                        break;
                    case ConfigurationEntry.GradientColor1:
                    case ConfigurationEntry.GradientStyleColor1:
                        {
                            if (value is INamedStyleColor)
                            {
                                INamedStyleColor namedStyleColor = ((INamedStyleColor)(value));
                                // Each gradient color is written twice: as an ARGB int in Color1,
                                // and in a three-slot array holding that ARGB int followed by the
                                // canonical name in both remaining slots.
                                variable7.CurveAreaFillGradient.Color1 = namedStyleColor.OriginalColor.ToArgb();
                                // The array is created only when missing, so an existing array is
                                // reused and its slots are overwritten.
                                if (variable7.CurveAreaFillGradient.NamedColor1 == null)
                                {
                                    variable7.CurveAreaFillGradient.NamedColor1 = new object[3];
                                }
                                variable7.CurveAreaFillGradient.NamedColor1[0] = namedStyleColor.OriginalColor.ToArgb();
                                variable7.CurveAreaFillGradient.NamedColor1[1] = namedStyleColor.CanonicalName;
                                variable7.CurveAreaFillGradient.NamedColor1[2] = namedStyleColor.CanonicalName;
                            }
                        }
                        break;
                    case ConfigurationEntry.GradientColor2:
                    case ConfigurationEntry.GradientStyleColor2:
                        {
                            if (value is INamedStyleColor)
                            {
                                INamedStyleColor namedStyleColor = ((INamedStyleColor)(value));
                                // Same layout as the first gradient color, applied to Color2 and
                                // NamedColor2.
                                variable7.CurveAreaFillGradient.Color2 = namedStyleColor.OriginalColor.ToArgb();
                                if (variable7.CurveAreaFillGradient.NamedColor2 == null)
                                {
                                    variable7.CurveAreaFillGradient.NamedColor2 = new object[3];
                                }
                                variable7.CurveAreaFillGradient.NamedColor2[0] = namedStyleColor.OriginalColor.ToArgb();
                                variable7.CurveAreaFillGradient.NamedColor2[1] = namedStyleColor.CanonicalName;
                                variable7.CurveAreaFillGradient.NamedColor2[2] = namedStyleColor.CanonicalName;
                            }
                        }
                        break;
                    case ConfigurationEntry.GradientColorBrightness:
                    case ConfigurationEntry.GradientStyleColorBrightness:
                        {
                            if (value is INamedStyleColor)
                            {
                                INamedStyleColor namedStyleColor = ((INamedStyleColor)(value));
                                // Same layout again, applied to the brightness color and its
                                // array.
                                variable7.CurveAreaFillGradient.ColorBrightness = namedStyleColor.OriginalColor.ToArgb();
                                if (variable7.CurveAreaFillGradient.NamedColorBrightness == null)
                                {
                                    variable7.CurveAreaFillGradient.NamedColorBrightness = new object[3];
                                }
                                variable7.CurveAreaFillGradient.NamedColorBrightness[0] = namedStyleColor.OriginalColor.ToArgb();
                                variable7.CurveAreaFillGradient.NamedColorBrightness[1] = namedStyleColor.CanonicalName;
                                variable7.CurveAreaFillGradient.NamedColorBrightness[2] = namedStyleColor.CanonicalName;
                            }
                        }
                        break;
                }
            }

            // The grid color is written only when an axis was resolved above and that axis
            // implements IAxisSettings3, even for a plain Color that goes to the base
            // IAxisSettings.
            if (axisSettings != null && axisSettings2 != null)
            {
                if (_eConfigurationEntry == ConfigurationEntry.GridColor
                    || _eConfigurationEntry == ConfigurationEntry.GridStyleColor)
                {
                    if (value is Color)
                    {
                        axisSettings.GridColor = (Color)(value);
                    }
                    else if (value is INamedStyleColor)
                    {
                        axisSettings2.GridStyleColor = (INamedStyleColor)(value);
                    }
                }
            }

            // The background color needs no assignment description. A Color goes to
            // IDiagramSettings and a style color to IDiagramSettings3, each only if the diagram
            // implements that interface.
            if (_eConfigurationEntry == ConfigurationEntry.BgColor
                || _eConfigurationEntry == ConfigurationEntry.BgStyleColor)
            {
                if (value is Color && diagramSettings != null)
                {
                    diagramSettings.BgColor = (Color)(value);
                }
                else if (value is INamedStyleColor && diagramSettings3 != null)
                {
                    diagramSettings3.BgStyleColor = (INamedStyleColor)(value);
                }
            }
        }

        #endregion operations
    }
    #endregion class ColorEditableDiffNode
}
