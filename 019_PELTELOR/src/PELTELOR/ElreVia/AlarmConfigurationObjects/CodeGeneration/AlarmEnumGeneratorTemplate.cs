/*
 * Enum generator variant for alarm group templates whose member assignments add start-index
 * offsets.
 */
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal class AlarmEnumGeneratorTemplate : AlarmEnumGeneratorBase
    {
        internal AlarmEnumGeneratorTemplate(AlarmGroupHelperFBsContextSimple context)
            : base(context)
        {
        }

        internal override string GetEnumMemberNameForAssignment(string stAlarmID)
        {
            string stAssignment = GetEnumMemberName(stAlarmID);
            // For alarm ID "5" the result is "ID_5 + uiStartIndexAllAlarms +
            // uiStartIndexAllEvents".
            return String.Format("{0} + {1} + {2}", stAssignment, "uiStartIndexAllAlarms", "uiStartIndexAllEvents");
        }
    }
}
