/*
 * Callbacks through which a model pushes buffer size and duration, the selectable and chosen cycle
 * steps, sample spacing and time-axis range text to its view.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    interface IAdvancedSettingsDialogModelListener
    {
        void ShowBufferSize(uint uiBufferSize);
        void ShowBufferDuration(string stDuration);
        void ShowCycleSteps(uint[] uiCycleSteps);
        void ShowCycleStep(uint uiCycleStep);
        void ShowTimeBetweenSamples(string stDuration);

        void ShowTimeAxisRangeDescription(string stDescription);
    }
}
