/*
 * Adds to the trace advanced view listener a report of the edited runtime-buffer text.
 */
namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    interface IAdvancedSettingsDialogViewListener : Trace.Advanced.IAdvancedSettingsDialogViewListener
    {
        void AdditionalRuntimeBufferForNMillisecondsChanged(string stMilliseconds);
    }
}
