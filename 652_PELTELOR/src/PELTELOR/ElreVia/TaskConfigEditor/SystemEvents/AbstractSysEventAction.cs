/*
 * Base for system event editor actions: it stores the listener that every derived action calls to
 * apply its change and report the affected row.
 */
using PELTELOR.ElreVia.TaskConfigEditor.Common;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    internal abstract class AbstractSysEventAction : AbstractAction {
        protected ISysEventsConfigViewListener _sysEventsConfigViewListener;

        protected AbstractSysEventAction(ISysEventsConfigViewListener sysEventsConfigViewListener) {
            _sysEventsConfigViewListener = sysEventsConfigViewListener;
        }
    }
}
