/*
 * Callbacks the appearance-settings model uses to drive its view. It enables or flags controls by
 * EditorPosition, shows the background and colors, and refreshes a preview from a scaler and
 * diagram and axis configs. It also adds, deletes or clears additional y-axis tabs.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Describes the operations the view with the settings for the appearance of the trace
    /// offers to its model.
    /// </summary>
    interface IAppearanceSettingsDialogModelListener
    {
        void SetEnabled(EditorPosition editorPosition, bool bEnable);
        void ShowError(EditorPosition editorPosition, string stErrorMsg);

        void ShowDiagramBackground(EDiagramBackground eDiagramBackground);
        void ShowBackColor(INamedStyleColor styleColor, int iColor);
        void ShowAxisColor(INamedStyleColor styleColor, int iColor);

        void UpdatePreview(IAxisScaler scaler, PlotDiagramConfig diagramConfig,
            PlotAxisConfig xAxisConfig, PlotAxisConfig yAxisConfig);

        void ShowStyleColors(ICollection<VisualStyles.IVisualizationStyleEntry> styleColors);

        /// <summary>
        /// Returns the view listener of the newly added axis control, so the caller can go on to
        /// initialize and drive that control.
        /// </summary>
        Axis.IAxisSettingsControlViewListener AddAdditionalYAxis(bool bAddAtSecondLastPosition);
        void DeleteAdditionalYAxis(int iWhichAdditionalYAxis);
        void ClearAdditionalYAxes();
        void ShowYAxisDescription(int iWhichYAxis, string stDescription);

        void ShowVariableSettingsTab(bool bShow);
    }
}
