#region using

using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

#endregion

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
	/// <summary>
	/// Initialization of initialization declaration and initialization implementation based on the default initialization of complex elements' calls
	/// </summary>
	[Core.Components.TypeGuid("{12B4033F-6D14-4D79-B133-64FAE9DCF0CA}")]
	public class TraceElementInitialization :
		VisualElem.IComplexElementInitializationProvider2,
		VisualElem.IComplexElementVariableListProvider
	{
		#region content const members

		/// <summary>
		/// Name of an INT local that GenerateInitFbInitializeDeclaration declares when GE_V35_5
		/// holds. Each emitted __BITOFFSET call writes it, and the generated code then adds its
		/// value to the stored variable address.
		/// </summary>
		private const string BITOFFSET_ADJUSTMENTVAR = "_local_bitoffsetadjustment";
		/// <summary>
		/// Name of a BOOL local declared together with BITOFFSET_ADJUSTMENTVAR. It only receives
		/// the return value of the emitted __BITOFFSET calls.
		/// </summary>
		private const string TEMP_BOOLVAR = "_local_temporaryboolean";

		#endregion

		private List<string> _lstCompileErrors = new List<string>();

		protected VisualElem.ITraceMgrPacket _traceMgrPacket;

		#region internal workflow members

		/// <summary>
		/// Name of the function block being generated. It fills the first placeholder of the
		/// FUNCTION_BLOCK header.
		/// </summary>
		private string _stFbName;
		protected IMetaObject _moVisu;
		protected VisualElem.IVisualElem _elem;
		/// <summary>
		/// When true, CreateInitializationTraceMgr records an invalid-trigger-level error for the
		/// element.
		/// </summary>
		private bool _bTriggerLevelDefinedAndInvalid;
		/// <summary>
		/// Indices into _traceMgrPacket.Variables whose visibility variable name is non-empty.
		/// GetBoolVarAnalyzerDeclaration fills it during declaration generation, and
		/// GetBoolVarAnalyzerAssignments reads it during implementation generation.
		/// </summary>
		private List<int> _lstHidableVariables = new List<int>();
		#endregion

		#region source position

		/// <summary>
		/// Library identifier names built from the visualization object in Initialize. Almost every
		/// generated type, function and enum name is taken from here, so it must be set before any
		/// Generate call.
		/// </summary>
		protected ILibraryIdentifiers _identifiers;

		/// <summary>
		/// The position this plugin interface object shall take in the source code.
		/// </summary>
		private long _lPosition;

		#endregion

		/// <summary>
		/// Additional y-axis fonts that differ from the common y-axis font, one entry per distinct
		/// font. It is filled only when GE_V35_7 holds during declaration generation. The
		/// implementation reads its Length under the same condition to size the gen_arrFonts
		/// writes.
		/// </summary>
		private TraceFontDescription[] _differentFontsOfAdditionalYAxes;
		
		#region IInitialization2 members

		protected VisualizationTargetsettings _visuTargetSettings;
		/// <summary>
		/// Stores the context for later generation. The Debug.Assert checks only run in debug
		/// builds. A null or wrongly typed initData does not throw; it adds a message to
		/// _lstCompileErrors that later surfaces as a compile error in the generated code.
		/// </summary>
		public void Initialize(IMetaObject moVisu, VisualElem.IVisualElem elem, Object initData, string stFbName, bool bImplicit)
		{
			Debug.Assert(moVisu != null);
			Debug.Assert(elem != null);
			Debug.Assert(stFbName != null);
			_stFbName = stFbName;
			_moVisu = moVisu;
			_elem = elem;
			// Identifiers are created before initData is checked, so they exist even when the
			// packet is missing.
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);

			// Example: passing a plain object leaves _traceMgrPacket null and records
			// NoITraceMgrPacketContainer_Error.
			if (initData == null)
				_lstCompileErrors.Add("No data given");
			else if (initData is VisualElem.ITraceMgrPacketContainer)
				_traceMgrPacket = ((VisualElem.ITraceMgrPacketContainer)initData).Packet;
			else
				_lstCompileErrors.Add(Strings.NoITraceMgrPacketContainer_Error);
			_visuTargetSettings = new VisualizationTargetsettings(moVisu);

		}

		/// <summary>
		/// Builds a new, empty list on every read and returns it as an array, so callers receive a
		/// zero-length array each time.
		/// </summary>
		public string[] VariableList { 
			get
			{
				List<string> lstVarList = new List<string>();
				return lstVarList.ToArray();
			}
		}

		/// <summary>
		/// Builds each optional declaration fragment as a string, left empty when its feature or
		/// version flag is off, and then fills one large template. An empty fragment only leaves a
		/// blank line inside the VAR block.
		/// </summary>
		public string GenerateInitFbDeclaration()
		{
			// For remote recording the name comes without a trailing dot; with GE_V35_11 that is
			// the RemoteApplication member value. For local recording it is the name of the
			// application that contains the data, or empty if none is found.
			string stApplication = null;
			if (TraceRecordingOnRemoteApplication)
				stApplication = GetQualifiedApplicationForTraceRecording(false);
			else
				stApplication = ApplicationForTraceRecording;
            // The callback instance type differs between local and remote recording. Both are
            // virtual, so derived classes can substitute their own callback blocks.
            string stGeneratedCodeCallback = LocalCallbackTypeName;
			if (TraceRecordingOnRemoteApplication)
                stGeneratedCodeCallback = RemoteCallbackTypeName;
			
			string stFontArray = string.Empty;
			string stYAxisLabelVariable = string.Empty;
			// From GE_V35_3 on, the common y-axis label lives in its own FB variable, so axis
			// initialization can point m_pbyDescription at it, and a font array is declared for
			// the string measurer branch.
			if (CompilerVersions.GE_V35_3)
			{
				//For customization
				//- we can´t overwrite the decalaration of a local variable, so
				//  we have to move YAxisDescriptionVariable out of the FB
				//- we can´t use argument substitution:
				//$[LABEL]#generatedCodeCallbackInst.TraceConfigFromFile
				//so we have to remove any reference to quantities
				stYAxisLabelVariable = GetYAxisLabelVariableDeclaration((VisualElem.IAxisSettings)_traceMgrPacket.Appearance.YAxisCommon, YAxisDescriptionVariable);

				//For customization === END

				int iCountAdditionalYAxes = 0;
				// DetermineDifferentFontsOfAdditionalYAxes must run here. The
				// GetStringApproxMeasurer branch of the implementation reads the array it produces
				// and assumes it is not null.
				if (CompilerVersions.GE_V35_7)
				{
					//Determine different fonts
					DetermineDifferentFontsOfAdditionalYAxes();
					iCountAdditionalYAxes = _differentFontsOfAdditionalYAxes.Length;
				}

				// Index 0 holds the common y-axis font and the following indices hold the distinct
				// additional-axis fonts. Example: two distinct fonts give ARRAY [0..2]. Below
				// GE_V35_7 the count stays 0 and the array is ARRAY [0..0].
				stFontArray = string.Format("  gen_arrFonts : ARRAY [0..{0}] OF {1};",
					iCountAdditionalYAxes,
					_identifiers.VisuStructFont);
			}

			// The virtual template receives the variable array upper bound. With the default
			// template this declares the trigger and cursor timestamp arrays, one entry per
			// variable.
			string stCallbackInitializeArrayParameterDecl = string.Format(CallbackInitializeArrayParameterDecl,
				VariableArrayUpperBound);

			string stPacket = string.Empty;
			// Derived classes that return false from IsTraceMgrPacketToCreate get no
			// traceMgrPacket variable. They also get no CreateInitializationTraceMgr statements,
			// which are the code that uses it.
			if (IsTraceMgrPacketToCreate)
				stPacket = string.Format("traceMgrPacket : {0};", _identifiers.TraceIdentifiers.VisuFbTraceMgrPacket);

			string stNotUsed = string.Empty;
			// The string is sized exactly to the name. Example: "App1" produces STRING[4] :=
			// 'App1'.
			if (IsApplicationVariableNeeded)
				stNotUsed = string.Format("sApplicationForTraceRecording : STRING[{0}] := '{1}';",
					stApplication.Length,
					stApplication);
			
			string strDimensionDefinition = string.Empty;
			// The "(255)" suffix is appended to the sValue and wsValue declarations. Without it
			// they keep the default string length.
			if (CompilerVersions.GE_V35_5)
				strDimensionDefinition = "(255)";
			
			string stBoolVarAnalyzer = string.Empty;
			// Analyzer blocks are declared only for profiles below V35_13. Newer profiles read the
			// visibility variables directly in the IsVariableVisible CASE branch.
			if (CompilerVersions.GE_V35_6 &&
				VisualizationProfileVersions.LT_V35_13 &&
				IsDynamicVariableVisibilitySupported)
				stBoolVarAnalyzer = GetBoolVarAnalyzerDeclaration();

			#region Build yAxes related variable declarations

			string decl_AdditionalYAxes = string.Empty;
			string decl_PlotAxis = string.Empty;
			// Additional y-axes need their own plot axes, axis settings and interface arrays, all
			// bounded by the axis count. Example: three axes give ARRAY [0..2], while aitfPlot is
			// bounded by the variable count.
			if (CompilerVersions.GE_V35_7)
			{
				VisualElem.IDiagramSettings4 diagram4 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings4;

				// build decl_AdditionalYAxes string
				if (diagram4 != null)
				{
					VisualElem.IAxisSettings[] yAxes = diagram4.AdditionalYAxes;
					int nofAdditionalAxes = yAxes != null ? yAxes.Length : 0;
					// With no additional axes both fragments stay empty, which matches
					// CreateSetAdditionalYAxes and AddAdditionalYAxesInitialization emitting
					// nothing in that case.
					if (0 < nofAdditionalAxes)
					{
						decl_AdditionalYAxes = string.Format(
@"  arrAdditionalYAxes          : ARRAY [0..{0}] OF {1};
                                aiAdditionalYAxesPositions  : ARRAY [0..{0}] OF INT;  
                                aitfAdditionalYAxes         : ARRAY [0..{0}] OF {2};
                                arrYAxesSettings            : ARRAY [0..{0}] OF {3};
                                aitfYAxesSettings           : ARRAY [0..{0}] OF {4};
                                aitfPlot                    : ARRAY [0..{5}] OF {6};",
									nofAdditionalAxes - 1,
									_identifiers.TraceIdentifiers.VisuFbPlotAxis,
									_identifiers.TraceIdentifiers.IPlotAxis,
									_identifiers.TraceIdentifiers.VisuFbAxisSettings,
									_identifiers.TraceIdentifiers.IAxisSettings,
									VariableArrayUpperBound,
									_identifiers.TraceIdentifiers.IPlot);

						// build yAxes label variable declarations
						StringBuilder axisLabelVarBuilder = new StringBuilder();
						// One label variable per additional axis, named by
						// GetAdditionalYAxisDescriptionVariable. Example: sYAxisLabel0,
						// sYAxisLabel1, or wsYAxisLabel0 and so on when Unicode strings are
						// enabled.
						for (int i = 0; i < nofAdditionalAxes; ++i)
							axisLabelVarBuilder.AppendLine(
								GetYAxisLabelVariableDeclaration(yAxes[i],
								GetAdditionalYAxisDescriptionVariable(i)));
						decl_PlotAxis = axisLabelVarBuilder.ToString();
					}
				}
			}

			#endregion
			
			// wsValue holds the result of the GetVariableNameW branch. It is declared only when
			// that branch is emitted.
			string stGetVariableNameWSupportedVariable = string.Empty;
			if (IsGetVariableNameWSupported)
				stGetVariableNameWSupportedVariable = string.Format("wsValue : WSTRING{0};",
					strDimensionDefinition);
			
			// Placeholder indices follow the argument order below. {3} is VariableArrayUpperBound
			// and bounds the plot and trace-manager variable arrays. {7} is the application
			// string, {14} the callback instance type, {6} the interface it is assigned to, and
			// {15} and {16} the label variable and font array.
			string stVariableDeclaration = string.Format(
							"{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\n" +
							"VAR\r\n" +
							"\tarrPlotData     : ARRAY [0..{3}] OF {17};\r\n" +
							"\tarrPlotAxisY1   : ARRAY [0..{3}] OF {11};\r\n" +
							"\tarrPlotDiagram  : ARRAY [0..{3}] OF {12};\r\n" +
							"\tarrPlot\t\t    : ARRAY [0..{3}] OF {13};\r\n" +
							"\r\n" +
							"\tarrItfTraceMgrVariables : ARRAY [0..{3}] OF {4};\r\n" +
							"\tarrTraceMgrVariablesImpl : ARRAY [0..{3}] OF {5};\r\n" +
							"    {7}\r\n" +
							"    appearanceSettingsConf : VisuFbAppearanceSettings;\r\n" +
							"    appearanceSettingsCurr : VisuFbAppearanceSettings;\r\n" +
							"\r\n" +
							"    {18}\r\n" +
							"    sValue : STRING{19};\r\n" +
							"    {23}\r\n" +
							"    {9}\r\n" +
							"    {10}\r\n" +
							"    generatedCodeCallbackInst : {14};\r\n" +
							"\tgeneratedCodeCallback : {6} := generatedCodeCallbackInst;\r\n" +
							"    {15}\r\n" +
							"    {16}\r\n" +
							"    {20}\r\n" +
							"    {21}\r\n" +
							"    {22}\r\n" +
							"END_VAR\r\n"
							,
							_stFbName,
							_identifiers.Visu_FbComplexElementCallBase,
							_identifiers.Interfaces.IComplexElementCall,
							VariableArrayUpperBound,
							_identifiers.TraceIdentifiers.ITraceMgrVariable,
							_identifiers.TraceIdentifiers.VisuFbTraceMgrVariable,
							RequiredIGeneratedCodeCallback,
							stNotUsed,
							string.Empty,
							AdditionalDeclarations,
							stPacket,
							_identifiers.TraceIdentifiers.VisuFbPlotAxis,
							_identifiers.TraceIdentifiers.VisuFbPlotDiagram,
							_identifiers.TraceIdentifiers.VisuFbPlot,
							stGeneratedCodeCallback,
							stYAxisLabelVariable,
							stFontArray,
							IVisuTracePlotDataImplementation,
							stCallbackInitializeArrayParameterDecl,
							strDimensionDefinition,
							stBoolVarAnalyzer,
							decl_AdditionalYAxes,
							decl_PlotAxis,
							stGetVariableNameWSupportedVariable
							);

			return stVariableDeclaration;
		}

		/// <summary>
		/// Create initialize method declaration
		/// </summary>
		public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			// pis is declared only when the packet is created, because only
			// CreateInitializationTraceMgr reaches the __PROPERTYINFO calls emitted by
			// AddVariableDescription, which write into it.
			string stAdditionalVars = string.Empty;
			if (IsTraceMgrPacketToCreate)
				stAdditionalVars = String.Format(
					@"
                        {{implicit on}}
                        pis : __PropertyInfoStruct;
	                    {{implicit off}}");

			string stAdditionalInitVars = string.Empty;
			string stUnsignedOfSize = "DWORD";
			// From GE_V35_5 on, the bit-offset locals are added and dwFlags becomes __XWORD. The
			// implementation assigns dwFlags to the pElementCallParam pointer, so the parameter
			// carries an address.
			if (CompilerVersions.GE_V35_5)
			{
				stAdditionalInitVars = String.Format("{0}: INT;{1}: BOOL;", BITOFFSET_ADJUSTMENTVAR, TEMP_BOOLVAR);
				stUnsignedOfSize = "__XWORD";
			}


			// The CASE body emitted by GenerateInitFbInitializeImplementation relies on these
			// locals: i for the FOR loops, error for results copied back to the caller, and the
			// owning element pointer.
			return String.Format(
					"METHOD {0} : BOOL\r\n" +
					"VAR_INPUT\r\n" +
					"      pVisElement : POINTER TO BYTE;\r\n" +
					"      parentVis : {1};\r\n" +
					"      dwFlags : {8};\r\n" +
					"END_VAR\r\n" +
					"VAR\r\n" +
					"    {2} : POINTER TO {3};\r\n" +
					"    i : INT;\r\n" +
					"	pElementCallParam : POINTER TO {4};\r\n" +
					"    error : {5};\r\n" +
					"	{6}{7}\r\n" +
					"END_VAR\r\n",
					stMethodName,
					_identifiers.Interfaces.IVisualization,
					OwningElementInstanceName,
					OwningElementTypeName,
					ElementCallParamStructure,
					_identifiers.TraceIdentifiers.VisuStructElementCallError,
					stAdditionalVars, 
					stAdditionalInitVars, 
					stUnsignedOfSize);
		}

		/// <summary>
		/// Create initialize method implementation
		/// </summary>
		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			// With the default OwningElementInstanceName the prefix is "pTrace^.".
			CodeWriter cw = new CodeWriter();
			cw.Prefix = string.Format("{0}^.", OwningElementInstanceName);

			if (_lstCompileErrors.Count > 0)
			{
				AppendErrors(cw);
				return cw.Result;
			}

			cw.AppendWithoutPrefix("{{implicit on}}\r\n");
			// The untyped pVisElement and dwFlags inputs are reinterpreted as the owning element
			// pointer and the call parameter structure pointer. Every branch below goes through
			// these two pointers.
			cw.AppendWithoutPrefix("{0} := pVisElement;", OwningElementInstanceName);
			cw.AppendWithoutPrefix("pElementCallParam := dwFlags;");

			// Each CASE label is the numeric value of the enum member followed by a colon.
			// Example: VisuElemCallType_Init produces "0:".
			cw.AppendWithoutPrefix("CASE pElementCallParam^.iCallType OF");

			//((VisuElemCallType_Init := 0)) 
			cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_Init).ToString() + ":");
			// The Init branch creates the packet, the plots and the appearance, and passes the
			// callback to the caller.
			CreateInitializationStatements(cw);
			if (CompilerVersions.GE_V35_3)
			{
				cw.AppendWithoutPrefix("{{IF defined(variable:pElementCallParam^.itfGeneratedCodeCallback)}}");
				cw.AppendWithoutPrefix("pElementCallParam^.itfGeneratedCodeCallback := generatedCodeCallback;");
				cw.AppendWithoutPrefix("{{END_IF}}");
			}

			//((VisuElemCallType_Update := 1)) 
			cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_Update).ToString() + ":");
			// The Update branch rereads the trace packet and, for newer profiles, refreshes the
			// axis limits.
			CreateInitializationStatementsCallbackUpdate(cw);

			//((VisuElemCallType_ResetTrigger := 2)) 
			if (IsResetTriggerSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_ResetTrigger).ToString() + ":");
				cw.AppendWithoutPrefix("error := generatedCodeCallback.ResetTrigger();");
			}

			//((VisuElemCallType_StartTrace := 6)) 
			if (IsStartTraceSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_StartTrace).ToString() + ":");
				cw.AppendWithoutPrefix("error := generatedCodeCallback.StartTrace();");
			}

			//((VisuElemCallType_StopTrace := 7)) 
			if (IsStopTraceSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_StopTrace).ToString() + ":");
				cw.AppendWithoutPrefix("error := generatedCodeCallback.StopTrace();");
			}

			//((VisuElemCallType_SaveTrace := 8)) 
			if (IsSaveTraceSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_SaveTrace).ToString() + ":");
				cw.AppendWithoutPrefix("error := generatedCodeCallback.SaveTrace(psFilename := ADR(pElementCallParam^.sFilename));");
			}

			//((VisuElemCallType_LoadTrace := 9)) 
			if (IsLoadTraceSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_LoadTrace).ToString() + ":");
				cw.AppendWithoutPrefix("error := generatedCodeCallback.LoadTrace(psFilename := ADR(pElementCallParam^.sFilename));");
			}

			//((VisuElemCallType_IsVariableVisible := 15)) 
			CreateIsVariableVisibleStatement(cw);

			//((VisuElemCallType_GetVariableName := 4)) 
			cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetVariableName).ToString() + ":");
			cw.AppendWithoutPrefix(
@"sValue := generatedCodeCallback.GetVariableName(
                pElementCallParam^.dwVariableIndex);");
			// sValue is a member of the function block, so its address stays valid after the call
			// returns, and the caller reads the name through pElementCallParam^.sValue.
			cw.AppendWithoutPrefix("pElementCallParam^.sValue := ADR(sValue);");

			//((VisuElemCallType_GetVariableNameW := 19)) 
			if (IsGetVariableNameWSupported)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetVariableNameW).ToString() + ":");
				cw.AppendWithoutPrefix(
@"wsValue := generatedCodeCallback.GetVariableNameW(
                pElementCallParam^.dwVariableIndex);");
				cw.AppendWithoutPrefix("pElementCallParam^.sValue := ADR(wsValue);");
			}

			//((VisuElemCallType_GetVariableValue := 5)) 
			cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetVariableValue).ToString() + ":");
			// The value function is chosen at IEC compile time. VisuFctGetVariableValue2 (with a
			// format string) is used if defined, else VisuFctGetVariableValue, else the callback
			// method. Below GE_V35_7 only the last two are considered, and below GE_V35_5 only the
			// method.
			if (CompilerVersions.GE_V35_7)
			{
				cw.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctGetVariableValue2);
				cw.AppendWithoutPrefix(
@"sValue := {0}(
                    itfGeneratedCodeCallback    := generatedCodeCallback,
                    iVarIndex                   := pElementCallParam^.dwVariableIndex,
                    xTriggerTimestampValue      := pElementCallParam^.xTriggerTimestampValue,
                    dwTimeStamp                 := pElementCallParam^.dwTimeStamp,
                    psFormatString              := pElementCallParam^.psFormatString);"
				, _identifiers.TraceIdentifiers.VisuFctGetVariableValue2);
				cw.AppendWithoutPrefix("{{ELSE}}");


				cw.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctGetVariableValue);
				AddGetVariableValueGE_3_5_5(cw);
				cw.AppendWithoutPrefix("{{ELSE}}");
				AddGetVariableValueLT_3_5_5(cw);
				cw.AppendWithoutPrefix("{{END_IF}}");

				cw.AppendWithoutPrefix("{{END_IF}}");
			}
			else if (CompilerVersions.GE_V35_5)
			{
				cw.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctGetVariableValue);
				AddGetVariableValueGE_3_5_5(cw);
				cw.AppendWithoutPrefix("{{ELSE}}");
				AddGetVariableValueLT_3_5_5(cw);
				cw.AppendWithoutPrefix("{{END_IF}}");
			}
			else
			{
				AddGetVariableValueLT_3_5_5(cw);
			}
			cw.AppendWithoutPrefix("pElementCallParam^.sValue := ADR(sValue);");

			//((VisuElemCallType_GetStringApproxMeasurer := 10)) 
			if (CompilerVersions.GE_V35_3)
			{
				// This branch returns a string measurer and also passes the fonts the trace uses
				// to the library.
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetStringApproxMeasurer).ToString() + ":");
				cw.AppendWithoutPrefix("{{IF defined(pou:{0}) AND defined(variable:pElementCallParam^.itfStringApproxMeasurer)}}",
					_identifiers.TraceIdentifiers.VisuFctGetStringApproxMeasurer);
				cw.AppendWithoutPrefix("  pElementCallParam^.itfStringApproxMeasurer := {0}(generatedCodeCallback);",
					_identifiers.TraceIdentifiers.VisuFctGetStringApproxMeasurer);
				cw.AppendWithoutPrefix("{{END_IF}}");

				// Index 0 is always the common y-axis font, taken from the configured appearance
				// settings.
				cw.AppendWithoutPrefix("gen_arrFonts[0].Name := appearanceSettingsConf.m_yAxisCommon.m_fontDesc.m_sName;");
				cw.AppendWithoutPrefix("gen_arrFonts[0].Height := appearanceSettingsConf.m_yAxisCommon.m_fontDesc.m_siSize;");
				cw.AppendWithoutPrefix("gen_arrFonts[0].Flags := appearanceSettingsConf.m_yAxisCommon.m_fontDesc.m_dwFlags;");
				// Example: two distinct additional-axis fonts give arrayCount 3, and the loop
				// fills indices 1 and 2 from arrYAxesSettings[WhichAdditionalYAxis]. This matches
				// the ARRAY [0..2] declared by GenerateInitFbDeclaration.
				int arrayCount = 1;
				if (CompilerVersions.GE_V35_7)
				{
					if (0 < _differentFontsOfAdditionalYAxes.Length)
					{
						arrayCount += _differentFontsOfAdditionalYAxes.Length;

						for (int i = 0; i < _differentFontsOfAdditionalYAxes.Length; ++i)
						{
							int index = i + 1;
							int whichAdditionalYAxis = _differentFontsOfAdditionalYAxes[i].WhichAdditionalYAxis;
							cw.AppendWithoutPrefix("gen_arrFonts[{0}].Name := arrYAxesSettings[{1}].m_fontDesc.m_sName;", index, whichAdditionalYAxis);
							cw.AppendWithoutPrefix("gen_arrFonts[{0}].Height := arrYAxesSettings[{1}].m_fontDesc.m_siSize;", index, whichAdditionalYAxis);
							cw.AppendWithoutPrefix("gen_arrFonts[{0}].Flags := arrYAxesSettings[{1}].m_fontDesc.m_dwFlags;", index, whichAdditionalYAxis);
						}
					}
				}
				cw.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctSetFontInformation);
				cw.AppendWithoutPrefix("{0}(generatedCodeCallback, ADR(gen_arrFonts), {1});",
					_identifiers.TraceIdentifiers.VisuFctSetFontInformation, arrayCount);
				cw.AppendWithoutPrefix("{{END_IF}}");
			}

			//((VisuElemCallType_SetActiveYAxis := 17)) 
			if (CompilerVersions.GE_V35_7)
			{
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_SetActiveYAxis).ToString() + ":");
				cw.AppendWithoutPrefix("{{IF defined(pou:{0}) AND defined(variable:pElementCallParam^.iXPosition)}}",
					_identifiers.TraceIdentifiers.TraceFctSetActiveYAxis);
				cw.AppendWithoutPrefix("{0}(itfGeneratedCodeCallback := generatedCodeCallback, iXPosition := pElementCallParam^.iXPosition);",
					_identifiers.TraceIdentifiers.TraceFctSetActiveYAxis);
				cw.AppendWithoutPrefix("{{END_IF}}");

				//((VisuElemCallType_SetDynamicTrendColors := 18)) 
				cw.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_SetDynamicTrendColors).ToString() + ":");
				cw.AppendWithoutPrefix("{{IF defined(pou:{0}) AND defined(variable:pElementCallParam^.dwFirstColor)}}",
					_identifiers.TraceIdentifiers.TraceFctSetStyleColors);
				cw.AppendWithoutPrefix("{0}(itfGeneratedCodeCallback := generatedCodeCallback, dwFirstColor := pElementCallParam^.dwFirstColor, dwSecondColor := pElementCallParam^.dwSecondColor);",
					_identifiers.TraceIdentifiers.TraceFctSetStyleColors);
				cw.AppendWithoutPrefix("{{END_IF}}");
			}
			// In derived class additional options can be added
			AddAdditionalStatements(cw);

			// Anything added by derived classes through AddAdditionalStatements lands before this
			// END_CASE.
			cw.AppendWithoutPrefix("END_CASE");
			cw.AppendWithoutPrefix("{{implicit off}}\r\n");
			// After every call type, the error result is copied field by field into the caller's
			// parameter structure.
			cw.AppendWithoutPrefix("ElementCall := TRUE;");
			cw.AppendWithoutPrefix("pElementCallParam^.error.udiErrCode := error.udiErrCode;");
			cw.AppendWithoutPrefix("pElementCallParam^.error.iErrorMethod := error.iErrorMethod;");
			cw.AppendWithoutPrefix("pElementCallParam^.error.iErrorAction := error.iErrorAction;");
			cw.AppendWithoutPrefix("pElementCallParam^.error.sAdditionalErrorInfo := error.sAdditionalErrorInfo;");

			// Errors recorded while the body was generated, for example a missing task name found
			// by CreateInitializationTraceMgr, are emitted at the end.
			AppendErrors(cw);

			return cw.ToString();
		}

		#endregion

		/// <summary>
		/// A generator for var indices that can be hidden by the user.
		/// </summary>
		private IEnumerable<int> HideableVariableIndices
		{
			// The enumeration is lazy, so each use walks the variable array again. Variables that
			// are not ITraceMgrVariable3 give a null name through ?. and are skipped.
			get
			{
				for (var i = 0; i < _traceMgrPacket.Variables.Length; i++)
					if (!string.IsNullOrEmpty((_traceMgrPacket.Variables[i] as VisualElem.ITraceMgrVariable3)?.VisibilityVariableName))
						yield return i;
			}
		}

		/// <summary>
		/// Create a statements after IsVisibleVariable.
		/// </summary>
		/// <param name="w"></param>
		protected virtual void CreateIsVariableVisibleStatement(CodeWriter w)
		{
			// Emits the IsVariableVisible and CalledIsVariableVisible branches. Nothing is emitted
			// below GE_V35_6 or when the feature is switched off.
			if (CompilerVersions.GE_V35_6 && IsDynamicVariableVisibilitySupported)
			{
				// ((VisuElemCallType_IsVariableVisible := 15))
				w.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_IsVariableVisible).ToString() + ":");
				// Newer profiles answer visibility in generated code: a nested CASE over the
				// variable index returns the visibility variable's value for each hideable
				// variable.
				if (VisualizationProfileVersions.GE_V35_13)
				{
					if (HideableVariableIndices.Any())
					{
						// The inner CASE is emitted only when at least one variable is hideable.
						// Otherwise the branch is just the TRUE assignment below.
						w.AppendWithoutPrefix("CASE pElementCallParam^.dwVariableIndex OF");
						foreach (var i in HideableVariableIndices)
						{
							var variable = (VisualElem.ITraceMgrVariable3)_traceMgrPacket.Variables[i];

							string positionPragma = null;
							string error = null;

							w.AppendWithoutPrefix("{0}:", i);
							// Wenn es die Variable gibt
							w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", variable.VisibilityVariableName);
							// Wenn es sich um eine kompatible Variable handelt
							w.AppendWithoutPrefix("{{IF (hastype(variable:{0}, BIT) OR hastype(variable:{0}, BOOL))}}", variable.VisibilityVariableName);

							positionPragma = GetPositionPragma(VisualElem.EEditorPosition.VisibilityVariable, i);
							w.AppendWithoutPrefix("pElementCallParam^.xVariableVisible := {0}{1};", positionPragma, variable.VisibilityVariableName);
							
							w.AppendWithoutPrefix("{{ELSE}}"); // variable is not assignment compatible
							error = string.Format(Strings.TraceNoBoolVar_Error, variable.VisibilityVariableName);
							w.AppendWithoutPrefix("{{error '{0}' show_compile}}", error);
							w.AppendWithoutPrefix("{{END_IF}}");
							
							w.AppendWithoutPrefix("{{ELSE}}"); // variable not defined
							// A missing variable gets a different message depending on whether
							// recording happens on a remote application, whose data source must
							// contain it.
							if (TraceRecordingOnRemoteApplication)
								error = string.Format(Strings.TraceVarMissingInDataSource_Error, variable.VisibilityVariableName);
							else
								error = string.Format(Strings.TraceUnknownVar_Error, variable.VisibilityVariableName);
							w.AppendWithoutPrefix("{{error '{0}' show_compile}}", error);
							w.AppendWithoutPrefix("{{END_IF}}");
						}
						// The ELSE of the inner CASE routes every non-hideable index to the TRUE
						// assignment that follows.
						w.AppendWithoutPrefix("ELSE");
					}
					w.AppendWithoutPrefix("pElementCallParam^.xVariableVisible := TRUE;");
					if (HideableVariableIndices.Any())
						w.AppendWithoutPrefix("END_CASE");
				}
				else
				{
					// Older profiles delegate to a library function when it exists and otherwise
					// report every variable as visible.
					w.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.TraceFctIsVariableVisible);
					w.AppendWithoutPrefix(
@"pElementCallParam^.xVariableVisible := {0}(
                    itfGeneratedCodeCallback    := generatedCodeCallback,
                    dwVariableIndex             := pElementCallParam^.dwVariableIndex);"
					, _identifiers.TraceIdentifiers.TraceFctIsVariableVisible);
					w.AppendWithoutPrefix("{{ELSE}}");
					w.AppendWithoutPrefix("pElementCallParam^.xVariableVisible := TRUE;");
					w.AppendWithoutPrefix("{{END_IF}}");
				}

				//((VisuElemCallType_CalledIsVariableVisible := 16))
				w.AppendWithoutPrefix(((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_CalledIsVariableVisible).ToString() + ":");
				if (CompilerVersions.GE_V35_11)
				{
					w.AppendWithoutPrefix("{{IF defined(variable:__datasourcesInstances.dsInst) AND defined(pou:{0})}}", _identifiers.TraceIdentifiers.TraceFctRegisterVariable);
					w.AppendWithoutPrefix("__datasourcesInstances.dsInst.BeginDataConfiguration(TRUE);");
					w.Append(GetActivateCalls());
					w.AppendWithoutPrefix("__datasourcesInstances.dsInst.EndDataConfiguration();");
				}
				else
				{
					w.AppendWithoutPrefix("{{IF defined(variable:__GVL_DataServer.g_Dataserver) AND hasattribute(variable:__GVL_DataServer.g_Dataserver, 'DataServerInstance')}}");
					w.Append(GetActivateCalls());
				}
				w.AppendWithoutPrefix("{{END_IF}}");
			}
		}

		/// <summary>
		/// IAxisSettings3 supplies a named style font (name, size, style). Otherwise the plain font
		/// is used, with flags only when it is an IFontDesc2. iWhichAdditionalYAxis is -1 for the
		/// common y-axis.
		/// </summary>
		private TraceFontDescription CreateFontDescription(PELTELOR.ElreVia.VisualElem.IAxisSettings axisSettings, int iWhichAdditionalYAxis)
		{
			PELTELOR.ElreVia.VisualElem.IAxisSettings3 axisSettings3 = axisSettings as PELTELOR.ElreVia.VisualElem.IAxisSettings3;
			string stName = null;
			float rSize = 0.0f;
			int iFlags = 0;
			if (axisSettings3 == null)
			{
				PELTELOR.ElreVia.VisualElem.IFontDesc font = axisSettings.Font;
				PELTELOR.ElreVia.VisualElem.IFontDesc2 font2 = font as PELTELOR.ElreVia.VisualElem.IFontDesc2;
				if (font2 != null)
					iFlags = (int)font2.Flags;
				
				stName = font.Name;
				rSize = font.Size;
			}
			else
			{
				PELTELOR.ElreVia.VisualElem.INamedFontDescription namedFont = axisSettings3.StyleFont;
				stName = namedFont.Name;
				rSize = namedFont.Size;
				iFlags = (int)namedFont.Style;
			}
			return new TraceFontDescription(stName, rSize, iFlags, iWhichAdditionalYAxis);
		}
		/// <summary>
		/// Collects the fonts of the additional y-axes that differ from the common y-axis font and
		/// from each other. The first axis using each font is kept, and the result is sorted. The
		/// field is reset to null first and always ends as a non-null array.
		/// </summary>
		private void DetermineDifferentFontsOfAdditionalYAxes()
		{
			_differentFontsOfAdditionalYAxes = null;
			VisualElem.IDiagramSettings4 diagram4 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings4;

			if (diagram4 != null)
			{
				VisualElem.IAxisSettings[] yAxes = diagram4.AdditionalYAxes;
				int nofAdditionalAxes = yAxes != null ? yAxes.Length : 0;
				if (0 < nofAdditionalAxes)
				{
					// The dictionaries serve as sets and depend on TraceFontDescription equality.
					// Example: common Arial 12 and axes [Arial 12, Tahoma 10, Tahoma 10] keep only
					// Tahoma 10 from axis 1.
					Dictionary<TraceFontDescription, object> diffFonts = new Dictionary<TraceFontDescription, object>();
					Dictionary<TraceFontDescription, object> addAxesFonts = new Dictionary<TraceFontDescription, object>();


					//First: Y-Axis
					TraceFontDescription tfs = CreateFontDescription((VisualElem.IAxisSettings)_traceMgrPacket.Appearance.YAxisCommon, -1);
					diffFonts.Add(tfs, null);

					//Additional Y-Axes
					for (int i = 0; i < nofAdditionalAxes; ++i)
					{
						tfs = CreateFontDescription(yAxes[i], i);
						if (!diffFonts.ContainsKey(tfs))
						{
							diffFonts.Add(tfs, null);
							addAxesFonts.Add(tfs, null);
						}
					}

					// The sort order fixes the gen_arrFonts index of each font, because the
					// implementation writes entry i at index i + 1.
					List<TraceFontDescription> diffFontsList = new List<TraceFontDescription>();
					diffFontsList.AddRange(addAxesFonts.Keys);
					diffFontsList.Sort(PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition.AlarmFontDescriptionComparer.Instance);
					_differentFontsOfAdditionalYAxes = diffFontsList.ToArray();
				}
			}

			// With no IDiagramSettings4 or no additional axes the result is an empty array, so
			// callers read Length without a null check.
			if (_differentFontsOfAdditionalYAxes == null)
				_differentFontsOfAdditionalYAxes = new TraceFontDescription[0];
		}
		

		/// <summary>
		/// Records the indices of variables with a visibility variable in _lstHidableVariables. It
		/// then declares an analyzer interface array sized to all variables, plus one analyzer
		/// block per hideable variable. Example: four variables with indices 1 and 3 hideable give
		/// ARRAY [0..3], boolVarAnalyzer1 and boolVarAnalyzer3.
		/// </summary>
		private string GetBoolVarAnalyzerDeclaration()
		{
			string stVarAnalyzer = string.Empty;
			VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
			if (variables != null)
			{
				for (int i = 0; i < variables.Length; i++)
				{
					VisualElem.ITraceMgrVariable3 variable3 = variables[i] as VisualElem.ITraceMgrVariable3;
					if (variable3 != null)
					{
						if (!string.IsNullOrEmpty(variable3.VisibilityVariableName))
							_lstHidableVariables.Add(i);
					}
				}
			}

			if (0 < _lstHidableVariables.Count)
			{
				StringBuilder sb = new StringBuilder();
				// The array spans all variables so that indices match the variable indices, and
				// only hideable slots receive an analyzer.
				sb.AppendFormat("aitfBoolVarAnalyzer : ARRAY [0..{0}] OF {1};\r\n", variables.Length - 1, _identifiers.TraceIdentifiers.IBoolVarAnalyzer);
				for (int i = 0; i < _lstHidableVariables.Count; i++)
				{
					int iVarIndex = _lstHidableVariables[i];
					sb.AppendFormat("boolVarAnalyzer{0} : {1};\r\n", iVarIndex, _identifiers.TraceIdentifiers.TraceFbBoolVarAnalyzer);
				}
				stVarAnalyzer = sb.ToString();
			}

			return stVarAnalyzer;
		}

		private string GetBoolVarAnalyzerAssignments()
		{
			string stVarAnalyzer = string.Empty;
			VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
			string stQualifiedApplication = string.Empty;
			// Below GE_V35_11, remote visibility variables are qualified with the full application
			// name plus a dot. Example: "Dev.App." + "xVis" gives "Dev.App.xVis".
			if (!CompilerVersions.GE_V35_11 && TraceRecordingOnRemoteApplication)
				stQualifiedApplication = GetQualifiedApplicationForTraceRecording(true);
			
			if (0 < _lstHidableVariables.Count)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < _lstHidableVariables.Count; i++)
				{
					int iVarIndex = _lstHidableVariables[i];
					// The analyzer name carries the variable index, matching the declarations from
					// GetBoolVarAnalyzerDeclaration.
					sb.AppendFormat("aitfBoolVarAnalyzer[{0}] := boolVarAnalyzer{0};\r\n", iVarIndex);
					string stPositionPragma = GetPositionPragma(VisualElem.EEditorPosition.VisibilityVariable,
							iVarIndex);
					VisualElem.ITraceMgrVariable3 variable3 = variables[iVarIndex] as VisualElem.ITraceMgrVariable3;
					if (variable3 != null)
					{
						string stVisibilityVariableName = variable3.VisibilityVariableName;
						string stName = stQualifiedApplication + stVisibilityVariableName;
						string stErrorMsg = null;

						sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", stName);
						sb.AppendFormat("{{IF (hastype(variable:{0}, BIT) OR hastype(variable:{0}, BOOL))}}\r\n", stName);
						sb.AppendFormat("boolVarAnalyzer{0}.m_VisuFbAnalyzeBoolVar.pVariable := ADR({1}{2});\r\n", 
							iVarIndex, stPositionPragma, stName);
						sb.AppendFormat("boolVarAnalyzer{0}.m_VisuFbAnalyzeBoolVar.dwVarType := INT_TO_DWORD({1}(__TYPEOF({2}{3})));\r\n",
							iVarIndex,  _identifiers.Visu_FctGetVisuType, stPositionPragma, stName);
                        // The emitted __BITOFFSET call writes the analyzer's diBitOffset and the
                        // adjustment local. The next line adds that adjustment to pVariable.
                        sb.AppendFormat("{0} := __BITOFFSET({1}{2}, {3}, boolVarAnalyzer{4}.m_VisuFbAnalyzeBoolVar.diBitOffset);\r\n",
													TEMP_BOOLVAR, stPositionPragma, stName, 
                                                    BITOFFSET_ADJUSTMENTVAR, iVarIndex);
                        sb.AppendFormat("boolVarAnalyzer{0}.m_VisuFbAnalyzeBoolVar.pVariable := boolVarAnalyzer{0}.m_VisuFbAnalyzeBoolVar.pVariable + INT_TO_UINT({1});\r\n",
													iVarIndex, BITOFFSET_ADJUSTMENTVAR);
                        
                        sb.AppendLine("{ELSE}"); // variable is not assignment compatible
						stErrorMsg = string.Format(Strings.TraceNoBoolVar_Error, stVisibilityVariableName);
						sb.AppendFormat("{{error '{0}' show_compile}}", stErrorMsg);
						sb.AppendLine("{END_IF}");

						sb.AppendLine("{ELSE}"); // variable not defined
						if (TraceRecordingOnRemoteApplication)
							stErrorMsg = string.Format(Strings.TraceVarMissingInDataSource_Error, stVisibilityVariableName);
						else
							stErrorMsg = string.Format(Strings.TraceUnknownVar_Error, stVisibilityVariableName);
						
						sb.AppendFormat("{{error '{0}' show_compile}}", stErrorMsg);
						sb.AppendLine("{END_IF}");
					}
					// The registration call passes the full variable count, which matches the
					// declared size of aitfBoolVarAnalyzer.
					sb.AppendFormat("{{IF defined(pou:{0})}}\r\n", _identifiers.TraceIdentifiers.TraceFctSetBoolVarAnalyzer);
					sb.AppendFormat("{0}(generatedCodeCallback, ADR(aitfBoolVarAnalyzer), {1});\r\n",
						_identifiers.TraceIdentifiers.TraceFctSetBoolVarAnalyzer, variables.Length);
					sb.AppendLine("{END_IF}");
				}
				stVarAnalyzer = sb.ToString();
			}
			return stVarAnalyzer;
		}

		/// <summary>
		/// Builds one activation call per hideable variable, naming it by a string literal, and
		/// passes the caller's deactivate flag through. Returns an empty string when no variable is
		/// hideable.
		/// </summary>
		private string GetActivateCalls()
		{
			string activateCount = string.Empty;

			VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
			string stQualifiedApplication = string.Empty;
			if (!CompilerVersions.GE_V35_11 && TraceRecordingOnRemoteApplication)
				stQualifiedApplication = GetQualifiedApplicationForTraceRecording(true);

			// If there are hideable variables, generate activation calls
			if (HideableVariableIndices.Any())
			{
				var activateCalls = new StringBuilder();

				foreach (var iVarIndex in HideableVariableIndices)
				{
					VisualElem.ITraceMgrVariable3 variable3 = variables[iVarIndex] as VisualElem.ITraceMgrVariable3;
					if (variable3 != null)
					{
						string stFullVarName = stQualifiedApplication + variable3.VisibilityVariableName;
						if (CompilerVersions.GE_V35_11)
							activateCalls.AppendFormat("{0}(__datasourcesInstances.dsInst, ADR('{1}'), pElementCallParam^.xDeactivateDataserverVars);\r\n",
								_identifiers.TraceIdentifiers.TraceFctRegisterVariable, stFullVarName);
						else
							activateCalls.AppendFormat("{0}(ADR('{1}'), pElementCallParam^.xDeactivateDataserverVars);\r\n",
								_identifiers.Visu_FctActivateDataServerVar, stFullVarName);
					}
				}

				activateCount = activateCalls.ToString();
			}

			return activateCount;
		}

		private string FunctionCallVisuVisuFctReadTraceMgrPacket
		{
			get
			{
				return
					@"pElementCallParam^.dwTimeStamp := VisuFctReadTraceMgrPacket(
                            itfGeneratedCodeCallback := generatedCodeCallback,
                            dwCursorTimeStamp        := pElementCallParam^.dwTimeStamp,
                            error                    => error,
                            udiTraceState            => pElementCallParam^.udiTraceState,
                            udiTriggerState          => pElementCallParam^.udiTriggerState,
                            eUsecase                 => pElementCallParam^.eUsecase
                        );";
			}
		}

		/// <summary>
		/// The common y-axis limit variables are written to both the configured and the current
		/// settings. Additional axes only write arrYAxesSettings[i], since the empty second member
		/// suppresses the second assignment.
		/// </summary>
		protected void CreateCallbackUpdateMinMaxLimits(CodeWriter w)
		{
			CreateUpdateAxisMinMaxLimits(w, 
				(VisualElem.IAxisSettings)_traceMgrPacket.Appearance.YAxisCommon, 
				"appearanceSettingsConf.m_yAxisCommon",
				"appearanceSettingsCurr.m_yAxisCommon");

			VisualElem.IDiagramSettings4 diagram4 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings4;

			if (diagram4 != null)
			{
				VisualElem.IAxisSettings[] yAxes = diagram4.AdditionalYAxes;
				int nofAdditionalAxes = yAxes != null ? yAxes.Length : 0;
				if (0 < nofAdditionalAxes)
				{
					for (int i = 0; i < nofAdditionalAxes; ++i)
						CreateUpdateAxisMinMaxLimits(w, 
							yAxes[i], 
							String.Format("arrYAxesSettings[{0}]", i), 
							string.Empty);
				}
			}
		}

		/// <summary>
		/// This is the fallback packet read through the callback method. It returns only the
		/// timestamp and the error.
		/// </summary>
		private string MethodCallReadTraceMgrPacket
		{
			get
			{
				return 
@"pElementCallParam^.dwTimeStamp := generatedCodeCallback.ReadTraceMgrPacket(
                    dwCursorTimeStamp := pElementCallParam^.dwTimeStamp,
                    error => error);";
			}
		}

		/// <summary>
		/// Argument 0 of the message format is the element instance name and argument 1 is the
		/// variable.
		/// </summary>
		private void AppendVariableErrorMessage(CodeWriter w, string stErrMsg, string stVariable)
		{
			string stMessage = string.Format(stErrMsg, _elem.InstanceName, stVariable);
			w.AppendWithoutPrefix("{{error '{0}' show_compile}}", stMessage);
		}

		/// <summary>
		/// Emits statements that describe where a trace variable lives. An empty name emits
		/// nothing. Parameter locations get fixed identification numbers. Local variables get size
		/// plus either a property getter or an address, then type and bit offset. Remote variables
		/// get size, type and bit offset of the qualified name.
		/// </summary>
		private void AddVariableDescription(CodeWriter w, string stLValue, string stVariable, string stPositionPragma)
		{
			if (!string.IsNullOrEmpty(stVariable))
			{
				// Parameter locations are resolved now, when the code is generated, so their
				// description is written as numeric constants.
				if (APEnvironment.ParamHelper.IsParamLoc(stVariable))
				{
					IParamInfo pinfo = APEnvironment.ParamHelper.GetParamInfo(stVariable);
					switch (pinfo.State)
					{
						case EParamState.OK:
						{
							w.AppendWithoutPrefix("{0}.m_eAddressFlags := {1}.IOConfig;", stLValue, _identifiers.TraceIdentifiers.EAddressFlags);
							w.AppendWithoutPrefix("{0}.m_udiParameterID := {1};", stLValue, pinfo.ParameterId);
							w.AppendWithoutPrefix("{0}.m_udiModuleType := {1};", stLValue, pinfo.ModuleType);
							w.AppendWithoutPrefix("{0}.m_udiInstance := {1};", stLValue, pinfo.Instance);
							w.AppendWithoutPrefix("{0}.m_udiOffset := {1};", stLValue, pinfo.Offset);
							w.AppendWithoutPrefix("{0}.m_usiSize := {1};", stLValue, pinfo.Size);
							w.AppendWithoutPrefix("{0}.m_Type := {1};", stLValue, (uint)pinfo.Clazz);
							break;
						}
						case EParamState.NoId:
						{
							AppendVariableErrorMessage(w, Strings.TraceParameterNotFound_Error, stVariable);
							break;
						}
						case EParamState.DMId:
						{
							Debug.Assert(false);
							break;
						}
						case EParamState.DMIType:
						{
							AppendVariableErrorMessage(w, Strings.TraceInvalidParameter_Error, stVariable);
							break;
						}
						case EParamState.DMType:
						{
							AppendVariableErrorMessage(w, Strings.TraceInvalidParameterType_Error, stVariable);
							break;
						}
						default:
						{
							AppendVariableErrorMessage(w, Strings.TraceInvalidParameter2_Error, stVariable);
							break;
						}
					}
				}
				else
				{
					// Local recording uses the variable's address or property getter directly.
					if (!TraceRecordingOnRemoteApplication)
					{
						// hier wird pointerI auf die Ziel-Variable gesetzt
						if (stVariable.Contains("%"))
						{
							AppendVariableErrorMessage(w, Strings.TraceInvalidVariable_Error, stVariable);
						}
						else
						{
							// Wenn es die Variable gibt
							w.AppendWithoutPrefix("{{IF defined (variable:{0})}}", stVariable);
							w.AppendWithoutPrefix("{0}.m_usiSize := SIZEOF({1}{2});", stLValue, stPositionPragma, stVariable);
							// __PROPERTYINFO fills pis. A non-zero instance and getter mark a
							// property, which is stored as instance plus getter function.
							// Otherwise the plain variable address is stored.
							w.AppendWithoutPrefix("__PROPERTYINFO({0}{1}, pis);", stPositionPragma, stVariable);
							w.AppendWithoutPrefix("IF 0 <> pis.pInstance AND 0 <> pis.pGetter THEN");
							w.AppendWithoutPrefix("{0}.m_eAddressFlags := {1}.Prop;", stLValue, _identifiers.TraceIdentifiers.EAddressFlags);
							w.AppendWithoutPrefix("{0}.m_pbyAddress := pis.pInstance;", stLValue);
							w.AppendWithoutPrefix("{0}.m_pbyAddressPropertyFunction := pis.pGetter;", stLValue);
							w.AppendWithoutPrefix("ELSE");
							w.AppendWithoutPrefix("{0}.m_pbyAddress := pis.pVarAdr;", stLValue);
							w.AppendWithoutPrefix("END_IF");
							w.AppendWithoutPrefix("{{ELSE}}");
							AppendVariableErrorMessage(w, Strings.TraceInvalidVariable_Error, stVariable);
							w.AppendWithoutPrefix("{{END_IF}}");
						}
					}

					// Remote recording cannot take addresses, so only size, type and bit offset of
					// the qualified name are stored.
					if (TraceRecordingOnRemoteApplication)
					{
						string stFullName = null;
						// From GE_V35_11 on the name is used as given. Older versions prefix the
						// qualified application name with a trailing dot.
						if (CompilerVersions.GE_V35_11)
							stFullName = stVariable;
						else
							stFullName = string.Format("{0}{1}", GetQualifiedApplicationForTraceRecording(true), stVariable);
							
						// Wenn es die Variable gibt
						w.AppendWithoutPrefix("{{IF defined (variable:{0})}}", stFullName);
						w.AppendWithoutPrefix("{0}.m_usiSize := SIZEOF({1});", stLValue, stFullName);
						w.AppendWithoutPrefix("{0}.m_Type := __TYPEOF({1});", stLValue, stFullName);
						w.AppendWithoutPrefix("{0}.m_iBitOffset := __BITOFFSET({1});", stLValue, stFullName);
						w.AppendWithoutPrefix("{{ELSE}}");
						string stErrMossage = string.Format(Strings.TraceVarMissingInDataSource_Error, stVariable);
						w.AppendWithoutPrefix("{{error '{0}' show_compile}}", stErrMossage);
						w.AppendWithoutPrefix("{{END_IF}}");
					}
					else
					{
						// Wenn es die Variable gibt
						w.AppendWithoutPrefix("{{IF defined (variable:{0})}}", stVariable);
						w.AppendWithoutPrefix("{0}.m_Type := __TYPEOF({1}{2});", stLValue, stPositionPragma, stVariable);
						// From GE_V35_5 on, the bit offset goes through the adjustment local, and
						// the adjustment is added to the stored address. Earlier versions write
						// __BITOFFSET directly into m_iBitOffset.
						if (CompilerVersions.GE_V35_5)
						{
							w.AppendWithoutPrefix("{0} := __BITOFFSET({1}{2}, {3}, {4}.m_iBitOffset);", TEMP_BOOLVAR, stPositionPragma, stVariable, BITOFFSET_ADJUSTMENTVAR, stLValue);
							w.AppendWithoutPrefix("{0}.m_pbyAddress := {0}.m_pbyAddress + INT_TO_UINT({1});", stLValue, BITOFFSET_ADJUSTMENTVAR);
						}
						else
							w.AppendWithoutPrefix("{0}.m_iBitOffset := __BITOFFSET({1}{2});", stLValue, stPositionPragma, stVariable);
						w.AppendWithoutPrefix("{{END_IF}}");
					}
				}
			}
		}

		/// <summary>
		/// Emits limit updates only for Fixed-mode axes that implement IAxisSettings5 and name at
		/// least one limit variable, and returns whether anything was emitted. Example:
		/// MinimumVariable "GVL.rMin" with no maximum writes only m_rMinVal := TO_REAL(GVL.rMin).
		/// </summary>
		private bool CreateUpdateAxisMinMaxLimits(CodeWriter w, VisualElem.IAxisSettings axisSettings, string stMember, string stMember2)
		{
			string sMinVal = "m_rMinVal";
			string sMaxVal = "m_rMaxVal";
			bool bResult = false;
			if (axisSettings.Mode == PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Fixed && 
				axisSettings is VisualElem.IAxisSettings5)
			{
				VisualElem.IAxisSettings5 axisSettings5 = axisSettings as VisualElem.IAxisSettings5;

				if (!string.IsNullOrEmpty(axisSettings5.MinimumVariable) ||
					!string.IsNullOrEmpty(axisSettings5.MaximumVariable))
				{
					if (!string.IsNullOrEmpty(axisSettings5.MinimumVariable))
					{
						w.AppendWithoutPrefix("{0}.{1} := TO_REAL({2});", stMember, sMinVal, axisSettings5.MinimumVariable);
						if (!string.IsNullOrEmpty(stMember2))
							w.AppendWithoutPrefix("{0}.{1} := TO_REAL({2});", stMember2, sMinVal, axisSettings5.MinimumVariable);
					}
					if (!string.IsNullOrEmpty(axisSettings5.MaximumVariable))
					{
						w.AppendWithoutPrefix("{0}.{1} := TO_REAL({2});", stMember, sMaxVal, axisSettings5.MaximumVariable);
						if (!string.IsNullOrEmpty(stMember2))
							w.AppendWithoutPrefix("{0}.{1} := TO_REAL({2});", stMember2, sMaxVal, axisSettings5.MaximumVariable);
					}
					bResult = true;
				}
			}
			return bResult;
		}

		/// <summary>
		/// Writes one axis settings structure: grid color, color, font, label, scale mode, limits,
		/// drawing flags and tick marks. For the time axis, bTimeAxis redirects the limit members
		/// to the virtual AppearanceSettingsConf names.
		/// </summary>
		private void CreateInitializationAxis(CodeWriter w, VisualElem.IAxisSettings axisSettings, string stMember, string stLabelDescriptionVariable, bool bTimeAxis)
		{
			PELTELOR.ElreVia.VisualElem.IAxisSettings3 axisSettings3 = axisSettings as PELTELOR.ElreVia.VisualElem.IAxisSettings3;
			if (CompilerVersions.GE_V35_3)
			{
				// From GE_V35_3 on, a named style color is preferred when present. Otherwise, and
				// for older versions, the literal color is written.
				if (axisSettings3 != null && axisSettings3.GridStyleColor != null)
				{
					string stIecMemberName = string.Format("{0}.m_dwGridColor", stMember);
					AddStyleColorAssignment(w, axisSettings3.GridStyleColor, stIecMemberName);
				}
				else
				{
					AddGridColorLT_3_5_3(w, stMember, axisSettings);
				}
			}
			else
			{
				AddGridColorLT_3_5_3(w, stMember, axisSettings);
			}
			w.AppendWithoutPrefix("{0}.m_dwColor := 16#{1:X};", stMember, axisSettings.Color.Name);

			if (CompilerVersions.GE_V35_3)
			{
				if (axisSettings3 != null && axisSettings3.StyleFont != null)
				{
					string stIecMemberName = string.Format("{0}.m_fontDesc", stMember);
					AddStyleFontAssignment(w, axisSettings3.StyleFont, stIecMemberName);
				}
				else
				{
					AddAxisFontAssignmentLT_3_5_3(w, axisSettings, stMember);
				}
			}
			else
			{
				AddAxisFontAssignmentLT_3_5_3(w, axisSettings, stMember);
			}

			if (CompilerVersions.GE_V35_3)
			{
				//For customization you CAN´T use argument substitution:
				//$[LABEL]#generatedCodeCallbackInst.TraceConfigFromFile
				//so we have to remove any reference to quantities

				w.AppendWithoutPrefix("{{IF defined (variable:{0}.m_pbyDescription)}}", stMember);

				if (stLabelDescriptionVariable == null)
					AddAxisLabelLT_3_5_3(w, stMember, axisSettings);
				else
					w.AppendWithoutPrefix("{0}.m_pbyDescription := ADR({1});", stMember, stLabelDescriptionVariable);

				w.AppendWithoutPrefix("{{ELSE}}");
				AddAxisLabelLT_3_5_3(w, stMember, axisSettings);
				w.AppendWithoutPrefix("{{END_IF}}");
			}
			else
			{
				AddAxisLabelLT_3_5_3(w, stMember, axisSettings);
			}


			// The default members apply to y-axes. Derived classes can rename the time-axis
			// members through the virtual properties.
			string stMinVal = "m_rMinVal";
			string stMaxVal = "m_rMaxVal";
			string stRange = "m_rRange";
			if (bTimeAxis)
			{
				stMinVal = AppearanceSettingsConfMinValMember;
				stMaxVal = AppearanceSettingsConfMaxValMember;
				stRange = AppearanceSettingsConfRangeMember;
			}

			string stEAxisScaleModeNamespace = string.Empty;
			// From GE_V35_6 on, the scale mode enum value is qualified with the library enum name.
			if (CompilerVersions.GE_V35_6)
				stEAxisScaleModeNamespace = _identifiers.TraceIdentifiers.EAxisScaleMode + ".";

			w.AppendWithoutPrefix("{0}.m_eMode := {1}{2};", stMember, stEAxisScaleModeNamespace, axisSettings.Mode);
			
			w.AppendWithoutPrefix("{0}.{1} := {2};", stMember, stMinVal, Utils.DoubleToIecStringLiteral(axisSettings.MinVal));
			w.AppendWithoutPrefix("{0}.{1} := {2};", stMember, stMaxVal, Utils.DoubleToIecStringLiteral(axisSettings.MaxVal));
			w.AppendWithoutPrefix("{0}.{1} := {2};", stMember, stRange, Utils.DoubleToIecStringLiteral(axisSettings.Range));

			w.AppendWithoutPrefix("{0}.m_xDrawDescription := {1};", stMember, axisSettings.DrawDescription);
			w.AppendWithoutPrefix("{0}.m_xDrawGrid := {1};", stMember, axisSettings.DrawGrid);

			// Tick mark settings are written only when the axis object implements IAxisSettings2.
			// Otherwise the structure keeps its defaults.
			VisualElem.IAxisSettings2 axisSettings2 = axisSettings as VisualElem.IAxisSettings2;
			if (axisSettings2 != null)
			{
				w.AppendWithoutPrefix("{0}.m_xTickMarkFixedSpacing := {1};", stMember, axisSettings2.TickMarkFixedSpacing);
				w.AppendWithoutPrefix("{0}.m_rTickMarkFixedDistance := {1};", stMember, Utils.DoubleToIecStringLiteral(axisSettings2.TickMarkFixedDistance));
				w.AppendWithoutPrefix("{0}.m_udiTickMarkFixedSubdivisions := {1};", stMember, axisSettings2.TickMarkFixedSubdivisions);
			}
		}

		/// <summary>
		/// Writes the configured appearance (background, frontier mode, time axis and common
		/// y-axis), copies it into the current settings, applies style-based suppression to both,
		/// and hands both to the callback together with the plot pointer.
		/// </summary>
		private void CreateInitializationAppearance(CodeWriter w)
		{
			int iFrontierModeFlag = MakeFrontierModeFlag(
				_traceMgrPacket.Appearance.TimeAxis.Mode, 
				_traceMgrPacket.Appearance.YAxisCommon.Mode);

			// The background flag defaults to true. IDiagramSettings2 can override it, and from
			// GE_V35_7 on DrawBackground overrides again: NoBackground gives false, DrawBackground
			// and FromStyle give true.
			bool xUseBgColor = true;
			VisualElem.IDiagramSettings2 diagramSettings2 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings2;
			VisualElem.IDiagramSettings3 diagramSettings3 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings3;
			VisualElem.IDiagramSettings4 diagramSettings4 = _traceMgrPacket.Appearance.Diagram as VisualElem.IDiagramSettings4;
			if (diagramSettings2 != null)
				xUseBgColor = diagramSettings2.UseBgColor;
			if (CompilerVersions.GE_V35_7)
			{
				if (diagramSettings4 != null)
				{
					PELTELOR.ElreVia.VisualElem.EDiagramBackground draw = diagramSettings4.DrawBackground;
					switch (draw)
					{
						case VisualElem.EDiagramBackground.NoBackground:
							xUseBgColor = false;
							break;
						case VisualElem.EDiagramBackground.DrawBackground:
							xUseBgColor = true;
							break;
						case VisualElem.EDiagramBackground.FromStyle:
							xUseBgColor = true;
							break;
					}

					w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", _identifiers.TraceIdentifiers._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0);
					w.AppendWithoutPrefix("appearanceSettingsConf.m_diagramSettings.m_eDiagramBackground := {0}.{1};", 
						_identifiers.TraceIdentifiers.EDiagramBackground,
						diagramSettings4.DrawBackground.ToString());
					w.AppendWithoutPrefix("{{END_IF}}");
				}
			}

			w.AppendWithoutPrefix("appearanceSettingsConf.m_diagramSettings.m_xUseBgColor := {0};", xUseBgColor);

			if (CompilerVersions.GE_V35_3)
			{
				if (diagramSettings3 != null && diagramSettings3.BgStyleColor != null)
				{
					AddStyleColorAssignment(w, diagramSettings3.BgStyleColor, "appearanceSettingsConf.m_diagramSettings.m_dwBgColor");
				}
				else
				{
					AddBgColorLT_3_5_3(w);
				}
			}
			else
			{
				AddBgColorLT_3_5_3(w);
			}
		
			// Example: an Auto time axis with an Auto y-axis gives 16#1, Fixed with Fixed gives
			// 16#0, and the -1 returned for unlisted modes prints as 16#FFFFFFFF.
			w.AppendWithoutPrefix("appearanceSettingsConf.m_diagramSettings.m_siFrontierModeFlag := 16#{0:X};", iFrontierModeFlag);
			CreateInitializationAxis(w, (VisualElem.IAxisSettings)_traceMgrPacket.Appearance.TimeAxis, "appearanceSettingsConf.m_timeAxis", null, true);
			
			CreateInitializationAxis(w, (VisualElem.IAxisSettings)_traceMgrPacket.Appearance.YAxisCommon, "appearanceSettingsConf.m_yAxisCommon", YAxisDescriptionVariable, false);
			
			// The copy is made after both axes are configured, so the current settings start
			// identical to the configuration. Additional axes live separately in arrYAxesSettings.
			w.AppendWithoutPrefix("appearanceSettingsCurr := appearanceSettingsConf;");

			if (CompilerVersions.GE_V35_7)
			{
				// Suppression is applied to both copies so that they stay consistent.
				w.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.TraceFctSuppressWhiteBackground);
				w.AppendWithoutPrefix("{0}(itfAppearanceSettings := appearanceSettingsConf, sVisuStyleKey := '{1}');",
					_identifiers.TraceIdentifiers.TraceFctSuppressWhiteBackground, VisuStyleKeySuppressWhiteBackground);
				w.AppendWithoutPrefix("{0}(itfAppearanceSettings := appearanceSettingsCurr, sVisuStyleKey := '{1}');",
					_identifiers.TraceIdentifiers.TraceFctSuppressWhiteBackground, VisuStyleKeySuppressWhiteBackground);
				w.AppendWithoutPrefix("{{END_IF}}");
			}

			// The plot pointer is taken from the owning element, which was assigned from
			// pVisElement at the start of the method body.
			w.AppendWithoutPrefix(
@"generatedCodeCallback.SetAppearanceSettings(
                itfAppearanceSettingsConf := appearanceSettingsConf,
                itfAppearanceSettingsCurr := appearanceSettingsCurr,
                pFPlot := ADR({0}^.m_FPlot)
            );", OwningElementInstanceName);
		}

		/// <summary>
		/// Uses the style's named constant if the IEC project defines it, and otherwise the
		/// fallback value as a hex literal.
		/// </summary>
		private void AddStyleColorAssignment(CodeWriter w, VisualElem.INamedStyleColor namedStyleColor, string stIecMemberName)
		{
			string stObjectIdentifier = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedStyleColor.CanonicalName, true);
			w.AppendWithoutPrefix("{{IF defined (variable:{0})}}", stObjectIdentifier);
			w.AppendWithoutPrefix("{0} := {1};", stIecMemberName, stObjectIdentifier);
			w.AppendWithoutPrefix("{{ELSE}}");
			w.AppendWithoutPrefix("{0} := 16#{1:X};", stIecMemberName, namedStyleColor.FallbackValue);
			w.AppendWithoutPrefix("{{END_IF}}");
		}
		/// <summary>
		/// Variant for gradient colors, where element 1 of the object array is the style name. Both
		/// alternatives mask the color to 24 bits. Example: 0x80FF0000 becomes 16#FF0000.
		/// </summary>
		private void AddStyleColorAssignment(CodeWriter w, object[] namedColor, int color, string stIecMemberName)
		{
			if (namedColor != null)
			{
				string stObjectIdentifier = string.Empty;
				if (namedColor != null)
				{
					stObjectIdentifier = StylesNamedObjectsHelper.GetNamedObjectIdentifier((string)namedColor[1], true);
				} 
				w.AppendFormat("{{IF defined (variable:{0})}}\r\n", stObjectIdentifier);
				w.AppendFormat("  {0} := {1} AND 16#FFFFFF;\r\n", stIecMemberName, stObjectIdentifier);
				w.AppendLine("{ELSE}");
				w.AppendFormat("  {0} := 16#{1:X};\r\n", stIecMemberName, color & 0xFFFFFF);
				w.AppendLine("{END_IF}");
			}
			else
			{
				w.AppendFormat("{0} := 16#{1:X};\r\n", stIecMemberName, color & 0xFFFFFF);
			}

		}
		/// <summary>
		/// Uses the named style font if it is defined. Otherwise it writes the literal name, size
		/// and flags derived from the font style.
		/// </summary>
		private void AddStyleFontAssignment(CodeWriter w, VisualElem.INamedFontDescription namedStyleFont, string stIecMemberName)
		{
			string stObjectIdentifier = StylesNamedObjectsHelper.GetNamedObjectIdentifier(namedStyleFont.Identifier, true);
			w.AppendWithoutPrefix("{{IF defined (variable:{0})}}", stObjectIdentifier);
			w.AppendWithoutPrefix("{0}.m_sName := {1}.Name;", stIecMemberName, stObjectIdentifier);
			w.AppendWithoutPrefix("{0}.m_siSize := INT_TO_SINT({1}.Height);", stIecMemberName, stObjectIdentifier);
			w.AppendWithoutPrefix("{0}.m_dwFlags := {1}.Flags;", stIecMemberName, stObjectIdentifier);
			w.AppendWithoutPrefix("{{ELSE}}");
			w.AppendWithoutPrefix("{0}.m_sName := '{1}';", stIecMemberName, namedStyleFont.Name);
			w.AppendWithoutPrefix("{0}.m_siSize := {1};", stIecMemberName, namedStyleFont.Size);
			w.AppendWithoutPrefix("{0}.m_dwFlags := {1};", stIecMemberName, Utils.GetFontFlags(namedStyleFont.Style));
			w.AppendWithoutPrefix("{{END_IF}}");
		}

		/// <summary>
		/// Legacy font assignment used when no style font is available or below GE_V35_3.
		/// </summary>
		private void AddAxisFontAssignmentLT_3_5_3(CodeWriter w, VisualElem.IAxisSettings axisSettings, string stMember)
		{
			w.AppendWithoutPrefix("{0}.m_fontDesc.m_sName := '{1}';", stMember, axisSettings.Font.Name);
			// The font size is rounded before conversion. Example: 10.6 becomes 11.
			w.AppendWithoutPrefix("{0}.m_fontDesc.m_siSize := {1};", stMember, Utils.DoubleToIecStringLiteral(Math.Round(axisSettings.Font.Size)));

			uint uFlags = 0;
			VisualElem.IFontDesc2 font2 = axisSettings.Font as VisualElem.IFontDesc2;
			if (font2 != null)
				uFlags = font2.Flags;

			w.AppendWithoutPrefix("{0}.m_fontDesc.m_dwFlags := {1};", stMember, uFlags);
		}

		private void AddBgColorLT_3_5_3(CodeWriter w)
		{
			w.AppendWithoutPrefix("appearanceSettingsConf.m_diagramSettings.m_dwBgColor := 16#{0:X};", _traceMgrPacket.Appearance.Diagram.BgColor.Name);
		}

		private void AddGridColorLT_3_5_3(CodeWriter w, string stMember, VisualElem.IAxisSettings axisSettings)
		{
			w.AppendWithoutPrefix("{0}.m_dwGridColor := 16#{1:X};", stMember, axisSettings.GridColor.Name);
		}

		private void AddGraphColorLT_3_5_3(CodeWriter w, int i, VisualElem.ITraceMgrVariable variable)
		{
			w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_diGraphColor := 16#{1:X};", i, variable.GraphColor);
		}

		private void AddMaxColorLT_3_5_3(CodeWriter w, int i, VisualElem.ITraceMgrVariable variable)
		{
			w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_diMaxColor := 16#{1:X};", i, variable.MaxColor);
		}

		private void AddMinColorLT_3_5_3(CodeWriter w, int i, VisualElem.ITraceMgrVariable variable)
		{
			w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_diMinColor := 16#{1:X};", i, variable.MinColor);
		}

		/// <summary>
		/// Emitted only for GE_V35_7, IDiagramSettings4 and at least one additional axis. It first
		/// attaches variables to axes, then copies the plots and axis settings into interface
		/// arrays and passes them to the library functions, each only if defined.
		/// </summary>
		protected void CreateSetAdditionalYAxes(CodeWriter w)
		{
			if (CompilerVersions.GE_V35_7 &&
				_traceMgrPacket != null)
			{
				PELTELOR.ElreVia.VisualElem.IDiagramSettings4 diagramSettings4 = _traceMgrPacket.Appearance.Diagram as
					PELTELOR.ElreVia.VisualElem.IDiagramSettings4;
				if (diagramSettings4 != null)
				{
					VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
					int iCountVariables = CountVariables;
					VisualElem.IAxisSettings[] additionalYAxes = diagramSettings4.AdditionalYAxes;
					int iCountAdditionalYAxes = additionalYAxes.Length;
					if (0 < iCountAdditionalYAxes)
					{
						CreateAdditionalYAxesAssignments(w, additionalYAxes, variables, iCountVariables);
						w.AppendWithoutPrefix("{{IF defined(pou:{0})}}",
							_identifiers.TraceIdentifiers.TraceFctSetPlots);
						// The plot copy covers all variables, matching the aitfPlot declaration
						// bounded by VariableArrayUpperBound.
						w.AppendWithoutPrefix("FOR i := 0 TO {0} DO", VariableArrayUpperBound);
						w.AppendWithoutPrefix("aitfPlot[i] := arrPlot[i];");
						w.AppendWithoutPrefix("END_FOR");
						w.AppendWithoutPrefix(
							"{0}(itfGeneratedCodeCallback := generatedCodeCallback, paitfPlot := ADR(aitfPlot));",
							_identifiers.TraceIdentifiers.TraceFctSetPlots);
						w.AppendWithoutPrefix("{{END_IF}}");

						w.AppendWithoutPrefix("{{IF defined(pou:{0})}}",
							_identifiers.TraceIdentifiers.TraceFctSetAdditionalYAxes);
						w.AppendWithoutPrefix("FOR i := 0 TO {0} DO", iCountAdditionalYAxes - 1);
						w.AppendWithoutPrefix("aitfYAxesSettings[i] := arrYAxesSettings[i];");
						w.AppendWithoutPrefix("END_FOR");
						w.AppendWithoutPrefix(
							@"{0}(
					            itfGeneratedCodeCallback	:= generatedCodeCallback, 
                                paitfAdditionalYAxes        := ADR(aitfAdditionalYAxes),
					            paitfAxisSettings 			:= ADR(aitfYAxesSettings),
                                paiAdditionalYAxesPositions := ADR(aiAdditionalYAxesPositions),
					            iCountAdditionalYAxes		:= {1});", 
							_identifiers.TraceIdentifiers.TraceFctSetAdditionalYAxes,
							iCountAdditionalYAxes);
						w.AppendWithoutPrefix("{{END_IF}}");
					}
				}
			}
		}

		/// <summary>
		/// Checks the packet for missing task, empty packet name, invalid trigger level and
		/// oversized buffer, recording errors that appear at the end of the body. It then writes
		/// the packet fields, trigger, condition and variables, and asks the callback to create the
		/// packet.
		/// </summary>
		private void CreateInitializationTraceMgr(CodeWriter w)
		{
			if (String.IsNullOrEmpty(_traceMgrPacket.TaskName))
				_lstCompileErrors.Add(string.Format(Strings.TraceNoTaskConfigured_Error, _elem.InstanceName));
			if (string.IsNullOrEmpty(_traceMgrPacket.PacketName))
				_lstCompileErrors.Add(string.Format(Strings.TraceEmptyPacketNameConfigured_Error, _elem.InstanceName));
			if (_bTriggerLevelDefinedAndInvalid)
				_lstCompileErrors.Add(string.Format(Strings.TraceInvalidTriggerLevelConfigured_Error, _elem.InstanceName));
			// The buffer limit is 2000 entries: 2000 passes, 2001 records
			// TraceInvalidBufferSize_Error.
			if (_traceMgrPacket.BufferEntries > 2000)
				_lstCompileErrors.Add(string.Format(Strings.TraceInvalidBufferSize_Error, _elem.InstanceName, 2000));

			if (!TraceRecordingOnRemoteApplication)
			{
				w.AppendWithoutPrefix("{{IF NOT defined (pou:VisuElemTrace.CmpTraceMgr.TraceMgrGetConfigFromFile)}}");
				w.AppendWithoutPrefix("{{error '{0}' show_compile}}", Strings.OldCmpTraceMgr_Error);
				w.AppendWithoutPrefix("{{END_IF}}");
			}

			int iCountVariables = CountVariables;

			w.AppendWithoutPrefix("traceMgrPacket.m_sPacketName := '{0}';", _traceMgrPacket.PacketName);
			w.AppendWithoutPrefix("traceMgrPacket.m_sTaskName := '{0}';", _traceMgrPacket.TaskName);
			w.AppendWithoutPrefix("traceMgrPacket.m_sComment := '{0}';", _traceMgrPacket.Comment);
			w.AppendWithoutPrefix("traceMgrPacket.m_udiBufferEntries := {0};", _traceMgrPacket.BufferEntries);
			w.AppendWithoutPrefix("traceMgrPacket.m_udiEveryNCycles := {0};", _traceMgrPacket.EveryNCycles);

			PELTELOR.ElreVia.VisualElem.PacketFlags packetFlags = _traceMgrPacket.PacketFlags;
			// The InitialStop flag is added only for visual element versions from the one checked
			// here on, and only when the element's bVarStopTraceInitial member holds a true
			// boolean.
			if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 18, 0))
			{
				PELTELOR.ElreVia.VisualElem.IVisualElemMember memberStopTrace = 
					_elem.GetVisualElemMember(
					"ControlVariables.bVarStopTraceInitial");
				if (memberStopTrace != null &&
					(memberStopTrace.Value is Boolean) &&
					(bool)memberStopTrace.Value)
				{
					packetFlags |= VisualElem.PacketFlags.InitialStop;
				}
			}
			w.AppendWithoutPrefix("traceMgrPacket.m_ePacketFlags := {0};", (uint)packetFlags);

			string stTriggerVariable = _traceMgrPacket.TriggerVariable;
			if (stTriggerVariable == null)
				stTriggerVariable = string.Empty;
			// Without a trigger variable the flags are Undefined. With one they are Defined OR
			// UpdatesAfterTrigger.
			string stETriggerFlags = string.Format("{0}.Undefined", _identifiers.TraceIdentifiers.ETriggerFlags);
			if (!string.IsNullOrEmpty(stTriggerVariable))
				stETriggerFlags = string.Format("{0}.Defined OR {0}.UpdatesAfterTrigger", _identifiers.TraceIdentifiers.ETriggerFlags);

			w.AppendWithoutPrefix("traceMgrPacket.m_eTriggerFlags := {0};", stETriggerFlags);
			w.AppendWithoutPrefix("traceMgrPacket.m_sTriggerVariable := '{0}';", GetVariableName(stTriggerVariable));
			AddVariableDescription(w, "traceMgrPacket.m_TriggerInfo",
				stTriggerVariable,
				GetPositionPragma(VisualElem.EEditorPosition.TriggerVariable, -1));

			string stTriggerLevel = _traceMgrPacket.TriggerLevel;
			if (stTriggerLevel == null)
				stTriggerLevel = string.Empty;
			w.AppendWithoutPrefix("traceMgrPacket.m_sTriggerLevel := '{0}';", stTriggerLevel);
			// Edge and post-trigger samples are written only for a defined trigger, since they
			// have no meaning otherwise.
			if (!string.IsNullOrEmpty(stTriggerVariable))
			{
				w.AppendWithoutPrefix("traceMgrPacket.m_eTriggerEdge := {0};", (int)_traceMgrPacket.TriggerEdge);
				w.AppendWithoutPrefix("traceMgrPacket.m_udiPostTriggerSamples := {0};", (int)_traceMgrPacket.PostTriggerSamples);
			}

			string stCondition = _traceMgrPacket.Condition;
			if (stCondition == null)
				stCondition = string.Empty;
			w.AppendWithoutPrefix("traceMgrPacket.m_sCondition := '{0}';", stCondition);
			AddVariableDescription(w, "traceMgrPacket.m_ConditionInfo", 
				stCondition,
				GetPositionPragma(VisualElem.EEditorPosition.RecordCondition, -1));

			CreateInitializationTraceMgr_Variables(w, iCountVariables);

			// The interface array must be filled from the implementation array before
			// CreateTraceMgrPacket, which receives only the interface array's address.
			w.AppendWithoutPrefix("FOR i := 0 TO {0} DO", VariableArrayUpperBound);
			w.AppendWithoutPrefix("arrItfTraceMgrVariables[i] := arrTraceMgrVariablesImpl[i];");
			w.AppendWithoutPrefix("END_FOR");
			w.AppendWithoutPrefix(
				@"error := generatedCodeCallback.CreateTraceMgrPacket(
                itfTraceMgrPacket := traceMgrPacket,
                pArrItfTraceMgrVariables := ADR(arrItfTraceMgrVariables),
                psApplication := ADR(sApplicationForTraceRecording));");

			// For older profiles the bool variable analyzers are wired up after the packet is
			// created.
			CreateInitalizationTraceMgr_DynamicVisibility_LT_35_13(w);
		}


		/// <summary>
		/// Uses the same three conditions as the declaration fragment in GenerateInitFbDeclaration,
		/// so the analyzer assignments appear only when their declarations exist.
		/// </summary>
		private void CreateInitalizationTraceMgr_DynamicVisibility_LT_35_13(CodeWriter w)
		{
			if (CompilerVersions.GE_V35_6 &&
				VisualizationProfileVersions.LT_V35_13 &&
				IsDynamicVariableVisibilitySupported)
				w.Append(GetBoolVarAnalyzerAssignments());
		}

		/// <summary>
		/// Writes each trace variable's name, colors, graph type, warnings, remote buffer, address
		/// description and version-dependent display, line and fill settings into
		/// arrTraceMgrVariablesImpl[i].
		/// </summary>
		private void CreateInitializationTraceMgr_Variables(CodeWriter w, int iCountVariables)
		{
			VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
			for (int i = 0; i < iCountVariables; ++i)
			{
				w.AppendWithoutPrefix(
					@"arrTraceMgrVariablesImpl[{0}].m_sVariableName := '{1}';",
					i, GetVariableName(variables[i].VariableName));
				PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2 variable2 = variables[i] as 
					PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2;
				VisualElem.ITraceMgrVariable4 variable4 = variables[i] as
					VisualElem.ITraceMgrVariable4;
				VisualElem.ITraceMgrVariable5 variable5 = variables[i] as
					VisualElem.ITraceMgrVariable5;
					PELTELOR.ElreVia.VisualElem.ITraceMgrVariable7 variable7 = variables[i] as
					PELTELOR.ElreVia.VisualElem.ITraceMgrVariable7;
				
				CreateInitializationTraceMgr_Variables_Color(w, variables, i, variable2);
				
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_eGraphType := {1};", i, (int)variables[i].GraphType);
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_xActivateMaxWarning := {1};", i, variables[i].ActivateMaxWarning);
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_xActivateMinWarning := {1};", i, variables[i].ActivateMinWarning);

				if (variables[i].ActivateMaxWarning)
					CreateInitializationTraceMgr_Variables_ActivateMaxWarning(w, variables, i, variable2);

				if (variables[i].ActivateMinWarning)
					CreateInitializationTraceMgr_Variables_ActivateMinWarning(w, variables, i, variable2);

				// Remote recording gives each variable its own byte buffer, declared by
				// DataserverBufferArray under the same index.
				if (TraceRecordingOnRemoteApplication)
					w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].SetBuffer(ADR(arrbyBuffer{0}), SIZEOF(arrbyBuffer{0}));", i);

				string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_VariableInfo", i);
				AddVariableDescription(w, stIecMemberName,
					variables[i].VariableName,
					GetPositionPragma(VisualElem.EEditorPosition.Variable, i));

				// _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_
				if (CompilerVersions.GE_V35_7)
					CreateInitializationTraceMgr_Variables_DisplayName_GE_35_7(w, i, variable4);

				// _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_8_0_
				if (CompilerVersions.GE_V35_8)
					CreateInitializationTraceMgr_Variables_LineStyleWidth_GE_35_8(w, i, variable5);

					// Fill-area settings are requested for every variable. The called method
					// checks the trace version and the variable type itself.
					CreateInitializationTraceMgr_Variables_FillArea(w, i, variable7);
			}
		}

		private static void CreateInitializationTraceMgr_Variables_LineStyleWidth_GE_35_8(CodeWriter w, int i, PELTELOR.ElreVia.VisualElem.ITraceMgrVariable5 variable5)
		{
			if (variable5 != null)
			{
				if (variable5.LineStyle != VisualElem.EPenStyle.Solid ||
					1 < variable5.LineWidth)
				{
					w.AppendWithoutPrefix("{{IF defined(variable:VisuElemTrace._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_8_0_)}}");
					if (variable5.LineStyle != VisualElem.EPenStyle.Solid)
						w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_eLineStyle := {1};", i, (Int16)variable5.LineStyle);

					if (1 < variable5.LineWidth)
						w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_usiLineWidth := {1};", i, variable5.LineWidth);

					w.AppendWithoutPrefix("{{END_IF}}");
				}
			}
		}

		/// <summary>
		/// The description text ID is written only when set. The display-name flag is always
		/// written when the variable supports it.
		/// </summary>
		private static void CreateInitializationTraceMgr_Variables_DisplayName_GE_35_7(CodeWriter w, int i, VisualElem.ITraceMgrVariable4 variable4)
		{
			if (variable4 != null)
			{
				w.AppendWithoutPrefix("{{IF defined(variable:VisuElemTrace._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_)}}");
				if (!string.IsNullOrEmpty(variable4.DescriptionTextID))
					w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_sDescriptionTextID := '{1}';",
						i, variable4.DescriptionTextID);

				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_xDisplayVariableName := {1};", i, variable4.DisplayVariableName);
				w.AppendWithoutPrefix("{{END_IF}}");
			}
		}

		/// <summary>
		/// The warning area is written as a float literal, and the color comes from the style when
		/// available.
		/// </summary>
		private void CreateInitializationTraceMgr_Variables_ActivateMinWarning(CodeWriter w, VisualElem.ITraceMgrVariable[] variables, int i, PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2 variable2)
		{
			w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_rMinWarningArea := {1};",
				i, Utils.FloatToIecStringLiteral(variables[i].MinWarningArea));
			if (CompilerVersions.GE_V35_3)
			{
				if (variable2 != null && variable2.MinStyleColor != null)
				{
					string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_diMinColor", i);
					AddStyleColorAssignment(w, variable2.MinStyleColor, stIecMemberName);
				}
				else
				{
					AddMinColorLT_3_5_3(w, i, variables[i]);
				}
			}
			else
			{
				AddMinColorLT_3_5_3(w, i, variables[i]);
			}
		}

		private void CreateInitializationTraceMgr_Variables_ActivateMaxWarning(CodeWriter w, VisualElem.ITraceMgrVariable[] variables, int i, PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2 variable2)
		{
			w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_rMaxWarningArea := {1};",
				i, Utils.FloatToIecStringLiteral(variables[i].MaxWarningArea));

			if (CompilerVersions.GE_V35_3)
			{
				if (variable2 != null && variable2.MaxStyleColor != null)
				{
					string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_diMaxColor", i);
					AddStyleColorAssignment(w, variable2.MaxStyleColor, stIecMemberName);
				}
				else
				{
					AddMaxColorLT_3_5_3(w, i, variables[i]);
				}
			}
			else
			{
				AddMaxColorLT_3_5_3(w, i, variables[i]);
			}
		}

		private void CreateInitializationTraceMgr_Variables_FillArea(CodeWriter w, int i, PELTELOR.ElreVia.VisualElem.ITraceMgrVariable7 variable7)
		{
			if (Utilities.GetCurrentVisuElemTraceVersion() < new Version(3, 5, 13, 0))
				return;

			if (variable7 == null)
				return;

			// Standard curve type, NoBackground filling and alpha 255 are treated as defaults and
			// left unwritten.
			if (variable7.CurveType != VisualElem.ECurveType.Standard)
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_eCurveType := {1};", i, (int)variable7.CurveType);

			if (variable7.CurveAreaFillingType != VisualElem.EFillingType.NoBackground)
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_eFillingType := {1};", i, (int)variable7.CurveAreaFillingType);

			if (variable7.CurveAreaFillingType == VisualElem.EFillingType.Gradient)
			{
				string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_gradient", i);
				AddGradient(w, variable7.CurveAreaFillGradient, stIecMemberName);
			}

			if (variable7.CurveAreaUseFillColor &&
				variable7.CurveAreaFillStyleColor != null)
			{
				string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_diFillingColor", i);
				AddStyleColorAssignment(w, variable7.CurveAreaFillStyleColor, stIecMemberName);
			}
			else
			{
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_diFillingColor := arrTraceMgrVariablesImpl[{0}].m_diGraphColor;", i);
			}

			if (variable7.CurveAreaFillAlphaColor != 255)
				w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].m_iFillingAlpha := {1};", i, variable7.CurveAreaFillAlphaColor);
		}

		/// <summary>
		/// Chooses between the named style color and the literal graph color.
		/// </summary>
		private void CreateInitializationTraceMgr_Variables_Color(CodeWriter w, VisualElem.ITraceMgrVariable[] variables, int i, PELTELOR.ElreVia.VisualElem.ITraceMgrVariable2 variable2)
		{
			if (CompilerVersions.GE_V35_3)
			{
				if (variable2 != null && variable2.GraphStyleColor != null)
				{
					string stIecMemberName = string.Format("arrTraceMgrVariablesImpl[{0}].m_diGraphColor", i);
					AddStyleColorAssignment(w, variable2.GraphStyleColor, stIecMemberName);
				}
				else
				{
					AddGraphColorLT_3_5_3(w, i, variables[i]);
				}
			}
			else
			{
				AddGraphColorLT_3_5_3(w, i, variables[i]);
			}
		}

		// arguments: int PELTELOR.ElreVia.VisualElem.IXYGradientView.GradientType, int PELTELOR.ElreVia.VisualElem.IXYGradientView.UseTwoColors
		private void AddGradient(CodeWriter w, PELTELOR.ElreVia.VisualElem.IXYGradientViewEx gratientView, string stStructName)
		{
			const string FB_GRAD_diColor1 = "diColor1";
			const string FB_GRAD_bTranspColor1 = "bTranspColor1";
			const string FB_GRAD_diColor2 = "diColor2";
			const string FB_GRAD_bTranspColor2 = "bTranspColor2";
			const string FB_GRAD_iAngle = "iAngle";
			const string FB_GRAD_iCenterX = "iCenterX";
			const string FB_GRAD_iCenterY = "iCenterY";
			const string FB_GRAD_eGradientType = "eGradientType";
			const string FB_GRAD_xUseTwoColors = "xUseTwoColors";
			const string FB_GRAD_dwColorBrightness = "dwColorBrightness";
			// Each color is split in two: the low 24 bits go to the color member and the top byte
			// to the transparency member. Example: 0x80FF0000 gives diColor1 16#FF0000 and
			// bTranspColor1 16#80.
			string stIecMemberName = string.Format("{0}.{1}", stStructName, FB_GRAD_diColor1);
			AddStyleColorAssignment(w, (object[])gratientView.NamedColor1, gratientView.Color1, stIecMemberName);
			w.AppendFormat("{0}.{1} := 16#{2:X};\r\n", stStructName, FB_GRAD_bTranspColor1, (gratientView.Color1 & 0xFF000000) >> 24);

			stIecMemberName = string.Format("{0}.{1}", stStructName, FB_GRAD_diColor2);
			AddStyleColorAssignment(w, (object[])gratientView.NamedColor2, gratientView.Color2, stIecMemberName);
			w.AppendFormat("{0}.{1} := 16#{2:X};\r\n", stStructName, FB_GRAD_bTranspColor2, (gratientView.Color2 & 0xFF000000) >> 24);

			w.AppendFormat("{0}.{1} := {2};\r\n", stStructName, FB_GRAD_iAngle, gratientView.Angle);
			w.AppendFormat("{0}.{1} := {2};\r\n", stStructName, FB_GRAD_iCenterX, gratientView.CenterX);
			w.AppendFormat("{0}.{1} := {2};\r\n", stStructName, FB_GRAD_iCenterY, gratientView.CenterY);

			switch (gratientView.GradientType)
			{
				case (int)PELTELOR.ElreVia.PropertyView.GradientLookType.linear:
					stIecMemberName = "LINEAR";
					break;
				case (int)PELTELOR.ElreVia.PropertyView.GradientLookType.radial:
					stIecMemberName = "RADIAL";
					break;
				case (int)PELTELOR.ElreVia.PropertyView.GradientLookType.axial:
					stIecMemberName = "AXIAL";
					break;
				default:
					stIecMemberName = "LINEAR";
					break;
			}
			// The gradient type is written as its numeric value.
			w.AppendFormat("{0}.{1} := {2};\r\n", stStructName, FB_GRAD_eGradientType, gratientView.GradientType);
			stIecMemberName = gratientView.UseTwoColors == 0 ? "TRUE" : "FALSE";
			w.AppendFormat("{0}.{1} := {2};\r\n", stStructName, FB_GRAD_xUseTwoColors, stIecMemberName);

			stIecMemberName = string.Format("{0}.{1}", stStructName, FB_GRAD_dwColorBrightness);
			AddStyleColorAssignment(w, (object[])gratientView.NamedColorBrightness, gratientView.ColorBrightness, stIecMemberName);
		}

		/// <summary>
		/// Order of the Init branch: owner, callback initialization (including additional-axis
		/// setup), packet creation, attaching variables to additional axes, and appearance. Nothing
		/// is emitted when no packet was supplied.
		/// </summary>
		private void CreateInitializationStatements(CodeWriter w)
		{
			if (_traceMgrPacket != null)
			{
				CreateInitializationStatementsAssignOwner(w);
				CreateInitializationStatementsCallbackInitialize(w);
				if (IsTraceMgrPacketToCreate)
					CreateInitializationTraceMgr(w);
				CreateSetAdditionalYAxes(w);
				CreateInitializationAppearance(w);
			}
		}

		/// <summary>
		/// Returns 0 when the packet or its variable array is null, so loops over the variables do
		/// nothing in that case.
		/// </summary>
		protected int CountVariables
		{
			get
			{
				int iCountVariables = 0;
				if (_traceMgrPacket != null)
				{
					VisualElem.ITraceMgrVariable[] variables = _traceMgrPacket.Variables;
					if (variables != null)
					{
						iCountVariables = variables.Length;
					}
				}
				return iCountVariables;
			}
		}

		//For defining constant (dimension of variable lists and default size in Initialization method)
		protected virtual string VariableArrayUpperBound
		{
			// Never below 0, so generated arrays always have at least one element. Example: 0
			// variables give "0", 5 variables give "4".
			get
			{
				int iCountVariables = CountVariables - 1;
				if (iCountVariables < 0)
					iCountVariables = 0; 
				return iCountVariables.ToString();
			}
		}

		/// <summary>
		/// Name of the application that holds the trace data, or empty when none is found.
		/// </summary>
		private string ApplicationForTraceRecording
		{
			get
			{
				string stApplication = string.Empty;
				IMetaObjectStub moApp = APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(_moVisu, _elem);
				if (moApp != null)
				{
					stApplication = moApp.Name;
				}
				return stApplication;
			}
		}

		/// <summary>
		/// With GE_V35_11 and no trailing dot, returns the element's m_sApplication value.
		/// Otherwise returns the full name of the data-holding application, with a dot appended
		/// only for a non-empty name when requested.
		/// </summary>
		protected virtual string GetQualifiedApplicationForTraceRecording(bool bIncludeDotAtEnd)
		{
			if (CompilerVersions.GE_V35_11 && !bIncludeDotAtEnd)
				return RemoteApplication;
			
			string result = string.Empty;
			IMetaObjectStub applicationObject = APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(_moVisu, _elem);
			if (applicationObject != null)
			{
				result = APEnvironment.ObjectManagerUtilities.GetFullApplicationName(applicationObject);
				if (!string.IsNullOrEmpty(result) && bIncludeDotAtEnd)
					result += ".";
			}
			return result;
		}

		/// <summary>
		/// From GE_V35_11 on, recording is remote whenever a data source is configured. Before that
		/// it is remote when the data-holding application's name differs from the full name of the
		/// application that owns the visualization.
		/// </summary>
		protected virtual bool TraceRecordingOnRemoteApplication
		{
			get
			{
				if (CompilerVersions.GE_V35_11)
					return !string.IsNullOrEmpty(DataSource);
				
				string applicationForTraceRec = APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(_elem);

				if (string.IsNullOrEmpty(applicationForTraceRec))
					return false;

				IMetaObjectStub moOwningApp = APEnvironment.ObjectManagerUtilities.FindOwningObject(
					_moVisu.ProjectHandle,
					_moVisu.ObjectGuid,
					typeof(IApplicationObject));

				string visuApplicationForTraceRec = APEnvironment.ObjectManagerUtilities.GetFullApplicationName(moOwningApp);

				return (!applicationForTraceRec.Equals(visuApplicationForTraceRec));
			}
		}

		/// <summary>
		/// Parameter locations are replaced by their visible name. Any other string is returned
		/// unchanged.
		/// </summary>
		private string GetVariableName(string stVariable)
		{
			if (APEnvironment.ParamHelper.IsParamLoc(stVariable))
			{
				return APEnvironment.ParamHelper.VisibleName(stVariable, false);
			}
			else
			{
				return stVariable;
			}
		}

		private void AppendErrors(CodeWriter cw)
		{
			foreach (string stError in _lstCompileErrors)
				cw.AppendWithoutPrefix("{{error '{0}' show_compile}}", stError);
		}

		/// <summary>
		/// Maps the scale modes of the time axis and the y-axis to frontier flag bits. Example: an
		/// Auto time axis with a FixedLength y-axis gives 0x0012.
		/// </summary>
		private static int MakeFrontierModeFlag(
			// one of value EAxisScaleMode
			PELTELOR.ElreVia.VisualElem.EAxisScaleMode x,
			// one of value EAxisScaleMode
			PELTELOR.ElreVia.VisualElem.EAxisScaleMode y)
		{
			switch (x)
			{
				case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Auto):
					switch (y)
					{
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Auto):
							return 0x0001;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.FixedLength):
							return 0x0010 | 0x0002;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Fixed):
							return 0x002;
						default:
							break;
					}
					break;

				case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.FixedLength):
					switch (y)
					{
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Auto):
							return 0x000C;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.FixedLength):
							return 0x0010 | 0x0008 /* ET_YAXIS_IGNORE */;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Fixed):
							return 0x008;
						default:
							break;
					}
					break;

				case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Fixed):
					switch (y)
					{
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Auto):
							return 0x0004;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.FixedLength):
							return 0x0010 /* ET_XAXIS_OPEN */;
						case (PELTELOR.ElreVia.VisualElem.EAxisScaleMode.Fixed):
							return 0x000;
						default:
							break;
					}
					break;

				default:
					break;
			}

			// Reached only for modes outside the three handled cases.
			return (-1);
		}

		/// <summary>
		/// The label variable name depends on the Unicode strings option, which also decides
		/// WSTRING or STRING in GetYAxisLabelVariableDeclaration.
		/// </summary>
		private static string YAxisDescriptionVariable
		{
			get
			{
				string stYAxisDescriptionVariable = null;
				if (OptionHelper.UnicodeStrings)
					stYAxisDescriptionVariable = "wsYAxisLabel";
				else
					stYAxisDescriptionVariable = "sYAxisLabel";
				return stYAxisDescriptionVariable;
			}
		}

		/// <summary>
		/// Appends the axis index. Example: axis 0 gives sYAxisLabel0, or wsYAxisLabel0 with
		/// Unicode strings.
		/// </summary>
		private static string GetAdditionalYAxisDescriptionVariable(int i)
		{
			string stYAxisDescriptionVariable = null;
			if (OptionHelper.UnicodeStrings)
				stYAxisDescriptionVariable = "wsYAxisLabel";
			else
				stYAxisDescriptionVariable = "sYAxisLabel";

			return stYAxisDescriptionVariable + i.ToString();
		}

		private void AddAxisLabelLT_3_5_3(CodeWriter w, string stMember, VisualElem.IAxisSettings axisSettings)
		{
			w.AppendWithoutPrefix("{0}.m_sDescription := '{1}';", stMember, axisSettings.Description);
		}

		protected string GetPositionPragma(VisualElem.EEditorPosition eEditorPosition, int iVariableIndex)
		{
			VisualSourcePosition vsp = new VisualSourcePosition(_lPosition);
			VisualElem.EEditorPosition eEditorPosition2 = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(
				eEditorPosition, 
				iVariableIndex);
			vsp.SetElementSpecificPosition((ushort)eEditorPosition2);
			return string.Format("{{p {0}}}", vsp.Position);
		}

		private void AddGetVariableValueGE_3_5_5(CodeWriter w)
		{
			w.AppendWithoutPrefix(
@"sValue := {0}(
                    itfGeneratedCodeCallback    := generatedCodeCallback,
                    iVarIndex                   := pElementCallParam^.dwVariableIndex,
                    xTriggerTimestampValue      := pElementCallParam^.xTriggerTimestampValue,
                    dwTimeStamp                 := pElementCallParam^.dwTimeStamp);"
			, _identifiers.TraceIdentifiers.VisuFctGetVariableValue);
		}

		private void AddGetVariableValueLT_3_5_5(CodeWriter w)
		{
			w.AppendWithoutPrefix(
				@"sValue := generatedCodeCallback.GetVariableValue(
                iVarIndex := pElementCallParam^.dwVariableIndex,
                xTriggerTimestampValue := pElementCallParam^.xTriggerTimestampValue);");
		}
		
		/// <summary>
		/// The label is empty when the description is null or not drawn, and is cut to 255
		/// characters. Its length becomes the string dimension. Example: "Pressure" gives
		/// sYAxisLabel : STRING(8) := 'Pressure'.
		/// </summary>
		private string GetYAxisLabelVariableDeclaration(PELTELOR.ElreVia.VisualElem.IAxisSettings axisSettings, string stYAxisDescriptionVariable)
		{
			string result = null;

			string stDescription = axisSettings.Description;
			if (stDescription == null || !axisSettings.DrawDescription)
				stDescription = string.Empty;

			if (stDescription.Length > 255)
				stDescription = stDescription.Substring(0, 255);

			if (OptionHelper.UnicodeStrings)
				result = string.Format("{0} : WSTRING({1}) := \"{2}\";",
					stYAxisDescriptionVariable,
					stDescription.Length,
					stDescription);
			else
				result = string.Format("{0} : STRING({1}) := '{2}';",
					stYAxisDescriptionVariable,
					stDescription.Length,
					stDescription);
			return result;
		}

		/// <summary>
		/// Writes every additional axis's settings, then emits a FOR loop that connects each plot
		/// axis to its settings and adds it to the owning element's plot. Nothing is emitted below
		/// GE_V35_7 or without additional axes.
		/// </summary>
		protected void AddAdditionalYAxesInitialization(CodeWriter w)
		{
			if (CompilerVersions.GE_V35_7 &&
				_traceMgrPacket != null)
			{
				PELTELOR.ElreVia.VisualElem.IDiagramSettings4 diagramSettings4 = _traceMgrPacket.Appearance.Diagram as
					PELTELOR.ElreVia.VisualElem.IDiagramSettings4;
				if (diagramSettings4 != null)
				{
					VisualElem.IAxisSettings[] additionalYAxes = diagramSettings4.AdditionalYAxes;
					int iCountAdditionalYAxes = additionalYAxes.Length;
					if (0 < iCountAdditionalYAxes)
					{
						for (int iAdditional = 0; iAdditional < iCountAdditionalYAxes; ++iAdditional)
						{
							CreateInitializationAxis(w, additionalYAxes[iAdditional],
								string.Format("arrYAxesSettings[{0}]", iAdditional),
								GetAdditionalYAxisDescriptionVariable(iAdditional), false);
						}
						// The loop bound is the axis count minus one, matching the ARRAY [0..n-1]
						// declarations.
						w.AppendWithoutPrefix(
							@"{{IF defined(variable:{0})}}
                            FOR i := 0 TO {1} DO",
							_identifiers.TraceIdentifiers._VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_,
							iCountAdditionalYAxes - 1);
						w.AppendWithoutPrefix(@"aitfAdditionalYAxes[i] := arrAdditionalYAxes[i];
                        {{IF defined(pou:{0})}}
                            {0}(
                                itfPlotAxis			:= arrAdditionalYAxes[i],
                                itfAxisSettings		:= arrYAxesSettings[i],
                                eAxisType			:= {1}.Vert,
                                xMicroSeconds		:= FALSE);
                        {{END_IF}}",
							_identifiers.TraceIdentifiers.TraceFctSetAxisSettings,
							_identifiers.TraceIdentifiers.EPlotAxisType);
						// Each additional axis is added to the plot by address.
						w.AppendWithoutPrefix("{0}^.m_FPlot.AddYAxis(ADR(aitfAdditionalYAxes[i]));",
							OwningElementInstanceName);
						w.AppendWithoutPrefix(
							@"
                            END_FOR
                        {{END_IF}}");
					}
				}
			}
		}

		/// <summary>
		/// Returns the element's m_sApplication member value. It is empty when the member or its
		/// value is missing, and null when the value is not a string.
		/// </summary>
		protected string RemoteApplication
		{
			get
			{
				string stApplication = string.Empty;
				PELTELOR.ElreVia.VisualElem.IVisualElemMember member = 
					_elem.GetVisualElemMember("m_sApplication");
				if (member != null &&
					member.Value != null)
				{
					stApplication = member.Value as string;
				}
				
				return stApplication;
			}
		}

		/// <summary>
		/// Returns the element's m_sDatasource member value on the same terms as RemoteApplication.
		/// </summary>
		protected string DataSource
		{
			get
			{
				string stDataSource = string.Empty;
				PELTELOR.ElreVia.VisualElem.IVisualElemMember member =
					_elem.GetVisualElemMember("m_sDatasource");
				if (member != null &&
					member.Value != null)
				{
					stDataSource = member.Value as string;
				}

				return stDataSource;
			}
		}

		/// <summary>
		/// Emits a compile error unless the data source's constants define the application, then
		/// assigns the data source to the callback. Example: data source "DS1" and application
		/// "App" check DS1Constants.__App, and with owner "m_TraceMgrPacketReaderRemote" the
		/// assigned member is
		/// generatedCodeCallbackInst.m_TraceMgrPacketReaderRemote.m_RequestBuilderSharedData.m_itfDatasource.
		/// </summary>
		protected void AppendPassDatasourceAndCheckApplication(CodeWriter w, string stOwningMember, string stLibraryVersionVariable)
		{
			string stApplication = RemoteApplication;
			string stDataSourceInstance = String.Format("{0}Constants", DataSource);
			w.AppendWithoutPrefix("{{IF NOT defined(variable:{0}.__{1})}}", stDataSourceInstance, stApplication);
			w.AppendWithoutPrefix("{{error '{0}' show_compile}}", String.Format(Strings.UnknownApplication_Error, stApplication, stDataSourceInstance));
			w.AppendWithoutPrefix("{{END_IF}}");

			bool bLibraryVersionCheck = !string.IsNullOrEmpty(stLibraryVersionVariable);

			if (bLibraryVersionCheck)
			{
				w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", stLibraryVersionVariable);
			}
			// The shared-data member name depends on GE_V35_11.
			string callbackDatasourceAccessMember = "m_DataserverClientSharedData";
			if (CompilerVersions.GE_V35_11)
				callbackDatasourceAccessMember = "m_RequestBuilderSharedData";
						
			string datasourcesOwningMemeber = string.Empty;
			if (!string.IsNullOrEmpty(stOwningMember))
				datasourcesOwningMemeber = stOwningMember + ".";
			
			w.AppendWithoutPrefix(String.Format("generatedCodeCallbackInst.{1}{2}.m_itfDatasource := __datasourcesInstances.dsInst.GetDatasource('{0}');", DataSource, datasourcesOwningMemeber,  callbackDatasourceAccessMember));

			if (bLibraryVersionCheck)
			{
				w.AppendWithoutPrefix("{{END_IF}}");
			}
		}

		#region variability

		/// <summary>
		/// Feature switches that are all true here. Derived classes override them to drop CASE
		/// branches or declarations.
		/// </summary>
		protected virtual bool IsTraceMgrPacketToCreate { get { return true; } }
		protected virtual bool IsApplicationVariableNeeded { get { return true; } }
		protected virtual bool IsResetTriggerSupported { get { return true; } }
		protected virtual bool IsStartTraceSupported { get { return true; } }
		protected virtual bool IsStopTraceSupported { get { return true; } }
		protected virtual bool IsSaveTraceSupported { get { return true; } }
		protected virtual bool IsLoadTraceSupported { get { return true; } }
		protected virtual bool IsDynamicVariableVisibilitySupported { get { return true; } }
		
		protected virtual bool IsGetVariableNameWSupported
		{
			get { return true; }
		}
		
		protected virtual void AddAdditionalStatements(CodeWriter w)
		{
			// GE_V3_5_5
			if (CompilerVersions.GE_V35_5)
			{
				//((VisuElemCallType_GetMinMaxTimestamps := 13)) 
				w.AppendWithoutPrefix("{0}: ", ((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetMinMaxTimestamps));
				w.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctGetMinMaxTimestamps);
				w.AppendWithoutPrefix("error := {0}(\r\n"+
@"                    itfGeneratedCodeCallback    := generatedCodeCallback, 
                    dwMinTimestamp              => pElementCallParam^.dwMinTimeStamp,
                    dwMaxTimestamp              => pElementCallParam^.dwMaxTimeStamp);", _identifiers.TraceIdentifiers.VisuFctGetMinMaxTimestamps);
				w.AppendWithoutPrefix("{{END_IF}}");

				//((VisuElemCallType_GetTooltip := 14)) 
				w.AppendWithoutPrefix("{0}: ", ((int)PELTELOR.Visu.VisuElemCallType.VisuElemCallType_GetTooltip));
				w.AppendWithoutPrefix("{{IF defined(pou:{0})}}", _identifiers.TraceIdentifiers.VisuFctGetTooltipVariable);
				w.AppendWithoutPrefix("error := {0}(\r\n" +
@"                    itfGeneratedCodeCallback    := generatedCodeCallback, 
                    pbyTooltip             => pElementCallParam^.pbyTooltip,
                    psTooltip              => pElementCallParam^.psTooltip,
                    iMaxTooltipLength      => pElementCallParam^.iMaxTooltipLength);", _identifiers.TraceIdentifiers.VisuFctGetTooltipVariable);
				w.AppendWithoutPrefix("{{END_IF}}");

			}

		}

		/// <summary>
		/// The parameter structure type that dwFlags is reinterpreted as.
		/// </summary>
		protected virtual string ElementCallParamStructure
		{
			get { return _identifiers.TraceIdentifiers.VisuStructElementCallParamTrace2; }
		}

		protected virtual string RequiredIGeneratedCodeCallback
		{
			get { return _identifiers.TraceIdentifiers.IGeneratedCodeCallback6; }
		}

		virtual protected string IVisuTracePlotDataImplementation
		{
			get { return "VisuFbPlotData"; }
		}

		virtual protected string OwningElementInstanceName
		{
			get { return "pTrace"; }
		}
		
		virtual protected string OwningElementTypeName
		{
			get { return _identifiers.TraceIdentifiers.VisuFbElemRuntimeTrace;}
		}

        /// <summary>
        /// Callback types for local and remote recording, selected by
        /// TraceRecordingOnRemoteApplication in GenerateInitFbDeclaration.
        /// </summary>
        virtual protected string LocalCallbackTypeName
        {
            get { return _identifiers.TraceIdentifiers.VisuFbTraceGeneratedCodeCallbackLocal; }
        }

        virtual protected string RemoteCallbackTypeName
        {
            get { return _identifiers.TraceIdentifiers.VisuFbTraceGeneratedCodeCallbackRemote; }
        }

		/// <summary>
		/// Format template whose {0} receives VariableArrayUpperBound.
		/// </summary>
		virtual protected string CallbackInitializeArrayParameterDecl
		{
			get
			{
				return
@"    arrTriggerTimestampValues : ARRAY [0..{0}] OF Real;
    arrCursorTimestampValues : ARRAY [0..{0}] OF Real;
";
			}
		}

		/// <summary>
		/// The owning-trace member is assigned from pTrace, the default OwningElementInstanceName.
		/// </summary>
		virtual protected void CreateInitializationStatementsAssignOwner(CodeWriter w)
		{
			w.AppendWithoutPrefix("generatedCodeCallbackInst.m_pOwningTrace := pTrace;");
		}
		
		virtual protected string AppearanceSettingsConfMinValMember { get { return "m_rMinVal"; } }
		virtual protected string AppearanceSettingsConfMaxValMember { get { return "m_rMaxVal"; } }
		virtual protected string AppearanceSettingsConfRangeMember { get { return "m_rRange"; } }
		/// <summary>
		/// Initializes the callback with buffer sizes, the plot arrays and the variable count. In
		/// the remote case the read-config interface array is filled and its address passed;
		/// otherwise 0 is passed. Example: with 0 variables the remote FOR runs from 0 TO -1 and
		/// does nothing.
		/// </summary>
		virtual protected void CreateInitializationStatementsCallbackInitialize(CodeWriter w)
		{
			string stCursorTimestampValues = "0";
			if (TraceRecordingOnRemoteApplication)
			{
				w.AppendWithoutPrefix(
@"FOR i := 0 TO {0} - 1 DO
                                                arrItfTraceMgrVariablesForReadConfig[i] := arrTraceMgrVariablesImplForReadConfig[i];
                                            END_FOR", CountVariables);
				// From GE_V35_11 on, the remote packet reader also receives its data source.
				stCursorTimestampValues = "ADR(arrItfTraceMgrVariablesForReadConfig)";

				if (CompilerVersions.GE_V35_11)
					AppendPassDatasourceAndCheckApplication(w,
						"m_TraceMgrPacketReaderRemote",
						_identifiers.TraceIdentifiers._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0);
			}
			
			AddAdditionalYAxesInitialization(w);
			// Additional-axis initialization runs just before this call, so the plot axes are
			// already registered with the plot.
			w.AppendWithoutPrefix(
				@"pElementCallParam^.itfErrorContainer := generatedCodeCallback.Initialize(
                    udiBufferEntries := {0},
                    udiBufferPerVariable := {1},
                	parrPlotData := ADR(arrPlotData),
                    parrPlotAxisY1 := ADR(arrPlotAxisY1),
                    parrPlotDiagram := ADR(arrPlotDiagram),
                    parrPlot := ADR(arrPlot),
                    iCountVariables := {2},
                    parrTriggerTimestampValues := ADR(arrTriggerTimestampValues),
                    parrCursorTimestampValues := ADR(arrCursorTimestampValues),
                    pArrItfTraceMgrVariables := {3});",
				_traceMgrPacket.BufferEntries,
				_traceMgrPacket.BufferPerVariable,
				CountVariables,
				stCursorTimestampValues);
		}
		
		virtual protected void CreateInitializationStatementsCallbackUpdate(CodeWriter w)
		{
			if (CompilerVersions.GE_V35_3)
			{
				//#47249 update min/max limits of x-axis limits
				if (VisualizationProfileVersions.GE_V35_17)
				{
					CreateCallbackUpdateMinMaxLimits(w);
				}
				w.AppendWithoutPrefix(
					@"{{IF defined(pou:VisuFctReadTraceMgrPacket) AND defined(variable:pElementCallParam^.udiTraceState) AND defined(variable:pElementCallParam^.udiTriggerState) AND defined(variable:pElementCallParam^.eUsecase)}}");
				w.AppendWithoutPrefix(this.FunctionCallVisuVisuFctReadTraceMgrPacket);
				w.AppendWithoutPrefix("{{ELSE}}");
				w.AppendWithoutPrefix(this.MethodCallReadTraceMgrPacket);
				w.AppendWithoutPrefix("{{END_IF}}");
			}
			else
			{
				w.AppendWithoutPrefix(this.MethodCallReadTraceMgrPacket);
			}
		}

		/// <summary>
		/// One byte buffer per variable, for remote recording only, sized 12 times
		/// BufferPerVariable. Example: 100 entries give ARRAY[0..1199] OF BYTE.
		/// </summary>
		protected string DataserverBufferArray
		{
			get
			{
				string stBuffers = string.Empty;
				if (this.TraceRecordingOnRemoteApplication)
				{
					StringBuilder sb = new StringBuilder();
					int iCountVariables = CountVariables;
					for (int i = 0; i < iCountVariables; ++i)
						sb.AppendLine(string.Format("arrbyBuffer{0} : ARRAY[0..{1}] OF BYTE;",
							i, 12u * _traceMgrPacket.BufferPerVariable - 1u));
					stBuffers = sb.ToString();
				}
				return stBuffers;
			}
		}

		/// <summary>
		/// Remote recording adds the data server buffers and the read-config variable arrays used
		/// by CreateInitializationStatementsCallbackInitialize.
		/// </summary>
		virtual protected string AdditionalDeclarations
		{
			get
			{
				string stDeclarations = String.Empty;

				if (this.TraceRecordingOnRemoteApplication)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(DataserverBufferArray);
					sb.AppendLine(String.Format(
						@"
	arrItfTraceMgrVariablesForReadConfig : ARRAY [0..{0}] OF {1};
	arrTraceMgrVariablesImplForReadConfig : ARRAY [0..{0}] OF {2};
",
						this.VariableArrayUpperBound,
						_identifiers.TraceIdentifiers.ITraceMgrVariable,
						_identifiers.TraceIdentifiers.VisuFbTraceMgrVariable));
					stDeclarations = sb.ToString();
				}

				return stDeclarations;
			}
		}

		virtual protected void CreateAdditionalYAxesAssignments(CodeWriter w, VisualElem.IAxisSettings[] additionalYAxes, 
			VisualElem.ITraceMgrVariable[] variables, int iCountVariables)
		{
			int iCountAdditionalYAxes = additionalYAxes.Length;

			// Determine Axis names
			// the key of the dictionaries is a description or a generated name
			Dictionary<string, int> dict_ASI = new Dictionary<string, int>();
			Dictionary<string, int> dict_UnusedAxesNames = new Dictionary<string, int>();
			for (int iAxis = 0; iAxis < iCountAdditionalYAxes; ++iAxis)
			{
				string stAxisName = null;
				if (additionalYAxes[iAxis].DrawDescription &&
					!string.IsNullOrEmpty(additionalYAxes[iAxis].Description))
				{
					stAxisName = additionalYAxes[iAxis].Description;
				}
				// Duplicate descriptions keep the first axis index, so later axes with the same
				// name never receive variables.
				if (!string.IsNullOrEmpty(stAxisName) && !dict_ASI.ContainsKey(stAxisName))
				{
					dict_ASI.Add(stAxisName, iAxis);
					dict_UnusedAxesNames.Add(stAxisName, iAxis);
				}
			}

			w.AppendWithoutPrefix("{{IF defined(variable:{0}) AND defined(variable:{1})}}",
				_identifiers.TraceIdentifiers._VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_,
				_identifiers.TraceIdentifiers._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_);
				//check availabilty of y axis index in additionalYAxes
			for (int iMgrVar = 0; iMgrVar < iCountVariables; ++iMgrVar)
			{
				PELTELOR.ElreVia.VisualElem.ITraceMgrVariable4 variable4 = variables[iMgrVar] as
					PELTELOR.ElreVia.VisualElem.ITraceMgrVariable4;
				
				// variable4 was added with _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_
				if (variable4 != null)
				{
					// Variables with an unknown or empty axis name are not attached here.
					string stAttachedYAxis = variable4.AttachedYAxis;
					int index = -1;
					if (!string.IsNullOrEmpty(stAttachedYAxis) &&
						dict_ASI.TryGetValue(stAttachedYAxis, out index))
					{
						// axis index found
						w.AppendWithoutPrefix("arrAdditionalYAxes[{0}].AddVariable(ADR(arrItfTraceMgrVariables[{1}]));",
							index, iMgrVar);
						w.AppendWithoutPrefix("arrTraceMgrVariablesImpl[{0}].SetYAxis(arrAdditionalYAxes[{1}]);",
							iMgrVar, index);
						if (dict_UnusedAxesNames.ContainsKey(stAttachedYAxis))
							dict_UnusedAxesNames.Remove(stAttachedYAxis);
					}
				}
			}

			// Sorting makes the order of the warnings independent of dictionary order.
			if (0 < dict_UnusedAxesNames.Count)
			{
				List<string> lstUnusedAxesNames = new List<string>();
				lstUnusedAxesNames.AddRange(dict_UnusedAxesNames.Keys);
				lstUnusedAxesNames.Sort();
				string[] arrUnusedAxesNames = lstUnusedAxesNames.ToArray();
				for (int i = 0; i < arrUnusedAxesNames.Length; ++i)
				{
					string stwarning = String.Format(
						Strings.TraceUnusedAdditionalYAxis, arrUnusedAxesNames[i]);
					w.AppendWithoutPrefix("{{warning '{0}' show_compile}}", stwarning);
				}
			}
			w.AppendWithoutPrefix("{{END_IF}}");
		}

		/// <summary>
		/// Visual style key passed to the white-background suppression function in
		/// CreateInitializationAppearance.
		/// </summary>
		virtual protected string VisuStyleKeySuppressWhiteBackground
		{
			get
			{
				return "Element-Trace-SuppressWhiteBackground";
			}
		}
		#endregion

		#region Interface IComplexElementInitializationProvider2

		public void SetSourcePosition(long lPosition)
		{
			_lPosition = lPosition;
		}
		#endregion
	}
}
