/*
 * Declares the alarm group editor model's state: separate objects to modify and to read, the alarm
 * table model, the chosen text list, an alarm ID generator with the IDs already used, storage
 * objects and alarm classes to offer, and settable latch variable and message counts.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    internal interface IAlarmGroupObjectModel
    {
        IAlarmGroupObject AlarmGroupObjectToModify
        {
            get;
        }

        IAlarmGroupObject AlarmGroupObjectToRead
        {
            get;
        }

        AlarmTreeTableModel AlarmTreeTableModel
        {
            get;
        }

        ITextListAdapter TextListAdapter
        {
            get;
            set;
        }

        IUniqueIdGenerator AlarmIDGenerator
        {
            get;
        }

        /// <summary>
        /// Alarm IDs are long values, listed apart from the generator.
        /// </summary>
        long[] AlreadyUsedAlarmIDs
        {
            get;
        }

        void SelectedAlarmsChanged(int[] selection);

        IAlarmStorageObject[] AlarmStorageObjects
        {
            get;
        }

        IAlarmClassObject[] AlarmClasses
        {
            get;
        }

        int CountLatchVariables
        {
            get;
            set;
        }

        int CountMessages
        {
            get;
            set;
        }

        /// <summary>
        /// A detach and attach pair for the model's handling of text list changed events.
        /// </summary>
        void DetachFromTextlistChangedEvent();
        void AttachToTextlistChangedEvent();
    }
}
