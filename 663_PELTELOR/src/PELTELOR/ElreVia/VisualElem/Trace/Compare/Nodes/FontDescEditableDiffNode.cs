/*
 * Shows and edits an axis font in the comparison tree. The font can come in three forms: a plain
 * IFontDesc, an IFontDescription, or a named style font (INamedFontDescription). The constructor
 * keeps whichever form is set as the node value and records matching configuration entry.
 * GetString builds a display string for each form, and EqualsFlat compares nodes by that string.
 * AssignValue finds the affected axis in the trace packet through the axis assignment description
 * and writes the font back to it.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes {
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualPaintCommands;
    #region Class: FontDescEditableDiffNode
    internal sealed class FontDescEditableDiffNode : EditableDiffNode {
        /// <summary>
        /// Die Instanz der FontDesc
        /// </summary>
        private IFontDesc _fontDesc;

        /// <summary>
        /// Die Instanz der FontDescription
        /// </summary>
        private IFontDescription _fontDescription;

        /// <summary>
        /// Style font that takes precedence over both other font arguments when it is set.
        /// </summary>
        private INamedFontDescription _namedFontDescription;

        /// <summary>
        /// Builds the node with element id -1.
        /// </summary>
        internal FontDescEditableDiffNode(IDiffGenericContentProviderBase provider, IFontDesc fontDesc, IFontDescription fontDescription, INamedFontDescription namedFontDescription, IAssignmentDescription assignmentDescription) : this(-1, provider, fontDesc, fontDescription, namedFontDescription,  assignmentDescription){}

        /// <summary>
        /// The base constructor receives fontDesc and ConfigurationEntry.Undefined. The body then
        /// overwrites both _value and _eConfigurationEntry from the font arguments.
        /// </summary>
        internal FontDescEditableDiffNode(int iElemId, IDiffGenericContentProviderBase provider, IFontDesc fontDesc, IFontDescription fontDescription, INamedFontDescription namedFontDescription, IAssignmentDescription assignmentDescription)
            : base(iElemId, provider, fontDesc, ConfigurationEntry.Undefined, assignmentDescription) {
                _fontDesc = fontDesc;
                _fontDescription = fontDescription;
                _namedFontDescription = namedFontDescription;

                // Precedence is named font, then fontDesc, then fontDescription. For example, with
                // only fontDescription set, the node gets ConfigurationEntry.Font and holds
                // fontDescription. With all three null, _value is null and GetString falls through
                // to the base.
                if (namedFontDescription == null) {
                    _eConfigurationEntry = ConfigurationEntry.Font;
                    if (fontDesc != null) {
                        _value = fontDesc;
                    }
                    else {
                        _value = fontDescription;
                    }
                }
                else {
                    // A named font always marks the node as StyleFont, even when fontDesc or
                    // fontDescription are also given.
                    _eConfigurationEntry = ConfigurationEntry.StyleFont;
                    _value = namedFontDescription;
                }
        }

        #region IDiffGenericSimpleNode Members

        /// <summary>
        /// The output format depends on the value type: "Name;Size" or "Name;Size;Style" for
        /// IFontDesc, "Name;Size;Style;Color" for IFontDescription, and the localized name alone
        /// for a named font.
        /// </summary>
        public override string GetString() {
            if (_value is IFontDesc) {
                IFontDesc fontDesc = (IFontDesc)_value;
                IFontDesc2 fontDesc2 = fontDesc as IFontDesc2;
                if (fontDesc2 == null) {
                    // Size is truncated to an int, so a font with Name "X" and Size 9.5 shows as
                    // "X;9".
                    return string.Format("{0};{1}", fontDesc.Name, (int)fontDesc.Size);
                }
                else {
                    // With no flags set, the string matches that of a plain IFontDesc, so the two
                    // forms compare equal in EqualsFlat.
                    if (fontDesc2.Flags == 0x0) {
                        return string.Format("{0};{1}", fontDesc.Name, (int)fontDesc.Size);
                    }
                    FontStyleFlags style = (FontStyleFlags)fontDesc2.Flags;

                    return string.Format("{0};{1};{2}", fontDesc2.Name, (int)fontDesc2.Size, style);
                }
            }
            else if (_value is IFontDescription) {
                IFontDescription fontDescription = (IFontDescription)_value;
                // Size is not truncated here, and Color is included. A non-None additional font
                // style replaces Style in the third field.
                if (fontDescription is IAdditionalFontStyle && ((IAdditionalFontStyle)fontDescription).AdditionalFontStyle != VisualPaintCommands.FontStyleFlags.None)
                    return string.Format("{0};{1};{2};{3}",
                        fontDescription.Name, fontDescription.Size, ((IAdditionalFontStyle)fontDescription).AdditionalFontStyle, fontDescription.Color);
                else
                    return string.Format("{0};{1};{2};{3}",
                        fontDescription.Name, fontDescription.Size, fontDescription.Style, fontDescription.Color);
            }
            else if (_value is INamedFontDescription) {
                return ((INamedFontDescription)_value).LocalizedName;
            }
            // Any other value type, including null, uses the base representation.
            return base.GetString();
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members
        /// <summary>
        /// Values are compared by their display string. A node holding an IFontDesc never equals
        /// one that does not.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other) {
            // Only another node of this class can compare equal.
            FontDescEditableDiffNode tmpNode = other as FontDescEditableDiffNode;
            if (tmpNode == null) {
                return false;
            }
            IFontDesc fontDesc1 = this._value as IFontDesc;
            IFontDesc fontDesc2 = tmpNode._value as IFontDesc;
            // Neither value is an IFontDesc. An IFontDescription and a named font are still
            // compared by their strings, which differ in format.
            if (fontDesc1 == null && fontDesc2 == null) {
                return this.GetString().Equals(tmpNode.GetString());
            }
            // Both values are IFontDesc and are equal when Name, truncated Size and flags give the
            // same text.
            if (fontDesc1 != null && fontDesc2 != null) {
                return this.GetString().Equals(tmpNode.GetString());
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Selects the target axis in the packet's appearance: the time axis first, then the common
        /// Y axis, and otherwise the additional Y axis at AdditionalAxisIndex. The given value is
        /// written only to that axis.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, object value) {
            ITraceMgrPacket traceGrpPacket = GetPacketToModify(modifiableObject);
            IAxisSettings axisSettings = null;
            IAxisSettings3 axisSettings3 = null;
            // Without axis assignment data no axis is selected, and the call changes nothing.
            IAxisSettingsAssignmentDescription axisSettingsAssignmentDescription = _assignmentDescription as IAxisSettingsAssignmentDescription;

            if (axisSettingsAssignmentDescription != null && traceGrpPacket != null && axisSettingsAssignmentDescription != null) {
                if (axisSettingsAssignmentDescription.TimeAxis) {
                    axisSettings = traceGrpPacket.Appearance.TimeAxis;
                }
                else if (axisSettingsAssignmentDescription.YAxisCommon) {
                    axisSettings = traceGrpPacket.Appearance.YAxisCommon;
                }
                else {
                    // Additional Y axes are only reachable through IDiagramSettings4. Without it,
                    // axisSettings stays null and nothing is assigned.
                    IDiagramSettings4 diagramSettings4 = traceGrpPacket.Appearance.Diagram as IDiagramSettings4;
                    if (diagramSettings4 != null) {
                        IAxisSettings[] arraAxisSettings = diagramSettings4.AdditionalYAxes;
                        int i = 0;
                        // The loop visits every axis and keeps the one whose position equals
                        // AdditionalAxisIndex. An index outside the array leaves axisSettings
                        // null.
                        foreach (IAxisSettings item in arraAxisSettings) {
                            if (i == axisSettingsAssignmentDescription.AdditionalAxisIndex) {
                                axisSettings = item;
                            }
                            ++i;
                        }
                    }
                }
                axisSettings3 = axisSettings as IAxisSettings3;
            }
            // Only an axis that also implements IAxisSettings3 is written. Otherwise the value is
            // dropped.
            if (axisSettings != null && axisSettings3 != null) {
                switch (_eConfigurationEntry) {
                    case ConfigurationEntry.Font:
                    case ConfigurationEntry.StyleFont: {
                            // The runtime type of value decides which property is set, whether the
                            // entry is Font or StyleFont. A value of any other type is ignored.
                            if (value is IFontDesc) {
                                axisSettings.Font = (IFontDesc)value;
                            }
                            else if (value is INamedFontDescription) {
                                axisSettings3.StyleFont = (INamedFontDescription)value;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        #endregion

    }
    #endregion
}
