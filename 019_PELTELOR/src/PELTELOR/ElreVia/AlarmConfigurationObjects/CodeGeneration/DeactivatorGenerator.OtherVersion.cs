/*
 * Builds, for one alarm group, an XML fragment that defines a structured-text function block
 * implementing AlarmManager.IDeactivator, together with its IsDeactivated method. The method body
 * is a CASE over the alarm ID, with one branch for each alarm whose Deactivation expression is
 * non-empty. It is built on first use and cached. GenerateCode returns an empty string when there
 * is no such alarm. Otherwise it writes a pou element and then a sibling method element, linked to
 * the pou by pou-id. Enum member names for the CASE labels come from the AlarmEnumGenerator passed
 * to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal sealed class DeactivatorGenerator
    {
        #region member variables

        private AlarmGroupObject _alarmGroupObject;
        private AlarmEnumGenerator _alarmEnumGenerator;
        /// <summary>
        /// Null means the body has not been built yet. After the first read of
        /// MethodIsDeactivatedImplementation it holds either an empty string or the full CASE text,
        /// and it is never rebuilt.
        /// </summary>
        private string _stMethodIsDeactivatedImplementation;
        private const string METHOD_IS_DEACTIVATED = "IsDeactivated";

        #endregion member variables

        #region methods

        internal DeactivatorGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
        {
            _alarmGroupObject  = alarmGroupObject;
            _alarmEnumGenerator = alarmEnumGenerator;
        }

        #endregion methods

        #region properties

        /// <summary>
        /// True only if at least one alarm has a deactivation expression; the first call triggers
        /// building and caching the method body.
        /// </summary>
        internal bool ContainsCode
        {
            get{return String.IsNullOrEmpty(MethodIsDeactivatedImplementation) == false;}
        }

        #endregion properties
         
        #region code generation

        #region FB Deactivator

        internal string DeactivatorFbName
        {
            get
            {
                // For a MetaObject.Name of "Motor" this yields "__Alm_Motor_Deactivator".
                return String.Format("{0}{1}_Deactivator", "__Alm_", _alarmGroupObject.MetaObject.Name);
            }
        }

        private string DeactivatorFbDeclaration
        {
            get
            {
                string declaration =  String.Format(
                  "{{implicit on}}\r\n" +
                  "{0}FUNCTION_BLOCK {1} IMPLEMENTS {2}{3}\r\n" +
                  "{{implicit off}}\r\n",
                  _alarmGroupObject.MessageGuidPragma, DeactivatorFbName, "AlarmManager.",
                  "IDeactivator");
                return declaration;
            }
        }

        private string DeactivatorFbImplementation
        {
            get
            {
                string implementation = String.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
                return implementation;
            }
        }

        #endregion FB Deactivator

        #region METHOD IsDeactivated

        private string MethodIsDeactivatedDeclaration
        {
            get
            {
                // Declares IsDeactivated as returning BOOL, with a single input uiID of type
                // AlarmManager.ALARM_ID; the CASE in the implementation switches on this input.
                string declaration = String.Format(
                    "{0}" +
                    "METHOD {1} : BOOL\r\n" +
                    "VAR_INPUT\r\n" +
                    "\t{2}\t: {3}{4};\r\n" +
                    "END_VAR\r\n",
                    new object[] {_alarmGroupObject.MessageGuidPragma,
                        METHOD_IS_DEACTIVATED, 
                        "uiID",
                        "AlarmManager.", 
                        "ALARM_ID"});
                return declaration;
            }
        }


        private string MethodIsDeactivatedImplementation
        {
            get
            {
                if (_stMethodIsDeactivatedImplementation == null)
                {
                    StringBuilder stmIsDeactivated = new StringBuilder();
                    IAlarm[] alarms = _alarmGroupObject.Alarms;
                    if (alarms != null)
                    {
                        string enumName = _alarmEnumGenerator.EnumName;
                        for (int i = 0; i < alarms.Length; ++i)
                        {
                            // Alarms without a deactivation expression get no branch, so for their
                            // IDs the method keeps its initial return value.
                            if (String.IsNullOrEmpty(alarms[i].Deactivation) == false)
                            {
                                stmIsDeactivated.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Id));
                                stmIsDeactivated.AppendLine(string.Format("{0}.{1} : ", enumName,
                                    _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));

                                stmIsDeactivated.AppendFormat("\t{0} := {1}{2};\n", METHOD_IS_DEACTIVATED,
                                    Utils.GetErrorPositionPragma(alarms[i],AlarmProperty.Deactivation),
                                    alarms[i].Deactivation);
                            }
                        }
                    }

                    _stMethodIsDeactivatedImplementation = stmIsDeactivated.ToString();
                    // The CASE wrapper is added only when at least one branch was written;
                    // otherwise the cached empty string stays and ContainsCode is false.
                    if (String.IsNullOrEmpty(_stMethodIsDeactivatedImplementation) == false)
                    {
                        string guidPragma = String.Empty;
                        if (CompilerVersions.GE_V35_5 == true)
                        {
                            guidPragma = _alarmGroupObject.MessageGuidPragma;
                        }
                        _stMethodIsDeactivatedImplementation = 
                            String.Format("{0}" +
                                "CASE {1} OF\r\n" +
                                "{2}\r\n" +
                                "END_CASE;",
                                guidPragma,
                                "uiID",
                                _stMethodIsDeactivatedImplementation); 
                    }
                }
                return _stMethodIsDeactivatedImplementation;
            }
        }

        #endregion METHOD IsDeactivated

        internal string GenerateCode(List<List<string>> codeTables)
        {
            if (String.IsNullOrEmpty(MethodIsDeactivatedImplementation))
            {
                return String.Empty;
            }

            StringWriter stringWriter = null;
            XmlTextWriter writer = null;

            try
            {
                stringWriter = new StringWriter();
                // WriteRaw is used below, so the generated declarations are inserted into the XML
                // without escaping.
                writer = new XmlTextWriter(stringWriter);

                //FB Deactivator
                writer.WriteStartElement("pou");
                writer.WriteAttributeString("id",
                    _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                writer.WriteAttributeString("name", DeactivatorFbName);

                writer.WriteStartElement("interface");
                writer.WriteRaw(DeactivatorFbDeclaration);
                writer.WriteEndElement();

                writer.WriteStartElement("body");
                writer.WriteRaw(DeactivatorFbImplementation);
                writer.WriteEndElement();

                // Closes the pou element before the method starts; the method is a sibling that
                // refers back to the function block through its pou-id attribute.
                writer.WriteEndElement();

                //FB Deactivator, METHOD IsDeactivated
                writer.WriteStartElement("method");
                Guid methodGuid = Guid.Empty;
                // The method id depends on the compiler version flag, so the two version ranges
                // get different stored GUIDs.
                if (CompilerVersions.GE_V35_1)
                {
                    methodGuid = _alarmGroupObject.LanguageModelData.DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0;
                }
                else
                {
                    methodGuid = _alarmGroupObject.LanguageModelData.DeactivatorMethodIsDeactivatedGuid_LT_3_5_1_0;
                }

                writer.WriteAttributeString("id", methodGuid.ToString());
                writer.WriteAttributeString("pou-id",
                    _alarmGroupObject.LanguageModelData.DeactivatorGuid.ToString());
                writer.WriteAttributeString("name", METHOD_IS_DEACTIVATED);

                writer.WriteStartElement("interface");
                writer.WriteRaw(MethodIsDeactivatedDeclaration);
                writer.WriteEndElement();

                // Writes the cached CASE body, passing codeTables through to Utils.
                Utils.AddMethodImplementation(MethodIsDeactivatedImplementation, writer, codeTables);

                writer.WriteEndElement();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }

            // This is read after Close: closing the XmlTextWriter flushes its output into the
            // StringWriter, and StringWriter keeps its text after being closed.
            return stringWriter.ToString();
        }

        #endregion code generation
    }
}
