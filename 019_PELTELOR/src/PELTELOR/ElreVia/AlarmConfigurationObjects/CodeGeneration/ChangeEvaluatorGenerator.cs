/*
 * Generates structured-text source, wrapped in XML, for a per-alarm-group change-evaluator
 * function block and its HasChanged method, and defines a persisted object holding the GUIDs of
 * generated items. GenerateCode drives everything: it first asks for the cached HasChanged body,
 * then writes the FB declaration, the FB body and the method into one XML string. All three code
 * pieces walk the group's alarms in the same order and number only alarms whose observation type
 * is DataSourceType, so bInitializedN, prevValN and curValN line up by that shared counter. A
 * template subclass adds reference inputs and shifts the alarm ID by an offset before the CASE.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    #region AlarmConfigurationLanguageModelData
    /// <summary>
    /// Persisted container of GUIDs, one per generated item; each field receives a new Guid at
    /// construction and carries its serialized name and storage version in attributes.
    /// </summary>
    [TypeGuid("{9629E84E-106C-4356-9207-C214A88A8615}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmConfigurationLanguageModelData : GenericObject2
    {
        [DefaultSerializationAttribute("FbInstanceGuid"), StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _fbInstanceGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("FB_InitGuid"), StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _methodFB_InitGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("FB_ExitGuid"), StorageVersion("3.5.6.0"), StorageIgnorable()]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _methodFB_ExitGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("FB_ReinitGuid"), StorageVersion("3.5.6.0"), StorageIgnorable()]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _methodFB_ReinitGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("GetStorageGuid"), StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _methodGetStorageGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("HasStorageGuid"), StorageVersion("3.5.1.0"), StorageIgnorable()]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _methodHasStorageGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("GVLGuid"), StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _gvlGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("AlarmgroupIDEnumGuid"), StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _alarmgroupIDEnumGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("AlarmgroupInternalIDEnumGuid"), StorageVersion("3.5.3.0"), StorageIgnorable()]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _alarmgroupInternalIDEnumGuid = Guid.NewGuid();
        [DefaultSerializationAttribute("AlarmclassInternalIDEnumGuid"), StorageVersion("3.5.3.0"), StorageIgnorable()]
        [DefaultDuplication(DuplicationMethod.NewGuid)]
        private Guid _alarmclassInternalIDEnumGuid = Guid.NewGuid();

        internal Guid FbInstanceGuid
        {
            get { return _fbInstanceGuid; }
        }

        internal Guid MethodFB_InitGuid
        {
            get { return _methodFB_InitGuid; }
        }

        internal Guid MethodFB_ReinitGuid
        {
            get { return _methodFB_ReinitGuid; }
        }

        internal Guid MethodFB_ExitGuid
        {
            get { return _methodFB_ExitGuid; }
        }

        internal Guid MethodGetStorageGuid
        {
            get { return _methodGetStorageGuid; }
        }

        internal Guid MethodHasStorageGuid
        {
            get { return _methodHasStorageGuid; }
        }

        internal Guid GVLGuid
        {
            get { return _gvlGuid; }
        }

        internal Guid AlarmgroupIDEnumGuid
        {
            get { return _alarmgroupIDEnumGuid; }
        }

        internal Guid AlarmgroupInternalIDEnumGuid
        {
            get { return _alarmgroupInternalIDEnumGuid; }
        }

        internal Guid AlarmclassInternalIDEnumGuid
        {
            get { return _alarmclassInternalIDEnumGuid; }
        }
    }
    #endregion

    #region ChangeEvaluatorGeneratorBase
    /// <summary>
    /// Builds the change-evaluator code pieces from the shared context; subclasses alter the FB
    /// declaration, extra method locals and the CASE header through the virtual members.
    /// </summary>
    internal abstract class ChangeEvaluatorGeneratorBase : OriginalDataSourceTypeGenerator
    {
        /// <summary>
        /// Types accepted by the generated hastype check; the long date/time types in the next
        /// array are appended only from compiler 3.5.17 on.
        /// </summary>
        private static readonly string[] SUPPORTED_TYPES = new string[]{ "LREAL", "REAL",
                                                                         "LINT", "DINT", "INT", "SINT",
                                                                         "ULINT", "UDINT", "UINT", "USINT",
                                                                         "TIME",
                                                                         "LWORD", "DWORD", "WORD", "BYTE",
                                                                         "BOOL", "DATE_AND_TIME", "DATE", "TIME_OF_DAY" };
        private static readonly string[] SUPPORTED_TYPES_LTYPES = new string[]{ "LDATE_AND_TIME",
                                                                                "LDATE",
                                                                                "LTIME_OF_DAY",
                                                                                "LTIME" };
        
        protected const string METHOD_HAS_CHANGED = "HasChanged";

        /// <summary>
        /// Composite format string with {0} standing for the watched variable; it stays null below
        /// compiler 3.5.11, where it is also never read.
        /// </summary>
        private string _stTypeCheckPragma;
        protected readonly AlarmGroupHelperFBsContext _context;
        /// <summary>
        /// Cache for MethodHasChangedImplementation; null means not yet built, while an empty
        /// string is a valid cached result.
        /// </summary>
        protected string _stMethodHasChangedImplementation;

        /// <summary>
        /// From compiler 3.5.11 on, builds an OR-chain of hastype tests once. With types LREAL and
        /// REAL it yields "{{IF NOT((hastype (variable: {0}, LREAL)) OR (hastype (variable: {0},
        /// REAL)))}}"; the doubled braces turn into single ones when the string is later passed to
        /// string.Format.
        /// </summary>
        protected ChangeEvaluatorGeneratorBase(AlarmGroupHelperFBsContext context)
            : base()
        {
            _context = context;

            if (CompilerVersions.GE_V35_11)
            {
                StringBuilder stTypeCheckPragma = new StringBuilder();
                List<string> lstSupportedTypes = new List<string>();
                lstSupportedTypes.AddRange(ChangeEvaluatorGeneratorBase.SUPPORTED_TYPES);
                if (CompilerVersions.GE_V35_17)
                {
                    lstSupportedTypes.AddRange(ChangeEvaluatorGeneratorBase.SUPPORTED_TYPES_LTYPES);
                }
                string[] supportedTypes = lstSupportedTypes.ToArray();
                stTypeCheckPragma.Append("{{IF NOT(");
                for (int i = 0; i < supportedTypes.Length; i++)
                {
                    // The separator goes before every term except the first, so no trailing OR is
                    // produced.
                    if (0 < i)
                    {
                        stTypeCheckPragma.Append(" OR ");
                    }
                    stTypeCheckPragma.Append("(hastype (variable: {0}, ").Append(supportedTypes[i]).Append("))");
                }
                stTypeCheckPragma.Append(")}}");
                _stTypeCheckPragma = stTypeCheckPragma.ToString();
            }
        }

        /// <summary>
        /// True only when the HasChanged body is non-empty, which matches the condition
        /// GenerateCode uses to skip output.
        /// </summary>
        internal bool ContainsCode
        {
            get
            {
                return !string.IsNullOrEmpty(this.MethodHasChangedImplementation);
            }
        }

        /// <summary>
        /// For an alarm group named Motor this yields __Alm_Motor_ChangeEvaluator.
        /// </summary>
        internal string ChangeEvaluatorFbName
        {
            get
            {
                return string.Format("{0}{1}_ChangeEvaluator", "__Alm_", _context.AlarmGroup.MetaObject.Name);
            }
        }

        /// <summary>
        /// Declares one static BOOL flag and one lazy previous-value variable per DataSourceType
        /// alarm, plus current-value variables from compiler 3.5.13 on. Example: alarms
        /// [DataSource, other, DataSource] produce bInitialized1, bInitialized2, prevVal1,
        /// prevVal2; the skipped alarm consumes no number.
        /// </summary>
        protected virtual string ChangeEvaluatorFbDeclaration
        {
            get
            {
                string declOriginalAlarmVars = string.Empty;
                string declPrevValVars = string.Empty;
                string declCurValVars = string.Empty;
                StringBuilder VarDeclOriginalAlarmVars = new StringBuilder();
                StringBuilder VarDeclPrevValVars = new StringBuilder();
                StringBuilder VarDeclCurValVars = new StringBuilder();
                int nIndex = 0;
                IAlarm[] alarmGroupMembers = _context.AlarmGroup.Alarms;
                if (null != alarmGroupMembers)
                {
                    for (int i = 0; i < alarmGroupMembers.Length; i++)
                    {
                        IObservationType ocType = alarmGroupMembers[i].ObservationType;
                        if (null != ocType && ObservationType.DataSourceType == ocType.Type)
                        {
                            // Counting starts at 1 and advances only for qualifying alarms; the
                            // body and HasChanged rely on the same numbering.
                            nIndex++;
                            VarDeclOriginalAlarmVars.AppendFormat("\tbInitialized{0} : BOOL;\n", nIndex);
                            VarDeclPrevValVars.AppendFormat("\tprevVal{0} : __LAZY;\n", nIndex);
                            VarDeclCurValVars.AppendFormat("\tcurVal{0} : __LAZY;\n", nIndex);
                        }
                    }
                }
                declOriginalAlarmVars = VarDeclOriginalAlarmVars.ToString();
                declPrevValVars = VarDeclPrevValVars.ToString();
                declCurValVars = VarDeclCurValVars.ToString();

                StringBuilder stbDeclaration = new StringBuilder();
                stbDeclaration.AppendFormat("{{implicit on}}\r\n{0}\r\n{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IChangeEvaluator\r\n{{implicit off}}\r\nVAR_STAT\r\n\t{4}\r\n\t{5}\r\n"
                                            , CompatibilityOriginalDataserverTypeAttribute
                                            , _context.CommonAttributes
                                            , this.ChangeEvaluatorFbName, "AlarmManager."
                                            , declOriginalAlarmVars, declPrevValVars);
                // curVal variables are declared under the same compiler condition under which
                // HasChanged assigns them, so the two stay consistent.
                if (CompilerVersions.GE_V35_13)
                {
                    stbDeclaration.AppendFormat("\t{0}\r\n", declCurValVars);
                }
                stbDeclaration.AppendLine("END_VAR");

                return stbDeclaration.ToString();
            }
        }

        protected string ChangeEvaluatorFbImplementation
        {
            get
            {
                string declOriginalAlarmVars = string.Empty;
                StringBuilder StImpl = new StringBuilder();
                IAlarm[] alarmGroupMembers = _context.AlarmGroup.Alarms;
                int nIndex = 0;

                if (null != alarmGroupMembers)
                {
                    for (int i = 0; i < alarmGroupMembers.Length; i++)
                    {
                        IObservationType ocType = alarmGroupMembers[i].ObservationType;
                        if (null != ocType && ObservationType.DataSourceType == ocType.Type)
                        {
                            // The counter is raised before Details is read, so a failing alarm
                            // still consumes its number and later alarms keep their declared
                            // indices.
                            nIndex++;
                            string sPragma = GetErrorPositionPragma(alarmGroupMembers[i]);
                            try
                            {
                                StImpl.AppendFormat("{0}\r\nprevVal{2} := {1}{3};\r\n"
                                                    , _context.MessageGuidPragma
                                                    , sPragma, nIndex
                                                    , ((IConfigurable)ocType).Details);
                            }
                            catch (IncompleteConfigurationException)
                            {
                                StImpl.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
                            }
                        }
                    }
                }
                declOriginalAlarmVars = StImpl.ToString();

                return string.Format("{0}{1}\n", _context.MessageGuidPragma, declOriginalAlarmVars);
            }
        }

        /// <summary>
        /// Builds the HasChanged header: a BOOL result and an input uiID of type
        /// AlarmManager.ALARM_ID, followed by any locals the subclass adds. From 3.5.13 on it is
        /// marked use_instance_lazy and exempt from precompile checks.
        /// </summary>
        private string MethodHasChangedDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (CompilerVersions.GE_V35_13)
                {
                    sb.AppendLine("{attribute 'use_instance_lazy'}");
                    sb.AppendLine(Utils.AttributeNoPrecompileChecks);
                }
                string strAdditionalDeclarations = this.MethodHasChangedAdditionalDeclarations();
                sb.AppendFormat("{0}METHOD {1} : BOOL\r\nVAR_INPUT\r\n\tuiID\t: {2}{3};\r\nEND_VAR\r\n{4}\r\n"
                                , _context.CommonAttributes
                                , ChangeEvaluatorGeneratorBase.METHOD_HAS_CHANGED
                                , "AlarmManager.", "ALARM_ID"
                                , strAdditionalDeclarations);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Hook for extra local declarations placed after VAR_INPUT; the base adds none.
        /// </summary>
        protected virtual string MethodHasChangedAdditionalDeclarations()
        {
            return string.Empty;
        }

        /// <summary>
        /// Hook that writes the CASE header; the template subclass replaces it to switch on an
        /// offset ID.
        /// </summary>
        protected virtual void MethodHasChangedCaseStatement(StringBuilder sb)
        {
            sb.AppendLine("CASE uiID OF");
        }

        /// <summary>
        /// Built on first access and cached. If Alarms is null the result is empty, so ContainsCode
        /// is false and GenerateCode emits nothing; an empty alarm array still yields a CASE with
        /// no branches. Later changes to the group do not rebuild the cached text within the same
        /// instance.
        /// </summary>
        protected virtual string MethodHasChangedImplementation
        {
            get
            {
                if (null == _stMethodHasChangedImplementation)
                {
                    StringBuilder stbImpl = new StringBuilder();
                    IAlarm[] alarmGroupMembers = _context.AlarmGroup.Alarms;

                    if (null != alarmGroupMembers)
                    {
                        string enumName = _context.Enum.EnumName;
                        this.MethodHasChangedCaseStatement(stbImpl);
                        int nIndex = 0;
                        for (int i = 0; i < alarmGroupMembers.Length; i++)
                        {
                            IObservationType ocType = alarmGroupMembers[i].ObservationType;
                            if (null != ocType && ObservationType.DataSourceType == ocType.Type)
                            {
                                stbImpl.AppendLine(Utils.GetErrorPositionPragma(alarmGroupMembers[i], AlarmProperty.ObservationType));
                                // Each branch label is the group enum's member for the alarm ID,
                                // for example MyEnum.Member : where MyEnum stands for the
                                // context's enum name.
                                stbImpl.AppendLine(string.Format("{0}.{1} : ", enumName, _context.Enum.GetEnumMemberName(alarmGroupMembers[i].ID)));
                                string pragma = GetErrorPositionPragma(alarmGroupMembers[i]);
                                try
                                {
                                    // The increment comes before any Details access for the same
                                    // alignment reason as in the FB body.
                                    nIndex++;
                                    string strChangeCheck = string.Empty;
                                    // The type check is emitted only when alarm storage is
                                    // configured on the group and the compiler is at least 3.5.11.
                                    // It raises a compile warning when the watched variable's type
                                    // is not in the supported list.
                                    if (CompilerVersions.GE_V35_11 && _context.AlarmGroup.IsAlarmStorageConfigured())
                                    {
                                        StringBuilder stb = new StringBuilder();
                                        stb.AppendLine(string.Format(_stTypeCheckPragma, ((IConfigurable)ocType).Details));
                                        stb.AppendLine(Utils.GetCompileWarningPragma(string.Format(Strings.InvalidChangeVarType_Error, ((IConfigurable)ocType).Details)));
                                        stb.AppendLine("{END_IF}");
                                        strChangeCheck = stb.ToString();
                                    }
                                    string curValVar;
                                    if (CompilerVersions.GE_V35_13)
                                    {
                                        stbImpl.AppendFormat("curVal{0} := {1}{2};", nIndex, pragma, ((IConfigurable)ocType).Details);
                                        curValVar = string.Format("curVal{0}", nIndex);
                                    }
                                    else
                                    {
                                        curValVar = string.Format("{0}{1}", pragma, ((IConfigurable)ocType).Details);
                                    }
                                    // Generated logic per alarm: the first call only sets
                                    // bInitializedN and leaves HasChanged unassigned, and every
                                    // call then stores the current value into prevValN. Example:
                                    // prevVal1 = 5 and curVal1 = 7 gives HasChanged TRUE and
                                    // prevVal1 becomes 7; an unchanged value on the next call
                                    // gives FALSE.
                                    stbImpl.AppendFormat("IF bInitialized{0} THEN\r\n\t\t{1}\r\n\t\tHasChanged := prevVal{0} <> {2};\r\n\tELSE\r\n\t\tbInitialized{0} := TRUE;\r\n\tEND_IF\r\n\t{1}\r\n\tprevVal{0} := {2};\r\n    {3}\r\n"
                                                        , nIndex, _context.MessageGuidPragma, curValVar, strChangeCheck);
                                }
                                catch (IncompleteConfigurationException ex)
                                {
                                    stbImpl.Append(_context.MessageGuidPragma);
                                    if (EditorPosition.Undefined != ex.EditorPosition)
                                    {
                                        long pos = (long)ex.EditorPosition;
                                        stbImpl.Append(Utils.GetErrorPositionPragma((EditorPosition)pos));
                                    }
                                    stbImpl.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
                                }
                            }
                        }
                        // END_CASE is written only when the alarm array exists, so it always pairs
                        // with the CASE header written above.
                        stbImpl.AppendLine("END_CASE;");
                    }
                    _stMethodHasChangedImplementation = stbImpl.ToString();
                }
                return _stMethodHasChangedImplementation;
            }
        }

        protected AbstractAlarmGroupObject AlarmGroupObject
        {
            get { return _context.AlarmGroup; }
        }

        /// <summary>
        /// Points compiler messages at the observation-type cell of the alarm's row in the alarm
        /// table. The cell position comes from the alarm ID's hash and the column index, narrowed
        /// to a byte, and is combined with the AlarmConfigurationLanguage flag.
        /// </summary>
        protected string GetErrorPositionPragma(IAlarm alarm)
        {
            EditorPositionCalculator calc = new EditorPositionCalculator();
            int colObservation = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.ObservationType);
            EditorPosition pos = ((IEditorPositionCalculator)calc).CalculateEditorPosition(EmbeddedSubelement.Alarms, alarm.ID.GetHashCode(), (byte)colObservation);
            return Utils.GetErrorPositionPragma(EditorPosition.AlarmConfigurationLanguage | pos);
        }

        /// <summary>
        /// Returns an empty string when there is no HasChanged body. Otherwise it writes a pou
        /// element holding the FB interface and body, followed by a method element that refers back
        /// to the pou through pou-id. codeTables is passed unchanged to
        /// Utils.AddMethodImplementation.
        /// </summary>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            if (string.IsNullOrEmpty(this.MethodHasChangedImplementation))
            {
                return string.Empty;
            }

            System.IO.StringWriter sw = null;
            System.Xml.XmlTextWriter xw = null;
            try
            {
                sw = new System.IO.StringWriter();
                xw = new System.Xml.XmlTextWriter(sw);
                xw.WriteStartElement("pou");
                // The pou id and the method's pou-id both come from ChangeEvaluatorGuid, which is
                // what ties the method to its block.
                xw.WriteAttributeString("id", _context.AlarmGroup.LanguageModelData.ChangeEvaluatorGuid.ToString());
                xw.WriteAttributeString("name", this.ChangeEvaluatorFbName);
                xw.WriteStartElement("interface");
                xw.WriteString(CompatibilityDataserverHiddenItemAttribute);
                xw.WriteString(Utils.AttributeNoPrecompileChecks);
                xw.WriteRaw(this.ChangeEvaluatorFbDeclaration);
                xw.WriteEndElement();
                xw.WriteStartElement("body");
                xw.WriteRaw(this.ChangeEvaluatorFbImplementation);
                xw.WriteEndElement();
                xw.WriteEndElement(); /* pou */
                xw.WriteStartElement("method");
                xw.WriteAttributeString("id", _context.AlarmGroup.LanguageModelData.MethodHasChangedGuid.ToString());
                xw.WriteAttributeString("pou-id", _context.AlarmGroup.LanguageModelData.ChangeEvaluatorGuid.ToString());
                xw.WriteAttributeString("name", ChangeEvaluatorGeneratorBase.METHOD_HAS_CHANGED);
                xw.WriteStartElement("interface");
                xw.WriteRaw(this.MethodHasChangedDeclaration);
                xw.WriteEndElement();                
                Utils.AddMethodImplementation(this.MethodHasChangedImplementation, xw, codeTables);
                xw.WriteEndElement(); /* method */
            }
            finally
            {
                if (xw != null)
                {
                    xw.Close();
                }
            
                if (sw != null)
                {
                    sw.Close();
                }
            }
            return sw.ToString();
        }
    }
    #endregion

    #region ChangeEvaluatorGenerator
    /// <summary>
    /// Plain alarm groups use the base generation unchanged.
    /// </summary>
    internal class ChangeEvaluatorGenerator : ChangeEvaluatorGeneratorBase
    {
        #region ctor
        internal ChangeEvaluatorGenerator(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }
        #endregion
    }
    #endregion

    #region ChangeEvaluatorGeneratorAlarmTemplate
    /// <summary>
    /// For alarm-group templates, adds inputs that pass in the instance used for alarm definitions
    /// and the alarm count, and maps incoming IDs by that count.
    /// </summary>
    internal class ChangeEvaluatorGeneratorAlarmTemplate : ChangeEvaluatorGeneratorBase
    {
        #region ctor
        internal ChangeEvaluatorGeneratorAlarmTemplate(AlarmGroupHelperFBsContext context)
            : base(context)
        {
        }
        #endregion

        #region properties
        internal IAlarmGroupTemplateObject TemplateObject
        {
            // Null when the context's alarm group does not implement IAlarmGroupTemplateObject.
            get { return _context.AlarmGroup as IAlarmGroupTemplateObject; }
        }

        /// <summary>
        /// Appends a second VAR_INPUT section after the base declaration's END_VAR: a reference to
        /// the template's instance-for-definition type, and uiCountAlarms as UINT.
        /// </summary>
        protected override string ChangeEvaluatorFbDeclaration
        {
            get
            {
                string baseDecl = base.ChangeEvaluatorFbDeclaration;
                string strTypeForInstanceForNames = TemplateObject.TypeForAlarmDefinition;
                string strInstanceForNamesName = TemplateObject.InstanceForAlarmDefinition;

                return baseDecl + string.Format("\r\nVAR_INPUT\r\n    {0} : REFERENCE TO {1};\r\n    {2} : UINT;\r\nEND_VAR\r\n"
                                                , strInstanceForNamesName
                                                , strTypeForInstanceForNames
                                                , "uiCountAlarms");
            }
        }

        /// <summary>
        /// Declares the local that holds the shifted alarm ID used by the CASE below.
        /// </summary>
        protected override string MethodHasChangedAdditionalDeclarations()
        {
            return string.Format("VAR\r\n    {0}    : UINT;\r\nEND_VAR"
                                 , "uiEnumWithOffset");
        }

        /// <summary>
        /// Subtracts uiCountAlarms from the incoming ID before branching. With uiCountAlarms = 10,
        /// an incoming uiID of 12 selects the branch for enum value 2.
        /// </summary>
        protected override void MethodHasChangedCaseStatement(StringBuilder sb)
        {
            sb.AppendLine(string.Format("{0} := to_uint(uiID) - {1};"
                                       , "uiEnumWithOffset"
                                       , "uiCountAlarms"));
            sb.AppendLine(string.Format("CASE {0} OF", "uiEnumWithOffset"));
        }
        #endregion
    }
    #endregion
}
