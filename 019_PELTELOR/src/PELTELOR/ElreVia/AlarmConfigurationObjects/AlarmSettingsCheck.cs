/*
 * Validates alarm task settings against limits of the active application's target. A cycle
 * interval in milliseconds is checked against the target's minimum and maximum cycle time, and a
 * task priority against the target's priority range. Both checks feed CompareLimits, which treats
 * the bounds as inclusive and reports below-range, above-range or no error. Priority limits come
 * from the target task info of the primary project's active application, with the constant range 0
 * to 31 used when none is returned.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{2B4F20DA-C588-444D-AAF2-7A989957E347}")]
    class AlarmSettingsCheck : IAlarmSettingsCheck
    {
        private const int MIN_PRIORITY_VALUE = 0;
        private const int MAX_PRIORITY_VALUE = 31;

        public AlarmSettingsCheck()
        {
        }

        /// <summary>
        /// Fetched anew on every access, so CheckTaskInterval queries the active application's
        /// target settings twice.
        /// </summary>
        private ITargetSettings TargetSettings
        {
            get { return AlarmCommon.GetTargetSettingsFromActiveApplication(); }
        }

        #region IAlarmSettingsCheck Members

        public AlarmSettingsCheckError CheckTaskInterval(int iTaskIntervalMs)
        {
             // The target stores cycle times in microseconds, and integer division truncates. A
             // minimum of 1500 µs becomes 1 ms, so an interval of 1 ms then passes.
             int iMinCycleTimeMs = LocalTargetSettings.CycleTimeMinUs.GetIntValue(this.TargetSettings) / 1000;
             int iMaxCycleTimeMs = LocalTargetSettings.CycleTimeMaxUs.GetIntValue(this.TargetSettings) / 1000;

             return this.CompareLimits(iTaskIntervalMs, iMinCycleTimeMs, iMaxCycleTimeMs);
        }

        public AlarmSettingsCheckError CheckTaskPriority(int iTaskPriority)
        {
            int iMinPriority, iMaxPriority;
            this.GetTaskPriorityLimits(out iMinPriority, out iMaxPriority);

            return this.CompareLimits(iTaskPriority, iMinPriority, iMaxPriority);
        }

        /// <summary>
        /// Bounds are inclusive: with limits 0 and 31, a value of 31 gives NoError and 32 gives
        /// UpperLimit. The lower check runs first.
        /// </summary>
        private AlarmSettingsCheckError CompareLimits(int iValueToCheck, int iLowerLimit, int iUpperLimit)
        {
            if (iValueToCheck < iLowerLimit)
            {
                return AlarmSettingsCheckError.LowerLimit;
            }
            else if (iValueToCheck > iUpperLimit)
            {
                return AlarmSettingsCheckError.UpperLimit;
            }

            return AlarmSettingsCheckError.NoError;
        }

        private void GetTaskPriorityLimits(out int iMinTaskPriority, out int iMaxTaskPriority)
        {
            int prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            
            ITargetTaskInfo3 tti = APExtensionMethods.ObjectMgrExtensions.GetTargetTaskInfo(APEnvironment.ObjectMgr, prjHandle, guidActiveApplication);
            if (null == tti)
            {
                /*Task priorities are just in the range of 0 - 31!
                 * Mentioned in CmpTaskCfg.library*/
                iMinTaskPriority = MIN_PRIORITY_VALUE;
                iMaxTaskPriority = MAX_PRIORITY_VALUE;
            }
            else
            {
                iMinTaskPriority = tti.MinTaskPriority;
                iMaxTaskPriority = tti.MaxTaskPriority;
            }
        }

        #endregion
    }
}
