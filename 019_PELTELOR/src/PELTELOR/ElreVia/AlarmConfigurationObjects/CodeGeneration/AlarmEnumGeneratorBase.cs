/*
 * Generates the ID enumeration for one alarm group as a data-type XML fragment. GenerateCode
 * writes the data-type and interface elements and inserts the declaration built by
 * EnumDeclaration. That declaration lists one UINT member per group alarm, then whatever the
 * overridable GetAdditionalEnumDeclarations adds. Enum and member names follow fixed patterns that
 * the alarm-enum input-assistant provider parses back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal class AlarmEnumGeneratorBase : AbstractEnumGenerator
    {
        internal AlarmEnumGeneratorBase(AlarmGroupHelperFBsContextSimple context)
            : base(context)
        { }

        /// <summary>
        /// Casts the shared context; the constructor accepts only AlarmGroupHelperFBsContextSimple,
        /// so the cast holds.
        /// </summary>
        protected AlarmGroupHelperFBsContextSimple Context
        {
            get { return ((AlarmGroupHelperFBsContextSimple)_context); }
        }

        internal string EnumName
        {
            get
            {
                IMetaObject mo = Context.AlarmGroup.MetaObject;
                // A group named Motor gives "Alm_Motor_Alarm_IDs".
                return String.Format("{0}{1}_Alarm_IDs", "Alm_", mo.Name);
            }
        }

        internal string GetEnumMemberName(string stAlarmID)
        {
            return String.Format("ID_{0}", stAlarmID);
        }

        /// <summary>
        /// Overridden by the template variant to append start-index offsets; here it is just the
        /// member name.
        /// </summary>
        internal virtual string GetEnumMemberNameForAssignment(string stAlarmID)
        {
            return GetEnumMemberName(stAlarmID);
        }

        protected virtual string GetAdditionalEnumDeclarations()
        {
            return String.Empty;
        }

        private string EnumDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Lines in order: the common attributes, qualified_only, the identifying attribute
                // (an empty line below V3.5.3), then the TYPE header and the opening parenthesis.
                sb.AppendLine(String.Format("{0}" +
                                     "{{attribute 'qualified_only'}}\r\n" +
                                     "{1}\r\n" + // attribute that implements the IGeneratedCodeInputAssistantItemProvider
                                     "TYPE {2}:\r\n(",
                                      _context.CommonAttributes,
                                      GetEnumIdentifyingAttribute("43FE0B64-671E-4699-A719-A163A9383E89"),
                                      EnumName));

                IAlarm[] alarms = Context.AlarmGroup.Alarms;
                if (alarms != null)
                {
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        if (0 < i)
                        {
                            sb.Append(",");
                        }
                        sb.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Id));
                        sb.AppendLine(GetEnumMemberName(alarms[i].ID));
                    }
                }

                // Appended after the group's own alarms, and AlarmEnumGenerator tracks its own
                // leading comma. With no alarms and no additions, the parentheses enclose nothing.
                sb.Append(GetAdditionalEnumDeclarations());

                sb.AppendLine("\r\n) UINT;\r\nEND_TYPE");
                return sb.ToString();
            }
        }

        internal string GenerateCode(List<List<String>> codeTables)
        {
            StringWriter stringWriter = null;
            XmlTextWriter xmlWriter = null;
            try
            {
                stringWriter = new StringWriter();
                xmlWriter = new XmlTextWriter(stringWriter);

                xmlWriter.WriteStartElement("data-type");

                xmlWriter.WriteAttributeString("id", Context.AlarmGroup.LanguageModelData.AlarmIDEnumGuid.ToString());
                xmlWriter.WriteAttributeString("name", EnumName);
                xmlWriter.WriteStartElement("interface");
                // WriteString escapes this attribute text, while the declaration below goes in
                // unescaped through WriteRaw.
                xmlWriter.WriteString(Utils.AttributeNoPrecompileChecks);

                xmlWriter.WriteRaw(EnumDeclaration);
                xmlWriter.WriteEndElement(); // end Interface
                xmlWriter.WriteEndElement(); // end Data-Type
            }
            finally
            {

                if (xmlWriter != null)
                    xmlWriter.Close();
                if (stringWriter != null)
                    stringWriter.Close();
            }
            return stringWriter.ToString();
        }
    }
}
