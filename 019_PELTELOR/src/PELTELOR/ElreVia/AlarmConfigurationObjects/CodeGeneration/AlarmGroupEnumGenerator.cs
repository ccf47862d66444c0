/*
 * Generates one enumeration naming every alarm group of an alarm configuration, wrapped in a
 * data-type XML fragment like the per-group alarm enums. Member order follows the array passed to
 * the constructor, and the underlying type is USINT. The declaration carries the identifying
 * attribute for the alarm-group input-assistant provider and an attribute suppressing analysis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class AlarmGroupEnumGenerator : AbstractEnumGenerator
    {
        /// <summary>
        /// May be null, in which case the enum gets no group members.
        /// </summary>
        AlarmGroupObject[] _alarmGroups;

        internal AlarmGroupEnumGenerator(AlarmConfigurationHelperFBsContext context, AlarmGroupObject[] alarmGroups)
            : base(context)
        {
            _alarmGroups = alarmGroups;
        }

        internal string EnumName
        {
            // The name is constant and does not depend on the configuration's own name.
            get { return "Alm_AlarmConfiguration_Alarmgroup_IDs"; }
        }

        internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
        {
            // Uses the group object's name, e.g. group Motor gives "ID_Motor".
            return String.Format("ID_{0}", alarmGroup.MetaObject.Name);
        }

        private string EnumDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Placeholders are filled out of argument order: {2} and {3} come before the TYPE
                // line, while {1} is the enum name inside it.
                sb.AppendLine(String.Format("{0}" +
                                     "{{attribute 'qualified_only'}}\r\n" +
                                     "{2}" +
                                     "{3}\r\n" + // attribute that avoids AnalysisCR0075 for empty enums 
                                     "TYPE {1}:\r\n(",
                                      _context.CommonAttributes,
                                      EnumName,
                                      GetEnumIdentifyingAttribute("BE10C9AB-C8D2-477E-840E-881BB4FC7A45"),
                                      Utils.AttributeNoAnalysis));
                bool hasAlarmGroups = false;
                if (_alarmGroups != null)
                {
                    for (int i = 0; i < _alarmGroups.Length; i++)
                    {
                        if (0 < i)
                        {
                            sb.Append(",");
                        }
                        sb.AppendLine(GetEnumMemberName(_alarmGroups[i]));
                        hasAlarmGroups = true;
                    }
                }

                // From V3.5.1, an empty group list gets the placeholder member ID_NoAlarmGroups;
                // older compilers get an empty member list.
                if (CompilerVersions.GE_V35_1 && !hasAlarmGroups)
                {
                    //This is only a dummy to prevent an empty enum
                    sb.AppendLine("ID_NoAlarmGroups");
                }

                sb.AppendLine("\r\n) USINT;\r\nEND_TYPE");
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

                // The cast relies on the constructor accepting only
                // AlarmConfigurationHelperFBsContext; the id comes from the configuration's
                // language-model data.
                xmlWriter.WriteAttributeString("id", ((AlarmConfigurationHelperFBsContext)_context).AlarmConfig.LanguageModelData.AlarmgroupIDEnumGuid.ToString());
                xmlWriter.WriteAttributeString("name", EnumName);
                xmlWriter.WriteStartElement("interface");

                // Unlike the alarm enum, this interface element has no no-precompile-checks text
                // before the raw declaration.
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
