/*
 * Generates the Structured Text language model for an alarm group function block as an XML
 * fragment: a pou element, then one sibling method element per generated method, then the raw text
 * of helper generators and the inhibit-online-change code. Derived classes supply the FB name,
 * GUID and declaration, the IsDeactivated body, GetAlarms and any extra methods. They must also
 * set the evaluator, deactivator, value-provider and enum generator fields before the model is
 * generated, because the base constructor leaves them unset. Alarms are split into regular alarms
 * and events by observation type, and that split drives the declarations, GetAlarms assignments,
 * RaiseEvent and GetEvents. Several methods and code paths depend on CompilerVersions flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// This class is the base class for classes that handle the code generation for the two alarm group objects. 
    /// It provides methods that are common to both alarm group objects.
    /// </summary>
    internal abstract class AlarmGroupSTCodeGeneratorBase : AbstractDataSourceLanguageModelProvider
    {
        #region constants

        /// <summary>
        /// Method names used in the generated code. Most are written both into the XML name
        /// attribute and into the declaration text. The GetEvents, SetActiveAlarm,
        /// SetActiveAlarmCount and GetValueProvider declarations spell their names literally, so
        /// changing one of those constants alone would make the name attribute and the declared
        /// method disagree.
        /// </summary>
        protected const string METHOD_IS_DEACTIVATED = "IsDeactivated";
        protected const string METHOD_GET_ALARMS = "GetAlarms";
        private const string METHOD_GET_EVENTS = "GetEvents";
        private const string METHOD_SET_ACTIVE_ALARM = "SetActiveAlarm";
        private const string METHOD_SET_ACTIVE_ALARM_COUNT = "SetActiveAlarmCount";
        private const string METHOD_GET_VALUE_PROVIDER = "GetValueProvider";
        protected const string METHOD_GET_TEXTLIST_NAME = "GetTextListName";
        protected const string METHOD_GET_TEXTLIST_NAME2 = "GetTextListName2";

        protected const string METHOD_RAISE_EVENT = "RaiseEvent";
        protected const string METHOD_RAISE_EVENT2 = "RaiseEvent2";
        private const string METHOD_GET_NAME = "GetName";
        private const string METHOD_GET_INTERNAL_ID = "GetInternalID";
        protected const string METHOD_GET_STRING_ID = "GetStringID";
        protected const string METHOD_GET_STRING_ID2 = "GetStringID2";
        protected const string METHOD_FB_INIT = "FB_Init";
        protected const string METHOD_FB_EXIT = "FB_Exit";
        protected const string METHOD_GET_TEXT_ID = "GetTextID";
        protected const string METHOD_FILL_ALARMS = "FillAlarms";
        /// <summary>
        /// Name of the method that GetTextListName2 calls for template alarms. The generated call
        /// passes the alarm ID and gets back a template FB interface plus an offset output, so this
        /// string must match a method callable under that name on the generated FB.
        /// </summary>
        protected const string METHOD_GET_ALARM_TEMPLATE_INFO = "prvGetAlarmGroupTemplateInfo";
        protected const string METHOD_REGISTER_TEMPLATE_INSTANCE = "RegisterTemplateInstance";
        protected const string METHOD_GET_ID = "GetID";
        protected const string METHOD_CALL_AFTER_ONLINE_CHANGE = "CallAfterOnlineChange";

        /// <summary>
        /// Array names referenced from generated ST. InitializeGetAlarmsAssignments,
        /// CreateDelayTimeAssignment, LatchVarArrayImplementation and MessageArrayImplementation
        /// write the same names as string literals, so a rename here must be mirrored there to keep
        /// the generated identifiers consistent.
        /// </summary>
        protected const string ARRAY_ALL_ALARMS = "gen_ArrAllAlarms";
        protected const string ARRAY_ALL_EVENTS = "gen_ArrAllEvents";
        protected const string ARRAY_ALL_ALARMS_AND_EVENTS = "gen_ArrAllAlarmsAndEvents";

        /// <summary>
        /// Prefixes for helper FB instance names. GetInstExpressionEval and its siblings append the
        /// alarm group name, and GenerateEvaluatorsCode declares the instances under exactly those
        /// combined names.
        /// </summary>
        protected const string GEN_INST_EXPRESSION_EVAL = "gen_exprEvaluator";
        protected const string GEN_INST_VALUE_PROVIDER = "gen_ValueProvider";
        protected const string GEN_INST_CHANGE_EVALUATOR = "gen_changeEvaluator";
        protected const string GEN_INST_DEACTIVATOR = "gen_Deactivator";

        // Start index for all alarms in gen_ArrAllAlarmsAndEvents
        internal const string START_IDX_ALL_ALARMS = "uiStartIndexAllAlarms";

        // Start index for all events in gen_ArrAllAlarmsAndEvents
        internal const string START_IDX_ALL_EVENTS = "uiStartIndexAllEvents";
        
        /// <summary>
        /// VAR_TEXTLIST names the STRING(255) variable declared by TextListNameAssignment, whose
        /// address GetTextListName returns. The bInitialized flag is spelled literally in
        /// MethodFbInitImplementation and CreateCallToInitializeAlarms rather than through
        /// VAR_INITIALIZED.
        /// </summary>
        protected const string VAR_INITIALIZED = "bInitialized";
        protected const string VAR_TEXTLIST = "stTextList";
        
        #endregion

        #region members

        protected AbstractAlarmGroupObject _alarmGroupObject;
        /// <summary>
        /// Helper generators whose output is appended after the methods in GenerateLanguageModel,
        /// and whose ContainsCode flags decide whether instances and calls are emitted. The
        /// constructor here does not assign them, so they must be non-null before code is
        /// generated; every dereference below relies on that.
        /// </summary>
        protected ExpressionEvaluatorGeneratorBase _expressionEvaluatorGenerator;
        protected ChangeEvaluatorGeneratorBase _changeEvaluatorGenerator;
        protected DeactivatorGeneratorBase _deactivatorGenerator;
        protected ValueProviderGeneratorBase _valueProviderGenerator;
        protected AlarmEnumGeneratorBase _alarmEnumGenerator;
        /// <summary>
        /// Created once in the constructor. The licensing object feeds both the default attributes
        /// in CommonPOUDeclPragmas and the inhibit-online-change generator's context, so both see
        /// the same licensing state.
        /// </summary>
        protected readonly InhibitOnlineChangeGenerator _inhibitOnlineChangeGenerator;
        protected readonly NamespacePrefixedLibraryIdentifiers _libraryIdentifiers;
        protected readonly OnlineChangeLicensing _onlineChangeLicensing;

        #endregion

        #region abstract methods and properties

        /// <summary>
        /// Hooks a derived class fills for its kind of group: the FB name, GUID and declaration
        /// used for the pou element, and the body of IsDeactivated. They also cover the GetAlarms
        /// method and any extra methods, which are written between GetStringID and the
        /// version-gated methods.
        /// </summary>
        protected abstract string AlarmGroupFbName { get; }
        protected abstract string FbDeclaration { get; }
        protected abstract string MethodIsDeactivatedImplementation { get; }
        protected abstract void GenerateAdditionalSpecificMethods(List<List<String>> codeTables, XmlTextWriter xmlwriter);
        protected abstract void GenerateMethodGetAlarms(List<List<String>> codeTables, XmlTextWriter xmlwriter);
        protected abstract string FbInstanceGuid { get; }
        protected abstract IAlarmConfigurationObject3 AlarmConfigurationObject { get; }
        #endregion

        #region constructor

        protected AlarmGroupSTCodeGeneratorBase(AbstractAlarmGroupObject alarmGroupObject)
            : base(alarmGroupObject)
        {
            // Licensing must be built before the inhibit generator because that generator's
            // context object receives it. The cast to IAlarmGroupObject throws
            // InvalidCastException for a group object that does not implement that interface.
            _alarmGroupObject = alarmGroupObject;
            _libraryIdentifiers = new NamespacePrefixedLibraryIdentifiers();
            _onlineChangeLicensing = new OnlineChangeLicensing((IAlarmGroupObject)alarmGroupObject);

            _inhibitOnlineChangeGenerator = new InhibitOnlineChangeGenerator(new AlarmGroupHelperFBsContextSimple(_alarmGroupObject, _onlineChangeLicensing));
        }

        #endregion

        #region methods

        /// <summary>
        /// Instance names join a fixed prefix with the group name. A group named Grp yields
        /// gen_exprEvaluatorGrp, gen_changeEvaluatorGrp, gen_ValueProviderGrp and
        /// gen_DeactivatorGrp, so distinct group names give distinct instance names.
        /// </summary>
        internal string GetInstExpressionEval() { return GEN_INST_EXPRESSION_EVAL + _alarmGroupObject.MetaObject.Name; }
        internal string GetInstChangeEvaluator() { return GEN_INST_CHANGE_EVALUATOR + _alarmGroupObject.MetaObject.Name; }
        internal string GetInstValueProvider() { return GEN_INST_VALUE_PROVIDER + _alarmGroupObject.MetaObject.Name; }
        internal string GetInstDeactivator() { return GEN_INST_DEACTIVATOR + _alarmGroupObject.MetaObject.Name; }

        /// <summary>
        /// Gets the name of the alarm group FB
        /// </summary>
        /// <param name="stAlarmGroupName">The name of the alarm group</param>
        internal static string GetAlarmGroupFbName(string stAlarmGroupName)
        {
            // The FB name is the RTS alarms prefix, then the group name, then a fixed suffix. For
            // a group named Pump the result is the prefix followed by Pump_AlarmGroup. The method
            // is static and needs no generator instance.
            string stFbName = String.Format("{0}{1}_AlarmGroup", Utils.RTSAlarmsPrefix, stAlarmGroupName);

            return stFbName;
        }

        protected virtual int TemplateInstancesAlarmsCount
        {
            // Base value for groups without template instances. The count is added to the alarm
            // total passed to RaiseOrUpdateEvent. It also decides whether the alarm enum is needed
            // and whether GetTextListName2 gets a template branch.
            get { return 0; }
        }

        /// <summary>
        /// Gets the number of <see cref="IAlarm"/> objects that have an observation type other than IAlarmAPIObservationType.
        /// </summary>
        protected virtual int AlarmCount
        {
            get
            {
                // Counts regular alarms only, skipping both events and alarms whose observation
                // type is null. With five alarms, of which one has no observation type and one is
                // an event, the result is 3. A null list gives 0.
                var alarms = _alarmGroupObject.Alarms;
                int iCountAlarms = 0;
                if (alarms != null)
                {
                    foreach (var alarm in alarms)
                    {
                        var observationType = alarm.ObservationType;
                        if (observationType != null)
                        {
                            if (observationType.Type != ObservationType.IAlarmAPIObservationType)
                            {
                                iCountAlarms++;
                            }
                        }
                    }
                }
                return iCountAlarms;
            }
        }

        protected string CommonPOUDeclPragmas
        {
            get
            {
                string stPragmas = _alarmGroupObject.MessageGuidPragma;
                stPragmas += _onlineChangeLicensing.DefaultAttributes;

                return stPragmas;
            }
        }

        /// <summary>
        /// Gets the number of all <see cref="IAlarm"/> objects.
        /// </summary>
        protected virtual int AlarmAndEventCount
        {
            get 
            {
                // Counts every entry of the alarm list, including entries without an observation
                // type, so it can exceed AlarmCount plus EventCount. In the five-alarm example of
                // AlarmCount it is 5.
                if (_alarmGroupObject != null)
                    return _alarmGroupObject.Alarms.Length; 
                else
                    return 0; 
            }
        }

        /// <summary>
        /// Gets the number of <see cref="IAlarm"/> objects that have an observation type of IAlarmAPIObservationType.
        /// </summary>
        protected virtual int EventCount
        {
            get
            {
                // Counts events, meaning alarms whose observation type is the alarm API type;
                // alarms with a null observation type are not counted. GetEvents reports this
                // number as iEventCount.
                var alarms = _alarmGroupObject.Alarms;
                int iCountEvents = 0;
                if (alarms != null)
                {
                    foreach (var alarm in alarms)
                    {
                        var observationType = alarm.ObservationType;
                        if (observationType != null)
                        {
                            if (observationType.Type == ObservationType.IAlarmAPIObservationType)
                            {
                                iCountEvents++;
                            }
                        }
                    }
                }
                return iCountEvents;
            }
        }

        protected string FbImplementation
        {
            get
            {
                return String.Format("{0};\n", _alarmGroupObject.MessageGuidPragma);
            }
        }

        string MethodIsDeactivatedDeclaration
        {
            get
            {
                // The IsDeactivated signature is fixed here, returning BOOL; the body comes from
                // the abstract MethodIsDeactivatedImplementation.
                return String.Format("{0}METHOD {1} : BOOL\n",
                    CommonPOUDeclPragmas, METHOD_IS_DEACTIVATED);
            }
        }

        string MethodGetEventsDeclaration
        {
            get
            {
                var stAttribute = CommonPOUDeclPragmas;
                stAttribute += "{attribute 'no_precompile_checks'}";
                return String.Format("{0}METHOD GetEvents : POINTER TO ARRAY [0..0] OF {1}Alarm\r\n" +
                                     "VAR_OUTPUT\r\n" +
                                     "\tiEventCount\t: INT;\r\n" +
                                     "END_VAR\r\n",
                     stAttribute, AlarmManager.NamespacePrefix);
            }
        }

        string MethodGetEventsImplementation
        {
            get 
            { 
                var sbImplementation = new StringBuilder();
                // With no events the body stays empty. With three events, the body sets GetEvents
                // to the address of gen_ArrAllEvents and iEventCount to 3.
                if (0 < this.EventCount)
                {
                    sbImplementation.Append(String.Format("{0}GetEvents := ADR({1});\r\niEventCount := {2};",
                        _alarmGroupObject.MessageGuidPragma, ARRAY_ALL_EVENTS, this.EventCount));
                }

                return sbImplementation.ToString();
            }
        }

        string MethodSetActiveAlarmDeclaration
        {
            get
            {
                // Declares SetActiveAlarm with an INT index and an Alarm pointer as inputs, with
                // the method name spelled literally.
                return String.Format("{0}METHOD SetActiveAlarm\r\n"  +
                                    "VAR_INPUT\r\n" +
                                    "\tiIndex : INT;\r\n" +
                                    "\tpAlarm : POINTER TO {1}Alarm;\r\n" +
                                    "END_VAR\r\n",
                            CommonPOUDeclPragmas, AlarmManager.NamespacePrefix);
            }
        }

        string MethodSetActiveAlarmImplementation
        {
            get 
            { 
                // Stores the pointer into genp_ArrActiveAlarms at the index the caller supplies.
                // The array is an FB member rather than a method variable, so the stored value
                // remains after the call returns.
                return String.Format("{0}genp_ArrActiveAlarms[iIndex] := pAlarm;", _alarmGroupObject.MessageGuidPragma);
            }
        }

        string MethodSetActiveAlarmCountDeclaration
        {
            get
            {
                return String.Format("{0}METHOD SetActiveAlarmCount\r\n" +
                                    "VAR_INPUT\r\n" +
                                    "\tiCount\t: INT;\r\n" +
                                    "END_VAR\r\n",
                                    CommonPOUDeclPragmas);
            }
        }

        string MethodSetActiveAlarmCountImplementation
        {
            get 
            { 
                // Overwrites the FB's active-alarm counter with the caller's value. The inline
                // path of RaiseEvent and FB_Init also write this counter.
                return String.Format("{0}iCountActiveAlarms := iCount;", _alarmGroupObject.MessageGuidPragma);
            }
        }

        string MethodFbInitDeclaration
        {
            get
            {
                // FB_Init signature with bInitRetains and bInCopyCode inputs.
                // GenerateLanguageModel writes this method only when its compiler-version flag
                // holds.
                return String.Format("{0}METHOD {1} : BOOL\r\n"
                                    + "VAR_INPUT\r\n"
                                    + "\tbInitRetains : BOOL;\r\n"
                                    + "\tbInCopyCode : BOOL;\r\n"
                                    + "END_VAR",
                                    CommonPOUDeclPragmas, METHOD_FB_INIT);
            }
        }

        protected virtual string MethodFbInitImplementation
        {
            get
            {
                // When FB_Init runs in copy code, it clears bInitialized and the active-alarm
                // counter. The guard built by CreateCallToInitializeAlarms then lets
                // InitializeAlarms run again on the copied instance. The property is virtual, so
                // derived classes can add statements.
                return "IF bInCopyCode THEN bInitialized := FALSE; iCountActiveAlarms := 0; END_IF";
            }
        }

        private string MethodGetValueProviderDeclaration
        {
            get
            {
                return String.Format("{0}METHOD GetValueProvider : {1}IValueProvider\r\n",
                    CommonPOUDeclPragmas, AlarmManager.NamespacePrefix);
            }
        }

        private string MethodGetValueProviderImplementation
        {
            get
            {
                // Returns the value-provider instance only when the value-provider generator
                // produced code, because GenerateEvaluatorsCode declares that instance under the
                // same condition. Otherwise the body is a lone empty statement.
                if (_valueProviderGenerator.ContainsCode)
                    return METHOD_GET_VALUE_PROVIDER + " := " + GetInstValueProvider() + ";";

                return ";";
            }
        }

        private string MethodGetTextListNameDeclaration
        {
            get
            {
                // The VAR block holds whatever MethodAdditionalVariablesDeclarations returns. The
                // base returns an empty string, which leaves an empty line between VAR and
                // END_VAR.
                string stAdditionalVariables = this.MethodAdditionalVariablesDeclarations;
                return String.Format("{0}METHOD {1} : POINTER TO STRING\r\nVAR\r\n\t{2}\r\nEND_VAR",
                    CommonPOUDeclPragmas, METHOD_GET_TEXTLIST_NAME, stAdditionalVariables);
            }
        }

        private string MethodGetTextListNameImplementation
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine(_alarmGroupObject.MessageGuidPragma);

                sb.AppendFormat("{0} := ADR({1});", METHOD_GET_TEXTLIST_NAME, VAR_TEXTLIST);
                
                // Under a later compiler-version flag, a nested conditional-compilation block
                // keyed on the text list's object name is appended. A null text list adds nothing.
                // A missing text list raises TextListNotFoundException, which is caught here so
                // that only this block is left out.
                if (CompilerVersions.GE_V35_17)
                {
                    try
                    {
                        var textListObject = _alarmGroupObject.TextList;
                        if (textListObject != null)
                        {
                            sb.AppendFormat(@"	{{IF defined(pou:__{0}__GVL)}}
													{{IF defined(irrelevantdefinejustforrefactoring_shouldneverbedefined)}}
														i := SIZEOF({{p {1}}}{0});
													{{END_IF}}
												{{END_IF}}",
                            ((IObject)textListObject).MetaObject.Name, 127);
                        }
                    }
                    catch(TextListNotFoundException)
                    {
                        // if the textlist could not be found, don't generate the check. 
                    }
                }

                return sb.ToString();
            }
        }

        private string MethodRaiseEventDeclaration
        {
            get
            {
                return String.Format("{0}METHOD {1} : BOOL\r\n" +
                                     "VAR_INPUT\r\n" +
                                     "\tevent : {2}AlarmEvent;\r\n" +
                                     "END_VAR\r\n" +
                                     "VAR\r\n" +
                                     "\tpAlarm : POINTER TO {2}Alarm;\r\n" +
                                     "\tvalueProvider : {2}IValueProvider;\r\n" +
                                     "END_VAR\r\n",
                                     CommonPOUDeclPragmas, METHOD_RAISE_EVENT, AlarmManager.NamespacePrefix);
            }
        }

        private string MethodRaiseEventImplementation
        {
            get
            {
                // When this flag holds, RaiseEvent simply forwards to RaiseEvent2, so everything
                // below is built only when the flag is false.
                if (CompilerVersions.GE_V35_12)
                {
                    return METHOD_RAISE_EVENT + " := " + METHOD_RAISE_EVENT2 + "(event);";
                }

                StringBuilder sbImplementation = new StringBuilder();

                // Builds a CASE on event.uiAlarmID with one branch per event, each setting pAlarm
                // to that event's slot in gen_ArrAllEvents. Regular alarms and alarms without an
                // observation type add no branch.
                IAlarm[] alarms = _alarmGroupObject.Alarms;

                if (alarms != null)
                {
                    // Starts at -1 so the first event gets slot 0. Events are numbered in list
                    // order, the same order InitializeGetAlarmsAssignments uses for
                    // gen_ArrAllEvents. For a list of alarm, event, alarm, event, the two branches
                    // point to slots 0 and 1.
                    int iCountEvents = -1;
                    var stEnumName = _alarmEnumGenerator.EnumName;
                    var iCountAlarms = alarms.Length;

                    for (int i = 0; i < iCountAlarms; i++)
                    {
                        var observationType = alarms[i].ObservationType;
                        if (observationType != null)
                        {
                            if (ObservationType.IAlarmAPIObservationType == observationType.Type)
                            {
                                // The CASE header is written lazily on the first event, so an
                                // empty builder after the loop means the group has no events.
                                if (0 == sbImplementation.Length)
                                {
                                    sbImplementation.AppendLine("CASE event.uiAlarmID OF");
                                }
                                iCountEvents++;

                                sbImplementation.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Id));
                                sbImplementation.AppendLine(String.Format("{0}.{1} : ", stEnumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID)));
                                sbImplementation.AppendLine(String.Format("\tpAlarm := ADR({0}[{1}]);", ARRAY_ALL_EVENTS, iCountEvents));
                            }
                        }
                    }
                    
                    // Without events the method body is empty. With events, the inline activation
                    // text runs only for a non-null, non-deactivated pAlarm. It records the alarm
                    // in genp_ArrActiveAlarms, increments iCountActiveAlarms, sets the Active
                    // state and timestamp, and latches both values from the value provider.
                    if (0 < sbImplementation.Length)
                    {
                        sbImplementation.AppendLine("END_CASE;");

                        string stIfDeactivated = String.Format("IF NOT( pAlarm = {0}AlarmConstants.NULL) THEN\r\n" +
                                                 "\tIF NOT pAlarm^.IsDeactivated() THEN\r\n" +
                                                 "\t\tgenp_ArrActiveAlarms[iCountActiveAlarms] := pAlarm;\r\n" +
                                                 "\t\tiCountActiveAlarms := iCountActiveAlarms + 1;\r\n" +
                                                 "\t\tRaiseEvent := TRUE;\r\n" +
                                                 "\t\tpAlarm^.SetState({0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n" +
                                                 "\t\tpAlarm^.SetTimestamp(event.liPutIntoEventQueueAt, {0}AlarmState.Active, {0}AlarmStateTransition.Activate);\r\n" +
                                                 "\t\tvalueProvider := GetValueProvider();\r\n" +
                                                 "\t\tpAlarm^.RetrieveLatchVar1Value(valueProvider);\r\n" +
                                                 "\t\tpAlarm^.RetrieveLatchVar2Value(valueProvider);\r\n" +
                                                 "\tEND_IF\r\n" +
                                                 "END_IF",
                                                 AlarmManager.NamespacePrefix);

                        // Under this flag the generated code chooses at compile time. If
                        // AlarmManager.RaiseOrUpdateEvent is defined, it is called with the
                        // active-alarm array, the total count and the value provider; otherwise
                        // the inline activation text is used.
                        if (CompilerVersions.GE_V35_5)
                        {
                            sbImplementation.AppendLine("{IF defined(pou:AlarmManager.RaiseOrUpdateEvent)}");

                            // The total passed to RaiseOrUpdateEvent is the list length plus the
                            // template instance alarms, so five listed alarms and two template
                            // alarms give 7. A null list contributes 0.
                            int iCountAlarmsAndEvents = 0;
                            if (_alarmGroupObject.Alarms != null)
                            {
                                iCountAlarmsAndEvents = _alarmGroupObject.Alarms.Length;
                            }
                            iCountAlarmsAndEvents += TemplateInstancesAlarmsCount;

                            sbImplementation.AppendLine(String.Format("RaiseEvent := AlarmManager.RaiseOrUpdateEvent(\r\n" +
                                                        "                                pAlarm                  := pAlarm,\r\n" +
                                                        "                                liPutIntoEventQueueAt   := event.liPutIntoEventQueueAt,\r\n" +
                                                        "                                papActiveAlarms         := ADR(genp_ArrActiveAlarms),\r\n" +
                                                        "                                iCountAlarmsAndEvents   := {0},\r\n" +
                                                        "                                itfValueProvider        := GetValueProvider(),\r\n" +
                                                        "                                iCountActiveAlarms      := iCountActiveAlarms\r\n" +
                                                        "                            );", iCountAlarmsAndEvents));
                            sbImplementation.AppendLine("{ELSE}");
                            sbImplementation.AppendLine(stIfDeactivated);
                            sbImplementation.AppendLine("{END_IF}");
                        }
                        else
                        {
                            sbImplementation.Append(stIfDeactivated);
                        }

                    }
                }
                return sbImplementation.ToString();
            }
        }

        private string MethodRaiseEvent2Declaration
        {
            get
            {
                var stAttribute = String.Format("{{attribute '{0}'}}{1}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS, CommonPOUDeclPragmas);
                return String.Format("{0}METHOD {1} : BOOL\r\n" +
                                     "VAR_INPUT\r\n" +
                                     "\tevent : {2}AlarmEvent;\r\n" +
                                     "END_VAR\r\n" +
                                     "VAR_OUTPUT\r\n" +
                                     "\titfAlarm\t: {2}IAlarm;\r\n" +
                                     "END_VAR\r\n" +
                                     "VAR\r\n" +
                                     "\tpAlarm : POINTER TO {2}Alarm;\r\n" +
                                     "\talarmType\t:\t\t\t{2}EAlarmType := {2}EAlarmType.Event;\r\n" +
                                     "END_VAR\r\n",
                                     stAttribute, METHOD_RAISE_EVENT2, AlarmManager.NamespacePrefix);
            }
        }

        /// <summary>
        /// The base body is empty, but the RaiseEvent2 element is still written with its full
        /// declaration; a derived class overrides this to supply the logic.
        /// </summary>
        protected virtual string MethodRaiseEvent2Implementation()
        {
            return String.Empty;
        }

        string MethodGetNameDeclaration
        {
            get
            {
                return String.Format("{0}METHOD {1} : STRING",
                    CommonPOUDeclPragmas, METHOD_GET_NAME);
            }
        }

        string MethodGetNameImplementation
        {
            get 
            { 
                return String.Format("{0}{1} := '{2}';",
                    _alarmGroupObject.MessageGuidPragma, METHOD_GET_NAME, _alarmGroupObject.MetaObject.Name);
            }
        }

        string MethodGetInternalIDDeclaration
        {
            get
            {
                return String.Format("{0}METHOD {1} : UDINT\n", CommonPOUDeclPragmas, METHOD_GET_INTERNAL_ID);
            }
        }

        string MethodGetInternalIDImplementation
        {
            get 
            {
                StringBuilder sbImplementation = new StringBuilder();
                sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbImplementation.AppendLine(Utils.GetErrorPositionPragma(EditorPosition.AlarmGroupInternalIDNotUnique));
                sbImplementation.AppendFormat("{0} := {1};", METHOD_GET_INTERNAL_ID, _alarmGroupObject.InternalID);

                return sbImplementation.ToString();
            }
        }

        /// <summary>
        /// Extra local-variable text inserted into the VAR blocks of GetTextListName, GetStringID,
        /// GetTextID and GetStringID2; the base adds nothing.
        /// </summary>
        protected virtual string MethodAdditionalVariablesDeclarations
        {
            get { return String.Empty; }
        }

        string MethodGetStringIDDeclaration
        {
            get
            {
                string stAdditionalVariables = this.MethodAdditionalVariablesDeclarations;

                // uiID is typed with the namespace prefix and ALARM_ID, matching the alarm enum
                // members used as CASE labels in the body.
                string stAttribute = String.Format("{{attribute '{0}'}}{1}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS, CommonPOUDeclPragmas);

                return String.Format("{0}METHOD {1} : STRING\r\nVAR_INPUT\r\n\tuiID : {2}{3};\r\nEND_VAR\r\nVAR\r\n\t{4}\r\nEND_VAR\r\n",
                    stAttribute, METHOD_GET_STRING_ID, AlarmManager.NamespacePrefix, AlarmManager.ALARM_ID, stAdditionalVariables);
            }
        }

        protected virtual string MethodGetStringIDImplementation
        {
            get
            {
                StringBuilder sbImplementation = new StringBuilder();
                sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbImplementation.AppendLine("CASE uiID OF");
                IAlarm[] alarms = _alarmGroupObject.Alarms;

                if (alarms != null)
                {
                    String enumName = _alarmEnumGenerator.EnumName;
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        sbImplementation.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Id));
                        sbImplementation.AppendLine(string.Format("{0}.{1} : {2} := '{3}'; ",
                            enumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID), METHOD_GET_STRING_ID, alarms[i].ID));
                    }
                }
                sbImplementation.AppendLine("END_CASE;");

                return sbImplementation.ToString();
            }
        }

        string MethodGetTextIDDeclaration
        {
            get
            {
                string stAdditionalVariables = this.MethodAdditionalVariablesDeclarations;

                string stAttribute = CommonPOUDeclPragmas;
                
                stAttribute += "{attribute 'no_check'}";
                stAttribute += "{attribute 'ignore_link_all'}";
                stAttribute += "{attribute 'no_precompile_checks'}";
                stAttribute += "{warning disable C0298}";
                stAttribute += "{warning disable C0181}";

                return String.Format("{0}METHOD {1} : STRING\r\n" +
                                    "VAR_INPUT\r\n" +
                                    "\tuiID : {2}{3};\r\n" +
                                    "    iWhichMessage : INT;\r\n" +
                                    "END_VAR\r\n" +
                                    "VAR\r\n" +
                                    "\t{4}\r\n" +
                                    "END_VAR\r\n", 
                                    stAttribute, METHOD_GET_TEXT_ID, AlarmManager.NamespacePrefix, AlarmManager.ALARM_ID, stAdditionalVariables);
            }
        }

        protected virtual string MethodGetTextIDImplementation
        {
            get
            {
                // Only alarms implementing IAlarm3 with more than one message get a branch, and
                // message 1 never appears. For an alarm with three messages, where message 2 has
                // ID X and message 3 is empty, the branch holds an inner CASE on iWhichMessage
                // mapping only 2 to 'X'.
                StringBuilder sbImplementation = new StringBuilder();
                sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbImplementation.AppendLine("CASE uiID OF");
                IAlarm[] alarms = _alarmGroupObject.Alarms;

                if (alarms != null)
                {
                    String enumName = _alarmEnumGenerator.EnumName;
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        IAlarm3 alarm3 = alarms[i] as IAlarm3;
                        if (alarm3 != null && 1 < alarm3.CountMessages)
                        {
                            StringBuilder sbInnerCase = new StringBuilder();
                            for (int iMsg = 2; iMsg <= alarm3.CountMessages; iMsg++)
                            {
                                if (!string.IsNullOrEmpty(alarm3.GetMessageID(iMsg)))
                                {
                                    sbInnerCase.AppendFormat("{0} : {1} := '{2}';", iMsg, METHOD_GET_TEXT_ID, alarm3.GetMessageID(iMsg));
                                }
                            }
                            
                            string stInnerCase = sbInnerCase.ToString();
                            // An alarm whose extra message IDs are all empty adds no outer branch
                            // at all.
                            if (!string.IsNullOrEmpty(stInnerCase))
                            {
                                sbImplementation.AppendFormat(
@"{0}.{1}:
		                                CASE iWhichMessage OF
			                                {2}
		                                END_CASE;", enumName, _alarmEnumGenerator.GetEnumMemberName(alarms[i].ID), stInnerCase);
                            }
                        }
                    }
                }

                sbImplementation.AppendLine("END_CASE;");

                return sbImplementation.ToString();
            }
        }

        string MethodGetStringID2Declaration
        {
            get
            {
                // GetStringID2 takes the numeric internal alarm ID instead of the enum value and
                // also returns a text ID through the sTextID output.
                string stAdditionalVariables = this.MethodAdditionalVariablesDeclarations;
                return String.Format("{0}METHOD {1} : STRING\r\nVAR_INPUT\r\n" +
                                     "\tudiAlarmID      : UDINT;\r\n" +
                                     "\tiWhichMessage   : INT;\r\nEND_VAR\r\nVAR_OUTPUT\r\n" +
                                     "\tsTextID\t\t\t: STRING;\r\nEND_VAR\r\nVAR\r\n\t{2}\r\nEND_VAR",
                                     CommonPOUDeclPragmas, METHOD_GET_STRING_ID2, stAdditionalVariables);
            }
        }

        string MethodGetStringID2Implementation
        {
            get
            {
                StringBuilder sbImplementation = new StringBuilder();
                sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);

                IAlarm[] alarms = _alarmGroupObject.Alarms;

                if (alarms != null)
                {
                    sbImplementation.AppendLine("CASE udiAlarmID OF");
                    for (int j = 0; j < alarms.Length; j++)
                    {
                        sbImplementation.AppendLine(String.Format("{0} : {1} := '{2}';",
                            _alarmGroupObject.GetEffectiveInternalAlarmId(alarms[j]), METHOD_GET_STRING_ID2, alarms[j].ID));
                    }

                    sbImplementation.AppendLine("END_CASE;");

                    // Message 1 always resolves to the alarm ID itself, so for that message
                    // sTextID equals the return value.
                    sbImplementation.AppendLine("CASE iWhichMessage OF");
                    sbImplementation.AppendLine("1 : CASE udiAlarmID OF");
                    for (int j = 0; j < alarms.Length; j++)
                    {
                        sbImplementation.AppendLine(String.Format("{0} : sTextID := '{1}';",
                            _alarmGroupObject.GetEffectiveInternalAlarmId(alarms[j]), alarms[j].ID));
                    }

                    sbImplementation.AppendLine("    END_CASE;");

                    // The number of extra message branches is taken from the first alarm's
                    // CountMessages only. If the first alarm has three messages, branches 2 and 3
                    // are generated, and every IAlarm3 alarm contributes its message IDs for 2 and
                    // 3. Alarms not implementing IAlarm3 are left out of those branches.
                    if (alarms.Length > 0)
                    {
                        var alarm3 = alarms[0] as IAlarm3;
                        if (alarm3 != null)
                        {
                            int countMessages = alarm3.CountMessages;
                            if (countMessages > 1)
                            {
                                for (int j = 2; j <= countMessages; j++)
                                {
                                    sbImplementation.AppendLine(String.Format("{0} : CASE udiAlarmID OF", j));
                                    for (int i = 0; i < alarms.Length; i++)
                                    {
                                        alarm3 = alarms[i] as IAlarm3;
                                        if (alarm3 != null)
                                        {
                                            sbImplementation.AppendLine(String.Format("{0} : sTextID := '{1}';",
                                                _alarmGroupObject.GetEffectiveInternalAlarmId(alarms[i]), alarm3.GetMessageID(j)));
                                        }
                                    }
                                    sbImplementation.AppendLine("    END_CASE;");
                                }
                            }
                        }
                    }
                    sbImplementation.AppendLine("END_CASE;");
                }
                return sbImplementation.ToString();
            }
        }

        protected string GetTextListName(out string stErrorPragma)
        {
            stErrorPragma = String.Empty;
            string stTextListName = String.Empty;
            try
            {
                ITextListObject textListObject = _alarmGroupObject.TextList;
                if (textListObject != null)
                {
                    stTextListName = ((IObject)textListObject).MetaObject.Name;
                }
            }
            catch (TextListNotFoundException ex)
            {
				string stErrorMessage = String.Format(Strings.TextListNotFound_Error, ex.TextListName);
				stErrorPragma = Utils.GetPrecompileErrorPragma(stErrorMessage);
            }
            return stTextListName;
        }

        protected string TextListNameAssignment
        {
            get
            {
                // Declaration of the text-list name variable, initialised to an empty string;
                // GetTextListName returns its address.
                return String.Format("{0} : STRING(255) := '';", VAR_TEXTLIST);
            }
        }
        #region Latch Variables

        /// <summary>
        /// The latch delegates receive the alarm index and either one latch index or the highest
        /// used index, and write into the shared builder. ProcessLatchVariables is called once with
        /// the declaration methods and once with the assignment methods, so declarations and
        /// pointer assignments follow the same index walk.
        /// </summary>
        protected delegate void SingleLatchVarDelegate(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb);
        protected delegate void LatchVarArrayDelegate (int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// Declares one latch value of one alarm with the no_copy and no_relink_code attributes.
        /// For alarm index 0 and latch index 2 this yields m_LatchVariable0_2, typed as the
        /// library's value type bundle.
        /// </summary>
        private void SingleLatchVarDeclaration(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);
            sb.AppendFormat("m_LatchVariable{0}_{1} : {2};",
                iAlarmIndex, iLatchVarIndex,
                _libraryIdentifiers.ValueTypeBundle);
        }

        /// <summary>
        /// Declares the pointer array for one alarm, sized from 1 to the highest used latch index;
        /// alarm 0 with highest index 3 gives m_apLatchVariables0 as ARRAY [1..3]. Slots below that
        /// index get a single variable only if they are used.
        /// </summary>
        private void LatchVarArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);
            sb.AppendFormat("m_apLatchVariables{0} : ARRAY [1..{1}] OF POINTER TO {2};",
                iAlarmIndex, iMaxArrayIndex,
                _libraryIdentifiers.ValueTypeBundle);
        }

        protected void ProcessLatchVariables(IAlarm alarm, int iAlarmIndex, StringBuilder sb, 
            SingleLatchVarDelegate singleLatchVarDelegate,
            LatchVarArrayDelegate latchVarArrayDelegate)
        {
            // Zero means the alarm has no latch variable, in which case no array is declared or
            // assigned.
            int iArrayMaxIndex = 0;
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 == null)
            {
                // Alarms without IAlarm3 have at most two latch variables. The size is set by the
                // last non-empty slot checked, so when only the second one is set the size is 2
                // and there is a single entry for index 2.
                if (!String.IsNullOrEmpty(alarm.LatchVariable1))
                {
                    iArrayMaxIndex = 1;
                    singleLatchVarDelegate(iAlarmIndex, iArrayMaxIndex, sb);
                }
                if (!String.IsNullOrEmpty(alarm.LatchVariable2))
                {
                    iArrayMaxIndex = 2;
                    singleLatchVarDelegate(iAlarmIndex, iArrayMaxIndex, sb);
                }
            }
            else
            {
                // Walks from the highest latch index down, so the first non-empty entry met is the
                // highest and sets the array size. With four slots where only 1 and 3 are set,
                // single entries are produced for 3 and then 1, and the array runs 1..3.
                int iCount = alarm3.CountLatchVariables;
                bool bFirstAssignedIndex = false;

                for (int iLatchVarIndex = iCount; 1 <= iLatchVarIndex; iLatchVarIndex--)
                {
                    string stCurrentLatchVariable = alarm3.GetLatchVariable(iLatchVarIndex);
                    // The template helper may replace the latch string through the ref parameter,
                    // so the emptiness test below checks the adjusted value rather than the raw
                    // one.
                    AlarmCommon.HandleLatchVar1ForAlarmGroupTemplate(_alarmGroupObject, iLatchVarIndex, ref stCurrentLatchVariable);
                    if (!String.IsNullOrEmpty(stCurrentLatchVariable))
                    {
                        singleLatchVarDelegate(iAlarmIndex, iLatchVarIndex, sb);
                        if (!bFirstAssignedIndex)
                        {
                            bFirstAssignedIndex = true;
                            iArrayMaxIndex = iLatchVarIndex;
                        }
                    }
                }
            }
            if (0 < iArrayMaxIndex)
            {
                latchVarArrayDelegate(iAlarmIndex, iArrayMaxIndex, sb);
            }

        }
        #endregion Latch Variables
        #region Placeholder Info
        protected delegate void SingleMessageDelegate(int iAlarmIndex, int iMessageIndex, StringBuilder sb);
        protected delegate void MessageArrayDelegate(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb);

        /// <summary>
        /// Same pattern as for latch variables, but typed as the library's PlaceholderInfo; message
        /// index 1 of alarm 0 gives m_PlaceholderInfo0_1.
        /// </summary>
        private void SingleMessageDeclaration(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);
            sb.AppendFormat("m_PlaceholderInfo{0}_{1} : {2};",
                iAlarmIndex, iMessageIndex,
                _libraryIdentifiers.PlaceholderInfo);
        }

        private void MessageArrayDeclaration(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            sb.AppendFormat("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);
            sb.AppendFormat("m_apPlaceholderInfos{0} : ARRAY [1..{1}] OF POINTER TO {2};",
                iAlarmIndex, iMaxArrayIndex,
                _libraryIdentifiers.PlaceholderInfo);
        }

        protected void ProcessMessages(IAlarm alarm, int iAlarmIndex, StringBuilder sb,
            SingleMessageDelegate singleMessageDelegate,
            MessageArrayDelegate messageArrayDelegate)
        {
            // Message 1 is produced for every alarm, even without IAlarm3, and the array size
            // starts at 1.
            int iMessageIndex = 1;
            singleMessageDelegate(iAlarmIndex, iMessageIndex, sb);
            
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                int iCount = alarm3.CountMessages;
                bool bFirstAssignedIndex = false;

                // Extra messages are walked from the highest index down to 2, and the first
                // non-empty ID found sets the array size. With three messages where only message 2
                // has an ID, singles for 1 and 2 are produced and the array is ARRAY [1..2].
                for (int iMessageIdx = iCount; 2 <= iMessageIdx; iMessageIdx--)
                {
                    string stCurrentMessageID = alarm3.GetMessageID(iMessageIdx);
                    if (!String.IsNullOrEmpty(stCurrentMessageID))
                    {
                        singleMessageDelegate(iAlarmIndex, iMessageIdx, sb);
                        if (!bFirstAssignedIndex)
                        {
                            bFirstAssignedIndex = true;
                            iMessageIndex = iMessageIdx;
                        }
                    }
                }
            }

            // Because the size starts at 1, this condition holds for every alarm, and each alarm
            // gets a placeholder array.
            if (1 <= iMessageIndex)
            {
                messageArrayDelegate(iAlarmIndex, iMessageIndex, sb);
            }
        }
        #endregion Placeholder Info

        /// <summary>
        /// Writes the language model into a string in three stages. First comes the pou element,
        /// then sibling method elements that refer back to it through pou-id, then the raw text of
        /// the helper generators and the inhibit-online-change code. The codeTables list is passed
        /// to every step.
        /// </summary>
        protected override string GenerateLanguageModel(List<List<String>> codeTables)
        {
            StringWriter stringWriterFb = null;
            XmlTextWriter xmlwriter = null;
            try
            {
                stringWriterFb = new StringWriter();
                xmlwriter = new XmlTextWriter(stringWriterFb);
                xmlwriter.WriteStartElement("pou");
                xmlwriter.WriteAttributeString("id", this.FbInstanceGuid);
                xmlwriter.WriteAttributeString("name", this.AlarmGroupFbName);

                // The application-id attribute is written only when the group resolves to an
                // application GUID; Guid.Empty means none was found.
                Guid guidApp = AlarmCommon.GetApplicationGuid(_alarmGroupObject.MetaObject.ProjectHandle, _alarmGroupObject.MetaObject.ObjectGuid);
                if (guidApp != Guid.Empty)
                {
                    xmlwriter.WriteAttributeString("application-id", guidApp.ToString());
                }

                xmlwriter.WriteStartElement("interface");
                xmlwriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xmlwriter.WriteString(CompatibilityAttributeDataserverIgnoreParent);
                xmlwriter.WriteString(Utils.AttributeNoPrecompileChecks);
                xmlwriter.WriteRaw(this.FbDeclaration);
                xmlwriter.WriteEndElement();

                xmlwriter.WriteStartElement("body");
                xmlwriter.WriteRaw(this.FbImplementation);
                xmlwriter.WriteEndElement();
                
                // Closes the pou element before any method is written. Methods are siblings rather
                // than children and are tied to the FB only by pou-id.
                xmlwriter.WriteEndElement();

                // The call order here is the order of the method elements in the output.
                // GetTextID, GetStringID2 and FB_Init are appended only when their
                // compiler-version flags hold.
                GenerateMethodIsDeactivated(codeTables, xmlwriter);
                GenerateMethodGetAlarms(codeTables, xmlwriter);
                GenerateMethodGetEvents(codeTables, xmlwriter);

                GenerateMethodSetActiveAlarm(codeTables, xmlwriter);
                GenerateMethodSetActiveAlarmCount(codeTables, xmlwriter);

                GenerateMethodGetValueProvider(codeTables, xmlwriter);
                GenerateMethodGetTextListName(codeTables, xmlwriter);
                GenerateMethodGetTextListName2(codeTables, xmlwriter);
                GenerateMethodRaiseEvent(codeTables, xmlwriter);
                GenerateMethodRaiseEvent2(codeTables, xmlwriter);
                GenerateMethodGetName(codeTables, xmlwriter);
                GenerateMethodGetInternalID(codeTables, xmlwriter);
                GenerateMethodGetStringID(codeTables, xmlwriter);
                GenerateAdditionalSpecificMethods(codeTables, xmlwriter);

                if (CompilerVersions.GE_V35_8)
                {
                    GenerateMethodGetTextID(codeTables, xmlwriter);
                }
                if (CompilerVersions.GE_V35_10)
                {
                    GenerateMethodGetStringID2(codeTables, xmlwriter);
                }
                if (CompilerVersions.GE_V35_6)
                {
                    this.GenerateMethodFBInit(codeTables, xmlwriter);
                }

                // Helper generator code is written raw after all methods, and each generator also
                // receives codeTables.
                xmlwriter.WriteRaw(_expressionEvaluatorGenerator.GenerateCode(codeTables));
                xmlwriter.WriteRaw(_changeEvaluatorGenerator.GenerateCode(codeTables));
                xmlwriter.WriteRaw(_deactivatorGenerator.GenerateCode(codeTables));
                xmlwriter.WriteRaw(_valueProviderGenerator.GenerateCode(codeTables));
                // Older compilers always get the alarm enum. Under the newer flag, the enum is
                // emitted only when the group has listed alarms or template alarms, so a group
                // with neither produces no enum.
                bool bAlarmEnumGenRequired = true;
                if (CompilerVersions.GE_V35_8)
                {
                    bool bContainsRegularAlarm = this._alarmGroupObject.Alarms != null && this._alarmGroupObject.Alarms.Length > 0;
                    bool bContainsTemplateAlarm = this.TemplateInstancesAlarmsCount > 0;
                    bAlarmEnumGenRequired = (bContainsRegularAlarm || bContainsTemplateAlarm);
                }
                if (bAlarmEnumGenRequired)
                {
                    xmlwriter.WriteRaw(_alarmEnumGenerator.GenerateCode(codeTables));
                }
                GenerateInhibitOnlineChangeGeneratorCode(codeTables, xmlwriter);
            }
            finally
            {
                // Closing a StringWriter keeps its buffer, so ToString after the finally block
                // still returns the written text. On an exception the writers are closed and the
                // exception propagates.
                if (xmlwriter != null)
                    xmlwriter.Close();
                if (stringWriterFb != null)
                    stringWriterFb.Close();
            }
            return stringWriterFb.ToString();
        }

        /// <summary>
        /// Pattern shared by all method writers below. Open a method element with the method's
        /// GUID, the FB's GUID as pou-id and the method name. Write the declaration raw inside an
        /// interface element, hand the body and codeTables to Utils.AddMethodImplementation, then
        /// close the element.
        /// </summary>
        private void GenerateMethodIsDeactivated(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");

            // Each method writer reads its own GUID from LanguageModelData, except
            // GetTextListName2, which derives one in MethodGetTextListName2Guid.
            var guid = _alarmGroupObject.LanguageModelData.MethodIsDeactivatedGuid_GE_3_5_1_0;
            xmlwriter.WriteAttributeString("id", guid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_IS_DEACTIVATED);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodIsDeactivatedDeclaration);
            xmlwriter.WriteEndElement();

            Utils.AddMethodImplementation(this.MethodIsDeactivatedImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected void GenerateInhibitOnlineChangeGeneratorCode(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteRaw(_inhibitOnlineChangeGenerator.GenerateCode(codeTables,
                _alarmGroupObject.LanguageModelData.InhibitOnlineChangeGuid.ToString(),
                Utils.GetCountLatchVariables((IAlarmGroupObject6)_alarmGroupObject),
                _alarmGroupObject.MessageGuidPragma));
        }

        /// <summary>
        /// FB_Init element, written only when GenerateLanguageModel's compiler-version check allows
        /// it.
        /// </summary>
        protected void GenerateMethodFBInit(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodFB_InitGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_FB_INIT);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodFbInitDeclaration);
            xmlwriter.WriteEndElement();

            Utils.AddMethodImplementation(this.MethodFbInitImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// GetStringID2 element; like GetTextID and FB_Init, it is written only under its
        /// compiler-version flag.
        /// </summary>
        protected void GenerateMethodGetStringID2(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringID2Guid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_STRING_ID2);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetStringID2Declaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetStringID2Implementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected void GenerateMethodGetTextID(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextIDGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_TEXT_ID);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetTextIDDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetTextIDImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// GetStringID element, written regardless of compiler version, with the enum-based CASE
        /// body.
        /// </summary>
        protected void GenerateMethodGetStringID(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetStringIDGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_STRING_ID);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetStringIDDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetStringIDImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected void GenerateMethodGetInternalID(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetInternalIDGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_INTERNAL_ID);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetInternalIDDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetInternalIDImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected void GenerateMethodGetName(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetNameGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_NAME);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetNameDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetNameImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Virtual, so a derived class can replace the whole element. The body comes from
        /// MethodRaiseEvent2Implementation, which is empty in the base.
        /// </summary>
        protected virtual void GenerateMethodRaiseEvent2(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEvent2Guid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_RAISE_EVENT2);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodRaiseEvent2Declaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodRaiseEvent2Implementation(), xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// The body is the version-dependent text from MethodRaiseEventImplementation: either a
        /// forward to RaiseEvent2 or the event CASE with activation code.
        /// </summary>
        protected virtual void GenerateMethodRaiseEvent(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodRaiseEventGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_RAISE_EVENT);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodRaiseEventDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodRaiseEventImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected void GenerateMethodGetTextListName(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetTextListNameGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_TEXTLIST_NAME);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetTextListNameDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetTextListNameImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Unlike the other methods, GetTextListName2's GUID is computed rather than stored. It is
        /// a name-based SHA1 GUID built from the plugin GUID, the group's object GUID and the
        /// method name, so the same inputs give the same GUID on every call.
        /// </summary>
        private string MethodGetTextListName2Guid
        {
            get
            {
                var sha1Guid = PELTELOR.ElreVia.Core.LanguageModel.GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID,
                    _alarmGroupObject.MetaObject.ObjectGuid, METHOD_GET_TEXTLIST_NAME2, PELTELOR.ElreVia.Core.LanguageModel.GuidHelper.UUIDVersion.NameBasedSHA1);

                return sha1Guid.ToString();
            }
        }
        /// <summary>
        /// Writes the GetTextListName2 element. Its declaration and body are virtual properties, so
        /// derived classes can change both.
        /// </summary>
        protected void GenerateMethodGetTextListName2(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", MethodGetTextListName2Guid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_TEXTLIST_NAME2);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetTextListName2Declaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetTextListName2Implementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// GetValueProvider element, whose body depends on whether the value-provider generator has
        /// code.
        /// </summary>
        protected void GenerateMethodGetValueProvider(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetValueProviderGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_VALUE_PROVIDER);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodGetValueProviderDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodGetValueProviderImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// SetActiveAlarmCount and SetActiveAlarm elements are virtual, so a derived class can
        /// replace either one.
        /// </summary>
        protected virtual void GenerateMethodSetActiveAlarmCount(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmCountGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM_COUNT);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodSetActiveAlarmCountDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodSetActiveAlarmCountImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected virtual void GenerateMethodSetActiveAlarm(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodSetActiveAlarmGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", this.FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_SET_ACTIVE_ALARM);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(this.MethodSetActiveAlarmDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(this.MethodSetActiveAlarmImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        protected virtual void GenerateMethodGetEvents(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            // generate method GetEvents:
            xmlwriter.WriteStartElement("method");
            // The GetEvents GUID comes through MethodGetEventsGuid rather than an inline property
            // read.
            xmlwriter.WriteAttributeString("id", MethodGetEventsGuid());
            xmlwriter.WriteAttributeString("pou-id", FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_EVENTS);
            xmlwriter.WriteStartElement("interface");
            xmlwriter.WriteRaw(MethodGetEventsDeclaration);
            xmlwriter.WriteEndElement();
            Utils.AddMethodImplementation(MethodGetEventsImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }

        private string MethodGetEventsGuid()
        {
            return _alarmGroupObject.LanguageModelData.MethodGetEventsGuid.ToString();
        }

        protected void GenerateEvaluatorsCode(string stDataSourceIgnoreAttribute,
            out string stExpressionEvaluator, out string stChangeEvaluator, out string stDeactivator, out string stValueProvider)
        {
            string stNoCopy = String.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            string stNoRelink = String.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);

            // Generate instances for the code evaluators
            stExpressionEvaluator = String.Empty;
            if (_expressionEvaluatorGenerator.ContainsCode)
            {
                // Doubled braces become single ones after string.Format, so {{implicit on}} turns
                // into {implicit on}. Only the expression evaluator instance also gets
                // no_relink_code.
                stExpressionEvaluator = @"{{implicit on}}
{0}
{1}
{2}
{3} : {4};
{{implicit off}}";

                stExpressionEvaluator = string.Format(stExpressionEvaluator, stDataSourceIgnoreAttribute, stNoCopy, stNoRelink,
                    GetInstExpressionEval(), _expressionEvaluatorGenerator.ExpressionEvaluatorFbName);
            }

            stChangeEvaluator = String.Empty;
            
            if (_changeEvaluatorGenerator.ContainsCode)
            {
                stChangeEvaluator = @"{{implicit on}}
{0}
{1}
{2} : {3};
{{implicit off}}";
            // For a group named Grp with change-evaluator code, this yields
            // gen_changeEvaluatorGrp, typed as the change evaluator FB name.
            stChangeEvaluator = string.Format(stChangeEvaluator, stDataSourceIgnoreAttribute, stNoCopy, GetInstChangeEvaluator(), _changeEvaluatorGenerator.ChangeEvaluatorFbName);
            }

            stDeactivator = String.Empty;
            
            if (_deactivatorGenerator.ContainsCode)
            {
                stDeactivator = @"{{implicit on}}
{0}
{1}
{2} : {3};
{{implicit off}}";
                 stDeactivator = string.Format(stDeactivator, stDataSourceIgnoreAttribute, stNoCopy, GetInstDeactivator(), _deactivatorGenerator.DeactivatorFbName);
            }

            stValueProvider = String.Empty;
            
            if (_valueProviderGenerator.ContainsCode)
            {
                stValueProvider = @"{{implicit on}}
{0}
{1}
{2} : {3};
{{implicit off}}";
                 stValueProvider = string.Format(stValueProvider, stDataSourceIgnoreAttribute, stNoCopy, GetInstValueProvider(), _valueProviderGenerator.ValueProviderFbName);
            }
        }


        /// <summary>
        /// Returns the Variable declarations for the specific observation type of all assigned alarm observations.
        /// </summary>
        protected string GetObservationType(string stDataSourceIgnoreAttribute)
        {   
            // Declares one observation-type variable per alarm whose type maps to a library class.
            // Variables are named by one-based list position, so the third alarm gets
            // gen_ObservationType3. ProcessAlarms refers to the same position-based names, which
            // is why the loop index is used rather than a running count.
            String stGenObservationType = String.Empty;
            IAlarm[] alarms = _alarmGroupObject.Alarms;
            string stNoCopy = String.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_COPY);
            string stNoRelink = String.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_RELINK_CODE);

            // Returns nothing when there are no regular alarms, so a group with only events or
            // untyped alarms declares no observation-type variables.
            if (AlarmCount <= 0)
                return stGenObservationType;

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < alarms.Length; i++)
            {
                string stObservationClass = null;
                var observationType = alarms[i].ObservationType;
                if (observationType != null)
                {
                    // Five expression-like observation types share the expression class, change
                    // observation gets the change class and named alarm API gets its own class.
                    // Events and any other type get no variable.
                    switch (observationType.Type)
                    {
                        case ObservationType.IExpressionObservationType:
                        case ObservationType.IOccurOnExpressionObservationType:
                        case ObservationType.IOccurPeriodicallyObservationType:
                        case ObservationType.IPortObservationType:
                        case ObservationType.IVariableObservationType:
                            stObservationClass = _libraryIdentifiers.ExpressionObservationType;
                            break;
                        case ObservationType.IChangeObservationType:
                            stObservationClass = _libraryIdentifiers.ChangeObservationType;
                            break;
                        case ObservationType.INamedAlarmAPIObservationType:
                            stObservationClass = _libraryIdentifiers.AlarmAPIObservationType;
                            break;
                    }

                    if (!String.IsNullOrEmpty(stObservationClass))
                    {
                        // A line break is inserted only between declarations, so the result has no
                        // leading or trailing newline.
                        if (0 < sb.Length)
                        {
                            sb.AppendLine();
                        }
                        sb.Append(stDataSourceIgnoreAttribute);
                        sb.Append(stNoCopy);
                        sb.Append(stNoRelink);
                        sb.Append(String.Format("\tgen_ObservationType{0} : {1};", i + 1, stObservationClass));
                    }

                }
            }

            return sb.ToString();
        }

        protected void GenerateLatchVariablesCode(ref string stLatchVariables, ref string stPlaceholderInfo)
        {

            // When the group has no alarms, the ref strings are left as the caller passed them.
            // Otherwise, for each alarm in list order, latch-variable and placeholder declarations
            // are built into two separate builders, using the zero-based list index.
            if (0 < AlarmAndEventCount)
            {
                IAlarm[] alarms = _alarmGroupObject.Alarms;
                StringBuilder sbLatchVariables = new StringBuilder();
                StringBuilder sbPlaceholderInfo = new StringBuilder();
                for (int iAlarmIndex = 0; iAlarmIndex < alarms.Length; iAlarmIndex++)
                {
                    // m_LatchVariable1_1 : TYPE2_ST_BUNDLE;
                    // m_LatchVariable1_2 : TYPE2_ST_BUNDLE;
                    // m_apLatchVariables1 : ARRAY [1..2] OF POINTER TO TYPE2_ST_BUNDLE;
                    ProcessLatchVariables(alarms[iAlarmIndex], iAlarmIndex, sbLatchVariables, SingleLatchVarDeclaration, LatchVarArrayDeclaration);

                    // m_PlaceholderInfo1_1 : PlaceholderInfo;
                    // m_PlaceholderInfo1_2 : PlaceholderInfo;
                    // m_apPlaceholderInfos1 : ARRAY [1..2] OF POINTER TO PlaceholderInfo;
                    ProcessMessages(alarms[iAlarmIndex], iAlarmIndex, sbPlaceholderInfo, SingleMessageDeclaration, MessageArrayDeclaration);
                }
                stLatchVariables = sbLatchVariables.ToString();
                stPlaceholderInfo = sbPlaceholderInfo.ToString();
            }
        }

        protected void GenerateGetAlarmsAssignments(out string stAssignments, IAlarm[] alarms)
        {
            // Builds the GetAlarms initialisation text. For each alarm, ProcessAlarms runs first
            // because it stores the pointer in gen_ArrAllAlarmsAndEvents that the latch and
            // placeholder array assignments then dereference. Those two steps run only under the
            // compiler flag.
            var htAlarmInfo = InitializeGetAlarmsAssignments(alarms);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < alarms.Length; i++)
            {
                
                ProcessAlarms(alarms, htAlarmInfo, sb, i);

                if (CompilerVersions.GE_V35_8)
                {
                    ProcessLatchVariables(alarms[i], i, sb, SingleLatchVarImplementation, LatchVarArrayImplementation);
                    ProcessMessages(alarms[i], i, sb, SingleMessageImplementation, MessageArrayImplementation);
                }
            }
            stAssignments = sb.ToString();
        }

        private void ProcessAlarms(IAlarm[] alarms, Dictionary<string, AlarmInfoHelper> htAlarmInfo, StringBuilder sb, int i)
        {
            // Alarms without an observation type get no initialisation. This matches
            // InitializeGetAlarmsAssignments, which leaves them out of the lookup; without this
            // return, the dictionary indexer below would throw KeyNotFoundException.
            IObservationType observationType = alarms[i].ObservationType;
            if (observationType == null)
            {
                return;
            }
            // Looks up the array and slot assigned to this alarm's ID: events map into
            // gen_ArrAllEvents and all other typed alarms into gen_ArrAllAlarms.
            AlarmInfoHelper alarmInfoHelper = htAlarmInfo[alarms[i].ID];

            string stEnumName = _alarmEnumGenerator.EnumName;

            string stObservationTypeAssignments = null;

            string stClassAssignments;
            string alarmClassInstanceName;

            // The alarm class text is built before the switch because the event case needs the
            // class instance name returned through the out parameter.
            stClassAssignments = GetAlarmClassAssignment(alarms[i], alarmInfoHelper.ArrayName, alarmInfoHelper.Index, out alarmClassInstanceName);
            switch (observationType.Type)
            {
                case ObservationType.IExpressionObservationType:
                case ObservationType.IOccurOnExpressionObservationType:
                case ObservationType.IOccurPeriodicallyObservationType:
                case ObservationType.IPortObservationType:
                case ObservationType.IVariableObservationType:
                    // Expression-like alarms get the group's expression evaluator instance and
                    // change alarms get the change evaluator. The text becomes a member assignment
                    // on the alarm's gen_ObservationType variable further down.
                    stObservationTypeAssignments = "m_expressionEvaluator := " + GetInstExpressionEval();
                    break;
                case ObservationType.IChangeObservationType:
                    stObservationTypeAssignments = "m_itfChangeEvaluator := " + GetInstChangeEvaluator();
                    break;
                case ObservationType.IAlarmAPIObservationType:
                {
                    if (!String.IsNullOrWhiteSpace(alarmClassInstanceName))
                    {
                        // Throw error if not ACK or REP
                        sb.Append(_alarmGroupObject.MessageGuidPragma);
                        // For events whose class instance name resolved, this emits a compile-time
                        // check. It raises a precompile error at the external acknowledge property
                        // unless the class's acknowledge constant equals 1 or 2.
                        sb.AppendLine("(* Throw error if not AcknowledgeMethod.ACK or AcknowledgeMethod.REP  *)");
                        sb.AppendLine(String.Format("{{IF NOT (hasconstantvalue({0}.{1}, 1, =) OR hasconstantvalue({0}.{1}, 2, =))}}", alarmClassInstanceName, AlarmManager.ACKNOWLEDGE_TYPE_CONSTANT));
                        sb.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.ExternalAckMode));
                        sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.EventNoACKorREP_Error));
                        sb.AppendLine("{END_IF}");
                    }

                }
                    break;
            }

            // Separates this alarm's text from whatever the builder already holds, including
            // output from earlier alarms.
            if (0 < sb.Length)
            {
                sb.AppendLine();
            }

            // Gathers the parts of the main block: the delay-time calls, the enum member for
            // m_uiId, the SetAlarmGroup argument, the slot in gen_ArrAllAlarmsAndEvents and the
            // instance-ID suffix for m_udiId.
            string stDelayTimeAssignments = GetOnOffDelayTimeAssignments(alarms[i], alarmInfoHelper.Index);

            string stAlarm = String.Format("{0}.{1}",stEnumName, _alarmEnumGenerator.GetEnumMemberNameForAssignment(alarms[i].ID));
            string stParameterForIIAlarmGroup = GetSetAlarmGroupParameter();

            string stAlarmsAndEventsIndex = GetAllAlarmsAndEventsIndex(i);

            bool bAlarmGroupTemplate = _alarmGroupObject is IAlarmGroupTemplateObject;
            string sInstanceId = GetAlarmGroupIdString(bAlarmGroupTemplate);

            // Sets the enum ID and numeric ID, attaches the group, inserts the class and
            // delay-time text, and stores the alarm's address in gen_ArrAllAlarmsAndEvents. Take
            // InternalID 5 in a non-template group whose internal ID is 3, with globally unique
            // IDs enabled: m_udiId becomes 5 OR SHL(TO_UDINT(3), 16), which is 196613.
            sb.AppendFormat(
                @"{0}[{1}].m_uiId := {2};
	{0}[{1}].m_udiId := {5}{8};
	{0}[{1}].SetAlarmGroup({7});
	{3}
	{4}
	{6}[{9}] := ADR({0}[{1}]);",
                alarmInfoHelper.ArrayName, alarmInfoHelper.Index, stAlarm, 
                stClassAssignments, 
                stDelayTimeAssignments, alarms[i].InternalID,
                ARRAY_ALL_ALARMS_AND_EVENTS, stParameterForIIAlarmGroup, sInstanceId,
                stAlarmsAndEventsIndex);

            // Alarms of a template group also receive a reference back to the template FB
            // instance.
            if (_alarmGroupObject is IAlarmGroupTemplateObject)
            {
                sb.AppendFormat(@"
	{0}[{1}].AlarmGroupTemplate := THIS^;
	", alarmInfoHelper.ArrayName, alarmInfoHelper.Index);
            }
            
            // Expression and change alarms get their observation variable filled with the enum ID
            // and the evaluator, then attached. Named alarm API alarms only attach the variable
            // declared by GetObservationType, and events attach none.
            if (!string.IsNullOrEmpty(stObservationTypeAssignments))
            {
                sb.AppendFormat(@"gen_ObservationType{0}.m_uiID := {1};
gen_ObservationType{0}.{2};
{3}[{4}].SetObservationType(gen_ObservationType{0});",
                    i + 1,
                    stAlarm,
                    stObservationTypeAssignments,
                    alarmInfoHelper.ArrayName,
                    alarmInfoHelper.Index
                    );
            }
            else if(observationType.Type == ObservationType.INamedAlarmAPIObservationType)
            {
                // needed for access to alarm - it's a named alarmAPI
                sb.AppendFormat(@"{1}[{2}].SetObservationType(gen_ObservationType{0});",
                    i + 1,
                    alarmInfoHelper.ArrayName,
                    alarmInfoHelper.Index
                    );
            }

            // After the observation type, a deactivator is attached where one is configured, and
            // then the higher-priority link is set. A higher-priority ID missing from the lookup,
            // such as that of an untyped alarm, adds no link.
            GetDeactivationStatement(alarms[i], sb, alarmInfoHelper);

            AlarmInfoHelper higherPrioInfo;
            if (!String.IsNullOrEmpty(alarms[i].HigherPrioAlarm) && htAlarmInfo.TryGetValue(alarms[i].HigherPrioAlarm, out higherPrioInfo))
            {
                sb.AppendFormat("\r\n{0}[{1}].SetHigherPrioAlarm({2}[{3}]);",
                    alarmInfoHelper.ArrayName, alarmInfoHelper.Index, higherPrioInfo.ArrayName, higherPrioInfo.Index);
            }

        }

        private string GetAlarmGroupIdString(bool bAlarmGroupTemplate)
        {
            // Chooses the text ORed into m_udiId. Template groups shift the runtime udiInstanceId
            // into the upper 16 bits. Other groups read the parent alarm configuration: with
            // globally unique IDs they shift their own internal ID there, otherwise they add
            // nothing.
            var sInstanceId = " OR SHL(udiInstanceId, 16)";
            if (!bAlarmGroupTemplate)
            {

                var objectMgr = APEnvironment.ObjectMgr;
                var meta = this._alarmGroupObject.MetaObject;
                // The parent object is cast to IAlarmConfigurationObject3, so a parent of another
                // type throws InvalidCastException.
                var alarmConfiguration = (IAlarmConfigurationObject3)objectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid).Object;
                if (alarmConfiguration.GlobalUniqueAlarmIds)
                {
                    sInstanceId = String.Format(" OR SHL(TO_UDINT({0}), 16)", _alarmGroupObject.InternalID);
                }
                else
                {
                    sInstanceId = string.Empty;
                }
            }
            return sInstanceId;
        }

        protected virtual void GetDeactivationStatement(IAlarm alarm, StringBuilder sb, AlarmInfoHelper alarmInfo)
        {
            // Only alarms with a non-blank deactivation expression get a SetDeactivator call with
            // the group's deactivator instance.
            if (!String.IsNullOrWhiteSpace(alarm.Deactivation))
            {
                sb.AppendFormat(@"
{0}[{1}].SetDeactivator({2});", alarmInfo.ArrayName, alarmInfo.Index, GetInstDeactivator());
            }
        }

        /// <summary>
        /// Slot of an alarm in gen_ArrAllAlarmsAndEvents; the base uses the list index unchanged,
        /// so alarm 4 goes to slot 4. The latch and placeholder array assignments call this too, so
        /// an override moves all of them together.
        /// </summary>
        protected virtual string GetAllAlarmsAndEventsIndex(int iIndex)
        {
            return iIndex.ToString();
        }

        /// <summary>
        /// Argument passed to SetAlarmGroup; the base passes the FB instance itself.
        /// </summary>
        protected virtual string GetSetAlarmGroupParameter()
        {
            return "THIS^";
        }

        protected virtual Dictionary<string, AlarmInfoHelper> InitializeGetAlarmsAssignments(IAlarm[] alarms)
        {
            // Gives each typed alarm a slot in one of two arrays, using separate counters in list
            // order. For alarm, event, alarm the result is gen_ArrAllAlarms 0, gen_ArrAllEvents 0
            // and gen_ArrAllAlarms 1. Alarms without an observation type get no entry. Two alarms
            // with the same ID make Dictionary.Add throw ArgumentException.
            var htAlarmInfo = new Dictionary<string, AlarmInfoHelper>();
            string stArrayName;
            int iIndexRegularAlarm = -1;
            int iIndexEvents = -1;

            int iCountAlarms = alarms.Length;
            for (int i = 0; i < iCountAlarms; i++)
            {
                var observationType = alarms[i].ObservationType;
                if (observationType != null)
                {
                    int iIndexValue;
                    if (ObservationType.IAlarmAPIObservationType == observationType.Type)
                    {
                        // is event
                        iIndexEvents++;
                        iIndexValue = iIndexEvents;
                        stArrayName = "gen_ArrAllEvents";
                    }
                    else
                    {
                        // is regular alarm
                        iIndexRegularAlarm++;
                        iIndexValue = iIndexRegularAlarm;
                        stArrayName = "gen_ArrAllAlarms";
                    }

                    htAlarmInfo.Add(alarms[i].ID, new AlarmInfoHelper(stArrayName, iIndexValue));
                }
            }
            return htAlarmInfo;
        }

        private static string GetFullAlarmClassName(IAlarm alarm, IAlarmGroupObject alarmGroup, Guid appGuid)
        {
            // Resolves the class name, trying the IAlarm4 full name first. If that is empty and a
            // class reference exists, it uses the resolved class object's name, or else the
            // reference's own name. Returns null only when the class is not found, and an empty
            // string when there is no reference. On that path the alarm is cast to Alarm, which
            // throws InvalidCastException for other IAlarm types.
            var sFullName = String.Empty;
            var alarm4 = alarm as IAlarm4;
            if (alarm4 != null)
            {
                sFullName = alarm4.FullAlarmClassName;
            }
            if (String.IsNullOrEmpty(sFullName) && ((Alarm)alarm).AlarmClassReference != null)
            {
                try
                {
                    IAlarmClassObject acObj;
                    if (alarm4 != null)
                    {
                        // IAlarm4 alarms resolve the class in the context of the application GUID;
                        // other alarms use only the project handle.
                        acObj = alarm4.GetAlarmClass2(((IObject)alarmGroup).MetaObject.ProjectHandle, appGuid);
                    }
                    else
                    {
                        acObj = alarm.GetAlarmClass(((IObject)alarmGroup).MetaObject.ProjectHandle) as AbstractAlarmClassObject;
                    }
                    if (acObj != null)
                    {
                        sFullName = ((IObject)acObj).MetaObject.Name;
                    }
                    else
                    {
                        sFullName = ((Alarm)alarm).AlarmClassReference.Name;
                    }
                }
                catch (AlarmClassNotFoundException)
                {
                    return null;
                }
            }

            return sFullName;
        }

        internal static string GetAlarmClassGvlInstantiationName(IAlarm alarm, IAlarmGroupObject alarmGroup, Guid appGuid, out string stFullAlarmClassName)
        {
            // Splits the full name at the last namespace separator. For A, separator, B,
            // separator, C, the namespace is A-separator-B and the class name is C; without a
            // separator the namespace is empty. A null class name is passed on as null.
            stFullAlarmClassName = GetFullAlarmClassName(alarm, alarmGroup, appGuid);

            if (stFullAlarmClassName == null)
                return null;

            string alarmClassName = stFullAlarmClassName;
            string alarmClassNamespace = string.Empty;
            if (stFullAlarmClassName.Contains(AlarmManager.NamespaceSeparator))
            {
                alarmClassNamespace = stFullAlarmClassName.Substring(0, stFullAlarmClassName.LastIndexOf(AlarmManager.NamespaceSeparatorChar));
                alarmClassName = stFullAlarmClassName.Substring(stFullAlarmClassName.LastIndexOf(AlarmManager.NamespaceSeparatorChar) + 1);
            }

            return AlarmClassSTCodeGenerator.AlarmClassGvlInstantiationName(alarmClassName, alarmClassNamespace);
        }

        internal static string GetAlarmClassInstanceName(IAlarm alarm, IAlarmGroupObject alarmGroup, Guid appGuid, out string stFullAlarmClassName)
        {
            // Same split as in GetAlarmClassGvlInstantiationName. The result is the GVL
            // instantiation name, a dot and the class instance member, which is the expression the
            // generated code passes to SetAlarmClass.
            stFullAlarmClassName = GetFullAlarmClassName(alarm, alarmGroup, appGuid);

            if (stFullAlarmClassName == null)
                return null;

            string stAlarmClassName = stFullAlarmClassName;
            string stAlarmClassNamespace = string.Empty;
            if (stFullAlarmClassName.Contains(AlarmManager.NamespaceSeparator))
            {
                stAlarmClassNamespace = stFullAlarmClassName.Substring(0, stFullAlarmClassName.LastIndexOf(AlarmManager.NamespaceSeparatorChar));
                stAlarmClassName = stFullAlarmClassName.Substring(stFullAlarmClassName.LastIndexOf(AlarmManager.NamespaceSeparatorChar) + 1);
            }

            return AlarmClassSTCodeGenerator.AlarmClassGvlInstantiationName(stAlarmClassName, stAlarmClassNamespace) + "." + AlarmClassSTCodeGenerator.AlarmClassInstance;
        }

        private string GetAlarmClassAssignment(IAlarm alarm, string stArrayToInitialize, string i, out string alarmClassInstanceName)
        {
            StringBuilder sb = new StringBuilder();

            string stFullAlarmClassName;
            // The instance name is null, and the class name null or empty, when the class could
            // not be resolved. In that case a precompile error at the external acknowledge
            // property replaces the SetAlarmClass call.
            alarmClassInstanceName = GetAlarmClassInstanceName(alarm, _alarmGroupObject, ApplicationGuid, out stFullAlarmClassName);
            if (string.IsNullOrEmpty(stFullAlarmClassName))
            {
                // If some unanticipated circumstances make alarm class empty, then omit generating the check and provide meaningful error message.
                sb.Append(_alarmGroupObject.MessageGuidPragma);
                sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.ExternalAckMode));
                sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoAlarmClassSelected_Error));

                return sb.ToString();
            }

            // Otherwise the call is wrapped in a conditional-compilation check. If the instance
            // variable is not defined, a compile error is raised at the alarm; if it is,
            // SetAlarmClass is called with implicit declarations switched on.
            sb.AppendLine(String.Format(@"{{IF NOT defined(variable: {0})}}", alarmClassInstanceName));
            sb.Append(_alarmGroupObject.MessageGuidPragma);
            sb.AppendLine(Utils.GetErrorPositionPragma(alarm, AlarmProperty.ExternalAckMode));
            sb.AppendLine(Utils.GetCompileErrorPragma(Strings.AlarmClassNotFound_Error));
            sb.AppendLine("{ELSE}");
            sb.AppendLine("{implicit on}");
            sb.AppendFormat(@"{0}[{1}].SetAlarmClass({2});", stArrayToInitialize, i, alarmClassInstanceName);
            sb.AppendLine("{implicit off}");
            sb.AppendLine("{END_IF}");

            return sb.ToString();
        }

        private string GetOnOffDelayTimeAssignments(IAlarm alarm, string i)
        {
            StringBuilder sb = new StringBuilder();

            // MinPendingTime becomes a SetOnDelayTime call; only IAlarm5 alarms add an off delay
            // through SetOffDelayTime. Each call is skipped when its time string is empty.
            string stTime = alarm.MinPendingTime;
            CreateDelayTimeAssignment(sb, alarm, AlarmProperty.MinPendingTime,
                "SetOnDelayTime", stTime, i);


            var alarm5 = alarm as IAlarm5;
            if (alarm5 != null)
            {
                stTime = alarm5.OffDelayTime;
                CreateDelayTimeAssignment(sb, alarm, AlarmProperty.OffTime,
                    "SetOffDelayTime", stTime, i);
            }

            return sb.ToString();
        }

        private void CreateDelayTimeAssignment(StringBuilder sb, IAlarm alarm, 
            AlarmProperty alarmProperty, string stAssignMethod, string stTime, string stIndex)
        {
            if (String.IsNullOrEmpty(stTime))
            {
                // nothing shall be generated
                // e.g. MinPendingTime default is String.Empty
                return;    
            }
            try
            {
                // Check if valid Time
                var itfLanguageModelManager = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
                // The IEC converter parses the time literal only to validate it; the parsed value
                // is discarded and the original text goes into the call. For T#5s on slot 2 with
                // SetOnDelayTime, the output is gen_ArrAllAlarms[2].SetOnDelayTime(T#5s);.
                itfLanguageModelManager.GetConverterFromIEC().GetDuration(stTime);

                sb.AppendFormat("gen_ArrAllAlarms[{0}].{1}({2});",
                    stIndex, stAssignMethod, stTime);

            }
            catch (FormatException ex)
            {
                // if the value is empty or doesn't contain a number, this exception will be thrown 
                sb.Append(_alarmGroupObject.MessageGuidPragma);
                sb.AppendLine(Utils.GetErrorPositionPragma(alarm, alarmProperty));
                sb.AppendLine(Utils.GetPrecompileErrorPragma(ex.Message.Replace("'", string.Empty)));
            }
        }

        /// <summary>
        /// Assigns the latch variable pointer array of an alarm.
        /// </summary>
        private void LatchVarArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            // Reaches the alarm through its slot in gen_ArrAllAlarmsAndEvents and points it at its
            // latch pointer array, with the count set to the highest used index. For alarm 0 with
            // index 3 used, m_paLatchVariables gets the address of m_apLatchVariables0 and
            // m_usiCountLatchVariables becomes 3.
            string stAlarmsAndEventsIndex = GetAllAlarmsAndEventsIndex(iAlarmIndex);
            
            sb.AppendFormat(@"
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_paLatchVariables := ADR(m_apLatchVariables{2});
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountLatchVariables := {1};",
                    stAlarmsAndEventsIndex, iMaxArrayIndex, iAlarmIndex);
        }

        /// <summary>
        /// Assigns the placeholder info pointer array of an alarm.
        /// </summary>
        private void MessageArrayImplementation(int iAlarmIndex, int iMaxArrayIndex, StringBuilder sb)
        {
            // Same wiring for placeholder infos through m_paPlaceholderInfo and
            // m_usiCountMessages. The count is at least 1, because message 1 is always declared.
            string stAlarmsAndEventsIndex = GetAllAlarmsAndEventsIndex(iAlarmIndex);

            sb.AppendFormat(@"
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_paPlaceholderInfo := ADR(m_apPlaceholderInfos{2});
	            gen_ArrAllAlarmsAndEvents[{0}]^.m_usiCountMessages := {1};",
                    stAlarmsAndEventsIndex, iMaxArrayIndex, iAlarmIndex);
        }

        private void SingleMessageImplementation(int iAlarmIndex, int iMessageIndex, StringBuilder sb)
        {
            // Fills one array slot with the address of its single variable; message 2 of alarm 0
            // gives m_apPlaceholderInfos0[2] := ADR(m_PlaceholderInfo0_2);.
            sb.AppendFormat("m_apPlaceholderInfos{0}[{1}] := ADR(m_PlaceholderInfo{0}_{1});", 
                iAlarmIndex, iMessageIndex);
        }
        private void SingleLatchVarImplementation(int iAlarmIndex, int iLatchVarIndex, StringBuilder sb)
        {
            // Latch counterpart of the placeholder slot assignment, using the same alarm and latch
            // indices as the declarations.
            sb.AppendFormat("m_apLatchVariables{0}[{1}] := ADR(m_LatchVariable{0}_{1});",
                iAlarmIndex, iLatchVarIndex);
        }

        protected virtual string MethodGetTextListName2Declaration
        {
            get
            {
                // Locals for the template branch of the body: a string pointer, the template FB
                // interface and the instance offset output.
                string stAdditionalVariables = "stTemp: pointer to STRING;\r\n\titfTemplateFB : AlarmManager.IAlarmGroup2;\r\n\tuiInstanceOffset: uint;";
                string stAttribute = String.Format("{{attribute '{0}'}}{1}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS, CommonPOUDeclPragmas);

                return String.Format("{0}METHOD {1} : POINTER TO STRING\r\nVAR_INPUT\r\n\tuiID\t: {3}{4};\r\nEND_VAR\r\nVAR\r\n\t{2}\r\nEND_VAR",
                    stAttribute, METHOD_GET_TEXTLIST_NAME2, stAdditionalVariables, 
                    AlarmManager.NamespacePrefix, AlarmManager.ALARM_ID);
            }
        }

        protected virtual string MethodGetTextListName2Implementation
        {
            get
            {
                IAlarm[] alarms = _alarmGroupObject.Alarms;
                bool bSingleAlarmAvailable = alarms != null;
                // With a null list and no template alarms, the body is empty.
                if (!bSingleAlarmAvailable && TemplateInstancesAlarmsCount == 0)
                    return string.Empty;
                
                StringBuilder sbImplementation = new StringBuilder();
                sbImplementation.AppendLine(_alarmGroupObject.MessageGuidPragma);
                sbImplementation.AppendLine("CASE uiID OF");
                if (bSingleAlarmAvailable)
                {
                    String enumName = this._alarmEnumGenerator.EnumName;
                    // All alarm enum members form one comma-separated label list sharing a single
                    // branch, so every listed alarm resolves to the group's own text list name.
                    // For alarms A and B, the output is their two members joined by a comma, then
                    // a colon and the GetTextListName() call.
                    for (int i = 0; i < alarms.Length; i++)
                    {
                        if (i > 0)
                        {
                            sbImplementation.Append(",");
                        }
                        sbImplementation.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.Id));
                        sbImplementation.AppendLine(enumName + "." + this._alarmEnumGenerator.GetEnumMemberName(alarms[i].ID));
                    }
                    if (alarms.Length > 0)
                    {
                        sbImplementation.Append(":");
                        sbImplementation.AppendFormat("{0} := {1}();", METHOD_GET_TEXTLIST_NAME2, METHOD_GET_TEXTLIST_NAME);
                    }
                }
                // Any other ID is treated as a template alarm. The template info method returns
                // the owning template FB and its offset, and that FB's GetTextListName result is
                // returned.
                if (TemplateInstancesAlarmsCount > 0)
                {
                    if (bSingleAlarmAvailable)
                    {
                        sbImplementation.AppendLine("ELSE");
                    }
                    String stCaseForTemplate = string.Format(
@"itfTemplateFB := {0}(uiID, uiOffset => uiInstanceOffset);
stTemp := itfTemplateFB.{2}();
{1} := stTemp;", METHOD_GET_ALARM_TEMPLATE_INFO, METHOD_GET_TEXTLIST_NAME2, METHOD_GET_TEXTLIST_NAME);
                    sbImplementation.AppendLine(stCaseForTemplate);
                }

                sbImplementation.AppendLine("END_CASE;");

                return sbImplementation.ToString();
            }
        }

        /// <summary>
        /// Builds the initialisation guard: InitializeAlarms runs once per instance, until FB_Init
        /// in copy code clears bInitialized and allows it to run again.
        /// </summary>
        protected string CreateCallToInitializeAlarms()
        {
            var sb = new StringBuilder();

            sb.AppendLine("IF NOT bInitialized THEN");
            sb.AppendLine(_alarmGroupObject.MessageGuidPragma + "InitializeAlarms();");
            sb.AppendLine("bInitialized := TRUE;");
            sb.AppendLine("END_IF");

            return sb.ToString();
        }
        #endregion
    }
}
