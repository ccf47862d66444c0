/*
 * Turns published events into alarms in an alarm group as an undoable step. Redo creates one alarm
 * per event, with the event's EventId as its ID, the given alarm class and the first digital
 * observation type, adds each alarm to the group and records the alarms it added. Undo removes
 * exactly those recorded alarms. Both edits run through ModifyObject on the group whose GUID was
 * given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    internal sealed class AddEventsToAlarmGroupAction : AbstractAlarmGroupModifyingAction, IUndoableAction
    {
        #region Fields

        private readonly IEnumerable<PublishedEvent> _publishedEventsToAdd;
        private IEnumerable<IAlarm> _addedAlarmsToRemove;
        private readonly IAlarmClassObject _alarmClass;

        #endregion


        #region Construction

        internal AddEventsToAlarmGroupAction(int iProjectHandle, Guid gdAlarmGroup, IEnumerable<PublishedEvent> publishedEventsToAdd, IAlarmClassObject alarmClass)
            : base(iProjectHandle, gdAlarmGroup)
        {
            _publishedEventsToAdd = publishedEventsToAdd;
            // Starts empty, so Undo before any Redo removes nothing.
            _addedAlarmsToRemove = new IAlarm[0];
            _alarmClass = alarmClass;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return Strings.AddEventsToAlarmGroupAction_Description;
            }
        }

        public object Undo()
        {
            ModifyObject(delegate (IAlarmGroupObject4 alarmGroup)
            {
                foreach (var alarm in _addedAlarmsToRemove)
                {
                    alarmGroup.RemoveAlarm(alarm);
                }
            });
            return this;
        }

        public object Redo()
        {
            ModifyObject(delegate (IAlarmGroupObject4 alarmGroup)
            {
                // FirstOrDefault yields null when the factory offers no instance of type Digital,
                // and that value is then set on every alarm.
                var observationType = APEnvironment.TryCreateObservationTypeFactory().SupportedInstances.FirstOrDefault(ot => ObservationType.Digital == ot.Type);
                var added = new List<IAlarm>();
                foreach (var @event in _publishedEventsToAdd)
                {
                    var alarm = APEnvironment.TryCreateAlarm();
                    alarm.ID = @event.EventId;
                    alarm.SetAlarmClass(_alarmClass);
                    alarm.ObservationType = observationType;
                    alarmGroup.AddAlarm(alarm);
                    added.Add(alarm);
                }
                // Replaced rather than appended, so Undo removes only the alarms added by the
                // latest Redo.
                _addedAlarmsToRemove = added;
            });
            return this;
        }

        #endregion
    }
}
