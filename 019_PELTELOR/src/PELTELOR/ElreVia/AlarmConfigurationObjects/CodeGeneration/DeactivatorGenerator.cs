/*
 * Generates the source text of a deactivator function block for an alarm group and wraps it in
 * language-model XML. The XML holds a POU element with the block's declaration and body, followed
 * by a method element for IsDeactivated. That method's body is a CASE over the alarm ID, with one
 * branch per alarm that has a deactivation expression. The method body is built once and cached,
 * and both ContainsCode and GenerateCode read that cache, so when it is empty no XML is produced.
 * The template subclass overrides the declaration, the per-alarm branch and the CASE header, so
 * the block receives a type reference and an alarm count and selects branches by an offset ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Base generator; subclasses change the output only through the virtual declaration, branch
    /// and CASE-header members, while the caching and the XML layout stay here.
    /// </summary>
    class DeactivatorGeneratorBase
    {
        #region constants

        private const string METHOD_IS_DEACTIVATED = "IsDeactivated";

        #endregion

        protected readonly AlarmGroupHelperFBsContext _context;
        /// <summary>
        /// Lazy cache of the IsDeactivated body: null means not yet built, while an empty string
        /// means built with no branches and is not rebuilt. Because it is filled once per instance,
        /// alarm changes made after the first read are not reflected.
        /// </summary>
        private string _stMethodIsDeactivatedImplementation = null;

        #region Konstruktoren

        internal DeactivatorGeneratorBase(AlarmGroupHelperFBsContext context)
        {
            _context = context;
        }

        #endregion

        internal bool ContainsCode
        {
            // Reading this builds and caches the method body if it has not been built yet.
            get { return !string.IsNullOrEmpty(MethodIsDeactivatedImplementation); }
        }

        internal string DeactivatorFbName
        {
            get
            {
                // The same name goes into the POU name attribute and the block declaration, so the
                // two always match.
                return UtilConstants.ALARM_IMPLICIT_PREFIX + _context.AlarmGroup.MetaObject.Name + "_Deactivator";
            }
        }

        protected virtual string DeactivatorFbDeclaration
        {
            get
            {
                return string.Format("{{implicit on}}\r\n" +
                    "{0}" +
                    "FUNCTION_BLOCK {1} IMPLEMENTS {2}IDeactivator\r\n" +
                    "{{implicit off}}\r\n",
                    _context.CommonAttributes, DeactivatorFbName, ComponentNameProvider.SUITE_20_NAMESPACE);
            }
        }

        /// <summary>
        /// generates the code of the deactivator function block
        /// </summary>
        private string DeactivatorFbImplementation
        {
            get
            {
                return string.Format("{0};\n", _context.MessageGuidPragma);
            }
        }

        private string MethodIsDeactivatedDeclaration
        {
            get
            {
                string additionalDeclaration = MethodIsDeactivatedAdditionalDeclarations();
                // Declares IsDeactivated returning BOOL with a single input ID, typed by the
                // namespace-qualified alarm ID type; subclass declarations such as a local VAR
                // block follow END_VAR.
                return string.Format("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\t" + VariableDeclarations.ID + "\t: {2}{3};\r\nEND_VAR\r\n{4}\r\n",
                                  _context.CommonAttributes,
                                  METHOD_IS_DEACTIVATED,
                                  ComponentNameProvider.SUITE_20_NAMESPACE,
                                  GlobalReferences.ALARM_ID,
                                  additionalDeclaration);
            }
        }

        /// <summary>
        /// Hook for extra local declarations of IsDeactivated; empty by default.
        /// </summary>
        protected virtual string MethodIsDeactivatedAdditionalDeclarations()
        {
            return string.Empty;
        }

        protected virtual string MethodIsDeactivatedCaseStatement()
        {
            // The default CASE header selects branches directly by the input ID.
            return "CASE " + VariableDeclarations.ID + " OF";
        }

        /// <summary>
        /// Generates the translated deactivate code.
        /// </summary>
        private string MethodIsDeactivatedImplementation
        {
            get
            {
                if (_stMethodIsDeactivatedImplementation == null)
                {
                    StringBuilder sb = new StringBuilder();

                    //Accumulated code for all alarms
                    IAlarm[] alarms = _context.AlarmGroup.Alarms;
                    // A null alarm array yields an empty body, the same result as alarms with no
                    // deactivation.
                    if (alarms != null)
                    {
                        string stEnumName = _context.Enum.EnumName;
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            GenerateIsDeactivatedStatement(sb, alarms[i], stEnumName);
                        }
                    }

                    _stMethodIsDeactivatedImplementation = sb.ToString();

                    // The wrapper is added only when at least one branch was emitted, so an empty
                    // result stays empty and GenerateCode can return early.
                    if (!string.IsNullOrEmpty(_stMethodIsDeactivatedImplementation))
                    {
                        string stMsgGuidPragma = _context.MessageGuidPragma;
                        string stCaseStatement = MethodIsDeactivatedCaseStatement();

                        _stMethodIsDeactivatedImplementation = string.Format("{0}{1}\r\n{2}\r\nEND_CASE;", stMsgGuidPragma, stCaseStatement, _stMethodIsDeactivatedImplementation);
                    }
                }

                return _stMethodIsDeactivatedImplementation;
            }
        }

        /// <summary>
        /// Generate the implementation code for a single alarm.
        /// </summary>
        /// <param name="sb">StringBuilder to append the implementation.</param>
        /// <param name="alarm">The current alarm.</param>
        /// <param name="stEnumName">Fully qualified enumeration name which is required for prefix</param>
        protected virtual void GenerateIsDeactivatedStatement(StringBuilder sb, IAlarm alarm, string stEnumName)
        {
            // Alarms whose deactivation is null, empty or whitespace get no CASE branch.
            if (!string.IsNullOrWhiteSpace(alarm.Deactivation))
            {
                sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.Id));
                sb.AppendLine(String.Format("{0}.{1} : ", stEnumName, _context.Enum.GetEnumMemberName(alarm.ID)));
                sb.AppendFormat("\t{0} := {1}{2};\n", 
                    GlobalReferences.IDEACTIVATOR_METHOD_DEACTIVATED_RETURN_VALUE, 
                    Utils.GetErrorPositionPragma(alarm, AlarmProperty.Deactivation),
                    alarm.Deactivation);
            }
        }

        /// <summary>
        /// Generates the code of the deactivator FunctionBlock.
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            // No branches means no deactivator is generated; callers get an empty string instead
            // of XML.
            if (string.IsNullOrEmpty(MethodIsDeactivatedImplementation))
                return string.Empty;

            // Declared outside the try so the finally block can close whatever was created.
            StringWriter mergedStr = null;
            XmlTextWriter xmlwriter = null;

            try
            {
                mergedStr = new StringWriter();
                xmlwriter = new XmlTextWriter(mergedStr);

                xmlwriter.WriteStartElement(LanguageModelExportConstants.LM_POU);
                xmlwriter.WriteAttributeString(LanguageModelExportConstants.LM_ID, _context.AlarmGroup.LanguageModelData.DeactivatorGuid.ToString());
                xmlwriter.WriteAttributeString(LanguageModelExportConstants.LM_NAME, DeactivatorFbName);
                xmlwriter.WriteStartElement(LanguageModelExportConstants.LM_INTERFACE);
                // WriteRaw inserts the declaration text unescaped, so the structured text keeps
                // characters such as quotes and angle brackets.
                xmlwriter.WriteRaw(DeactivatorFbDeclaration);
                xmlwriter.WriteEndElement();
                xmlwriter.WriteStartElement(LanguageModelExportConstants.LM_BODY);
                xmlwriter.WriteRaw(DeactivatorFbImplementation);
                xmlwriter.WriteEndElement();
                // Closes the POU element; the method is written as a second top-level element
                // after it, so the result is an XML fragment rather than a single-rooted document.
                xmlwriter.WriteEndElement();

                //method IDeactivator.IsDeactivated
                xmlwriter.WriteStartElement(LanguageModelExportConstants.LM_METHOD);
                /*
                 * In version 3.5.1.0 the method is replaced by a new version.
                 * This leads to the same behavior for the overloaded call (standard)
                 * but now the compiler is patched for availability of the alarm id.
                 */
                Guid methodGuid = _context.AlarmGroup.LanguageModelData.DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0;

                xmlwriter.WriteAttributeString(LanguageModelExportConstants.LM_ID, methodGuid.ToString());
                // Links the method to the deactivator POU through the same GUID written as the POU
                // ID above.
                xmlwriter.WriteAttributeString(LanguageModelExportConstants.LM_POU_ID, _context.AlarmGroup.LanguageModelData.DeactivatorGuid.ToString());
                xmlwriter.WriteAttributeString(LanguageModelExportConstants.LM_NAME, METHOD_IS_DEACTIVATED);
                xmlwriter.WriteStartElement(LanguageModelExportConstants.LM_INTERFACE);
                xmlwriter.WriteRaw(MethodIsDeactivatedDeclaration);
                xmlwriter.WriteEndElement();

                // When codeTables is null the body is written inline; otherwise the body element
                // stores the current table count as an index, and the implementation is appended
                // to codeTables as a new one-entry table.
                Utils.AddMethodImplementation(MethodIsDeactivatedImplementation, xmlwriter, codeTables);

                xmlwriter.WriteEndElement();

                
            }
            finally
            {
                if (xmlwriter != null)
                    xmlwriter.Close();
                if (mergedStr != null)
                    mergedStr.Close();
            }
            return mergedStr.ToString();
        }
    }

    /// <summary>
    /// Variant for template alarm groups: the block gets a reference to the alarm definition
    /// instance and an alarm count, and CASE labels are matched against the ID rebased by that
    /// count.
    /// </summary>
    class DeactivatorGeneratorTemplate : DeactivatorGeneratorBase
    {
        internal DeactivatorGeneratorTemplate(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }

        internal IAlarmGroupTemplateObject TemplateObject
        {
            // Null when the group does not implement the template interface.
            get { return _context.AlarmGroup as IAlarmGroupTemplateObject; }
        }

        protected override string DeactivatorFbDeclaration
        {
            get
            {
                string declaration = base.DeactivatorFbDeclaration;

                string stTypeName = TemplateObject.TypeForAlarmDefinition;
                string stInstanceName = TemplateObject.InstanceForAlarmDefinition;

                // Appends a VAR_INPUT block with the instance as a REFERENCE TO the definition
                // type, plus the UINT alarm count used to rebase IDs in IsDeactivated.
                declaration +=
                    "\r\nVAR_INPUT\r\n    " + stInstanceName + " : REFERENCE TO " + stTypeName + ";\r\n    " + VariableDeclarations.COUNT_ALARMS_UINT + " : UINT;\r\nEND_VAR\r\n";
                return declaration;
            }
        }

        protected override void GenerateIsDeactivatedStatement(StringBuilder sb, IAlarm alarm, string stEnumName)
        {
            // A branch is emitted when either the alarm or the group has a deactivation
            // expression.
            if (!string.IsNullOrWhiteSpace(alarm.Deactivation) || 
                !string.IsNullOrWhiteSpace(_context.AlarmGroup.Deactivation))
            {
                sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.Id));
                sb.AppendLine(String.Format("{0}.{1} : ", stEnumName, _context.Enum.GetEnumMemberName(alarm.ID)));

                string stDeactivation = alarm.Deactivation;

                // Combines the expressions: alarm A and group G give A OR_ELSE G, only G gives G,
                // and only A leaves A unchanged.
                if (!string.IsNullOrWhiteSpace(alarm.Deactivation) &&
                    !string.IsNullOrWhiteSpace(_context.AlarmGroup.Deactivation))
                {
                    stDeactivation = alarm.Deactivation + " OR_ELSE " + _context.AlarmGroup.Deactivation;
                }

                if (string.IsNullOrWhiteSpace(alarm.Deactivation) &&
                    !string.IsNullOrWhiteSpace(_context.AlarmGroup.Deactivation))
                {
                    stDeactivation = _context.AlarmGroup.Deactivation;
                }

                sb.AppendFormat("\t{0} := {1}{2};\n",
                    GlobalReferences.IDEACTIVATOR_METHOD_DEACTIVATED_RETURN_VALUE,
                    Utils.GetErrorPositionPragma(alarm, AlarmProperty.Deactivation),
                    stDeactivation);
            }
        }

        protected override string MethodIsDeactivatedAdditionalDeclarations()
        {
            // Local UINT variable that holds the rebased ID inside IsDeactivated.
            return "VAR\r\n    " + VariableDeclarations.OFFSET_UINT + "    : UINT;\r\nEND_VAR";
        }

        protected override string MethodIsDeactivatedCaseStatement()
        {
            StringBuilder sb = new StringBuilder();
            // The offset is the ID minus the count input; for example, ID 7 with a count of 5
            // selects the branch whose label value is 2.
            sb.AppendLine(VariableDeclarations.OFFSET_UINT + " := to_uint(" + VariableDeclarations.ID + ") - " + VariableDeclarations.COUNT_ALARMS_UINT + ";");
            sb.AppendLine("CASE " + VariableDeclarations.OFFSET_UINT + " OF");
            return sb.ToString();
        }
    }
}
