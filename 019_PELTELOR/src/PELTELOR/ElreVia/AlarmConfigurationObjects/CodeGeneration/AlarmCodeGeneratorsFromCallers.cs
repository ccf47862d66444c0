// The alarm configuration's code generators that no part holds, written from their callers in this part: the
// configuration's generator (its plug-in guid and the enumerations of its groups and classes), the alarm group's
// generator on the group generator base, the expression evaluator (the alarms' conditions) and online-change
// inhibitor generators beside the change evaluator, the call and execute notification generators and their base
// (whose form the variable notification's generator gives), the helper-FB context of the configuration, the alarm
// manager library's names and the template FB name of a group.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>The names of the alarm manager library that the generated code uses.</summary>
    internal static class AlarmManager
    {
        /// <summary>
        /// Library type names in generated ST are written as this prefix plus the bare name, so
        /// "AlarmGroup" becomes "AlarmManager.AlarmGroup" in a group FB's EXTENDS clause. The
        /// trailing dot is part of the constant, so callers concatenate without adding a separator.
        /// </summary>
        internal const string NamespacePrefix = "AlarmManager.";
        /// <summary>
        /// IsTrue declares its uiID input with this name after the prefix, giving the input type
        /// "AlarmManager.ALARM_ID".
        /// </summary>
        internal const string ALARM_ID = "ALARM_ID";
        /// <summary>The constant of an alarm class that holds its acknowledge method (the class generator writes it).</summary>
        internal const string ACKNOWLEDGE_TYPE_CONSTANT = "c_iACKNOWLEDGE_TYPE";
        /// <summary>
        /// The same character as the last one of NamespacePrefix, given as a string here and as a
        /// char on the next line.
        /// </summary>
        internal const string NamespaceSeparator = ".";
        internal const char NamespaceSeparatorChar = '.';
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    static partial class Utils
    {
        /// <summary>The prefix of the POUs generated for alarms ("__Alm_", as the class and GVL names have it).</summary>
        internal const string RTSAlarmsPrefix = "__Alm_";
    }

    internal static class AlarmGroupUtilities
    {
        /// <summary>The FB of an alarm group template: group "Grp" gives "__Alm_Grp_AlarmGroupTemplate".</summary>
        internal static string GetAlarmGroupTemplateFbName(string stAlarmGroupName)
        {
            // The template FB's name is built from the group FB's name, so any change to
            // GetAlarmGroupFbName renames group and template FBs together.
            return AlarmGroupSTCodeGeneratorBase.GetAlarmGroupFbName(stAlarmGroupName) + "Template";
        }
    }

    /// <summary>The context of the helper FBs of an alarm configuration (its enumerations of groups and classes).</summary>
    internal class AlarmConfigurationHelperFBsContext : HelperFBsContextBase
    {
        /// <summary>
        /// Both arguments go to the base. The configuration comes back through _obj in AlarmConfig,
        /// and the licensing decides the attributes the helper FBs carry.
        /// </summary>
        internal AlarmConfigurationHelperFBsContext(AlarmConfigurationObject alarmConfig, OnlineChangeLicensing onlineChangeLicensing)
            : base(alarmConfig, onlineChangeLicensing)
        {
        }

        /// <summary>
        /// The cast holds as long as _obj is the configuration handed to the constructor, which is
        /// the only object this class passes to its base.
        /// </summary>
        internal AlarmConfigurationObject AlarmConfig { get { return (AlarmConfigurationObject)_obj; } }

        internal override string MessageGuidPragma { get { return AlarmConfig.MessageGuidPragma; } }
    }

    /// <summary>
    /// The language model of an alarm configuration: the enumerations of its alarm groups (their IDs and internal IDs)
    /// and of the alarm classes its groups use. The enumerations alone are what the precompile context and the tree
    /// need; the licensing model is the same text.
    /// </summary>
    internal sealed class AlarmConfigurationSTCodeGenerator : AbstractDataSourceLanguageModelProvider
    {
        /// <summary>The plug-in's guid, the namespace of the name-based guids of the generated POUs (the configuration's type guid).</summary>
        internal static readonly Guid PLUGIN_GUID = new Guid("{C0A56CE5-14A3-4757-AC56-3EAB44C974B3}");
        /// <summary>
        /// AlarmClassObject's TypeGuid attribute uses this name both as its plug-in name and in its
        /// After list.
        /// </summary>
        internal const string PLUGIN_NAME = "AlarmConfiguration";

        /// <summary>
        /// The only state the generator keeps. Every call to GenerateLanguageModel reads the
        /// configuration's children afresh.
        /// </summary>
        private readonly AlarmConfigurationObject _alarmConfig;

        internal AlarmConfigurationSTCodeGenerator(AlarmConfigurationObject alarmConfig, bool bGenerateOnlyEnumsInPrecompileContext, bool bLicensing)
            : base(alarmConfig)
        {
            // The enumerations are the whole model, so the precompile-only and the licensing model are the same text.
            _alarmConfig = alarmConfig;
        }

        /// <summary>
        /// The groups and classes below the configuration are gathered first. The output of three
        /// enumeration generators is then concatenated, and codeTables is handed to each so that
        /// all of their method implementations land in the same tables.
        /// </summary>
        protected override string GenerateLanguageModel(List<List<string>> codeTables)
        {
            // A new context and licensing object are built on every call, and all three
            // enumeration generators share them.
            var context = new AlarmConfigurationHelperFBsContext(_alarmConfig, new OnlineChangeLicensing(_alarmConfig));
            var groups = new List<AlarmGroupObject>();
            var classes = new List<IAlarmClassObject>();
            var classNamespaces = new List<string>();
            // One project handle serves both the recursive collection and every object read that
            // follows, so all objects come from the same project.
            int projectHandle = _alarmConfig.MetaObject.ProjectHandle;
            // The groups and classes below the configuration, as the project tree holds them.
            foreach (IMetaObjectStub mos in AlarmCommon.CollectChildObjectsOfTypeRec<AlarmGroupObject>(projectHandle, _alarmConfig.MetaObject.ObjectGuid))
            {
                // Each stub is loaded for reading. A stub whose object is not an AlarmGroupObject
                // is skipped, so groups holds only loaded group objects.
                if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, mos.ObjectGuid).Object is AlarmGroupObject alarmGroup)
                {
                    // Groups are kept in the order the collection returns them, which is the order
                    // they take in the group enumerations.
                    groups.Add(alarmGroup);
                }
            }
            // The classes are collected the same way as the groups, through the IAlarmClassObject
            // interface.
            foreach (IMetaObjectStub mos in AlarmCommon.CollectChildObjectsOfTypeRec<IAlarmClassObject>(projectHandle, _alarmConfig.MetaObject.ObjectGuid))
            {
                if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, mos.ObjectGuid).Object is IAlarmClassObject alarmClass)
                {
                    classes.Add(alarmClass);
                    // This is added in the same branch as the class, so classNamespaces stays
                    // index-aligned with classes. Every entry here is an empty string.
                    classNamespaces.Add(string.Empty);
                }
            }
            // The order of the appends fixes the order of the enumerations in the text: the group
            // IDs, then the group internal IDs, then the class internal IDs.
            var sb = new StringBuilder();
            // Each generator gets its own array from ToArray, so the two group generators do not
            // share an array instance.
            sb.Append(new AlarmGroupEnumGenerator(context, groups.ToArray()).GenerateCode(codeTables));
            sb.Append(new AlarmGroupInternalEnumGenerator(context, groups.ToArray()).GenerateCode(codeTables));
            sb.Append(new AlarmClassInternalEnumGenerator(context, classes.ToArray(), classNamespaces.ToArray()).GenerateCode(codeTables));
            return sb.ToString();
        }
    }

    /// <summary>The code of an alarm group of a configuration: its FB on the group generator base, with its own
    /// alarms' evaluators (template instances of other groups are not added to its enumeration).</summary>
    internal sealed class AlarmGroupSTCodeGenerator : AlarmGroupSTCodeGeneratorBase
    {
        /// <summary>
        /// The base constructor runs first, so _onlineChangeLicensing is already set when the
        /// contexts below are built.
        /// </summary>
        internal AlarmGroupSTCodeGenerator(AbstractAlarmGroupObject alarmGroupObject)
            : base(alarmGroupObject)
        {
            // The simple context needs no enumeration generator, so it can be built before one
            // exists. The enumeration generator is created from it.
            AlarmGroupHelperFBsContextSimple simpleContext = new AlarmGroupHelperFBsContextSimple(alarmGroupObject, _onlineChangeLicensing);
            _alarmEnumGenerator = new AlarmEnumGeneratorBase(simpleContext);

            // The full context takes the enumeration generator built above. Swapping these two
            // steps would hand it a null generator.
            AlarmGroupHelperFBsContext context = new AlarmGroupHelperFBsContext(alarmGroupObject, _alarmEnumGenerator, _onlineChangeLicensing);
            // All four generators share the one full context, so they see the same group,
            // enumeration and licensing.
            _deactivatorGenerator = new DeactivatorGeneratorBase(context);
            _changeEvaluatorGenerator = new ChangeEvaluatorGenerator(context);
            _expressionEvaluatorGenerator = new ExpressionEvaluatorGenerator(context);
            _valueProviderGenerator = new ValueProviderGenerator(context);
        }

        /// <summary>
        /// The owning configuration is looked up on every access, with no caching. It is null when
        /// no owner of that type exists or when the owner's object is not an
        /// IAlarmConfigurationObject3.
        /// </summary>
        protected override IAlarmConfigurationObject3 AlarmConfigurationObject
        {
            get
            {
                IMetaObjectStub owner = APEnvironment.ObjectMgrUtilities.FindOwningObject(_alarmGroupObject.MetaObject.ProjectHandle, _alarmGroupObject.MetaObject.ObjectGuid, typeof(IAlarmConfigurationObject));
                if (owner == null)
                {
                    return null;
                }
                return APEnvironment.ObjectMgr.GetObjectToRead(owner.ProjectHandle, owner.ObjectGuid).Object as IAlarmConfigurationObject3;
            }
        }

        /// <summary>
        /// The guid comes from the group's stored language-model data, so it stays the same across
        /// generations. GenerateMethodGetAlarms uses it as the pou-id that attaches its method to
        /// this FB.
        /// </summary>
        protected override string FbInstanceGuid
        {
            get { return _alarmGroupObject.LanguageModelData.FbInstanceGuid.ToString(); }
        }

        /// <summary>
        /// The FB name follows the group's name in the tree, so renaming the group renames the
        /// generated FB.
        /// </summary>
        protected override string AlarmGroupFbName
        {
            get { return GetAlarmGroupFbName(_alarmGroupObject.MetaObject.Name); }
        }

        protected override string FbDeclaration
        {
            get
            {
                string variables = string.Empty;
                string variablesInLatchValues = string.Empty;
                // Both strings start empty and are passed by reference, and the call fills them
                // with the latch declarations and the latch value declarations.
                GenerateLatchVariablesCode(ref variables, ref variablesInLatchValues);

                string instExpressionEval, instValueProvider, instChangeEvaluator, instAlarmEnumeration;
                // An empty first argument is passed here, as it is to GetObservationType below.
                // Each out string is one instance declaration for the VAR block.
                GenerateEvaluatorsCode(string.Empty, out instExpressionEval, out instValueProvider, out instChangeEvaluator, out instAlarmEnumeration);

                string alarmObservationType = GetObservationType(string.Empty);
                string gen_Instance_InhibitOnlineChange = string.Format("\r\n{{implicit on}}\r\n\tgen_Instance_InhibitOnlineChange{0} : {1};\r\n{{implicit off}}\r\n",
                    _alarmGroupObject.MetaObject.Name, _inhibitOnlineChangeGenerator.InhibitOnlineChangeFbName);

                // Arguments {3} through {12} are joined with no separator inside VAR, so each
                // piece brings its own line breaks, and an empty piece adds nothing. The FB always
                // extends the library's AlarmGroup type.
                return string.Format("{{implicit on}}\r\n{0}FUNCTION_BLOCK {1} EXTENDS {2}AlarmGroup{{implicit off}}\r\nVAR\r\n{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}\r\nEND_VAR\r\n",
                    CommonPOUDeclPragmas, AlarmGroupFbName, AlarmManager.NamespacePrefix,
                    variables, variablesInLatchValues, instExpressionEval, alarmObservationType, instChangeEvaluator, instValueProvider,
                    instAlarmEnumeration, TextListNameAssignment, gen_Instance_InhibitOnlineChange, Utils.DummyChecksumVariable(_alarmGroupObject));
            }
        }

        /// <summary>The group is deactivated while its deactivation expression is true.</summary>
        protected override string MethodIsDeactivatedImplementation
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendLine(_alarmGroupObject.MessageGuidPragma);
                string stDeactivation = _alarmGroupObject.Deactivation;
                sb.AppendFormat("{0}{1} := {2};", Utils.GetErrorPositionPragma(EditorPosition.AlarmGroupDeactivation), METHOD_IS_DEACTIVATED,
                    string.IsNullOrWhiteSpace(stDeactivation) ? "FALSE" : stDeactivation);
                return sb.ToString();
            }
        }

        /// <summary>
        /// A group of a configuration adds no methods beyond those of the base.
        /// </summary>
        protected override void GenerateAdditionalSpecificMethods(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
        }

        /// <summary>GetAlarms hands out the group's alarms as GetEvents hands out its events.</summary>
        protected override void GenerateMethodGetAlarms(List<List<string>> codeTables, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("method");
            // The method id comes from the stored language-model data, and the pou-id ties the
            // method to the group FB's stored instance guid.
            xmlwriter.WriteAttributeString("id", _alarmGroupObject.LanguageModelData.MethodGetAlarmsGuid.ToString());
            xmlwriter.WriteAttributeString("pou-id", FbInstanceGuid);
            xmlwriter.WriteAttributeString("name", METHOD_GET_ALARMS);
            xmlwriter.WriteStartElement("interface");
            // The return type declares an array bound of [0..0]. The caller learns how many alarms
            // follow the address from the iAlarmCount output.
            xmlwriter.WriteRaw(string.Format("{0}{{attribute 'no_precompile_checks'}}METHOD {1} : POINTER TO ARRAY [0..0] OF {2}Alarm\r\nVAR_OUTPUT\r\n\tiAlarmCount\t: INT;\r\nEND_VAR\r\n",
                CommonPOUDeclPragmas, METHOD_GET_ALARMS, AlarmManager.NamespacePrefix));
            xmlwriter.WriteEndElement();
            // With three alarms the body assigns the method the address of the alarm array and
            // sets iAlarmCount to 3. With AlarmCount 0 the implementation is empty and neither
            // value is assigned.
            string stImplementation = 0 < AlarmCount
                ? string.Format("{0}{1} := ADR({2});\r\niAlarmCount := {3};", _alarmGroupObject.MessageGuidPragma, METHOD_GET_ALARMS, ARRAY_ALL_ALARMS, AlarmCount)
                : string.Empty;
            Utils.AddMethodImplementation(stImplementation, xmlwriter, codeTables);
            xmlwriter.WriteEndElement();
        }
    }

    /// <summary>
    /// The FB that evaluates the conditions of a group's expression observations (digital, limits, areas, events):
    /// IsTrue tells, for an alarm ID of the group's enumeration, whether its condition holds. No alarm with such an
    /// observation, no FB (as the change evaluator).
    /// </summary>
    internal abstract class ExpressionEvaluatorGeneratorBase : OriginalDataSourceTypeGenerator
    {
        /// <summary>
        /// The method name is used both in the declaration and as the assignment target in every
        /// CASE branch.
        /// </summary>
        protected const string METHOD_IS_TRUE = "IsTrue";

        /// <summary>
        /// The field is protected because the template subclass reads the group from it to reach
        /// its instance and type names.
        /// </summary>
        protected readonly AlarmGroupHelperFBsContext _context;
        /// <summary>
        /// A null value means the implementation has not been built yet. An empty string means it
        /// was built and no alarm has an expression observation.
        /// </summary>
        private string _stMethodIsTrueImplementation;
        /// <summary>
        /// Lazy variable names are collected across all GetCondition calls of one build. The
        /// method's declaration then lists them in a single VAR block.
        /// </summary>
        private readonly List<string> _lazyVariables = new List<string>();

        protected ExpressionEvaluatorGeneratorBase(AlarmGroupHelperFBsContext context)
        {
            _context = context;
        }

        internal bool ContainsCode
        {
            // Reading this builds and caches the implementation, and that fills _lazyVariables as
            // a side effect.
            get { return !string.IsNullOrEmpty(MethodIsTrueImplementation); }
        }

        internal string ExpressionEvaluatorFbName
        {
            // Group "Grp" gives "__Alm_Grp_ExpressionEvaluator".
            get { return string.Format("{0}{1}_ExpressionEvaluator", Utils.RTSAlarmsPrefix, _context.AlarmGroup.MetaObject.Name); }
        }

        /// <summary>
        /// The template subclass overrides this and appends a VAR_INPUT block to the text returned
        /// here.
        /// </summary>
        protected virtual string ExpressionEvaluatorFbDeclaration
        {
            get
            {
                return string.Format("{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IExpressionEvaluator\r\n{{implicit off}}\r\n",
                    CompatibilityOriginalDataserverTypeAttribute, _context.CommonAttributes, ExpressionEvaluatorFbName, AlarmManager.NamespacePrefix);
            }
        }

        /// <summary>
        /// The text returned here goes right after the VAR_INPUT block of IsTrue. The base adds
        /// nothing.
        /// </summary>
        protected virtual string MethodIsTrueAdditionalDeclarations()
        {
            return string.Empty;
        }

        /// <summary>
        /// The template subclass replaces this with an offset calculation followed by CASE on the
        /// shifted ID.
        /// </summary>
        protected virtual void MethodIsTrueCaseStatement(StringBuilder sb)
        {
            sb.AppendLine("CASE uiID OF");
        }

        /// <summary>
        /// This reads _lazyVariables, so it is complete only after MethodIsTrueImplementation has
        /// been built.
        /// </summary>
        private string MethodIsTrueDeclaration
        {
            get
            {
                var sb = new StringBuilder();
                sb.AppendFormat("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tuiID\t: {2}{3};\r\nEND_VAR\r\n{4}\r\n",
                    _context.CommonAttributes, METHOD_IS_TRUE, AlarmManager.NamespacePrefix, AlarmManager.ALARM_ID, MethodIsTrueAdditionalDeclarations());
                // With two lazy variables the method gets a VAR block declaring lazyVar1 and
                // lazyVar2 as __LAZY. With none, no block is written.
                if (_lazyVariables.Count > 0)
                {
                    sb.AppendLine("VAR");
                    foreach (string stLazy in _lazyVariables)
                    {
                        sb.AppendFormat("\t{0} : __LAZY;\r\n", stLazy);
                    }
                    sb.AppendLine("END_VAR");
                }
                return sb.ToString();
            }
        }

        /// <summary>One CASE branch per alarm with an expression observation: IsTrue := its condition.</summary>
        protected string MethodIsTrueImplementation
        {
            get
            {
                // The body is built once per generator instance. Later reads return the cached
                // text, so the lazy variables are not registered twice.
                if (_stMethodIsTrueImplementation == null)
                {
                    var sb = new StringBuilder();
                    IAlarm[] alarms = _context.AlarmGroup.Alarms;
                    bool bAny = false;
                    if (alarms != null)
                    {
                        // The CASE head is written before it is known whether any branch follows.
                        // If no alarm qualifies, the whole text is dropped at the end.
                        MethodIsTrueCaseStatement(sb);
                        IEditorPositionCalculator calculator = new EditorPositionCalculator();
                        // The loop index counts every alarm, including those skipped, so the
                        // editor position names the alarm's real row in the group's table.
                        for (int i = 0; i < alarms.Length; i++)
                        {
                            var observation = alarms[i].ObservationType as IExpressionObservation;
                            if (observation == null)
                            {
                                continue;
                            }
                            bAny = true;
                            EditorPosition tablePosition = calculator.CalculateEditorPosition(EmbeddedSubelement.Alarms, i, 0);
                            sb.AppendLine(Utils.GetErrorPositionPragma(alarms[i], AlarmProperty.ObservationType));
                            // The branch label is the alarm's member in the group enumeration,
                            // written as "EnumName.Member :".
                            sb.AppendFormat("{0}.{1} :\r\n", _context.Enum.EnumName, _context.Enum.GetEnumMemberName(alarms[i].ID));
                            try
                            {
                                sb.Append(GetCondition(observation, tablePosition));
                            }
                            catch (IncompleteConfigurationException)
                            {
                                sb.Append(_context.MessageGuidPragma);
                                sb.AppendLine(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
                            }
                        }
                        sb.AppendLine("END_CASE;");
                    }
                    // When no alarm had an expression observation, the CASE text built above is
                    // discarded and the cached result is empty.
                    _stMethodIsTrueImplementation = bAny ? sb.ToString() : string.Empty;
                }
                return _stMethodIsTrueImplementation;
            }
        }

        private string GetCondition(IExpressionObservation observation, EditorPosition tablePosition)
        {
            string stPragma = _context.MessageGuidPragma;
            var sb = new StringBuilder();
            var hysteresis = observation as IHysteresisSupportingObservation2;
            var lazyObservation = observation as IExpressionObservation3;
            // A hysteresis observation takes precedence over an IExpressionObservation3, and an
            // observation that is neither needs no lazy variables.
            int iLazy = hysteresis != null ? hysteresis.RequiredLazyVariables() : lazyObservation != null ? lazyObservation.RequiredLazyVariables() : 0;
            var lazyVariables = new List<string>();
            for (int i = 0; i < iLazy; i++)
            {
                // Names are numbered from the running total. If the first observation needs 2 and
                // the next needs 1, they get lazyVar1 and lazyVar2, then lazyVar3, so names never
                // repeat within the method.
                string stLazy = "lazyVar" + (_lazyVariables.Count + 1);
                // The names are registered before the observation generates code, so they stay
                // declared even if that call throws.
                _lazyVariables.Add(stLazy);
                lazyVariables.Add(stLazy);
            }
            string stCondition;
            if (hysteresis != null)
            {
                // The lazy variables are assigned before the condition that reads them is written.
                if (iLazy > 0)
                {
                    sb.AppendLine(hysteresis.GetLanguageModelAssignLazyVariables(stPragma, tablePosition, lazyVariables));
                }
                stCondition = hysteresis.GetHysteresisConsideringExpression(stPragma, tablePosition, lazyVariables);
            }
            else if (lazyObservation != null && iLazy > 0)
            {
                sb.AppendLine(lazyObservation.GetLanguageModelAssignLazyVariables(stPragma, tablePosition, lazyVariables));
                stCondition = lazyObservation.GetLanguageModelContribution(stPragma, tablePosition, lazyVariables);
            }
            else
            {
                stCondition = observation.GetLanguageModelContribution(stPragma, tablePosition);
            }
            sb.AppendFormat("\t{0}\r\n\t{1} := {2};\r\n", stPragma, METHOD_IS_TRUE, stCondition);
            return sb.ToString();
        }

        internal string GenerateCode(List<List<string>> codeTables)
        {
            // A group with no expression observations gets no evaluator POU, and an empty string
            // is returned.
            if (!ContainsCode)
            {
                return string.Empty;
            }
            var sw = new StringWriter();
            using (var xw = new XmlTextWriter(sw))
            {
                // The stored guid is both the POU's id and the pou-id of its method, which
                // attaches IsTrue to this FB.
                Guid pouGuid = _context.AlarmGroup.LanguageModelData.ExpressionEvaluatorGuid;
                xw.WriteStartElement("pou");
                xw.WriteAttributeString("id", pouGuid.ToString());
                xw.WriteAttributeString("name", ExpressionEvaluatorFbName);
                xw.WriteStartElement("interface");
                // WriteString escapes XML special characters, whereas the WriteRaw calls insert
                // the declaration and body text exactly as built.
                xw.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xw.WriteString(Utils.AttributeNoPrecompileChecks);
                xw.WriteRaw(ExpressionEvaluatorFbDeclaration);
                xw.WriteEndElement();
                xw.WriteStartElement("body");
                xw.WriteRaw(_context.MessageGuidPragma + ";\r\n");
                xw.WriteEndElement();
                xw.WriteEndElement();
                // The body is built before the declaration, which lists the lazy variables the conditions take.
                string stImplementation = MethodIsTrueImplementation;
                xw.WriteStartElement("method");
                xw.WriteAttributeString("id", _context.AlarmGroup.LanguageModelData.MethodIsTrueGuid.ToString());
                xw.WriteAttributeString("pou-id", pouGuid.ToString());
                xw.WriteAttributeString("name", METHOD_IS_TRUE);
                xw.WriteStartElement("interface");
                xw.WriteRaw(MethodIsTrueDeclaration);
                xw.WriteEndElement();
                // The implementation built above goes to the shared helper, which writes it into
                // the method element and codeTables.
                Utils.AddMethodImplementation(stImplementation, xw, codeTables);
                xw.WriteEndElement();
            }
            return sw.ToString();
        }
    }

    /// <summary>
    /// Adds nothing to the base, so a plain group's evaluator takes the ID unshifted.
    /// </summary>
    internal class ExpressionEvaluatorGenerator : ExpressionEvaluatorGeneratorBase
    {
        internal ExpressionEvaluatorGenerator(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }
    }

    /// <summary>For alarm group templates: the FB takes the template's instance and the offset of its alarm IDs
    /// (uiCountAlarms), as the template's change evaluator does.</summary>
    internal class ExpressionEvaluatorGeneratorAlarmTemplate : ExpressionEvaluatorGeneratorBase
    {
        internal ExpressionEvaluatorGeneratorAlarmTemplate(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }

        /// <summary>
        /// The group is read through the template interface to reach the instance and type names
        /// the declaration needs.
        /// </summary>
        private IAlarmGroupTemplateObject TemplateObject
        {
            get { return _context.AlarmGroup as IAlarmGroupTemplateObject; }
        }

        protected override string ExpressionEvaluatorFbDeclaration
        {
            get
            {
                // The extra inputs are a reference to the template's instance and the UINT count
                // that the alarm IDs are shifted by.
                return base.ExpressionEvaluatorFbDeclaration + string.Format("\r\nVAR_INPUT\r\n    {0} : REFERENCE TO {1};\r\n    {2} : UINT;\r\nEND_VAR\r\n",
                    TemplateObject.InstanceForAlarmDefinition, TemplateObject.TypeForAlarmDefinition, AlarmGroupTemplateSTCodeGenerator.FILL_ALARMS_COUNT_ALARMS);
            }
        }

        protected override string MethodIsTrueAdditionalDeclarations()
        {
            // A local variable that holds the shifted ID the CASE compares.
            return string.Format("VAR\r\n    {0}    : UINT;\r\nEND_VAR", "uiEnumWithOffset");
        }

        protected override void MethodIsTrueCaseStatement(StringBuilder sb)
        {
            // If the count input is 10 and uiID is 12, uiEnumWithOffset becomes 2, so the
            // enumeration labels are matched against the ID relative to the instance's offset.
            sb.AppendLine(string.Format("{0} := to_uint(uiID) - {1};", "uiEnumWithOffset", AlarmGroupTemplateSTCodeGenerator.FILL_ALARMS_COUNT_ALARMS));
            sb.AppendLine(string.Format("CASE {0} OF", "uiEnumWithOffset"));
        }
    }

    /// <summary>
    /// The FB a group instantiates so that an online change is refused while its alarms latch values: its
    /// declaration carries the signature flag that inhibits online change where the licensing has no online change,
    /// and it counts the group's latch variables.
    /// </summary>
    internal sealed class InhibitOnlineChangeGenerator
    {
        private readonly AlarmGroupHelperFBsContextSimple _context;

        internal InhibitOnlineChangeGenerator(AlarmGroupHelperFBsContextSimple context)
        {
            _context = context;
        }

        /// <summary>
        /// Group "Grp" gives "__Alm_Grp_InhibitOnlineChange", which is also the type of the
        /// instance the group FB declares.
        /// </summary>
        internal string InhibitOnlineChangeFbName
        {
            get { return string.Format("{0}{1}_InhibitOnlineChange", Utils.RTSAlarmsPrefix, _context.AlarmGroup.MetaObject.Name); }
        }

        /// <summary>
        /// The caller supplies the POU guid, unlike the expression evaluator, which reads its guid
        /// from stored data. With 3 latch variables the declaration holds "c_iCountLatchVariables :
        /// INT := 3;".
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables, string stPouGuid, int iCountLatchVariables, string stMessageGuidPragma)
        {
            var sw = new StringWriter();
            using (var xw = new XmlTextWriter(sw))
            {
                xw.WriteStartElement("pou");
                xw.WriteAttributeString("id", stPouGuid);
                xw.WriteAttributeString("name", InhibitOnlineChangeFbName);
                xw.WriteStartElement("interface");
                // Doubled braces become the literal hide attribute, and WriteString escapes the
                // declaration text for the XML.
                xw.WriteString(string.Format("{0}{1}{{attribute 'hide'}}\r\nFUNCTION_BLOCK {2}\r\nVAR CONSTANT\r\n\tc_iCountLatchVariables : INT := {3};\r\nEND_VAR\r\n",
                    _context.CommonAttributes, Utils.AttributeNoPrecompileChecks, InhibitOnlineChangeFbName, iCountLatchVariables));
                xw.WriteEndElement();
                xw.WriteStartElement("body");
                xw.WriteString(stMessageGuidPragma + ";\r\n");
                xw.WriteEndElement();
                xw.WriteEndElement();
            }
            return sw.ToString();
        }
    }
}

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>
    /// The FB of one notification action of an alarm class: it implements the alarm manager's IAlarmNotifiable, and
    /// its Execute method runs the action for the alarm handed in (itfAlarm). Subclasses give the action.
    /// </summary>
    internal abstract class AbstractNotifableSTCodeGenerator : IAlarmNotifableSTCodeGenerator
    {
        protected readonly IAlarmNotificationAction _alarmNotificationAction;
        protected readonly IAlarmNotifiable _alarmNotifiable;
        /// <summary>
        /// The action's row in the class's notification table, which GetErrorPositionPragma turns
        /// into an editor cell.
        /// </summary>
        protected readonly int _iIndex;
        protected readonly string _stMessageGuidPragma;
        /// <summary>
        /// The unique ID is part of FbName, and through it part of the POU's name-based guid.
        /// </summary>
        protected readonly string _stUniqueID;
        protected readonly string _stAlarmClassName;
        protected readonly OnlineChangeLicensing _onlineChangeLicensing;

        protected AbstractNotifableSTCodeGenerator(IAlarmNotificationAction alarmNotificationAction, IAlarmNotifiable alarmNotifiable, int iIndex,
            string stMessageGuidPragma, string stUniqueID, string stAlarmClassName, OnlineChangeLicensing onlineChangeLicensing)
        {
            _alarmNotificationAction = alarmNotificationAction;
            _alarmNotifiable = alarmNotifiable;
            _iIndex = iIndex;
            _stMessageGuidPragma = stMessageGuidPragma;
            _stUniqueID = stUniqueID;
            _stAlarmClassName = stAlarmClassName;
            _onlineChangeLicensing = onlineChangeLicensing;
        }

        /// <summary>The kind of notification, part of the FB's name.</summary>
        protected abstract string NotifiableType { get; }

        /// <summary>The action Execute runs.</summary>
        protected abstract string MethodExecuteImplementationAction { get; }

        /// <summary>
        /// Inserted right before METHOD Execute. It is empty by default.
        /// </summary>
        protected virtual string MethodExecuteAttributes
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Written directly after VAR in the Execute declaration, so any value brings its own line
        /// breaks. With the empty default the VAR block is empty.
        /// </summary>
        protected virtual string MethodExecuteLocalVariables
        {
            get { return string.Empty; }
        }

        public string FbName
        {
            // Class "Cls", kind "CallNotifiable" and unique ID "A1" give
            // "__Alm_Cls_CallNotifiable_A1".
            get { return string.Format("{0}{1}_{2}_{3}", Utils.RTSAlarmsPrefix, _stAlarmClassName, NotifiableType, _stUniqueID); }
        }

        public string GetInstanceName(int iIndex, string stClassName)
        {
            // This uses only its arguments, not the fields. Index 0 and class "Cls" give
            // "gen_CallNotifiable0_Cls" for a call notification.
            return string.Format("gen_{0}{1}_{2}", NotifiableType, iIndex, stClassName);
        }

        /// <summary>The error position of a cell of the action's row in the class's notification table.</summary>
        protected string GetErrorPositionPragma(AlarmNotificationActionProperty property, EditorPosition position)
        {
            // The column layout depends on the transitions of the action's state graph (as the alarm class reads it).
            APEnvironment.AlarmNotificationTableColumns.Initialize(_alarmNotificationAction.StateGraph.Transitions.Length);
            // The column index depends on the Initialize call above, so the two calls must stay in
            // this order.
            int iColumn = APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(property);
            // A negative column index is clamped to column 0 before the byte cast, so an unmapped
            // property points at the row's first cell.
            EditorPosition cell = Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationActions, _iIndex, (byte)Math.Max(0, iColumn));
            // The configuration language flag, the table cell and the caller's position are
            // combined with bitwise OR into a single position.
            return Utils.GetErrorPositionPragma(EditorPosition.AlarmConfigurationLanguage | cell | position);
        }

        public string GenerateCode(List<List<string>> codeTables)
        {
            var sw = new StringWriter();
            using (var xw = new XmlTextWriter(sw))
            {
                // The guid is derived from the plug-in guid and the FB name, so it stays the same
                // across builds and changes only when the name does.
                Guid pouGuid = PELTELOR.ElreVia.Core.LanguageModel.GuidHelper.CreateNameBasedGuid(AlarmConfigurationSTCodeGenerator.PLUGIN_GUID, FbName);
                xw.WriteStartElement("pou");
                xw.WriteAttributeString("id", pouGuid.ToString());
                xw.WriteAttributeString("name", FbName);
                xw.WriteStartElement("interface");
                // The FB's attributes come from the licensing defaults, and the FB always
                // implements the library's IAlarmNotifiable interface.
                xw.WriteString(string.Format("{0}{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IAlarmNotifiable\r\n",
                    _onlineChangeLicensing.DefaultAttributes, Utils.AttributeNoPrecompileChecks, FbName, AlarmManager.NamespacePrefix));
                xw.WriteEndElement();
                xw.WriteStartElement("body");
                xw.WriteString(_stMessageGuidPragma + ";\r\n");
                xw.WriteEndElement();
                xw.WriteEndElement();
                xw.WriteStartElement("method");
                // The method id is derived from the POU guid and "Execute", so it follows any
                // rename of the FB.
                xw.WriteAttributeString("id", PELTELOR.ElreVia.Core.LanguageModel.GuidHelper.CreateNameBasedGuid(pouGuid, "Execute").ToString());
                xw.WriteAttributeString("pou-id", pouGuid.ToString());
                xw.WriteAttributeString("name", "Execute");
                xw.WriteStartElement("interface");
                // The declaration gives Execute a single input, itfAlarm, which the subclasses'
                // actions pass on.
                xw.WriteString(string.Format("{0}{1}METHOD Execute\r\nVAR_INPUT\r\n\titfAlarm : {2}IAlarm;\r\nEND_VAR\r\nVAR{3}\r\nEND_VAR\r\n",
                    _onlineChangeLicensing.DefaultAttributes, MethodExecuteAttributes, AlarmManager.NamespacePrefix, MethodExecuteLocalVariables));
                xw.WriteEndElement();
                // The subclass's action text becomes the method body through the shared helper,
                // which also records it in codeTables.
                Utils.AddMethodImplementation(MethodExecuteImplementationAction, xw, codeTables);
                xw.WriteEndElement();
            }
            return sw.ToString();
        }
    }

    /// <summary>Calls a function block instance with the alarm, and its additional parameter structure where one is set.</summary>
    internal sealed class CallNotifableSTCodeGenerator : AbstractNotifableSTCodeGenerator
    {
        private readonly CallNotifiable _callNotifiable;

        internal CallNotifableSTCodeGenerator(CallNotifiable callNotifiable, IAlarmNotificationAction alarmNotificationAction, int iIndex,
            string stMessageGuidPragma, string stUniqueID, string stAlarmClassName, OnlineChangeLicensing onlineChangeLicensing)
            : base(alarmNotificationAction, callNotifiable, iIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName, onlineChangeLicensing)
        {
            _callNotifiable = callNotifiable;
        }

        protected override string NotifiableType
        {
            get { return "CallNotifiable"; }
        }

        protected override string MethodExecuteImplementationAction
        {
            get
            {
                // Every line of the action carries the error position of the Details column, so
                // compiler errors point at that cell.
                string stPragma = GetErrorPositionPragma(AlarmNotificationActionProperty.Details, EditorPosition.Undefined);
                if (string.IsNullOrEmpty(_callNotifiable.FunctionblockInstance))
                {
                    return string.Format("{0}\t{1}\r\n{2}\r\n", _stMessageGuidPragma, stPragma, Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error));
                }
                var sb = new StringBuilder();
                IStructureComponentAssignment[] components = _callNotifiable.StructureComponents;
                // When the structure components are null, only the call below is written.
                if (components != null)
                {
                    foreach (IStructureComponentAssignment component in components)
                    {
                        // Components with an empty value are skipped, so they get no assignment in
                        // the generated code.
                        if (!string.IsNullOrEmpty(component.RValue))
                        {
                            // Instance "fbNotify", structure "stParams", member "iLevel" and value
                            // "5" give "fbNotify.stParams.iLevel := 5;", written before the call.
                            sb.AppendFormat("{0}\t{1}{2}.{3}.{4} := {5};\r\n", _stMessageGuidPragma, stPragma, _callNotifiable.FunctionblockInstance,
                                _callNotifiable.AdditionalParameterStructure, component.LValue, component.RValue);
                        }
                    }
                }
                // The call always comes last, after all the structure assignments, and passes the
                // alarm on unchanged.
                sb.AppendFormat("{0}\t{1}{2}(itfAlarm := itfAlarm);", _stMessageGuidPragma, stPragma, _callNotifiable.FunctionblockInstance);
                return sb.ToString();
            }
        }
    }

    /// <summary>Starts a program on the controller with the action's parameters.</summary>
    internal sealed class ExecuteNotifableSTCodeGenerator : AbstractNotifableSTCodeGenerator
    {
        private readonly ExecuteNotifiable _executeNotifiable;

        internal ExecuteNotifableSTCodeGenerator(ExecuteNotifiable executeNotifiable, IAlarmNotificationAction alarmNotificationAction, int iIndex,
            string stMessageGuidPragma, string stUniqueID, string stAlarmClassName, OnlineChangeLicensing onlineChangeLicensing)
            : base(alarmNotificationAction, executeNotifiable, iIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName, onlineChangeLicensing)
        {
            _executeNotifiable = executeNotifiable;
        }

        protected override string NotifiableType
        {
            get { return "ExecuteNotifiable"; }
        }

        protected override string MethodExecuteImplementationAction
        {
            get
            {
                string stPragma = GetErrorPositionPragma(AlarmNotificationActionProperty.Details, EditorPosition.Undefined);
                if (string.IsNullOrEmpty(_executeNotifiable.Executable))
                {
                    return string.Format("{0}\t{1}\r\n{2}\r\n", _stMessageGuidPragma, stPragma, Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error));
                }
                // Null parameters are treated as none, which gives an empty second string.
                string[] parameters = _executeNotifiable.Parameters ?? new string[0];
                // Parameters are joined with single spaces, and each quote becomes $' as the ST
                // string escape. Executable "run'me" with parameters "-a" and "x" gives
                // Execute('run$'me', '-a x', itfAlarm).
                return string.Format("{0}\t{1}{2}Execute('{3}', '{4}', itfAlarm);", _stMessageGuidPragma, stPragma, AlarmManager.NamespacePrefix,
                    _executeNotifiable.Executable.Replace("'", "$'"), string.Join(" ", parameters).Replace("'", "$'"));
            }
        }
    }
}
