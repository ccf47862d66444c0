/*
 * Turns an alarm table or alarm banner element into generated Structured Text source for its
 * complex element call. Initialize reads the element's settings through an optional delegate and
 * then builds filter and code-provider objects in fields. The three Generate methods only combine
 * the declaration, initialization and parameter strings those objects expose. The results are a
 * function block declaration, the signature of its init method, and that method's body, which is a
 * CASE dispatch over element call types. Initialize must run before any Generate method, because
 * every provider field is null until then.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
    /// <summary>
    /// Plugs into complex element code generation. It keeps per-element state between Initialize
    /// and the Generate calls, so one instance serves one element.
    /// </summary>
    internal sealed class AlarmTableComplexElementCallHMI : IComplexElementInitializationProvider
    {
        /// <summary>
        /// Data source name given at construction and handed unchanged to every provider that takes
        /// one.
        /// </summary>
        private string _stDataSource;
        private ILibraryIdentifiers _identifiers;
        private string _stFbName;
        /// <summary>
        /// Null when the environment cannot create a delegate. Initialize then keeps its built-in
        /// defaults for filters, priorities and row count.
        /// </summary>
        private IAlarmTableComplexElementDelegate2 _alarmTableComplexElementDelegate;
        private AlarmFilterCriterion _alarmClassFilter;
        private AlarmFilterCriterion _alarmGroupsFilter;
        private ApplicationFilter _applicationFilter;
        private AlarmMetaObjectStubCodeProvider _alarmMetaObjectStubCodeProvider;
        /// <summary>
        /// Priority bounds are emitted as decimal literals for usiPriorityFrom and usiPriorityTo.
        /// The defaults 0 and 255 cover the whole byte range, so no priority is filtered out.
        /// </summary>
        private byte _byPriorityFrom;
        private byte _byPriorityTo;
        /// <summary>
        /// Row count passed to the line-break provider. It defaults to 1 when no delegate supplies
        /// a value.
        /// </summary>
        private int _iMaximumNumberOfVisibleRows;
        private AutoLinebreakStuffCodeProvider _autoLinebreakStuffCodeProvider;
        private DataSourceCodeProvider _dataSourceCodeProvider;
        private AlarmConfigurationCodeProvider _alarmConfigurationCodeProvider;
        private MonitoredStateVariablesCodeProvider _monitoredStateVariablesCodeProvider;
        /// <summary>
        /// True only when the element name is exactly "AlarmBanner", compared case-sensitively. It
        /// chooses the banner callback type and drops the storage-related CASE branches.
        /// </summary>
        private bool _bAlarmBanner;

        /// <summary>
        /// Stores only the identifiers and the data source name. All other fields stay null or zero
        /// until Initialize runs.
        /// </summary>
        internal AlarmTableComplexElementCallHMI(ILibraryIdentifiers identifiers, string stDataSource)
        {
            _identifiers = identifiers;
            _stDataSource = stDataSource;            
        }

        /// <summary>
        /// Resets the priority and row defaults on every call, so a reused instance does not keep
        /// values from an earlier element. It then builds the filters before the providers that
        /// depend on the application filter.
        /// </summary>
        public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
        {
            _stFbName = stFbName;
            string alarmClasses = null;
            string alarmGroups = null;
            string alarmFilterMode = String.Empty;

            _byPriorityFrom  = 0;
            _byPriorityTo    = 255;
            _iMaximumNumberOfVisibleRows = 1;
            // Any failure to create the delegate shows up as null here, not as an exception
            // handled in this method.
            _alarmTableComplexElementDelegate = APEnvironment.TryCreateAlarmTableComplexElementDelegate();

            if (_alarmTableComplexElementDelegate != null)
            {
                // The delegate has to be initialized with the element before its getters are read.
                // Otherwise the class, group, mode, priority and row values would not belong to
                // this element.
                _alarmTableComplexElementDelegate.Initialize(elem);

                alarmClasses = _alarmTableComplexElementDelegate.GetAlarmClasses();
                alarmGroups = _alarmTableComplexElementDelegate.GetAlarmGroups();
                // One filter mode string is shared by the class filter and the group filter.
                alarmFilterMode = _alarmTableComplexElementDelegate.GetAllValue();

                _byPriorityFrom = _alarmTableComplexElementDelegate.GetPriorityFrom();
                _byPriorityTo = _alarmTableComplexElementDelegate.GetPriorityTo();
                _iMaximumNumberOfVisibleRows = _alarmTableComplexElementDelegate.GetMaximumNumberOfVisibleRows();

            }

            // ElementName is dereferenced without a check. The comparison uses ordinal equality,
            // so "alarmbanner" counts as a table.
            _bAlarmBanner = (elem.ElementName.Equals("AlarmBanner")); 

            // This single negated flag drives both the providers built below and the conditional
            // CASE branches in GenerateInitFbInitializeImplementation.
            bool bNotAlarmBanner = !_bAlarmBanner;

            _alarmClassFilter = new AlarmFilterCriterion("AlarmClasses", alarmClasses, alarmFilterMode, bNotAlarmBanner);
            _alarmGroupsFilter = new AlarmFilterCriterion("AlarmGroups", alarmGroups, alarmFilterMode, bNotAlarmBanner);
            // Built before the providers because its Application value is passed to four of them.
            _applicationFilter = new ApplicationFilter(elem);

            _alarmMetaObjectStubCodeProvider = new AlarmMetaObjectStubCodeProvider(_identifiers, _stDataSource, _applicationFilter.Application, bNotAlarmBanner);
            _autoLinebreakStuffCodeProvider=new AutoLinebreakStuffCodeProvider(_identifiers,_iMaximumNumberOfVisibleRows,_stDataSource,_applicationFilter.Application);
            _dataSourceCodeProvider = new DataSourceCodeProvider(_stDataSource);

            _alarmConfigurationCodeProvider = new AlarmConfigurationCodeProvider(_identifiers, _stDataSource, _applicationFilter.Application);
            _monitoredStateVariablesCodeProvider = new MonitoredStateVariablesCodeProvider(_stDataSource, _applicationFilter.Application);
        }

        /// <summary>
        /// Builds a FUNCTION_BLOCK that extends the complex element call base and implements the
        /// call interface. Its VAR block holds the callback instance plus ten provider
        /// declarations, and its VAR CONSTANT block holds seven constants.
        /// </summary>
        public string GenerateInitFbDeclaration()
        {
            // Banners get a different generated-code callback type. The rest of the declaration is
            // identical for tables and banners.
            string stVisuFbAlarmTableGeneratedCodeCallbackServiceBasedName = _identifiers.AlarmTableIdentifiers.VisuFbAlarmTableGeneratedCodeCallbackServiceBased;
            if (_bAlarmBanner)
                    stVisuFbAlarmTableGeneratedCodeCallbackServiceBasedName = _identifiers.AlarmTableIdentifiers.VisuFbAlarmBannerGeneratedCodeCallbackServiceBased;

            string stFilterDataDeclaration = string.Empty;
            // The strSetFiltCriteria variable is declared under the same compiler check that emits
            // the SetFilterCriteria3 branch using it, so the two conditions must stay matched. On
            // older compilers slot {13} becomes an empty tab-indented line.
            if(CompilerVersions.GE_V35_15)
                stFilterDataDeclaration = "strSetFiltCriteria : VisuElemsAlarm.VisuStructAlarmSetFilterCriteria;";

            return string.Format(
            "{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\n" +
            "VAR\r\n" +
            "\tm_generatedCodeCallback\t: {3};\r\n" +
            "\t{4}\r\n" +
            "\t{5}\r\n" +
            "\t{6}\r\n" +
            "\t{7}\r\n" +
            "\t{8}\r\n" +
            "\t{9}\r\n" +
            "\t{10}\r\n" +
            "\t{11}\r\n" +
            "\t{12}\r\n" +
            "\t{13}\r\n" +
            "END_VAR\r\n" +
            "VAR CONSTANT\r\n" +
            "    {14}\r\n" +
            "    {15}\r\n" +
            "    {16}\r\n" +
            "    {17}\r\n" +
            "    {18}\r\n" +
            "    {19}\r\n" +
            "    {20}\r\n" +
            "END_VAR\r\n", _stFbName, _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall, 
            stVisuFbAlarmTableGeneratedCodeCallbackServiceBasedName, 
            _alarmClassFilter.ActiveAlarmsFilterCriteriaPointerArrayDeclaration, 
            _alarmGroupsFilter.ActiveAlarmsFilterCriteriaPointerArrayDeclaration, 
            _alarmClassFilter.HistoricAlarmsFilterCriteriaArrayDeclaration ,
            _alarmGroupsFilter.HistoricAlarmsFilterCriteriaArrayDeclaration,
            _alarmMetaObjectStubCodeProvider.ArrayDeclaration,
            _autoLinebreakStuffCodeProvider.RowSpanArrayDeclaration,
            _autoLinebreakStuffCodeProvider.FontNamesPointerArrayDeclaration,
            _autoLinebreakStuffCodeProvider.FontsArrayDeclaration,
            _alarmConfigurationCodeProvider.ArrayDeclaration,
            stFilterDataDeclaration,
            _alarmClassFilter.CountFilterCriteriaDeclaration,
            _alarmGroupsFilter.CountFilterCriteriaDeclaration,
            _alarmClassFilter.ActiveAlarmsFilterCriteriaArrayDeclaration,
            _alarmGroupsFilter.ActiveAlarmsFilterCriteriaArrayDeclaration,
            _applicationFilter.ApplicationConstantDeclaration,
            _autoLinebreakStuffCodeProvider.CountMaxVisisbleRowsConstantDeclaration,
            _dataSourceCodeProvider.DataSourceConstantDeclaration);

        }

        /// <summary>
        /// Generate the declaration of the init function block method.
        /// </summary>
        /// <param name="stMethodName">The method name.</param>
        /// <param name="bImplicit">is this an implicit instance or not? </param>
        public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
        {
            // Local names pAlarmTabularElement and pElementCallParam are referenced by name in the
            // generated implementation, so renaming them here breaks that body. dwFlags is
            // declared as __XWORD because the body assigns it directly to the call parameter
            // pointer.
            return string.Format(
            "METHOD {0} : BOOL\r\n" +
            "\r\n" +
            "VAR_INPUT\r\n" +
            "      pVisElement   : POINTER TO BYTE;\r\n" +
            "      parentVis     : {1};\r\n" +
            "      dwFlags       : __XWORD;\r\n" +
            "END_VAR\r\n" +
            "VAR\r\n" +
            "\tpAlarmTabularElement\t: POINTER TO {2};\r\n" +
            "\tpElementCallParam\t\t: POINTER TO {3};\r\n" +
            "\ti\t\t\t\t\t\t: INT;\r\n" +
            "END_VAR\r\n", stMethodName, _identifiers.Interfaces.IVisualization, _identifiers.AlarmTableIdentifiers.VisuFbElemAlarmTabularElement, _identifiers.AlarmTableIdentifiers.VisuStructAlarmTableElementCallParam3);
        }

        /// <summary>
        /// Generate the implementation of the init function block method.
        /// </summary>
        /// <param name="stMethodName">The method name.</param>
        /// <param name="bImplicit">is this an implicit instance or not? </param>
        public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
        {
            // Holds the CASE statement only. The assignment to pAlarmTabularElement is prepended
            // at the end of this method.
            StringBuilder stbGeneratedFbInit = new StringBuilder();
            bool bNotAlarmBanner = !_bAlarmBanner;

            // Reinterprets dwFlags as the pointer to the call parameter structure. Every branch
            // below reads or writes through it.
            stbGeneratedFbInit.AppendLine("pElementCallParam := dwFlags;");
            // Each CASE label is the numeric value of an EnumElementCallType member followed by a
            // colon, so renumbering that enum changes the generated labels.
            stbGeneratedFbInit.AppendLine("CASE pElementCallParam^.iCallType OF");
            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsInitialize).AppendLine(":");
            // The four array initializations run before m_generatedCodeCallback.Initialize, which
            // receives those arrays as parameters.
            stbGeneratedFbInit.AppendLine(_alarmClassFilter.ActiveAlarmsFilterCriteriaPointerArrayInitialization);
            stbGeneratedFbInit.AppendLine(_alarmGroupsFilter.ActiveAlarmsFilterCriteriaPointerArrayInitialization);
            stbGeneratedFbInit.AppendLine(_alarmMetaObjectStubCodeProvider.ArrayInitialization);
            stbGeneratedFbInit.AppendLine(_autoLinebreakStuffCodeProvider.FontNamesPointerArrayInitialization);
            // The eighteen placeholders map to provider properties in argument order. iCountFonts
            // receives CountFontsConstant_Plus_1, while iCountFontsDataSource receives the plain
            // CountFontsConstant. The trailing spaces only indent the next appended text.
            stbGeneratedFbInit.AppendFormat(
                "   m_generatedCodeCallback.Initialize(\r\n" +
                "                                                pAlarmTabularElement      := pAlarmTabularElement,\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paitfActiveAlarmStubs   \t:= {0},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iMaxCountActiveAlarms   \t:= {1},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paitfAlarmStorageAlarmStubs\t:= {2},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iMaxCountHistoricAlarms\t\t:= {3},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paFonts \t\t\t\t\t:= {4},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountFonts\t\t\t\t\t:= {5},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        pausiRowSpans\t\t    \t:= {6},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountRowSpans\t\t    \t:= {7},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        papsFontNames\t\t\t\t:= {8},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        piFontHeights\t\t\t\t:= {9},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        piFontFlags\t\t\t\t\t:= {10},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountFontsDataSource\t\t:= {11},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        pElementCallParam \t    \t:= pElementCallParam,\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paAlarmClassesDescription\t:= {12},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paAlarmGroupsDescription \t:= {13},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        paAlarmsDescription \t\t:= {14},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountAlarmClasses\t\t\t:= {15},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountAlarmGroups\t\t\t:= {16},\r\n" +
                "\t\t\t\t\t\t\t\t\t\t        iCountAlarms\t\t\t\t:= {17}\r\n" +
                "\t\t\t\t\t\t\t\t\t        );\r\n" +
                "            ",
        _alarmMetaObjectStubCodeProvider.ActiveAlarmsArrayParameter, _alarmMetaObjectStubCodeProvider.ActiveAlarmsCountMaxConstant, _alarmMetaObjectStubCodeProvider.HistoricAlarmsArrayParameter, 
        _alarmMetaObjectStubCodeProvider.HistoricAlarmsCountMaxConstant, _autoLinebreakStuffCodeProvider.FontsArrayParameter, _autoLinebreakStuffCodeProvider.CountFontsConstant_Plus_1, 
        _autoLinebreakStuffCodeProvider.RowSpanArrayParameter, _autoLinebreakStuffCodeProvider.CountMaxVisibleRowsConstant, _autoLinebreakStuffCodeProvider.FontNamesPointerArrayParameter, 
        _autoLinebreakStuffCodeProvider.FontHeightsArrayParameter, _autoLinebreakStuffCodeProvider.FontFlagsArrayParameter, _autoLinebreakStuffCodeProvider.CountFontsConstant, 
        _alarmConfigurationCodeProvider.AlarmClassesArrayParameter, _alarmConfigurationCodeProvider.AlarmGroupsArrayParameter, _alarmConfigurationCodeProvider.AlarmsArrayParameter, 
        _alarmConfigurationCodeProvider.CountAlarmClassesConstant, _alarmConfigurationCodeProvider.CountAlarmGroupsConstant, _alarmConfigurationCodeProvider.CountAlarmsConstant);

            // For groups and classes, the active-alarm array parameter goes to the paps argument
            // and the historic array parameter goes to the paudi argument. With default priorities
            // the last two arguments are emitted as 0 and 255.
            stbGeneratedFbInit.AppendFormat(
            "m_generatedCodeCallback.SetFilterCriteria2(\r\n" +
            "                                            psApplication               := {0},\r\n"+
            "\t\t\t\t\t\t\t\t\t\t    papsAlarmGroups\t\t\t\t:= {1},\r\n" + 
            "    \t\t\t\t\t\t\t\t\t\tpaudiAlarmGroups\t        := {2},\r\n" +
            "\t\t\t\t\t\t\t\t\t\t    iCountAlarmGroups\t\t\t:= {3},\r\n" +
            "\t\t\t\t\t\t\t\t\t\t    papsAlarmClasses\t\t\t:= {4},\r\n" +
            "\t\t\t\t\t\t\t\t\t\t\tpaudiAlarmClasses\t        := {5},\r\n" +
            "                                            iCountAlarmClasses\t\t\t:= {6},\r\n" +
            "\t\t\t\t\t\t\t\t\t\t    usiPriorityFrom\t\t\t\t:= {7},\r\n" +
            "    \t\t\t\t\t\t\t\t\t\tusiPriorityTo\t\t\t\t:= {8}\r\n" +
            "\t    \t\t\t\t\t\t\t\t);\r\n" +
            "            ", _applicationFilter.ApplicationParameter, _alarmGroupsFilter.ActiveAlarmsFilterCriteriaArrayParameter,
                _alarmGroupsFilter.HistoricAlarmsFilterCriteriaArrayParameter,
                _alarmGroupsFilter.CountFilterCriteriaConstant, _alarmClassFilter.ActiveAlarmsFilterCriteriaArrayParameter,
                _alarmClassFilter.HistoricAlarmsFilterCriteriaArrayParameter, _alarmClassFilter.CountFilterCriteriaConstant,
                _byPriorityFrom, _byPriorityTo);

            stbGeneratedFbInit.AppendFormat(
            "   {{IF defined(variable:__datasourcesInstances.dsInst)}}\r\n" +
            "\t\t\t\t\t\t\t\t\t\t        m_generatedCodeCallback.SetDatasource(\r\n" +
            "\t\t\t\t\t\t\t\t\t\t\t        psDatasource\t:= ADR({0}), \r\n" +
            "\t\t\t\t\t\t\t\t\t\t\t        itfDatasource\t:= __datasourcesInstances.dsInst.GetDatasource({0}));\r\n" +
            "\t\t\t\t\t\t\t\t\t        {{END_IF}}\r\n" +
            "            ", _dataSourceCodeProvider.DataSourceConstant); 
            
            // Starting the next label ends the initialize branch; everything appended since the
            // first label belongs to it.
            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsReadByAddress).AppendLine(":");
            stbGeneratedFbInit.AppendLine("m_generatedCodeCallback.ReadAlarms(pElementCallParam);");

            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsReadByAdrProperty).AppendLine(":");
            stbGeneratedFbInit.AppendLine("m_generatedCodeCallback.RetrieveData(pElementCallParam);");

            // Alarm storage row counting exists only for tables, so banners get no label for this
            // call type and it falls through the CASE.
            if(bNotAlarmBanner)
            { 
                stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsCountProperty).AppendLine(":");
                stbGeneratedFbInit.AppendLine("m_generatedCodeCallback.GetNumberOfRowsInAlarmStorage(pElementCallParam);");
            }

            // Emits all four combinations of the two boolean arguments, in a fixed order, under
            // one label.
            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsAccessByAdr).AppendLine(":");
            stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetActiveAlarmsStatement(false, false));
            stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetActiveAlarmsStatement(false, true));
            stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetActiveAlarmsStatement(true, false));
            stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetActiveAlarmsStatement(true, true));
            if (bNotAlarmBanner)
            {
                // Historic statements are added only for tables, mirroring the storage row count
                // branch above.
                stbGeneratedFbInit.Append((int) EnumElementCallType.ecvsCountPropertyConst).AppendLine(":");
                stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetHistoricAlarmsStatement(false, false));
                stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetHistoricAlarmsStatement(false, true));
                stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetHistoricAlarmsStatement(true, false));
                stbGeneratedFbInit.Append(_monitoredStateVariablesCodeProvider.GetHistoricAlarmsStatement(true, true));
            }

            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsRegisterVariables).AppendLine(":");
            stbGeneratedFbInit.AppendLine(
                "{IF defined(variable:__datasourcesInstances.dsInst)}\r\n" +
                "\t\t\t\t\t\t\t\t\t\tm_generatedCodeCallback.RegisterAlarmVariables(__datasourcesInstances.dsInst, pElementCallParam);\r\n" +
                "\t\t\t\t\t\t\t\t\t{END_IF}\r\n                    ;");

            if (bNotAlarmBanner)
            {
                // Both storage capability queries are table-only. A banner element call of these
                // types matches no label.
                stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsDetermineStorageCapability).AppendLine(":");
                stbGeneratedFbInit.AppendLine(@"m_generatedCodeCallback.CanDetermineAlarmStorageOnPlc(pElementCallParam);");
                stbGeneratedFbInit.Append((int) EnumElementCallType.ecvsExistsDataSource).AppendLine(":");
                stbGeneratedFbInit.AppendLine(@"m_generatedCodeCallback.ExistsAlarmStorageOnPlc(pElementCallParam);");
            }

            // Acknowledgement takes no call parameter, unlike the neighbouring branches.
            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsAcknowledge).AppendLine(":");
            stbGeneratedFbInit.AppendLine(@"m_generatedCodeCallback.AcknowledgeAlarmsOnPlc();");

            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsSetStringApproxMeasurer).AppendLine(":");
            stbGeneratedFbInit.AppendLine(@"m_generatedCodeCallback.SetStringApproxMeasurer(pElementCallParam);");

            // Reports fixed font support; it does not depend on the element's configuration.
            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsCanDetermineFonts).AppendLine(":");
            stbGeneratedFbInit.AppendLine("pElementCallParam^.xCanDetermineRelevantFonts := TRUE;");

            stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsCountFonts).AppendLine(":");
            // Uses the same CountFontsConstant_Plus_1 value that is passed as iCountFonts in
            // Initialize, so the two counts agree.
            stbGeneratedFbInit.AppendLine(string.Format("pElementCallParam^.iCountRelevantFonts := {0};", _autoLinebreakStuffCodeProvider.CountFontsConstant_Plus_1));

            if(CompilerVersions.GE_V35_12)
            {
                stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsOptionalCallback).AppendLine(":");
                stbGeneratedFbInit.AppendLine("{IF defined(variable:pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks)}");
                stbGeneratedFbInit.AppendLine("pElementCallParam^.itfGeneratedCodeCallbackSupportsMultipleDatablocks := m_generatedCodeCallback;");
                stbGeneratedFbInit.AppendLine("{END_IF}");
            }              		
			
			// Fills the strSetFiltCriteria structure declared under the same check, then calls
			// SetFilterCriteria3 with its address.
			if(CompilerVersions.GE_V35_15)
			{
				stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsSetFilterCriteria3).AppendLine(":");
				// AppendFormat adds no line breaks, so these six assignments come out on a single
				// line, separated only by their semicolons. Unlike SetFilterCriteria2, the
				// structure takes the historic array parameters.
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.pstArrAlarmGroups  := {0};", _alarmGroupsFilter.HistoricAlarmsFilterCriteriaArrayParameter);
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.iCountAlarmGroups  := {0};", _alarmGroupsFilter.CountFilterCriteriaConstant);
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.pstArrAlarmClasses := {0};", _alarmClassFilter.HistoricAlarmsFilterCriteriaArrayParameter);
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.iCountAlarmClasses := {0};", _alarmClassFilter.CountFilterCriteriaConstant);
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.usiPriorityFrom    := {0};", _byPriorityFrom);
				stbGeneratedFbInit.AppendFormat("strSetFiltCriteria.usiPriorityTo      := {0};", _byPriorityTo);

                //latching
                stbGeneratedFbInit.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var <> 0 THEN");
                // Each optional configuration pointer is compared with 0 before it is
                // dereferenced. pAlarmTabularElement is valid here because the body starts by
                // assigning it from pVisElement.
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pLatch1Variable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.pVariable;");
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.dwLatch1VarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatch1Var^.dwVarType;");
                stbGeneratedFbInit.AppendLine("ELSE");      
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pLatch1Variable := 0;");
                stbGeneratedFbInit.AppendLine("END_IF");
                stbGeneratedFbInit.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar <> 0 THEN");
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pFiltTypeVariable := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.pVarNumber;");
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.dwFiltTypeVarType := pAlarmTabularElement^.AlarmConfiguration.FilterLatch1.pFilterLatchTypeVar^.dwVarNumberType;");
                stbGeneratedFbInit.AppendLine("ELSE");      
                stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pFiltTypeVariable := 0;");
                stbGeneratedFbInit.AppendLine("END_IF");            
                // Time range filtering is added only from a newer compiler level, nested inside
                // the SetFilterCriteria3 check.
                if (CompilerVersions.GE_V35_16)
                {
                    //timerange
                    stbGeneratedFbInit.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar <> 0 THEN");
                    // The from and to fields take the address of the dtValue member. The range
                    // type field takes the stored pVarNumber pointer together with its type word.
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pdtFiltFromVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterFromVar^.dtValue);");
                    stbGeneratedFbInit.AppendLine("ELSE");
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pdtFiltFromVar := 0;");
                    stbGeneratedFbInit.AppendLine("END_IF");
                    stbGeneratedFbInit.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar <> 0 THEN");
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pdtFiltToVar := ADR(pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterToVar^.dtValue);");
                    stbGeneratedFbInit.AppendLine("ELSE");
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pdtFiltToVar := 0;");      
                    stbGeneratedFbInit.AppendLine("END_IF");
                    stbGeneratedFbInit.AppendLine("IF pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType <> 0 THEN");
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.pVarNumber;");               
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.dwFiltTrType := pAlarmTabularElement^.AlarmConfiguration.FilterTimeRange.pFilterTrType^.dwVarNumberType;");
                    stbGeneratedFbInit.AppendLine("ELSE");      
                    stbGeneratedFbInit.AppendLine("strSetFiltCriteria.pFiltTrType := 0;");
                    stbGeneratedFbInit.AppendLine("END_IF");                    
                }

                // Groups and classes pass their active-alarm array parameters here, while the
                // structure carries the historic ones. With no trailing line break, the following
                // CASE label is written on the same output line as this call.
                stbGeneratedFbInit.AppendFormat("m_generatedCodeCallback.SetFilterCriteria3(psApplication      := {0},\r\n" +
                                                                                        "\t\t\t\t\t\t\t\t\t\t                                                papsAlarmGroups    := {1},\r\n" + 
                                                                                        "    \t\t\t\t\t\t\t\t\t\t                                            papsAlarmClasses   := {2},\r\n" +
                                                                                        "\t\t\t\t\t\t\t\t\t\t                                                pSetFilterCriteria := ADR(strSetFiltCriteria));", _applicationFilter.ApplicationParameter, _alarmGroupsFilter.ActiveAlarmsFilterCriteriaArrayParameter,
                                                _alarmClassFilter.ActiveAlarmsFilterCriteriaArrayParameter);
                
                stbGeneratedFbInit.Append((int)EnumElementCallType.ecvsDoActivityOnFilterCriteria).AppendLine(":");
                // The "=>" output binding writes the method's dwValue result back into the call
                // parameter structure.
                stbGeneratedFbInit.AppendLine("m_generatedCodeCallback.DoActivityOnFilterCriteria(pElementCallParam^.eRequestID, dwValue => pElementCallParam^.dwValue);");
            }

            stbGeneratedFbInit.AppendLine("END_CASE");

            return string.Format( "\r\n" + "pAlarmTabularElement := pVisElement;\r\n{0}\r\n", stbGeneratedFbInit);
        }
    }
}
