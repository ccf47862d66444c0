using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using System.Windows.Forms;
using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    /// <summary>
    /// Describes the operations a view with the axis settings should implement.
    /// </summary>
    interface IAxisSettingsControlViewListener
    {
        /// <summary>
        /// Determines whether the configured axis settings are valid. If they are not, the reason is returned.
        /// </summary>
        /// <param name="stErrorReason">The error reason, if result is false.</param>
        /// <returns>Whether the axis setting are valid.</returns>
        bool HasValidConfiguration(out string stErrorReason);

        /// <summary>
        /// Initializes this instance. This gets invoked by the parent dialog that decides whether the view is to
        /// be associated with the x-, y- or an additional axis.
        /// </summary>
        /// <param name="axisSettings">The axis settings.</param>
        /// <param name="eAxis">The which axis.</param>
        /// <param name="traceMgrPacketWorkingCopy">The trace mgr packet working copy.</param>
        void Initialize(IAxisSettings axisSettings, EAxis eAxis, ITraceMgrPacket traceMgrPacketWorkingCopy, ETraceMgrPacketConsumer eConsumer);

        /// <summary>
        /// Occurs when configuration has been changed by a user action.
        /// </summary>
        event EventHandler ConfigChanged;
        /// <summary>
        /// Switches between automatic scaling and fixed limits.
        /// </summary>
        void DisplayModeChanged(EAxisScaleMode eAxisScaleMode);

        /// <summary>
        /// Both bounds are passed so the range can be checked after one side changes.
        /// </summary>
        void MinimumValueChanged(string stMinimumValue, string stMaximumValue);
        /// <summary>
        /// Both bounds are passed so the range can be checked after one side changes.
        /// </summary>
        void MaximumValueChanged(string stMinimumValue, string stMaximumValue);
        /// <summary>
        /// Length of the axis as typed text, i.e. max minus min.
        /// </summary>
        void LengthChanged(string stLength);

        /// <summary>
        /// Switches the grid lines on or off.
        /// </summary>
        void GridChanged(bool bGrid);
        void GridColorChanged(INamedStyleColor color);

        /// <summary>
        /// Switches whether the description is drawn; the string overload changes its text.
        /// </summary>
        void DescriptionChanged(bool bDescriptionAvailable);
        /// <summary>
        /// Changes the description text.
        /// </summary>
        void DescriptionChanged(string stDescriptionText);
        void FontChanged(INamedFontDescription font);

        /// <summary>
        /// Switches fixed tickmark spacing on or off; distance and subdivisions depend on it.
        /// </summary>
        void FixedSpacingChanged(bool bFixedSpacing);
        void TickMarkDistanceChanged(string stDistance);
        /// <summary>
        /// Count of subdivisions as typed text; it is parsed by the receiver.
        /// </summary>
        void TickMarkSubdivisionsChanged(string stCountSubdivisions);

        /// <summary>
        /// Launch the input assistant with variable categories.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="eEditorPosition">Position of the editor.</param>
        void LauchInputAssistant(IWin32Window owner, EditorPosition eEditorPosition);
    }
}
