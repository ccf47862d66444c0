/*
 * Callbacks the trend advanced-settings model uses to show cycle steps, the extra runtime buffer
 * in milliseconds, sample spacing and field errors.
 */
namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    interface IAdvancedSettingsDialogModelListener
    {
        void ShowCycleSteps(uint[] uiCycleSteps);
        void ShowCycleStep(uint uiCycleStep);
        void ShowAdditionalRuntimeBufferForNMilliseconds(uint uiMilliseconds);
        void ShowTimeBetweenSamples(string stTime);
        void ShowError(EditorPosition editorPosition, string stErrorMsg);
    }
}
