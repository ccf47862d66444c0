/*
 * Supplies an alarm table element with its data: which alarms are active, the contents of each
 * cell, counters, and rows read from alarm storage. The element calls ElementCall with a numeric
 * call type. Call type 0 must come first: it registers one online state variable per relevant
 * alarm and builds the shared dictionaries keyed by AlarmVariableInfo, the text lists, the data
 * blocks and the service client that later call types read. Call type 1 then fills a data block,
 * either from the online states or from alarm storage, and call type 2 turns one stub into cell
 * text, priority or display options. Separately, GetAdditionalVariables and
 * GetAdditionalExpressions use the same alarm selection to list the variables and expressions the
 * web visualisation needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs;
using PELTELOR.ElreVia.VisuInterfaceExtensions.StringUtils;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.PluginAccess;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable
{
    /// <summary>
    /// Gibt die auf der Visualisierung darzustellenden Daten an die Visualisierung zurück, 
    /// die von der ComplexElementImplementation IVisuElmtImplStructAlarmTableElement ausgewertet werden.
    /// </summary>
    [TypeGuid("{53BEDEE5-32E6-4127-837A-89C02350C914}")]
    public class AlarmTableComplexElementCall :
        IComplexElementCall,
        IComplexElementCallInitialized,
        IWebVisuXmlGeneratorHelper
    {
        private static readonly Guid OBJECT_MANAGER_UTILITIES = new Guid( "{41892AE0-6612-4007-9931-DD544013765F}" );
        private static readonly Guid ALARM_MANAGER_TOOLKIT = new Guid( "{D533FF5C-8CCA-4962-8368-B37DFDA6E111}" );

        /// <summary>
        /// Length of the char arrays that RetrieveMessage and GetMessageCharBufferString allocate
        /// and hand to InitConverted as the capacity of the message text buffer and the placeholder
        /// buffer.
        /// </summary>
        private const int TEXTBUFFER_SIZE = 1000;

        /// <summary>
        /// The same two counter paths are registered as online variables in Initialize and returned
        /// to the web visualisation by GetAdditionalVariables, so both places share one definition.
        /// </summary>
        private const String GLOBAL_TRANSITION_COUNTER_VARIABLE = "AlarmManager.AlarmGlobals.g_diAlarmStateTransitionCounter";
        private const String ALARM_STORAGE_COUNTER_VARIABLE = "AlarmManager.AlarmGlobals.g_diAlarmStorageCounter";
        /// <summary>
        /// A string holding a single default char, which is '\0'; ToIecString appends it so that
        /// text handed to IEC code is zero-terminated.
        /// </summary>
        private static readonly String NULL_CHAR = new String( new char[ 1 ] );

        /// <summary>
        /// Repräsentiert einen Eintrag im Array AlarmState[ 1 .. Anzahl Alarme ] 
        /// </summary>
        private class AlarmMonitoringArrayElement
        {
            /// <summary>
            /// Holds one alarm chosen by GetRelevantAlarms: the generated array element expression
            /// (for example "Arr[2]^"), the owning group, the alarm itself and its zero-based index
            /// in the group's Alarms array, from which AlarmVariableInfo keys are later built.
            /// </summary>
            private readonly String _stGeneratedArrayElement;
            private readonly IAlarmGroupObject _alarmGroup;
            private readonly IAlarm _alarm;
            private readonly int _iAlarmIndex;

            internal AlarmMonitoringArrayElement( String stGeneratedArrayElement, IAlarmGroupObject alarmGroup, IAlarm alarm, int iAlarmIndex )
            {
                _stGeneratedArrayElement = stGeneratedArrayElement;
                _alarmGroup = alarmGroup;
                _alarm = alarm;
                _iAlarmIndex = iAlarmIndex;
            }

            internal String GetGeneratedArray()
            {
                return _stGeneratedArrayElement;
            }

            internal IAlarmGroupObject GetAlarmGroup()
            {
                return _alarmGroup;
            }

            internal IAlarm GetAlarm()
            {
                return _alarm;
            }

            internal int GetAlarmIndex()
            {
                return _iAlarmIndex;
            }

            /// <summary>
            /// The hash comes only from the generated element string, with 0 for a null string, so
            /// two entries for the same array element hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                if ( _stGeneratedArrayElement == null )
                {
                    return 0;
                }
                return _stGeneratedArrayElement.GetHashCode();
            }
        }

        /// <summary>
        /// Set by the public Initialize overload. ElementCall and most helpers dereference it, so
        /// it has to be set before the first ElementCall; GetRelevantAlarms and
        /// DetermineAlarmGroups skip their online parse checks while it is null.
        /// </summary>
        protected IComplexElementCallInitializeParameters _initParams;


        /// <summary>
        /// This overload does no work and always reports success; all alarm table handling runs in
        /// the overload that takes a call parameter object.
        /// </summary>
        public bool ElementCall( IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, IGlobalContext globalContext )
        {
            return true;
        }

        /// <summary>
        /// Makes the private Initialize run its body once per instance, so the counter variables
        /// are registered only on the first ElementCall.
        /// </summary>
        private bool _bInitialized = false;
        protected IVisualElem _visualElem;
        private IAlarmTableComplexElementDelegate _alarmTableComplexElementDelegate = null;
        private IAlarmManagerToolkit _alarmManagerToolkit = null;
        /// <summary>
        /// Holds expressions only for alarms currently in an active state: DetermineActiveAlarms
        /// adds an entry when it first sees the alarm active, and releases and removes it when the
        /// state returns to 0 or 1.
        /// </summary>
        internal Dictionary<AlarmVariableInfo, AlarmMonitoringExpressions> _htMonitoringExpressions;
        /// <summary>
        /// Maps each registered m_eState online variable to its alarm key; DetermineActiveAlarms
        /// walks its keys on every call type 1 in active mode.
        /// </summary>
        internal Dictionary<IVisuOnlineVariable, AlarmVariableInfo> _htVisuOnlineVariablesState;

        /// <summary>
        /// Filled on every call type 1 in active mode and then handed to the call parameter; the
        /// field is protected so that derived classes overriding DetermineActiveAlarms can use it.
        /// </summary>
        protected IAlarmDataBlock2 _activeAlarmsDataBlock;
        private IAlarmDataBlock2 _alarmStorageDataBlock;
        /// <summary>
        /// Becomes true after the first history-mode call has allocated the storage stub array, so
        /// later calls reuse that array.
        /// </summary>
        private bool _bAlarmStorageDataBlockInitialized;
        /// <summary>
        /// Maps each registered alarm key to its alarm; its Count sets the row span array size, and
        /// RetrieveData finds the alarm for a stub here.
        /// </summary>
        internal Dictionary<AlarmVariableInfo, IAlarm> _htAlarms;

        /// <summary>
        /// Rebuilt on each GetRelevantAlarms call, keyed by group InternalID, and passed to the
        /// service client when storage rows are read.
        /// </summary>
        private Dictionary<uint, IAlarmGroupObject> _htAlarmGroups;

        /// <summary>
        /// These three fields are set by DetermineSpecializedInterfaces during call type 0 and stay
        /// null when the objects lack the interfaces; RetrieveMessage and RetrieveDisplayOptions
        /// then skip the parts that need them.
        /// </summary>
        private IVisuGlobalContextAlarmTableAccess3 _visuGlobalContextAlarmTableAccess3 = null;
        private IGeneratedAlarmTableAssemblyObjectFactory2 _generatedAlarmTableAssemblyObjectFactory = null;
        private IRequiredExternalMethods3 _requiredExternalMethods3 = null;

        /// <summary>
        /// Filled by DetermineTestLists with one text list per alarm group name; RetrieveMessage
        /// looks a message's group up here to resolve its text.
        /// </summary>
        private Dictionary<String, ITextListObject> _htTextLists;

        /// <summary>
        /// Online variable that stores the number of alarm state transitions
        /// </summary>
        private IVisuOnlineVariable _onlineVarAlarmStateTransitionCounter;

        /// <summary>
        /// Online variable that stores the alarm storage counter
        /// </summary>
        private IVisuOnlineVariable _onlineVarAlarmStorageCounter;

        /// <summary>
        /// Online variable that stores g_ErrorHandler.m_dwTimestampFirstDiskFullEvent
        /// </summary>
        private IVisuOnlineVariable _onlineVarTimestampFirstDiskFullEvent;

        /// <summary>
        /// Incremented on each call type 3, and the new value is what that call reports as the
        /// transition counter.
        /// </summary>
        private int _iTempCounter;
        /// <summary>
        /// Created by CreateAlarmServiceClient during call type 0 and used by call type 1 in
        /// history mode and by call type 5.
        /// </summary>
        private IAlarmManagerServiceClient2 _alarmManagerServiceClient;


        /// <summary>From IComplexElementCall</summary>
        public bool ElementCall( IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, IGlobalContext globalContext )
        {
            // Only the default branch sets this to false; a call parameter without the expected
            // interface is reported as an error, yet the method still returns true.
            bool bReturnVal = true;
            string errMsg = null;
            // On the first call this registers and resumes the counter and disk-full timestamp
            // variables that call types 4 and 13 read.
            this.Initialize( pVisElement );

            if ( callParams is IVisuStructAlarmTableElementCallParam3 )
            {
                IVisuStructAlarmTableElementCallParam3 param = (IVisuStructAlarmTableElementCallParam3)callParams;
                // This cast may give null; only call types 14 and 15 use it, and they check for
                // null first.
                IVisuStructAlarmTableElementCallParam6 parameter = callParams as IVisuStructAlarmTableElementCallParam6;

                short iCallType = param.Get_icalltype();

                switch ( iCallType )
                {
                    // These call types are accepted without any work and return true, unlike
                    // unknown types, which reach the default branch and raise a warning.
                    case 11:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    {
                        break;
                    }
                    case 0:     // register active alarms
                    {
                        // The order matters: RegisterStateVariables fills _htAlarms, whose Count
                        // CreateRowSpanArray uses; DetermineTestLists fills the text lists
                        // RetrieveMessage needs; the service client, the specialised interfaces
                        // and the data blocks must exist before call types 1, 2 and 5 run.
                        this.RegisterStateVariables(pVisElement, globalContext);
                        this.CreateRowSpanArray(param);
                        this.DetermineTestLists();
                        this.CreateAlarmServiceClient();

                        DetermineSpecializedInterfaces( globalContext );
                        CreateAlarmDataBlocks(globalContext);
                        // Clears the data block on the parameter, so none is reported until a call
                        // type 1 sets one.
                        param.Set_alarmdatablock(null);
                        // Runs last, so an override sees every dictionary, interface and data
                        // block already set up.
                        AfterInitialize();
                        break;
                    }
                    case 1:     // get active alarms
                    {
                        // In history mode the rows come from alarm storage through the service
                        // client; otherwise they are derived from the registered online state
                        // variables.
                        if ( param.Get_binhistorymode() )
                        {
                            // The stub array is allocated once, sized by the first history call's
                            // imaxrowstoread: a value of 20 yields 20 stubs. Later calls reuse
                            // this array even if they ask for a different row count.
                            if ( !_bAlarmStorageDataBlockInitialized )
                            {
                                short imaxrows = param.Get_imaxrowstoread();
                                AlarmStorageMetaObjectStub[] stubarray = new AlarmStorageMetaObjectStub[ imaxrows ];
                                for ( short i = 0; i < imaxrows; i++ )
                                {
                                    stubarray[ i ] = new AlarmStorageMetaObjectStub();
                                }
                                _alarmStorageDataBlock.SetActiveAlarms( stubarray, globalContext );
                                _bAlarmStorageDataBlockInitialized = true;
                            }
                            // The service client fills the storage data block with rows, using the
                            // group map built in GetRelevantAlarms during call type 0.
                            _alarmManagerServiceClient.GetAlarms( param, _alarmStorageDataBlock, _htAlarmGroups, globalContext );
                        }
                        else
                        {
                            this.DetermineActiveAlarms(
                                param,
                                pVisElement,
                                globalContext );
                        }
                        break;
                    }
                    case 2:     // retrieve data
                    {
                        this.RetrieveData( param, globalContext );
                        break;
                    }
                    case 3:     // get state
                    {
                        // The reported value is this instance's own count of call type 3 requests,
                        // so it rises by one with every such call.
                        _iTempCounter++;
                        param.Set_dialarmstatetransitioncounter( _iTempCounter );
                        break;
                    }
                    case 4:     // get alarm storage counter
                    {
                        // The counter arrives as a double and is truncated to int by the cast
                        // before it is written to the parameter.
                        param.Set_dialarmstoragecounter( (int)_onlineVarAlarmStorageCounter.GetValueAsDouble( globalContext ) );
                        break;
                    }
                    case 5:     // get number of rows in storage
                    {
                        // The row count comes from the service client for the storage data block
                        // created during call type 0.
                        param.Set_dicountrowsinalarmstorage( _alarmManagerServiceClient.GetCount( _alarmStorageDataBlock, globalContext ) );
                        break;
                    }
                    case 12:    // set string measurer
                    {
                        IVisuStructAlarmTableElementCallParam4 p4 = param as IVisuStructAlarmTableElementCallParam4;
                        if ( p4 != null )
                        {
                            // A new StringMeasurer is set on each call of this type, but only when
                            // the parameter supports the version 4 interface.
                            p4.Set_itfstringapproxmeasurer( new StringMeasurer() );
                        }
                        break;
                    }
                    case 13:    // retrieve error timestamps
                    {
                        IVisuStructAlarmTableElementCallParam5 param5 = param as IVisuStructAlarmTableElementCallParam5;
                        // The error code is written only when the parameter has the version 5
                        // interface and the timestamp variable's value is good; otherwise the
                        // error structure is not touched.
                        if ( param5 != null && _onlineVarTimestampFirstDiskFullEvent.IsGood( globalContext ) )
                        {
                            // The timestamp is read as a double and truncated to long by the cast.
                            long timestampFirstDiskFullEvent = (long)_onlineVarTimestampFirstDiskFullEvent.GetValueAsDouble( globalContext );
                            // 30440 is the error code for a full hard disk
                            // if no disk full event occured, the timestamp is 0 and so is the error code
                            long errorcode = timestampFirstDiskFullEvent != 0 ? 30440 : 0;
                            IVisuStructAlarmElementCallError alarmElementCallError = param5.Get_error();
                            if ( alarmElementCallError != null )
                            {
                                alarmElementCallError.Set_udierrcode( errorcode );
                            }
                        }
                        break;
                    }
                    case 14:    // safety test of the alarm storage
                    {
                        IVisuStructAlarmTableElementCallParam6 param6 = parameter;
                        if ( param6 != null )
                        {
                            short aacRTCServUtilTestResultCode = 0;
                            // The result stays 0 unless the enum lookup returns a boxed short for
                            // ETRISTATEBOOL YES, in which case that value is reported.
                            object enumValue = _initParams.EnumValueLookup.GetEnumValue( "ETRISTATEBOOL", "YES" );
                            if ( enumValue != null && enumValue is short )
                            {
                                aacRTCServUtilTestResultCode = (short)enumValue;
                            }
                            param6.Set_ecandeterminealarmstorageonplc( aacRTCServUtilTestResultCode );
                        }
                        break;
                    }
                    case 15:    // check if alarm storage exists
                    {
                        IVisuStructAlarmTableElementCallParam6 param6 = parameter;
                        if ( param6 != null )
                        {
                            // Whenever the parameter has the version 6 interface, this call type
                            // reports that alarm storage exists.
                            param6.Set_xexistsalarmstorageonplc( true );
                        }
                        break;
                    }
                    default:
                    {
                        // An unknown call type produces a warning naming the call type and makes
                        // ElementCall return false.
                        errMsg = String.Format( StringsVisuElementImplementationExtensions.UnknownAlarmTableComplexElementCallType_Warning,
                            "iCallType",
                            iCallType );
                        this._initParams.VisuMessageManager.AddWarning( errMsg, this._initParams.SourcePosition );
                        bReturnVal = false;
                        break;
                    }
                }
            }
            else
            {
                // Reached when the parameter lacks IVisuStructAlarmTableElementCallParam3; an
                // error is logged, but bReturnVal is still true.
                this.AddInterfaceError( "callParams", "IVisuStructAlarmTableElementCallParam" );
            }
            return bReturnVal;
        }


        /// <summary>From IComplexElementCallInitialized</summary>
        public void Initialize( IComplexElementCallInitializeParameters initParams )
        {
            // Must be called before ElementCall, because the private Initialize and every call
            // type read fields of these parameters.
            _initParams = initParams;
        }

        /// <summary>
        /// Leaves the array as it is; the alarm table needs no preprocessing of dynamic arrays.
        /// </summary>
        public void PreprocessDynamicArray( ref object[] array ) { }

        /// <summary>From IWebVisuXmlGeneratorHelper</summary>
        public ICollection<String> GetAdditionalVariables( IVisualElem visualElem, Guid gdOnlineApplication, int iProjectHandle, List<String> lstErrors )
        {
            // Builds the variable list for the web visualisation: the m_eState member of every
            // relevant alarm (element "Arr[2]^" gives "Arr[2]^.m_eState"), that alarm's monitoring
            // variables, both counters and the storage-existence flag.
            List<String> variables = new List<string>();

            ICollection<AlarmMonitoringArrayElement> alarmMonitoringArrayElements = GetRelevantAlarms( visualElem, gdOnlineApplication, iProjectHandle, lstErrors );
            IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;
            foreach ( AlarmMonitoringArrayElement alarmMonitoringArrayElement in alarmMonitoringArrayElements )
            {
                String stVarAlarmState = String.Format( "{0}.m_eState", alarmMonitoringArrayElement.GetGeneratedArray() );
                variables.Add( stVarAlarmState );
                IAlarm alarm = alarmMonitoringArrayElement.GetAlarm();
                // Only the variable paths (the dictionary values) are added; the
                // AlarmMonitoringVariable keys that label them are dropped.
                IDictionary<AlarmMonitoringVariable, String> monitoringVariables = AlarmMonitoringExpressions.GetVariables( new AlarmVariableInfo( alarmManagerToolkit, alarmMonitoringArrayElement.GetAlarmGroup(), alarmMonitoringArrayElement.GetAlarmIndex() ), alarm, gdOnlineApplication );
                variables.AddRange( monitoringVariables.Values );
            }
            variables.Add( GLOBAL_TRANSITION_COUNTER_VARIABLE );
            variables.Add( ALARM_STORAGE_COUNTER_VARIABLE );

            // The formatted path is "__Alm__GVL.g_instWrapper.g_Inst.m_bExistsAlarmStorage".
            variables.Add( string.Format( "__Alm__GVL.{0}.m_bExistsAlarmStorage",
                "g_instWrapper.g_Inst" ) );

            return variables;
        }

        /// <summary>From IWebVisuXmlGeneratorHelper</summary>
        public ICollection<String> GetAdditionalExpressions( IVisualElem visualElem, Guid gdOnlineApplication, int iProjectHandle, List<String> lstErrors )
        {
            // For each relevant alarm this collects the observation expression, but only when the
            // observation is an IExpressionObservation, and each non-empty latch variable; if no
            // alarms are relevant the list is empty.
            List<String> expressions = new List<string>();

            ICollection<AlarmMonitoringArrayElement> alarmMonitoringArrayElements = GetRelevantAlarms( visualElem, gdOnlineApplication, iProjectHandle, lstErrors );
            foreach ( AlarmMonitoringArrayElement alarmMonitoringArrayElement in alarmMonitoringArrayElements )
            {
                IAlarm alarm = alarmMonitoringArrayElement.GetAlarm();

                IObservationType observationType = alarm.ObservationType;
                if ( observationType != null && observationType is IExpressionObservation )
                {
                    IExpressionObservation expressionObservation = (IExpressionObservation)observationType;
                    expressions.Add( expressionObservation.Expression );
                }
                if ( !String.IsNullOrEmpty( alarm.LatchVariable1 ) )
                {
                    expressions.Add( alarm.LatchVariable1 );
                }
                if ( !String.IsNullOrEmpty( alarm.LatchVariable2 ) )
                {
                    expressions.Add( alarm.LatchVariable2 );
                }
            }

            return expressions;
        }

        private ICollection<IAlarmGroupObject> GetAlarmGroupsWithTextLists( IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate, IAlarmManagerToolkit alarmManagerToolkit, Guid gdOnlineApplication, int iProjectHandle, List<String> lstErrors )
        {
            // Returns the groups selected by the element's group parameter that have a text list;
            // lookup problems go into lstErrors rather than stopping the loop.
            List<IAlarmGroupObject> alarmGroupsWithTextLists = new List<IAlarmGroupObject>();

            string stErrMsg;
            IAlarmGroupObject[] alarmGroups = DetermineAlarmGroups( alarmTableComplexElementDelegate, alarmManagerToolkit, gdOnlineApplication, iProjectHandle, out stErrMsg );
            // An error from resolving the group names is recorded, but the groups that were
            // returned are still examined.
            if ( !String.IsNullOrEmpty( stErrMsg ) )
            {
                lstErrors.Add( stErrMsg );
            }

            if ( alarmGroups != null )
            {
                for ( int i = 0; i < alarmGroups.Length; i++ )
                {
                    // The group name is read before the try block so that the error message can
                    // name the group whose text list was not found.
                    String alarmGroupName = alarmGroups[ i ].MetaObject.Name;
                    try
                    {
                        // Reading TextList may throw TextListNotFoundException; that group is then
                        // skipped with an error, while a group whose text list is null is left out
                        // without any message.
                        if ( alarmGroups[ i ].TextList != null )
                        {
                            alarmGroupsWithTextLists.Add( alarmGroups[ i ] );
                        }
                    }
                    catch ( TextListNotFoundException )
                    {
                        lstErrors.Add( String.Format( StringsVisuElementImplementationExtensions.TextlistNotFound_Error, alarmGroupName ) );
                    }
                }
            }
            return alarmGroupsWithTextLists;
        }

        private ICollection<AlarmMonitoringArrayElement> GetRelevantAlarms( IVisualElem visualElem, Guid gdOnlineApplication, int iProjectHandle, List<String> lstErrors )
        {
            // Side effect: the visual element is stored, and CreateAlarmServiceClient and
            // DetermineTestLists later pass it to the delegate.
            this._visualElem = visualElem;

            List<AlarmMonitoringArrayElement> alarmMonitoringArrayElements = new List<AlarmMonitoringArrayElement>();

            // If no toolkit can be created, the whole block is skipped and an empty list is
            // returned.
            IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;
            IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate = this.GetAlarmTableComplexElementDelegate( visualElem );
            // Wir können AlarmManagerToolkit als Dienst nutzen, solange es da ist
            if ( alarmManagerToolkit != null )
            {
                string stErrMsg;
                IAlarmGroupObject[] alarmGroupsForPar = this.DetermineAlarmGroups( alarmTableComplexElementDelegate, alarmManagerToolkit, gdOnlineApplication, iProjectHandle, out stErrMsg );
                if ( !String.IsNullOrEmpty( stErrMsg ) )
                {
                    lstErrors.Add( stErrMsg );
                }

                bool bAlarmClassNameIsIllegal = false;
                IAlarmClassObject[] alarmClasses = null;
                string alarmClassPar = alarmTableComplexElementDelegate.GetAlarmClasses();
                IMetaObjectStub application = alarmTableComplexElementDelegate.GetApplication( gdOnlineApplication, iProjectHandle );
                // bAlarmClassNameIsIllegal turns off both the per-class parse check below and the
                // class filter used when alarms are picked.
                stErrMsg = alarmManagerToolkit.DetermineAlarmClasses( alarmClassPar, application, out alarmClasses, out bAlarmClassNameIsIllegal );
                if ( !String.IsNullOrEmpty( stErrMsg ) )
                {
                    lstErrors.Add( stErrMsg );
                }
                // Each comma-separated class name is checked by parsing its generated GVL variable
                // in the online application. A parse failure adds an error but does not remove the
                // class from the filter.
                if ( !bAlarmClassNameIsIllegal && _initParams != null )
                {
                    foreach ( String alarmClass in alarmClassPar.Split( new char[] { ',' } ) )
                    {
                        String onAlarmClass = alarmClass.Trim();
                        String onAlarmClassVar = "g_instAlarmClass";
                        String stVarAlarmClass;
                        // The split uses the last dot: "Ns.Cls" becomes
                        // "Ns.__Alm__Cls_GVL.g_instAlarmClass" and "A.B.C" becomes
                        // "A.B.__Alm__C_GVL.g_instAlarmClass"; a name without a dot, such as
                        // "Cls", becomes "__Alm__Cls_GVL.g_instAlarmClass".
                        if ( !String.IsNullOrEmpty(onAlarmClass) && onAlarmClass.Contains(".") )
                        {
                            String nsPath = onAlarmClass.Substring( 0, onAlarmClass.LastIndexOf('.') );
                            String gvlName = onAlarmClass.Substring( onAlarmClass.LastIndexOf('.') + 1 );
                            stVarAlarmClass = string.Format(
                                "{0}.__Alm__{1}_GVL.{2}",
                                nsPath, 
                                gvlName, 
                                onAlarmClassVar );
                        }
                        else
                        {
                            stVarAlarmClass = string.Format( 
                                "__Alm__{0}_GVL.{1}",
                                onAlarmClass, 
                                onAlarmClassVar );
                        }
                        try
                        {
                            APEnvironment.OnlineExpressionInterpreter.Parse( _initParams.OnlineApplication, stVarAlarmClass );
                        }
                        catch ( OnlineExpressionException )
                        {
                            AddError( String.Format( StringsVisuElementImplementationExtensions.AlarmClassNotFound_Error1, alarmClass.Trim() ) );
                        }
                    }
                }

                // Both priority bounds are inclusive: with 2 and 5, priorities 2 to 5 pass and 6
                // is dropped; if from is greater than to, no alarm passes.
                byte bPriorityFrom = alarmTableComplexElementDelegate.GetPriorityFrom();
                byte bPriorityTo = alarmTableComplexElementDelegate.GetPriorityTo();
                // The Hashtable serves only as a set of class names; the ContainsKey check stops
                // Add from throwing when a name appears twice.
                Hashtable htAlarmClasses = new Hashtable();
                int i;

                if ( !bAlarmClassNameIsIllegal && alarmClasses != null )
                {
                    for ( i = 0; i < alarmClasses.Length; i++ )
                    {
                        if ( !htAlarmClasses.ContainsKey( alarmClasses[ i ].MetaObject.Name ) )
                        {
                            htAlarmClasses.Add( alarmClasses[ i ].MetaObject.Name, null );
                        }
                    }
                }
                if ( alarmGroupsForPar != null )
                {
                    // Rebuilt on every call; Dictionary.Add throws ArgumentException if two
                    // returned groups share an InternalID.
                    _htAlarmGroups = new Dictionary<uint, IAlarmGroupObject>();
                    for ( i = 0; i < alarmGroupsForPar.Length; i++ )
                    {
                        _htAlarmGroups.Add( alarmGroupsForPar[ i ].InternalID, alarmGroupsForPar[ i ] );
                        String generatedArrayName = alarmManagerToolkit.GetGeneratedArrayName( alarmGroupsForPar[ i ] );
                        IAlarm[] alarms = alarmGroupsForPar[ i ].Alarms;
                        if ( alarms != null )
                        {
                            for ( int j = 0; j < alarms.Length; j++ )
                            {
                                IAlarmClassObject alarmClassObject = alarms[ j ].GetAlarmClass(iProjectHandle);
                                if ( alarmClassObject != null )
                                {
                                    // Alarms without a class never pass. If the class names were
                                    // illegal, every alarm with a class passes; otherwise its
                                    // class name must be one of the requested classes.
                                    if ( bAlarmClassNameIsIllegal || htAlarmClasses.ContainsKey( alarmClassObject.MetaObject.Name ) )
                                    {
                                        if ( bPriorityFrom <= alarmClassObject.Priority && alarmClassObject.Priority <= bPriorityTo )
                                        {
                                            AlarmMonitoringArrayElement alarmMonitoringArrayElement = new AlarmMonitoringArrayElement(
                                                String.Format( "{0}[{1}]^", generatedArrayName, j ),
                                                alarmGroupsForPar[ i ],
                                                alarms[ j ],
                                                j );
                                            alarmMonitoringArrayElements.Add( alarmMonitoringArrayElement );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return alarmMonitoringArrayElements;
        }

        /// <summary>
        /// The flag is set even when VisualizationData is null, so in that case the counter
        /// variables are never registered and no later call retries it.
        /// </summary>
        private void Initialize( IVisualElementIEC visualElementIEC )
        {
            if ( this._bInitialized == false )
            {
                if ( this._initParams.VisualizationData != null )
                {
                    IVisualizationData visualizationData = this._initParams.VisualizationData;
                    this._visualElem = visualizationData.GetVisualElem( visualElementIEC );

                    IVisuOnlineManager onlineVisuOnlineManager = (IVisuOnlineManager)_initParams.VisuOnlineManager;
                    IGlobalContext globalContext = this._initParams.VisualizationInstance.GlobalContext;
                    // Each variable is resumed straight after registration so that its value is
                    // updated before call types 4 and 13 read it.
                    this._onlineVarAlarmStateTransitionCounter = onlineVisuOnlineManager.RegisterVariable( visualElementIEC, GLOBAL_TRANSITION_COUNTER_VARIABLE, globalContext );
                    this._onlineVarAlarmStateTransitionCounter.Resume( globalContext );

                    this._onlineVarAlarmStorageCounter = onlineVisuOnlineManager.RegisterVariable( visualElementIEC, ALARM_STORAGE_COUNTER_VARIABLE, globalContext );
                    this._onlineVarAlarmStorageCounter.Resume( globalContext );

                    this._onlineVarTimestampFirstDiskFullEvent = onlineVisuOnlineManager.RegisterVariable( visualElementIEC, "AlarmManager.AlarmGlobals.g_ErrorHandler.m_dwTimestampFirstDiskFullEvent", globalContext );
                    this._onlineVarTimestampFirstDiskFullEvent.Resume( globalContext );
                }
                this._bInitialized = true;
            }
        }

        private void AddInterfaceError( string stVariable, string stExpectedInterface )
        {
            // Builds a message naming the variable and the interface it lacks, then reports it
            // through AddError.
            string stErrorMsg = String.Format( StringsVisuElementImplementationExtensions.NoExpectedInterface_Error, stVariable, stExpectedInterface );
            AddError( stErrorMsg );
        }

        private void AddError( string stErrorMsg )
        {
            // Null or empty messages are dropped, so callers can pass on error strings from the
            // toolkit without checking them.
            if ( !String.IsNullOrEmpty( stErrorMsg ) )
            {
                this._initParams.VisuMessageManager.AddError( stErrorMsg, this._initParams.SourcePosition );
            }
        }

        /// <summary>
        /// Returns the AlarmManagerToolkit default component (component implementing alarm manager stuff, like generating AlarmMgr
        /// identifiers and manipulating categoy hierarchies)
        /// </summary>
        private IAlarmManagerToolkit AlarmManagerToolkit
        {
            get
            {
                // Created on first use and then kept; later reads return the same toolkit
                // instance.
                if ( _alarmManagerToolkit == null )
                {
                    _alarmManagerToolkit = APEnvironment.CreateAlarmMgrToolkit();
                }
                return _alarmManagerToolkit;
            }
        }

        protected IAlarmTableComplexElementDelegate GetAlarmTableComplexElementDelegate( IVisualElem visualElem )
        {
            // Created and initialised once, with the visual element of the first caller; later
            // calls return that instance and ignore their argument.
            if ( _alarmTableComplexElementDelegate == null )
            {
                _alarmTableComplexElementDelegate = APEnvironment.CreateAlarmTableComplexElementDelegate();
                // Initialode by ElementCall() is not enough, because then we would not have a visual element
                _alarmTableComplexElementDelegate.Initialize(visualElem);
            }
            return _alarmTableComplexElementDelegate;
        }


        /// <summary>
        /// Return list of alarm groups of the currently selected application based on the corresponding
        /// parameter of the alarm table element as it is at the moment in the visualisation software
        /// </summary>
        /// <param name="stErrMsg">An error message, if there is one, otherwise null or empty string</param>
        private IAlarmGroupObject[] DetermineAlarmGroups( IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate, IAlarmManagerToolkit alarmManagerToolkit, Guid gdOnlineApplication, int iProjectHandle, out string stErrMsg )
        {
            // Resolves the group parameter through the toolkit, which returns the groups, an error
            // message and a flag marking illegal names; stErrMsg is assigned here before the
            // method returns.
            bool bAlarmGroupNameIsIllegal = false;
            IAlarmGroupObject[] alarmGroups = null;
            string stRequestedAlarmGroups = alarmTableComplexElementDelegate.GetAlarmGroups();

            IMetaObjectStub application = alarmTableComplexElementDelegate.GetApplication( gdOnlineApplication, iProjectHandle );
            stErrMsg = alarmManagerToolkit.DetermineAlarmGroups( stRequestedAlarmGroups, application, out alarmGroups, out bAlarmGroupNameIsIllegal );
            if ( !bAlarmGroupNameIsIllegal && _initParams != null )
            {
                foreach ( String alarmGroup in stRequestedAlarmGroups.Split( new char[] { ',' } ) )
                {
                    // Argument {1} comes first in the format: group "Grp1" becomes
                    // "__Alm__GVL.g_instWrapper.g_Inst.gen_Inst_Grp1_AlarmGroup", and a parse
                    // failure adds an error for that group.
                    String stVarAlarmGroup = String.Format( "__Alm__GVL.{1}.gen_Inst_{0}_AlarmGroup", alarmGroup.Trim(), "g_instWrapper.g_Inst" );
                    try
                    {
                        APEnvironment.OnlineExpressionInterpreter.Parse( _initParams.OnlineApplication, stVarAlarmGroup );
                    }
                    catch ( OnlineExpressionException )
                    {
                        AddError( String.Format( StringsVisuElementImplementationExtensions.AlarmGroupNotFound_Error, alarmGroup.Trim() ) );
                    }
                }
            }

            return alarmGroups;
        }

        private void CreateAlarmServiceClient()
        {
            // Runs during call type 0, after RegisterStateVariables has set _visualElem through
            // GetRelevantAlarms, so the delegate is created with the element.
            IOnlineDevice onlineDevice = OnlineManagerAccess.GetOnlineDevice( _initParams.OnlineApplication );
            IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate = this.GetAlarmTableComplexElementDelegate( _visualElem );
            IMetaObjectStub application = alarmTableComplexElementDelegate.GetApplication( _initParams.OnlineApplication, _initParams.VisuContainingProjectHandle );
            this._alarmManagerServiceClient = APEnvironment.CreateAlarmMgrServiceClient();
            this._alarmManagerServiceClient.Initialize( onlineDevice, alarmTableComplexElementDelegate, AlarmManagerToolkit, application, this._initParams.VisuMessageManager );
        }

        private void CreateRowSpanArray( IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam )
        {
            IVisuStructAlarmTableElementCallParam4 p4 = alarmTableElementCallParam as IVisuStructAlarmTableElementCallParam4;
            if ( p4 != null )
            {
                // The array gets one short per registered alarm, so 12 alarms give short[12]; both
                // the array and its length go to the version 4 parameter.
                short sizeOfRowSpansArray = (short)_htAlarms.Count;
                short[] rowSpansPointer = new short[ sizeOfRowSpansArray ];
                p4.Set_pausirowspans( rowSpansPointer );
                p4.Set_icountrowspans( sizeOfRowSpansArray );
            }
        }

        private void DetermineTestLists()
        {
            // Determine text lists
            _htTextLists = new Dictionary<String, ITextListObject>();
            // Errors are collected first and reported afterwards through AddError, which ignores
            // empty entries.
            List<String> lstErrors = new List<string>();
            IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;
            ICollection<IAlarmGroupObject> alarmGroupsWithTextLists = GetAlarmGroupsWithTextLists( this.GetAlarmTableComplexElementDelegate( _visualElem ), alarmManagerToolkit, _initParams.OnlineApplication, _initParams.VisuContainingProjectHandle, lstErrors );
            foreach ( String stLine in lstErrors )
            {
                AddError( stLine );
            }

            foreach ( IAlarmGroupObject alarmGroupObject in alarmGroupsWithTextLists )
            {
                // Keyed by group name, which is the key RetrieveMessage uses; Dictionary.Add
                // throws if two groups share a name.
                _htTextLists.Add( alarmGroupObject.MetaObject.Name, alarmGroupObject.TextList );
            }
        }

        private void RegisterStateVariables( IVisualElementIEC pVisElement, IGlobalContext globalContext )
        {
            List<String> lstErrors = new List<String>();
            // The alarm selection is the same one the web helper methods use, so the online state
            // variables match the web variable list.
            ICollection<AlarmMonitoringArrayElement> alarmMonitoringArrayElements = GetRelevantAlarms( _visualElem, _initParams.OnlineApplication, _initParams.VisuContainingProjectHandle, lstErrors );
            foreach ( String stErr in lstErrors )
            {
                AddError( stErr );
            }

            // All three maps are recreated here, so a repeated call type 0 replaces the earlier
            // registrations.
            _htVisuOnlineVariablesState = new Dictionary<IVisuOnlineVariable, AlarmVariableInfo>();
            _htMonitoringExpressions = new Dictionary<AlarmVariableInfo, AlarmMonitoringExpressions>();
            _htAlarms = new Dictionary<AlarmVariableInfo, IAlarm>();
            IVisuOnlineManager onlineVisuOnlineManager = (IVisuOnlineManager)_initParams.VisuOnlineManager;
            IAlarmManagerToolkit alarmManagerToolkit = AlarmManagerToolkit;

            foreach ( AlarmMonitoringArrayElement alarmMonitoringArrayElement in alarmMonitoringArrayElements )
            {
                String stVarAlarmState = String.Format( "{0}.m_eState", alarmMonitoringArrayElement.GetGeneratedArray() );
                IVisuOnlineVariable monitoringOnlineVariable = onlineVisuOnlineManager.RegisterVariable( pVisElement, stVarAlarmState, globalContext );

                IAlarm alarm = alarmMonitoringArrayElement.GetAlarm();
                AlarmVariableInfo alarmVariableInfo = new AlarmVariableInfo( alarmManagerToolkit, alarmMonitoringArrayElement.GetAlarmGroup(), alarmMonitoringArrayElement.GetAlarmIndex() );

                // Dictionary.Add throws if two selected alarms produce equal AlarmVariableInfo
                // keys.
                _htVisuOnlineVariablesState.Add( monitoringOnlineVariable, alarmVariableInfo );
                _htAlarms.Add( alarmVariableInfo, alarm );
            }
        }

        protected virtual void DetermineActiveAlarms( IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam, IVisualElementIEC pVisElement, IGlobalContext globalContext )
        {
            // iCounter counts only the alarms added to activeAlarms, so the row count equals the
            // array length.
            short iCounter = 0;
            bool bAllQualitiesAreGood = true;
            IVisuOnlineManager onlineVisuOnlineManager = (IVisuOnlineManager)_initParams.VisuOnlineManager;
            List<IAlarmMetaObjectStub3> activeAlarms = new List<IAlarmMetaObjectStub3>();
            foreach ( IVisuOnlineVariable monitoringOnlineVariable in _htVisuOnlineVariablesState.Keys )
            {
                // One variable without good quality withholds the whole list this cycle; the loop
                // still goes on, so expressions of other alarms are created or released.
                if ( monitoringOnlineVariable.IsGood( globalContext ) )
                {
                    AlarmVariableInfo alarmVariableInfo = _htVisuOnlineVariablesState[ monitoringOnlineVariable ];
                    AlarmMonitoringExpressions alarmMonitoringExpressions = null;
                    _htMonitoringExpressions.TryGetValue( alarmVariableInfo, out alarmMonitoringExpressions );
                    IAlarm alarm = null;
                    if ( _htAlarms.TryGetValue( alarmVariableInfo, out alarm ) )
                    {
                        short usiState = (short)monitoringOnlineVariable.GetValueAsDouble( globalContext );
                        // States 0 and 1 count as inactive; any other state value makes the alarm
                        // a candidate row.
                        if ( usiState != 0 && 1 != usiState )
                        {
                            // The first time an alarm is seen active, only its monitoring
                            // expressions are created and stored, and it is not listed; it becomes
                            // a row from the next call on. For example, an alarm entering state 2
                            // on call N is reported on call N+1.
                            if ( alarmMonitoringExpressions == null )
                            {
                                alarmMonitoringExpressions = new AlarmMonitoringExpressions(
                                    alarmVariableInfo,
                                    alarm,
                                    onlineVisuOnlineManager,
                                    pVisElement,
                                    _initParams.OnlineApplication,
                                    _initParams.VisuContainingProjectHandle,
                                    globalContext );
                                _htMonitoringExpressions.Add( alarmVariableInfo, alarmMonitoringExpressions );
                            }
                            else
                            {
                                AlarmMetaObjectStub alarmMetaObjectStub = new AlarmMetaObjectStub( alarmVariableInfo, alarmMonitoringExpressions );
                                alarmMetaObjectStub.SetState( usiState );
                                activeAlarms.Add( alarmMetaObjectStub );
                                iCounter++;
                            }
                        }
                        else
                        {
                            // When an alarm goes back to state 0 or 1, its expressions are
                            // released and removed, so a later activation starts again with
                            // creation.
                            if ( alarmMonitoringExpressions != null )
                            {
                                alarmMonitoringExpressions.Release( globalContext );
                                _htMonitoringExpressions.Remove( alarmVariableInfo );
                            }
                        }
                    }
                }
                else
                {
                    bAllQualitiesAreGood = false;
                }
            }
            // The count and the array are written only when every state was good; otherwise the
            // array is set to null and the row count is not updated.
            if ( bAllQualitiesAreGood )
            {
                _activeAlarmsDataBlock.SetCountRows( iCounter, globalContext );
                _activeAlarmsDataBlock.SetActiveAlarms( activeAlarms.ToArray(), globalContext );
            }
            else
            {
                _activeAlarmsDataBlock.SetActiveAlarms( null, globalContext );
            }
            alarmTableElementCallParam.Set_alarmdatablock( _activeAlarmsDataBlock );
        }

        private void RetrieveData( IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam, IGlobalContext globalContext )
        {
            // The stub comes from the element, and the type of data selects which cell content is
            // written to pstdata.
            IAlarmMetaObjectStub3 alarmMetaObjectStub = alarmTableElementCallParam.Get_alarmmetaobjectstub();
            short iTypeOfData = alarmTableElementCallParam.Get_itypeofdata();
            // The lookup succeeds only if the key built from the stub equals a key that
            // RegisterStateVariables built for a selected alarm.
            AlarmVariableInfo alarmVariableInfo = new AlarmVariableInfo(alarmMetaObjectStub, globalContext);
            IAlarm alarm = null;
            if ( _htAlarms.TryGetValue( alarmVariableInfo, out alarm ) )
            {
                IAlarmClassObject alarmClass = GetAlarmClass( alarm );
                short usiPriority = 0;
                string stAlarmClassName = String.Empty;
                // Without an alarm class the priority stays 0 and the class name stays empty, so
                // those cells get "0" and an empty IEC string.
                if (alarmClass != null)
                {
                    usiPriority = alarmClass.Priority;
                    stAlarmClassName = alarmClass.MetaObject.Name;
                }
                short sState = alarmMetaObjectStub.GetState(globalContext);
                switch ( iTypeOfData )
                {
                    case 1:     // display options
                        RetrieveDisplayOptions( alarmTableElementCallParam, alarmClass, sState, globalContext );
                        break;
                    case 5:     // alarm class
                        alarmTableElementCallParam.Set_pstdata( ToIecCharArray( stAlarmClassName ) );
                        break;
                    case 3:     // message
                        // Message number 1 is requested the same way as type 101 would be if the
                        // range below began at 101.
                        RetrieveMessage(
                            1,
                            alarmTableElementCallParam,
                            alarmMetaObjectStub,
                            alarm,
                            alarmClass,
                            sState,
                            usiPriority,
                            String.Empty,
                            stAlarmClassName,
                            globalContext);
                        break;
                    case 4:     // priority
                        alarmTableElementCallParam.Set_pstdata( ToIecCharArray( usiPriority.ToString() ) );
                        break;
                    default:
                        // Types 102 to 110 select messages 2 to 9 by subtracting 100, so 104 asks
                        // for message 4; any other unknown type writes nothing.
                        if ( 102 <= iTypeOfData && iTypeOfData <= 110 )
                        {
                            RetrieveMessage(
                                iTypeOfData - 100,
                                alarmTableElementCallParam,
                                alarmMetaObjectStub,
                                alarm,
                                alarmClass,
                                sState,
                                usiPriority,
                                String.Empty,
                                stAlarmClassName,
                                globalContext);
                        }
                        break;
                }
            }
            else
            {
                // A stub that does not match any registered alarm gets null as its data.
                alarmTableElementCallParam.Set_pstdata( null );
            }
            return;
        }



        private void CreateAlarmDataBlocks( IGlobalContext globalContext )
        {
            // The blocks are created by type name; if an object lacks IAlarmDataBlock2, the field
            // keeps its earlier value, which is null on the first call.
            object activeAlarmsDataBlock = _initParams.AssemblyObjectFactory.CreateInstance( "VisuFbActiveAlarmsDataBlock", globalContext );
            if ( activeAlarmsDataBlock is IAlarmDataBlock2 )
            {
                _activeAlarmsDataBlock = (IAlarmDataBlock2)activeAlarmsDataBlock;
            }

            object alarmStorageDataBlock = _initParams.AssemblyObjectFactory.CreateInstance( "VisuFbAlarmStorageDataBlock", globalContext );
            if ( alarmStorageDataBlock is IAlarmDataBlock2 )
            {
                _alarmStorageDataBlock = (IAlarmDataBlock2)alarmStorageDataBlock;
            }
        }

        private void DetermineSpecializedInterfaces( IGlobalContext globalContext )
        {
            // Without init parameters nothing is checked or stored, and the three fields stay
            // null.
            if ( _initParams != null )
            {
                if ( _initParams.AssemblyObjectFactory is IGeneratedAlarmTableAssemblyObjectFactory2 )
                {
                    _generatedAlarmTableAssemblyObjectFactory = (IGeneratedAlarmTableAssemblyObjectFactory2)_initParams.AssemblyObjectFactory;
                }
                else
                {
                    AddInterfaceError( "AssemblyObjectFactory", "IGeneratedAlarmTableAssemblyObjectFactory2" );
                }

                // A context with only IVisuGlobalContextAlarmTableAccess2 is accepted without an
                // error but not stored, so RetrieveMessage then skips placeholder replacement.
                if ( globalContext is IVisuGlobalContextAlarmTableAccess3 )
                {
                    _visuGlobalContextAlarmTableAccess3 = (IVisuGlobalContextAlarmTableAccess3)globalContext;
                }
                else if ( !( globalContext is IVisuGlobalContextAlarmTableAccess2 ) )
                {
                    AddInterfaceError( "globalContext", "IVisuGlobalContextAlarmTableAccess" );
                }

                if ( _initParams.VisualizationInstance.ExternalMethods is IRequiredExternalMethods3 )
                {
                    _requiredExternalMethods3 = (IRequiredExternalMethods3)_initParams.VisualizationInstance.ExternalMethods;
                }
                else
                {
                    AddInterfaceError( "this._initParams.VisualizationInstance.ExternalMethods", "IRequiredExternalMethods3" );
                }
            }
        }

        protected IAlarmClassObject GetAlarmClass( IAlarm alarm )
        {
            IAlarmClassObject alarmClass = null;
            try
            {
                // If the class cannot be found, an error naming the alarm ID is added and null is
                // returned, which RetrieveData handles as priority 0 with an empty class name.
                alarmClass = alarm.GetAlarmClass(_initParams.VisuContainingProjectHandle);
            }
            catch ( AlarmClassNotFoundException )
            {
                AddError( String.Format( StringsVisuElementImplementationExtensions.AlarmClassNotFound_Error, alarm.ID ) );
            }
            return alarmClass;
        }

        private static string ToIecString( string stString )
        {
            // The terminator is added only if it is not already there, by ordinal comparison: "12"
            // becomes "12\0", while "12\0" stays the same.
            if ( !stString.EndsWith( NULL_CHAR, StringComparison.Ordinal ) )
            {
                stString += NULL_CHAR;
            }
            return stString;
        }

        /// <summary>
        /// For example "5" gives the array {'5', '\0'} of length 2, which is the form Set_pstdata
        /// receives for class name and priority.
        /// </summary>
        internal static char[] ToIecCharArray( string stString )
        {
            stString = ToIecString( stString );
            return stString.ToCharArray();
        }

        private ICharBufferString GetMessageCharBufferString( IGlobalContext globalContext )
        {
            // This buffer serves as the placeholder pattern for ReplaceAlarmPlaceholdersConverted.
            ICharBufferString messageCharBufferString = _generatedAlarmTableAssemblyObjectFactory.CreateICharBufferString( 0, 0, globalContext );
            char[] messageCharArray = new char[ TEXTBUFFER_SIZE ];
            char[] messageIecCharArray = ToIecCharArray( "MESSAGE" );
            // The terminated "MESSAGE" fills the first 8 of the 1000 chars, and the rest keep
            // their default value; InitConverted gets the full 1000 as the length.
            Array.Copy( messageIecCharArray, messageCharArray, messageIecCharArray.Length );
            messageCharBufferString.InitConverted( messageCharArray, messageCharArray.Length, globalContext );
            return messageCharBufferString;
        }

        private void RetrieveDisplayOptions( IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam, IAlarmClassObject alarmClass, short sState, IGlobalContext globalContext )
        {
            // The stub's state value is cast straight to AlarmState to pick the class's display
            // options for that state; null options are passed on as null.
            IDisplayOptions displayOptions = alarmClass.GetDisplayOptions( (PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmState) sState );
            if ( displayOptions == null )
            {
                alarmTableElementCallParam.Set_pdisplayoptions( null );
                return;
            }

            // Without the generated factory no display options object can be created, so nothing
            // is written to the parameter.
            if ( _generatedAlarmTableAssemblyObjectFactory != null )
            {
                IVisuStructAlarmDisplayOptions visuStructAlarmDisplayOptions = _generatedAlarmTableAssemblyObjectFactory.CreateIVisuStructAlarmDisplayOptions( globalContext );
                alarmTableElementCallParam.Set_pdisplayoptions( visuStructAlarmDisplayOptions );
                // Font name, height, flags and colour are written only when a font name is set;
                // otherwise the created structure keeps its defaults for them.
                if ( !String.IsNullOrEmpty( displayOptions.FontName ) )
                {
                    visuStructAlarmDisplayOptions.Set_fontname( displayOptions.FontName );
                    visuStructAlarmDisplayOptions.Set_fontheight( (short)displayOptions.FontSize );
                    visuStructAlarmDisplayOptions.Set_fontflags( (int)displayOptions.Style );
                    // A font colour whose ARGB value is 0 is replaced by Color.Black; any other
                    // value is passed on unchanged.
                    int alarmFontColorIfBlack = displayOptions.FontColor.ToArgb() != 0 ? displayOptions.FontColor.ToArgb() : Color.Black.ToArgb();
                    visuStructAlarmDisplayOptions.Set_fontcolor( alarmFontColorIfBlack );
                }
                if ( displayOptions.BackgroundColor != null )
                {
                    visuStructAlarmDisplayOptions.Set_backgroundcolor( displayOptions.BackgroundColor.Color.ToArgb() );
                }
                if ( !String.IsNullOrEmpty( displayOptions.BitmapID ) )
                {
                    visuStructAlarmDisplayOptions.Set_stimageid( displayOptions.BitmapID );
                    visuStructAlarmDisplayOptions.Set_btransparent( displayOptions.Transparent );
                    if ( displayOptions.Transparent )
                    {
                        // A transparent bitmap without a transparent colour adds an error and
                        // returns; the values already set stay on the parameter's structure.
                        if ( displayOptions.TransparentColor == null )
                        {
                            AddError( StringsVisuElementImplementationExtensions.NoTransparentColor_Error );
                            return;
                        }
                        visuStructAlarmDisplayOptions.Set_transparentcolor( displayOptions.TransparentColor.Color.ToArgb() );
                    }
                }            
            }
        }

        private void RetrieveMessage(
           int iWhichMessage,
           IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam,
           IAlarmMetaObjectStub3 alarmMetaObjectStub,
           IAlarm alarm,
           IAlarmClassObject alarmClass,
           short sState,
           short usiPriority,
           string stExpression,
           string stAlarmClassName,
           IGlobalContext globalContext )
        {
            // The alarm ID is used as the text resource ID for message 1, as the key of the
            // placeholder error, and as an argument to placeholder replacement.
            string messageIdentifier = alarm.ID;

            if ( _generatedAlarmTableAssemblyObjectFactory != null )
            {
                char[] textLineCharArray = new char[ TEXTBUFFER_SIZE ];
                ICharBufferString textLineCharBufferString = _generatedAlarmTableAssemblyObjectFactory.CreateICharBufferString( 0, 0, globalContext );
                // The text line buffer receives the result of placeholder replacement; if
                // replacement is skipped, it is passed on as created.
                textLineCharBufferString.InitConverted( textLineCharArray, textLineCharArray.Length, globalContext );

                // WRORA-472 Missing re-try 
                ICharBufferString messageCharBufferString = GetMessageCharBufferString( globalContext );

                String alarmGroupName = alarmMetaObjectStub.GetAlarmGroup( globalContext );
                string stMessage = string.Empty;
                ITextListObject textListObject = null;

                // A message text is looked up only when the alarm's group has a text list and the
                // version 3 external methods are present; otherwise stMessage stays empty.
                if ( _htTextLists.TryGetValue( alarmGroupName, out textListObject ) && _requiredExternalMethods3 != null )
                {
                    string stLanguageId = _requiredExternalMethods3.DynamicTextGetCurrentLanguage();

                    string messageTextResourceID = String.Empty;
                    if ( 1 == iWhichMessage )
                    {
                        // VISU-2434 Wrong COL_GROUP_MESSAGE shows the ID instead of text
                        messageTextResourceID = messageIdentifier;
                    }
                    else
                    {
                        IAlarm3 alarm3 = alarm as IAlarm3;
                        if ( alarm3 != null )
                        {
                            try
                            {
                                // GetMessageID may throw ArgumentException for a message number
                                // the alarm does not support; the resource ID then stays empty.
                                messageTextResourceID = alarm3.GetMessageID( iWhichMessage );
                            }
                            catch ( ArgumentException )
                            {
                            }
                        }
                    }

                    stMessage = textListObject.GetTextFromID( messageTextResourceID, stLanguageId );
                }

                // the message text must not contain the message placeholder itself
                // WRORA-472 Missing re-try
                if ( stMessage.Contains("MESSAGE") )
                {
                    alarmTableElementCallParam.Set_pstdata( ToIecCharArray( StringsVisuElementImplementationExtensions.InvalidMessagePlaceholder_Text ) );
                    _initParams.VisuMessageManager.AddError( String.Format( StringsVisuElementImplementationExtensions.InvalidMessagePlaceholder_Error, messageIdentifier, alarmGroupName), 0 );
                    return;
                }

                // The text is terminated with '\0' so that the replacement step receives an
                // IEC-style string.
                char[] textLineIECCharArray = ToIecCharArray( stMessage );

                // WRORA-472 Missing re-try
                // Ersetzung durchführen: alle MESSAGE Inkl. User Text mit entsprechendem Platzhalter ersetzen.
                if ( null != _visuGlobalContextAlarmTableAccess3 )
                {
                    // The message text is expanded into the text line buffer, with the "MESSAGE"
                    // buffer as the placeholder and the alarm's stub, ID, priority and class name
                    // supplying the values.
                    _visuGlobalContextAlarmTableAccess3.ReplaceAlarmPlaceholdersConverted(
                        messageCharBufferString,
                        textLineCharBufferString,
                        alarmMetaObjectStub,
                        textLineIECCharArray,
                        messageIdentifier,
                        usiPriority,
                        stAlarmClassName,
                        globalContext);
                }

                // The text line buffer's contents are returned as the cell data, whether or not
                // replacement ran.
                alarmTableElementCallParam.Set_pstdata( textLineCharBufferString.AsWString(globalContext) );
            }
        }

        /// <summary>
        /// Does nothing here; derived classes can override it to add setup that needs everything
        /// from call type 0.
        /// </summary>
        protected virtual void AfterInitialize()
        {
        }
    }
}
