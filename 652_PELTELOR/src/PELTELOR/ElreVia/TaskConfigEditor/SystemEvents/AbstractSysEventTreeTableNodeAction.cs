/*
 * Extends the system event action base with the event the action works on, so derived actions send
 * both that event and the listener.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    internal abstract class AbstractSysEventTreeTableNodeAction : AbstractSysEventAction {
        protected ISysEvent _systemEvent;

        protected AbstractSysEventTreeTableNodeAction(ISysEvent systemEvent,ISysEventsConfigViewListener sysEventsConfigViewListener)
            : base( sysEventsConfigViewListener) {
            _systemEvent = systemEvent;
        }
    }
}
