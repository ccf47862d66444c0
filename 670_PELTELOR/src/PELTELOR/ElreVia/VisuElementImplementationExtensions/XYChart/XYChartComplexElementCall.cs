/*
 * Connects an XY chart element's IEC call to chart data built from the element's configured
 * property packet. The struct-parameter ElementCall first runs Init, which does its setup only
 * once and fetches the packet, style and chart helpers. It then dispatches on the call type. An
 * initialize call builds a data provider filled with chart, axis, level-line, font and curve
 * structs and hands it back through the call parameter; a data-curve call hands back two variable
 * objects. Outcomes go back through the call parameter's error code, setup problems are also
 * logged through the message manager, and colors are resolved through the visualization style when
 * one exists and reduced to 24-bit RGB.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart;
using System.Drawing;
using System.Globalization;
using EXYAxAttrib = PELTELOR.ElreVia.VisualElem.EXYVariableAttrib;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.XYChart
{
    /// <summary>
    /// The type is identified by this fixed GUID through the TypeGuid attribute, so changing the
    /// value changes the identity under which the element call is registered.
    /// </summary>
    [TypeGuid("{1D4B369F-80FE-4363-990F-3B81E7E5E620}")]
    public class XYChartComplexElementCall : IComplexElementCall, IComplexElementCallInitialized
    {
        /// <summary>
        /// Created once with the instance; every data-curve call hands these same two objects, X
        /// and Y, to the caller instead of allocating new ones.
        /// </summary>
        private XYChartGenericVariable _dataX = new XYChartGenericVariable();
        private XYChartGenericVariable _dataY = new XYChartGenericVariable();
        /// <summary>
        /// Set by Initialize and read by every other path, including ElementCall and Init, so
        /// Initialize must run before the first ElementCall.
        /// </summary>
        private IComplexElementCallInitializeParameters _initParams;
        /// <summary>
        /// Created in Init and filled by CallInitialize; the finished provider is passed back to
        /// the caller through the call parameter.
        /// </summary>
        private XYChartDataProvider _dataProvider = null;
        /// <summary>
        /// Once set by Init, the one-time setup (helpers, packet lookup, style) is skipped on later
        /// calls, even if that setup logged errors and left fields null.
        /// </summary>
        private bool _bInitialized;
        /// <summary>
        /// Kept from the latest struct-parameter call so that CallInitialize and CallDataCurve can
        /// read its inputs and write their outputs without extra arguments.
        /// </summary>
        private IXYChartStructElementCallParam _structElementCallParam;

        private IVisualElem _visualElem;
        private IVisuMessageManager _msgManager;
        /// <summary>
        /// Chart, axis and curve properties read from the element's "XYChart" member; when it stays
        /// null, an initialize call does nothing.
        /// </summary>
        private IXYChartPropertiesPacket _packet;
        private IXYChartElementInitialization _XYChartElementInitialization;
        private IXYChartConfigurator2 _XYChartConfigurator;
        /// <summary>
        /// Only set when the visualization data also supports IVisualizationData4; while null,
        /// color lookups fall back to each color's fallback value.
        /// </summary>
        private IVisualizationStyle _visualizationStyle;
        private IVisuGeneratedAssemblyObjectFactory _visuObjectFactory;

        #region IComplexElementCall Members
        /// <summary>
        /// The flags-based overload does no work and reports success on every call.
        /// </summary>
        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, long dwFlags, IGlobalContext globalContext)
        {
            return true;
        }

        /// <summary>
        /// Returns true only for a struct-parameter call whose error code is still OK after
        /// dispatch; any other parameter type gives false without touching any state apart from the
        /// message manager.
        /// </summary>
        public bool ElementCall(IVisualElementIEC pVisElement, IVisualisationIEC parentVis, object callParams, IGlobalContext globalContext)
        {
            bool result = false;
            // Taken before Init runs because Init reports its setup errors through this manager.
            _msgManager = _initParams.VisuMessageManager;
            if (callParams is IXYChartStructElementCallParam)
            {
                // Init must come before dispatch because both handlers rely on the helpers, packet
                // and data provider that it creates.
                Init(pVisElement, globalContext);

                _structElementCallParam = (IXYChartStructElementCallParam)callParams;
                // The error code is reset to OK first so that only the handler or the default
                // branch can turn it into a failure.
                _structElementCallParam.Set_ierror((short)(EXYElementCallErrors.ExyEcErrorOK));
                switch (_structElementCallParam.Get_icalltype())
                {
                    case (short)EXYElementCalltype.ExyEcInitialize:
                        CallInitialize(globalContext);
                        break;
                    case (short)EXYElementCalltype.ExyEcDataCurve:
                        CallDataCurve(globalContext);
                        break;
                    default:
                        // An unknown call type is reported as an invalid parameter, which makes
                        // this method return false.
                        _structElementCallParam.Set_ierror((short)EXYElementCallErrors.ExyEcErrorInvalidParameter);
                        break;
                }

                // Errors logged through the message manager do not change this code, so an
                // initialize call that stopped early because of a missing packet or factory still
                // returns true.
                if (_structElementCallParam.Get_ierror() == (short)(EXYElementCallErrors.ExyEcErrorOK))
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region IComplexElementCallInitialized Members

        public void Initialize(PELTELOR.ElreVia.VisuGenerated.IComplexElementCallInitializeParameters initParams)
        {
            _initParams = initParams;
        }

        #endregion

        #region IComplexElementCall Members

        /// <summary>
        /// Dynamic arrays are left as they are; the reference is not replaced.
        /// </summary>
        public void PreprocessDynamicArray(ref object[] array)
        {
            // nothing to do
        }

        #endregion

        /// <summary>
        /// Needs the element and the global context, which are only available during an element
        /// call, which is why the setup runs here and not in Initialize.
        /// </summary>
        private void Init(IVisualElementIEC visualElementIEC, IGlobalContext globalContext)
        {
            if (!_bInitialized)
            {
                // Just initialize once as the global context is required and usually not given with Initialize(). //
                _XYChartElementInitialization = APEnvironment.CreateXYChartElementInitialization();
                _XYChartConfigurator = APEnvironment.XYChartConfigurator;

                _dataProvider = new XYChartDataProvider();

                if (_initParams.VisualizationData != null)
                {
                    IVisualizationData visuData = _initParams.VisualizationData;
                    // The visual element found for the IEC element is the source of the "XYChart"
                    // member that carries the properties packet.
                    _visualElem = visuData.GetVisualElem(visualElementIEC);
                    if (_visualElem != null)
                    {
                        IVisualElemMember member = _visualElem.GetVisualElemMember("XYChart");
                        IXYChartPropertiesPacketContainer container = null;
                        if (member != null && member.Value != null)
                        {
                            // A member value of any other type leaves container null, which is
                            // logged as a missing packet container.
                            container = member.Value as IXYChartPropertiesPacketContainer;
                        }
        				if (container != null)
                        {
                            _packet = container.Packet;
                        }
                        else
                        {
                            _msgManager.AddError(StringsVisuElementImplementationExtensions.XYChartNoPacketContainer_Error, _initParams.SourcePosition);
                        }
                    }
                    else
                    {
                        _msgManager.AddError(StringsVisuElementImplementationExtensions.XYChartNoVisualElementInstance_Error, _initParams.SourcePosition);
                    }

                    // Only the newer data interface exposes a style; without it, the color helpers
                    // use fallback values.
                    if (_initParams.VisualizationData is IVisualizationData4)
                    {
                        IVisualizationData4 visuData4 = _initParams.VisualizationData as IVisualizationData4;
                        _visualizationStyle = visuData4.VisualizationStyle;
                    }
                }
                else
                {
                    _msgManager.AddError(StringsVisuElementImplementationExtensions.XYChartNoVisualElementInstance_Error, _initParams.SourcePosition);
                }
            }
            _bInitialized = true;
        }

        /// <summary>
        /// Does nothing without a packet. Otherwise, provided the factory casts succeed, it creates
        /// the chart struct, adds axes and curves to the data provider, and stores the provider and
        /// a string measurer in the call parameter.
        /// </summary>
        private void CallInitialize(IGlobalContext globalContext)
        {
            if (_packet != null)
            {
                // The factory has to be both the generated XY chart factory and the visu factory;
                // each missing one is logged separately below.
                if (_dataProvider != null && _XYChartElementInitialization != null && _initParams.AssemblyObjectFactory is IGeneratedXYChartAssemblyObjectFactory)
                {
                    if (_initParams.AssemblyObjectFactory is IVisuGeneratedAssemblyObjectFactory)
                    {
                        _visuObjectFactory = (IVisuGeneratedAssemblyObjectFactory)_initParams.AssemblyObjectFactory;

                        if (_initParams.AssemblyObjectFactory is IGeneratedXYChartAssemblyObjectFactory)
                        {
                            IGeneratedXYChartAssemblyObjectFactory xyChartFact = (IGeneratedXYChartAssemblyObjectFactory)_initParams.AssemblyObjectFactory;

                            _dataProvider.VisuStructXYChart = xyChartFact.CreateIXYChartVisuStruct(globalContext);
                            // The chart-level struct is filled before any axis so that chart
                            // settings such as the focused curve name are already in place.
                            PopulateVisuStruct(_dataProvider.VisuStructXYChart, globalContext);

                            int iMaxCount = _packet.Axes.Length;
                            // The count comes from every axis in the packet, set before any axis
                            // is added.
                            _dataProvider.NumAxes = iMaxCount;

                            // The ordering is deliberate: all axes not at the extended left
                            // position are added first, in packet order.
                            foreach (IXYChartPropertiesAxis packetAx in _packet.Axes)
                            {
                                if (packetAx.AxisPosition != EXYAxisPosition.ExyAxExtLeft)
                                {
                                    AddAxis(xyChartFact, packetAx, globalContext);
                                }
                            }
                            // The extended-left axis is added last; if several are present, only
                            // the first is used, and PopulateVisuStruct maps it to the plain left
                            // position.
                            foreach (IXYChartPropertiesAxis packetAx in _packet.Axes)
                            {
                                if (packetAx.AxisPosition == EXYAxisPosition.ExyAxExtLeft)
                                {
                                    AddAxis(xyChartFact, packetAx, globalContext);
                                    break; //only one axis with minimum value
                                }
                            }
                            iMaxCount = _packet.Curves.Length;
                            _dataProvider.NumCurves = iMaxCount;

                            IXYChartVisuStructCurve visuStructCur;
                            IXYChartStructWorkingDataCurve wdCur;
                            XYChartDataProviderCurve dpCurve;

                            // Each curve adds one visu struct, one working-data struct and one
                            // provider curve, so these three collections in the provider grow
                            // together.
                            foreach (IXYChartPropertiesCurve packetCurve in _packet.Curves)
                            {
                                visuStructCur = xyChartFact.CreateIXYChartVisuStructCurve(globalContext);
                                PopulateVisuStruct(packetCurve, visuStructCur, globalContext);
                                _dataProvider.AddCurve(visuStructCur);

                                wdCur = xyChartFact.CreateIXYChartStructWorkingDataCurve(globalContext);
                                _dataProvider.AddCurveWD(wdCur);
                                dpCurve = new XYChartDataProviderCurve();
                                _dataProvider.AddDataProviderCurve(dpCurve);
                            }

                            // Hands the filled provider back to the caller; this and the measurer
                            // below are set only on the successful path, before the early return.
                            _structElementCallParam.Set_itfdataprovider(_dataProvider);

                            _structElementCallParam.Set_itfstringapproxmeasurer(new XYChartStringApproxMeasure());

                            return;
                        }
                        else
                        {
                            _msgManager.AddError(StringsVisuElementImplementationExtensions.XYChartNoIGeneratedAssemblyObjectFactory_Error, _initParams.SourcePosition);
                        }
                    }
                    else
                    {
                        _msgManager.AddError(StringsVisuElementImplementationExtensions.XYChartNoIVisuGeneratedAssemblyObjectFactory_Error, _initParams.SourcePosition);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the two shared X and Y variable objects into the call parameter. The curve index
        /// and array position are read from the call but do not affect what is returned.
        /// </summary>
        private void CallDataCurve(IGlobalContext globalContext)
        {
            int ICurve = _structElementCallParam.Get_icurve();
            int iArrayPos = _structElementCallParam.Get_diarraypos();

            _structElementCallParam.Set_itfxdata(_dataX);
            _structElementCallParam.Set_itfydata(_dataY);
        }

        /// <summary>
        /// Copies chart-wide packet settings into the runtime chart struct. Enum values are
        /// converted through GetEnumValueRT, and a color is written only when the style lookup
        /// yields a value; otherwise the struct keeps its default for that color.
        /// </summary>
        private void PopulateVisuStruct(
            IXYChartVisuStruct visuStruct,
            IGlobalContext globalContext)
        {
            int iSt = 0;

            iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumeffBck, (int)(_packet.BackgroundType));
            visuStruct.Set_ebackgroundtype((short)iSt);
            int dicolorbg;
            if (RetrieveStyleColorValueST(_packet.BackgroundStyleColor, globalContext, out dicolorbg))
            {
                visuStruct.Set_dicolorbg(dicolorbg);
            }
            // The packet's alpha value is cast to short and stored as the background transparency.
            visuStruct.Set_btranspbg((short)(_packet.BackgroundAlphaColor));

            LongWrapper useTwoColors = new LongWrapper();
            if (_visualizationStyle != null)
            {
                // The style entry is read only to decide which packet color supplies the second
                // background color; the value stays 0 when there is no style.
                _visualizationStyle.GetColor("Element-XYChart-Background-SecondColor", 0, useTwoColors, globalContext);
            }
            if (useTwoColors.value != 0)
            {
                int dicolorsecondbg;
                if (RetrieveStyleColorValueST(_packet.BackgroundStyleColor, globalContext, out dicolorsecondbg))
                {
                    visuStruct.Set_dicolorsecondbg(dicolorsecondbg);
                }
            }
            else
            {
                int dicolorsecondbg;
                if (RetrieveStyleColorValueST(_packet.BackgroundStyleSecondColor, globalContext, out dicolorsecondbg))
                {
                    visuStruct.Set_dicolorsecondbg(dicolorsecondbg);
                }
            }

            // The gradient struct is read, filled in place and written back, so fields
            // PopulateGradient does not set keep their current values.
            if (_packet.BackgroundGradient != null)
            {
                IXYChartVisuStructGradient grad = visuStruct.Get_bggradient();
                PopulateGradient(grad, _packet.BackgroundGradient);
                visuStruct.Set_bggradient(grad);
            }

            // Image style and transparent color are only considered when an image ID is given; the
            // top-left corner style is not written, so the struct keeps its default for it.
            if (_packet.BackgroundImageID != string.Empty)
            {
                visuStruct.Set_wsipimage(_packet.BackgroundImageID);
                if (_packet.BackgroundImageStyle != EXYBackgroundImageStyle.ExyBimgPlaceTopLeftCorner)
                {
                    iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumImageStyle, (int)_packet.BackgroundImageStyle);
                    visuStruct.Set_eimgstyle((short)iSt);
                }
                if (_packet.BackgroundUseImageTranspColor)
                {
                    int diimgtranspcolor;
                    if (RetrieveStyleColorValueST(_packet.BackgroundImageTranspColor, globalContext, out diimgtranspcolor))
                    {
                        visuStruct.Set_diimgtranspcolor(diimgtranspcolor);
                    }
                }
            }


            // With no zero line, none of the zero-line fields are written.
            if (_packet.ZeroType != EZeroLineTypes.ExyZlNo)
            {
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumZeroType, (int)_packet.ZeroType);
                visuStruct.Set_ezline((short)iSt);
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumLineStyle, (int)_packet.ZeroLineStyle);
                visuStruct.Set_ezlinestyle((short)iSt);
                // The packet width is stored one higher, so a packet width of 0 becomes 1 and 2
                // becomes 3.
                visuStruct.Set_izlinewidth((short)(_packet.ZeroLineWidth + 1));
                int dizlinecolor;
                if (RetrieveStyleColorValueST(_packet.ZeroStyleColor, globalContext, out dizlinecolor))
                {
                    visuStruct.Set_dizlinecolor(dizlinecolor);
                }
            }

            // With no main cursor the cursor is switched off (0), but a vertical cursor type is
            // still stored so the field holds a converted value; any other type turns the cursor
            // on (1) with that type.
            if (_packet.MainCursorType == ECursorTypes.ExyCuNone)
            {
                visuStruct.Set_ecursor(0);
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumCursorType, (int)ECursorTypes.ExyCuVertical);
                visuStruct.Set_ecursortype((short)iSt);
            }
            else
            {
                visuStruct.Set_ecursor(1);
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumCursorType, (int)_packet.MainCursorType);
                visuStruct.Set_ecursortype((short)iSt);
            }
            // The line styles and colors of both cursors are written whether the cursor is on or
            // not.
            iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumLineStyle, (int)_packet.MainCursorLine);
            visuStruct.Set_ecursorstylem((short)iSt);
            int dicursorcolorm;
            if (RetrieveStyleColorValueST(_packet.MainCursorStyleColor, globalContext, out dicursorcolorm))
            {
                visuStruct.Set_dicursorcolorm(dicursorcolorm);
            }
            iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumLineStyle, (int)_packet.SecondCursorLine);
            visuStruct.Set_ecursorstyles((short)iSt);
            int dicursorcolors;
            if (RetrieveStyleColorValueST(_packet.SecondCursorStyleColor, globalContext, out dicursorcolors))
            {
                visuStruct.Set_dicursorcolors(dicursorcolors);
            }
            

            // With no grid type, the grid style and color are left untouched.
            if (_packet.GridType != EGridTypes.ExyGrNone)
            {
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumGridType, (int)_packet.GridType);
                visuStruct.Set_egrid((short)iSt);
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumLineStyle, (int)_packet.GridLine);
                visuStruct.Set_eglinestyle((short)iSt);
                int digcolor;
                if (RetrieveStyleColorValueST(_packet.GridStyleColor, globalContext, out digcolor))
                {
                    visuStruct.Set_digcolor(digcolor);
                }
            }



            IXYChartPropertiesCurve[] curves = _packet.Curves;

            // The first curve's name becomes the focused curve; with no curves the focus field is
            // not set.
            if (curves.Length > 0)
            {
                visuStruct.Set_wsfocus(curves[0].CurveName);
            }
        }

        /// <summary>
        /// Fills one axis struct. For the newer axis interface, minimum and maximum may come from
        /// text settings parsed as numbers or looked up as constants, with fallbacks; position,
        /// scaling, colors, background, option flags, image, label and number rotation follow.
        /// </summary>
        private void PopulateVisuStruct(
            IXYChartPropertiesAxis packetAxis,
            IXYChartVisuStructAxis visuStruct,
            IGlobalContext globalContext)
        {
            IXYChartPropertiesAxis2 packetAxis2 = packetAxis as IXYChartPropertiesAxis2;
            IXYChartPropertiesAxis3 packetAxis3;
            IXYChartVisuStructAxis2 visuStructAxis2;

            int iSt = 0;
            visuStruct.Set_wsaxname(packetAxis.AxisName);
            // Older packets carry only numeric limits, which are narrowed to float.
            if (packetAxis2 == null)
            {
                visuStruct.Set_rmin((float)packetAxis.MinValue);
                visuStruct.Set_rmax((float)packetAxis.MaxValue);
            }
            else
            {
                float fMinValue = 0;
                // Empty text falls back to the numeric minimum; text with neither the variable nor
                // the constant flag leaves the minimum at 0.
                if (packetAxis2.MinValueVar.Length > 0)
                {
                    if ((int)(packetAxis2.MinValueVarAttrib & EXYAxAttrib.ExyAaVariable) != 0)
                    {
                        // With the variable flag set, the text is parsed as an invariant-culture
                        // number, for example "2.5" gives 2.5; text that does not parse gives 0.
                        if (!float.TryParse(packetAxis2.MinValueVar, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out fMinValue))
                        {
                            fMinValue = 0;
                        }
                    }
                    else if ((int)(packetAxis2.MinValueVarAttrib & EXYAxAttrib.ExyAaConstvalue) != 0)
                    {
                        // With the constant flag set, the name is resolved through the
                        // configurator as an integer; an unresolved name gives 0.
                        if (!GetConstValue(packetAxis2.MinValueVar, out iSt))
                        {
                            fMinValue = 0;
                        }
                        else
                        {
                            fMinValue = iSt;
                        }
                    }
                }
                else
                {
                    fMinValue = (float)packetAxis.MinValue;
                }

                float fDummy;
                // The default maximum is derived from the minimum: a minimum of 0 gives 100 and a
                // minimum of 5 gives 50. A negative minimum such as -2 gives -20, which is below
                // it.
                if (fMinValue == 0.0)
                {
                    fDummy = (float)(100.0);
                }
                else
                {
                    fDummy = fMinValue * 10;
                }
                float fMaxValue = fDummy;

                // The maximum is resolved like the minimum but falls back to the derived default
                // instead of 0; empty text uses the numeric maximum directly.
                if (packetAxis2.MaxValueVar.Length > 0)
                {
                    if ((int)(packetAxis2.MaxValueVarAttrib & EXYAxAttrib.ExyAaVariable) != 0)
                    {
                        if (!float.TryParse(packetAxis2.MaxValueVar, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out fMaxValue))
                        {
                            fMaxValue = fDummy;
                        }
                    }
                    else if ((int)(packetAxis2.MaxValueVarAttrib & EXYAxAttrib.ExyAaConstvalue) != 0)
                    {
                        if (!GetConstValue(packetAxis2.MaxValueVar, out iSt))
                        {
                            fMaxValue = fDummy;
                        }
                        else
                        {
                            fMaxValue = iSt;
                        }
                    }
                }
                else
                {
                    fMaxValue = (float)packetAxis.MaxValue;
                }
                visuStruct.Set_rmin(fMinValue);
                visuStruct.Set_rmax(fMaxValue);
            }

            // The extended-left position is stored as the ordinary left position, so at runtime it
            // can only be told apart by its place as the last axis added.
            if (packetAxis.AxisPosition == EXYAxisPosition.ExyAxExtLeft)
            {
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumPosition, (int)EXYAxisPosition.ExyAxLeft);
            }
            else
            {
                iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumPosition, (int)packetAxis.AxisPosition);
            }
            visuStruct.Set_eposition((short)iSt);
            // The boolean is stored directly; the round trip through 1 and 0 gives the same true
            // or false.
            visuStruct.Set_xautoscale((packetAxis.Autoscale ? 1 : 0) != 0);
            int dicolor;
            if (RetrieveStyleColorValueST(packetAxis.AxisColor, globalContext, out dicolor))
            {
                visuStruct.Set_dicolor(dicolor);
            }
            iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumeffAx, (int)(packetAxis.BackgroundType));
            visuStruct.Set_ebackgroundtype((short)iSt);
            int dicolorbg;
            if (RetrieveStyleColorValueST(packetAxis.BackgroundStyleColor, globalContext, out dicolorbg))
            {
                visuStruct.Set_dicolorbg(dicolorbg);
            }
            visuStruct.Set_btranspbg((short)(packetAxis.BackgroundAlphaColor));

            if (packetAxis.BackgroundGradient != null)
            {
                IXYChartVisuStructGradient grad = visuStruct.Get_bggradient();
                PopulateGradient(grad, packetAxis.BackgroundGradient);
                visuStruct.Set_bggradient(grad);
            }

            // Each packet option bit is converted on its own and the results are ORed together.
            // With options 0b101 and three options, masks 1, 2 and 4 are checked, and the
            // conversions of 1 and 4 are combined; bits at or above the option count are ignored.
            if (packetAxis.Options != 0)
            {

                int iFlag, iMask = 1;
                // Only as many low bits are examined as the initialization helper reports options.
                int numAxisOptions = _XYChartElementInitialization.GetNumAxisOption();
                iSt = 0;
                for (int i = 0; i < numAxisOptions; i++)
                {
                    if ((iFlag = packetAxis.Options & iMask) != 0)
                    {
                        iSt |= _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumAxisOptions, iFlag);
                    }
                    iMask = (int)(iMask << 1);
                }
                // The flags field is only written when at least one option bit is set, so an axis
                // without options keeps the struct's default.
                visuStruct.Set_dwflags(iSt);
            }

            if (packetAxis.BackgroundImageID != string.Empty)
            {
                visuStruct.Set_wsipimage(packetAxis.BackgroundImageID);
                if (packetAxis.BackgroundImageStyle != EXYBackgroundImageStyle.ExyBimgPlaceTopLeftCorner)
                {
                    iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumImageStyle, (int)packetAxis.BackgroundImageStyle);
                    visuStruct.Set_eimgstyle((short)iSt);
                }
                if (packetAxis.BackgroundUseImageTranspColor)
                {
                    int diimgtranspcolor;
                    if (RetrieveStyleColorValueST(packetAxis.BackgroundImageTranspColor, globalContext, out diimgtranspcolor))
                    {
                        visuStruct.Set_diimgtranspcolor(diimgtranspcolor);
                    }
                }
            }

            // Rotation is written only together with a label ID.
            if (packetAxis.LabelID != string.Empty)
            {
                visuStruct.Set_wstllabel(packetAxis.LabelID);
                visuStruct.Set_irotationlb((short)packetAxis.LabelRotation);
            }
            // Number rotation, alignment and replacement text only exist on the third axis
            // interface, and are only stored when the struct also supports the second axis struct
            // interface.
            packetAxis3 = packetAxis as IXYChartPropertiesAxis3;
            if (packetAxis3 != null)
            {
                visuStructAxis2 = visuStruct as IXYChartVisuStructAxis2;
                if (visuStructAxis2 != null)
                {
                    visuStructAxis2.Set_rnumrotationangle((float)packetAxis3.RotAngle);
                    visuStructAxis2.Set_xnumrotationaligntomark(packetAxis3.RotAligned);
                    visuStructAxis2.Set_wstlnumberreplace(packetAxis3.TLNumRep);
                }

            }
        }

        /// <summary>
        /// A curve struct only receives its name and the name of the axis it attaches to.
        /// </summary>
        private void PopulateVisuStruct(
            IXYChartPropertiesCurve packetCurve,
            IXYChartVisuStructCurve visuStruct,
            IGlobalContext globalContext)
        {
            visuStruct.Set_wscvname(packetCurve.CurveName);
            visuStruct.Set_wsaxattach(packetCurve.AxisToUse);
        }

        /// <summary>
        /// Fills one level line: the value and enable flag only when the packet uses a value, the
        /// line style and width every time, the color only when color use is on and the lookup
        /// succeeds, and label text, rotation and position only when a label ID is given.
        /// </summary>
        private void PopulateVisuStruct(IXYChartPropertiesLevelLine packetLvL,
            IXYChartPropertiesAxis packetAxis,
            IXYChartVisuStructLevelLine visuStruct,
            IGlobalContext globalContext)
        {
            if (packetLvL.LineUseValue)
            {
                visuStruct.Set_xenable(true);
                visuStruct.Set_rvalue((float)packetLvL.LineValue);
            }

            {
                int iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumLineStyle, (int)packetLvL.LineStyle);
                visuStruct.Set_elinestyle((short)iSt);
                // As for the zero line, the stored width is the packet width plus one.
                visuStruct.Set_ilinewidth((short)(packetLvL.LineWidth + 1));
                int iColor = 0;
                if (packetLvL.LineUseColor && RetrieveStyleColorValueST(packetLvL.StyleColor, globalContext, out iColor))
                {
                    visuStruct.Set_dicolor(iColor);
                }
            }
            //------Label-------
            if (packetLvL.LabelID != string.Empty)
            {
                visuStruct.Set_wstllabel(packetLvL.LabelID);
                visuStruct.Set_irotationlb((short)packetLvL.LabelRotation);

                int iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumPositionLabel, (int)packetLvL.LabelPosition);
                visuStruct.Set_eposition((short)iSt);
            }
        }

        /// <summary>
        /// Copies the level-line label font when present; unlike the axis overload, no Font object
        /// is built to check the values first. The color argument is always written.
        /// </summary>
        private void PopulateFont(IXYChartPropertiesLevelLine packetLvL,
            IXYChartFont fontXY, int color)
        {
            if (packetLvL.LabelFont != null)
            {
                fontXY.Set_name(packetLvL.LabelFont.Name);
                fontXY.Set_height((short)packetLvL.LabelFont.Size);
                fontXY.Set_flags((int)packetLvL.LabelFont.Style);
            }
            else
            {
                // in case of no font, empty string (in visu runtime will be a default font)
                fontXY.Set_name("");
            }
            fontXY.Set_color(color);
        }

        /// <summary>
        /// Copies the axis label font only if System.Drawing accepts the name, size and style for a
        /// pixel-unit Font; any exception leads to an empty name, as does a missing font.
        /// </summary>
        private void PopulateFont(IXYChartPropertiesAxis packetAx,
            IXYChartFont fontXY, int color)
        {
            if (packetAx.LabelFont != null)
            {
                string name = packetAx.LabelFont.Name;
                int size = packetAx.LabelFont.Size;
                FontStyle style = packetAx.LabelFont.Style;

                try
                {
                    // The Font is built only to see whether construction throws, for example for a
                    // size of 0 or less; the object itself is not kept.
                    new Font(name, size, style, GraphicsUnit.Pixel);

                    fontXY.Set_name(packetAx.LabelFont.Name);
                    fontXY.Set_height((short)packetAx.LabelFont.Size);
                    fontXY.Set_flags((int)packetAx.LabelFont.Style);
                }
                catch
                {
                    // in case of no font, empty string (in visu runtime will be a default font)
                    fontXY.Set_name("");
                }
            }
            else
            {
                // in case of no font, empty string (in visu runtime will be a default font)
                fontXY.Set_name("");
            }
            fontXY.Set_color(color);
        }

        /// <summary>
        /// Splits each packet color into 24-bit RGB and an alpha byte taken from the top 8 bits,
        /// taking the first entry of a named color when one is set. It also copies the angle,
        /// center and converted gradient type, and stores the brightness color as RGB only.
        /// </summary>
        private void PopulateGradient(IXYChartVisuStructGradient gradient,
            IXYGradientViewEx gradientPack)
        {
            int iColor;
            const int mask24Bit = 0xffffff;

            if(gradientPack.NamedColor1 != null)
            {
                iColor = (int)gradientPack.NamedColor1[0];
            }
            else
            {
                iColor = gradientPack.Color1;
            }
            int iRGB = iColor & mask24Bit;
            gradient.Set_dicolor1(iRGB);
            // The top byte is shifted as an unsigned value so it does not sign-extend: 0x80FF0000
            // gives RGB 0xFF0000 and transparency 0x80, which is 128.
            gradient.Set_btranspcolor1((short)((uint)(iColor & ~mask24Bit) >> 24));



            if(gradientPack.NamedColor2 != null)
            {
                iColor = (int)gradientPack.NamedColor2[0];
            }
            else
            {
                iColor = gradientPack.Color2;
            }
            iRGB = iColor & mask24Bit;
            gradient.Set_dicolor2(iRGB);
            gradient.Set_btranspcolor2((short)((uint)(iColor & ~mask24Bit) >> 24));

            gradient.Set_iangle((short)gradientPack.Angle);
            gradient.Set_icenterx((short)gradientPack.CenterX);
            gradient.Set_icentery((short)gradientPack.CenterY);
            int iSt = _XYChartElementInitialization.GetEnumValueRT(EXYEnumForConversion.ExyEnumGradientType, gradientPack.GradientType);
            gradient.Set_egradienttype((short)iSt);
            // The stored flag is true when the packet value is 0 and false for any other value.
            gradient.Set_xusetwocolors(gradientPack.UseTwoColors != 0 ? false : true);

            if(gradientPack.NamedColorBrightness != null)
            {
                iColor = (int)gradientPack.NamedColorBrightness[0];
            }
            else
            {
                iColor = gradientPack.ColorBrightness;
            }
            iRGB = iColor & mask24Bit;
            gradient.Set_dwcolorbrightness(iRGB);
        }

        #region interface functions
        /// <summary>
        /// Builds one runtime axis from a packet axis: its struct, its label font, and one struct
        /// and font per level line. It then adds the axis, a new working-data axis and a new
        /// provider axis to the data provider, one of each per call.
        /// </summary>
        private void AddAxis(IGeneratedXYChartAssemblyObjectFactory objFactory, IXYChartPropertiesAxis axis, IGlobalContext globalContext)
        {
            IXYChartVisuStructAxis visuAxStru;
            IXYChartStructWorkingDataAxis wdAx;
            XYChartAxis xyAx = new XYChartAxis();


            visuAxStru = objFactory.CreateIXYChartVisuStructAxis(globalContext);
            PopulateVisuStruct(axis, visuAxStru, globalContext);
            xyAx.StruAxis = visuAxStru;

            IXYChartVisuStructLevelLine visuLvlLine;
            IXYChartFont fontXY = objFactory.CreateIXYChartFont(globalContext);
            int color;

            // Black (0) is used unless label color is enabled and the style lookup yields a value.
            if (!(axis.LabelUseColor && RetrieveStyleColorValueST(axis.LabelColor, globalContext, out color)))
            {
                color = 0x00000000;
            }

            PopulateFont(axis, fontXY, color);
            xyAx.Font = fontXY;

            foreach (IXYChartPropertiesLevelLine lvlLine in axis.LevelLines)
            {
                visuLvlLine = objFactory.CreateIXYChartVisuStructLevelLine(globalContext);
                PopulateVisuStruct(lvlLine, axis, visuLvlLine, globalContext);
                xyAx.AddLvl(visuLvlLine);
                fontXY = objFactory.CreateIXYChartFont(globalContext);
                // Level-line label fonts are always given black; the level line's own color
                // setting is not used for its label.
                PopulateFont(lvlLine, fontXY, 0x00000000);
                xyAx.AddLvlFont(fontXY);
            }
            _dataProvider.AddAxis(xyAx);
            wdAx = objFactory.CreateIXYChartStructWorkingDataAxis(globalContext);
            _dataProvider.AddAxisWD(wdAx);

            XYChartDataProviderAxes dpAxis = new XYChartDataProviderAxes();
            _dataProvider.AddDataProviderAxis(dpAxis);
        }
        #endregion

        /// <summary>
        /// Drops the top byte, so 0xFF00FF00 becomes 0x00FF00 and any alpha or extra bits are
        /// removed before the color reaches the struct.
        /// </summary>
        private int GetColorForST(int color)
        {
            const int mask24Bit = 0xffffff;
            return color & mask24Bit;
        }

        /// <summary>
        /// Returns the style's color for the named entry, given the fallback value, or the fallback
        /// value itself when there is no style; null results stay null. The value goes through a
        /// 64-bit conversion and is then cast to int.
        /// </summary>
        private int? RetrieveStyleColorValue(INamedStyleColor styleColor, IGlobalContext globalContext)
        {
            object styleValue = null;
            if (_visualizationStyle == null)
            {
                styleValue = styleColor.FallbackValue;
            }
            else
            {
                LongWrapper wrapper = new LongWrapper();
                styleValue = _visualizationStyle.GetColor(styleColor.CanonicalName, Convert.ToInt64(styleColor.FallbackValue), wrapper, globalContext);
            }

            if (styleValue == null)
                return null;
            return new int?((int)Convert.ToInt64(styleValue));
        }

        /// <summary>
        /// Returns true and sets a 24-bit color only when a style color is given and resolves to a
        /// value; otherwise the color is 0 and callers skip the write.
        /// </summary>
        private bool RetrieveStyleColorValueST(INamedStyleColor styleColor, IGlobalContext globalContext, out int color)
        {
            bool returnValue = false;
            color = 0;
            if (styleColor != null)
            {
                int? possibleColor = RetrieveStyleColorValue(styleColor, globalContext);
                if (possibleColor != null)
                {
                    color = GetColorForST(possibleColor.Value);
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Resolves a named constant to an integer through the configurator with empty GUIDs;
        /// before Init has set the configurator it returns false and 0.
        /// </summary>
        protected bool GetConstValue(string variableName, out int value)
        {
            bool ret = false;
            value = 0;
            if (_XYChartConfigurator != null)
            {
                ret = _XYChartConfigurator.GetConstValue(variableName, Guid.Empty, Guid.Empty, out value);
            }
            return ret;
        }
    }

}
