/*
 * View-to-model calls: initialize, save changes, and report a newly chosen cycle step.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    interface IAdvancedSettingsDialogViewListener
    {
        void Initialize();

        void SaveChanges();

        void CycleStepChanged(ulong ulCycleStep);
    }
}
