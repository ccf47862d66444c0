// In no part; written from its callers (the template instance mapping manager and the alarm enumeration of a group):
// one instance of an alarm group template in the application, the alarms it brings into its group, and its names.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An FB instance of an alarm group template (or of one of the template's base definitions) whose alarms are
    /// raised in an alarm group of the configuration. An instance of an array of FBs ("Pumps[2]") has its index and
    /// the array's name; the others have index -1.
    /// </summary>
    internal sealed class AlarmGroupTemplateInstance
    {
        private static readonly Regex s_indexedInstance = new Regex(@"^(?<name>.*)\[(?<index>\d+)\]$");

        internal AlarmGroupTemplateInstance(IAlarmInstance alarmInstance, IAlarmConfigurationObject3 alarmConfigurationObject, int iIndex, Guid applicationGuid, IAlarmGroupTemplateObject templateBase)
        {
            int projectHandle = alarmConfigurationObject.MetaObject.ProjectHandle;
            Guid configurationGuid = alarmConfigurationObject.MetaObject.ObjectGuid;
            Index = iIndex;
            ApplicationGuid = applicationGuid;
            AlarmGroupInstance = alarmInstance.GetAlarmGroupInstance(projectHandle, configurationGuid);
            IAlarmGroupTemplateObject template = templateBase ?? alarmInstance.GetAlarmGroupTemplate(projectHandle, configurationGuid);
            Alarms = template?.Alarms;

            string stInstance = alarmInstance.VariableInstance ?? string.Empty;
            // A base definition's alarms stand beside those of the template itself, under the base's name.
            TemplateFBInstanceName = templateBase == null ? stInstance : stInstance + "." + templateBase.MetaObject.Name;
            Match indexed = s_indexedInstance.Match(stInstance);
            IndexNumber = indexed.Success ? int.Parse(indexed.Groups["index"].Value) : -1;
            TemplateFbGenericInstanceName = indexed.Success ? indexed.Groups["name"].Value : stInstance;
            TemplateInstanceEnumName = Regex.Replace(TemplateFBInstanceName, @"[^A-Za-z0-9_]", "_");
        }

        /// <summary>The position of the instance among the group's template instances.</summary>
        internal int Index { get; }

        internal Guid ApplicationGuid { get; }

        /// <summary>The alarm group in which the instance's alarms are raised.</summary>
        internal IAlarmGroupObject AlarmGroupInstance { get; }

        /// <summary>The template's alarms; null where the template is not found.</summary>
        internal IAlarm[] Alarms { get; }

        /// <summary>The instance path of the FB ("PLC_PRG.Pumps[2]").</summary>
        internal string TemplateFBInstanceName { get; }

        /// <summary>The array index of the instance, or -1 where the instance is no array element.</summary>
        internal int IndexNumber { get; }

        /// <summary>The instance path without the array index: the instances of one array share it.</summary>
        internal string TemplateFbGenericInstanceName { get; }

        /// <summary>The prefix of the instance's members in the group's alarm enumeration (made unique by the mapping manager).</summary>
        internal string TemplateInstanceEnumName { get; set; }
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmInstanceManager
{
    /// <summary>The checksum of a group's template instances: it changes when an instance or one of its alarms does.</summary>
    internal sealed class AlarmChecksumHelper
    {
        internal AlarmChecksumHelper(IEnumerable<AlarmGroupTemplateInstance> templateInstances)
        {
            unchecked
            {
                long checksum = 17;
                foreach (AlarmGroupTemplateInstance instance in templateInstances)
                {
                    checksum = checksum * 31 + StableHash(instance.TemplateFBInstanceName);
                    foreach (IAlarm alarm in instance.Alarms ?? new IAlarm[0])
                    {
                        checksum = checksum * 31 + StableHash(alarm.ID);
                    }
                }
                Checksum = checksum;
            }
        }

        internal long Checksum { get; }

        private static long StableHash(string st)
        {
            unchecked
            {
                long hash = 23;
                foreach (char c in st ?? string.Empty)
                {
                    hash = hash * 31 + c;
                }
                return hash;
            }
        }
    }
}
