/*
 * Extends an alarm group's ID enumeration with members for the alarms of template instances, and
 * records each member name it emits in AlarmEnumIds. The base class calls
 * GetAdditionalEnumDeclarations after listing the group's own alarms, so the comma state starts
 * from whether the group already has members. Instances that share a generic FB instance name are
 * emitted together when the one with index 0 is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal class AlarmEnumGenerator : AlarmEnumGeneratorBase
    {
        private readonly IEnumerable<AlarmGroupTemplateInstance> _templateInstances;
        /// <summary>
        /// Filled only as a side effect of building the declaration, in emission order.
        /// </summary>
        private readonly List<string> _alarmEnumIds;

        internal AlarmEnumGenerator(AlarmGroupHelperFBsContextSimple context, IEnumerable<AlarmGroupTemplateInstance> templateInstances)
            : base(context)
        {
            _templateInstances = templateInstances;
            _alarmEnumIds = new List<string>();
        }

        internal List<string> AlarmEnumIds
        {
            get { return _alarmEnumIds; }
        }

        protected override string GetAdditionalEnumDeclarations()
        {
            //No template instances, no additional declarations for alarm group enumeration
            if (_templateInstances == null)
                return String.Empty;

            StringBuilder sb = new StringBuilder();
            // Seeds the separator state: when group alarms are present, the first template member
            // needs a leading comma.
            bool hasAlarms = (Context.AlarmGroup.Alarms != null && Context.AlarmGroup.Alarms.Length > 0);

            foreach (AlarmGroupTemplateInstance abstractTemplate in _templateInstances)
            {
                // Instances with a positive index produce nothing here; they are emitted only
                // through the index-0 instance that shares their generic name.
                if (abstractTemplate.IndexNumber >= 0)
                {
                    if (abstractTemplate.IndexNumber == 0)
                    {
                        var mergedTemplates = _templateInstances.Where(i => abstractTemplate.TemplateFbGenericInstanceName == i.TemplateFbGenericInstanceName);
                        foreach (AlarmGroupTemplateInstance template in mergedTemplates)
                        {
                            hasAlarms = FillAlarmTemplateInstanceEnum(template, hasAlarms, sb);
                        }
                    }
                }
                else //source template has not index numbers
                {
                    hasAlarms = FillAlarmTemplateInstanceEnum(abstractTemplate, hasAlarms, sb);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the updated separator flag so consecutive calls keep exactly one comma between
        /// members, e.g. group alarm A then template alarms X and Y give "ID_A", ",T_ID_X",
        /// ",T_ID_Y".
        /// </summary>
        private bool FillAlarmTemplateInstanceEnum(AlarmGroupTemplateInstance template, bool hasAlarms, StringBuilder sb)
        {
            foreach (IAlarm alarm in template.Alarms)
            {
                if (hasAlarms)
                {
                    sb.Append(",");
                }
                string enumName = GetAlarmTemplateInstanceEnumName(template, alarm);
                AlarmEnumIds.Add(enumName);
                sb.AppendLine(enumName);
                hasAlarms = true;
            }
            return hasAlarms;
        }

        internal string GetAlarmTemplateInstanceEnumName(AlarmGroupTemplateInstance templateInstance, IAlarm templateAlarm)
        {
            // Collapses double underscores in one left-to-right pass: instance name "T_" and alarm
            // ID "7" give "T__ID_7", which becomes "T_ID_7".
            return String.Format("{0}_{1}", templateInstance.TemplateInstanceEnumName, GetEnumMemberName(templateAlarm.ID)).Replace("__", "_");
        }
    }
}
