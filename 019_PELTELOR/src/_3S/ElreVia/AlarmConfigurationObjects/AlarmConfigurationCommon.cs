/*
 * Decides whether an object may hold an alarm configuration. The parent must be an application
 * object with no alarm configuration child and no owning application above it. The Alarms target
 * setting must also be set for it.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal static class AlarmConfigurationCommon
    {
        internal static bool AcceptsParentObject(IObject parentObject)
        {
            var result = false;
            // Accepts only applications without an alarm configuration
            if (parentObject is IApplicationObject)
            {
                var containedAlarmConfiguration = APEnvironment.ObjectMgrUtilities.GetChildObjectCount(parentObject, typeof(IAlarmConfigurationObject));
                result = containedAlarmConfiguration == 0;
                if (result)
                {
                    // FindOwningObject searches upward from the parent's own project handle and
                    // guid. A non-null result means the application is nested, so the parent is
                    // rejected.
                    var parentApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
                    // Application must not be nested in another application
                    result = parentApplication == null;
                }
            }

            if (result)
            {
                // Reached only when the structural checks pass, so the target setting is never
                // read for other parents.
                result = AlarmCommon.IsTargetSettingKeySet(parentObject, LocalTargetSettings.Alarms);
            }

            return result;
        }
    }
}
