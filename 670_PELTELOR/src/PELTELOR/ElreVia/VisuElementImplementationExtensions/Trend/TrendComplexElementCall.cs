/*
 * Implements the complex element calls of the trend visualization element. It finds the trend
 * recording that supplies the packet, reads recorded data through a TrendStorageServiceClient into
 * _plotDataSource, and rebuilds the plots from that data. It also answers single requests by call
 * type: min/max timestamps, the display packet and its variables, the values at a timestamp, and
 * the visibility of a variable. DetermineTraceMgrPacket must run first, because it sets
 * _mosApplication and _trendRecordingObject; Initialize then registers the storage writer's online
 * variables, and ElementCallInitialize creates the storage client and display arrays that
 * ElementCallUpdate and ElementCall use. When the visualization is online and the trend recording
 * plugin cannot be created, all three call paths return early.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.ComplexElementCall.Trend;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Iterator;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend.TrendStorage;
using PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.RuntimeStorage;
using ITraceMgrVariable = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceMgrVariable;
using ITraceMgrPacket = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceMgrPacket;
using IAxisSettings = PELTELOR.ElreVia.VisualElem.IAxisSettings;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend {

   /// <summary> The TrendComplexElementCall implements the interface IComplexElementCall for the trend element.</summary>
   [TypeGuid("{46A2E896-4719-4EEF-B9FC-6CEBE87B6573}")]
   public sealed class TrendComplexElementCall : TraceComplexElementCall2 {

      #region Constants

      /// <summary>
      /// Compared against the storage client's LastRelevantErrorCode: ERR_NO_ERROR resets it before
      /// each read, and ERR_BUFFER_TOO_SMALL selects the buffer overflow error text.
      /// </summary>
      internal const int  ERR_NO_ERROR              = 0;
      internal const int  ERR_BUFFER_TOO_SMALL      = 8195;

      /// <summary>
      /// Written into the call's error struct when the online disk-full timestamp reads nonzero; a
      /// zero timestamp writes 0 instead.
      /// </summary>
      private const long  ERR_TREND_DESTINATION_PATH_NO_SPACE = 30440;

      /// <summary>
      /// Values of sCallType dispatched in ElementCall; any other call type passes through the
      /// switch with no effect.
      /// </summary>
      private const short CALL_GET_VALUES_OF_VARIABLES   = 11;
      private const short CALL_GET_PACKET_AND_VARIABLES  = 12;
      private const short CALL_GET_MIN_MAX_TIMESTAMPS    = 13;
      private const short CALL_GET_ISVISIBLE_OF_VARIABLE = 15;

      #endregion

      #region Attributes

      /// <summary>Reference to the TrendStorageServiceClinet.</summary>
      private TrendStorageServiceClient _trendStorageServiceClient;
      /// <summary>Holds the number of samples.</summary>
      private int                       _iCountSamples;
      /// <summary>Holds the ITraceMgrPacket.</summary>
      private ITraceMgrPacket           _packetDisplay;
      /// <summary>Reference to TraceMgrVariable[].</summary>
      private TraceMgrVariable[]        _variablesDisplay;
      /// <summary>Reference to bool[].</summary>
      private bool[]                    _bRelevantVariables;
      /// <summary>Instance of the TrendRecording-Object.</summary>
      private ITrendRecordingObject2    _trendRecordingObject;
      /// <summary>
      /// Online variables of the trend recording's storage writer and of the global error handler.
      /// They are registered and resumed in Initialize only when the visualization is online and a
      /// trend recording object was found; otherwise they stay null.
      /// </summary>
      private IVisuOnlineVariable       _lastTimestamp;
      private IVisuOnlineVariable       _firstTimestamp;
      private IVisuOnlineVariable       _absPacketStartTime;
      /// <summary>
      /// Becomes true after a successful DetermineMinMaxTimestamps while the online last timestamp
      /// was nonzero. From then on, min/max requests read the online variables directly instead of
      /// asking the storage client. Nothing in this class sets it back to false.
      /// </summary>
      private bool                      _bUseTrendStorageWriterForReadMinMaxTimestamps;
      private IVisuOnlineVariable       _timestampFirstDiskFullEvent;
      /// <summary>
      /// Cached result of the plugin check; the second flag makes the check run at most once per
      /// instance.
      /// </summary>
      private bool _bTrendRecordingPluginMissing;
      private bool _bTrendRecordingPluginMissingDetermined;

      #endregion

      /// <summary>
      /// On first access, tries to create a trend recording object; a null result marks the plugin
      /// as missing for the lifetime of this instance. The created object is only tested for null
      /// and is not kept.
      /// </summary>
      private bool IsTrendRecordingPluginMissing { 
         get {
            if (!_bTrendRecordingPluginMissingDetermined) {
               _bTrendRecordingPluginMissingDetermined = true;
               ITrendRecordingObject recordingObject = APEnvironment.TryCreateTrendRecordingObject();
               if (recordingObject == null) {
                  _bTrendRecordingPluginMissing = true;
               }
            }
            return _bTrendRecordingPluginMissing;
         }
      }

      /// <summary>
      /// Requires _traceMgrPacketConf to be set. It decides whether call timestamps are divided by
      /// 1000 before scaling, and how the time axis formatter and axis conversion treat values.
      /// </summary>
      private bool IsResolutionMicrosecond {
         get {
            return (_traceMgrPacketConf.PacketFlags & PacketFlags.ResolutionMicrosecond) != 0;
         }
      }

      /// <summary>
      /// Looks up a member of the TrendEnumComplexElementCallState enum by name. A failed lookup
      /// yields 0, which is also the value callers write when no transition applies.
      /// </summary>
      private short GetTrendEnumComplexElementCallStateValue(string stEnumValue) {
         object enumValue = _initParams.EnumValueLookup.GetEnumValue("TrendEnumComplexElementCallState", stEnumValue);
         short value = 0;
         if (enumValue != null) {
            value = System.Convert.ToInt16(enumValue);
         }
         return value;
      }

      /// <summary>
      /// Yields the member's value only when it is a boxed bool; a missing member, a null value or
      /// any other type yields false.
      /// </summary>
      private bool GetVisualElemMemberBoolValue(string stCompletePath) {
         bool value = false;
         IVisualElemMember member = _visualElem.GetVisualElemMember(stCompletePath);
         if (member != null && member.Value != null && member.Value is bool) {
            value = (bool)member.Value;
         }
         return value;
      }

      /// <summary>
      /// Same pattern for strings; a missing member or a non-string value yields string.Empty,
      /// never null.
      /// </summary>
      private string GetVisualElemMemberStringValue(string stCompletePath) {
         string value = string.Empty;
         IVisualElemMember member = _visualElem.GetVisualElemMember(stCompletePath);
         if (member != null && member.Value != null && member.Value is string) {
            value = (string)member.Value;
         }
         return value;
      }

      /// <summary>
      /// The packet configuration is marked valid before the plugin check, so it holds even when
      /// the method returns early after reporting the missing components. In that case no storage
      /// client is created, and the update and call paths return early for the same online
      /// condition.
      /// </summary>
      protected override void ElementCallInitialize(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, ITraceMgrVariable[] appearanceVariables, IGlobalContext globalContext) {
         _bPacketConfigurationValid = true;
         if (_bVisualizationOnline && IsTrendRecordingPluginMissing) {
            _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TrendComponentsMissing_Error, _initParams.SourcePosition);
            return;
         }
         _trendStorageServiceClient = new TrendStorageServiceClient();
         _trendStorageServiceClient.Initialize(_onlineDevice, _mosApplication, _initParams, _bVisualizationOnline, globalContext);

         // The sample count comes from the element's static width. For example, a width of 400
         // requests 400 samples. Convert.ToInt16 throws OverflowException for widths above 32767.
         IVisualElemMember member = _visualElem.GetVisualElemMember("m_StaticPosition.iWidth");
         if (member!=null && member.Value!=null) {
            _iCountSamples = System.Convert.ToInt16(member.Value);
         }
         
         int iLength = 0;
         PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] vars = _traceMgrPacketConf.Variables;

         // The display arrays are created only when the packet variables and appearance variables
         // match in count; otherwise _variablesDisplay and _bRelevantVariables stay null. Each
         // appearance variable is cast to the concrete TraceMgrVariable, so any other
         // implementation throws InvalidCastException.
         if (vars != null && appearanceVariables != null && vars.Length == appearanceVariables.Length) {
            iLength = vars.Length;
            _variablesDisplay = new TraceMgrVariable[iLength];
            _bRelevantVariables = new bool[iLength];
            
            for (int i = 0; i < iLength; i++) {
               _variablesDisplay[i] = (TraceMgrVariable) appearanceVariables[i];
            }
         }
         
         // pass _bRelevantVariables to visuStructElementCallParamTrace
         IVisuStructElementCallParamTrace5 actParam = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace5;
         // The same array instance is handed over, so later writes to its entries are shared with
         // the parameter struct. This class never writes entries itself, and the array may be null
         // here.
         if (actParam != null) {
            actParam.Set_paxrelevantvariables(_bRelevantVariables);
         }

         // Create and fill local TraceMgrPacket
         _packetDisplay = new TraceMgrPacket(_traceMgrPacketConf);
      }

      /// <summary>
      /// Runs one full refresh. It resets the error code, reads trend data into _plotDataSource,
      /// publishes the error state, advances the call state, rescales the X axis, re-adds a plot
      /// for each relevant variable, and reports the largest data point count.
      /// </summary>
      protected override void ElementCallUpdate(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, IGlobalContext globalContext) {
         if (_bVisualizationOnline && IsTrendRecordingPluginMissing) {
            return;
         }
         try {

            IVisuStructElementCallParamTrace5 actParam = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace5;
            IVisuStructElementCallParamTrace7 actParam7 = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace7;
         IVisuFbOnlineHelper2 helper2 = _visuFbOnlineHelper as IVisuFbOnlineHelper2;

         // Both the v5 parameter struct and the v2 online helper are needed; if either is missing,
         // an interface error is recorded and the read and plot refresh are skipped.
         if (actParam == null) {
            AddInterfaceError("visuStructElementCallParamTrace", "IVisuStructElementCallParamTrace5");
         }
         else if (helper2 == null) {
            AddInterfaceError("_visuFbOnlineHelper", "IVisuFbOnlineHelper2");
         }
         else {
            // Cleared before the read, so the error state published below reflects only this read.
            _trendStorageServiceClient.LastRelevantErrorCode = ERR_NO_ERROR; 
            _trendStorageServiceClient.ReadTrendData(_traceMgrPacketConf, _packetDisplay, _variablesDisplay, _bRelevantVariables, actParam, _iCountSamples, IsResolutionMicrosecond, _plotDataSource, helper2.GetNullValue(globalContext));

            // The error number is pushed to the IEC element only when it supports generic access.
            // The text is set only for a buffer overflow and cleared for every other code,
            // including nonzero ones.
            if (_visualElementIEC is IVisualElementIECGenericAccess) {
               IVisualElementIECGenericAccess visualElementIECGenericAccess = (IVisualElementIECGenericAccess) _visualElementIEC;
               int iErrNo = _trendStorageServiceClient.LastRelevantErrorCode;
               visualElementIECGenericAccess.SetErrorState(iErrNo);
               if (ERR_BUFFER_TOO_SMALL == iErrNo) {
                  visualElementIECGenericAccess.SetErrorText(StringsVisuElementImplementationExtensions.TrendComminucationBufferOverflow_Error);
               }
               else {
                  visualElementIECGenericAccess.SetErrorText(string.Empty);
               }
            }

            // Transitions are Read1stTrendDataRunning to Read1stTrendDataCompleted and
            // ReadTrendDataRunning to ReadTrendDataCompleted. Any other incoming state is
            // overwritten with 0.
            short sState = actParam.Get_ecomplexelementcallstate();
            short sNextState = 0;
            if (sState == GetTrendEnumComplexElementCallStateValue("Read1stTrendDataRunning")) {
               sNextState = GetTrendEnumComplexElementCallStateValue("Read1stTrendDataCompleted");
            }
            if (sState == GetTrendEnumComplexElementCallStateValue("ReadTrendDataRunning")) {
               sNextState = GetTrendEnumComplexElementCallStateValue("ReadTrendDataCompleted");
            }
            actParam.Set_ecomplexelementcallstate(sNextState);

            long liFrom = actParam.Get_litimestampfrom();
            long liTo   = actParam.Get_litimestampto();
            // Without microsecond resolution, both bounds are scaled down by 1000 with integer
            // division. For example, a from value of 5,000,999 becomes 5000.
            if (!IsResolutionMicrosecond) {
               liFrom /= 1000;
               liTo   /= 1000;
            }

            helper2.UpdateTrendPlotScales(liFrom, liTo, _axisSettingsXRun, _fplot, globalContext);

            int iCountDatapointsMax = 0;

            IDisplayDriver displayDriver = _fplot.GetDisplayDriver(globalContext);
            // All plots are removed before rebuilding, so only variables still flagged relevant in
            // this update reappear.
            _fplot.RemoveAllPlots(globalContext);

            for (int i = 0; i < _variablesDisplay.Length; i++) {

               // The relevance flags are only allocated in ElementCallInitialize; this class
               // itself never sets an entry to true.
               if (_bRelevantVariables[i]) {
                  IVisuStructPlotConfig visuStructPlotConfig =
                        _visuConfigurationHelper.FillVisuStructPlotConfig(_variablesDisplay[i], globalContext);

                  // Entries are created as IVisuTracePlotData2 by CreatePlotDataSource and
                  // consumed here through IPlotData for the plot configuration and the point
                  // count.
                  IPlotData plotData = _plotDataSource[i] as IPlotData;
                  visuStructPlotConfig.Set_m_plotdata(plotData);

                  // Keeps the largest count over the relevant variables. For example, counts 120,
                  // 300 and 80 give 300.
                  int iCountDatapoints = plotData.GetCount(globalContext);
                  iCountDatapointsMax = System.Math.Max(iCountDatapointsMax, iCountDatapoints);

                  _plots[i].Initialize(visuStructPlotConfig, displayDriver, globalContext);
                  _fplot.AddPlot(_plotAxesY1[i], _plotDiagrams[i], _plots[i], visuStructPlotConfig, globalContext);

                  // Visibility is looked up by variable name in the shared visibility manager and
                  // applied to both the plot, when it supports IPlot2, and the display variable,
                  // so the two agree.
                  bool bIsVisible = variableVisibilityManager.IsVisible(_variablesDisplay[i].GetVariableName(globalContext), globalContext);
                  IPlot2 plot2 = _plots[i] as IPlot2;
                  if (null != plot2) {
                     plot2.SetVisible(bIsVisible, globalContext);
                  }
                  _variablesDisplay[i].SetVisibility(bIsVisible, globalContext);
               }
            }

            // The maximum is reported only to v7 parameter structs, narrowed to the short field.
            if (null != actParam7) {
               actParam7.Set_icountdatapoints((short) iCountDatapointsMax);
            }
         }
         }
         catch (System.Exception) {
            
         }
      }

      /// <summary>
      /// Handles single requests from the IEC side; the plugin guard mirrors ElementCallUpdate.
      /// </summary>
      protected override void ElementCall(IVisuStructElementCallParamTrace3 visuStructElementCallParamTrace, short sCallType, IGlobalContext globalContext) {
         if (_bVisualizationOnline && IsTrendRecordingPluginMissing) {
            return;
         }
         IVisuStructElementCallParamTrace5 actParam = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace5;
         switch (sCallType) {
            case CALL_GET_MIN_MAX_TIMESTAMPS: {
               // Timestamps are resolved only online and with a packet configuration. The state
               // transition below also runs only inside this branch.
               if (_bVisualizationOnline && _traceMgrPacketConf != null) {
                  short sState = actParam.Get_ecomplexelementcallstate();
                  // Fast path: once enabled, and while all three storage writer variables read
                  // good, the timestamps are copied straight from the online variables into the
                  // call parameters.
                  if (_bUseTrendStorageWriterForReadMinMaxTimestamps && _firstTimestamp.IsGood(globalContext) && _lastTimestamp.IsGood(globalContext) && _absPacketStartTime.IsGood(globalContext)) {
                     actParam.Set_litimestampfrom((long)_firstTimestamp.GetValueAsDouble(globalContext));
                     actParam.Set_litimestampto((long)_lastTimestamp.GetValueAsDouble(globalContext));
                     actParam.Set_liabspacketstarttime((long)_absPacketStartTime.GetValueAsDouble(globalContext));
                     if (_timestampFirstDiskFullEvent.IsGood(globalContext)) {
                        long onlineValue = (long)_timestampFirstDiskFullEvent.GetValueAsDouble(globalContext);
                        // A nonzero disk-full timestamp maps to
                        // ERR_TREND_DESTINATION_PATH_NO_SPACE and zero maps to 0. The error code
                        // is touched only when that variable reads good and the error struct
                        // exists.
                        long udiErrorValue = (onlineValue == 0) ? 0 : ERR_TREND_DESTINATION_PATH_NO_SPACE;
                        IVisuStructElementCallError visuStructElementCallError = ((IVisuStructElementCallParamTrace2)actParam).Get_error();
                        if (visuStructElementCallError != null) {
                          visuStructElementCallError.Set_udierrcode(udiErrorValue);
                        }
                     }
                  }
                  else {
                     // Slow path: the storage client fills the call parameters. If it succeeds
                     // without skipping conversion, all online variables read good, and the
                     // device's last stored timestamp is nonzero, the client's "to" value and
                     // packet start time are written back to the storage writer and the fast path
                     // is enabled for later calls.
                     bool bSkipTimestampConversion;
                     int iError = _trendStorageServiceClient.DetermineMinMaxTimestamps(_traceMgrPacketConf, actParam, out bSkipTimestampConversion);
                     if (!bSkipTimestampConversion && iError == 0) {
                        if (_firstTimestamp.IsGood(globalContext) && _lastTimestamp.IsGood(globalContext) && _absPacketStartTime.IsGood(globalContext)) {
                           long onlineValue = (long)_lastTimestamp.GetValueAsDouble(globalContext);
                           if (onlineValue != 0) {
                              _lastTimestamp.WriteValueAsDouble(actParam.Get_litimestampto(), globalContext);
                              _absPacketStartTime.WriteValueAsDouble(actParam.Get_liabspacketstarttime(), globalContext);
                              _bUseTrendStorageWriterForReadMinMaxTimestamps = true;
                           }
                        }
                     }
                  }

                  // Transitions are GetMinMaxTimestampsRunning to GetMinMaxTimestampsCompleted and
                  // GetMaxTimestampRunning to GetMaxTimestampCompleted; any other state becomes 0.
                  short sNextState = 0;
                  if (sState == GetTrendEnumComplexElementCallStateValue("GetMinMaxTimestampsRunning")) {
                     sNextState = GetTrendEnumComplexElementCallStateValue("GetMinMaxTimestampsCompleted");
                  }
                  if (sState == GetTrendEnumComplexElementCallStateValue("GetMaxTimestampRunning")) {
                     sNextState = GetTrendEnumComplexElementCallStateValue("GetMaxTimestampCompleted");
                  }
                  actParam.Set_ecomplexelementcallstate(sNextState);
               }
               break;
            }
            case CALL_GET_PACKET_AND_VARIABLES: {
               // Hands out the local display packet and variables built in ElementCallInitialize,
               // together with their count.
               actParam.Set_itftracemgrpacket(_packetDisplay);
               actParam.Set_paitftracemgrvariables(_variablesDisplay);
               actParam.Set_icountvariables((short) _variablesDisplay.Length);
               break;
            }
            // For each packet variable, finds the sample whose X timestamp matches the requested
            // timestamp, or the nearest one not after it, and returns that sample's Y value. The X
            // values are searched as if sorted ascending.
            case CALL_GET_VALUES_OF_VARIABLES: {
               int iLength = 0;
               if (_traceMgrPacketConf.Variables != null && actParam != null && _plotDataSource != null) {
                  long liTimeStamp = actParam.Get_litimestamp();
                  iLength = _traceMgrPacketConf.Variables.Length;
                  if (iLength > 0) {
                     float[] parvalues = new float[iLength];
                     for (int i = 0; i < iLength; i++) {
                        IPlotData plotData = _plotDataSource[i] as IPlotData;
                        IVisuTracePlotData2 tracePlotData = _plotDataSource[i] as IVisuTracePlotData2;
                        if (plotData != null && tracePlotData != null) {
                           int iCountDatapoints = plotData.GetCount(globalContext);
                           int iActualSearchIndex = 0;
                           long liCurrentTimestamp = 0;
                           //suche mittels binärer Suche
                           int leftsearchindex = 0;
                           // The right bound starts at the last stored sample, count - 1.
                           int rightsearchindex = iCountDatapoints - 1;
                           // A value of -1 means no exact match has been found yet; the loop stops
                           // on the first exact hit.
                           int actsearchindex = -1;
                           while (leftsearchindex <= rightsearchindex && actsearchindex < 0) {
                              // Computing the midpoint as left plus half the span avoids the int
                              // overflow that left plus right could cause.
                              iActualSearchIndex = leftsearchindex + (rightsearchindex - leftsearchindex) / 2;
                              liCurrentTimestamp = tracePlotData.GetDataPointX(iActualSearchIndex, globalContext);
                              if (liCurrentTimestamp < liTimeStamp) {
                                 leftsearchindex = iActualSearchIndex + 1;
                              }
                              else if (liCurrentTimestamp > liTimeStamp) {
                                 rightsearchindex = iActualSearchIndex - 1;
                              }
                              else {
                                 actsearchindex = iActualSearchIndex;
                              }
                           }
                           // Without an exact hit, the search steps forward while the sample is
                           // earlier than requested, then backward while it is later. For X = 10,
                           // 20, 30 and a request of 25, the search ends at index 2 (30) and steps
                           // back to index 1 (20). A request of 5 ends at index 0, and a request
                           // of 35 ends at index 2.
                           if (actsearchindex < 0) {
                              for (; iActualSearchIndex < iCountDatapoints - 1 && liCurrentTimestamp < liTimeStamp; liCurrentTimestamp = tracePlotData.GetDataPointX(++iActualSearchIndex, globalContext)) ;
                              for (; 0 < iActualSearchIndex && liTimeStamp < liCurrentTimestamp; liCurrentTimestamp = tracePlotData.GetDataPointX(--iActualSearchIndex, globalContext)) ;
                              actsearchindex = iActualSearchIndex;
                           }
                           // Variables whose data source lacks either interface keep the float
                           // array default of 0 in their slot.
                           parvalues[i] = tracePlotData.GetDataPointY(actsearchindex, globalContext);
                        }
                     }
                     actParam.Set_parvalues(parvalues);
                  }
               }
               break;
            }
            case CALL_GET_ISVISIBLE_OF_VARIABLE: {

               // Answered only for v8 parameter structs. The variable name travels in the
               // parameter's file name field.
               IVisuStructElementCallParamTrace8 actParam8 = visuStructElementCallParamTrace as IVisuStructElementCallParamTrace8;
               if (actParam8 != null) {
                  string stVariableName = visuStructElementCallParamTrace.Get_sfilename();
                  bool bVariableVisibility = variableVisibilityManager.IsVisible(stVariableName, globalContext);
                  actParam8.Set_xvariablevisible(bVariableVisibility);
               }
               break;
            }
         }
      }
      
      /// <summary>
      /// The iterator is built from the packet's own variables; the passed arguments are not used.
      /// </summary>
      internal override ITraceMgrVariableIterator GetIteratorForElement(PELTELOR.ElreVia.VisualElem.ITraceMgrVariable[] variables, IComplexElementCallInitializeParameters initParams, IVisualElem visualElem, TraceComplexElementCall2 traceComplexElementCall2) {
         return new VisualElemTrendMgrVariableIterator(_traceMgrPacketConf.Variables);
      }

      /// <summary>
      /// The array is typed IVisuTracePlotData2 so that ElementCallUpdate and ElementCall can view
      /// each entry as both IPlotData and IVisuTracePlotData2.
      /// </summary>
      protected override void CreatePlotDataSource(int iCountVariables) {
         _plotDataSource = new IVisuTracePlotData2[iCountVariables];
      }
      
      /// <summary>
      /// If the factory lacks the v4 interface, an interface error is recorded and slot i stays
      /// null.
      /// </summary>
      protected override void CreatePlotDataSource(int i, IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext) {
         IGeneratedTraceAssemblyObjectFactory4 actAssemblyObjectFactory4 = assemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory4;
         if (actAssemblyObjectFactory4 == null) {
            AddInterfaceError("assemblyObjectFactory", "IGeneratedTraceAssemblyObjectFactory4");
         }
         else {
            _plotDataSource[i] = actAssemblyObjectFactory4.CreateIVisuTracePlotData2(globalContext);
         }
      }

      /// <summary>
      /// The scaler is built from the run-time X and Y axis settings; a factory without v4 leaves
      /// _axisScaler unset.
      /// </summary>
      protected override void CreateAxisScaler(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext) {
         IGeneratedTraceAssemblyObjectFactory4 actAssemblyObjectFactory4 = assemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory4;
         if (actAssemblyObjectFactory4 == null) {
            AddInterfaceError("assemblyObjectFactory", "IGeneratedTraceAssemblyObjectFactory4");
         }
         else {
            _axisScaler = actAssemblyObjectFactory4.CreateIAxisScaler2(_axisSettingsXRun, _axisSettingsYRun, globalContext);
         }
      }

      /// <summary>
      /// A frame size of 2 is set whenever m_xShowFrame is true, even offline; the X axis itself is
      /// built only online.
      /// </summary>
      protected override void CreateXAxis(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext) {
         if (GetVisualElemMemberBoolValue("m_xShowFrame")) {
            IVisuFbFPlot4 visuFbFPlot4 = _fplot as IVisuFbFPlot4;
            if (visuFbFPlot4 != null) {
               visuFbFPlot4.SetFrameSize(2, globalContext);
            }
         }
         if (_bVisualizationOnline) {
            IVisualElemMember member = null;

            IGeneratedTraceAssemblyObjectFactory4 factory4 = assemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory4;
            IVisuFbFPlot2 plot2 = _fplot as IVisuFbFPlot2;
            if (factory4 == null) {
               AddInterfaceError("assemblyObjectFactory", "IGeneratedTraceAssemblyObjectFactory4");
               return;
            }
            else if (plot2 == null) {
               AddInterfaceError("_fplot", "IVisuFbFPlot2");
               return;
            }

            // create x - axis
            IPlotAxis3 axis = factory4.CreateIPlotAxis3(globalContext);
            // Tick label options read from the element. Missing members give false or an empty
            // pattern through the helper getters.
            bool bTwoLines = GetVisualElemMemberBoolValue("m_TickMarkLabels.m_xTwoLines");
            bool bCompactTimestamps = GetVisualElemMemberBoolValue("m_TickMarkLabels.m_xCompactTimestamps");
            string stDatePattern = GetVisualElemMemberStringValue("m_TickMarkLabels.m_I18NConfiguration.m_sDatePattern");
            string stTimePattern = GetVisualElemMemberStringValue("m_TickMarkLabels.m_I18NConfiguration.m_sTimePattern");
            // One label line per tick, or two when m_xTwoLines is set.
            short linesPerTick = 1;
            if (bTwoLines) {
               linesPerTick = 2;
            }
            plot2.SetAxisX(axis, linesPerTick, globalContext);

            // create axis scaler
            IAxisValueFormatter2 formatter = factory4.CreateIAxisValueFormatter2(globalContext);
            ITrendTimeAxisValueFormatter2 timeFormatter = formatter as ITrendTimeAxisValueFormatter2;
            if (timeFormatter != null) {
               // Timestamps default to absolute when the member is missing; any value other than
               // exactly "ABSOLUTE" turns absolute timestamps off.
               bool bAbsoluteTimeStamps = true;
               member = _visualElem.GetVisualElemMember("m_eTimestampType");
               if (member != null && member.Value != null) {
                  bAbsoluteTimeStamps = member.Value.ToString().Equals("ABSOLUTE");
               }
               ((ITrendTimeAxisValueFormatter)timeFormatter).SetAbsoluteTimestamps(bAbsoluteTimeStamps, globalContext);
               ((ITrendTimeAxisValueFormatter)timeFormatter).SetMicroseconds(IsResolutionMicrosecond, globalContext);
               timeFormatter.SetDateTimeFormattingOptions(bTwoLines, bCompactTimestamps, stDatePattern, stTimePattern, globalContext);
            }
            // The formatter is attached even when it is not a trend time formatter, in which case
            // none of the settings above were applied to it.
            axis.SetAxisValueFormatter(formatter, globalContext);

            // convert settings
            IVisuFbConfigurationHelper2 helper2 = _visuConfigurationHelper as IVisuFbConfigurationHelper2;
            // The common X axis configuration is converted only with a v2 configuration helper.
            // timeFormatter is passed as it is and may be null.
            if (helper2 != null) {
               short sTypeX = GetEPlotAxisTypeHorizValue();
               IVisuStructPlotAxisConfig visuAxisXConfig = helper2.ConvertAxisSettings2(_axisSettingsXConf, sTypeX, IsResolutionMicrosecond, (IAxisValueFormatter)timeFormatter, globalContext);
               _fplot.SetCommonXAxisConfig(visuAxisXConfig, globalContext);
            }
         }
      }

      /// <summary>
      /// Falls back to the base helper when the factory lacks v4; ElementCallUpdate then records an
      /// error if that helper lacks IVisuFbOnlineHelper2.
      /// </summary>
      protected override IVisuFbOnlineHelper CreateIVisuFbOnlineHelper(IGeneratedTraceAssemblyObjectFactory3 assemblyObjectFactory, IGlobalContext globalContext) {
         IGeneratedTraceAssemblyObjectFactory4 assemblyObjectFactory4 = assemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory4;
         if (assemblyObjectFactory4 == null) {
            AddInterfaceError("assemblyObjectFactory", "IGeneratedTraceAssemblyObjectFactory4");
            return base.CreateIVisuFbOnlineHelper(assemblyObjectFactory, globalContext);
         }
         else {
            return assemblyObjectFactory4.CreateIVisuFbOnlineHelper2(globalContext);
         }
      }
      /// <summary>
      /// Resolves the recording named in m_sTrendRecording: the owning application, then the first
      /// trend recording manager below it, then the recording with that name below the manager. On
      /// a match, the recording is kept for Initialize and its packet is returned; otherwise errors
      /// are reported only online and the base packet is used.
      /// </summary>
      protected override PELTELOR.ElreVia.VisualElem.ITraceMgrPacket DetermineTraceMgrPacket() {
         
         IVisualElemMember member = _visualElem.GetVisualElemMember("m_sTrendRecording");
         string stTrendRecordingObjectName = string.Empty;
         if (member!=null) {
            stTrendRecordingObjectName = member.Value as string;
         }

         // _mosApplication is also passed to the storage client in ElementCallInitialize.
         _mosApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _visualElem.OwningObjectGuid, typeof(IApplicationObject));
         
         if (_mosApplication != null) {
            
            List<IObject> trendManagerObjectList = APEnvironment.ObjectMgrUtilities.GetAllObjects(_mosApplication.ProjectHandle, typeof(ITrendRecordingManagerObject), _mosApplication.ObjectGuid);
            if (trendManagerObjectList.Count == 0) {
               // The missing-manager error is suppressed when the plugin is missing, because
               // ElementCallInitialize reports that case instead.
               if (_bVisualizationOnline && !IsTrendRecordingPluginMissing) {
                  _initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TrendRecordingManagerMissing_Error, _initParams.SourcePosition);
               }
            } else {
               // Only the first manager found is searched, even if several exist.
               ITrendRecordingManagerObject trendRecordingManagerObject = (ITrendRecordingManagerObject) trendManagerObjectList[0];
               List<IObject> trendList = APEnvironment.ObjectMgrUtilities.GetAllObjects(((IObject)trendRecordingManagerObject).MetaObject.ProjectHandle, typeof (ITrendRecordingObject2), ((IObject)trendRecordingManagerObject).MetaObject.ObjectGuid);

               bool bTrendFound = false;
               if (0 < trendList.Count) {
                  int i = 0;
                  while ((!bTrendFound) && (i < trendList.Count)) {
                     // string.Equals is ordinal and case sensitive. A non-string member value
                     // leaves the name null, so no recording matches.
                     bTrendFound = trendList[i].MetaObject.Name.Equals(stTrendRecordingObjectName);
                     if (!bTrendFound) {
                        i++;
                     }
                     else {
                        _trendRecordingObject = (ITrendRecordingObject2) trendList[i];
                        return _trendRecordingObject.Packet;
                     }
                  }
               }
               if (!bTrendFound && _bVisualizationOnline) {
                  string stError = string.Format(StringsVisuElementImplementationExtensions.TrendRecordingNotFound_Error, stTrendRecordingObjectName);
                  _initParams.VisuMessageManager.AddError(stError, _initParams.SourcePosition);
               }
            }
         }
         return base.DetermineTraceMgrPacket();
      }

      /// <summary>
      /// Appearance comes from the base packet, not from the trend recording's packet.
      /// </summary>
      protected override IAppearanceSettings GetAppearanceSettings() {
         return base.DetermineTraceMgrPacket().Appearance;
      }

      /// <summary>
      /// Online variable paths are built from the recording name. For example, a recording named T
      /// gives
      /// "__GVL__TrendRecording__T.g_TrendRecording_T.m_TrendStorageWriter.m_liLastStoredTimestamp".
      /// Each variable is resumed right after it is registered.
      /// </summary>
      protected override void Initialize(IVisualElementIEC visualElementIEC, IGlobalContext globalContext) {
         if (!_bInitialized) {
            base.Initialize(visualElementIEC, globalContext);
            if (_trendRecordingObject!=null && _bVisualizationOnline) {
               IVisuOnlineManager onlineManager = (IVisuOnlineManager)_initParams.VisuOnlineManager;
               string stOnlineVariable = string.Format("__GVL__TrendRecording__{0}.g_TrendRecording_{0}.m_TrendStorageWriter.", ((IObject)_trendRecordingObject).MetaObject.Name);
               string stPath = stOnlineVariable + "m_liLastStoredTimestamp";
               _lastTimestamp      = onlineManager.RegisterVariable(visualElementIEC, stPath, globalContext);
               _lastTimestamp.Resume(globalContext);
               stPath = stOnlineVariable + "m_liFirstStoredTimestamp";
               _firstTimestamp     = onlineManager.RegisterVariable(visualElementIEC, stPath, globalContext);
               _firstTimestamp.Resume(globalContext);
               stPath = stOnlineVariable + "m_liAbsPacketStartTime";
               _absPacketStartTime = onlineManager.RegisterVariable(visualElementIEC, stPath, globalContext);
               _absPacketStartTime.Resume(globalContext);
               stPath = "VisuTrendStorageAccess.GlobalInstances.g_ErrorHandler.m_dwTimestampFirstDiskFullEvent";
               _timestampFirstDiskFullEvent = onlineManager.RegisterVariable(visualElementIEC, stPath, globalContext);
               _timestampFirstDiskFullEvent.Resume(globalContext);
            }
         }
      }

      /// <summary>
      /// Reported instead of the base message when the element is not placed inside an application.
      /// </summary>
      protected override string MissingApplicationErrorMsg {
         get {
            return StringsVisuElementImplementationExtensions.TrendOnlyInApplication_Error;
         }
      }
      
      /// <summary>
      /// Additional Y axes come from the diagram settings of the Trace member's packet when it
      /// supports IDiagramSettings4; otherwise an empty array is returned, never null.
      /// </summary>
      protected override IAxisSettings[] GetAdditionalYAxes() {
         IVisualElemMember traceMember = _visualElem.GetVisualElemMember("Trace");
         if (traceMember != null && traceMember.Value is ITraceMgrPacketContainer) {
            IDiagramSettings4 diagramSettings = ((ITraceMgrPacketContainer)traceMember.Value).Packet.Appearance.Diagram as IDiagramSettings4;
            if (diagramSettings != null) {
               return diagramSettings.AdditionalYAxes;
            }
         }
         return new IAxisSettings[0];
      }

      /// <summary>
      /// Style key that controls suppression of the white background for trend elements.
      /// </summary>
      protected override string VisuStyleKeySuppressWhiteBackground {
         get {
            return "Element-Trend-SuppressWhiteBackground";
         }
      }

   }
}
