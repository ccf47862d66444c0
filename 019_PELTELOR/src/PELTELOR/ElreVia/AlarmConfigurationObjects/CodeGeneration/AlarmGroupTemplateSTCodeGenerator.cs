/*
 * Generates the Structured Text language model for an alarm group template. The output is an XML
 * language-model element wrapping the base class output, which declares a function block extending
 * AlarmManager.AlarmGroup, plus two extra methods: METHOD_FILL_ALARMS and
 * GetAlarmGroupTemplateChecksum. The constructor derives stable method ids as name-based SHA1
 * GUIDs and wires template-specific helper generators that share one context. Alarm and event
 * slots are addressed as a start-index input plus an offset, so the generated code fills a slice
 * of arrays owned by the caller. Several base methods are overridden to emit nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmInstanceManager;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal class AlarmGroupTemplateSTCodeGenerator : AlarmGroupSTCodeGeneratorBase
    {
        /// <summary>
        /// Parameter name of the parent AlarmGroup in the METHOD_FILL_ALARMS declaration;
        /// GetSetAlarmGroupParameter returns it.
        /// </summary>
        private const string FILL_ALARMS_PARENT_ALARM_GROUP = "pParentAlarmGroup";
        /// <summary>
        /// Local variable of METHOD_FILL_ALARMS that holds the combined start offset handed to each
        /// helper FB.
        /// </summary>
        internal const string FILL_ALARMS_COUNT_ALARMS = "uiCountAlarms";

        /// <summary>
        /// Both ids are derived only from the plugin guid, the object guid and the method name, so
        /// the same object gets the same ids on every generation.
        /// </summary>
        private readonly string _methodFillAlarmsGuid;
        private readonly string _methodGetTemplateChecksumGuid;

        internal AlarmGroupTemplateSTCodeGenerator(AbstractAlarmGroupObject alarmGroupObject)
            : base(alarmGroupObject)
        {
            _methodFillAlarmsGuid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmGroupObject.MetaObject.ObjectGuid, METHOD_FILL_ALARMS, GuidHelper.UUIDVersion.NameBasedSHA1).ToString();
            _methodGetTemplateChecksumGuid = GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmGroupObject.MetaObject.ObjectGuid, "GetAlarmGroupTemplateChecksum", GuidHelper.UUIDVersion.NameBasedSHA1).ToString();
            // The enum generator gets a simple context because the full context below needs that
            // enum generator, so this order is required.
            AlarmGroupHelperFBsContextSimple simpleContext = new AlarmGroupHelperFBsContextSimple(alarmGroupObject, _onlineChangeLicensing);
            _alarmEnumGenerator = new AlarmEnumGeneratorTemplate(simpleContext);

            AlarmGroupHelperFBsContext context = new AlarmGroupHelperFBsContext(alarmGroupObject, _alarmEnumGenerator, _onlineChangeLicensing);
            _deactivatorGenerator = new DeactivatorGeneratorTemplate(context);
            _changeEvaluatorGenerator = new ChangeEvaluatorGeneratorAlarmTemplate(context);
            _expressionEvaluatorGenerator = new ExpressionEvaluatorGeneratorAlarmTemplate(context);
            _valueProviderGenerator = new ValueProviderAlarmTemplateGenerator(context);
        }

        #region public methods

        /// <summary>
        /// Writes the language-model element with application-id and plclogic-id only when they are
        /// non-empty, and library-id only for library projects, then inserts the base model body.
        /// </summary>
        internal override string GetLanguageModel(System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables)
        {
            System.IO.StringWriter sw = null;
            System.Xml.XmlWriter xmlWriter = null;
            try
            {
                sw = new System.IO.StringWriter();
                xmlWriter = new System.Xml.XmlTextWriter(sw);

                System.Guid applicationGuid, plcLogicGuid;
                AlarmCommon.GetDeviceAndAppGuid(_alarmGroupObject.MetaObject.ProjectHandle, _alarmGroupObject.MetaObject.ObjectGuid, out applicationGuid, out plcLogicGuid);

                #region write language model
                xmlWriter.WriteStartElement("language-model");
                if (applicationGuid != System.Guid.Empty)
                    xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
                xmlWriter.WriteAttributeString("object-id", _alarmGroupObject.MetaObject.ObjectGuid.ToString());
                if (plcLogicGuid != System.Guid.Empty)
                    xmlWriter.WriteAttributeString("plclogic-id", plcLogicGuid.ToString());
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_alarmGroupObject.MetaObject.ProjectHandle);
                if (project.Library)
                    xmlWriter.WriteAttributeString("library-id", project.Id);
                #endregion

                // WriteRaw inserts the text unescaped, so GenerateLanguageModel must return
                // well-formed XML.
                xmlWriter.WriteRaw(this.GenerateLanguageModel(codeTables));
                xmlWriter.WriteEndElement();
            }
            finally
            {
                // Closing the XmlWriter before reading the StringWriter flushes any buffered
                // output into it.
                if (xmlWriter != null)
                    xmlWriter.Close();
                if (sw != null)
                    sw.Close();
            }
            return sw.ToString();
        }

        #endregion

        #region overrides

        /// <summary>
        /// Searches the primary project, not the group's own project, for configuration objects of
        /// the group's application; it returns null unless exactly one is found, or if that one is
        /// not IAlarmConfigurationObject3.
        /// </summary>
        protected override IAlarmConfigurationObject3 AlarmConfigurationObject
        {
            get
            {
                //in case of an AlarmGroupTemplate we return the single AlarmConfigurationObject of the application in primary project
                int iProjektHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                var applicationGuid = AlarmCommon.GetApplicationGuid(_alarmGroupObject.MetaObject.ProjectHandle, _alarmGroupObject.MetaObject.ObjectGuid);

                List<PELTELOR.ElreVia.Core.Objects.IObject> al = APExtensionMethods.ObjectMgrExtensions.GetAllObjectsOfApplication(APEnvironment.ObjectMgr, iProjektHandle, typeof(IAlarmConfigurationObject), applicationGuid, false);

                if (al.Count == 1)
                {
                    return al[0] as IAlarmConfigurationObject3;
                }
                return null;
            }
        }

        /// <summary>
        /// Both extra methods are written into the same XML stream after the base methods, with
        /// METHOD_FILL_ALARMS first.
        /// </summary>
        protected override void GenerateAdditionalSpecificMethods(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            GenerateMethodFillAlarms(codeTables, xmlwriter);
            GenerateMethodGetAlarmTemplateChecksum(codeTables, xmlwriter);
        }

        /// <summary>
        /// Either way the result depends only on the object guid, so it stays the same from one
        /// generation to the next.
        /// </summary>
        protected override string FbInstanceGuid
        {
            get
            {
                var applicationGuid = AlarmCommon.GetApplicationGuid(_alarmGroupObject.MetaObject.ProjectHandle, _alarmGroupObject.MetaObject.ObjectGuid);

                //If applicationGuid is not empty, then AlarmGroupTemplate is directly added to an application
                if (applicationGuid != System.Guid.Empty)
                    return _alarmGroupObject.MetaObject.ObjectGuid.ToString();

                //Create unique guid instance guid for AlarmGroupTemplate
                return GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, _alarmGroupObject.MetaObject.ObjectGuid, "AlarmGroupFB", GuidHelper.UUIDVersion.NameBasedSHA1).ToString();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// pou-id ties the method to the function block; the declaration goes raw into the
        /// interface element, and the body goes through Utils.AddMethodImplementation, which also
        /// receives codeTables.
        /// </summary>
        private void GenerateMethodGetAlarmTemplateChecksum(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _methodGetTemplateChecksumGuid);
            xmlwriter.WriteAttributeString("pou-id", FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", "GetAlarmGroupTemplateChecksum");
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(MethodGetTemplateChecksumDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(MethodGetTemplateChecksumImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        private void GenerateMethodFillAlarms(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _methodFillAlarmsGuid);
            xmlwriter.WriteAttributeString("pou-id", FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_FILL_ALARMS);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(MethodFillAlarmsDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(MethodFillAlarmsImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }


        #endregion

        #region editor fo methods

        /// <summary>
        /// Returns LINT so the result can be stored in gen_Checksum, which FbDeclaration declares
        /// as LINT.
        /// </summary>
        private string MethodGetTemplateChecksumDeclaration
        {
            get
            {
                string st_attributeNoPrecompileChecks = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
                return string.Format("{0}{1}METHOD {2} : LINT", CommonPOUDeclPragmas, st_attributeNoPrecompileChecks, "GetAlarmGroupTemplateChecksum");
            }
        }

        private string MethodFillAlarmsDeclaration
        {
            get
            {
                string st_attributeNoPrecompileChecks = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
                // The three arrays and the parent group are VAR_IN_OUT, so the method writes into
                // caller-owned storage. Placeholder {3} is the AlarmManager. namespace prefix, and
                // the two start indices arrive as UINT inputs.
                return string.Format("{0}{1}METHOD {2} : INT\r\nVAR_IN_OUT\r\n\tgen_ArrAllAlarms\t: ARRAY [*] OF {3}Alarm;\r\n\tgen_ArrAllAlarmsAndEvents\t: ARRAY [*] OF POINTER TO {3}Alarm;\r\n\tgen_ArrAllEvents\t: ARRAY [*] OF {3}Alarm;\r\n\t{4} : {3}AlarmGroup;\r\nEND_VAR\r\nVAR_INPUT\t\r\n\t{5}\t\t: UINT;\r\n\t{6}\t\t: UINT;\r\n\tudiInstanceId : UDINT;\r\nEND_VAR\r\nVAR\r\n\t{7}\t\t: UINT;\r\nEND_VAR\r\n", CommonPOUDeclPragmas, st_attributeNoPrecompileChecks, METHOD_FILL_ALARMS, "AlarmManager.", FILL_ALARMS_PARENT_ALARM_GROUP, START_IDX_ALL_ALARMS, START_IDX_ALL_EVENTS, FILL_ALARMS_COUNT_ALARMS);
            }
        }

        private string MethodFillAlarmsImplementation
        {
            get
            {
                // A group without alarms gets an empty body.
                if (!_alarmGroupObject.AlarmsFast.Any())
                    return string.Empty;

                // Part 1: Generate statements for assignment of alarm instances
                string st_block1 = GenerateInstanceAssignments();

                string st_blok2;
                // Part 2: Generate statements for getting alarms
                GenerateGetAlarmsAssignments(out st_blok2, _alarmGroupObject.Alarms);

                // The instance wiring comes first, so the helper FBs are bound before the alarm
                // assignments that follow.
                return st_block1 + st_blok2;
            }
        }


        private string MethodGetTemplateChecksumImplementation
        {
            get
            {
                // The CRC of the object content is computed at generation time and emitted as a
                // literal, so the method returns a constant that changes only when the object is
                // regenerated with different content.
                return string.Format("{0} := {1};", "GetAlarmGroupTemplateChecksum", Utils.CalculateObjectContentCRC(_alarmGroupObject));
            }
        }

        /// <summary>
        /// Returns an empty string unless the group is an IAlarmGroupTemplateObject.
        /// </summary>
        private string GenerateInstanceAssignments()
        {
            var sb = new System.Text.StringBuilder();
            var templateAlarmGrp = _alarmGroupObject as IAlarmGroupTemplateObject;
            if (templateAlarmGrp != null)
            {
                string stCompleteNamespace, stBaseName;
                stCompleteNamespace = GetTextListName(out stBaseName);

                // With _stNamespace = 'Lib' and a complete namespace X, the text list becomes
                // 'Lib.X'; with an empty _stNamespace it is just 'X'.
                sb.AppendLine(string.Format("IF {0} = '' THEN", "_stNamespace"));
                sb.AppendLine(string.Format("{0} := '{1}';", VAR_TEXTLIST, stCompleteNamespace));
                sb.AppendLine("ELSE");
                sb.AppendLine(string.Format("\t{0} := {1}CONCAT({1}CONCAT({2}, '.'), '{3}');", VAR_TEXTLIST, "AlarmManager.", "_stNamespace", stCompleteNamespace));
                sb.AppendLine("END_IF");

                sb.AppendLine(string.Format("{0} := {1}();", "gen_Checksum", "GetAlarmGroupTemplateChecksum"));
                // Despite its name, uiCountAlarms receives the sum of the two start indices, the
                // same offset that GetAllAlarmsAndEventsIndex puts in front of combined-array
                // positions; for example, starts of 3 and 2 give 5.
                sb.AppendLine(string.Format("{0} := {1} + {2};", FILL_ALARMS_COUNT_ALARMS, START_IDX_ALL_ALARMS, START_IDX_ALL_EVENTS));

                // REF= binds each helper FB's reference to this block's template instance
                // variable, so the evaluators read the instance supplied at run time.
                sb.AppendLine(string.Format("{0}.{1} REF= {1};", GetInstExpressionEval(), templateAlarmGrp.InstanceForAlarmDefinition));
                sb.AppendLine(string.Format("{0}.{1} := {1};", GetInstExpressionEval(), FILL_ALARMS_COUNT_ALARMS));

                sb.AppendLine(string.Format("{0}.{1} REF= {1};", GetInstValueProvider(), templateAlarmGrp.InstanceForAlarmDefinition));
                sb.AppendLine(string.Format("{0}.{1}Path REF= {1}Path;", GetInstValueProvider(), templateAlarmGrp.InstanceForAlarmDefinition));
                sb.AppendLine(string.Format("{0}.{1} := {1};", GetInstValueProvider(), FILL_ALARMS_COUNT_ALARMS));

                sb.AppendLine(string.Format("{0}.{1} := {1};", GetInstChangeEvaluator(), FILL_ALARMS_COUNT_ALARMS));
                sb.AppendLine(string.Format("{0}.{1} REF= {1};", GetInstChangeEvaluator(), templateAlarmGrp.InstanceForAlarmDefinition));

                // The deactivator is wired only when its generator produced code.
                if (_deactivatorGenerator.ContainsCode)
                {
                    sb.AppendLine(string.Format("{0}.{1} REF= {1};", GetInstDeactivator(), templateAlarmGrp.InstanceForAlarmDefinition));
                    sb.AppendLine(string.Format("{0}.{1} := {1};", GetInstDeactivator(), FILL_ALARMS_COUNT_ALARMS));
                }
            }
            return sb.ToString();
        }

        #endregion

        protected override string AlarmGroupFbName
        {
            get
            {
                return AlarmGroupUtilities.GetAlarmGroupTemplateFbName(_alarmGroupObject.MetaObject.Name);
            }
        }

        /// <summary>
        /// Assembles the function block declaration from generated pieces. Placeholder {13}, the
        /// show attribute, appears both before the block and before the template instance variable
        /// in VAR_INPUT. _stNamespace goes into VAR_STAT with init_namespace, and gen_Checksum
        /// holds the value read in METHOD_FILL_ALARMS.
        /// </summary>
        protected override string FbDeclaration
        {
            get
            {
                string variables = string.Empty;
                string variablesInLatchValues = string.Empty;
                GenerateLatchVariablesCode(ref variables, ref variablesInLatchValues);

                string instExpressionEval, instValueProvider, instChangeEvaluator, instAlarmEnumeration;
                GenerateEvaluatorsCode(string.Empty, out instExpressionEval, out instValueProvider, out instChangeEvaluator, out instAlarmEnumeration);

                string alarmObservationType = GetObservationType(string.Empty);

                string textList = TextListNameAssignment;
                string templateInstVariable = GetTemplateInstanceAssignment();

                string attributeStShow = string.Empty;

                if (_alarmGroupObject is IAlarmGroupTemplateObject)
                {
                    attributeStShow = @"{attribute 'show'}";
                }

                string st_basicNamespace = string.Format("{{attribute 'init_namespace'}} \n {0} : STRING(255);", "_stNamespace");

                string attributeHiddenDataSource = string.Empty;
                // The hidden data source attribute is added only when CompilerVersions.GE_V35_17
                // is false.
                if (!CompilerVersions.GE_V35_17)
                {
                    attributeHiddenDataSource = string.Format("{{attribute '{0}'}}", "DataSourceHiddenItem");
                }

                String gen_Instance_InhibitOnlineChange = string.Format(@"
                        {{implicit on}}
                        {0}
	                    gen_Instance_InhibitOnlineChange{1} : {2};
	                    {{implicit off}}
                    ", attributeHiddenDataSource, _alarmGroupObject.MetaObject.Name, _inhibitOnlineChangeGenerator.InhibitOnlineChangeFbName);

                string st_checkSum = string.Format("{0} : LINT;", "gen_Checksum");

                return string.Format("{13}{{attribute 'force_precompile_checks'}}{{attribute 'generated_intellisense_item'}}{{implicit on}}\r\n{0}FUNCTION_BLOCK {1} EXTENDS {2}AlarmGroup{{implicit off}}\r\nVAR\r\n{3}{4}{5}{6}{7}{8}{9}{10}{14}{15}{16}\r\nEND_VAR\r\nVAR_INPUT\r\n\t{13}\r\n\t{11}\r\nEND_VAR\r\nVAR_STAT\r\n\t{12}\r\nEND_VAR\r\n{{implicit off}}",
                    CommonPOUDeclPragmas, AlarmGroupFbName,
                    "AlarmManager.",
                    variables, variablesInLatchValues, instExpressionEval, alarmObservationType, instChangeEvaluator, instValueProvider, instAlarmEnumeration, textList, templateInstVariable, st_basicNamespace, attributeStShow, gen_Instance_InhibitOnlineChange, Utils.DummyChecksumVariable(_alarmGroupObject), st_checkSum);
            }
        }

        private string GetTemplateInstanceAssignment()
        {
            string st_templateInstance = string.Empty;

            IAlarmGroupTemplateObject templateObject = _alarmGroupObject as IAlarmGroupTemplateObject;
            if (templateObject != null)
            {
                st_templateInstance = string.Format("{0} : REFERENCE TO {2}{1};\r\n {0}Path : STRING;", templateObject.InstanceForAlarmDefinition, templateObject.TypeForAlarmDefinition, Utils.GetErrorPositionPragma(EditorPosition.AlarmTemplateAlarmGroupInstance));
            }
            return st_templateInstance;
        }

        /// <summary>
        /// Alarms and events get separate zero-based counters relative to their start inputs. For A
        /// (alarm), E (event), B (alarm), the indices are START_IDX_ALL_ALARMS + 0,
        /// START_IDX_ALL_EVENTS + 0 and START_IDX_ALL_ALARMS + 1. Alarms without an observation
        /// type get no entry, and a duplicate ID throws.
        /// </summary>
        protected override Dictionary<string, AlarmInfoHelper> InitializeGetAlarmsAssignments(IAlarm[] alarms)
        {
            Dictionary<string, AlarmInfoHelper> d_alarmsToArrayIndex = new Dictionary<string, AlarmInfoHelper>();
            int iCurrentIndexAlarm = -1;
            int iCurrentIndexEvent = -1;
            int iAlarmsLength = alarms.Length;

            for (int i = 0; i < iAlarmsLength; i++)
            {
                var type = alarms[i].ObservationType;
                if (type != null)
                {
                    string arrayName;

                    if (ObservationType.Event == type.Type)
                    {
                        iCurrentIndexEvent++;
                        arrayName = ARRAY_ALL_EVENTS;
                        string index = string.Format("{0} + {1}", START_IDX_ALL_EVENTS, iCurrentIndexEvent);

                        d_alarmsToArrayIndex.Add(alarms[i].ID, new AlarmInfoHelper(arrayName, index));
                    }
                    else
                    {
                        iCurrentIndexAlarm++;
                        arrayName = ARRAY_ALL_ALARMS;
                        string index = string.Format("{0} + {1}", START_IDX_ALL_ALARMS, iCurrentIndexAlarm);
                        d_alarmsToArrayIndex.Add(alarms[i].ID, new AlarmInfoHelper(arrayName, index));
                    }
                }
            }

            return d_alarmsToArrayIndex;
        }

        protected override string MethodGetTextListName2Implementation
        {
            get
            {
                // The second text list getter just returns the first getter's result.
                return string.Format("{0} := {1}();", METHOD_GET_TEXTLIST_NAME2, METHOD_GET_TEXTLIST_NAME);
            }
        }

        protected override string GetSetAlarmGroupParameter()
        {
            return FILL_ALARMS_PARENT_ALARM_GROUP;
        }

        protected override string GetAllAlarmsAndEventsIndex(int iIndex)
        {
            // A combined-array slot is offset by both start indices; with starts of 3 and 2, index
            // 4 becomes 3 + 2 + 4.
            return string.Format("{0} + {1} + {2}", START_IDX_ALL_ALARMS, START_IDX_ALL_EVENTS, iIndex);
        }

        /// <summary>
        /// The group-level check always returns False; deactivation is applied per alarm through
        /// SetDeactivator instead.
        /// </summary>
        protected override string MethodIsDeactivatedImplementation
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sb.AppendFormat("{0}{1} := False;", Utils.GetErrorPositionPragma(EditorPosition.AutoGeneration), METHOD_IS_DEACTIVATED);

                return sb.ToString();
            }
        }

        protected override void GetDeactivationStatement(IAlarm alarm, System.Text.StringBuilder sb, AlarmInfoHelper alarmInfo)
        {
            // A non-blank deactivation on either the alarm or the group attaches the shared
            // deactivator instance to that alarm's slot.
            if (!string.IsNullOrWhiteSpace(alarm.Deactivation)
                || !string.IsNullOrWhiteSpace(_alarmGroupObject.Deactivation))
            {
                sb.AppendFormat("\r\n{0}[{1}].SetDeactivator({2});", alarmInfo.ArrayName, alarmInfo.Index, GetInstDeactivator());
            }
        }

        protected override void GenerateMethodGetAlarms(System.Collections.Generic.List<System.Collections.Generic.List<string>> codeTables, System.Xml.XmlTextWriter xmlwriter)
        {
            // Not used in AlarmGroupTemplate
        }

        protected override void GenerateMethodSetActiveAlarm(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // Nothing to do
        }

        protected override void GenerateMethodSetActiveAlarmCount(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // Nothing to do
        }

        protected override void GenerateMethodRaiseEvent(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // Not used in AlarmGroupTemplate
        }

        protected override void GenerateMethodRaiseEvent2(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // Not used in AlarmGroupTemplate
        }

        protected override void GenerateMethodGetEvents(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // Not used in AlarmGroupTemplate
        }

        protected override string MethodFbInitImplementation
        {
            get
            {
                // The template FB emits no FB_init body.
                return string.Empty;
            }
        }

    }
}
