/*
 * Drives a trace chart element in a visualization. The host first calls Initialize(initParams) to
 * supply the shared parameters and hook application reset events. After that it repeatedly calls
 * ElementCall with a parameter object whose call type selects an action: build the plot, refresh
 * data, return a variable name or sampled value, or start, stop, store or restore a trace packet
 * on the device. The first ElementCall resolves the visual element, its configured packet and a
 * device trace manager. Call type 0 builds the axes, plots and per-variable plot data from the
 * appearance settings. Later type 1 calls create the device packet once and then copy each
 * variable's timestamps and values into that plot data, through state kept in fields such as
 * _traceMgrPacketRun, _plotDataSource and the two timestamp value arrays.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trace;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator;
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace {

    using Online = PELTELOR.ElreVia.Core.Online;
    using FPlot = PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;
    using Elem = PELTELOR.ElreVia.VisualElem;
    using VisuTrace = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
    using IFontDesc = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IFontDesc;
    using IAppearanceSettings = PELTELOR.ElreVia.VisualElem.IAppearanceSettings;

    /// <summary>
    /// Besides the element call interfaces, the class receives axis position callbacks from the
    /// plot through IAdditionalYAxisObserver; SetYAxisActive uses the positions recorded by those
    /// callbacks for its hit tests.
    /// </summary>
    [TypeGuid("{7032D4EB-E769-48E9-B25F-1738261CC016}")]
    public class TraceComplexElementCall2 : IComplexElementCall, IComplexElementCallInitialized, IAdditionalYAxisObserver
    {
        /// <summary>
        /// Set only by the public Initialize(initParams). Nearly every method dereferences it, so
        /// that method must have run before any ElementCall.
        /// </summary>
        protected IComplexElementCallInitializeParameters _initParams;
        /// <summary>
        /// Guards the protected Initialize. ElementCall invokes it on every call, so this flag
        /// keeps the element, packet, managers and trace manager from being resolved more than
        /// once.
        /// </summary>
        protected bool _bInitialized;
        /// <summary>
        /// Resolved once from the visualization data. It stays null when no visual element instance
        /// exists, and an error is reported in that case.
        /// </summary>
        protected IVisualElem _visualElem;
        protected IVisualElementIEC _visualElementIEC;
        /// <summary>
        /// Configured packet taken from the element's "Trace" member. It is the source of packet
        /// and task names, variable list, buffer sizes, flags and appearance.
        /// </summary>
        protected Elem.ITraceMgrPacket _traceMgrPacketConf;
        /// <summary>
        /// Device-side packet. It is created through the factory, replaced when the observer
        /// reports a change, or reread after a restore. Its nPacketHandle addresses every start,
        /// stop, store and reset request.
        /// </summary>
        private Online.ITraceMgrPacket _traceMgrPacketRun;
        /// <summary>
        /// Builds the run packet from the configured packet. It is recreated after the owning
        /// application is reset.
        /// </summary>
        private TraceObjectFactory _traceObjectFactory;
        /// <summary>
        /// Created in Initialize from the online device of the owning device object. It is left
        /// unset when no device object owns the element.
        /// </summary>
        private Online.IDeviceTraceManager5 _deviceTraceManager;
        /// <summary>
        /// One entry per variable, filled by ReadTraceMgrPacket. Index i matches online variable i
        /// and configured variable i.
        /// </summary>
        protected IVisuTracePlotData[] _plotDataSource;
        /// <summary>
        /// Together with _plotDiagrams and _plots, these are parallel arrays of one entry per
        /// variable. They are allocated only when the visualization is online and variables exist.
        /// </summary>
        protected FPlot.IPlotAxis[] _plotAxesY1;
        protected FPlot.IPlotDiagram[] _plotDiagrams;
        protected FPlot.IPlot[] _plots;
        /// <summary>
        /// Built from the diagram's additional axis settings. Its indexes match
        /// _additionalYAxesSettings and _sAdditionalYAxesPositions.
        /// </summary>
        private FPlot.IPlotAxis[] _additionalYAxes;
        private VisuTrace.IAxisSettings[] _additionalYAxesSettings;
        /// <summary>
        /// Count returned by GetAdditionalYAxes. When it is zero, SetAdditionalYAxes leaves the
        /// existing axis arrays untouched.
        /// </summary>
        private int _iCountAdditionalYAxes;
        /// <summary>
        /// Screen x position of each additional axis, reported by the plot through the observer
        /// callbacks. Int16.MinValue marks a position not yet calculated.
        /// </summary>
        private Int16[] _sAdditionalYAxesPositions;
        /// <summary>
        /// Screen x position of the common y axis, used as the fallback hit target in
        /// SetYAxisActive.
        /// </summary>
        private Int16 _sDefaultYAxisXPosition;
        /// <summary>
        /// Plot object read from the element's "m_fplot" value during call type 0. All axis, plot
        /// and background setup goes through it.
        /// </summary>
        protected FPlot.IVisuFbFPlot _fplot;
        /// <summary>
        /// Supplied by call type 0 before SetAppearanceSettings runs, because every axis and plot
        /// configuration is converted through it.
        /// </summary>
        protected IVisuFbConfigurationHelper _visuConfigurationHelper;
        protected IVisuFbOnlineHelper _visuFbOnlineHelper;
        /// <summary>
        /// Time axis settings taken from the configuration and used for axis conversion. The Run
        /// variants are built from cloned settings and feed the axis scaler and the scale updates.
        /// </summary>
        protected VisuTrace.IAxisSettings _axisSettingsXConf;
        protected VisuTrace.IAxisSettings _axisSettingsXRun;
        protected VisuTrace.IAxisSettings _axisSettingsYRun;

        /// <summary>
        /// Relates to the class member variable m_aTriggerTimestampValues in the generated code.
        /// </summary>
        private Object[] _triggerTimestampValues;

        /// <summary>
        /// Relates to the class member variable m_aCursorTimestampValues in the generated code.
        /// </summary>
        private Object[] _cursorTimestampValues;

        /// <summary>
        /// The element seen as a setter provider. It is used only to publish the variable count; it
        /// stays null when the element does not implement the interface.
        /// </summary>
        private IGenericSetterProvider _traceAsGenericSetterProvider;
        /// <summary>
        /// Created anew by each call type 0 and handed to the host in ElementCallInitialize.
        /// RestorePacket and ReadTraceMgrPacket report their outcomes through its flags.
        /// </summary>
        private ErrorContainer _errorContainer = null;
        
        /// <summary>
        /// Relates to the class member variable m_xVisualizationOnline in the generated code.
        /// </summary>
        protected bool _bVisualizationOnline;
        /// <summary>
        /// Created by CreateAxisScaler from the run axis settings and installed into the plot with
        /// ChangeScaler.
        /// </summary>
        protected FPlot.IAxisScaler _axisScaler;

        /// <summary>
        /// Flag for successfull Packet-Creation.
        /// </summary>
        private bool _bPacketCreated = false;
        /// <summary>
        /// Owning application object of the element. AfterApplicationReset compares its guid to
        /// decide whether the packet must be rebuilt.
        /// </summary>
        protected IMetaObjectStub _mosApplication;
        /// <summary>
        /// Resolved from the application guid in the initialization parameters. Its
        /// ApplicationState gates both data updates and error reporting.
        /// </summary>
        private Online.IOnlineApplication _onlineApplication;
        protected Online.IOnlineDevice6 _onlineDevice;
        /// <summary>
        /// Null when the visualization data offers no style. Style colors and fonts then use their
        /// fallback values and a warning is logged.
        /// </summary>
        private IVisualizationStyle _visualizationStyle;
        /// <summary>
        /// Relevant for limiting mouse cursor.
        /// Relates to the class member variable m_dwMinTimestamp in the generated code.
        /// </summary>
        private long _lMinTimestamp;
        /// <summary>
        /// Relevant for limiting mouse cursor.
        /// Relates to the class member variable m_dwMaxTimestamp in the generated code.
        /// </summary>
        private long _lMaxTimestamp;
        /// <summary>
        /// True between BeforeApplicationReset and AfterApplicationReset. While set,
        /// HandleOnlineManagerException reports nothing.
        /// </summary>
        private bool _bResetApplicationInProgress = false;
        /// <summary>
        /// Built once in Initialize. Call type 15 asks it whether a variable index is visible.
        /// </summary>
        private  VariableVisibilityManager _variableVisibilityManager;
        private MinimumMaximumYAxisLimitManager _minimumMaximumYAxisLimitManager;
        /// <summary>
        /// Created lazily by the RequiredExternalMethods property on first use.
        /// </summary>
        private IRequiredExternalMethods3 _requiredExternalMethods3 = null;
        /// <summary>
        /// Cached by the GlobalTextList property once a text list has been found.
        /// </summary>
        private TextList.IGlobalTextListObject _globalTextlist = null;
        /// <summary>
        /// First and second background colors delivered by call type 18 and passed to the plot by
        /// SetDrawBackground. Both are zero until that call arrives.
        /// </summary>
        private System.Int64 _dwBackgroundFirstColor;
        private System.Int64 _dwBackgroundSecondColor;
        /// <summary>
        /// Set by ValidatePacketConfiguration during an online call type 0. While false, which is
        /// also the default, call type 1 does nothing.
        /// </summary>
        protected bool _bPacketConfigurationValid;
        /// <summary>
        /// Configured variables keyed by name. On duplicate names the first one wins.
        /// SetLineProperties and SetAreaChartProperties look up their line and area settings here.
        /// </summary>
        private Dictionary<string, Elem.ITraceMgrVariable7> _htVariablesFromConfiguration = null;
        /// <summary>
        /// Compares the device packet against the current run packet on each read and yields the
        /// new packet when they differ.
        /// </summary>
        private TraceMgrPaketChangeObserver _paketChangeObserver = new TraceMgrPaketChangeObserver();
        /// <summary>
        /// A one-character string holding '\0'. ToIecString appends it so strings reach the element
        /// terminated.
        /// </summary>
        private static readonly string NULL_CHAR = new string(new char[1]);

        #region IComplexElementCall Members

        /// <summary>
        /// Relates to the function TracePrgIdb::ElementCall with Flags instead of IecParams in the generated code.
        /// </summary>
        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, Int64 dwFlags, IGlobalContext globalContext)
        {
            // This method will not be used, since a call with iecparams will replace this version.
            // So just return default.
            return true;
        }

        /// <summary>
        /// Main entry function for complex element.
        /// </summary>
        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, Object callParams, IGlobalContext globalContext)
        {
            // Stored before anything else because CheckVariable registers online variables against
            // this element.
            _visualElementIEC = pVisElement;
            // Only call type 4 can make this false, when its variable index lies outside the
            // configured list.
            bool bOk = true;

            // Any other parameter type skips every action, and the method returns true.
            if (callParams is IVisuStructElementCallParamTrace2)
            {
                IVisuStructElementCallParamTrace3 iVisuStructElementCallParamTrace = (IVisuStructElementCallParamTrace3)callParams;
                // These two newer interfaces are optional and are null when not implemented. Call
                // types 5, 10, 17 and 18 check them before use.
                IVisuStructElementCallParamTrace4 iVisuStructElementCallParamTrace4 = callParams as IVisuStructElementCallParamTrace4;
                IVisuStructElementCallParamTrace9 visuStructElementCallParamTrace9 = callParams as IVisuStructElementCallParamTrace9;

                // Read before Initialize because the visibility and axis limit managers are
                // created with this flag.
                _bVisualizationOnline = iVisuStructElementCallParamTrace.Get_xvisualizationonline();
                
                // Has an effect only on the first call; later calls return at once because of
                // _bInitialized.
                Initialize(pVisElement, globalContext);

                IElementErrorHandling errorHandling = null;
                // errorHandling stays null when no visualization data is available.
                if (_initParams.VisualizationData != null)
                {
                    errorHandling = _initParams.VisualizationData.ErrorHandling;
                }
                Elem.ITraceMgrVariable[] varInfos = null;
                Int32 i = 0;
                
                switch (iVisuStructElementCallParamTrace.Get_icalltype())
                {
                    // Call type 14 is accepted and deliberately ignored.
                    case 14:
                        // do nothing
                        break;

                    // Call type 0 rebuilds the element. The steps are: a fresh error container,
                    // resolving the plot and publishing the variable count, taking the
                    // configuration helper, building the plot from the appearance settings, and
                    // finally validating the packet. The helper must be stored before
                    // SetAppearanceSettings, which converts every axis configuration through it.
                    case 0:
                        _errorContainer = new ErrorContainer();
                        Initialize(pVisElement, errorHandling, globalContext);
                        _visuConfigurationHelper = iVisuStructElementCallParamTrace.Get_itfvisufbconfigurationhelper();
                        ITraceMgrVariableIterator variableIterator = GetIteratorForElement(_traceMgrPacketConf.Variables, _initParams, _visualElem, this);
                        VisuTrace.ITraceMgrVariable[] appearanceVariables = SetAppearanceSettings(variableIterator, GetAppearanceSettings(), globalContext);
                        ElementCallInitialize(iVisuStructElementCallParamTrace, appearanceVariables, globalContext);
                        break;

                    case 1:
                        // Until call type 0 has validated the configuration online, refresh calls
                        // are skipped entirely.
                        if (!_bPacketConfigurationValid)
                        {
                            break;
                        }
                        ElementCallUpdate(iVisuStructElementCallParamTrace, globalContext);
                        break;

                    case 4:
                        {
                            // Call type 4 returns the display name of a variable, terminated with
                            // NUL, in the value field.
                            i = (int) iVisuStructElementCallParamTrace.Get_dwvariableindex();
                            string stVariableName = GetVariableName(i, out bOk);
                            iVisuStructElementCallParamTrace.Set_svalue(ToIecCharArray(stVariableName));
                        }
                        break;

                    case 5:
                        {
                            // Call type 5 returns the sample nearest the trigger or nearest the
                            // cursor, as captured by the last ReadTraceMgrPacket. An index out of
                            // range or a value not yet captured yields an empty string.
                            i = (int) iVisuStructElementCallParamTrace.Get_dwvariableindex();
                            bool bTriggerTimestampValue = iVisuStructElementCallParamTrace.Get_xtriggertimestampvalue();
                            varInfos = _traceMgrPacketConf.Variables;
                            string stValue = string.Empty;
                            // The value arrays are sized from the same configured variable count
                            // in Initialize(globalContext), so this bound also covers them.
                            if (varInfos != null && i < varInfos.Length)
                            {
                                Object value = null;
                                if (bTriggerTimestampValue)
                                {
                                    value = _triggerTimestampValues[i];
                                }
                                else
                                {
                                    value = _cursorTimestampValues[i];
                                }
                                if (value != null)
                                {
                                    char[] formatString = null;
                                    if (visuStructElementCallParamTrace9 != null)
                                    {
                                        formatString = visuStructElementCallParamTrace9.Get_psformatstring();
                                    }
                                    // Without a format string the value is converted with
                                    // Convert.ToString, which follows the current culture.
                                    if (formatString == null)
                                    {
                                        stValue = Convert.ToString(value);
                                    }
                                    else
                                    {
                                        IRequiredExternalMethods3 iRequiredExternalMethods3 = RequiredExternalMethods;
                                        // Relates to the function IRequiredExternalMethods.Pvi_sprintf() in the generated code.
                                        if (iRequiredExternalMethods3 != null)
                                        {
                                            char[] cBuffer = new char[80]; // MaxStringLength from CmpTrace.h!
                                            iRequiredExternalMethods3.Printf(cBuffer, formatString, value, 14L);
                                            // The whole 80-character buffer becomes the string.
                                            // When Printf writes fewer characters, the remaining
                                            // NULs stay in place, so ToIecString appends nothing
                                            // more.
                                            stValue = new string(cBuffer);
                                        }
                                    }
                                }
                            }
                            iVisuStructElementCallParamTrace.Set_svalue(ToIecCharArray(stValue));
                        }
                        break;

                    // Call types 2, 6, 7 and 8 forward reset trigger, start, stop and store to the
                    // device for the current run packet handle. Online errors go to
                    // HandleOnlineManagerException, which reports them only while the application
                    // runs.
                    case 2:
                        try
                        {
                            _deviceTraceManager.ResetTrigger(_traceMgrPacketRun.nPacketHandle);
                        }
                        catch (OnlineManagerException omex)
                        {
                            HandleOnlineManagerException(omex);
                        }
                        break;

                    case 6:
                        try
                        {
                            _deviceTraceManager.StartPacket(_traceMgrPacketRun.nPacketHandle);
                        }
                        catch (OnlineManagerException omex)
                        {
                            HandleOnlineManagerException(omex);
                        }
                        break;

                    case 7:
                        try
                        {
                            _deviceTraceManager.StopPacket(_traceMgrPacketRun.nPacketHandle);
                        }
                        catch (OnlineManagerException omex)
                        {
                            HandleOnlineManagerException(omex);
                        }
                        break;

                    case 8:
                        try
                        {
                            // The file name comes from the host's parameter structure as given.
                            _deviceTraceManager.StorePacket(_traceMgrPacketRun.nPacketHandle, iVisuStructElementCallParamTrace.Get_sfilename());
                        }
                        catch (OnlineManagerException omex)
                        {
                            HandleOnlineManagerException(omex);
                        }
                        break;

                    case 9:
                        // Call type 9 restores a packet from a file; its outcome is reported
                        // through _errorContainer and not through bOk.
                        RestorePacket(iVisuStructElementCallParamTrace, globalContext);
                        break;
                    
                    // Call type 10 gives the host a string measurer; it does nothing when the
                    // parameters lack the newer interface.
                    case 10:
                        if (iVisuStructElementCallParamTrace4 == null)
                        {
                            break;
                        }
                        iVisuStructElementCallParamTrace4.Set_itfstringapproxmeasurer(new StringMeasurer());
                        break;

                    case 17:
                    {
                        if (visuStructElementCallParamTrace9 == null)
                        {
                            break;
                        }
                        // Call type 17 passes a clicked x position, which selects the y axis whose
                        // drawn position lies within five pixels of it.
                        Int16 iX = visuStructElementCallParamTrace9.Get_ixposition();
                        SetYAxisActive(iX, globalContext);
                        break;
                    }
                    case 18:
                        if (visuStructElementCallParamTrace9 == null)
                        {
                            break;
                        }
                        // Call type 18 stores the background colors and at once reapplies the
                        // background with the current appearance settings.
                        _dwBackgroundFirstColor = visuStructElementCallParamTrace9.Get_dwfirstcolor();
                        _dwBackgroundSecondColor = visuStructElementCallParamTrace9.Get_dwsecondcolor();
                        SetDrawBackground(GetAppearanceSettings(), globalContext);
                        break;

                    default:
                        // Call types 13, 15 and any unknown value go to the virtual overload,
                        // which handles only 13 and 15.
                        ElementCall(iVisuStructElementCallParamTrace, iVisuStructElementCallParamTrace.Get_icalltype(), globalContext);
                        break;
                }
            }

            // True for every call type except an out-of-range index in call type 4.
            return bOk;
        }

        /// <summary>
        /// This method is part of the IComplexElementCallInitialized-Interface and is called after
        /// the VisuLoader has moved for the first time to state init.
        /// This method does almost all initialization-steps, which were normally made at Refresh call type.
        /// </summary>
        /// <param name="initParams"></param>
        public void Initialize(IComplexElementCallInitializeParameters initParams)
        {
            // Runs once, before any ElementCall, and keeps the parameters used by every later
            // step.
            _initParams = initParams;

            // The application state of this object later decides whether updates run and whether
            // errors are shown.
            _onlineApplication = APEnvironment.OnlineMgr.GetApplication(_initParams.OnlineApplication);
            Online.IOnlineApplication15 ioa = _onlineApplication as Online.IOnlineApplication15;
            // Reset tracking works only for applications exposing IOnlineApplication15. Otherwise
            // _bResetApplicationInProgress stays false and the packet is never rebuilt after a
            // reset.
            if (ioa != null)
            {
                ioa.BeforeApplicationReset += OnlineApplication15_BeforeApplicationReset;
                ioa.AfterApplicationReset += OnOnlineApplication9_AfterApplicationReset;
            }

            // The style stays null when the visualization data does not implement
            // IVisualizationData4.
            IVisualizationData4 visualizationData4_ = initParams.VisualizationData as IVisualizationData4;
            if (visualizationData4_ != null)
            {
                _visualizationStyle = visualizationData4_.VisualizationStyle;
            }
        }

        public void PreprocessDynamicArray(ref object[] array)
        {
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Relates to IdbInit::CallInit. 
        /// Only a simple initialization of the necessary private members. 
        /// No access to plausibility of inputs etc.
        /// </summary>
        /// <param name="visualElementIEC"></param>
        protected virtual void Initialize(IVisualElementIEC visualElementIEC, IGlobalContext globalContext)
        {
            // The whole body runs once. _bInitialized is set at the end even when the element or
            // device could not be resolved, so errors are reported only once.
            if (!_bInitialized)
            {
                if (_initParams.VisualizationData != null)
                {
                    IVisualizationData visualizationData = _initParams.VisualizationData;
                    _visualElem = visualizationData.GetVisualElem(visualElementIEC);
                    if (_visualElem == null)
                    {
                        // With no element, everything else is skipped: the packet, the managers
                        // and the trace manager all remain null.
                        _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoVisualElementInstance_Error, _initParams.SourcePosition);
                    } 
                    else
                    {
                        // Derived classes can supply the packet differently through the virtual
                        // DetermineTraceMgrPacket.
                        _traceMgrPacketConf = DetermineTraceMgrPacket();

                        IDiagramSettings5 diagramSettings5Conf = null;
                        IAppearanceSettings appearanceSettingsConf = null;

                        // An element named "Trace" carries its appearance in its own packet. For
                        // any other element, the diagram and appearance settings are read from the
                        // packet in the element's "Trace" member instead.
                        bool visualElementHasAppearanceTab = _visualElem.ElementName == "Trace";

                        if (!visualElementHasAppearanceTab)
                        {
                            Elem.ITraceMgrPacket configurationPacket = DetermineTraceMgrPacketFromNode();
                            diagramSettings5Conf = configurationPacket.Appearance.Diagram as IDiagramSettings5;
                            appearanceSettingsConf = configurationPacket.Appearance;
                        }
                        else
                        {
                            diagramSettings5Conf = _traceMgrPacketConf?.Appearance?.Diagram as IDiagramSettings5;
                            appearanceSettingsConf = _traceMgrPacketConf?.Appearance;
                        }
                        
                        // Both managers receive the online flag that ElementCall read just before
                        // this method ran.
                        _variableVisibilityManager = new VariableVisibilityManager(visualElementIEC, _initParams, _traceMgrPacketConf.Variables, diagramSettings5Conf, _bVisualizationOnline, visualElementHasAppearanceTab, globalContext);
                        _minimumMaximumYAxisLimitManager = new MinimumMaximumYAxisLimitManager(visualElementIEC, _initParams, appearanceSettingsConf, diagramSettings5Conf, _bVisualizationOnline, visualElementHasAppearanceTab, globalContext);

                        // The device and the application are found as owners of the element's
                        // owning object in the primary project.
                        IMetaObjectStub deviceMetaObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                            APEnvironment.Engine.Projects.PrimaryProject.Handle, _visualElem.OwningObjectGuid, typeof(IDeviceObject));
                        
                        _mosApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                            APEnvironment.Engine.Projects.PrimaryProject.Handle, _visualElem.OwningObjectGuid, typeof(IApplicationObject));
                        
                        // Without an owning device there is no online device and no trace manager,
                        // and only the error message is added.
                        if (deviceMetaObjectStub == null)
                        {
                            _initParams.VisuMessageManager.AddError(MissingApplicationErrorMsg, _initParams.SourcePosition);
                        }
                        else
                        {
                             // The online device must implement IOnlineDevice6, since the cast is
                             // direct.
                             _onlineDevice = (Online.IOnlineDevice6)APEnvironment.OnlineMgr.GetOnlineDevice(deviceMetaObjectStub.ObjectGuid);
                            // Relates to the member variable m_pTraceMgrPacketConf2 in the generated code.
                            _traceObjectFactory = new TraceObjectFactory(_traceMgrPacketConf, _mosApplication, _initParams, _visualElem, this);
                            // Relates to the member variable m_itfDeviceTraceManager in the generated code.
                            _deviceTraceManager = _onlineDevice.CreateTraceManager(_traceObjectFactory) as Online.IDeviceTraceManager5;
                        }

                        // Builds the name lookup used when line and area settings are applied.
                        // Variables not implementing ITraceMgrVariable7 are left out.
                        if (_traceMgrPacketConf != null)
                        {
                            _htVariablesFromConfiguration = new Dictionary<string, Elem.ITraceMgrVariable7>();
                            Elem.ITraceMgrVariable[] variables = _traceMgrPacketConf.Variables;
                            if (variables != null)
                            {
                                for (Int32 i = 0; i < variables.Length; i++)
                                {
                                    Elem.ITraceMgrVariable7 concreteVar7 = variables[i] as Elem.ITraceMgrVariable7;
                                    // A later variable with an already seen name is ignored, so
                                    // the first configuration for a name is the one applied.
                                    if (concreteVar7 != null && !_htVariablesFromConfiguration.ContainsKey(concreteVar7.VariableName))
                                    {
                                        _htVariablesFromConfiguration.Add(concreteVar7.VariableName, concreteVar7);
                                    }
                                }
                            }
                        }
                    }
                }
                _bInitialized = true;
            }
        }

        /// <summary>
        /// Relates to IdbInit::CallInit. 
        /// Only a simple initialization of the necessary private members. 
        /// No access to plausibility of inputs etc.
        /// </summary>
        /// <param name="visualElementIEC"></param>
        /// <param name="errorHandling"></param>
        private void Initialize(IVisualElementIEC pVisElement, IElementErrorHandling errorHandling, IGlobalContext globalContext)
        {
            // The plot is fetched by the element's "m_fplot" value. A missing getter, a null value
            // or a value of another type each adds a different error and leaves _fplot unchanged.
            if (pVisElement is IGenericGetterProvider)
            {
                Object objFplot = ((IGenericGetterProvider)pVisElement).GetValueGeneric("m_fplot"); // mus be equal to the name of the private member in the generated code.
                if (objFplot != null && objFplot is IVisuFbFPlot)
                {
                    _fplot = (IVisuFbFPlot)objFplot;
                    // A missing setter provider only logs an error. Initialize(globalContext) then
                    // skips publishing the variable count but still sizes the value arrays.
                    if (pVisElement is IGenericSetterProvider)
                    {
                        _traceAsGenericSetterProvider = (IGenericSetterProvider)pVisElement;
                    }
                    else
                    {
                        _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoIGenericSetterProvider_Error, _initParams.SourcePosition);
                    }
                    // Runs only after the plot was found.
                    Initialize(globalContext);
                }
                else
                {
                    _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoIVisuFbFPlot_Error, _initParams.SourcePosition);
                }
            }
            else
            {
                _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoIGenericGetterProvider_Error, _initParams.SourcePosition);
            }
        }

        /// <summary>
        /// Relates to IdbS_Trace::CallRefresh. 
        /// Initialization of the main faceplate. Relates to the generated code in the StF_InitFacePlate()
        /// method.
        /// </summary>
        private void Initialize(IGlobalContext globalContext)
        {
            // Zero when the configured packet has no variables. The arrays are then empty, and
            // call type 5 always returns an empty string.
            Int32 iCountVariables = 0;
            Elem.ITraceMgrVariable[] aVariables = _traceMgrPacketConf.Variables;
            if (aVariables != null)
            {
                iCountVariables = aVariables.Length;
            }
            if (_traceAsGenericSetterProvider != null)
            {
                // Publishes the variable count under "m_nTraceVarInfos" so the element knows how
                // many entries exist.
                _traceAsGenericSetterProvider.SetValueGeneric("m_nTraceVarInfos", iCountVariables);
            }
            // Reallocated on every call type 0, which discards values captured by earlier reads.
            _triggerTimestampValues = new Object[iCountVariables];
            _cursorTimestampValues = new Object[iCountVariables];
        }
#endregion

        private void CheckVariable(string stVariable, IGlobalContext globalContext)
        {
            // The online manager is cast directly to IVisuOnlineManager.
            IVisuOnlineManager ivs = (IVisuOnlineManager)_initParams.VisuOnlineManager;
            IVisuOnlineVariable var = null;
            if (!string.IsNullOrEmpty(stVariable) && !APEnvironment.ParamHelper.IsParamLoc(stVariable)) // Variable filled, no constant
            {
                // Registration makes the variable known online. Its returned state tells whether
                // the expression resolved.
                var = ivs.RegisterVariable(_visualElementIEC, stVariable, globalContext);
                if (var.GetState(globalContext) != Online.VarRefState.Ok)
                {
                    var.Release(globalContext); // This is important, because no OnlineChange() is called if not ok.
                }
            }
        }

        private void ValidatePacketConfiguration(IGlobalContext globalContext)
        {
            // Starts valid, and each missing task or packet name clears the flag.
            _bPacketConfigurationValid = true;

            if (string.IsNullOrEmpty(_traceMgrPacketConf.TaskName))
            {
                _bPacketConfigurationValid = false;
                _initParams.VisuMessageManager.AddError(String.Format(StringsVisuElementImplementationExtensions.TraceNoTaskConfigured_Error, _visualElem.InstanceName), _initParams.SourcePosition);
            }
            if (string.IsNullOrEmpty(_traceMgrPacketConf.PacketName))
            {
                _bPacketConfigurationValid = false;
                _initParams.VisuMessageManager.AddError(String.Format(StringsVisuElementImplementationExtensions.TraceEmptyPacketNameConfigured_Error, _visualElem.InstanceName), _initParams.SourcePosition);
            }
            // A buffer above 2000 entries only adds an error, with 2000 given as the limit; it
            // does not clear the validity flag.
            if (_traceMgrPacketConf.BufferEntries > 2000)
            {
                _initParams.VisuMessageManager.AddError(String.Format(StringsVisuElementImplementationExtensions.TraceInvalidBufferSize_Error, _visualElem.InstanceName, 2000), _initParams.SourcePosition);
            }

            // Make sure the variables exists in the generated code.
            CheckVariable(_traceMgrPacketConf.Condition, globalContext);
            // The condition and trigger variables are registered the same way as the traced
            // variables; empty names and parameter locations are skipped.
            CheckVariable(_traceMgrPacketConf.TriggerVariable, globalContext);
            Elem.ITraceMgrVariable[] variables = _traceMgrPacketConf.Variables;
            if (variables != null)
            {
                for (int i = 0; i < variables.Length; i++)
                {
                    // Names containing '%' are reported as invalid and are not registered. One
                    // such name makes the whole configuration invalid.
                    if (variables[i].VariableName.Contains("%"))// configInvalid()
                    {
                        _bPacketConfigurationValid = false;
                        _initParams.VisuMessageManager.AddError(String.Format(StringsVisuElementImplementationExtensions.TraceInvalidVariable_Error, 
                            _visualElem.InstanceName, variables[i].VariableName), _initParams.SourcePosition);
                    }
                    else
                    {
                        CheckVariable(variables[i].VariableName, globalContext);
                    }
                }
            }
        }

        private void CreateTraceMgrPackage(IGlobalContext globalContext)
        {
            try
            {
                // Relates to the member variable m_itfTraceMgrPacket in the generated code.
                _traceMgrPacketRun = _traceObjectFactory.CreateTraceMgrPacket();
                // When the device already holds a packet with the run packet's name, the element
                // member "m_xOverwriteExistingTrace" decides the outcome. It defaults to true when
                // the member is missing or not a Boolean.
                List<string> packetNames = _deviceTraceManager.ReadPacketList();
                if (packetNames != null && packetNames.Contains(_traceMgrPacketRun.stPacketName))
                {
                    bool overwriteExisting = true;
                    IVisualElemMember overwriteMember = _visualElem.GetVisualElemMember("m_xOverwriteExistingTrace");
                    if (overwriteMember != null && overwriteMember.Value != null && overwriteMember.Value is Boolean)
                    {
                        overwriteExisting = (Boolean)overwriteMember.Value;
                    }

                    // When overwriting, the old packet is deleted, and the code falls through to
                    // create and start a new one.
                    if (overwriteExisting)
                    {
                        _deviceTraceManager.DeletePacket(_traceMgrPacketRun.stPacketName);
                    }
                    else
                    {
                        // Otherwise the existing device packet is adopted and the plot is rebuilt
                        // from its variables. The method returns without creating or starting
                        // anything.
                        _traceMgrPacketRun = _deviceTraceManager.ReadPacketConfig(_traceMgrPacketRun.stPacketName);
                        SetAppearanceSettings(new CoreOnlineTraceMgrVariableIterator(_traceMgrPacketRun.Variables, _variableVisibilityManager), GetAppearanceSettings(), globalContext);
                        return;
                    }
                }
                // The packet must be created before it can be started by handle. The factory is
                // then handed a fresh packet object.
                _deviceTraceManager.CreatePacket(_traceMgrPacketRun);
                _deviceTraceManager.StartPacket(_traceMgrPacketRun.nPacketHandle);
                _traceObjectFactory.SetTraceMgrPacket(APEnvironment.CreateTraceMgrPacket());
            }
            catch (OnlineManagerException omex)
            {
                // Failures are only reported; ElementCallUpdate still marks the packet as created
                // afterwards.
                HandleOnlineManagerException(omex);
            }
        }

        private void RestorePacket(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, IGlobalContext globalContext)
        {
            // The file name is read once and is also used when an exception is mapped to an
            // invalid file.
            string stPacketFileName = visuStructElementCallParamTrace.Get_sfilename();

            try
            {
                // All three load flags are cleared first, so the host sees only the outcome of
                // this attempt.
                _errorContainer.SetEmptyFilenameLoad(false);
                _errorContainer.SetLoadTraceFailed(false);
                _errorContainer.SetInvalidFilenameLoad(string.Empty);

                // An empty or null name sets a flag and returns before the device is contacted.
                if(string.IsNullOrEmpty(stPacketFileName))
                {
                    _errorContainer.SetEmptyFilenameLoad(true);
                    return;
                }
                // Only the packet name stored in the file is read here, to compare it with the
                // configured packet.
                string packetName = _deviceTraceManager.GetConfigFromFile(stPacketFileName).stPacketName;
                // Only a file holding the configured packet is restored. The current run packet is
                // deleted, the file is restored under a new handle, its configuration is read
                // back, and the plot is rebuilt. packetName is then cleared, so the container
                // receives an empty string. A file holding another packet is not restored; its
                // name alone goes to the container.
                if (packetName.Equals(_traceMgrPacketConf.PacketName)) // if equals, than the existing packet has to be overwritten
                {
                    _deviceTraceManager.DeletePacket(_traceMgrPacketRun.stPacketName);
                    _traceMgrPacketRun.nPacketHandle = _deviceTraceManager.RestorePacket(visuStructElementCallParamTrace.Get_sfilename());
                    _traceMgrPacketRun = _deviceTraceManager.ReadPacketConfig(_traceMgrPacketRun.nPacketHandle);
                    SetAppearanceSettings(new CoreOnlineTraceMgrVariableIterator(_traceMgrPacketRun.Variables, _variableVisibilityManager), GetAppearanceSettings(), globalContext);
                    packetName = string.Empty;
                }

                _errorContainer.SetPacketToRestore(packetName);
            }
            catch (OnlineManagerException omex)
            {
                // Two groups of message markers become error container flags, one for an unusable
                // file name and one for a failed load. Every other message goes to the general
                // handler.
                string message = omex.Message;

                if (message != null)
                {

                    if (message.Contains("#0x00000010") || message.Contains("NoObject"))
                    {
                        _errorContainer.SetInvalidFilenameLoad(stPacketFileName);
                        return;
                    }
                }

                if (message != null)
                {
                    if (message.Contains("#0x00000001") || message.Contains("Failed"))
                    {
                            _errorContainer.SetLoadTraceFailed(true);
                            return;
                    } 
                }

                HandleOnlineManagerException(omex);
            }
        }

        /// <summary>
        /// Returns the trigger time relative to the trace start, or 0 when the packet has not
        /// triggered; ElementCallUpdate writes this value back to the host. Along the way the
        /// method copies the buffered samples into the plot data and captures the sample nearest
        /// the trigger and the sample nearest the cursor for each variable.
        /// </summary>
        private long ReadTraceMgrPacket(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, long lCursorTimestamp, IGlobalContext globalContext)
        {
            long lTriggerRelativeTimestamp = 0;
            try
            {
                Online.ITraceMgrPacket packet;
                // When the device packet differs from the current one, the new packet is adopted
                // and the plot is rebuilt. The container is then told whether the device traces
                // more variables than are configured.
                if(_paketChangeObserver.HasChanged(_traceMgrPacketConf.PacketName, _traceMgrPacketRun, _deviceTraceManager, out packet))
                {
                        _traceMgrPacketRun = packet;
                        SetAppearanceSettings(new CoreOnlineTraceMgrVariableIterator(_traceMgrPacketRun.Variables, _variableVisibilityManager), GetAppearanceSettings(), globalContext);

                        int numOnlineVars = 0;
                        int numConfVars = 0;
                        if (_traceMgrPacketRun.Variables != null)
                        {
                            numOnlineVars = _traceMgrPacketRun.Variables.Length;
                        }

                        if (_traceMgrPacketConf.Variables != null)
                        {
                            numConfVars = _traceMgrPacketConf.Variables.Length;
                        }

                        if (visuStructElementCallParamTrace != null)
                        {
                            _errorContainer.SetMoreVariablesInTraceThanConfigured(numOnlineVars > numConfVars);
                        }
                }
               
                Online.ITraceMgrStatus tmsStatus = _traceMgrPacketRun.tmsStatus;

                if (Online.TriggerState.Triggered == tmsStatus.tsTriggerState) // Relates to FB TraceMgrPacket.m_fbTriggerTime in the generated code.
                {// IECRUNTIME_TAG_TYPE and unsigned long are a uint32.
                    // Example: a trigger at 1500 and a trace start at 1000 give 500. Both values
                    // are widened to long before subtracting.
                    lTriggerRelativeTimestamp = (long) tmsStatus.ulTriggerTimeStamp - (long) tmsStatus.ulTraceStartTimeStamp; // overrun is tolerated
                }

                // Relates to a isOK handling in the generated code.
                // The errors "PlcTraceNoPacket" or "PlcTraceCmdExecution" are removed, because they are handled by exceptions.
                _deviceTraceManager.ReadPacket3(_traceMgrPacketRun, 0);
                
                // A relative trigger time or cursor timestamp of 0 or less disables the matching
                // for that kind, and the captured values then keep their previous contents.
                bool bTriggerOk = 0 < lTriggerRelativeTimestamp;
                bool bCursorOk = 0 < lCursorTimestamp;
                // With no samples at all, min stays at UInt32.MaxValue and max at 0; call type 13
                // hands both to the host unchanged.
                _lMinTimestamp = UInt32.MaxValue;
                _lMaxTimestamp = 0L;

                Online.ITraceMgrVariable[] onlineVariables = _traceMgrPacketRun.Variables;
                Elem.ITraceMgrVariable[] confVariables = _traceMgrPacketConf.Variables;
                if (onlineVariables != null && confVariables != null)               
                {                    
                    // Only variables present both online and in the configuration are copied.
                    // Extra online variables are ignored here and are only flagged as too many.
                    int variablesCount = Math.Min(onlineVariables.Length, confVariables.Length);
                    for (int i = 0; i < variablesCount; i++)
                    {
                        Online.ITraceMgrVariable3 variable3 = onlineVariables[i] as Online.ITraceMgrVariable3;
                        if (variable3 != null)
                        {
                            long lTriggerTimestampDiff = Int64.MaxValue;
                            long lCursorTimestampDiff = Int64.MaxValue;
                            long lDiff = 0L;
                            List<ulong> timestamps = variable3.TimeStampBuffer;
                            List<Object> values = variable3.ValueBuffer;
                            // Guards against timestamp and value buffers of different lengths by
                            // using the shorter one.
                            int timestampsCount = Math.Min(timestamps.Count, values.Count);
                            int index0 = 0;
                            int indexMax = timestampsCount - 1;
                            // Keeps only the newest BufferPerVariable samples. Example: 120
                            // samples with BufferPerVariable 100 give index0 = 119 + 1 - 100 = 20,
                            // so indices 20 to 119 fill plot slots 0 to 99.
                            if (_traceMgrPacketConf.BufferPerVariable < timestampsCount)
                            {
                                index0 = indexMax + 1 - (int) _traceMgrPacketConf.BufferPerVariable;
                            }
                            int j = -1;
                            for (int n = index0; n <= indexMax; n++)
                            {
                                j++;
                                _plotDataSource[i].SetTimestamp(j, Convert.ToSingle(timestamps[n]), globalContext);
                                _lMinTimestamp = Math.Min(_lMinTimestamp, (long)timestamps[n]);
                                _lMaxTimestamp = Math.Max(_lMaxTimestamp, (long)timestamps[n]);
                                if (bTriggerOk)
                                {
                                    // A sample replaces the best match only when strictly closer,
                                    // so on equal distances the earlier sample is kept.
                                    lDiff = Math.Abs((long)timestamps[n] - lTriggerRelativeTimestamp);
                                    if (lDiff < lTriggerTimestampDiff)
                                    {
                                        lTriggerTimestampDiff = lDiff;
                                        _triggerTimestampValues[i] = values[n];
                                    }
                                }
                                if (bCursorOk)
                                {
                                    lDiff = Math.Abs((long)timestamps[n] - lCursorTimestamp);
                                    if (lDiff < lCursorTimestampDiff)
                                    {
                                        lCursorTimestampDiff = lDiff;
                                        _cursorTimestampValues[i] = values[n];
                                    }
                                }
                            }
                            // Y values are written in a second pass over the same window, so slot
                            // j pairs each value with the timestamp written above.
                            j = -1;
                            for (int n = index0; n <= indexMax; n++)
                            {
                                j++;
                                _plotDataSource[i].SetYValue(j, Convert.ToSingle(values[n]), globalContext);
                            }
                            // j is the last written slot. With no samples it stays -1.
                            _plotDataSource[i].SetLastUsedIndex(j, globalContext);
                        }
                    }
                    // Scales are updated once after all variables are copied, using the configured
                    // and run time axis settings.
                    _visuFbOnlineHelper.UpdatePlotScales(_axisSettingsXConf, _axisSettingsXRun, _traceMgrPacketConf.BufferPerVariable, 
                        _plotDataSource, (Int16) _plotDataSource.Length, _fplot, globalContext);
                }
            }
            catch (OnlineManagerException omex)
            {
                HandleOnlineManagerException(omex);
            }
            return lTriggerRelativeTimestamp;
        }

        /// <summary>
        /// Handles the message of an OnlineManagerException.
        /// </summary>
        /// <param name="omex"></param>
        private void HandleOnlineManagerException(OnlineManagerException omex)
        {
            // Errors are reported only while the application runs and no reset is in progress.
            // During a reset or while stopped, failures are silently dropped.
            if (Online.ApplicationState.Running == _onlineApplication.ApplicationState && !_bResetApplicationInProgress)
            {// There are no common-errors, while an application is not started completely.
                _initParams.VisuMessageManager.AddError(omex.Message, _initParams.SourcePosition);
            }
        }

        protected void AddInterfaceError(string stVariable, string stExpectedInterface)
        {
            // Formats the variable and the expected interface into a single error at the element's
            // source position.
            string stError = String.Format(StringsVisuElementImplementationExtensions.NoExpectedInterface_Error, stVariable, stExpectedInterface);
            _initParams.VisuMessageManager.AddError(stError, _initParams.SourcePosition);
        }

        private string GetVariableName(int iVariableIndex, out bool bOk)
        {
            bOk = true;
            string stVariableName = string.Empty; // relates to performance loggging in the generated code.
            Elem.ITraceMgrVariable[] varInfos = _traceMgrPacketConf.Variables;
            // An index beyond the configured list returns an empty name and clears bOk.
            if (varInfos != null && iVariableIndex < varInfos.Length)
            {
                stVariableName = varInfos[iVariableIndex].VariableName;
                // Parameter location names are shortened to their visible part before any
                // description is added.
                if (APEnvironment.ParamHelper.IsParamLoc(stVariableName))
                {
                    // We remove the param-location-part.
                    stVariableName = APEnvironment.ParamHelper.VisibleName(stVariableName, false);
                }
                
                // adding variable descriptions
                Elem.ITraceMgrVariable4 varInfo4 = varInfos[iVariableIndex] as Elem.ITraceMgrVariable4;
                // A description text id, when present and resolvable, replaces the name. Example:
                // text "Speed" for variable "nRpm" gives "Speed (nRpm)" when DisplayVariableName
                // is set, and "Speed" otherwise.
                if (varInfo4 != null)
                {
                    string stDescriptionTextId = varInfo4.DescriptionTextID;
                    if (!string.IsNullOrEmpty(stDescriptionTextId))
                    {
                        ITextListObject textList = GlobalTextList as ITextListObject;
                        if (textList != null)
                        {
                            // The text is looked up in the current language first, and in the
                            // default language when that yields nothing.
                            string stCurrentWebVisuLanguage = RequiredExternalMethods.DynamicTextGetCurrentLanguage();
                            string stText = textList.GetTextFromID(stDescriptionTextId, stCurrentWebVisuLanguage);
                            if (string.IsNullOrEmpty(stText))
                            {// As a fallback, try to read the text from the default culture.
                                stText = textList.GetTextFromID(stDescriptionTextId, string.Empty);
                            }
                            if (!string.IsNullOrEmpty(stText))
                            {
                                if (varInfo4.DisplayVariableName)
                                {
                                    stVariableName = String.Format("{0} ({1})", stText, stVariableName);
                                }
                                else
                                {
                                    stVariableName = stText;
                                }
                            }
                        }
                    }
                }
            } 
            else 
            {
                bOk = false;
            }
        return stVariableName;
        }

        /// <summary>
        /// Relates to the static function IdbS_Trace::DataToIEC(string&amp; stString) in the generated code.
        /// </summary>
        /// <param name="stString"></param>
        /// <returns></returns>
        internal static string ToIecString(string stString)
        {
            // Relates to the static member variable IdbS_Trace::NULLCHAR in the generated code.
            if (!stString.EndsWith(NULL_CHAR, StringComparison.Ordinal))
            {
                // Example: "abc" becomes "abc" followed by NUL; a string already ending with NUL
                // is returned unchanged.
                stString += NULL_CHAR;
            }
            return stString;
        }

        /// <summary>
        /// Exposes the limit manager built in Initialize to other code in the assembly.
        /// </summary>
        internal MinimumMaximumYAxisLimitManager MinimumMaximumYAxisLimitManager
        {
            get { return _minimumMaximumYAxisLimitManager; }    
        }

        private char[] ToIecCharArray(string stString)
        {
            // Produces the NUL-terminated character array written into the host's value fields.
            stString = ToIecString(stString);
            return stString.ToCharArray();
        }

        protected Int16 GetEPlotAxisTypeHorizValue()
        {
            // Looks up the numeric value of the horizontal axis type, or 0 when the enumeration
            // entry is not found.
            object val = _initParams.EnumValueLookup.GetEnumValue("EPlotAxisType", "Horiz");
            Int16 sType = 0;
            if(val != null)
            {
                sType = Convert.ToInt16(val);
            }
            return sType;
        }

        private Int16 GetEPlotAxisTypeVertValue()
        {
            // Same lookup as the horizontal variant, for the vertical axis type.
            object val = _initParams.EnumValueLookup.GetEnumValue("EPlotAxisType", "Vert");
            Int16 sType = 0;
            if (val != null)
            {
                sType = Convert.ToInt16(val);
            }
            return sType;
        }
                
        internal int? RetrieveStyleColorValue(INamedStyleColor styleColor, IGlobalContext globalContext)
        {
            // Without an active style, the fallback color is used and a warning is logged. With a
            // style, the style supplies the color and receives the fallback as an unsigned value.
            object colorValue = null;
            if (_visualizationStyle == null)
            {
                colorValue = styleColor.FallbackValue;
                _initParams.VisuMessageManager.AddWarning(String.Format(StringsVisuElementImplementationExtensions.StyleColorNotFoundNoStyleActive, styleColor.CanonicalName),
                    _initParams.SourcePosition);
            }
            else
            {
                LongWrapper flags = new LongWrapper();
                colorValue = _visualizationStyle.GetColor(styleColor.CanonicalName, (UInt32)styleColor.FallbackValue, flags, globalContext);
            }

            // A null color lets callers keep their own default.
            if (colorValue == null)
            {
                return null;
            }
            // The long is truncated to int in the default unchecked context. Example: 0xFF336699
            // becomes -13408615, the same ARGB bits.
            return (int)Convert.ToInt64(colorValue);
        }

        internal IFontDesc RetrieveStyleFont(INamedFontDescription styleFont, IGlobalContext globalContext)
        {
            // Without a style, only an INamedStyleFont whose fallback is a named font description
            // yields a font, and a warning is logged either way. A style that cannot provide
            // fonts, or that returns no description, yields null.
            IFontDesc fontDesc = null;
            if (_visualizationStyle == null)
            {
                if (styleFont is INamedStyleFont)
                {
                    INamedStyleFont styleFontObj = (INamedStyleFont)styleFont;
                    if (styleFontObj.FallbackValue is INamedFontDescription)
                    {
                        fontDesc = new FontDescBasedOnNamedFontDescription(styleFontObj.FallbackValue as INamedFontDescription);
                    }
                }
                _initParams.VisuMessageManager.AddWarning(String.Format(StringsVisuElementImplementationExtensions.StyleColorNotFoundNoStyleActive, styleFont.Identifier),
                    _initParams.SourcePosition);
            }
            else if (_visualizationStyle is IVisualizationStyleProvidesFontInfo)
            {                
                IVisualizationStyleProvidesFontInfo visuStyleProvidesFontInfo = (IVisualizationStyleProvidesFontInfo)_visualizationStyle;
                LongWrapper flags = new LongWrapper();
                IFontDescription fontDescription = visuStyleProvidesFontInfo.GetFont(styleFont.Identifier, 0, null, flags, globalContext);
                if (fontDescription != null)
                {
                    fontDesc = new FontDescBasedOnFontDescription(fontDescription);
                }
            }
            return fontDesc;
        }

        /// <summary>
        /// Relates to what is stored in FontFlags in the generated code?
        /// </summary>
        /// <param name="fontStyle"></param>
        /// <returns></returns>
        internal static Int64 GetFontFlags(System.Drawing.FontStyle fontStyle)
        {
            // Maps font styles to bit flags: italic 1, bold 2, underline 4, strikeout 8. Example:
            // Bold | Italic gives 3.
            Int64 lFlags = 0;
            if ((fontStyle & FontStyle.Italic) != 0)
            {
                lFlags |= 1L;
            }
            if ((fontStyle & FontStyle.Bold) != 0)
            {
                lFlags |= 2L;
            }
            if ((fontStyle & FontStyle.Underline) != 0)
            {
                lFlags |= 4L;
            }
            if ((fontStyle & FontStyle.Strikeout) != 0)
            {
                lFlags |= 8L;
            }
            return lFlags;
        }

        /// <summary>
        /// Finds which y axis a click at x position sX hits and marks it as the active axis.
        /// Nothing happens before the plot has reported any axis positions.
        /// </summary>
        private void SetYAxisActive(Int16 sX, IGlobalContext globalContext)
        {
            if (_sAdditionalYAxesPositions != null)
            {
                bool bIsAdditionalAxis = false;
                bool bIsDefaultAxis = false;
                int iSelectedAxis = 0;
                // Tolerance in pixels on either side of an axis position; both ends of the range
                // count as a hit.
                Int16 sDeviation = 5;
                // Scans the additional axes in order and stops at the first hit. Positions still
                // at Int16.MinValue are skipped.
                while (!bIsAdditionalAxis && iSelectedAxis < _sAdditionalYAxesPositions.Length)
                {
                    if (_sAdditionalYAxesPositions[iSelectedAxis] != Int16.MinValue)
                    {
                        bIsAdditionalAxis = (_sAdditionalYAxesPositions[iSelectedAxis] - sDeviation <= sX && sX <= _sAdditionalYAxesPositions[iSelectedAxis] + sDeviation);
                    }
                    if (!bIsAdditionalAxis)
                    {
                        iSelectedAxis++;
                    }
                }
                // The common axis is tested only when no additional axis was hit.
                if (!bIsAdditionalAxis)
                {
                    bIsDefaultAxis = (_sDefaultYAxisXPosition - sDeviation <= sX && sX <= _sDefaultYAxisXPosition + sDeviation);
                }

                // Example: additional axes at 40 and 80 and a click at 78 activate axis 1 and
                // deactivate axis 0 and the common axis. A click on the common axis leaves
                // iSelectedAxis equal to the count, so every additional axis is deactivated. A
                // click that hits nothing changes no state.
                if (bIsAdditionalAxis || bIsDefaultAxis)
                {
                    for (int i = 0; i < _sAdditionalYAxesPositions.Length; i++)
                    {
                        IAdditionalYAxis currentAxis = _additionalYAxes[i] as IAdditionalYAxis;
                        if (currentAxis != null)
                        {
                            currentAxis.SetActiveAxis(i == iSelectedAxis, globalContext);
                        }
                    }
                    IVisuFbFPlot3 iVisuFbFPlot3 = _fplot as IVisuFbFPlot3;
                    if (iVisuFbFPlot3 != null)
                    {
                        IAdditionalYAxis iAdditionalYAxisCommon = iVisuFbFPlot3.GetAxisYCommon(globalContext);
                        if (iAdditionalYAxisCommon != null)
                        {
                            iAdditionalYAxisCommon.SetActiveAxis(bIsDefaultAxis, globalContext);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies line style and width from the configured variable with the same name onto each
        /// plot variable. Variables without ITraceMgrVariable5, or without a matching name, keep
        /// their settings.
        /// </summary>
        private void SetLineProperties(VisuTrace.ITraceMgrVariable[] variables, IGlobalContext globalContext)
        {
            if (variables != null)
            {
                for (int i = 0; i < variables.Length; i++)
                {
                    if (variables[i] is VisuTrace.ITraceMgrVariable5)
                    {
                        VisuTrace.ITraceMgrVariable5 traceMgrVariable5 = (VisuTrace.ITraceMgrVariable5)variables[i];
                        Elem.ITraceMgrVariable7 concreteVariable7 = null;
                        if (_htVariablesFromConfiguration.TryGetValue(traceMgrVariable5.GetVariableName(globalContext), out concreteVariable7))
                        {
                            traceMgrVariable5.SetLineStyle((Int16)concreteVariable7.LineStyle);
                            traceMgrVariable5.SetLineWidth((Int16)concreteVariable7.LineWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies curve type, fill type, fill color, alpha and gradient from the configured
        /// variable with the same name onto each plot variable that supports them.
        /// </summary>
        private void SetAreaChartProperties(VisuTrace.ITraceMgrVariable[] variables, IGlobalContext globalContext)
        {
            if (variables != null)
            {
                for (int i = 0; i < variables.Length; i++)
                {
                    if (variables[i] is VisuTrace.ITraceMgrVariable8)
                    {
                        VisuTrace.ITraceMgrVariable8 traceMgrVariable8 = (VisuTrace.ITraceMgrVariable8)variables[i];
                        Elem.ITraceMgrVariable7 concreteVariable7 = null;
                        if (_htVariablesFromConfiguration.TryGetValue(traceMgrVariable8.GetVariableName(globalContext), out concreteVariable7))
                        {
                            traceMgrVariable8.SetCurveType((Int16)concreteVariable7.CurveType, null);
                            traceMgrVariable8.SetCurveFillingType((Int16)concreteVariable7.CurveAreaFillingType, null);
                            // Without a dedicated fill color, the area takes the curve's graph
                            // color.
                            if(!concreteVariable7.CurveAreaUseFillColor)
                                traceMgrVariable8.SetCurveFillingColor(concreteVariable7.GraphColor, null);
                            else
                                traceMgrVariable8.SetCurveFillingColor(concreteVariable7.CurveAreaFillStyleColor.OriginalColor.ToArgb(), null);
                            traceMgrVariable8.SetCurveFillingAlpha((Int16)concreteVariable7.CurveAreaFillAlphaColor, null);
                            IXYGradientViewEx xyGradient = concreteVariable7.CurveAreaFillGradient;
                            if (xyGradient != null)
                            {
                                VisuStructTraceGradientColor gradientColor = new VisuStructTraceGradientColor();
                                if (gradientColor != null)
                                {
                                    gradientColor.SetColor1(xyGradient.Color1, null);
                                    // The alpha channel is the top byte of the ARGB color.
                                    // Example: 0x80FF0000 gives 0x80, which is 128.
                                    UInt32 alpha = ((UInt32)xyGradient.Color1 & 0xFF000000) >> 24;
                                    gradientColor.SetTranspColor1((Int16)alpha, null);
                                    gradientColor.SetColor2(xyGradient.Color2, null);
                                    alpha = ((UInt32)xyGradient.Color2 & 0xFF000000) >> 24;
                                    gradientColor.SetTranspColor2((Int16)alpha, null);
                                    gradientColor.SetAngle((Int16)xyGradient.Angle, null);
                                    gradientColor.SetCenterX((Int16)xyGradient.CenterX, null);
                                    gradientColor.SetCenterY((Int16)xyGradient.CenterY, null);
                                    gradientColor.SetGradientType((Int16)xyGradient.GradientType, null);
                                    // A nonzero UseTwoColors value counts as true.
                                    gradientColor.SetUseTwoColors(xyGradient.UseTwoColors == 0 ? false : true, null);
                                    gradientColor.SetBrightness((Int16)xyGradient.Brightness, null);
                                    gradientColor.SetColorBrightness(xyGradient.ColorBrightness, null);
                                    ((VisuTrace.ITraceMgrVariable8)traceMgrVariable8).SetCurveFillingGradient2(gradientColor, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the additional y axes from the diagram settings, links each variable to the
        /// axis whose description matches its AttachedYAxis, and warns about axes that no variable
        /// uses.
        /// </summary>
        private void SetAdditionalYAxes(VisuTrace.ITraceMgrVariable[] variables, IGeneratedTraceAssemblyObjectFactory3 objFactory, IGlobalContext globalContext)
        {
            Elem.IAxisSettings[] additionalAxes = GetAdditionalYAxes();
            IVisuFbFPlot3 fplot3 = _fplot as IVisuFbFPlot3;
            _iCountAdditionalYAxes = additionalAxes.Length;
            // With no additional axes, or a plot lacking IVisuFbFPlot3, nothing changes, and the
            // previous axis arrays remain in place.
            if (0 < _iCountAdditionalYAxes && fplot3 != null)
            {
                // Existing additional axes are removed before new ones are added, so repeated
                // rebuilds do not duplicate them.
                fplot3.RemoveAdditionalYAxes(globalContext);

                // Create the additional y axes
                _additionalYAxes = (FPlot.IPlotAxis[])_initParams.AssemblyObjectFactory.CreateArray("VisuFbPlotAxis", _iCountAdditionalYAxes, globalContext);
                _additionalYAxesSettings = new VisuTrace.IAxisSettings[_iCountAdditionalYAxes];
                Dictionary<string /*name variable*/, int /*index additional y axis*/> associationLinks = new Dictionary<string, int>();
                Dictionary<string /*name variable*/, int /*number of curve items of the variable*/> associationLinksCountTraceMgrVariables = new Dictionary<string, int>();
                Int16 sVertType = GetEPlotAxisTypeVertValue();
                // Bit value 32 of the packet flags selects updating the plot scale on demand.
                bool updatePlotScaleOnDemand = (32 & (int)_traceMgrPacketConf.PacketFlags) != 0;
                for (int i = 0; i < _iCountAdditionalYAxes; i++)
                {
                    // Each axis gets a settings wrapper named "AdditionalYAxis_" plus its index.
                    _additionalYAxesSettings[i] = new AxisSettings(additionalAxes[i], this, String.Format("AdditionalYAxis_{0}", i));
                    IVisuStructPlotAxisConfig config = _visuConfigurationHelper.ConvertAxisSettings(_additionalYAxesSettings[i], sVertType, updatePlotScaleOnDemand, globalContext);
                    _additionalYAxes[i].Initialize2(config, null, globalContext);
                    _additionalYAxes[i].SetConfig(config, globalContext);
                    if (!_bVisualizationOnline)
                    {
                        // Trendform calculates the AxisLimits depending on the TraceMgr-periodic-information "TimeBetweenSamples", but this information
                        // is only available in the online case. So we need an other solution for Offline and we set the AxisLimits of the YAxes
                        // from the configuration.
                        IVisuStructInterval interval = objFactory.CreateIVisuStructInterval((float)additionalAxes[i].MinVal, 
                            (float)additionalAxes[i].MaxVal, globalContext);
                        _additionalYAxes[i].SetRange(interval, globalContext);
                    }
                    // Axes are added in configuration order, matching the indexes used for the
                    // position callbacks.
                    fplot3.AddYAxis(_additionalYAxes[i], globalContext);

                    string description = null;
                    // An axis can be linked to variables only when its description is both drawn
                    // and non-empty.
                    if (additionalAxes[i].DrawDescription && !string.IsNullOrEmpty(additionalAxes[i].Description))
                    {
                        description = additionalAxes[i].Description;
                    }
                    // When two axes share a description, only the first is recorded, so variables
                    // attach to that one.
                    if (!string.IsNullOrEmpty(description) &&
                        !associationLinks.ContainsKey(description))
                    {
                        associationLinks.Add(description, i);
                        associationLinksCountTraceMgrVariables.Add(description, i);
                    }
                }

                // Variable i is paired with configured variable i, and only configured entries
                // implementing ITraceMgrVariable4 carry an axis link.
                if (variables != null && variables.Length !=0)
                {                    
                    Elem.ITraceMgrVariable[] varConf = _traceMgrPacketConf.Variables;
                    int iCountVariables = variables.Length;

                    for (int i = 0; i < iCountVariables; i++)
                    {
                        // Let's test whether a variable dependents to an additional y axe.
                        Elem.ITraceMgrVariable4 varConfVar = (varConf != null && i < varConf.Length) ? varConf[i] as Elem.ITraceMgrVariable4 : null;
                        if (varConfVar != null && variables[i] != null)
                        {
                            string stIDAdditionalYAxis = varConfVar.AttachedYAxis;
                            int iAdditionalYAxisIndex = -1;
                            if (!string.IsNullOrEmpty(stIDAdditionalYAxis) && associationLinks.TryGetValue(stIDAdditionalYAxis, out iAdditionalYAxisIndex))
                            {
                                IAdditionalYAxis additionalYAxis = _additionalYAxes[iAdditionalYAxisIndex] as IAdditionalYAxis;
                                VisuTrace.ITraceMgrVariable4 var4 = variables[i] as VisuTrace.ITraceMgrVariable4;
                                // The variable is added to the axis and points back to it. The
                                // axis starts inactive until a click selects it.
                                if (additionalYAxis != null && var4 != null)
                                {
                                    additionalYAxis.AddVariable(variables[i], globalContext);
                                    var4.SetYAxis(additionalYAxis, globalContext);
                                    additionalYAxis.SetActiveAxis(false, globalContext);
                                }
                                // Removing the name marks the axis as used. Names still present
                                // after the loop are unused axes.
                                if (associationLinksCountTraceMgrVariables.ContainsKey(stIDAdditionalYAxis))
                                {
                                    associationLinksCountTraceMgrVariables.Remove(stIDAdditionalYAxis);
                                }
                            }
                        }
                    }
                }
                // Unused axes are warned about only online; offline, they are silently accepted.
                if(0<associationLinksCountTraceMgrVariables.Count && _bVisualizationOnline)
                {
                    List<string> lstRemainingYAxesNames = new List<string>();
                    lstRemainingYAxesNames.AddRange(associationLinksCountTraceMgrVariables.Keys);
                    string[] remainingYAxesNames = lstRemainingYAxesNames.ToArray();
                    for(int i=0;i<remainingYAxesNames.Length;i++)
                    {
                        // remaining not used variable axes
                        string stErrorMessage = string.Format(StringsVisuElementImplementationExtensions.TraceUnusedAdditionalYAxis, remainingYAxesNames[i]);
                        _initParams.VisuMessageManager.AddWarning(stErrorMessage, _initParams.SourcePosition);
                    }
                }
            }           
        }

        private void SetDrawBackground(IAppearanceSettings appearanceSettings, IGlobalContext globalContext)
        {
            // Applies the background only when both the diagram settings and the plot support it.
            // Drawing is on only for the WhiteOrWritten mode, using the colors from call type 18.
            IDiagramSettings4 dg4Settings = appearanceSettings.Diagram as IDiagramSettings4;
            IVisuFbFPlot3 iFPlot3 = _fplot as IVisuFbFPlot3;
            if(iFPlot3!=null && dg4Settings!=null)
            {
                //Relates to the static member variable VisualElem.EDiagramBackground._FBBACKGROUND_WHITEORWRITTEN in the generated code.
                bool bDrawBackground = EDiagramBackground.WhiteOrWritten == dg4Settings.DrawBackground;
                iFPlot3.SetDrawBackground(bDrawBackground, _dwBackgroundFirstColor, _dwBackgroundSecondColor, globalContext);
            }
        }

        /// <summary>
        /// Rebuilds the whole plot from the appearance settings: background, time and common y
        /// axes, additional axes, line and area properties, scaler, helper, and, when online with
        /// variables, one axis, diagram, plot and data source per variable. It returns the plot
        /// variables, or null when the assembly factory lacks
        /// IGeneratedTraceAssemblyObjectFactory3.
        /// </summary>
        private VisuTrace.ITraceMgrVariable[] SetAppearanceSettings(ITraceMgrVariableIterator variableIterator, IAppearanceSettings appearanceSettings, IGlobalContext globalContext)
        {
            VisuTrace.ITraceMgrVariable[] variables = null;

            // In der Runtime soll keine Trace-Visu funktionieren aber in der ElreVia-Entwicklungsumgebung schon.
            if (_initParams.AssemblyObjectFactory is IGeneratedTraceAssemblyObjectFactory3)
            {
                // The factory creates the diagram configuration, interval, scaler, helper and plot
                // data used below.
                IGeneratedTraceAssemblyObjectFactory3 iGeneratedTraceAssemblyObjectFactory3 = (IGeneratedTraceAssemblyObjectFactory3)_initParams.AssemblyObjectFactory;
                IDiagramSettings diagramSettings = appearanceSettings.Diagram;
                // IVisuFBFPlot.Initialize()

                Int64 dwBackgroundColor = diagramSettings.BgColor.ToArgb();
                // Stays true unless the diagram's background mode or its UseBgColor setting turns
                // it off.
                Boolean bUseBgColor = true; // IDiagramSettings2.UseBgColor
                        
                IDiagramSettings2 diagramSettings2 = diagramSettings as IDiagramSettings2;
                IDiagramSettings3 diagramSettings3 = diagramSettings as IDiagramSettings3;
                IDiagramSettings4 diagramSettings4 = diagramSettings as IDiagramSettings4;
                
                // The newer background mode takes precedence over UseBgColor.
                if (diagramSettings4 != null)
                {
                    switch (diagramSettings4.DrawBackground)
                    {
                        case EDiagramBackground.WhiteOverWritten:
                            //Relates to the static member variable VisualElem.EDiagramBackground._FBBACKGROUND_WHITEOVERWRITTEN in the generated code.
                            bUseBgColor = false;
                            break;
                        case EDiagramBackground.Filled:
                            //Relates to the static member variable VisualElem.EDiagramBackground._FBBACKGROUND_FILLED in the generated code.
                            bUseBgColor = true;
                            break;
                        case EDiagramBackground.WhiteOrWritten:
                            //Relates to the static member variable VisualElem.EDiagramBackground._FBBACKGROUND_WHITEORWRITTEN in the generated code.
                            bool bSuppress = false; // "Element-Trace-SuppressWhiteBackground"
                            LongWrapper flags = new LongWrapper(); // relates to the "pdwFlags" argument in the generated code. But it is not evaluated further.
                            // Without a style, or when the style sets a nonzero flag, the suppress
                            // setting stays false, and the background color is used.
                            string stSuppress = _visualizationStyle != null ? _visualizationStyle.GetString(VisuStyleKeySuppressWhiteBackground, "FALSE",flags, globalContext) : "FALSE";
                            if (flags.value == 0)
                            {
                               bSuppress = "TRUE".Equals(stSuppress);
                            }
                            bUseBgColor = !bSuppress;
                            break;
                    }
                }
                else if (diagramSettings2 != null)
                {
                    bUseBgColor = diagramSettings2.UseBgColor;
                }
                // A style color, when it resolves, replaces the plain background color.
                if (diagramSettings3 != null && diagramSettings3.BgStyleColor != null)
                {
                    int? styledColorArgb = RetrieveStyleColorValue(diagramSettings3.BgStyleColor, globalContext);
                    if (styledColorArgb.HasValue)
                    {
                        dwBackgroundColor = styledColorArgb.Value;
                    }
                }

                // The same color is passed for both color arguments of the diagram configuration.
                IVisuStructPlotDiagramConfig diagConfig
                    = iGeneratedTraceAssemblyObjectFactory3.CreateIVisuStructPlotDiagramConfig(
                    dwBackgroundColor, dwBackgroundColor, bUseBgColor, globalContext);
                _fplot.SetCommonDiagramConfig(diagConfig, globalContext);

                _axisSettingsXConf = new AxisSettings(appearanceSettings.TimeAxis, this, string.Empty);
                Int16 sHorizontalType = GetEPlotAxisTypeHorizValue();
                bool bUpdatePlotScaleOnDemand = (32 & (int)_traceMgrPacketConf.PacketFlags) != 0;
                IVisuStructPlotAxisConfig configAxisX = _visuConfigurationHelper.ConvertAxisSettings(_axisSettingsXConf, sHorizontalType, bUpdatePlotScaleOnDemand,
                    globalContext);
                // Paired with EndUpdate at the end of this block, so all changes in between reach
                // the plot together.
                _fplot.BeginUpdate(globalContext);
                _fplot.SetCommonXAxisConfig(configAxisX, globalContext);

                Int16 sVerticalType = GetEPlotAxisTypeVertValue();
                VisuTrace.IAxisSettings yAxisCommonSettings = new AxisSettings(appearanceSettings.YAxisCommon, this, "YAxisCommon");
                IVisuStructPlotAxisConfig configAxisYCommon = _visuConfigurationHelper.ConvertAxisSettings(yAxisCommonSettings, sVerticalType, bUpdatePlotScaleOnDemand, 
                    globalContext);
                _fplot.SetCommonYAxisConfig(configAxisYCommon, globalContext);

                // Relates to pSetupForm->SetAllAxisConfig(items); in the generated code via RefreshVarInfoWithForm or RefreshVarInfo.
                int iCountVariables = 0;
                // Variables are copied out of the iterator into an array. Without variables an
                // empty array is used, so later steps never see null here.
                if (variableIterator.HasVariables())
                {
                    iCountVariables = variableIterator.GetCount();
                    variables = new VisuTrace.ITraceMgrVariable[iCountVariables];
                    for (int i = 0; i < iCountVariables; i++)
                    {
                        variables[i] = variableIterator.GetVariable(i);
                    }
                }
                else
                {
                    variables = new VisuTrace.ITraceMgrVariable[0];
                }
                // Additional axes are linked before the plots are built, so
                // AssignPlotsToAdditionalYAxes and each variable's GetYAxis see the links.
                SetAdditionalYAxes(variables, iGeneratedTraceAssemblyObjectFactory3, globalContext);
                SetLineProperties(variables, globalContext);
                SetAreaChartProperties(variables, globalContext);

                IGeneratedTraceAssemblyObjectFactory3 iGeneratedTraceAssemblyObjectFactory31 = _initParams.AssemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory3;

                // Relates to FB FBPlot.FB_init().
                Elem.IAxisSettings axisSettingsX = (Elem.IAxisSettings)appearanceSettings.TimeAxis.Clone();
                // The run settings are built from clones of the configured axes, separate from the
                // objects used for the common axes above.
                Elem.IAxisSettings axisSettingsY = (Elem.IAxisSettings)appearanceSettings.YAxisCommon.Clone();
                _axisSettingsXRun = new AxisSettings(axisSettingsX, this, string.Empty);
                _axisSettingsYRun = new AxisSettings(axisSettingsY, this, "YAxisCommon");

                // The scaler must exist before ChangeScaler installs it into the plot.
                CreateAxisScaler(iGeneratedTraceAssemblyObjectFactory31, globalContext);
                _fplot.ChangeScaler(_axisScaler, globalContext);

                CreateXAxis(iGeneratedTraceAssemblyObjectFactory31, globalContext); //Nur TPC

                // This helper later updates the plot scales after every data read.
                _visuFbOnlineHelper = CreateIVisuFbOnlineHelper(iGeneratedTraceAssemblyObjectFactory31, globalContext);

                // Relates to pSetupForm->RemoveAllPlots();
                IVisuFbFPlot3 fplot3 = _fplot as IVisuFbFPlot3;
                // All plots are removed on every rebuild. They are recreated only online and with
                // at least one variable, so offline the plot stays empty.
                _fplot.RemoveAllPlots(globalContext);
                if (0 < iCountVariables && _bVisualizationOnline)
                {
                    _plotAxesY1 = (FPlot.IPlotAxis[]) _initParams.AssemblyObjectFactory.CreateArray("VisuFbPlotAxis", iCountVariables, globalContext);
                    _plotDiagrams = (FPlot.IPlotDiagram[]) _initParams.AssemblyObjectFactory.CreateArray("VisuFbPlotDiagram", iCountVariables, globalContext);
                    _plots = (FPlot.IPlot[]) _initParams.AssemblyObjectFactory.CreateArray("VisuFbPlot", iCountVariables, globalContext);

                    // Allocated before the loop, which fills one slot per variable.
                    CreatePlotDataSource(iCountVariables);

                    IDisplayDriver disp = _fplot.GetDisplayDriver(globalContext);
                    if (fplot3 != null)
                    {
                       // Plots are assigned to the additional axes, and this object is registered
                       // to receive axis position callbacks.
                       fplot3.AssignPlotsToAdditionalYAxes(variables, _plots, (Int16)iCountVariables, globalContext);
                       fplot3.SetAdditionalYAxisObserver(this, globalContext);
                    }
                    IAxisScalerSupportsMultipleYAxes asMulti = _axisScaler as IAxisScalerSupportsMultipleYAxes;
                    if (asMulti != null)
                    {
                        // A scaler that supports several y axes receives the additional axes and
                        // their settings.
                        asMulti.SetAdditionalYAxes(_additionalYAxes, _additionalYAxesSettings, (Int16) _iCountAdditionalYAxes, globalContext);
                    }

                    for (int i = 0; i < iCountVariables; i++)
                    {
                        CreatePlotDataSource(i, iGeneratedTraceAssemblyObjectFactory31, globalContext);
                        
                        // Each data source holds BufferPerVariable points, which matches the
                        // sample window in ReadTraceMgrPacket.
                        _plotDataSource[i].Initialize(_traceMgrPacketConf.BufferPerVariable, globalContext);
                        IVisuStructPlotConfig iPlotConfig = _visuConfigurationHelper.FillVisuStructPlotConfig(variables[i], globalContext);
                        iPlotConfig.Set_m_plotdata(_plotDataSource[i] as FPlot.IPlotData);

                        // Every plot gets its own y axis configured like the common axis and
                        // shares the plot's x axis.
                        _plotAxesY1[i].Initialize2(configAxisYCommon, disp, globalContext);
                        
                        _plotDiagrams[i].Initialize(diagConfig, _fplot.GetAxisX(globalContext), _plotAxesY1[i], disp, globalContext);
                        
                        _plots[i].Initialize(iPlotConfig, disp, globalContext);

                        VisuTrace.ITraceMgrVariable4 varConf = variables[i] as VisuTrace.ITraceMgrVariable4;
                        IPlot3 plot3 = _plots[i] as IPlot3;
                        if (varConf != null && plot3 != null)
                        {
                            // A variable linked to an additional axis passes that axis on to its
                            // plot.
                            plot3.SetYAxis(varConf.GetYAxis(globalContext), globalContext);
                        }

                        _fplot.AddPlot(_plotAxesY1[i], _plotDiagrams[i], _plots[i], iPlotConfig, globalContext);
                    }
                }

                // The background is reapplied last, with the colors most recently received by call
                // type 18.
                SetDrawBackground(appearanceSettings, globalContext);
                _fplot.EndUpdate(globalContext);
            }

            return variables;
        }

        /// <summary>
        /// Created on first use and reused on later accesses.
        /// </summary>
        private IRequiredExternalMethods3 RequiredExternalMethods
        {
            get
            {
                if (_requiredExternalMethods3 == null)
                {
                    _requiredExternalMethods3 = APEnvironment.CreateRequiredExternalMethods();
                }
                return _requiredExternalMethods3;
            }
        }

        /// <summary>
        /// Searched once and cached. With an empty application guid nothing is searched, and null
        /// is returned on every access.
        /// </summary>
        private IGlobalTextListObject GlobalTextList 
        {
            get 
            {
                if (_globalTextlist == null) 
                {
                    IGlobalTextListSearcher glts = APEnvironment.CreateGlobalTextListSearcher();
                    // The text list is searched for under this name as given.
                    string name = "Höhlenknarf";
                    bool countourNotFound;
                    string localContour;
                    if (!Guid.Empty.Equals(_initParams.OnlineApplication)) {
                        glts.Initialize(_initParams.VisuContainingProjectHandle, _initParams.OnlineApplication, true);
                        IMetaObjectStub textListMOS = glts.SearchForTextList(name, out countourNotFound, out localContour);
                        // The found object is read and kept only when it is a global text list;
                        // otherwise null is cached, so the search runs again next time.
                        IMetaObject text = APEnvironment.ObjectMgr.GetObjectToRead(textListMOS.ProjectHandle, textListMOS.ObjectGuid);
                        _globalTextlist = text.Object as IGlobalTextListObject;
                    }
                }
                return _globalTextlist;
            }
        }
            #region Events
        private void OnlineApplication15_BeforeApplicationReset(object sender, OnlineResetEventArgs e)
        {
            // From here until AfterApplicationReset, online errors are not shown.
            _bResetApplicationInProgress = true;
        }

        // Relates to IdbM_TraceMgr::UpdateTraceInfo in the generated code.
        private void OnOnlineApplication9_AfterApplicationReset(object sender, OnlineResetEventArgs e)
        {
            // The flag is cleared for a reset of any application. Only a reset of the owning
            // application clears _bPacketCreated and rebuilds the factory, so the next update
            // creates the packet again.
            _bResetApplicationInProgress = false;
            // Relates to StF_OnResetApplication in the generated code.
            if (e.ObjectGuid.Equals(_mosApplication.ObjectGuid))
            {
                // Relates to the member variable m_bPacketCreated in the generated code.
                _bPacketCreated = false;
                
                // Relates to the member variable m_pTraceMgrPacketConf2 in the generated code.
                _traceObjectFactory = new TraceObjectFactory(_traceMgrPacketConf, _mosApplication, _initParams, _visualElem, this);
            }
        }
#endregion

        #region IElementCall and IElementCallIEC

        /// <summary>
        /// Validation runs only online. Offline the validity flag stays false, so refresh calls
        /// never read data.
        /// </summary>
        protected virtual void ElementCallInitialize(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, VisuTrace.ITraceMgrVariable[] appearanceVariables, IGlobalContext globalContext)
        {
            if (_bVisualizationOnline)
            {
                ValidatePacketConfiguration(globalContext);
                // Forces the next refresh to create the device packet before any data is read.
                _bPacketCreated = false;
                // Hands the new error container to the host so it can show restore and variable
                // count problems.
                visuStructElementCallParamTrace.Set_itferrorcontainer(_errorContainer);
            }
        }

        /// <summary>
        /// While the application runs, the first refresh creates and starts the packet; every later
        /// refresh reads the data and reports packet and trigger state.
        /// </summary>
        protected virtual void ElementCallUpdate(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, IGlobalContext globalContext)
        {
            // Relates to IdbInit::ElementCallUpdate.

            if (_bVisualizationOnline && _initParams != null)
            {
                // Optional; without it the packet and trigger states are not reported.
                IVisuStructElementCallParamTrace4 visuStructElementCallParamTrace4 = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace4;

                // Nothing happens while the application is not running.
                if (Online.ApplicationState.Running == _onlineApplication.ApplicationState)
                {// Important to access this after removing an application.
                    if (_bPacketCreated)
                    {
                        // The timestamp passed in is the cursor position used to pick the cursor
                        // values.
                        long dwTimestamp = visuStructElementCallParamTrace.Get_dwtimestamp();
                        // Relates to the static function IdbS_Trace::ReadTraceMgrPacket() in the generated code.
                        long dwCursorTimestamp = ReadTraceMgrPacket(visuStructElementCallParamTrace, dwTimestamp, globalContext);

                        visuStructElementCallParamTrace.Set_dwtimestamp(dwCursorTimestamp); // Relates to the local variable dwCursorTimestamp

                        if(visuStructElementCallParamTrace4!=null)
                        {
                            // The packet and trigger states are cast to long for the host.
                            visuStructElementCallParamTrace4.Set_uditracestate((long)_traceMgrPacketRun.tmsStatus.psPacketState);
                            visuStructElementCallParamTrace4.Set_uditriggerstate((long)_traceMgrPacketRun.tmsStatus.tsTriggerState);
                        }
                    }
                    else
                    {
                        CreateTraceMgrPackage(globalContext);
                        // After this the following refreshes read data instead of creating the
                        // packet.
                        _bPacketCreated = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles call type 13, which returns the sample timestamp range used to bound the mouse
        /// cursor, and call type 15, which returns and applies a variable's visibility. Other types
        /// are ignored.
        /// </summary>
        protected virtual void ElementCall(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, Int16 sCallType, IGlobalContext globalContext)
        {
            if (13 == sCallType)
            {
                IVisuStructElementCallParamTrace6 visuStructElementCallParamTrace6 = (visuStructElementCallParamTrace as IVisuStructElementCallParamTrace6);
                if (visuStructElementCallParamTrace6 != null)
                {
                    visuStructElementCallParamTrace6.Set_dwmintimestamp(_lMinTimestamp);
                    visuStructElementCallParamTrace6.Set_dwmaxtimestamp(_lMaxTimestamp);
                }
            } else if (15 == sCallType) {
                IVisuStructElementCallParamTrace8 visuStructElementCallParamTrace8 = (visuStructElementCallParamTrace as IVisuStructElementCallParamTrace8);
                if (visuStructElementCallParamTrace8 != null)
                {
                    long dwVariableIndex = visuStructElementCallParamTrace8.Get_dwvariableindex();
                    bool visible = _variableVisibilityManager.IsVisible(dwVariableIndex, globalContext);
                    visuStructElementCallParamTrace8.Set_xvariablevisible(visible);
                    // The plot is hidden or shown only when plots exist and the index is in range;
                    // the visibility is returned to the host in every case.
                    if (_plots != null
                        && dwVariableIndex >= 0
                        && dwVariableIndex < _plots.Length)
                    {
                        IPlot2 plot2 = _plots[dwVariableIndex] as IPlot2;
                        if (plot2 != null)
                        {
                            plot2.SetVisible(visible, globalContext);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so derived elements can allocate their own data source array.
        /// </summary>
        protected virtual void CreatePlotDataSource(int iCountVariables)
        {
            _plotDataSource = new IVisuTracePlotData[iCountVariables];
        }

        /// <summary>
        /// Fills slot i from the factory; the array must already be allocated by the overload
        /// above.
        /// </summary>
        protected virtual void CreatePlotDataSource(int i, IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext)
        {            
            _plotDataSource[i] = assemblyObjectFactory.CreateIVisuTracePlotData(globalContext);
        }

        /// <summary>
        /// Built from the run axis settings, which SetAppearanceSettings creates just before
        /// calling this.
        /// </summary>
        protected virtual void CreateAxisScaler(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext)
        {            
            _axisScaler = assemblyObjectFactory.CreateIAxisScaler(_axisSettingsXRun, _axisSettingsYRun, globalContext);
        }

        /// <summary>
        /// Intentionally empty; derived classes can set up the x axis here.
        /// </summary>
        protected virtual void CreateXAxis(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext)
        {            
            // TraceElement of TrendForm do not update plot scales any longer after a "AddPoint". Axes limits will not be reduced any longer. With FPlot, TrendForm and TPC-Trace the following call of
            // "plotControlBase.xAxis.SetRange(0, _axisSettingsXRun.MaxVal);" was necessary. But this is not more necessary in general.
        }

        /// <summary>
        /// Virtual so derived elements can provide a different online helper.
        /// </summary>
        protected virtual IVisuFbOnlineHelper CreateIVisuFbOnlineHelper(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext)
        {            
            return assemblyObjectFactory.CreateIVisuFbOnlineHelper(globalContext);
        }

        /// <summary>
        /// By default the packet is read from the element's "Trace" member.
        /// </summary>
        protected virtual Elem.ITraceMgrPacket DetermineTraceMgrPacket()
        {
            return DetermineTraceMgrPacketFromNode();
        }

        /// <summary>
        /// Returns the packet held in the element's "Trace" member. A missing member or a value
        /// that is not a packet container adds an error and returns null.
        /// </summary>
        private Elem.ITraceMgrPacket DetermineTraceMgrPacketFromNode()
        {
            IVisualElemMember member = _visualElem.GetVisualElemMember("Trace");
            ITraceMgrPacketContainer container = null;
            if (member != null && member.Value != null)
            {
                container = member.Value as ITraceMgrPacketContainer;
            }

            if (container == null)
            {
                _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoITraceMgrPacketContainer_Error, _initParams.SourcePosition);
            }
            else 
            {
                return container.Packet;
            }
            return null;
        }

        /// <summary>
        /// Derived elements can take appearance from elsewhere; by default the configured packet
        /// supplies it.
        /// </summary>
        protected virtual IAppearanceSettings GetAppearanceSettings()
        {
            return _traceMgrPacketConf.Appearance;
        }

        /// <summary>
        /// Error text used when no device owns the element.
        /// </summary>
        protected virtual string MissingApplicationErrorMsg
        {
            get { return StringsVisuElementImplementationExtensions.TraceOnlyInApplication_Error; }
        }

        /// <summary>
        /// The additional axes come from diagram settings implementing IDiagramSettings4; otherwise
        /// an empty array is returned, so callers never receive null from this default.
        /// </summary>
        protected virtual Elem.IAxisSettings[] GetAdditionalYAxes()
        {
            IDiagramSettings4 d4 = _traceMgrPacketConf.Appearance.Diagram as IDiagramSettings4;
            if (d4 != null)
            {
                return d4.AdditionalYAxes;
            } 
            else 
            {
                return new Elem.IAxisSettings[0];
            }
        }

        /// <summary>
        /// Style key checked when the background mode is WhiteOrWritten.
        /// </summary>
        protected virtual string VisuStyleKeySuppressWhiteBackground
        {
            get { return "Element-Trace-SuppressWhiteBackground"; }
        }

        /// <summary>
        /// Builds the iterator over the configured variables that call type 0 uses to create the
        /// plot variables.
        /// </summary>
        internal virtual ITraceMgrVariableIterator GetIteratorForElement(Elem.ITraceMgrVariable[] variables, IComplexElementCallInitializeParameters initParams, IVisualElem visualElem, TraceComplexElementCall2 traceComplexElementCall2)
        {
            return new VisualElemTraceMgrVariableIterator(_traceMgrPacketConf.Variables, _initParams, _visualElem, this);
        }

        #endregion  // elementcalls

        #region IAdditionalYAxisObserver Members

        /// <summary>
        /// Called before the plot recalculates axis positions. Every position is reset to
        /// Int16.MinValue, and the array is reallocated only when the axis count changes.
        /// </summary>
        public void BeforePositionCalculation(Int16 iCountAdditionalYAxes, IGlobalContext globalContext)
        {
            bool bArrayLengthChanged = false;
            if(_sAdditionalYAxesPositions==null)
                bArrayLengthChanged = true;
            else if (_sAdditionalYAxesPositions.Length != iCountAdditionalYAxes)
                bArrayLengthChanged = true;
            if(bArrayLengthChanged)
                _sAdditionalYAxesPositions = new Int16[iCountAdditionalYAxes];
            for (int i = 0; i < iCountAdditionalYAxes;i++ )
            {
                _sAdditionalYAxesPositions[i] = Int16.MinValue;
            }
        }

        /// <summary>
        /// Stores the common axis position for the fallback hit test in SetYAxisActive.
        /// </summary>
        public void DefaultYAxisXPositionCalculated(Int16 iX, IGlobalContext globalContext)
        {
            _sDefaultYAxisXPosition = iX;
        }

        /// <summary>
        /// Records one additional axis position. Indexes past the array, or calls made before any
        /// array exists, are ignored.
        /// </summary>
        public void XPositionCalculated(Int16 iWhichAdditionalAxis, Int16 iX, IGlobalContext globalContext)
        {
            if(_sAdditionalYAxesPositions!=null && iWhichAdditionalAxis< _sAdditionalYAxesPositions.Length)
                _sAdditionalYAxesPositions[iWhichAdditionalAxis] = iX;
        }

        #endregion

        /// <summary>
        /// Exposes the visibility manager to other code in the assembly.
        /// </summary>
        internal VariableVisibilityManager variableVisibilityManager
        {
            get
            {
                return _variableVisibilityManager;
            }
        }
    }

}
