/*
 * Empties the visual constraint checker cache kept by VisualObjectEventWatcher whenever the
 * language model manager is about to clear all, and also after the simulation mode changes,
 * because the manager does not report that change as a clear-all. Each handler is attached only
 * when the manager implements the interface that carries its event, so on other managers the cache
 * survives that event.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{AEA7F2DE-0B33-4B89-ACF8-F5F93CEB2D58}"), SystemInterface("PELTELOR.ElreVia.VisualObject.LanguageModelConstraintCheckerCacheEventWatcher")]
    public class LanguageModelConstraintCheckerCacheEventWatcher : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            if (APEnvironment.LanguageModelMgr is ILanguageModelManagerClearAndOutputEvents lmmEvents)
                lmmEvents.BeforeClearAll += OnLanguageModelMgr_BeforeClearAll;

            // SimulationModeChanged events are not treated as ClearAll events in LanguageModelManager
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager30 lmm30)
                lmm30.AfterSimulationModeChanged += OnAfterSimulationModeChanged;
        }

        void OnLanguageModelMgr_BeforeClearAll(object sender, EventArgs e)
        {
            VisualObjectEventWatcher.ClearVisualConstraintCheckerCache();
        }

        private void OnAfterSimulationModeChanged(object sender, SimulationModeArgs args)
        {
            VisualObjectEventWatcher.ClearVisualConstraintCheckerCache();
        }
    }
}
