/*
 * Builds the list of template instances that belong to one alarm group, together with an ordered
 * map from each instance's FB instance name to its alarm and event counts. All the work happens in
 * the constructor through InitializeTemplateInstances. That method creates one plain instance for
 * each configured instance marked CreateAlarm, plus one for each of its template base definitions,
 * and hands every candidate to AddNewInstance, which keeps only those that match the group.
 * Duplicate enum names are then made unique. The caller always receives the full list through the
 * out parameter, but the manager keeps it only when the instance manager reports that it is not
 * updating. The count properties and the checksum helper are computed lazily from the kept list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmInstanceManager
{
    internal class AlarmGroupTemplateInstanceMappingManager
    {
        private readonly List<AlarmGroupTemplateInstance> _alarmGroupTemplateInstances;
        /// <summary>
        /// Keyed by TemplateFBInstanceName with DictionaryValue entries, and filled even when the
        /// kept instance list is empty; Add throws on a duplicate name.
        /// </summary>
        private readonly OrderedDictionary _variableInstanceAlarmsMapping;
        /// <summary>
        /// Created on first access to AlarmChecksumHelper and reused afterwards.
        /// </summary>
        private AlarmChecksumHelper _alarmChecksumHelper = null;

        private readonly Guid _applicationGuid;

        internal IEnumerable<AlarmGroupTemplateInstance> TemplateInstances 
        {
            get { return this._alarmGroupTemplateInstances; }
        }

        internal bool HasTemplateInstances
        {
            get { return this.TemplateInstances.Any(); }
        }

        internal AlarmGroupTemplateInstanceMappingManager(IAlarmConfigurationObject3 alarmConfigurationObject, IAlarmGroupObject alarmGroupObject, Guid appGuid, out List<AlarmGroupTemplateInstance> alarmGroupTemplateInstances)
        {
            _applicationGuid = appGuid;
            // Must follow the _applicationGuid assignment, because the instances built here read
            // that field.
            InitializeTemplateInstances(alarmConfigurationObject, alarmGroupObject, out alarmGroupTemplateInstances, out _variableInstanceAlarmsMapping);

            // A null configuration object or instance manager makes this comparison false, so in
            // that case the manager keeps an empty list.
            if (alarmConfigurationObject?.AlarmInstanceManager?.UpdatingAlarmInstances == false)
            {
                _alarmGroupTemplateInstances = alarmGroupTemplateInstances;
            }
            else
            {
                _alarmGroupTemplateInstances = new List<AlarmGroupTemplateInstance>();
            }
        }

        internal AlarmChecksumHelper AlarmChecksumHelper
        {
            get
            {
                if (_alarmChecksumHelper == null)
                {
                    _alarmChecksumHelper = new AlarmChecksumHelper(TemplateInstances);
                }

                return _alarmChecksumHelper;
            }
        }

        #region Get from Template

        private IEnumerable<IAlarmInstance> GetAlarmTemplateInstances(IAlarmConfigurationObject3 alarmConfigurationObject)
        {
            // A missing configuration object or instance manager yields an empty sequence instead
            // of null.
            return alarmConfigurationObject?.AlarmInstanceManager?.AlarmInstances.Where(al => al.CreateAlarm)
                        ?? Enumerable.Empty<IAlarmInstance>();
        }

        /// <summary>
        /// -1 marks the value as not yet computed; the total always equals InstancesEventCount plus
        /// InstancesAlarmsCount.
        /// </summary>
        private int _iAllAlarmsAndEvents = -1;
        internal int InstancesAllAlarmsEventCount
        {
            get
            {
                if (_iAllAlarmsAndEvents == -1)
                {
                    _iAllAlarmsAndEvents = TemplateInstances
                        .SelectMany(inst => inst.Alarms)
                        .Count();
                }

                return _iAllAlarmsAndEvents;
            }
        }

        private int _iEvents = -1;
        internal int InstancesEventCount
        {
            get
            {
                if (_iEvents == -1)
                {
                    _iEvents = TemplateInstances
                        .SelectMany(inst => inst.Alarms)
                        .Count(al => al.ObservationType.Type == ObservationType.Event);
                }

                return _iEvents;
            }
        }

        private int _iAlarms = -1;
        internal int InstancesAlarmsCount
        {
            get
            {
                if (_iAlarms == -1)
                {
                    _iAlarms = TemplateInstances
                        .SelectMany(inst => inst.Alarms)
                        .Count(al => al.ObservationType.Type != ObservationType.Event);
                }

                return _iAlarms;
            }
        }

        private void InitializeTemplateInstances(IAlarmConfigurationObject3 alarmConfigurationObject, IAlarmGroupObject alarmGroupObject, out List<AlarmGroupTemplateInstance> alarmGroupTemplateInstances, out OrderedDictionary variableInstanceAlarmsMapping)
        {
            var templateInstances = GetAlarmTemplateInstances(alarmConfigurationObject);
            alarmGroupTemplateInstances = new List<AlarmGroupTemplateInstance>();

            variableInstanceAlarmsMapping = new OrderedDictionary();

            // idx is the position among accepted instances: it is passed to each new instance but
            // advanced only by AddNewInstance. For example, if instance A is accepted with 0 and
            // its base variant is rejected while holding 1, the next candidate is also built with
            // 1.
            int idx = 0;
            foreach (var instance in templateInstances)
            {
                // The instance without a template base (null) comes first, followed by one variant
                // per base definition.
                AlarmGroupTemplateInstance newInstance = new AlarmGroupTemplateInstance(instance, alarmConfigurationObject, idx, _applicationGuid, null);

                AddNewInstance(newInstance, alarmGroupObject, ref idx, alarmGroupTemplateInstances, variableInstanceAlarmsMapping);

                var templateBaseObjects = instance.GetAlarmGroupTemplateBaseDefinition(alarmConfigurationObject.MetaObject.ProjectHandle, alarmConfigurationObject.MetaObject.ObjectGuid);
                if (templateBaseObjects != null && templateBaseObjects.Count > 0)
                {
                    foreach (var templateBase in templateBaseObjects)
                    {
                        newInstance = new AlarmGroupTemplateInstance(instance, alarmConfigurationObject, idx, _applicationGuid, templateBase);

                        AddNewInstance(newInstance, alarmGroupObject, ref idx, alarmGroupTemplateInstances, variableInstanceAlarmsMapping);
                    }
                }
            }

            // Renaming runs after the whole list exists, so the earlier entry keeps an unchanged
            // name and later duplicates get suffixes.
            UpdateTemplateInstanceNamesIfNecessary(alarmGroupTemplateInstances);
        }

        private void UpdateTemplateInstanceNamesIfNecessary(List<AlarmGroupTemplateInstance> alarmGroupTemplateInstances)
        {
            var names = new HashSet<string>();

            foreach (var instance in alarmGroupTemplateInstances)
            {
                if (!names.Contains(instance.TemplateInstanceEnumName))
                {
                    names.Add(instance.TemplateInstanceEnumName);
                    continue;
                }

                int idx = 0;
                var sb = new System.Text.StringBuilder();
                sb.Append(instance.TemplateInstanceEnumName);

                // The builder is never reset, so suffixes accumulate: if "Motor" is taken,
                // "Motor_0" is tried next, and if that is taken too, then "Motor_0_1".
                while (names.Contains(sb.ToString()))
                {
                    sb.Append("_");
                    sb.Append(idx);
                    idx++;
                }

                instance.TemplateInstanceEnumName = sb.ToString();
                names.Add(instance.TemplateInstanceEnumName);
            }
        }

        private void AddNewInstance(AlarmGroupTemplateInstance newInstance, IAlarmGroupObject alarmGroupObject, ref int idx, List<AlarmGroupTemplateInstance> alarmGroupTemplateInstances, OrderedDictionary variableInstanceAlarmsMapping)
        {
            // The group check is reference equality on the interface; candidates for other groups,
            // or with null Alarms, are dropped without consuming an index.
            if (newInstance.AlarmGroupInstance == alarmGroupObject && newInstance.Alarms != null)
            {
                alarmGroupTemplateInstances.Add(newInstance);

                // Every observation type other than Event counts as an alarm, the same split the
                // count properties use.
                int lengthAllAlarms = newInstance.Alarms.Count(al => al.ObservationType.Type != ObservationType.Event);
                int lengthAllEvents = newInstance.Alarms.Count(al => al.ObservationType.Type == ObservationType.Event);

                variableInstanceAlarmsMapping.Add(newInstance.TemplateFBInstanceName, new DictionaryValue(lengthAllAlarms, lengthAllEvents));

                idx++;
            }
        }

        private class DictionaryValue
        {
            internal DictionaryValue(int iLengthAllAlarms, int iLengthAllEvents)
            {
                ILengthAllAlarms = iLengthAllAlarms;
                ILengthAllEvents = iLengthAllEvents;
            }

            public int ILengthAllAlarms { get; }

            public int ILengthAllEvents { get; }
        }

        internal void GetTemplateInstanceMapping(string stVariableInstanceName, out int iLengthAllAlarms, out int iLengthAllEvents)
        {
            // Names that are not mapped report zero alarms and zero events.
            if (_variableInstanceAlarmsMapping.Contains(stVariableInstanceName))
            {
                var dictValue = (DictionaryValue)_variableInstanceAlarmsMapping[stVariableInstanceName];
                iLengthAllAlarms = dictValue.ILengthAllAlarms;
                iLengthAllEvents = dictValue.ILengthAllEvents;
            }
            else
            {
                iLengthAllAlarms = 0;
                iLengthAllEvents = 0;
            }
        }

        #endregion
    }
}
