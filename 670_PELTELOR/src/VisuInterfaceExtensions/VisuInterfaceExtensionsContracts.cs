// The interfaces of the visu interface extensions: the .NET interfaces of the visualization library's function blocks and
// call structures (VisuInterfaceExtensions.dll in the common folder, which 665's converter loads beside VisuGenerated.dll),
// which the generated code implements and 670's complex element calls call, and which 670's own classes implement for the
// generated code. No part holds them: written from their callers (only the members they call) and from 670's implementers.
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuInterfaceExtensions
{
    /// <summary>The function block VisuFb_AnalyzeTwoDimensionalArray: the bounds of the analyzed array.</summary>
    public interface IVisuFbAnalyzeTwoDimensionalArray
    {
        void SetLowerBoundX(int diLowerBoundX, IGlobalContext globalContext);

        void SetUpperBoundX(int diUpperBoundX, IGlobalContext globalContext);

        void SetLowerBoundY(int diLowerBoundY, IGlobalContext globalContext);

        void SetUpperBoundY(int diUpperBoundY, IGlobalContext globalContext);
    }

    /// <summary>The call structure of the two-dimensional array analyzer (its members by their IEC names).</summary>
    public interface IVisuStructTwoDimensionalArrayElementCallParam
    {
        short Get_m_icalltype();

        IVisuFbAnalyzeTwoDimensionalArray Get_m_pvisufbanalyzetwodimensionalarray();

        bool Get_m_xenablemonitoring();

        int Get_m_diyindexfrom();

        int Get_m_diyindexto();

        int Get_m_diindexx();

        int Get_m_diindexy();

        short Get_m_itype();

        void Set_m_itype(short iType);

        string Get_m_svalue();

        void Set_m_svalue(string sValue);

        float Get_m_rvalue();

        void Set_m_rvalue(float rValue);

        object Get_m_pbyvalue();

        void Set_m_pbyvalue(object pbyValue);

        void Set_m_dichecksum(int diChecksum);

        void Set_m_xtypemismatch(bool xTypeMismatch);

        void Set_m_xindexoutofbounds(bool xIndexOutOfBounds);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.ComboBoxArray
{
    /// <summary>The call structure of the combo box: the text of the selected row (an IEC string pointer, as the text converter gives it) goes back through it.</summary>
    public interface IVisuStructElementCallParam
    {
        void Set_pstseltext(char[] pstSelText);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.Trace
{
    // The trace's function blocks and structures as the generated code implements or calls them; written from 670's
    // trace classes, which implement them (the members by their regions) and call them.

    /// <summary>A font of the trace (name, size and flags).</summary>
    public interface IFontDesc
    {
        string GetName(IGlobalContext globalContext);
        sbyte GetSize(IGlobalContext globalContext);
        long GetFlags(IGlobalContext globalContext);
    }

    /// <summary>An axis of the trace as the plot reads it.</summary>
    public interface IAxisSettings
    {
        long GetColor(IGlobalContext globalContext);
        bool IsDrawGrid(IGlobalContext globalContext);
        bool IsDrawDescription(IGlobalContext globalContext);
    }

    public interface IAxisSettings2 : IAxisSettings
    {
        char[] GetDescription(IGlobalContext globalContext);
        long GetGridColor(IGlobalContext globalContext);
        float GetMinVal(IGlobalContext globalContext);
        void SetMinVal(float rVal, IGlobalContext globalContext);
        float GetMaxVal(IGlobalContext globalContext);
        void SetMaxVal(float rVal, IGlobalContext globalContext);
        float GetRange(IGlobalContext globalContext);
        void SetRange(float rRange, IGlobalContext globalContext);
        short GetMode(IGlobalContext globalContext);
        IFontDesc GetFont(IGlobalContext globalContext);
        long GetTickMarkFixedSubdivisions(IGlobalContext globalContext);
    }

    /// <summary>The axis's limits as LINT values (time axes).</summary>
    public interface IAxisSettings3 : IAxisSettings2
    {
        char[] GetDescription2(IGlobalContext globalContext);
        void SetRange2(long liRange, IGlobalContext globalContext);
        void SetMinVal2(long liVal, IGlobalContext globalContext);
        long GetMinVal2(IGlobalContext globalContext);
        void SetMaxVal2(long liVal, IGlobalContext globalContext);
        long GetMaxVal2(IGlobalContext globalContext);
        long GetRange2(IGlobalContext globalContext);
    }

    /// <summary>The axis's tick marks at a fixed distance.</summary>
    public interface IAxisSettings4 : IAxisSettings3
    {
        bool IsTickMarkFixedSpacing(IGlobalContext globalContext);
        float GetTickMarkFixedDistance(IGlobalContext globalContext);
    }

    /// <summary>Handed to the error container by the generated code; the container does not call it.</summary>
    public interface IErrorChecker
    {
    }

    /// <summary>The errors of the trace element, read one after the other by the generated code.</summary>
    public interface IErrorContainer
    {
        short GetErrorCount(IGlobalContext globalContext);
        string GetFirstError(IGlobalContext globalContext);
        string GetNextError(IGlobalContext globalContext);
    }

    public interface IErrorContainer2 : IErrorContainer
    {
        short GetErrorCount2(IErrorChecker itfErrorChecker, IGlobalContext globalContext);
    }

    /// <summary>The gradient a curve is filled with (VISU_STRUCT_TRACE_GRADIENT_COLOR).</summary>
    public interface IVisuStructTraceGradientColor
    {
        short GetAngle(IGlobalContext globalContext);
        void SetAngle(short iValue, IGlobalContext globalContext);
        short GetBrightness(IGlobalContext globalContext);
        void SetBrightness(short iValue, IGlobalContext globalContext);
        short GetCenterX(IGlobalContext globalContext);
        void SetCenterX(short iValue, IGlobalContext globalContext);
        short GetCenterY(IGlobalContext globalContext);
        void SetCenterY(short iValue, IGlobalContext globalContext);
        int GetColor1(IGlobalContext globalContext);
        void SetColor1(int diValue, IGlobalContext globalContext);
        int GetColor2(IGlobalContext globalContext);
        void SetColor2(int diValue, IGlobalContext globalContext);
        long GetColorBrightness(IGlobalContext globalContext);
        void SetColorBrightness(long dwValue, IGlobalContext globalContext);
        short GetGradientType(IGlobalContext globalContext);
        void SetGradientType(short eValue, IGlobalContext globalContext);
        short GetTranspColor1(IGlobalContext globalContext);
        void SetTranspColor1(short iValue, IGlobalContext globalContext);
        short GetTranspColor2(IGlobalContext globalContext);
        void SetTranspColor2(short iValue, IGlobalContext globalContext);
        bool GetUseTwoColors(IGlobalContext globalContext);
        void SetUseTwoColors(bool xValue, IGlobalContext globalContext);
    }

    public interface IVisuStructTraceGradientColor2 : IVisuStructTraceGradientColor
    {
    }

    /// <summary>An additional y axis of the trace's plot (a trace variable's axis).</summary>
    public interface IAdditionalYAxis
    {
        void AddVariable(ITraceMgrVariable itfVariable, IGlobalContext globalContext);
        void SetActiveAxis(bool xActive, IGlobalContext globalContext);
    }

    /// <summary>Told by the plot where it places the additional y axes.</summary>
    public interface IAdditionalYAxisObserver
    {
        void BeforePositionCalculation(short iCountAdditionalYAxes, IGlobalContext globalContext);
        void DefaultYAxisXPositionCalculated(short iX, IGlobalContext globalContext);
        void XPositionCalculated(short iWhichAdditionalAxis, short iX, IGlobalContext globalContext);
    }

    /// <summary>The plot library's view of a trace record (the older trace call): its axes, graphs and colours, which
    /// 670's Plotlib reads from the plot lib's settings table.</summary>
    public interface IPlotLib
    {
        void Initialize(System.Collections.Hashtable htPlotLib);
        bool GetBindAllXAxis();
        System.Drawing.Color GetBackColor();
        System.Drawing.Color GetBackColorOnSelection();
        bool GetVisibleEx();
        string GetAppearanceName();
        IAxisSystemInterface[] GetAxis();
        IGraphInterface[] GetGraph();
    }

    public interface IAxisSystemInterface
    {
        IAxisSystemConfigClass GetProperties();
    }

    /// <summary>An axis system of the plot: its subdivisions, pen, position and frontiers.</summary>
    public interface IAxisSystemConfigClass
    {
        ISubDivisionConfigClass[] GetPsubX();
        ISubDivisionConfigClass[] GetPsubY();
        string GetDescriptionXText();
        System.Drawing.Pen GetPen();
        System.Drawing.Point GetDirection();
        System.Drawing.Point GetPosition();
        object[] GetXFrontiers();
        object[] GetYFrontiers();
        int GetPaintArrow();
        int GetArrowSize();
        int GetDescriptionXStyle();
        int GetDescriptionYStyle();
        int GetForceFrontiers();
    }

    public interface IGraphInterface
    {
        IGraphTypeConfigClass GetProperties();
    }

    /// <summary>A graph of the plot: its pens, warnings, type and labels.</summary>
    public interface IGraphTypeConfigClass
    {
        System.Drawing.Pen GetPen();
        System.Drawing.Pen GetMaximumWarningPen();
        object GetMaximumWarning();
        object GetMinimumWarning();
        string GetTypeName();
        int GetLabeled();
        int GetNType();
    }

    /// <summary>A subdivision of an axis: distance, division, labels and grid.</summary>
    public interface ISubDivisionConfigClass
    {
        float GetDistance();
        float GetDivision();
        int GetSize();
        int GetLabelAlignmentType();
        int GetTypeOfLabel();
        bool GetGrid();
        System.Drawing.Point GetDirection();
        System.Drawing.Pen GetGridPen();
        System.Drawing.Pen GetPen();
        System.Drawing.Font GetLabelFont();
        System.Drawing.SolidBrush GetLabelColor();
    }

    /// <summary>Finds the trace object and record a trace element shows and makes its plot library (the older trace
    /// call; 670's TraceComplexElementCallDelegate).</summary>
    public interface ITraceComplexElementCallDelegate
    {
        PELTELOR.ElreVia.TraceObject.ITraceObject GetTraceObject(PELTELOR.ElreVia.VisualElem.IVisualElem pVisElement, PELTELOR.ElreVia.VisuGenerated.IComplexElementCallInitializeParameters initParams);
        string GetTrace(PELTELOR.ElreVia.VisualElem.IVisualElem pVisElement, PELTELOR.ElreVia.VisuGenerated.IComplexElementCallInitializeParameters initParams);
        PELTELOR.ElreVia.TraceObject.ITraceRecord GetTraceRecord(PELTELOR.ElreVia.TraceObject.ITraceObject5 pTraceObject);
        IPlotLib GetPlotLib(PELTELOR.ElreVia.TraceObject.ITraceObject traceObject, PELTELOR.ElreVia.TraceObject.ITraceRecord traceRecord);
        string GetVariableType(PELTELOR.ElreVia.VisuGenerated.IComplexElementCallInitializeParameters initParams, PELTELOR.ElreVia.TraceObject.ITraceRecord traceRecord, string stVariable);
    }

    /// <summary>The recording settings of a trace packet as the generated code reads and sets them (670's trend keeps a copy
    /// of the configured packet's).</summary>
    public interface ITraceMgrPacket
    {
        void SetTaskName(string psTaskName, IGlobalContext globalContext);
        void SetBufferEntries(long udiBufferEntries, IGlobalContext globalContext);
        short GetTriggerEdge(IGlobalContext globalContext);
        void SetCondition(string sConditionVariable, IGlobalContext globalContext);
        void SetPacketName(string psPacketName, IGlobalContext globalContext);
        string GetTriggerLevel(IGlobalContext globalContext);
        void SetPacketFlags(long ePacketFlagsToSet, IGlobalContext globalContext);
        void SetComment(string psComment, IGlobalContext globalContext);
        void SetEveryNCycles(long udiEveryNCycles, IGlobalContext globalContext);
        void SetTriggerVariable(string sTriggerVariable, IGlobalContext globalContext);
        string GetPacketName(IGlobalContext globalContext);
        string GetCondition(IGlobalContext globalContext);
        void SetTriggerEdge(short eEdge, IGlobalContext globalContext);
        long GetEveryNCycles(IGlobalContext globalContext);
        long GetPostTriggerSamples(IGlobalContext globalContext);
        long SetTriggerFlags(long eFlags, IGlobalContext globalContext);
        long GetPacketFlags(IGlobalContext globalContext);
        string GetComment(IGlobalContext globalContext);
        long GetTriggerFlags(IGlobalContext globalContext);
        void SetPostTriggerSamples(long udiPostTriggerSamples, IGlobalContext globalContext);
        long GetBufferEntries(IGlobalContext globalContext);
        string GetTaskName(IGlobalContext globalContext);
        string GetTriggerVariable(IGlobalContext globalContext);
    }

    /// <summary>A variable of the trace as the generated code reads it.</summary>
    public interface ITraceMgrVariable
    {
        int GetGraphColor(IGlobalContext globalContext);
        short GetGraphType(IGlobalContext globalContext);
        float GetMinWarningArea(IGlobalContext globalContext);
        int GetMinColor(IGlobalContext globalContext);
        bool IsActivateMinWarning(IGlobalContext globalContext);
        float GetMaxWarningArea(IGlobalContext globalContext);
        int GetMaxColor(IGlobalContext globalContext);
        bool IsActivateMaxWarning(IGlobalContext globalContext);
        string GetVariableName(IGlobalContext globalContext);
        bool IsVisible(IGlobalContext globalContext);
        bool IsDisplayVariableName(IGlobalContext globalContext);
        string GetDescriptionTextID(IGlobalContext globalContext);
    }

    public interface ITraceMgrVariable4 : ITraceMgrVariable
    {
        void SetYAxis(IAdditionalYAxis itfAdditionalYAxis, IGlobalContext globalContext);
        IAdditionalYAxis GetYAxis(IGlobalContext globalContext);
    }

    public interface ITraceMgrVariable5 : ITraceMgrVariable4
    {
        short GetLineStyle(IGlobalContext globalContext);
        short GetLineWidth(IGlobalContext globalContext);
        void SetLineStyle(short sLineStyle);
        void SetLineWidth(short sLineWidth);
    }

    public interface ITraceMgrVariable6 : ITraceMgrVariable5
    {
        void SetVisibility(bool xVisible, IGlobalContext globalContext);
    }

    public interface ITraceMgrVariable7 : ITraceMgrVariable6
    {
        short GetCurveFillingAlpha(IGlobalContext globalContext);
        int GetCurveFillingColor(IGlobalContext globalContext);
        short GetCurveFillingType(IGlobalContext globalContext);
        short GetCurveType(IGlobalContext globalContext);
        IVisuStructTraceGradientColor GetCurveFillingGradient(IGlobalContext globalContext);
        void SetCurveFillingAlpha(short iValue, IGlobalContext globalContext);
        void SetCurveFillingColor(int diValue, IGlobalContext globalContext);
        void SetCurveFillingType(short eValue, IGlobalContext globalContext);
        void SetCurveType(short eValue, IGlobalContext globalContext);
    }

    public interface ITraceMgrVariable8 : ITraceMgrVariable7
    {
        IVisuStructTraceGradientColor GetCurveFillingGradient2(IGlobalContext globalContext);
        void SetCurveFillingGradient2(IVisuStructTraceGradientColor itfGrad, IGlobalContext globalContext);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable
{
    // The alarm table's data sources as the generated code reads them; written from 670's meta object stubs and value
    // bundle, which implement them (the members by their regions), and their callers.

    /// <summary>A value with its IEC type (the type's number as the alarm table's conversion knows it).</summary>
    public interface ITypedValue
    {
        object GetValue(IGlobalContext globalContext);

        long GetType(IGlobalContext globalContext);
    }

    /// <summary>A typed value that is set from the raw bytes the alarm manager sends.</summary>
    public interface ITypedValue2 : ITypedValue
    {
        void SetRawValue(short[] pabyValue, long eTypeToSet, IGlobalContext globalContext);
    }

    /// <summary>One alarm as a row of the alarm table or banner.</summary>
    public interface IAlarmMetaObjectStub
    {
        void SetState(short sState);
        long GetID(IGlobalContext globalcontext);
        string GetAlarmGroup(IGlobalContext globalcontext);
        short GetState(IGlobalContext globalcontext);
        void SetAcknowledge(bool bAcknowledgeMultiple, IGlobalContext globalcontext);
        long GetChecksum(IGlobalContext globalcontext);
        ITypedValue GetCurrentValue(IGlobalContext globalcontext);
        ITypedValue GetTriggerValue(IGlobalContext globalcontext);
        ITypedValue GetLatchVar1Value(IGlobalContext globalcontext);
        ITypedValue GetLatchVar2Value(IGlobalContext globalcontext);
        long GetTimestampLast(IGlobalContext globalcontext);
        long GetTimestampAcknowledge(IGlobalContext globalcontext);
        long GetTimestampActive(IGlobalContext globalcontext);
        long GetTimestampInactive(IGlobalContext globalcontext);
    }

    public interface IAlarmMetaObjectStub3 : IAlarmMetaObjectStub
    {
    }

    /// <summary>A row that spans several lines of the table.</summary>
    public interface IAlarmMetaObjectStubSupportsRowSpan
    {
        bool __setRowSpan(short rowspan, IGlobalContext globalContext);
        short __getRowSpan(IGlobalContext globalContext);
    }

    public interface IAlarmMetaObjectStubSupportsMultiline : IAlarmMetaObjectStubSupportsRowSpan
    {
    }

    /// <summary>The latch variables of an alarm beyond the first two, by their number.</summary>
    public interface IAlarmMetaObjectStubSupportsAdditionalLatchVariables
    {
        ITypedValue2 GetLatchVarValue(short iWhichLatchVar, IGlobalContext globalContext);
        short GetCountLatchVariables(IGlobalContext globalContext);
        void SetLatchVarValue(short iWhichLatchVar, ITypedValue itfTypedValueLatchVar, IGlobalContext globalContext);
    }

    public interface IAlarmMetaObjectStubSupportsAdditionalLatchVariables2 : IAlarmMetaObjectStubSupportsAdditionalLatchVariables
    {
    }

    /// <summary>The latch variables an alarm of the alarm storage keeps, and their reset.</summary>
    public interface IAlarmAdditionalLatchVariables
    {
        short GetCountLatchVariables(IGlobalContext globalContext);
        ITypedValue2 GetLatchVarValue(short iWhichLatchVar, IGlobalContext globalContext);
        void SetLatchVarValue(short iWhichLatchVar, ITypedValue itfTypedValueLatchVar, IGlobalContext globalContext);
        void ResetAllLatchVarValues();
    }

    /// <summary>An alarm read from the alarm storage: the alarm manager's service client sets what it reads.</summary>
    public interface IAlarmStorageMetaObjectStub : IAlarmMetaObjectStub
    {
        void SetTimestampLast(long lTimestamp);
        void SetTimestampAcknowledge(long lTimestamp);
        void SetTimestampActive(long lTimestamp);
        void SetTimestampInactive(long lTimestamp);
        void SetID(long uiId);
        void SetAlarmGroup(string stId);
        void SetTriggerValue(ITypedValue value);
        void SetLatchVar1Value(ITypedValue value);
        void SetLatchVar2Value(ITypedValue value);
    }

    public interface IAlarmStorageMetaObjectStub2 : IAlarmStorageMetaObjectStub
    {
    }

    // The alarm table's and banner's call structures, data blocks, display options, the generated code's factory and
    // global context members, and the alarm manager's service client: written from 670's alarm table and banner calls and
    // 670's AlarmManagerServiceClient, which implements the client (the members they call, by their IEC names).

    /// <summary>The rows (alarms) the table shows: the active alarms or those read from the alarm storage.</summary>
    public interface IAlarmDataBlock2
    {
        void SetActiveAlarms(IAlarmMetaObjectStub[] activeAlarms, IGlobalContext globalContext);
        void SetCountRows(short iCountRows, IGlobalContext globalContext);
        void SetTotalCountRows(int diTotalCountRows, IGlobalContext globalContext);
        IAlarmMetaObjectStub GetAlarmMetaObjectStub(short iRow, short iColumn, IGlobalContext globalContext);
    }

    /// <summary>The call structure of the alarm table and banner: the call type and what goes to and comes from it.</summary>
    public interface IVisuStructAlarmTableElementCallParam3
    {
        short Get_icalltype();
        bool Get_binhistorymode();
        short Get_imaxrowstoread();
        short Get_irowstoskip();
        short Get_itypeofdata();
        IAlarmMetaObjectStub3 Get_alarmmetaobjectstub();
        bool Get_browidvalid();
        void Set_browidvalid(bool bRowIdValid);
        int Get_dirowid();
        void Set_dirowid(int diRowId);
        void Set_alarmdatablock(IAlarmDataBlock2 alarmDataBlock);
        void Set_dialarmstatetransitioncounter(int diAlarmStateTransitionCounter);
        void Set_dialarmstoragecounter(int diAlarmStorageCounter);
        void Set_dicountrowsinalarmstorage(int diCountRowsInAlarmStorage);
        void Set_pstdata(char[] pstData);
        void Set_pdisplayoptions(IVisuStructAlarmDisplayOptions pDisplayOptions);
    }

    public interface IVisuStructAlarmTableElementCallParam4 : IVisuStructAlarmTableElementCallParam3
    {
        void Set_itfstringapproxmeasurer(PELTELOR.ElreVia.VisuGenerated.IStringApproxMeasurer itfStringApproxMeasurer);
        void Set_pausirowspans(short[] pausiRowSpans);
        void Set_icountrowspans(short iCountRowSpans);
    }

    public interface IVisuStructAlarmTableElementCallParam5 : IVisuStructAlarmTableElementCallParam4
    {
        IVisuStructAlarmElementCallError Get_error();
    }

    public interface IVisuStructAlarmTableElementCallParam6 : IVisuStructAlarmTableElementCallParam5
    {
        void Set_ecandeterminealarmstorageonplc(short eCanDetermineAlarmStorageOnPlc);
        void Set_xexistsalarmstorageonplc(bool xExistsAlarmStorageOnPlc);
    }

    /// <summary>The error the alarm table shows (its error code).</summary>
    public interface IVisuStructAlarmElementCallError
    {
        void Set_udierrcode(long udiErrCode);
    }

    /// <summary>How a row of an alarm class in a state is drawn: font, colours, image.</summary>
    public interface IVisuStructAlarmDisplayOptions
    {
        void Set_fontname(string stFontName);
        void Set_fontheight(short iFontHeight);
        void Set_fontflags(int diFontFlags);
        void Set_fontcolor(int diFontColor);
        void Set_backgroundcolor(int diBackgroundColor);
        void Set_stimageid(string stImageId);
        void Set_btransparent(bool bTransparent);
        void Set_transparentcolor(int diTransparentColor);
    }

    /// <summary>The generated code's factory of the alarm table's IEC objects.</summary>
    public interface IGeneratedAlarmTableAssemblyObjectFactory2
    {
        StringUtils.ICharBufferString CreateICharBufferString(int diLength, int diSize, IGlobalContext globalContext);
        IVisuStructAlarmDisplayOptions CreateIVisuStructAlarmDisplayOptions(IGlobalContext globalContext);
    }

    /// <summary>The visualization's global context as the alarm table uses it.</summary>
    public interface IVisuGlobalContextAlarmTableAccess2
    {
    }

    public interface IVisuGlobalContextAlarmTableAccess3 : IVisuGlobalContextAlarmTableAccess2
    {
        /// <summary>Replaces the alarm placeholders (the message among them) of a text line for an alarm.</summary>
        void ReplaceAlarmPlaceholdersConverted(
            StringUtils.ICharBufferString messageCharBufferString,
            StringUtils.ICharBufferString textLineCharBufferString,
            IAlarmMetaObjectStub3 alarmMetaObjectStub,
            char[] textLine,
            string stMessageIdentifier,
            short usiPriority,
            string stAlarmClassName,
            IGlobalContext globalContext);
    }

    /// <summary>The alarm manager's online service client: reads the alarm storage of the controller.</summary>
    public interface IAlarmManagerServiceClient2
    {
        void Initialize(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice,
            PELTELOR.ElreVia.VisualElem.IAlarmTableComplexElementDelegate alarmTableComplexElementDelegate,
            PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit alarmManagerToolkit,
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosAppl,
            PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager visuMessageManager);

        int GetCount(IAlarmDataBlock2 alarmDataBlock, IGlobalContext globalContext);

        void GetAlarms(IVisuStructAlarmTableElementCallParam3 alarmTableElementCallParam,
            IAlarmDataBlock2 alarmDataBlock,
            System.Collections.Generic.Dictionary<uint, PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupObject> htAlarmGroups,
            IGlobalContext globalContext);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.StringUtils
{
    /// <summary>An IEC string buffer of the generated code.</summary>
    public interface ICharBufferString
    {
        void InitConverted(char[] buffer, int diLength, IGlobalContext globalContext);
        char[] AsWString(IGlobalContext globalContext);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.XYChart
{
    /// <summary>Measures a text of the XY chart for wrapping (the XY chart call hands 670's XYChartStringApproxMeasure to
    /// its call structure): the text as it is drawn, its width, height and lines through the wrappers.</summary>
    public interface IXYChartStringApproxMeasure
    {
        char[] XYChartMeasureStringApproximately(short[] pabyCharWidths, char[] pbyString, bool xWstring, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, ShortWrapper iLength, ShortWrapper iHeight, ShortWrapper iCountLines, IGlobalContext globalContext);
    }

    // The XY chart's structures of the visu library: 670's data providers keep and hand them out, the XY chart call
    // fills them from the element's property packet (the members it sets).

    /// <summary>What the generated code asks of the XY chart call (its call structure's call type): the chart's
    /// structures and data provider, or the variables of a curve's data.</summary>
    public enum EXYElementCalltype
    {
        ExyEcInitialize = 0,
        ExyEcDataCurve = 1,
    }

    /// <summary>The XY chart call's answer in its call structure.</summary>
    public enum EXYElementCallErrors
    {
        ExyEcErrorOK = 0,
        ExyEcErrorInvalidParameter = 1,
    }

    /// <summary>The XY chart call's call structure: the call type and curve position it is called with, the error it
    /// answers and the data provider, string measurer and curve data it hands to the generated code.</summary>
    public interface IXYChartStructElementCallParam
    {
        short Get_icalltype();
        short Get_icurve();
        int Get_diarraypos();
        short Get_ierror();
        void Set_ierror(short iError);
        void Set_itfdataprovider(IXYChartDataProvider itfDataProvider);
        void Set_itfstringapproxmeasurer(IXYChartStringApproxMeasure itfStringApproxMeasurer);
        void Set_itfxdata(IXYChartGenericVariable itfXData);
        void Set_itfydata(IXYChartGenericVariable itfYData);
    }

    /// <summary>Creates the XY chart's structures in the generated code.</summary>
    public interface IGeneratedXYChartAssemblyObjectFactory
    {
        IXYChartVisuStruct CreateIXYChartVisuStruct(IGlobalContext globalContext);
        IXYChartVisuStructAxis CreateIXYChartVisuStructAxis(IGlobalContext globalContext);
        IXYChartVisuStructCurve CreateIXYChartVisuStructCurve(IGlobalContext globalContext);
        IXYChartVisuStructLevelLine CreateIXYChartVisuStructLevelLine(IGlobalContext globalContext);
        IXYChartFont CreateIXYChartFont(IGlobalContext globalContext);
        IXYChartStructWorkingDataAxis CreateIXYChartStructWorkingDataAxis(IGlobalContext globalContext);
        IXYChartStructWorkingDataCurve CreateIXYChartStructWorkingDataCurve(IGlobalContext globalContext);
    }

    /// <summary>A colour gradient of the XY chart's background or an axis's background.</summary>
    public interface IXYChartVisuStructGradient
    {
        void Set_dicolor1(int diColor1);
        void Set_btranspcolor1(short bTranspColor1);
        void Set_dicolor2(int diColor2);
        void Set_btranspcolor2(short bTranspColor2);
        void Set_iangle(short iAngle);
        void Set_icenterx(short iCenterX);
        void Set_icentery(short iCenterY);
        void Set_egradienttype(short eGradientType);
        void Set_xusetwocolors(bool xUseTwoColors);
        void Set_dwcolorbrightness(int dwColorBrightness);
    }

    /// <summary>The chart: background, zero line, cursors, grid and the focused curve.</summary>
    public interface IXYChartVisuStruct
    {
        void Set_ebackgroundtype(short eBackgroundType);
        void Set_dicolorbg(int diColorBg);
        void Set_btranspbg(short bTranspBg);
        void Set_dicolorsecondbg(int diColorSecondBg);
        IXYChartVisuStructGradient Get_bggradient();
        void Set_bggradient(IXYChartVisuStructGradient bgGradient);
        void Set_wsipimage(string wsIpImage);
        void Set_eimgstyle(short eImgStyle);
        void Set_diimgtranspcolor(int diImgTranspColor);
        void Set_ezline(short eZLine);
        void Set_ezlinestyle(short eZLineStyle);
        void Set_izlinewidth(short iZLineWidth);
        void Set_dizlinecolor(int diZLineColor);
        void Set_ecursor(short eCursor);
        void Set_ecursortype(short eCursorType);
        void Set_ecursorstylem(short eCursorStyleM);
        void Set_dicursorcolorm(int diCursorColorM);
        void Set_ecursorstyles(short eCursorStyleS);
        void Set_dicursorcolors(int diCursorColorS);
        void Set_egrid(short eGrid);
        void Set_eglinestyle(short eGLineStyle);
        void Set_digcolor(int diGColor);
        void Set_wsfocus(string wsFocus);
    }

    /// <summary>An axis: name, limits, position, colours, background, options, image and label.</summary>
    public interface IXYChartVisuStructAxis
    {
        void Set_wsaxname(string wsAxName);
        void Set_rmin(float rMin);
        void Set_rmax(float rMax);
        void Set_eposition(short ePosition);
        void Set_xautoscale(bool xAutoscale);
        void Set_dicolor(int diColor);
        void Set_ebackgroundtype(short eBackgroundType);
        void Set_dicolorbg(int diColorBg);
        void Set_btranspbg(short bTranspBg);
        IXYChartVisuStructGradient Get_bggradient();
        void Set_bggradient(IXYChartVisuStructGradient bgGradient);
        void Set_dwflags(int dwFlags);
        void Set_wsipimage(string wsIpImage);
        void Set_eimgstyle(short eImgStyle);
        void Set_diimgtranspcolor(int diImgTranspColor);
        void Set_wstllabel(string wsTlLabel);
        void Set_irotationlb(short iRotationLb);
    }

    /// <summary>Also the rotation and replacement text of the axis's numbers.</summary>
    public interface IXYChartVisuStructAxis2 : IXYChartVisuStructAxis
    {
        void Set_rnumrotationangle(float rNumRotationAngle);
        void Set_xnumrotationaligntomark(bool xNumRotationAlignToMark);
        void Set_wstlnumberreplace(string wsTlNumberReplace);
    }

    /// <summary>A curve: its name and the axis it is drawn on.</summary>
    public interface IXYChartVisuStructCurve
    {
        void Set_wscvname(string wsCvName);
        void Set_wsaxattach(string wsAxAttach);
    }

    /// <summary>A level line of an axis: value, line and label.</summary>
    public interface IXYChartVisuStructLevelLine
    {
        void Set_xenable(bool xEnable);
        void Set_rvalue(float rValue);
        void Set_elinestyle(short eLineStyle);
        void Set_ilinewidth(short iLineWidth);
        void Set_dicolor(int diColor);
        void Set_wstllabel(string wsTlLabel);
        void Set_irotationlb(short iRotationLb);
        void Set_eposition(short ePosition);
    }

    /// <summary>A label font: name, height, style flags and colour.</summary>
    public interface IXYChartFont
    {
        void Set_name(string stName);
        void Set_height(short iHeight);
        void Set_flags(int dwFlags);
        void Set_color(int diColor);
    }

    public interface IXYChartStructWorkingDataAxis { }

    public interface IXYChartStructWorkingDataCurve { }

    /// <summary>A value of the XY chart (a variable or a constant) as the generated code reads and sets it.</summary>
    public interface IXYChartGenericVariable
    {
        bool GetValueBOOL(IGlobalContext GlobalContext);
        float GetValueREAL(IGlobalContext GlobalContext);
        long GetValueUDINT(IGlobalContext GlobalContext);
        void SetValueREAL(float rValue, IGlobalContext GlobalContext);
    }

    public interface IXYChartGenericVariable2 : IXYChartGenericVariable
    {
        long GetValueDINT(IGlobalContext GlobalContext);
        void SetValueDINT(long diValue, IGlobalContext GlobalContext);
    }

    /// <summary>The data of one curve.</summary>
    public interface IXYChartDataProviderCurve
    {
        float GetDataXUnchecked(int diPos, IGlobalContext globalContext);
        float GetDataYUnchecked(int diPos, IGlobalContext globalContext);
        IXYChartGenericVariable GetFirstDataXItf(IGlobalContext globalContext);
        IXYChartGenericVariable GetFirstDataYItf(IGlobalContext globalContext);
        int GetLowerBorder(short iDataForAx, IGlobalContext globalContext);
        long GetRawDataXUnchecked(int diPos, IGlobalContext globalContext);
        long GetRawDataYUnchecked(int diPos, IGlobalContext globalContext);
        int GetUpperBorder(short iDataForAx, IGlobalContext globalContext);
        IXYChartGenericVariable GetVariableItf(short eWhich, IGlobalContext globalContext);
    }

    /// <summary>The variables of one axis.</summary>
    public interface IXYChartDataProviderAxis
    {
        IXYChartGenericVariable2 GetVariableItf(short eWhich, IGlobalContext globalContext);
    }

    /// <summary>The XY chart's data as the generated code reads it: its structure, axes, curves, level lines and fonts
    /// by their numbers (670's XYChartDataProvider, which the XY chart call fills).</summary>
    public interface IXYChartDataProvider
    {
        IXYChartDataProviderCurve GetDataProviderCurve(short iWhich, IGlobalContext globalContext);
        short GetNumberOfAxes(IGlobalContext GlobalContext);
        short GetNumberOfCurves(IGlobalContext globalContext);
        IXYChartVisuStructAxis GetPntAxis(short iWhich, IGlobalContext globalContext);
        IXYChartVisuStructCurve GetPntCurve(short iWhich, IGlobalContext globalContext);
        IXYChartVisuStruct GetPntData(IGlobalContext GlobalContext);
        IXYChartStructWorkingDataAxis GetPntWorkingDataAxis(short iWhich, IGlobalContext globalContext);
        IXYChartStructWorkingDataCurve GetPntWorkingDataCurve(short iWhich, IGlobalContext globalContext);
        short GetUpdateType(IGlobalContext globalContext);
        IXYChartGenericVariable GetVariableItf(short eWhich, IGlobalContext globalContext);
        bool IsAxisVarLocal(short iWhich, IGlobalContext globalContext);
        bool IsCurveVarLocal(short iWhich, IGlobalContext globalContext);
        bool IsElementVarLocal(IGlobalContext globalContext);
        IXYChartFont GetAxisFontLabel(short iWhich, IGlobalContext GlobalContext);
        IXYChartVisuStructLevelLine GetLineLevelStruct(short iWhichAx, short iWhichLv, IGlobalContext GlobalContext);
        IXYChartFont GetLineLevelFont(short iWhichAx, short iWhichLv, IGlobalContext GlobalContext);
    }

    /// <summary>Also gives the variables of each axis.</summary>
    public interface IXYChartDataProvider2 : IXYChartDataProvider
    {
        IXYChartDataProviderAxis GetDataProviderAxis(short iWhich, IGlobalContext globalContext);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.Trace
{
    using PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot;

    // The trace element's call structures (VISU_STRUCT_ELEMENT_CALL_PARAM_TRACE), object factory and helpers, as the
    // trace and trend calls call them.

    /// <summary>The error a call reports to the generated code.</summary>
    public interface IVisuStructElementCallError
    {
        void Set_udierrcode(long udiErrCode);
    }

    public interface IVisuStructElementCallParamTrace2
    {
        IVisuStructElementCallError Get_error();
    }

    public interface IVisuStructElementCallParamTrace3 : IVisuStructElementCallParamTrace2
    {
        short Get_icalltype();
        bool Get_xvisualizationonline();
        IVisuFbConfigurationHelper Get_itfvisufbconfigurationhelper();
        long Get_dwvariableindex();
        void Set_svalue(char[] sValue);
        bool Get_xtriggertimestampvalue();
        long Get_dwtimestamp();
        void Set_dwtimestamp(long dwTimestamp);
        void Set_itferrorcontainer(IErrorContainer itfErrorContainer);
        string Get_sfilename();
    }

    public interface IVisuStructElementCallParamTrace4 : IVisuStructElementCallParamTrace3
    {
        void Set_itfstringapproxmeasurer(PELTELOR.ElreVia.VisuGenerated.IStringApproxMeasurer itfMeasurer);
        void Set_uditracestate(long udiTraceState);
        void Set_uditriggerstate(long udiTriggerState);
    }

    /// <summary>The trend's call structure: the stored range, the packet and variables shown, and the values read.</summary>
    public interface IVisuStructElementCallParamTrace5 : IVisuStructElementCallParamTrace4
    {
        short Get_ecomplexelementcallstate();
        void Set_ecomplexelementcallstate(short eState);
        void Set_icountvariables(short iCountVariables);
        void Set_itftracemgrpacket(ITraceMgrPacket itfPacket);
        void Set_paitftracemgrvariables(ITraceMgrVariable[] paItfVariables);
        void Set_paxrelevantvariables(bool[] paxRelevantVariables);
        void Set_parvalues(float[] parValues);
        long Get_litimestamp();
        long Get_litimestampfrom();
        void Set_litimestampfrom(long liTimestamp);
        long Get_litimestampto();
        void Set_litimestampto(long liTimestamp);
        long Get_liabspacketstarttime();
        void Set_liabspacketstarttime(long liTimestamp);
    }

    public interface IVisuStructElementCallParamTrace6 : IVisuStructElementCallParamTrace5
    {
        void Set_dwmintimestamp(long dwTimestamp);
        void Set_dwmaxtimestamp(long dwTimestamp);
    }

    public interface IVisuStructElementCallParamTrace7 : IVisuStructElementCallParamTrace6
    {
        void Set_icountdatapoints(short iCountDatapoints);
    }

    public interface IVisuStructElementCallParamTrace8 : IVisuStructElementCallParamTrace7
    {
        void Set_xvariablevisible(bool xVisible);
    }

    public interface IVisuStructElementCallParamTrace9 : IVisuStructElementCallParamTrace8
    {
        short Get_ixposition();
        long Get_dwfirstcolor();
        long Get_dwsecondcolor();
        char[] Get_psformatstring();
    }

    /// <summary>Creates the plot's parts for the trace call (the generated assembly's object factory).</summary>
    public interface IGeneratedTraceAssemblyObjectFactory3
    {
        IVisuTracePlotData CreateIVisuTracePlotData(IGlobalContext globalContext);
        IAxisScaler CreateIAxisScaler(IAxisSettings axisSettingsX, IAxisSettings axisSettingsY, IGlobalContext globalContext);
        IVisuFbOnlineHelper CreateIVisuFbOnlineHelper(IGlobalContext globalContext);
        IVisuStructInterval CreateIVisuStructInterval(float rMin, float rMax, IGlobalContext globalContext);
        IVisuStructPlotDiagramConfig CreateIVisuStructPlotDiagramConfig(long dwBackgroundColor, long dwBackgroundColorSelected, bool xUseBackgroundColor, IGlobalContext globalContext);
    }

    public interface IGeneratedTraceAssemblyObjectFactory4 : IGeneratedTraceAssemblyObjectFactory3
    {
        IVisuTracePlotData2 CreateIVisuTracePlotData2(IGlobalContext globalContext);
        IAxisScaler CreateIAxisScaler2(IAxisSettings axisSettingsX, IAxisSettings axisSettingsY, IGlobalContext globalContext);
        IPlotAxis3 CreateIPlotAxis3(IGlobalContext globalContext);
        IAxisValueFormatter2 CreateIAxisValueFormatter2(IGlobalContext globalContext);
        IVisuFbOnlineHelper2 CreateIVisuFbOnlineHelper2(IGlobalContext globalContext);
    }

    /// <summary>Scales the plot to the data read online.</summary>
    public interface IVisuFbOnlineHelper
    {
        void UpdatePlotScales(IAxisSettings axisSettingsXConf, IAxisSettings axisSettingsXRun, long udiBufferPerVariable, IVisuTracePlotData[] paPlotData, short iCountPlotData, IVisuFbFPlot itfPlot, IGlobalContext globalContext);
    }

    public interface IVisuFbOnlineHelper2 : IVisuFbOnlineHelper
    {
        float GetNullValue(IGlobalContext globalContext);
        void UpdateTrendPlotScales(long liFrom, long liTo, IAxisSettings axisSettingsXRun, IVisuFbFPlot itfPlot, IGlobalContext globalContext);
    }

    /// <summary>Turns the trace's settings into the plot's configuration structures.</summary>
    public interface IVisuFbConfigurationHelper
    {
        IVisuStructPlotAxisConfig ConvertAxisSettings(IAxisSettings axisSettings, short sAxisType, bool xUpdateScaleOnDemand, IGlobalContext globalContext);
        IVisuStructPlotConfig FillVisuStructPlotConfig(ITraceMgrVariable itfVariable, IGlobalContext globalContext);
    }

    public interface IVisuFbConfigurationHelper2 : IVisuFbConfigurationHelper
    {
        IVisuStructPlotAxisConfig ConvertAxisSettings2(IAxisSettings axisSettings, short sAxisType, bool xMicroseconds, IAxisValueFormatter itfFormatter, IGlobalContext globalContext);
    }

    /// <summary>The samples of one traced variable as the plot draws them.</summary>
    public interface IVisuTracePlotData
    {
        void Initialize(long udiBufferEntries, IGlobalContext globalContext);
        void SetTimestamp(int iIndex, float rTimestamp, IGlobalContext globalContext);
        void SetYValue(int iIndex, float rValue, IGlobalContext globalContext);
        void SetLastUsedIndex(int iIndex, IGlobalContext globalContext);
    }

    public interface IVisuTracePlotData2 : IVisuTracePlotData
    {
        void AddSample(long liTimestamp, float rValue, IGlobalContext globalContext);
        long GetDataPointX(int iIndex, IGlobalContext globalContext);
        float GetDataPointY(int iIndex, IGlobalContext globalContext);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.FPlot
{
    using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

    // The plot function block of the visualization library (FPlot) and its parts and structures, as the trace and trend
    // calls call them.

    public interface IVisuFbFPlot
    {
        void BeginUpdate(IGlobalContext globalContext);
        void EndUpdate(IGlobalContext globalContext);
        void SetCommonDiagramConfig(IVisuStructPlotDiagramConfig config, IGlobalContext globalContext);
        void SetCommonXAxisConfig(IVisuStructPlotAxisConfig config, IGlobalContext globalContext);
        void SetCommonYAxisConfig(IVisuStructPlotAxisConfig config, IGlobalContext globalContext);
        void ChangeScaler(IAxisScaler itfScaler, IGlobalContext globalContext);
        void RemoveAllPlots(IGlobalContext globalContext);
        void AddPlot(IPlotAxis itfAxisY, IPlotDiagram itfDiagram, IPlot itfPlot, IVisuStructPlotConfig config, IGlobalContext globalContext);
        IPlotAxis GetAxisX(IGlobalContext globalContext);
        IDisplayDriver GetDisplayDriver(IGlobalContext globalContext);
    }

    public interface IVisuFbFPlot2 : IVisuFbFPlot
    {
        void SetAxisX(IPlotAxis itfAxis, short iLinesPerTick, IGlobalContext globalContext);
    }

    /// <summary>The plot with additional y axes.</summary>
    public interface IVisuFbFPlot3 : IVisuFbFPlot2
    {
        void RemoveAdditionalYAxes(IGlobalContext globalContext);
        void AddYAxis(IPlotAxis itfAxis, IGlobalContext globalContext);
        IAdditionalYAxis GetAxisYCommon(IGlobalContext globalContext);
        void AssignPlotsToAdditionalYAxes(ITraceMgrVariable[] paItfVariables, IPlot[] paItfPlots, short iCountPlots, IGlobalContext globalContext);
        void SetAdditionalYAxisObserver(IAdditionalYAxisObserver itfObserver, IGlobalContext globalContext);
        void SetDrawBackground(bool xDrawBackground, long dwFirstColor, long dwSecondColor, IGlobalContext globalContext);
    }

    public interface IVisuFbFPlot4 : IVisuFbFPlot3
    {
        void SetFrameSize(short iFrameSize, IGlobalContext globalContext);
    }

    public interface IPlot
    {
        void Initialize(IVisuStructPlotConfig config, IDisplayDriver itfDisplayDriver, IGlobalContext globalContext);
    }

    public interface IPlot2 : IPlot
    {
        void SetVisible(bool xVisible, IGlobalContext globalContext);
    }

    public interface IPlot3 : IPlot2
    {
        void SetYAxis(IAdditionalYAxis itfAxis, IGlobalContext globalContext);
    }

    public interface IPlotAxis
    {
        void Initialize2(IVisuStructPlotAxisConfig config, IDisplayDriver itfDisplayDriver, IGlobalContext globalContext);
        void SetConfig(IVisuStructPlotAxisConfig config, IGlobalContext globalContext);
        void SetRange(IVisuStructInterval interval, IGlobalContext globalContext);
    }

    public interface IPlotAxis3 : IPlotAxis
    {
        void SetAxisValueFormatter(IAxisValueFormatter itfFormatter, IGlobalContext globalContext);
    }

    public interface IPlotDiagram
    {
        void Initialize(IVisuStructPlotDiagramConfig config, IPlotAxis itfAxisX, IPlotAxis itfAxisY, IDisplayDriver itfDisplayDriver, IGlobalContext globalContext);
    }

    public interface IPlotData
    {
        int GetCount(IGlobalContext globalContext);
    }

    public interface IAxisScaler { }

    public interface IAxisScalerSupportsMultipleYAxes
    {
        void SetAdditionalYAxes(IPlotAxis[] paItfAxes, IAxisSettings[] paItfSettings, short iCountAxes, IGlobalContext globalContext);
    }

    public interface IAxisValueFormatter { }

    public interface IAxisValueFormatter2 : IAxisValueFormatter { }

    /// <summary>Formats the trend's time axis.</summary>
    public interface ITrendTimeAxisValueFormatter : IAxisValueFormatter
    {
        void SetAbsoluteTimestamps(bool xAbsolute, IGlobalContext globalContext);
        void SetMicroseconds(bool xMicroseconds, IGlobalContext globalContext);
    }

    public interface ITrendTimeAxisValueFormatter2 : ITrendTimeAxisValueFormatter
    {
        void SetDateTimeFormattingOptions(bool xTwoLines, bool xCompactTimestamps, string sDatePattern, string sTimePattern, IGlobalContext globalContext);
    }

    public interface IDisplayDriver { }
    public interface IVisuStructInterval { }
    public interface IVisuStructPlotAxisConfig { }
    public interface IVisuStructPlotDiagramConfig { }

    public interface IVisuStructPlotConfig
    {
        void Set_m_plotdata(IPlotData itfPlotData);
    }
}

namespace PELTELOR.ElreVia.VisuInterfaceExtensions.Trace
{
    using PELTELOR.ElreVia.VisuGenerated;

    // The IEC plot library's function blocks and structures, as the older trace call (670's Obsolete
    // TraceComplexElementCall) creates and fills them from a trace record's plot library settings.

    /// <summary>The call type values of the trace's generated code.</summary>
    public interface IVisuGlobalContextTraceAccess
    {
        short GetElementCallFindTimestampPositionValue();
        short GetElementCallGetVariableNameValue();
        short GetElementCallGetVariableValueValue();
    }

    /// <summary>The style bits of a font as the visualization's font structure holds them (those of 670's
    /// TraceComplexElementCall2.GetFontFlags).</summary>
    public enum eLOGFONTFlags
    {
        FontItalic = 1,
        FontBold = 2,
        FontUnderline = 4,
        FontStrikeout = 8
    }

    public interface IGeneratedTraceAssemblyObjectFactory
    {
        ISubDivisionConfigVector CreateISubDivisionConfigVector(IGlobalContext globalContext);
        IStringVector CreateIStringVector(IGlobalContext globalContext);
        IRealVector CreateIRealVector(IGlobalContext globalContext);
        IVisuStructElementPen CreateIVisuStructElementPen(short sWidth, IVisuStructColors colors, IVisuStructElementLook look, IGlobalContext globalContext);
        IVisu_FbSubDivisionConfig CreateIVisu_FbSubDivisionConfig(IVisuStructPoint direction, IVisuStructElementPen penGrid, short sLengthArrow, float fDivision, float fDistance, short sLabelAlignment, short sLabelType, IVisuStructFont fontLabels, IVisuStructColors colorsLabels, IVisuStructTextProperties textProperties, bool bShowGrid, IVisuStructElementPen pen, IGlobalContext globalContext);
        IVisu_FbAxisSystemConfig CreateIVisu_FbAxisSystemConfig(IRealVector frontiersX, IRealVector frontiersY, IVisuStructPoint position, IVisuStructPoint direction, ISubDivisionConfigVector subDivisionsX, ISubDivisionConfigVector subDivisionsY, short sForceFrontier, IVisuStructElementLook look, short sArrowPaint, short sLengthArrow, IStringVector descriptionX, IStringVector descriptionY, short sLabelXStyle, short sLabelYStyle, IVisuStructFont fontDescriptionX, IVisuStructFont fontDescriptionY, IGlobalContext globalContext);
        IVisu_FbAxisSystem CreateIVisu_FbAxisSystem(bool bInit, IVisu_FbAxisSystemConfig config, IGlobalContext globalContext);
        IVisu_FbGraphTypeConfig CreateIVisu_FbGraphTypeConfig(short sType, string stTypeName, IVisuStructElementPen pen, short sLabeled, bool bActivateMaximumWarning, bool bActivateMinimumWarning, float fMaximumWarning, float fMinimumWarning, IVisuStructElementPen penWarning, IGlobalContext globalContext);
        IVisu_FbLineGraph CreateIVisu_FbLineGraph(IGlobalContext globalContext);
    }

    public interface IGeneratedTraceAssemblyObjectFactory2 : IGeneratedTraceAssemblyObjectFactory
    {
        IRealVector2Dim CreateIRealVector2Dim(IGlobalContext globalContext);
    }

    /// <summary>The plot library's function block.</summary>
    public interface IVisu_FbPlotLib
    {
        void __setBindAllAxisX(bool bValue, IGlobalContext globalContext);
        void __setSelected(bool bValue, IGlobalContext globalContext);
        void __setBackColor(IVisuStructColors colors, IGlobalContext globalContext);
        void __setBackColorOnSelection(IVisuStructColors colors, IGlobalContext globalContext);
        void __setVisibleEx(bool bValue, IGlobalContext globalContext);
        void __setAppearanceName(string stValue, IGlobalContext globalContext);
        void __setInitialized(bool bValue, IGlobalContext globalContext);
        void __setOnline(bool bValue, IGlobalContext globalContext);
        void AddAxis(IVisu_FbAxisSystem axis, IGlobalContext globalContext);
        void AddGraph(IVisu_FbAxisSystem axis, IVisu_FbGraphTypeConfig config, IVisu_FbLineGraph graph, IGlobalContext globalContext);
    }

    public interface IVisu_FbPlotLib2 : IVisu_FbPlotLib
    {
        void FillData(int iGraph, IRealVector2Dim xData, IRealVector2Dim yData, IGlobalContext globalContext);
    }

    public interface IVisu_FbAxisSystem
    {
        void EditProperties(IVisu_FbAxisSystemConfig config, IGlobalContext globalContext);
    }

    public interface IVisu_FbAxisSystemConfig { }

    public interface IVisu_FbSubDivisionConfig
    {
        void SetLabelFontName(string stFontName, IGlobalContext globalContext);
    }

    public interface IVisu_FbGraphTypeConfig { }

    public interface IVisu_FbLineGraph
    {
        void Initialize(IVisu_FbAxisSystem axis, IVisu_FbGraphTypeConfig config, IVisu_FbPlotLib plotLib, IGlobalContext globalContext);
    }

    public interface IVisuStructElementPen { }

    public interface ISubDivisionConfigVector
    {
        void Clear(IGlobalContext globalContext);
        void AddSubDivisionConfig(IVisu_FbSubDivisionConfig config, IGlobalContext globalContext);
    }

    public interface IStringVector
    {
        void Clear(IGlobalContext globalContext);
        void AddString(string stValue, IGlobalContext globalContext);
    }

    public interface IRealVector
    {
        void Clear(IGlobalContext globalContext);
        void AddReal(float fValue, IGlobalContext globalContext);
        void SetReal(int iIndex, float fValue, IGlobalContext globalContext);
    }

    public interface IRealVector2Dim
    {
        void AddRealVector(IRealVector vector, IGlobalContext globalContext);
        void SetReal(long lVector, int iIndex, float fValue, IGlobalContext globalContext);
    }
}
