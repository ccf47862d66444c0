using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia._PlotLib;
// The plot library's configuration classes and interfaces (383 declares them under _3S), and the online layer's trace
// packet (the record's buffer entries; the element model's packet of that name is another contract).
using _3S.ElreVia._PlotLib;
using ITraceMgrPacket = PELTELOR.ElreVia.Core.Online.ITraceMgrPacket;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    [TypeGuid("{2AA5E372-3280-420c-9910-D4225104E0B4}")]
    public class TraceElementInitialization_LT_V352 : IComplexElementInitializationProvider, IComplexElementVariableListProvider
    {
        /// <summary>
        /// Set only when the GUID resolves to an existing object whose content is an ITraceObject.
        /// The parameterless Initialize reads it to reach the record list and the parent GUID.
        /// </summary>
        private ITraceObject5 _trace;
        /// <summary>
        /// The record being displayed. It stays null when no record matches the draw space, and
        /// VariableList then returns an empty array.
        /// </summary>
        private ITraceRecord _tr;
        /// <summary>
        /// Built from the record's plot configuration table. It supplies the axes, subdivisions,
        /// graphs and colours that the init block writes into the generated code.
        /// </summary>
        private PlotLib _plPlotLib;
        /// <summary>
        /// Name given to the generated FUNCTION_BLOCK. It is stored before any validation, so the
        /// declaration can still be produced when setup fails.
        /// </summary>
        private string _stFbName;
        private bool _bImplictFbName;

        private IMetaObject _moVisu;
        private IVisualElem _visuElem;
        /// <summary>
        /// Dotted name from the init data. Its last segment is the draw space; when the trace is
        /// reached through the data server, the leading segments also give the trace path and the
        /// data source.
        /// </summary>
        private string _stName;
        /// <summary>
        /// Starts as the trace object's own name. It is replaced by the prefix of _stName when the
        /// trace is reached through the data server.
        /// </summary>
        private string _stTrace;
        private string _stDrawSpace;
        /// <summary>
        /// Prefix of every generated reference to the trace program. For example, trace "Trace1"
        /// with draw space "Rec" gives "Trace1_Rec_Visu".
        /// </summary>
        private string _stTracePrgName;
        private List<string> _lstCompileErrors = new List<string>();
        /// <summary>
        /// True when the visualization and the trace object have different parents. It drops the
        /// lock, reset and unlock calls from the generated code and enables the data-source swap
        /// handling.
        /// </summary>
        private bool _bTraceOverDataserver;

        /// <summary>
        /// Resolved from the visualization object. It provides the library-dependent type and
        /// constant names used in every generated block.
        /// </summary>
        private ILibraryIdentifiers _identifiers;

        /// <summary>
        /// Each failed check adds one message and returns at once, so this method records at most
        /// one error. The fields assigned before the first check stay set even when initialization
        /// fails.
        /// </summary>
        public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, String stFbName, bool bImplicit)
        {
            Debug.Assert(moVisu != null);
            Debug.Assert(elem != null);
            Debug.Assert(stFbName != null);
            _stFbName = stFbName;
            _bImplictFbName = bImplicit;
            
            _moVisu = moVisu;
            _visuElem = elem;
            _identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);
            
            if (initData == null)
            {
                _lstCompileErrors.Add("No data given");
                return;
            }

            if (!(initData is INameGuidObject))
            {
                _lstCompileErrors.Add("Invalid datatype");
                return;
            }

            INameGuidObject wgo = (INameGuidObject)initData;
            Guid objGuid = wgo.Guid;
            _stName = wgo.Name;
            // The draw space is the text after the last dot, e.g. "App.Trace1.Rec" gives "Rec".
            // With no dot, LastIndexOf returns -1, the start index becomes 0, and the whole name
            // is used.
            _stDrawSpace = _stName.Substring(_stName.LastIndexOf('.') + 1);
            // An empty GUID produces the same message as a GUID with no object behind it.
            if (objGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(moVisu.ProjectHandle, objGuid))
                {
                    IMetaObject moTrace = APEnvironment.ObjectMgr.GetObjectToRead(moVisu.ProjectHandle, objGuid);
                    if (moTrace.Object is ITraceObject)
                    {
                        _trace = ((ITraceObject5)moTrace.Object);
                        _stTrace = _trace.MetaObject.Name;
                        // Record selection runs only after the trace object is known, because it
                        // reads _trace.
                        Initialize();
                        return;
                    }
                    _lstCompileErrors.Add("Invalid object configured");
                    return;
                }
                _lstCompileErrors.Add("Configured Trace object is not existing");
                return;
            }
            _lstCompileErrors.Add("Configured Trace object is not existing");
        }
		
        /// <summary>
        /// An ITraceObject6 has a single Record, which is taken regardless of the draw-space name.
        /// Otherwise the record list is scanned by name; the loop does not break, so among
        /// duplicate names the last match wins.
        /// </summary>
        public void Initialize()
        {
            ITraceRecordList trl;

            if (_trace is ITraceObject6)
            {
                _tr = (_trace as ITraceObject6).Record;
            }
            else
            {
                trl = _trace.RecordList;
                for (int i = 0; i < trl.Count; i++)
                {
                    if (trl[i].stRecordName.Equals(_stDrawSpace))
                    {
                        _tr = trl[i];
                    }
                }
            }

            // Returning here leaves _plPlotLib and _stTracePrgName null. The implementation
            // generator never reaches code that uses them, because it returns early on any error.
            if (_tr == null)
            {
                _lstCompileErrors.Add("Unknown drawspace name");
                return;
            }

            var newTrace = _tr as ITraceRecord4;
            // Records that implement ITraceRecord4 supply the plot table through
            // GetLegacyPlotLibConfig; other records expose it directly as htPlotLib.
            Hashtable plotLibTable = newTrace != null ? newTrace.GetLegacyPlotLibConfig() : _tr.htPlotLib;
            _plPlotLib = new PlotLib(plotLibTable, 0);

            // Worked example: "DS.App.Trace1.Rec" has length 17 and a last segment of length 3.
            // The substring covers 17 - 3 - 1 = 13 characters, giving "DS.App.Trace1" without the
            // final dot.
            if (_moVisu.ParentObjectGuid != _trace.MetaObject.ParentObjectGuid)
            {
                int nLengthTotalName = _stName.Length;
                int nLengthTrace = _stName.Substring(_stName.LastIndexOf('.') + 1).Length;
                _stTrace = _stName.Substring(0, nLengthTotalName - nLengthTrace - 1);
                _bTraceOverDataserver = true;
            }

            // Must run after the data-server branch above, since that branch can replace _stTrace.
            _stTracePrgName = _stTrace + "_" + _stDrawSpace + "_Visu";

        }

        /// <summary>
        /// Lists the PLC variables the element reads: nine TraceManager fields, then eight fields
        /// for each trace variable. Counter and trigger timestamp come from the manager when
        /// CompilerVersions.GE_V341 holds, and otherwise from the instTrace of variable 0 only.
        /// Either way, three variables give 9 + 2 + 24 = 35 names.
        /// </summary>
        public string[] VariableList
        {
            get
            {
                List<string> varList = new List<string>();
                if (_tr != null)
                {
                    varList.Add(_stTracePrgName + ".TraceManager.m_arrTraceBufferTimeStamps");
                    varList.Add(_stTracePrgName + ".TraceManager.m_arrTraceBuffer");
                    varList.Add(_stTracePrgName + ".bLoad");
                    varList.Add(_stTracePrgName + ".bReset");
                    varList.Add(_stTracePrgName + ".bSave");
                    varList.Add(_stTracePrgName + ".TraceManager.m_dwChecksum");
                    varList.Add(_stTracePrgName + ".TraceManager.m_iLoadState");
                    varList.Add(_stTracePrgName + ".TraceManager.m_nTraceVars");
                    varList.Add(_stTracePrgName + ".TraceManager.m_dwTraceBufferSize");
                    if (CompilerVersions.GE_V341)
                    {
                        varList.Add(_stTracePrgName + ".TraceManager.m_nCounter");
                        varList.Add(_stTracePrgName + ".TraceManager.m_udiTriggerTimeStamp");
                    }

                    for (int i = 0; i < _tr.VariableList.Count; i++)
                    {
                        if (i == 0 && !CompilerVersions.GE_V341)
                        {
                            varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].instTrace.COUNTER", i));
                            varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].instTrace.TRIGGERTIMESTAMP", i));
                        }
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].bSet", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].dwTraceDataOffset", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].uiBufferSize", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].varInfo.dwArea", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].varInfo.dwOffset", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].varInfo.dwType", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].varInfo.dwSize", i));
                        varList.Add(_stTracePrgName + string.Format(".TraceManager.m_arrTraceVars[{0}].varInfo.stVariableName", i));
                    }
                }
                return varList.ToArray();
            }

        }

        public string GenerateInitFbDeclaration()
        {
            string dataServerDeclaration = string.Empty;
            // These locals back the swap check emitted by the implementation, which is generated
            // under the same two conditions.
            if (CompilerVersions.GE_V35_1 && _bTraceOverDataserver)
            {
                dataServerDeclaration =
@"
	ds6 : Data_Server.IDataServer6;
	pds6 : POINTER TO Data_Server.IDataServer6;
	swapResult : Data_Server.SwappingInfo;
	knowAboutSwapping : BOOL := FALSE;
	toSwap : BOOL := FALSE;
";
            }

            return string.Format(
@"{{implicit}}FUNCTION_BLOCK {0} EXTENDS {2} IMPLEMENTS {3}
VAR
    axisSystem : Visu_FbAxisSystem;
    axisSystemConfig : Visu_FbAxisSystemConfig;
	rFrontiersXLeft : REAL;
	rFrontiersXRight : REAL;
	rFrontiersYTop: REAL;
	rFrontiersYBottom : REAL;

	vSubDivVectorX : SubDivisionConfigVector;
	vSubDivVectorY : SubDivisionConfigVector;
    subDivX0 : Visu_FbSubDivisionConfig;
	subDivX1 : Visu_FbSubDivisionConfig;
	subDivY0 : Visu_FbSubDivisionConfig;
	subDivY1 : Visu_FbSubDivisionConfig;
	
	helpBackColor :	{4};
	helpBackColorOnSelection : {4};
	
	blackPen : {5};
    arrLineGraph : ARRAY[0..{1}] OF Visu_FbLineGraph;
    arrGraphTypeConfig : ARRAY[0..{1}] OF Visu_FbGraphTypeConfig;

	arrTraceVarInfo : ARRAY[0..{1}] OF VisuStructTraceVarInfo;
    arrRealVectorX : ARRAY [0..{1}] OF RealVector;
	arrRealVectorY : ARRAY [0..{1}] OF RealVector;
    iCount : INT;
{6}
END_VAR
", _stFbName, _tr !=null?(_tr.VariableList.Count - 1):0, _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall, _identifiers.VisuStructColors, _identifiers.VisuStructElementLook, dataServerDeclaration);
        }

        /// <summary>
        /// Declares the locals the implementation relies on. pTrace is the cast element pointer,
        /// pTraceVarInfo walks the per-variable info array, and nStarting, nIndexRead, nIndexWrite
        /// and nLength drive the ring-buffer copy.
        /// </summary>
        public string GenerateInitFbInitializeDeclaration(String stMethodName, bool bImplicit)
        {
            return
String.Format(
@"METHOD {0} : BOOL

VAR_INPUT

      pVisElement : POINTER TO BYTE;

      parentVis : {1};

      dwFlags : DWORD;

END_VAR
VAR
    pTrace : POINTER TO {2};
    pTraceVarInfo : POINTER TO {3};
    rResult : REAL;	
	nStarting : INT;
	nIndexRead : INT;
	nIndexWrite : INT;
	nLength : INT;
	bResult : BOOL;
    i : INT;
END_VAR
", stMethodName, _identifiers.Interfaces.IVisualization, _identifiers.TraceIdentifiers.VisuFbElemTrace, _identifiers.TraceIdentifiers.VisuStructTraceVarInfo);
        }

        /// <summary>
        /// Packs font styles into bits: italic 1, bold 2, underline 4, strikeout 8. A bold
        /// underlined font yields 6.
        /// </summary>
        private ushort GetFontFlags(Font font)
        {
            ushort newFlags = 0;

            if (font.Italic)
                newFlags |= 1;
            if (font.Bold)
                newFlags |= 2;
            if (font.Underline)
                newFlags |= 4;
            if (font.Strikeout)
                newFlags |= 8;
            return newFlags;
        }
        /// <summary>
        /// Emits two dwFlags branches. The init branch wires the element to the trace buffers and
        /// configures the axes and graphs. The update branch copies each ring buffer into the paint
        /// vectors and passes them to the plot.
        /// </summary>
        public string GenerateInitFbInitializeImplementation(String stMethodName, bool bImplicit)
        {
            CodeWriter cw = new CodeWriter();
            const string cPtrTrace = "pTrace^.";
            cw.Prefix = cPtrTrace;

            #region Compiler errors checking
            if (_lstCompileErrors.Count > 0)
            {
                AppendErrors(cw);
                return cw.Result;
            }
            #endregion

            #region Initialize lineGraph
            // These are fixed values rather than settings read from the record: graphs are marked
            // visible and selected, and the help pen colour is 0.
            bool bLineGraphVisible = true;
            uint uiLineGraphHelpColor = 0;
            bool bTraceSrvVisible = true;
	        #endregion

            #region GenerateImplementationString
            cw.AppendWithoutPrefix("{{implicit on}}\r\n");
			cw.AppendWithoutPrefix("pTrace := pVisElement;");
            // Passed to the byte-order-aware conversion. It stays the literal FALSE unless the
            // swap check is generated, in which case the runtime flag toSwap is used instead.
            string dataServerIsSwapped = "FALSE";
            if (_bTraceOverDataserver && CompilerVersions.GE_V35_1)
            {
                // The generated check queries the data server for the first two segments of
                // _stName. It repeats on each call until the answer is known, or until no
                // IDataServer6 interface can be found.
                cw.AppendWithoutPrefix(
@"
IF NOT knowAboutSwapping THEN
	pds6 := g_DataServer.GetInterface(Data_server.dataserver_Interfaces.InterfaceIds.ITFID_IDataServer6);
	IF pds6 <> 0 THEN
		ds6 := pds6^;
	END_IF

	IF ds6 <> 0 THEN
		swapResult := ds6.IsSwappingNeeded('{0}');
		IF swapResult <> Data_Server.SwappingInfo.Unknown THEN
			knowAboutSwapping := TRUE;
			toSwap := swapResult = Data_Server.SwappingInfo.SwappingNeeded;
		END_IF
	ELSE
		knowAboutSwapping := TRUE;		// We cannot find out further information so don't try again
	END_IF
END_IF", DataSourceName);
                dataServerIsSwapped = "toSwap";
            }
            cw.AppendWithoutPrefix(string.Format("IF dwFlags = {0} THEN", _identifiers.Visu_Complex_Init));
            // The local trace is locked and reset during init. Over the data server, the manager
            // is left untouched.
            if (!_bTraceOverDataserver)
            {
                cw.AppendWithoutPrefix("{0}.TraceManager.InitLock();", _stTracePrgName);
                cw.AppendWithoutPrefix("{0}.TraceManager.Reset();", _stTracePrgName);
            }
            // Each variable gets an X vector (timestamps) and a Y vector (values), each reserved
            // at uiBufferEntries slots. Both are registered on that variable's info entry.
            cw.AppendWithoutPrefix("FOR iCount := 0 TO {0} DO", _tr.VariableList.Count - 1);
            cw.AppendWithoutPrefix("arrRealVectorX[iCount].ReserveSpace({0});", ((ITraceMgrPacket)_tr).uiBufferEntries);
            cw.AppendWithoutPrefix("arrRealVectorY[iCount].ReserveSpace({0});", ((ITraceMgrPacket)_tr).uiBufferEntries);
            cw.AppendWithoutPrefix("arrTraceVarInfo[iCount].PaintXData.Clear();");
            cw.AppendWithoutPrefix("arrTraceVarInfo[iCount].PaintYData.Clear();");
            cw.AppendWithoutPrefix("arrTraceVarInfo[iCount].PaintXData.AddRealVector(ADR(arrRealVectorX[iCount]));");
            cw.AppendWithoutPrefix("arrTraceVarInfo[iCount].PaintYData.AddRealVector(ADR(arrRealVectorY[iCount]));");
			cw.AppendWithoutPrefix("END_FOR");
            // These assignments point the element at the trace program's buffers, so the update
            // branch can read them through pTrace^.
            cw.AppendAssign("m_nTraceVarInfos := {0};", _tr.VariableList.Count);
            cw.AppendAssign("m_pArrTraceVarInfo := ADR(arrTraceVarInfo);");
            cw.AppendAssign("m_pArrTraceVars := ADR({0}.TraceManager.m_arrTraceVars);", _stTracePrgName);
            cw.AppendAssign("m_pArrTraceBuffer := ADR({0}.TraceManager.m_arrTraceBuffer);", _stTracePrgName);
            cw.AppendAssign("m_pArrTraceBufferTimeStamps := ADR({0}.TraceManager.m_arrTraceBufferTimeStamps);", _stTracePrgName);
            
			// With the help colour 0, the {0:X} format produces "16#0".
			cw.AppendWithoutPrefix("blackPen.dwFillFlags := 16#{0:X};", uiLineGraphHelpColor);
			cw.AppendWithoutPrefix("blackPen.dwFrameFlags := 1;");
			cw.AppendWithoutPrefix("blackPen.iLineWidth := 1;");

            cw.AppendAssign("{0}.BindAllAxisX := {1};", "m_plotLib", _plPlotLib.BindAllXAxis);
            cw.AppendAssign("{0}.Selected := {1};", "m_plotLib", bTraceSrvVisible);
            cw.AppendWithoutPrefix("helpBackColor.dwFillColor := 16#{0:X};", ((Control)_plPlotLib).BackColor.Name);
            cw.AppendWithoutPrefix("helpBackColor.dwFrameColor := 16#{0:X};", ((Control)_plPlotLib).BackColor.Name);
            cw.AppendAssign("{0}.BackColor := helpBackColor;", "m_plotLib");            
            cw.AppendWithoutPrefix("helpBackColorOnSelection.dwFillColor := 16#{0:X};", _plPlotLib.BackColorOnSelection.Name);
            cw.AppendWithoutPrefix("helpBackColorOnSelection.dwFrameColor := 16#{0:X};", _plPlotLib.BackColorOnSelection.Name);
            cw.AppendAssign("{0}.BackColorOnSelection := helpBackColorOnSelection;", "m_plotLib");            
            cw.AppendAssign("{0}.VisibleEx := {1};", "m_plotLib", _plPlotLib.VisibleEx);
            cw.AppendAssign("{0}.AppearanceName := '{1}';", "m_plotLib", _plPlotLib.AppearanceName);
            cw.AppendAssign("{0}.m_bInitialized := {1};", "m_plotLib", bLineGraphVisible);            

			// Each axis overwrites both counts, so the last axis decides them. The X count keeps
			// an earlier value when a later axis has no psubX.
			int nCountAxis = _plPlotLib.GetAxis().Length;
			int nCountAxisOfXSubDivisions = 0;
			int nCountAxisOfYSubDivisions = 0;
			for (int i = 0; i < nCountAxis; i++)
			{
				if (_plPlotLib.GetAxis()[i].GetProperties().psubX != null)
                    nCountAxisOfXSubDivisions = _plPlotLib.GetAxis()[i].GetProperties().psubX.Length;
				nCountAxisOfYSubDivisions = _plPlotLib.GetAxis()[i].GetProperties().psubY.Length;
			}

            // Clearing before re-adding means a repeated init rebuilds the vectors instead of
            // appending duplicate entries.
            cw.AppendWithoutPrefix("vSubDivVectorX.Clear();");
            cw.AppendWithoutPrefix("vSubDivVectorY.Clear();");

			// Each X subdivision i configures the declared instance subDivX{i} and appends its
			// address to vSubDivVectorX. The declaration provides subDivX0 and subDivX1.
			for (int i = 0 ; i < nCountAxisOfXSubDivisions; i++)
			{
				// init SubDivisionConfigClass
				SubDivisionConfigClass[] stSubDivConfig = _plPlotLib.GetAxis()[0].GetProperties().psubX;
				cw.AppendWithoutPrefix("{0}.rDistance := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].fDistance);
				cw.AppendWithoutPrefix("{0}.rDivision := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].fDivision);
				cw.AppendWithoutPrefix("{0}.iSize := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].nSize);
				cw.AppendWithoutPrefix("{0}.laLabelAlignmentType := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].nLabelAlignmentType);
				cw.AppendWithoutPrefix("{0}.iTypeOfLabel := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].nTypeOfLabel);
				cw.AppendWithoutPrefix("{0}.Direction.iX := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].pDirection.X);
				cw.AppendWithoutPrefix("{0}.Direction.iY := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].pDirection.Y);
				cw.AppendWithoutPrefix("{0}.Pen.Look := blackPen;", "subDivX" + i.ToString());
				cw.AppendWithoutPrefix("{0}.bGrid := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].bGrid);
				cw.AppendWithoutPrefix("{0}.Pen.Colors.dwFrameColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
				cw.AppendWithoutPrefix("{0}.Pen.Colors.dwFillColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
				cw.AppendWithoutPrefix("{0}.Pen.Look.dwFillFlags := {1};", "subDivX" + i.ToString(), (int)stSubDivConfig[i].pPen.DashStyle);
				cw.AppendWithoutPrefix("{0}.Pen.Look.dwFrameFlags := {1};", "subDivX" + i.ToString(), (int)stSubDivConfig[i].pPen.DashStyle);
				cw.AppendWithoutPrefix("{0}.Pen.iLineWidth := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Width);
				cw.AppendWithoutPrefix("{0}.GridPen.Colors.dwFrameColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
				cw.AppendWithoutPrefix("{0}.GridPen.Colors.dwFillColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
				cw.AppendWithoutPrefix("{0}.GridPen.Look.dwFillFlags := {1};", "subDivX" + i.ToString(), (int)stSubDivConfig[i].pGridPen.DashStyle);
				cw.AppendWithoutPrefix("{0}.GridPen.Look.dwFrameFlags := {1};", "subDivX" + i.ToString(), (int)stSubDivConfig[i].pGridPen.DashStyle);
				cw.AppendWithoutPrefix("{0}.GridPen.iLineWidth := {1};", "subDivX" + i.ToString(), stSubDivConfig[i].pGridPen.Width);
                // X-axis labels are centred horizontally and aligned to the bottom. The Y loop
                // below uses right alignment with vertical centring instead.
                cw.AppendWithoutPrefix("{0}.tpLabelFormat.HorizontalAlignment := {1}.HCENTER;", "subDivX" + i.ToString(), _identifiers.VisuEnumHorizontalAlignment);
                cw.AppendWithoutPrefix("{0}.tpLabelFormat.VerticalAlignment := {1}.BOTTOM;", "subDivX" + i.ToString(), _identifiers.VisuEnumVerticalAlignment);
				Font fontLabelTemp = stSubDivConfig[i].fLabelFont;
				UInt16 destArray = GetFontFlags(fontLabelTemp);
                // The cast truncates the point size, so a size of 8.25 is written as 8.
                int nHeightTemp = (int)fontLabelTemp.Size;
                cw.AppendWithoutPrefix("{0}.LabelFont.Height := {1};", "subDivX" + i.ToString(), nHeightTemp);
                cw.AppendWithoutPrefix("{0}.LabelFont.Flags := {1};", "subDivX" + i.ToString(), destArray);
                cw.AppendWithoutPrefix("{0}.LabelFont.Name := '{1}';", "subDivX" + i.ToString(), stSubDivConfig[i].fLabelFont.FontFamily.Name);
                cw.AppendWithoutPrefix("{0}.LabelFont.Color := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("{0}.LabelColor.dwFrameColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("{0}.LabelColor.dwFillColor := 16#{1:X};", "subDivX" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("vSubDivVectorX.AddSubDivisionConfig(ADR({0}));", "subDivX" + i.ToString());
			}

            // Same layout as the X loop, writing subDivY{i} and filling vSubDivVectorY.
            for (int i = 0; i < nCountAxisOfYSubDivisions; i++)
			{
				SubDivisionConfigClass[] stSubDivConfig = _plPlotLib.GetAxis()[0].GetProperties().psubY;
                cw.AppendWithoutPrefix("{0}.rDistance := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].fDistance);
                cw.AppendWithoutPrefix("{0}.rDivision := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].fDivision);
                cw.AppendWithoutPrefix("{0}.iSize := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].nSize);
                cw.AppendWithoutPrefix("{0}.laLabelAlignmentType := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].nLabelAlignmentType);
                cw.AppendWithoutPrefix("{0}.iTypeOfLabel := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].nTypeOfLabel);
                cw.AppendWithoutPrefix("{0}.Direction.iX := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].pDirection.X);
                cw.AppendWithoutPrefix("{0}.Direction.iY := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].pDirection.Y);
                cw.AppendWithoutPrefix("{0}.Pen.Look := blackPen;", "subDivY" + i.ToString());
                cw.AppendWithoutPrefix("{0}.bGrid := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].bGrid);
                cw.AppendWithoutPrefix("{0}.Pen.Colors.dwFillColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.Pen.Colors.dwFrameColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.Pen.Look.dwFillFlags := {1};", "subDivY" + i.ToString(), (int)stSubDivConfig[i].pPen.DashStyle);
                cw.AppendWithoutPrefix("{0}.Pen.Look.dwFrameFlags := {1};", "subDivY" + i.ToString(), (int)stSubDivConfig[i].pPen.DashStyle);
                cw.AppendWithoutPrefix("{0}.Pen.iLineWidth := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Width);
                cw.AppendWithoutPrefix("{0}.GridPen.Colors.dwFillColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.GridPen.Colors.dwFrameColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.GridPen.Look.dwFillFlags := {1};", "subDivY" + i.ToString(), (int)stSubDivConfig[i].pGridPen.DashStyle);
                cw.AppendWithoutPrefix("{0}.GridPen.Look.dwFrameFlags := {1};", "subDivY" + i.ToString(), (int)stSubDivConfig[i].pGridPen.DashStyle);
                cw.AppendWithoutPrefix("{0}.GridPen.iLineWidth := {1};", "subDivY" + i.ToString(), stSubDivConfig[i].pGridPen.Width);
                cw.AppendWithoutPrefix("{0}.tpLabelFormat.HorizontalAlignment := {1}.RIGHT;", "subDivY" + i.ToString(), _identifiers.VisuEnumHorizontalAlignment);
                cw.AppendWithoutPrefix("{0}.tpLabelFormat.VerticalAlignment := {1}.VCENTER;", "subDivY" + i.ToString(), _identifiers.VisuEnumVerticalAlignment);

				Font fontLabelTemp = stSubDivConfig[i].fLabelFont;
				UInt16 destArray = GetFontFlags(fontLabelTemp);
				int nHeightTemp = (int)fontLabelTemp.Size;
                cw.AppendWithoutPrefix("{0}.LabelFont.Height := {1};", "subDivY" + i.ToString(), nHeightTemp);
                cw.AppendWithoutPrefix("{0}.LabelFont.Flags := {1};", "subDivY" + i.ToString(), destArray);
                cw.AppendWithoutPrefix("{0}.LabelFont.Name := '{1}';", "subDivY" + i.ToString(), stSubDivConfig[i].fLabelFont.FontFamily.Name);
                cw.AppendWithoutPrefix("{0}.LabelFont.Color := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("{0}.LabelColor.dwFrameColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("{0}.LabelColor.dwFillColor := 16#{1:X};", "subDivY" + i.ToString(), stSubDivConfig[i].bLabelColor.Color.Name);
                cw.AppendWithoutPrefix("vSubDivVectorY.AddSubDivisionConfig(ADR({0}));", "subDivY" + i.ToString());
			}

			// Every axis writes the same axisSystemConfig and axisSystem instances, and AddAxis
			// runs once after the loop. The generated code therefore ends with the last axis's
			// settings in effect.
			for (int i = 0; i < nCountAxis; i++)
			{
				AxisSystemConfigClass asConfig = _plPlotLib.GetAxis()[i].GetProperties();
                cw.AppendWithoutPrefix("{0}.PaintArrow := {1};", "axisSystemConfig", asConfig.nPaintArrow);
                cw.AppendWithoutPrefix("{0}.iArrowSize := {1};", "axisSystemConfig", asConfig.nArrowSize);
                cw.AppendWithoutPrefix("{0}.DescriptionX.Clear();", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.DescriptionX.AddString(ADR('{1}'));", "axisSystemConfig", asConfig.stDescriptionXText);
                cw.AppendWithoutPrefix("{0}.dsDescriptionStyleX := {1};", "axisSystemConfig", asConfig.nDescriptionXStyle);
                cw.AppendWithoutPrefix("{0}.DescriptionFontX.Height := 8;", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.DescriptionY.Clear();", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.DescriptionY.AddString(ADR('{1}'));", "axisSystemConfig", asConfig.stDescriptionYText);
                cw.AppendWithoutPrefix("{0}.dsDescriptionStyleY := {1};", "axisSystemConfig", asConfig.nDescriptionYStyle);
                cw.AppendWithoutPrefix("{0}.DescriptionFontY.Height := 8;", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.Pen.dwFillFlags := 16#{1:X};", "axisSystemConfig", asConfig.pPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.Pen.dwFrameFlags := 16#{1:X};", "axisSystemConfig", asConfig.pPen.Color.Name);
                cw.AppendWithoutPrefix("{0}.Pen.iLineWidth := {1};", "axisSystemConfig", asConfig.pPen.Width);
                cw.AppendWithoutPrefix("{0}.ssForceFrontiers := {1};", "axisSystemConfig", asConfig.nForceFrontiers);
                cw.AppendWithoutPrefix("{0}.Direction.iX := {1};", "axisSystemConfig", asConfig.pDirection.X);
                cw.AppendWithoutPrefix("{0}.Direction.iY := {1};", "axisSystemConfig", asConfig.pDirection.Y);
                cw.AppendWithoutPrefix("{0}.Position.iX := {1};", "axisSystemConfig", asConfig.pPosition.X);
                cw.AppendWithoutPrefix("{0}.Position.iY := {1};", "axisSystemConfig", asConfig.pPosition.Y);
                // Both frontier arrays hold lower then upper bound: index 0 is left or bottom,
                // index 1 is right or top.
                cw.AppendWithoutPrefix("rFrontiersXLeft := {0};", ((object[])asConfig.XFrontiers)[0]);
                cw.AppendWithoutPrefix("rFrontiersXRight := {0};", ((object[])asConfig.XFrontiers)[1]);
                cw.AppendWithoutPrefix("rFrontiersYTop := {0};", ((object[])asConfig.YFrontiers)[1]);
                cw.AppendWithoutPrefix("rFrontiersYBottom := {0};", ((object[])asConfig.YFrontiers)[0]);
                cw.AppendWithoutPrefix("{0}.FrontiersX.Clear();", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.FrontiersY.Clear();", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.FrontiersX.AddReal(rFrontiersXLeft);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.FrontiersX.SetReal(1, rFrontiersXRight);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.FrontiersY.AddReal(rFrontiersYBottom);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.FrontiersY.SetReal(1, rFrontiersYTop);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.pSubDivisionX := ADR(vSubDivVectorX);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.pSubDivisionY := ADR(vSubDivVectorY);", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.m_pAxisConfig := ADR({1});", "axisSystem", "axisSystemConfig");
                cw.AppendWithoutPrefix("{0}.EditProperties(ADR({1}));", "axisSystem", "axisSystemConfig");
			}

            cw.AppendAssign("{0}.AddAxis(ADR({1}));", "m_plotLib", "axisSystem");

            // graphArrayIndex advances only for visible ITraceVariable2 variables and stops once
            // the plot's graphs run out. With visibility [true, false, true], graphs 0 and 1 are
            // paired with variables 0 and 2.
            int graphArrayIndex = 0;
            for (int i = 0; i < _tr.VariableList.Count; i++)
            {
                GraphInterface[] glArrayTemp =  _plPlotLib.GetGraph();
                ITraceVariable2 tvarTemp = _tr.VariableList[i] as ITraceVariable2;
                if ((tvarTemp != null) && (tvarTemp.bVisible) && (graphArrayIndex < glArrayTemp.Length))
                {
                    GraphTypeConfigClass gtConfig = glArrayTemp[graphArrayIndex].GetProperties();
                    cw.AppendWithoutPrefix("{0}[{1}].gcType := {2};",  "arrGraphTypeConfig", graphArrayIndex, gtConfig.nType);
                    cw.AppendWithoutPrefix("{0}[{1}].sTypeName := '{2}';", "arrGraphTypeConfig", graphArrayIndex, gtConfig.stTypeName);
                    cw.AppendWithoutPrefix("{0}[{1}].Pen.iLineWidth := {2};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.pPen.Width);
                    cw.AppendWithoutPrefix("{0}[{1}].Pen.Colors.dwFrameColor := 16#{2:X};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.pPen.Color.Name);
                    cw.AppendWithoutPrefix("{0}[{1}].MaxWarningPen.Colors.dwFillColor := 16#{2:X};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.pMaximumWarningPen.Color.Name);
                    cw.AppendWithoutPrefix("{0}[{1}].MinWarningPen.Colors.dwFillColor := 16#{2:X};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.pMinimumWarningPen.Color.Name);
                    cw.AppendWithoutPrefix("{0}[{1}].iLabeled := {2};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.nLabeled);
                    cw.AppendWithoutPrefix("{0}[{1}].bActivateMaxWarning := {2};", "arrGraphTypeConfig", graphArrayIndex, tvarTemp.bActivateMaxWarning);
                    cw.AppendWithoutPrefix("{0}[{1}].bActivateMinWarning := {2};", "arrGraphTypeConfig", graphArrayIndex, tvarTemp.bActivateMinWarning);
                    cw.AppendWithoutPrefix("{0}[{1}].rMaximumWarning := {2};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.oMaximumWarning); 
                    cw.AppendWithoutPrefix("{0}[{1}].rMinimumWarning := {2};", "arrGraphTypeConfig", graphArrayIndex, gtConfig.oMinimumWarning); 
                    // {5}{4} expands to pTrace^.m_plotLib, so each line graph receives the
                    // element's own plot instance.
                    cw.AppendWithoutPrefix("{0}[{1}].Initialize(ADR({2}), ADR({3}[{1}]), ADR({5}{4}));", "arrLineGraph", graphArrayIndex, "axisSystem", "arrGraphTypeConfig", "m_plotLib", cPtrTrace);
                    cw.AppendAssign("{0}.AddGraph(ADR({1}), ADR({2}[{3}]), ADR({4}[{3}]));", "m_plotLib", "axisSystem", "arrGraphTypeConfig", graphArrayIndex, "arrLineGraph");                    
                    cw.AppendAssign("{0}.m_bOnline := TRUE;", "m_plotLib");                    
                    cw.AppendWithoutPrefix("{0}.m_bOnline := TRUE;",  "axisSystem");
                    ++graphArrayIndex;
                }
            }
			AppendReturnValueAssignmend(cw);
			cw.AppendWithoutPrefix("END_IF");

			// A local trace must be locked before reading; a failed lock returns without drawing.
			// Over the data server no lock is taken, and before CompilerVersions.GE_V34_3 the
			// manager is called directly.
			cw.AppendWithoutPrefix(string.Format("IF dwFlags = {0} THEN", _identifiers.Visu_Complex_Update));
			if(!_bTraceOverDataserver)
			{
				cw.AppendWithoutPrefix("bResult := {0}.TraceManager.Lock(FALSE);", _stTracePrgName);
			}
			else
			{
				if(!CompilerVersions.GE_V34_3)
				{
					cw.AppendWithoutPrefix("{0}.TraceManager();", _stTracePrgName);
				}
				cw.AppendWithoutPrefix("bResult := TRUE;");
			}
			cw.AppendWithoutPrefix(@"IF NOT bResult THEN
RETURN;
END_IF");
			// For each variable, the ring buffer is unrolled so the oldest sample lands at write
			// index 0. nStarting is the manager's current counter.
			cw.AppendWithoutPrefix("FOR iCount := 0 TO {0} DO", _tr.VariableList.Count - 1);
			cw.AppendWithoutPrefix("pTraceVarInfo := ADR(pTrace^.m_pArrTraceVarInfo^[iCount]);");
            if (CompilerVersions.GE_V341)
            {
                cw.AppendWithoutPrefix("nStarting := {0}.TraceManager.m_nCounter;", _stTracePrgName);
            }
            else
            {
                cw.AppendWithoutPrefix("nStarting := {0}.TraceManager.m_arrTraceVars[0].instTrace.COUNTER;", _stTracePrgName);
            }
			// This is emitted from an unsigned subtraction in C#. If uiBufferEntries is 0 it wraps
			// to a large unsigned value before reaching the generated code, and nLength = -1 would
			// make the MOD below divide by zero.
			cw.AppendWithoutPrefix("nLength := {0};", ((ITraceMgrPacket)_tr).uiBufferEntries - 1u);
			cw.AppendWithoutPrefix("IF {0}.TraceManager.m_arrTraceVars[iCount].bSet THEN", _stTracePrgName);
			// The loop runs nLength + 1 times, once per buffer entry. nIndexWrite therefore spans
			// 0..nLength.
			cw.AppendWithoutPrefix("FOR i := nStarting TO nLength + nStarting DO");
			cw.AppendWithoutPrefix("nIndexWrite := i - nStarting;");
			// The read index wraps modulo nLength + 1, which is uiBufferEntries. With 100
			// entries and nStarting 5, reads go 5..99, then 0..4, so each slot is read once.
			cw.AppendWithoutPrefix("nIndexRead := i MOD (nLength + 1);");
			cw.AppendWithoutPrefix("// set data for X axis");
            if (CompilerVersions.GE_V35_1 && _bTraceOverDataserver)
            {
                cw.AppendWithoutPrefix(
@"{{IF defined(pou:TraceFctAnyToRealByteorderAware)}}
	TraceFctAnyToRealByteorderAware(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD, {1});
{{ELSE}}
	TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD); 
{{END_IF}}", _stTracePrgName, dataServerIsSwapped);
            }
            else
            {
                cw.AppendWithoutPrefix("TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD);",
                    _stTracePrgName);
            }
			cw.AppendWithoutPrefix("pTraceVarInfo^.PaintXData.SetReal(0, INT_TO_UINT(nIndexWrite), rResult);");
			cw.AppendWithoutPrefix("// set data for Y axis");
            if (CompilerVersions.GE_V35_1 && _bTraceOverDataserver)
            {
                cw.AppendWithoutPrefix(
@"{{IF defined(pou:TraceFctAnyToRealByteorderAware)}}
	TraceFctAnyToRealByteorderAware(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBuffer) + {0}.TraceManager.m_arrTraceVars[iCount].dwTraceDataOffset, nIndexRead, {0}.TraceManager.m_arrTraceVars[iCount].varInfo.dwType, {1});
{{ELSE}}
	TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBuffer) + {0}.TraceManager.m_arrTraceVars[iCount].dwTraceDataOffset, nIndexRead, {0}.TraceManager.m_arrTraceVars[iCount].varInfo.dwType);
{{END_IF}}", _stTracePrgName, dataServerIsSwapped);
            }
            else
            {
                cw.AppendWithoutPrefix("TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBuffer) + {0}.TraceManager.m_arrTraceVars[iCount].dwTraceDataOffset, nIndexRead, {0}.TraceManager.m_arrTraceVars[iCount].varInfo.dwType);",
                    _stTracePrgName);
            }
			cw.AppendWithoutPrefix("pTraceVarInfo^.PaintYData.SetReal(0, INT_TO_UINT(nIndexWrite), rResult);");			
			cw.AppendWithoutPrefix("END_FOR");
			// For a variable whose bSet is false, Y is filled with zeros. X still carries
			// timestamps when variable 0 is set, so the zero line spans the same time range.
			cw.AppendWithoutPrefix("ELSE");
			cw.AppendWithoutPrefix("FOR i := nStarting TO nLength + nStarting DO");
			cw.AppendWithoutPrefix("nIndexWrite := i - nStarting;");
			cw.AppendWithoutPrefix("nIndexRead := i MOD (nLength + 1);");
			cw.AppendWithoutPrefix("IF {0}.TraceManager.m_arrTraceVars[0].bSet THEN", _stTracePrgName);
            if (CompilerVersions.GE_V35_1 && _bTraceOverDataserver)
            {
                cw.AppendWithoutPrefix(
@"{{IF defined(pou:TraceFctAnyToRealByteorderAware)}}
	TraceFctAnyToRealByteorderAware(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD, {1});
{{ELSE}}
	TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD);
{{END_IF}}", _stTracePrgName, dataServerIsSwapped);
            }
            else
            {
                cw.AppendWithoutPrefix("TraceFctAnyToReal(ADR(rResult), ADR({0}.TraceManager.m_arrTraceBufferTimeStamps), nIndexRead, VisuElemTrace.IBaseLibrary.TypeClass.TYPE_DWORD);",
                    _stTracePrgName);
            }
			cw.AppendWithoutPrefix("pTraceVarInfo^.PaintXData.SetReal(0, INT_TO_UINT(nIndexWrite), rResult);");
			cw.AppendWithoutPrefix("ELSE");
			cw.AppendWithoutPrefix("pTraceVarInfo^.PaintXData.SetReal(0, INT_TO_UINT(nIndexWrite), 0.0);");
			cw.AppendWithoutPrefix("END_IF");
			cw.AppendWithoutPrefix("pTraceVarInfo^.PaintYData.SetReal(0, INT_TO_UINT(nIndexWrite), 0.0);");
			cw.AppendWithoutPrefix("END_FOR");
			cw.AppendWithoutPrefix("END_IF");
			// Runs once per variable, after both of its vectors have been filled for the whole
			// buffer.
			cw.AppendWithoutPrefix("pTrace^.m_plotLib.FillData(iCount, ADR(pTraceVarInfo^.PaintXData), ADR(pTraceVarInfo^.PaintYData));");
			cw.AppendWithoutPrefix("END_FOR");
            // Uses the same version split as the counter: the manager's own field, or the value
            // kept on variable 0.
            if (CompilerVersions.GE_V341)
            {
                cw.AppendWithoutPrefix("pTrace^.m_dwTriggerTimeStamp := {0}.TraceManager.m_udiTriggerTimeStamp;", _stTracePrgName);
            }
            else
            {
                cw.AppendWithoutPrefix("pTrace^.m_dwTriggerTimeStamp := {0}.TraceManager.m_arrTraceVars[0].instTrace.TRIGGERTIMESTAMP;", _stTracePrgName);
            }

			// Releases the lock taken at the start of the update branch; the data-server path
			// never takes one.
			if(!_bTraceOverDataserver)
			{
				cw.AppendWithoutPrefix("{0}.TraceManager.UnLock();", _stTracePrgName);
			}
			AppendReturnValueAssignmend(cw);
			cw.AppendWithoutPrefix("END_IF");
            cw.AppendWithoutPrefix("{{implicit off}}\r\n");
            #endregion

            AppendErrors(cw);
            return cw.ToString();
        }

		private void AppendReturnValueAssignmend(CodeWriter cw)
		{
			if(CompilerVersions.GE_V34)
			{
				string message1 =
@"
{{IF defined(variable:Visu_ElemTrace_Versions._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_4_0_0)}}
	ElementCall := TRUE;
{{END_IF}}";
				cw.AppendWithoutPrefix(message1);
			}
		}

        private void AppendErrors(CodeWriter cw)
        {
            foreach (string stError in _lstCompileErrors)
            {
                cw.AppendWithoutPrefix("{{error '{0}' show_compile}}", stError);
            }
        }

        /// <summary>
        /// Returns the first two dotted segments of _stName, e.g. "DS.App" for "DS.App.Trace1.Rec".
        /// It returns empty when the trace is local or the name has two segments or fewer.
        /// </summary>
        public string DataSourceName
        {
            get
            {
                if (!_bTraceOverDataserver)
                {
                    return string.Empty;
                }

                var tmp = _stName.Split('.');

                if (tmp.Length > 2)
                {
                    return string.Format("{0}.{1}", tmp[0], tmp[1]);
                }
                return string.Empty;
            }
        }
    }
}
