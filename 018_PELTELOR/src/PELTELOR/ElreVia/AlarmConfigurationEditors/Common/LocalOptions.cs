/*
 * Keeps editor layout settings on the local machine: three splitter positions and a flag for
 * showing instance alarms. The values live in the option storage under a fixed sub key of the
 * machine root. Callers go through the single lazily created instance. Each getter returns the
 * caller's default unless a value of the expected type is stored, and each setter writes its value
 * straight to the key. The key is looked up again on every access and never cached.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Some options are project related while others (<see cref="ProjectOptions"/>)
    /// are project independent. Each option has to be accessible in various assemblies.
    /// This class encapsulates access to project unrelated options.
    /// </summary>
    internal sealed class LocalOptions
    {
        #region Constants and static fields

        /// <summary>
        /// Value names under the sub key; a getter and its setter must use the same name, or the
        /// getter keeps returning the default.
        /// </summary>
        private const String ALARMCLASS_UPPER_SPLITTER_POSITION = "AlarmclassUpperSplitterPosition";
        private const String ALARMCLASS_LOWER_SPLITTER_POSITION = "AlarmclassLowerSplitterPosition";
        private const String ALARMGROUP_SPLITTER_POSITION = "AlarmgroupSplitterPosition";
        private const String ALARMGROUP_SHOW_INSTANCE_ALARMS = "AlarmgroupShowInstanceAlarms";

        /// <summary>
        /// Name of the sub key of the machine root that groups all these values.
        /// </summary>
        private const String SUB_KEY = "{8172EFB0-15F0-4134-B259-A6C90BC67D20}";

        #endregion

        #region Singleton pattern

        /// <summary>
        /// Created on the first read of Instance and then reused for the rest of the process.
        /// </summary>
        private static LocalOptions _instance = null;

        private LocalOptions()
        {
            // Empty
        }

        internal static LocalOptions Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalOptions();
                }

                return _instance;
            }
        }

        #endregion

        #region Methods for setting and getting specific options

        internal Int32 GetAlarmClassUpperSplitterPosition(Int32 iDefaultPosition)
        {
            Int32 position = iDefaultPosition;

            // The cast runs only when a value of type Int32 is stored under this name; otherwise
            // the caller's default, for example 200, is returned unchanged.
            if (OptionKey.HasValue(ALARMCLASS_UPPER_SPLITTER_POSITION, typeof(Int32)))
            {
                position = (Int32) (OptionKey[ALARMCLASS_UPPER_SPLITTER_POSITION]);
            }

            return position;
        }

        internal Int32 GetAlarmClassLowerSplitterPosition(Int32 iDefaultPosition)
        {
            Int32 position = iDefaultPosition;

            if (OptionKey.HasValue(ALARMCLASS_LOWER_SPLITTER_POSITION, typeof(Int32)))
            {
                position = (Int32) (OptionKey[ALARMCLASS_LOWER_SPLITTER_POSITION]);
            }

            return position;
        }

        internal Int32 GetAlarmGroupSplitterPosition(Int32 iDefaultPosition)
        {
            Int32 position = iDefaultPosition;

            if (OptionKey.HasValue(ALARMGROUP_SPLITTER_POSITION, typeof(Int32)))
            {
                position = (Int32) (OptionKey[ALARMGROUP_SPLITTER_POSITION]);
            }

            return position;
        }

        internal void SetAlarmClassUpperSplitterPosition(Int32 iPosition)
        {
            // Stores the integer under the same name the matching getter reads, so the next get
            // returns this position instead of the default.
            OptionKey[ALARMCLASS_UPPER_SPLITTER_POSITION] = iPosition;
        }

        internal void SetAlarmClassLowerSplitterPosition(Int32 iPosition)
        {
            OptionKey[ALARMCLASS_LOWER_SPLITTER_POSITION] = iPosition;
        }

        internal void SetAlarmGroupSplitterPosition(Int32 iPosition)
        {
            OptionKey[ALARMGROUP_SPLITTER_POSITION] = iPosition;
        }

        internal Boolean GetAlarmGroupShowInstanceAlarms(Boolean bDefault)
        {
            Boolean show = bDefault;

            // Same pattern as the splitter getters, but checks for a stored Boolean, so an Int32
            // stored under this name would still yield the default.
            if (OptionKey.HasValue(ALARMGROUP_SHOW_INSTANCE_ALARMS, typeof(Boolean)))
            {
                show = (Boolean) (OptionKey[ALARMGROUP_SHOW_INSTANCE_ALARMS]);
            }

            return show;
        }

        internal void SetAlarmGroupShowInstanceAlarms(Boolean bShowInstanceAlarms)
        {
            OptionKey[ALARMGROUP_SHOW_INSTANCE_ALARMS] = bShowInstanceAlarms;
        }

        #endregion

        private static IOptionKey OptionKey
        {
            get 
            { 
                // Uses the machine root, so these values are not tied to a project, unlike the
                // project root used by ProjectOptions.
                IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine);
                return rootKey.CreateSubKey(SUB_KEY);
            }
        }
    }
}
