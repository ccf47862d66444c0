/*
 * Builds and feeds a trace plot for a visualization element from a trace configuration. The
 * flag-driven ElementCall overload starts every call with a one-time load of the visual element,
 * the trace object, its trace record and plot configuration, all taken through a delegate from
 * APEnvironment. The init flag then copies that configuration into the element's plot function
 * block: back colors, an axis system with X and Y subdivisions, and one line graph per visible
 * trace variable. It also allocates paint buffers. The update flag copies the ring-buffered
 * timestamps and variable values into those buffers and hands them to the plot, while the other
 * overload answers queries for a variable value, a variable name or a timestamp position.
 * Initialize(initParams) must run before any ElementCall, since every path reads _initParams.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Obsolete
{
	using ITraceMgrPacket = PELTELOR.ElreVia.Core.Online.ITraceMgrPacket;

	/// <summary>
	/// Complex element call implementation for elements of type ElementTrace
	/// </summary>
	[TypeGuidAttribute("{F5266E15-2EF3-4160-8E97-3CB0DBE3AAB8}")]
	public sealed class TraceComplexElementCall: 
		IComplexElementCall,
		IComplexElementCallInitialized
	{
		#region Implementation of IComplexElementCall

		/// <summary>
		/// complex element call for elements of type TraceComplexElementCall.
		/// For more information about this interface please see the documentation of the interface IComplexElementCall.
		/// </summary>
		public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, IGlobalContext globalContext)
		{
			// Stays true on the init path and when the context lacks the expected interface; only
			// Update can turn it false.
			bool bRet = true;
			// Called on every invocation, but the loading work runs only once; afterwards
			// _plPlotLib is null when no trace record was found, which disables both flag branches
			// below.
			Initialize(pVisElement);
			if (globalContext is IVisuGlobalContextAccess)
			{
				IVisuGlobalContextAccess visuGlobalContextAccess = (IVisuGlobalContextAccess)globalContext;
				IElementErrorHandling errorHandling = null;
				// Error handling is reachable only through the visualization data; the init path
				// registers its library-version message only when it is present.
				if (_initParams.VisualizationData != null)
				{
					errorHandling = _initParams.VisualizationData.ErrorHandling;
				} // else prefer null as fallback
				// The update flag refreshes the plot data, and the init flag builds the plot. The
				// init path must have run before an update can use the paint vectors and _tr; both
				// are skipped when no plot configuration was found.
				if (dwFlags == visuGlobalContextAccess.GetVisuComplexUpdateValue()
					&& _plPlotLib != null)
				{
					bRet = Update(globalContext);
					// Update clears _stErrMsg when the counter is usable and sets it after the
					// twentieth unusable update, so the element receives error state and text only
					// while a message is pending; an empty message leaves the element's current
					// error state as it is.
					if (pVisElement is IVisualElementIECGenericAccess 
						&& !string.IsNullOrEmpty(_stErrMsg))
					{
						IVisualElementIECGenericAccess visualElementIECGenericAccess 
							= (IVisualElementIECGenericAccess)pVisElement;
						visualElementIECGenericAccess.SetErrorState(_lErrorId);
						visualElementIECGenericAccess.SetErrorText(_stErrMsg);
					}
				}
				else if (dwFlags == visuGlobalContextAccess.GetVisuComplexInitValue()
					&& _plPlotLib != null)
				{
					// Unlike the lazy loader above, this step has no once-only guard; each call
					// with the init flag repeats the whole setup, including AddAxis and AddGraph
					// on the plot block.
					Initialize(pVisElement, errorHandling, globalContext);
                    // The same _traceMonitoringVariables instance is later queried by Update and
                    // by the second ElementCall overload for counter, timestamps and values.
                    _traceMonitoringVariables.RegisterVariables(pVisElement, _initParams, _traceComplexElementCallDelegate, _tr, _stTrace, globalContext);
					// Allocates the paint buffers that Update writes into; each init call replaces
					// them with fresh ones.
					CreatePaintDataObjects(pVisElement, globalContext);
				}
			}
			else
			{
				// Without context access no flag can be compared, so only an error is reported and
				// the call still returns true.
				_initParams.VisuMessageManager.AddError(
					StringsVisuElementImplementationExtensions.TraceNoIVisuGlobalContextAccess_Error,
                    _initParams.SourcePosition);
			}
			return bRet;
		}

		/// <summary>
		/// see documentation from interface
		/// </summary>
		public bool ElementCall(
			IVisualElementIEC pVisElement,
			IVisualisationIEC parentVis,
			object callParams,
			IGlobalContext globalContext)
		{
			// Stays true when the parameters lack an interface or the call type matches none of
			// the three codes; only the query helpers change it through their out parameter.
			bool bRet = true;
            if (callParams is IGenericGetterProvider)
            {
                IGenericGetterProvider genericGetterProvider = (IGenericGetterProvider)callParams;
                // The call type is unboxed directly, so it must be stored as a boxed short; any
                // other boxed type throws InvalidCastException.
                short sCallType = GetShortValue(genericGetterProvider, ELEMENT_CALL_PARAM_CALLTYPE);
                if (callParams is IGenericSetterProvider)
                {
                    IGenericSetterProvider genericSetterProvider = (IGenericSetterProvider)callParams;
                    // The three codes are read from the trace context on the init path and are
                    // zero until then; they are compared in this order and the first match wins,
                    // so equal codes would route to the earliest branch.
                    if (sCallType == _sElementCallGetVariableValueValue)
                    {
                        // Index and position go through Convert.ToInt32, so any convertible
                        // numeric type is accepted, unlike the call type; values outside the int
                        // range throw OverflowException.
                        int iVariableIndex = ConvertToInt32(genericGetterProvider.GetValueGeneric(ELEMENT_CALL_PARAM_VARIABLE_INDEX));
                        int iTimestampPos = ConvertToInt32(genericGetterProvider.GetValueGeneric(ELEMENT_CALL_PARAM_TIMESTAMP_POSITION));
                        // The returned text is written back under the value key even when bRet
                        // reports failure.
                        string stVariableValue = _traceMonitoringVariables.GetVariableValue(iVariableIndex, iTimestampPos, out bRet, globalContext);
                        genericSetterProvider.SetValueGeneric(ELEMENT_CALL_PARAM_VALUE, stVariableValue);
                    }
                    else if (sCallType == _sElementCallGetVariableNameValue)
                    {
                        int iVariableIndex = ConvertToInt32(genericGetterProvider.GetValueGeneric(ELEMENT_CALL_PARAM_VARIABLE_INDEX));
                        string stVariableName = GetVariableName(iVariableIndex, out bRet);
                        genericSetterProvider.SetValueGeneric(ELEMENT_CALL_PARAM_VALUE, stVariableName);
                    }
                    else if (sCallType == _sElementCallFindTimestampPositionValue)
                    {
                        // The timestamp must be stored as a boxed long for the unboxing in
                        // GetLongValue to succeed.
                        long dwTimestamp = GetLongValue(genericGetterProvider, ELEMENT_CALL_PARAM_TIMESTAMP);
                        long dwTimestampPosition = _traceMonitoringVariables.FindTimestampPosition(dwTimestamp, out bRet, globalContext);
                        // The found position is written back under the same key that the value
                        // query reads as its input position, so a caller can feed it straight into
                        // a value query.
                        genericSetterProvider.SetValueGeneric(ELEMENT_CALL_PARAM_TIMESTAMP_POSITION, dwTimestampPosition);
                    }
                }
                else
                {
                    // Nothing is read or written when the parameters cannot be written back; only
                    // the error is reported.
                    AddInterfaceError("callParams", "IGenericSetterProvider");
                }
            }
            else
            {
                AddInterfaceError("callParams", "IGenericGetterProvider");
            }
			return bRet;
		}

        /// <summary>
        /// Lazy loader run at the start of every flag-driven call. It resolves the visual element
        /// from the visualization data, creates the delegate, and gets the trace object and trace
        /// string; the trace record and plot configuration follow only when a trace object exists.
        /// </summary>
        private void Initialize(IVisualElementIEC visualElementIEC)
        {
            if (!_bInitialized)
            {
                if (_initParams.VisualizationData != null)
                {
                    IVisualizationData visualizationData = _initParams.VisualizationData;
                    _visualElem = visualizationData.GetVisualElem(visualElementIEC);
                    if (_visualElem == null)
                    {
                        _initParams.VisuMessageManager.AddError(
                            StringsVisuElementImplementationExtensions.TraceNoVisualElementInstance_Error,
                            _initParams.SourcePosition);
                    }
                    else
                    {
                        _traceComplexElementCallDelegate = APEnvironment.CreateTraceComplexElementCallDelegate();
                        // The cast throws InvalidCastException if the delegate returns an object
                        // that is not an ITraceObject5; a null result passes the cast and skips
                        // the record lookup.
                        _trace = (ITraceObject5)_traceComplexElementCallDelegate.GetTraceObject(_visualElem, _initParams);
                        _stTrace = _traceComplexElementCallDelegate.GetTrace(_visualElem, _initParams);
                        if (_trace != null)
                        {
                            Initialize();
                        }
                    }
                }
                // Set even when the visualization data is missing or a lookup failed, so loading
                // is attempted once and a failure is never retried.
                _bInitialized = true;
            } // else already initialized
        }
        /// <summary>
        /// Fetches the trace record and, from it, the plot configuration. An unknown record reports
        /// the drawspace error and leaves _plPlotLib null.
        /// </summary>
        private void Initialize()
        {
            _tr = _traceComplexElementCallDelegate.GetTraceRecord(_trace);
            if (_tr == null)
            {
                _initParams.VisuMessageManager.AddError(
                    StringsVisuElementImplementationExtensions.TraceUnknownDrawspaceName_Error,
                    _initParams.SourcePosition);
                return;
            }
            _plPlotLib = _traceComplexElementCallDelegate.GetPlotLib(_trace, _tr);
        }

        /// <summary>
        /// Checks, in order, that the object factory supports both visu and trace generation and
        /// that the element exposes its plot function block through a generic getter; each failed
        /// check reports its own error and stops. On success the plot block is configured, then the
        /// three query codes are read from the trace context.
        /// </summary>
        private void Initialize(
			IVisualElementIEC pVisElement, 
			IElementErrorHandling errorHandling,
			IGlobalContext globalContext)
        {
            if (_initParams.AssemblyObjectFactory is IVisuGeneratedAssemblyObjectFactory)
            {
                IVisuGeneratedAssemblyObjectFactory visuObjectFactory =
                    (IVisuGeneratedAssemblyObjectFactory)_initParams.AssemblyObjectFactory;
                if (_initParams.AssemblyObjectFactory is IGeneratedTraceAssemblyObjectFactory)
                {
                    IGeneratedTraceAssemblyObjectFactory traceObjectFactory =
                        (IGeneratedTraceAssemblyObjectFactory)_initParams.AssemblyObjectFactory;
                    if (pVisElement is IGenericGetterProvider)
                    {
                        IGenericGetterProvider genericGetterProvider = (IGenericGetterProvider)pVisElement;
                        object obj = genericGetterProvider.GetValueGeneric(VISUVARNAME_M_PLOTLIB);
                        if (obj != null && obj is IVisu_FbPlotLib)
                        {
                            _plotLib = (IVisu_FbPlotLib)obj;
                            // The second interface is optional here, but Update returns false
                            // without it, so plot data is only filled when the block implements
                            // it.
                            _plotLib2 = _plotLib as IVisu_FbPlotLib2;
                            // A missing setter is reported but setup continues; the variable count
                            // and trigger timestamp are then simply not written back.
                            if (pVisElement is IGenericSetterProvider)
                            {
                                _traceAsGenericSetterProvider = (IGenericSetterProvider)pVisElement;
                            }
                            else
                            {
                                // maybe it is not really an error if variables has not to be set here, but no sample given to work on
                                _initParams.VisuMessageManager.AddError(
                                    StringsVisuElementImplementationExtensions.TraceNoIGenericSetterProvider_Error,
                                    _initParams.SourcePosition);
                            }
                            // Relies on _plotLib set just above and on _plPlotLib from the lazy
                            // loader.
                            Initialize(visuObjectFactory, traceObjectFactory, globalContext);
                            if (globalContext is IVisuGlobalContextTraceAccess)
                            {
                                IVisuGlobalContextTraceAccess visuGlobalContextTraceAccess
                                    = (IVisuGlobalContextTraceAccess)globalContext;
                                _sElementCallFindTimestampPositionValue =
                                    visuGlobalContextTraceAccess.GetElementCallFindTimestampPositionValue();
                                _sElementCallGetVariableNameValue =
                                    visuGlobalContextTraceAccess.GetElementCallGetVariableNameValue();
                                _sElementCallGetVariableValueValue =
                                    visuGlobalContextTraceAccess.GetElementCallGetVariableValueValue();
                                // Returning here skips the library-version error below, which is
                                // reached only when the context lacks trace access.
                                return;
                            }
                            else
                            {
                                _initParams.VisuMessageManager.AddError(
                                    StringsVisuElementImplementationExtensions.TraceNoIVisuGlobalContextTraceAccess_Error,
                                    _initParams.SourcePosition);
                            }
                            // The message is kept in _stErrMsg so the next update call can push it
                            // to the element; without error handling it is neither registered nor
                            // reported.
                            if (errorHandling != null)
                            {
                                _stErrMsg = StringsVisuElementImplementationExtensions.TraceLibraryVersion3320_Error;
                                _lErrorId = errorHandling.RegisterErrorMessage(_stErrMsg);
                                _initParams.VisuMessageManager.AddError(_stErrMsg, _initParams.SourcePosition);
                                return;
                            } 
                        } 
                        else
                        {
                            _initParams.VisuMessageManager.AddError(
                                StringsVisuElementImplementationExtensions.TraceNoIVisuFbFPlot_Error,
                                _initParams.SourcePosition);
                            return;
                        }
                    }
                    else
                    {
                        _initParams.VisuMessageManager.AddError(
                            StringsVisuElementImplementationExtensions.TraceNoIGenericGetterProvider_Error,
                            _initParams.SourcePosition);
                        return;
                    }
                }
                else
                {
                    _initParams.VisuMessageManager.AddError(
                        StringsVisuElementImplementationExtensions.TraceNoIGeneratedTraceAssemblyObjectFactory_Error,
                        _initParams.SourcePosition);
                    return;
                }
            }
            else
            {
                _initParams.VisuMessageManager.AddError(
                    StringsVisuElementImplementationExtensions.TraceNoIVisuGeneratedAssemblyObjectFactory_Error,
                    _initParams.SourcePosition);
                return;
            }
        }

		/// <summary>
		/// Copies the plot configuration into the plot function block: general flags and colors,
		/// one axis system built from the first axis entry, and one line graph per visible trace
		/// variable while graph configurations last.
		/// </summary>
		private void Initialize(
            IVisuGeneratedAssemblyObjectFactory visuObjectFactory, 
            IGeneratedTraceAssemblyObjectFactory traceObjectFactory,
			IGlobalContext globalContext)
		{
			_plotLib.__setBindAllAxisX(_plPlotLib.GetBindAllXAxis(), globalContext);

			_plotLib.__setSelected(true, globalContext);

			// visuStrColors
			long lColor = GetColorValue(_plPlotLib.GetBackColor());
			IVisuStructColors visuStrColors = visuObjectFactory.CreateIVisuStructColors(lColor, lColor, globalContext);
			_plotLib.__setBackColor(visuStrColors, globalContext);

			// visuStrColorsSelection
			long lColorSelection = GetColorValue(_plPlotLib.GetBackColorOnSelection());
			IVisuStructColors visuStrColorsSelection = visuObjectFactory.CreateIVisuStructColors(lColorSelection, lColorSelection, globalContext);
			_plotLib.__setBackColorOnSelection(visuStrColorsSelection, globalContext);

			_plotLib.__setVisibleEx(_plPlotLib.GetVisibleEx(), globalContext);
			_plotLib.__setAppearanceName(_plPlotLib.GetAppearanceName(), globalContext);
			_plotLib.__setInitialized(true, globalContext);

			IAxisSystemInterface[] axisProperties = _plPlotLib.GetAxis();
			int iNumOfAxis = axisProperties.Length;
			int iNumberOfSubDivsX = 0;
			int iNumberOfSubDivsY = 0;

			IAxisSystemConfigClass axisConfig = null;
			// Each pass overwrites both counts, so after the loop they hold the last axis's
			// values; a null X list keeps the previous X count.
			for (int i = 0; i < iNumOfAxis; i++)
			{
				axisConfig = axisProperties[i].GetProperties();

				if (axisConfig.GetPsubX() != null)
				{
					iNumberOfSubDivsX = axisConfig.GetPsubX().Length;
				}
				iNumberOfSubDivsY = axisConfig.GetPsubY().Length;
			}

			ISubDivisionConfigVector vSubDivVectorX = traceObjectFactory.CreateISubDivisionConfigVector(globalContext);
			ISubDivisionConfigVector vSubDivVectorY = traceObjectFactory.CreateISubDivisionConfigVector(globalContext);
			// The vectors are cleared before filling so they start empty.
			vSubDivVectorX.Clear(globalContext);
			vSubDivVectorY.Clear(globalContext);
			IVisu_FbSubDivisionConfig subdivConfig = null;

			ISubDivisionConfigClass[] subdivConfigClasses = _plPlotLib.GetAxis()[0].GetProperties().GetPsubX();
			// Alignment codes are looked up by enum and member name; X labels are centered
			// horizontally at the bottom, and the Y labels below are right-aligned and centered
			// vertically.
			short sHorizontalAlignment = GetEnumShortValue("VisuEnumHorizontalAlignment", "HCENTER");
			short sVerticalAlignment = GetEnumShortValue("VisuEnumVerticalAlignment", "BOTTOM");
			for (int i = 0; i < iNumberOfSubDivsX; i++)
			{
				subdivConfig = CreateSubDivisionConfig(
					subdivConfigClasses[i],
					sHorizontalAlignment,
					sVerticalAlignment,
                    visuObjectFactory,
                    traceObjectFactory,
					globalContext);
				vSubDivVectorX.AddSubDivisionConfig(subdivConfig, globalContext);
			}

			subdivConfigClasses = _plPlotLib.GetAxis()[0].GetProperties().GetPsubY();
			sHorizontalAlignment = GetEnumShortValue("VisuEnumHorizontalAlignment", "RIGHT");
			sVerticalAlignment = GetEnumShortValue("VisuEnumVerticalAlignment", "VCENTER");
			for (int i = 0; i < iNumberOfSubDivsY; i++)
			{
				subdivConfig = CreateSubDivisionConfig(
					subdivConfigClasses[i],
					sHorizontalAlignment,
					sVerticalAlignment,
                    visuObjectFactory,
                    traceObjectFactory,
					globalContext);
				vSubDivVectorY.AddSubDivisionConfig(subdivConfig, globalContext);
			}

			// The axis config is built only after both subdivision vectors are filled, since it
			// takes them as arguments; the same config is passed at creation and again to
			// EditProperties.
			IVisu_FbAxisSystemConfig axisConfigDefine = InitializeAxisSystemConfig(visuObjectFactory, traceObjectFactory, vSubDivVectorX, vSubDivVectorY, globalContext);
            IVisu_FbAxisSystem axis = traceObjectFactory.CreateIVisu_FbAxisSystem(true, axisConfigDefine, globalContext);
            axis.EditProperties(axisConfigDefine, globalContext);
            _plotLib.AddAxis(axis, globalContext);

            if (_traceAsGenericSetterProvider != null)
            {
                // The count covers all trace variables, including hidden ones that get no graph
                // below.
                _traceAsGenericSetterProvider.SetValueGeneric(VISUVARNAME_M_NTRACEVARINFOS, _tr.VariableList.Count);
            }

            IGraphInterface[] graphProperties = _plPlotLib.GetGraph();
            int visuCounterVariables = 0;
            // i walks all trace variables while visuCounterVariables picks the next graph
            // configuration, so configs are matched to visible variables in order. Example:
            // variables visible, hidden, visible with two configs give variable 0 graph 0 and
            // variable 2 graph 1; visible variables beyond the config count get no graph.
            for (int i = 0; i < _tr.VariableList.Count; i++)
            {
                ITraceVariable2 tVariable = _tr.VariableList[i] as ITraceVariable2;
                if (tVariable != null && tVariable.bVisible)
                {
                    if (visuCounterVariables < graphProperties.Length)
                    {
                        IGraphTypeConfigClass graphTypeConfigClass = graphProperties[visuCounterVariables].GetProperties();

                        short sWidth = (short)graphTypeConfigClass.GetPen().Width;

                        long lPenColor = GetColorValue(graphTypeConfigClass.GetPen().Color);
                        IVisuStructColors visuStrColorsPen = visuObjectFactory.CreateIVisuStructColors(lPenColor, 0L, globalContext);

                        IVisuStructElementLook visuStrElementLookNormal = visuObjectFactory.CreateIVisuStructElementLook(
                            sWidth, 0L, lPenColor, globalContext);

                        IVisuStructElementPen visuStrElementPenNormal = traceObjectFactory.CreateIVisuStructElementPen(
                            sWidth, visuStrColorsPen, visuStrElementLookNormal, globalContext);

                        // The warning pen takes only its color from the maximum warning pen; width
                        // and look are shared with the normal pen.
                        lColor = GetColorValue(graphTypeConfigClass.GetMaximumWarningPen().Color);
                        IVisuStructColors visuStrColorsPenWarning = visuObjectFactory.CreateIVisuStructColors(lColor, 0L, globalContext);

                        IVisuStructElementPen visuStrElementPenWarning = traceObjectFactory.CreateIVisuStructElementPen(
                            sWidth, visuStrColorsPenWarning, visuStrElementLookNormal, globalContext);

                        // Whether warnings are active comes from the trace variable, while the
                        // thresholds come from the graph configuration.
                        bool bActivateMaximumWarning = tVariable.bActivateMaxWarning;
                        bool bActivateMinimumWarning = tVariable.bActivateMinWarning;
                        // Both thresholds must be boxed floats for the unboxing in GetFloatValue.
                        float fMaximumWarning = GetFloatValue(graphTypeConfigClass.GetMaximumWarning());
                        float fMinimumWarning = GetFloatValue(graphTypeConfigClass.GetMinimumWarning());

                        IVisu_FbGraphTypeConfig graphConfigDefine = traceObjectFactory.CreateIVisu_FbGraphTypeConfig(
                            (short)graphTypeConfigClass.GetNType(), graphTypeConfigClass.GetTypeName(), visuStrElementPenNormal,
                            (short)graphTypeConfigClass.GetLabeled(), bActivateMaximumWarning, bActivateMinimumWarning,
                            fMaximumWarning, fMinimumWarning, visuStrElementPenWarning, globalContext);

                        IVisu_FbLineGraph lineGraph = traceObjectFactory.CreateIVisu_FbLineGraph(globalContext);
                        lineGraph.Initialize(axis, graphConfigDefine, _plotLib, globalContext);
                        _plotLib.AddGraph(axis, graphConfigDefine, lineGraph, globalContext);
                        // Set inside the loop, so the block is switched online only when at least
                        // one graph is added.
                        _plotLib.__setOnline(true, globalContext);
                        visuCounterVariables++;
                    }
                }
            }
		}

        /// <summary>
        /// Turns one subdivision configuration into the block's subdivision structure: direction,
        /// grid pen, direction pen, label font and colors, plus the alignment chosen by the caller.
        /// The font family name is set after creation with a separate call.
        /// </summary>
        private IVisu_FbSubDivisionConfig CreateSubDivisionConfig(
			ISubDivisionConfigClass sdcc,
			short sHorizontalAlignment,
			short sVerticalAlignment,
            IVisuGeneratedAssemblyObjectFactory visuObjectFactory,
            IGeneratedTraceAssemblyObjectFactory traceObjectFactory,
			IGlobalContext globalContext)
		{
			float fDistance = sdcc.GetDistance();
			float fDivision = sdcc.GetDivision();
			short sLenghtArrow = (short)sdcc.GetSize();
			short sLabelAlignment = (short)sdcc.GetLabelAlignmentType();
			short sLabelType = (short)sdcc.GetTypeOfLabel();
			bool bShowGrid = sdcc.GetGrid();

			IVisuStructPoint visuStrPointDirectionSubDiv = visuObjectFactory.CreateIVisuStructPoint(
				(short)sdcc.GetDirection().X, (short)sdcc.GetDirection().Y, globalContext);

			long lColor = GetColorValue(sdcc.GetGridPen().Color);
			IVisuStructColors visuStrColorsPenGrid = visuObjectFactory.CreateIVisuStructColors(lColor, lColor, globalContext);
			short sLook = (short)sdcc.GetPen().DashStyle;
			IVisuStructElementLook visuStrElementLook = visuObjectFactory.CreateIVisuStructElementLook((short)1, sLook, sLook, globalContext);
			short sWidth = (short)sdcc.GetGridPen().Width;
			IVisuStructElementPen visuStrElementPenGrid = traceObjectFactory.CreateIVisuStructElementPen(
				(short)sWidth, visuStrColorsPenGrid, visuStrElementLook, globalContext);

			lColor = GetColorValue(sdcc.GetGridPen().Color);
			IVisuStructColors visuStrColorsPen = visuObjectFactory.CreateIVisuStructColors(lColor, lColor, globalContext);
			sLook = (short)sdcc.GetGridPen().DashStyle;
			IVisuStructElementLook visuStrElementDirectionLook = visuObjectFactory.CreateIVisuStructElementLook((short)1, sLook, sLook, globalContext);
			sWidth = (short)sdcc.GetGridPen().Width;
			IVisuStructElementPen visuStrElementPen = traceObjectFactory.CreateIVisuStructElementPen(
				(short)sWidth, visuStrColorsPen, visuStrElementDirectionLook, globalContext);

			IVisuStructTextProperties visuStruTextPropSubDiv = visuObjectFactory.CreateIVisuStructTextProperties(
				sHorizontalAlignment, sVerticalAlignment, globalContext);

			System.Drawing.Font font = sdcc.GetLabelFont();
			// Font size is truncated to whole units; e.g. 8.25 becomes 8.
			short sSize = (short)font.Size;
			long lFontFlags = GetFontFlags(font);
			lColor = GetColorValue(sdcc.GetLabelColor().Color);
			IVisuStructFont visuStrFontLabels = visuObjectFactory.CreateIVisuStructFont(sSize, lFontFlags, lColor, globalContext);
			// The label font and the label color structure share the same color value.
			IVisuStructColors visuStrColorsLabels = visuObjectFactory.CreateIVisuStructColors(lColor, lColor, globalContext);

			IVisu_FbSubDivisionConfig subdivConfigDefine = traceObjectFactory.CreateIVisu_FbSubDivisionConfig(
				visuStrPointDirectionSubDiv, visuStrElementPenGrid, sLenghtArrow, fDivision, fDistance, sLabelAlignment, sLabelType,
				visuStrFontLabels, visuStrColorsLabels, visuStruTextPropSubDiv, bShowGrid, visuStrElementPen, globalContext);
           
            subdivConfigDefine.SetLabelFontName(sdcc.GetLabelFont().FontFamily.Name, globalContext);
            
			return subdivConfigDefine;
		}

        /// <summary>
        /// Builds the axis system structure from the first axis entry only. The X description gets
        /// the configured text and the Y description a single empty string, both with a size 8 font
        /// and zero flags and color.
        /// </summary>
        private IVisu_FbAxisSystemConfig InitializeAxisSystemConfig(
            IVisuGeneratedAssemblyObjectFactory visuObjectFactory, 
            IGeneratedTraceAssemblyObjectFactory traceObjectFactory,
			ISubDivisionConfigVector vSubDivVectorX,
			ISubDivisionConfigVector vSubDivVectorY,
			IGlobalContext globalContext)
		{
			IAxisSystemConfigClass axisConfigClass = _plPlotLib.GetAxis()[0].GetProperties();

			IStringVector svDescriptionXText = traceObjectFactory.CreateIStringVector(globalContext);
			svDescriptionXText.Clear(globalContext);
            svDescriptionXText.AddString(axisConfigClass.GetDescriptionXText(), globalContext);

            IVisuStructFont visuStrFontDesc = visuObjectFactory.CreateIVisuStructFont(8, 0L, 0L, globalContext);
            IStringVector svDescriptionYText = traceObjectFactory.CreateIStringVector(globalContext);
			svDescriptionYText.Clear(globalContext);
			svDescriptionYText.AddString(string.Empty, globalContext);
			IVisuStructFont visuStrFontDescY = visuObjectFactory.CreateIVisuStructFont(8, 0L, 0L, globalContext);

			long lColor = GetColorValue(axisConfigClass.GetPen().Color);
			IVisuStructElementLook visuStrElementLook = visuObjectFactory.CreateIVisuStructElementLook(1, lColor, lColor, globalContext);

			IVisuStructPoint visuStrPointDirection = visuObjectFactory.CreateIVisuStructPoint(
				(short)axisConfigClass.GetDirection().X, (short)axisConfigClass.GetDirection().Y, globalContext);
			IVisuStructPoint visuStrPointPosition = visuObjectFactory.CreateIVisuStructPoint(
				(short)axisConfigClass.GetPosition().X, (short)axisConfigClass.GetPosition().Y, globalContext);

			// Each frontier array must hold at least two boxed floats, read at index 0 and index
			// 1.
			float fFrontierX0 = GetFloatValue(axisConfigClass.GetXFrontiers().GetValue(0));
			float fFrontierX1 = GetFloatValue(axisConfigClass.GetXFrontiers().GetValue(1));
			float fFrontierY1 = GetFloatValue(axisConfigClass.GetYFrontiers().GetValue(1));
			float fFrontierY0 = GetFloatValue(axisConfigClass.GetYFrontiers().GetValue(0));

			IRealVector rvFrontiersX = traceObjectFactory.CreateIRealVector(globalContext);
			IRealVector rvFrontiersY = traceObjectFactory.CreateIRealVector(globalContext);
			rvFrontiersX.Clear(globalContext);
			rvFrontiersY.Clear(globalContext);
			// The first bound is appended and the second written at index 1, so each vector ends
			// with its bounds in positions 0 and 1.
			rvFrontiersX.AddReal(fFrontierX0, globalContext);
			rvFrontiersX.SetReal(1, fFrontierX1, globalContext);
			rvFrontiersY.AddReal(fFrontierY0, globalContext);
			rvFrontiersY.SetReal(1, fFrontierY1, globalContext);

			short sArrowPaint = (short)axisConfigClass.GetPaintArrow();
			short sLenghtArrow = (short)axisConfigClass.GetArrowSize();
			short sLabelXStyle = (short)axisConfigClass.GetDescriptionXStyle();
			short sLabelYStyle = (short)axisConfigClass.GetDescriptionYStyle();
			short sForceFrontier = (short)axisConfigClass.GetForceFrontiers();

            IVisu_FbAxisSystemConfig axisConfigDefine = traceObjectFactory.CreateIVisu_FbAxisSystemConfig(
				rvFrontiersX, rvFrontiersY, visuStrPointPosition, visuStrPointDirection, vSubDivVectorX, vSubDivVectorY,
				sForceFrontier, visuStrElementLook, sArrowPaint, sLenghtArrow,
				svDescriptionXText, svDescriptionYText, sLabelXStyle,
				sLabelYStyle, visuStrFontDesc, visuStrFontDescY, globalContext);

			return axisConfigDefine;
		}

        /// <summary>
        /// Allocates one shared X buffer and one Y buffer per trace variable, each with a single
        /// row that Update fills as row 0. Nothing is allocated when the factory lacks the second
        /// trace interface.
        /// </summary>
        private void CreatePaintDataObjects(
            IVisualElementIEC pVisElement,
            IGlobalContext globalContext)
        {
            IGeneratedTraceAssemblyObjectFactory2 traceObjectFactory
                = _initParams.AssemblyObjectFactory as IGeneratedTraceAssemblyObjectFactory2;
            if (traceObjectFactory != null)
            {
                // Sized by all trace variables, hidden ones included, since Update walks the whole
                // variable list by index.
                int iNumberOfGraphs = _tr.VariableList.Count;
                _paintXData = traceObjectFactory.CreateIRealVector2Dim(globalContext); 
                _paintXData.AddRealVector(traceObjectFactory.CreateIRealVector(globalContext), globalContext);
                _paintYData = new IRealVector2Dim[iNumberOfGraphs];
                for (int i = 0; i < iNumberOfGraphs; i++)
                {
                    _paintYData[i] = traceObjectFactory.CreateIRealVector2Dim(globalContext);
                    _paintYData[i].AddRealVector(traceObjectFactory.CreateIRealVector(globalContext), globalContext);
                }
            }
        }

        /// <summary>
        /// Parses Color.Name as hexadecimal, which works for colors built from ARGB values, whose
        /// Name is their hex code; e.g. ARGB FF0000FF gives "ff0000ff" and 4278190335. A known
        /// color named by a word, such as Red, makes long.Parse throw FormatException.
        /// </summary>
        private long GetColorValue(System.Drawing.Color color)
        {
            return long.Parse(color.Name, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Combines the style flags bit by bit; e.g. a bold italic font gives FontItalic |
        /// FontBold.
        /// </summary>
        private long GetFontFlags(System.Drawing.Font font)
        {
            long lFontFlags = 0L;
            if (font.Italic)
            {
                lFontFlags |= (long)eLOGFONTFlags.FontItalic;
            }
            if (font.Bold)
            {
                lFontFlags |= (long)eLOGFONTFlags.FontBold;
            }
            if (font.Underline)
            {
                lFontFlags |= (long)eLOGFONTFlags.FontUnderline;
            }
            if (font.Strikeout)
            {
                lFontFlags |= (long)eLOGFONTFlags.FontStrikeout;
            }
            return lFontFlags;
        }

        /// <summary>
        /// Copies one full ring buffer of timestamps and variable values into the paint buffers and
        /// hands each graph's data to the plot. Returns false when the block lacks the second
        /// interface, a monitored value is unusable, or the trigger timestamp cannot be written; an
        /// unusable counter past twenty calls registers an error message instead.
        /// </summary>
        private bool Update(IGlobalContext globalContext)
        {
            // Counts every call, successful or not; only the threshold below reads it.
            _iCountUpdates++;
            bool bRet = false;
            if (_plotLib2 != null
                && _traceMonitoringVariables.IsCounterGood(globalContext))
            {
                // A usable counter clears any pending message, so ElementCall stops pushing it.
                _stErrMsg = string.Empty;
                _lErrorId = 0L;
                bRet = true;
                int iNumberOfGraphs = _tr.VariableList.Count;
                // The buffer length comes from the record viewed as a trace packet; the cast
                // throws InvalidCastException if the record does not implement that interface.
                int iBufferSize = (int)((ITraceMgrPacket)_tr).uiBufferEntries;
                int iCounterValue = _traceMonitoringVariables.GetCounterValue(globalContext);
                float fTimestampValue = 0.0f;
                // Reading from the counter position onward unrolls the ring buffer so paint index
                // 0 holds the slot at the counter position. Example: buffer size 4 and counter 2
                // read slots 2, 3, 0, 1 into paint positions 0 to 3. With size 0 the loops do not
                // run and the modulo is never reached.
                int iMax = iCounterValue + iBufferSize;
                if (_traceMonitoringVariables.IsTimestampGood(globalContext))
                {
                    for (int i = iCounterValue; i < iMax; i++)
                    {
                        int visuI = i - iCounterValue;
                        int bufferI = i % iBufferSize;
                        fTimestampValue = _traceMonitoringVariables.GetTimestampValue(bufferI, globalContext);
                        _paintXData.SetReal(0L, visuI, fTimestampValue, globalContext);
                    }
                } 
                else
                {
                    // Without usable timestamps no graph is filled at all.
                    return false;
                }
                for (int j = 0; j < iNumberOfGraphs; j++)
                {
                     // The first unusable variable ends the update with false; graphs before it
                     // have already received new data and those after it keep their old data.
                     if (_traceMonitoringVariables.IsVariableGood(j, globalContext)) 
                    {
                        for (int i = iCounterValue; i < iMax; i++)
                        {
                            int visuI = i - iCounterValue;
                            int bufferI = i % iBufferSize;
                            fTimestampValue = _traceMonitoringVariables.GetVariableValue(j, bufferI, globalContext);
                            _paintYData[j].SetReal(0L, visuI, fTimestampValue, globalContext);
                        }
                        // Every graph is paired with the same X buffer, filled once above.
                        _plotLib2.FillData(j, _paintXData, _paintYData[j], globalContext);
                    }
                    else
                    {
                        return false;
                    }
                }
                if (_traceAsGenericSetterProvider != null
                    && _traceMonitoringVariables.IsTriggerTimestampGood(globalContext))
                {
                    long lTriggerTimestamp = _traceMonitoringVariables.GetTriggerTimestampValue(globalContext);
                    _traceAsGenericSetterProvider.SetValueGeneric(VISUVARNAME_M_DWTRIGGERTIMESTAMP, lTriggerTimestamp);
                }
                else
                {
                    // A missing setter or trigger timestamp makes the result false even though all
                    // graph data was already filled.
                    bRet = false;
                }
            }
            else if(_initParams.VisualizationData != null)
            {
                VarRefState counterState = _traceMonitoringVariables.GetCounterState(globalContext);
                if (VarRefState.VARREF_NOT_INIT == counterState ||
                    VarRefState.VARREF_ERROR == counterState)
                {
                    IElementErrorHandling errorHandling = _initParams.VisualizationData.ErrorHandling;
                    // The message is raised only from the 21st update call on while the counter
                    // stays uninitialised or in error, and it is registered again on each such
                    // call.
                    if (20 < _iCountUpdates)
                    {
                        _stErrMsg = StringsVisuElementImplementationExtensions.ProbablyTooManyVariables_Error;
                        _lErrorId = errorHandling.RegisterErrorMessage(_stErrMsg);
                    }
                }
            }
            return bRet;
        }

        private void AddInterfaceError(string stVariable, string stExpectedInterface)
        {
            string stError = string.Format(
                StringsVisuElementImplementationExtensions.NoExpectedInterface_Error, stVariable, stExpectedInterface);
            _initParams.VisuMessageManager.AddError(stError, _initParams.SourcePosition);
        }

        /// <summary>
        /// Only the upper bound is checked; an index at or past the variable count returns an empty
        /// name with bOk false.
        /// </summary>
        private string GetVariableName(int iVariableIndex, out bool bOk)
        {
            bOk = true;
            string stResult = string.Empty;
            if (iVariableIndex < _tr.VariableList.Count)
            {
                stResult = _tr.VariableList[iVariableIndex].stVariableName;
            }
            else
            {
                bOk = false;
            }
            return stResult;
        }

        /// <summary>
        /// Direct unboxing: the stored value must be a boxed short, otherwise InvalidCastException,
        /// and a null value throws NullReferenceException.
        /// </summary>
        private short GetShortValue(IGenericGetterProvider genericGetterProvider, string stKey)
        {
            return (short)genericGetterProvider.GetValueGeneric(stKey);
        }

        /// <summary>
        /// Same unboxing rule as GetShortValue, for a boxed long.
        /// </summary>
        private long GetLongValue(IGenericGetterProvider genericGetterProvider, string stKey)
        {
            return (long)genericGetterProvider.GetValueGeneric(stKey);
        }

        private short GetEnumShortValue(string stEnumName, string stEnumValue)
        {
            return (short)_initParams.EnumValueLookup.GetEnumValue(stEnumName, stEnumValue);
        }

        /// <summary>
        /// Unboxes, so the value must be a boxed float; a boxed double throws InvalidCastException.
        /// </summary>
        private float GetFloatValue(object value)
        {
            return (float)value;
        }

        /// <summary>
        /// Convert.ToInt32 accepts any IConvertible, rounds fractional values to the nearest even
        /// integer and returns 0 for null.
        /// </summary>
        private int ConvertToInt32(object value)
        {
            return Convert.ToInt32(value);
        }
        #endregion

        public TraceComplexElementCall()
        {
        }

		#region Implementation of IComplexElementCallInitialized

		/// <summary>
		/// see documentation from interface
		/// </summary>
		public void Initialize(
			IComplexElementCallInitializeParameters initParams)
		{
			// Stores the parameters that every other member reads; must run before either
			// ElementCall overload.
			_initParams = initParams;
		}
		#endregion

        /// <summary>
        /// Leaves the array unchanged.
        /// </summary>
        public void PreprocessDynamicArray(ref object[] array)
        {
        }

        /// <summary>
        /// Keys read from and written to the call parameters of the query overload.
        /// </summary>
        private const string ELEMENT_CALL_PARAM_CALLTYPE = "iCallType";
        private const string ELEMENT_CALL_PARAM_TIMESTAMP = "dwTimestamp";
        private const string ELEMENT_CALL_PARAM_TIMESTAMP_POSITION = "dwTimestampPos";
        private const string ELEMENT_CALL_PARAM_VARIABLE_INDEX = "dwVariableIndex";
        private const string ELEMENT_CALL_PARAM_VALUE = "sValue";
        /// <summary>
        /// Names of element variables accessed through the element's generic getter and setter.
        /// </summary>
        private const string VISUVARNAME_M_PLOTLIB = "m_plotLib";
        private const string VISUVARNAME_M_NTRACEVARINFOS = "m_nTraceVarInfos";
        private const string VISUVARNAME_M_DWTRIGGERTIMESTAMP = "m_dwTriggerTimeStamp";
		private IComplexElementCallInitializeParameters _initParams;
		/// <summary>
		/// Set after the first lazy load attempt, whether it succeeded or not.
		/// </summary>
		private bool _bInitialized;
		private IVisualElem _visualElem;
		private ITraceObject5 _trace;
		/// <summary>
		/// Its VariableList drives the graph loop, the paint buffer count, the update loop and name
		/// queries.
		/// </summary>
		private ITraceRecord _tr;
		/// <summary>
		/// Null disables both flag branches of ElementCall.
		/// </summary>
		private IPlotLib _plPlotLib;
		private string _stTrace;
        /// <summary>
        /// One shared X row and one Y row per trace variable, allocated on the init path.
        /// </summary>
        private IRealVector2Dim _paintXData;
        private IRealVector2Dim[] _paintYData;

        private IVisu_FbPlotLib _plotLib;
        /// <summary>
        /// Optional second interface of the plot block; Update needs it to hand data to the plot.
        /// </summary>
        private IVisu_FbPlotLib2 _plotLib2;

        private TraceMonitoringVariables _traceMonitoringVariables = new TraceMonitoringVariables();

        /// <summary>
        /// Call type codes from the trace context, zero until the init path reads them.
        /// </summary>
        private short _sElementCallFindTimestampPositionValue;
        private short _sElementCallGetVariableNameValue;
        private short _sElementCallGetVariableValueValue;
        /// <summary>
        /// The element as a setter, used for the variable count and trigger timestamp; null when
        /// the element does not support it.
        /// </summary>
        private IGenericSetterProvider _traceAsGenericSetterProvider;

        /// <summary>
        /// Pending error id and text that ElementCall pushes to the element while the text is not
        /// empty.
        /// </summary>
        private long _lErrorId;
        private string _stErrMsg;

        /// <summary>
        /// Number of Update calls, compared with 20 before the too-many-variables message is
        /// raised.
        /// </summary>
        private int _iCountUpdates;
        private ITraceComplexElementCallDelegate _traceComplexElementCallDelegate;

    }
}
