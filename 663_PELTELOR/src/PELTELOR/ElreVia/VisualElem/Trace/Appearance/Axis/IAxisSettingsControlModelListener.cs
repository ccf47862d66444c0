using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis
{
    /// <summary>
    /// Describes the operations a view with the settings for the appearance of the trace
    /// must implement.
    /// </summary>
    /// <remarks>
    /// Mark:
    /// "Axis" means some axis object of the trace, implementing IAxis. In this sense,
    /// the x-axis, the common y-axis and the n additional y-axis all can be regarded as axes.
    /// Actually more general domain specific objects than just axes are meant when we
    /// talk about axes, i.e. objects that belong to axes, e.g. axis descriptions. To the category
    /// of the general domain specific objects, the time axis range description also belongs.
    /// </remarks>
    interface IAxisSettingsControlModelListener
    {
        /// <summary>
        /// Determines whether the specified editor position is visible.
        /// </summary>
        /// <param name="editorPosition">The editor position i.e. input field.</param>
        /// <param name="bVisible">True iff the field is to be visible</param>
        void SetVisible(EditorPosition editorPosition, bool bVisible);

        /// <summary>
        /// Determines whether the specified editor position is enabled.
        /// </summary>
        /// <param name="editorPosition">The editor position i.e. input field. Positions are identified
        /// by enum fields.</param>
        /// <param name="bEnable">True iff the field is to be enabled</param>
        void SetEnabled(EditorPosition editorPosition, bool bEnable);

        /// <summary>
        /// Shows an error
        /// </summary>
        /// <param name="editorPosition">Position of the error.</param>
        /// <param name="stErrorMsg">The error message.</param>
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        /// <summary>
        /// Initializes the variable selection.
        /// </summary>
        void InitializeVariableSelection(
            IInputAssistantCategory[] inputAssistantCategories,
            IntelliSenseItemsCallback callback,
            EAxis eAxis);

        /// <summary>
        /// Determines how to scale an axis, i.e. automatically or between limits. This includes
        /// the fields that are dependent on this setting.
        /// </summary>
        /// <param name="eAxisScaleMode">The axis scale mode.</param>
        void ShowDisplayMode(EAxisScaleMode eAxisScaleMode);

        /// <summary>
        /// Shows the minimum value.
        /// </summary>
        /// <param name="stValue">The minimum value.</param>
        void ShowMinimumValue(string stValue);

        /// <summary>
        /// Shows the maximum value.
        /// </summary>
        /// <param name="stValue">The maximum value.</param>
        void ShowMaximumValue(string stValue);

        /// <summary>
        /// Shows the length of the axis (i.e. max - min).
        /// </summary>
        /// <param name="stRange">The range value (not converted to any unit).</param>
        void ShowRange(string stRange);

        /// <summary>
        /// Determins, whether grid lines should be shown.
        /// </summary>
        /// <param name="bGrid">if set to <c>true</c> grid lines are shown.</param>
        void ShowGrid(bool bGrid);

        /// <summary>
        /// Shows the grid line color.
        /// </summary>
        /// <param name="styleColor">Color of the style.</param>
        /// <param name="iColor">Color of the grid lines.</param>
        void ShowGridColor(INamedStyleColor styleColor, int iColor);

        /// <summary>
        /// Displays the description availability i.e. whether the description text should be visible.
        /// </summary>
        /// <param name="bDescriptionAvailable">if set to <c>true</c> the description text is shown.</param>
        void ShowDescription(bool bDescriptionAvailable);

        /// <summary>
        /// Shows the description text.
        /// </summary>
        /// <param name="stDescriptionText">The description text of the axis.</param>
        void ShowDescription(string stDescriptionText);

        /// <summary>
        /// Determine whether the tickmarks should have a fixed spacing.
        /// </summary>
        /// <param name="bFixedSpacing">if set to <c>true</c> the tickmarks should have a fixed spacing.</param>
        void ShowFixedSpacing(bool bFixedSpacing);

        /// <summary>
        /// Shows the distance of the tickmarks, if #ShowFixedSpacing has been set to true.
        /// </summary>
        /// <param name="stDistance">The distance in the appropriate unit of the axis type.</param>
        void ShowTickMarkDistance(string stDistance);

        /// <summary>
        /// Shows the number of tickmark subdivisions, if #ShowFixedSpacing has been set to true.
        /// </summary>
        /// <param name="iCountSubdivisions">The number of tickmark subdivisions.</param>
        void ShowTickMarkSubdivisions(int iCountSubdivisions);

        /// <summary>
        /// Shows the style colors.
        /// </summary>
        /// <param name="styleColors">The style colors.</param>
        void ShowStyleColors(ICollection<VisualStyles.IVisualizationStyleEntry> styleColors);

        /// <summary>
        /// Shows the style fonts.
        /// </summary>
        /// <param name="styleFonts">The style fonts.</param>
        void ShowStyleFonts(ICollection<VisualStyles.IVisualizationStyleEntry> styleFonts);

        /// <summary>
        /// Shows the font.
        /// </summary>
        /// <param name="font">The font.</param>
        void ShowFont(INamedFontDescription font);

        /// <summary>
        /// Shows a hint which indentifies which axis this dialog is for.
        /// </summary>
        /// <param name="stHint">The hint.</param>
        void ShowAxisDescriptionHint(string stHint);
    }
}
