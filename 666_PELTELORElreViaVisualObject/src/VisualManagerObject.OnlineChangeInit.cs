using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	#region Visualmanager object
	public partial class VisualManagerObject : GenericObject2, IVisualManagerObject, IVisualManagerObject2, IVisualManagerObject3,
		IVisualManagerObject4, IVisualManagerObject5, IVisualManagerObject6, IVisualManagerObject7,
		IVisualManagerObject8, IVisualManagerObject9, IVisualManagerObject10, IVisualManagerObject11,
		IStructuredLanguageModelProvider
	{
		#region Members and properties
		/// <summary>
		/// The two cached switches are false until Reset runs and keep the values from the last
		/// Reset. SupportsSyncronizedFiles is recomputed on every call.
		/// </summary>
		private class FeatureUsageCache
		{
			internal bool SupportsSyncronizedFiles(VisualManagerObject vmo)
			{
				// -> compiler >= 3.5.8.0
				// AND
				// -> runtime >= 3.5.8.0
				return CompilerVersions.GE_V35_8 && RuntimeVersion(vmo) >= new Version(3, 5, 8, 0);
			}

			internal void Reset(VisualManagerObject vmo)
			{
				Debug.Assert(vmo != null, "vmo != null");
				_onlinechangeWithFullInit = CompilerVersions.GE_V35_6 && RuntimeVersion(vmo) >= new Version(3, 5, 5, 0);
				// Needs profile 3.5.15 or later. Defining VISU_NAMESPACEINFO_BEFORE_3515 on the
				// application turns the compact table off even on newer profiles.
				_compactNamespaceTable = VisualizationProfileVersions.GE_V35_15 && !vmo.IsCompilerDefineActiveOnApp("VISU_NAMESPACEINFO_BEFORE_3515");
			}

			internal bool OnlineChangeWithFullInit => _onlinechangeWithFullInit;

			internal bool CompactNamespaceTable => _compactNamespaceTable;

			/// <summary>
			/// Builds a new target-settings object from the meta object on each call. Nothing is
			/// cached, so each feature check reads the current settings.
			/// </summary>
			private Version RuntimeVersion(VisualManagerObject vmo)
			{
				Debug.Assert(vmo != null, "vmo != null");
				Debug.Assert(vmo.MetaObject != null, "vmo.MetaObject != null");
				VisualizationTargetsettings ts = new VisualizationTargetsettings(vmo.MetaObject);
				return ts.RuntimeVersion;
			}

			private bool _onlinechangeWithFullInit;

			private bool _compactNamespaceTable;
		}
		#endregion

		#region Implementation
		#region onlinechange, initcode and downloadcode
		#region OnlineChangeWithFullInitHelp class
		private partial class OnlineChangeWithFullInitHelp
		{
			/// <summary>
			/// Task names are fixed in the constructor and never change afterward.
			/// </summary>
			private class TaskingInfo
			{
				#region Members
				readonly string _taskPOUName;
				readonly string _taskName;
				readonly bool _singleTasking;
				#endregion

				#region Ctor
				/// <summary>
				/// On a single-tasking system the system's task name is used, falling back to
				/// VISU_TASK when it is null. On a multitasking system the name is always
				/// VISU_TASK. The POU name adds two underscores, so "MainTask" becomes
				/// "__MainTask".
				/// </summary>
				internal TaskingInfo(int projectHandle, Guid appGuid)
				{
					VisuTaskUpdater helper = VisuTaskUpdater.FromApplication(projectHandle, appGuid);
					this._singleTasking = helper.IsSingleTaskingSystem();
					if (_singleTasking) {
						this._taskName = helper.SingleTaskingGetTaskName();
						if (_taskName == null) {
							this._taskName = "VISU_TASK";
						}
					}
					else {
						this._taskName = "VISU_TASK";
					}
					this._taskPOUName = "__" + this._taskName;
				}
				#endregion

				#region Accessors
				internal bool SingleTasking {
					get { 
						return _singleTasking;
					}
				}
				internal string TaskPOUName {
					get {
						return _taskPOUName;
					}
				}
				internal string TaskName {
					get {
						return _taskName;
					}
				}
				#endregion
			}

			#region Statement generation

			#region CreateInitialization
			IStatement GetStatementsToCallAfterInit()
			{
				var seqStatement = GetDatasourcesStatementsToCallAfterInit();

				if( VisualizationProfileVersions.GE_V35_8 &&
					CompilerVersions.GE_V35_8 )
				{
					// key input selection is enabled only if the standard keyboard handling is defined
					var pragmaExpr = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, _lmHelp.CreateObjectExpression("Visu__VisualManager__GVL__3.g_bUseStandardKeyboardHandling")));
					var varTodisable = _lmHelp.CreateObjectExpression("VisuElems.VisuElemBase.Visu_Globals.g_SelectionManager.EnabledSelectionType");

					// Each assignment receives its own duplicate of the target expression rather
					// than sharing varTodisable.
					var valueEnableKeyInput = LMBuilder.CreateAssignmentStatement(null,_lmHelp.Duplicate(varTodisable),_lmHelp.CreateObjectExpression("VisuElems.VisuElemBase.Visu_Selection_Constants.VISU_SELECTION_ENABLED_KEY_INPUT"));
					var valueDisableKeyInput = LMBuilder.CreateAssignmentStatement(null,_lmHelp.Duplicate(varTodisable),_lmHelp.CreateObjectExpression("VisuElems.VisuElemBase.Visu_Selection_Constants.VISU_SELECTION_ENABLED_NONE"));

					seqStatement.AddStatement(LMBuilder.CreatePragmaIfStatement(null, pragmaExpr, _lmHelp.CreateSequenceStatement(valueEnableKeyInput), _lmHelp.CreateSequenceStatement(valueDisableKeyInput)));
				}
				seqStatement.AddStatement(_lmHelp.CreateCallInputsOnly(
					_lmHelp.CreateObjectExpression(_idents.Visu_SetCodegenFeatureSupport),
					new[] { LMBuilder.CreateLiteralExpression(null, 1L) }
					));
				return seqStatement;
			}

			/// <summary>
			/// With profile 3.5.10 or later, the datasource statements come first and the
			/// data-server statements are appended after them. Older profiles get only the
			/// data-server statements.
			/// </summary>
			ISequenceStatement2 GetDatasourcesStatementsToCallAfterInit()
			{
				if (VisualizationProfileVersions.GE_V35_10) {
					ISequenceStatement2 seqStatement = DoGetDatasourcesStatementsToCallAfterInit();
					seqStatement.AddSequenceStatement(DoGetDataServerStatementsToCallAfterInit_Obsolete());
					return seqStatement;
				}
				return DoGetDataServerStatementsToCallAfterInit_Obsolete();
			}

			[Obsolete("Use DoGetDatasourcesStatementsToCallAfterInit instead.")]
			ISequenceStatement2 DoGetDataServerStatementsToCallAfterInit_Obsolete()
			{
				IExpression visuOtherDataServerFieldExpr = _lmHelp.CreateObjectExpression(String.Format("{0}.OptionalDataServer", this._idents.Visu_OtherComponents));
				IExpression gDataServerVarRef;
				IExpression visuDataServerFieldRef;

				if (VisualizationProfileVersions.GE_V35_10) {
					gDataServerVarRef = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, _lmHelp.CreateVarExpr("g_DataServer")));
					visuDataServerFieldRef = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, visuOtherDataServerFieldExpr));
				} else {
					gDataServerVarRef = (IExpression)LMBuilder.CreateVariableReference(null, _lmHelp.CreateVarExpr("g_DataServer"));
					visuDataServerFieldRef = (IExpression)LMBuilder.CreateVariableReference(null, visuOtherDataServerFieldExpr);
				}

				// VISU.OptionalDataServer := g_DataServer;
				IStatement visuDataServerSetter = LMBuilder.CreateAssignmentStatement(
					null,
					_lmHelp.Duplicate(visuOtherDataServerFieldExpr),
					_lmHelp.CreateVarExpr("g_DataServer"));

				ISequenceStatement2 stmt = LMBuilder.CreateSequenceStatement(null);
				stmt.AddStatement(LMBuilder.CreatePragmaIfStatement(
					null, 
					LMBuilder.CreatePragmaOperatorExpression(null, Operator.Neq, gDataServerVarRef, visuDataServerFieldRef), 
					_lmHelp.CreateSequenceStatement(visuDataServerSetter),
					null));

				return stmt;
			}

			/// <summary>
			/// Same shape as the data-server version, but for g_Datasources and
			/// OptionalDatasources. It always uses defined wrappers, since it is only reached on
			/// profile 3.5.10 or later.
			/// </summary>
			private ISequenceStatement2 DoGetDatasourcesStatementsToCallAfterInit()
			{
				IExpression gDatasourcesVar = LMBuilder.CreateDefinedExpression(
					null,
					LMBuilder.CreateVariableReference(null, _lmHelp.CreateVarExpr("g_Datasources")));

				IExpression visuDatasourcesFieldExpr = _lmHelp.CreateObjectExpression(String.Format("{0}.OptionalDatasources", _idents.Visu_OtherComponents));

				IExpression visuDatasourcesRef = LMBuilder.CreateDefinedExpression(
					null,
					LMBuilder.CreateVariableReference(null, visuDatasourcesFieldExpr));

				IStatement visuDatasourcesSetter = LMBuilder.CreateAssignmentStatement(
					null,
					_lmHelp.Duplicate(visuDatasourcesFieldExpr),
					_lmHelp.CreateVarExpr("g_Datasources"));

				ISequenceStatement2 stmt = LMBuilder.CreateSequenceStatement(null);
				stmt.AddStatement(LMBuilder.CreatePragmaIfStatement(
					null,
					LMBuilder.CreatePragmaOperatorExpression(null,
						Operator.Neq,
						gDatasourcesVar,
						visuDatasourcesRef),
					_lmHelp.CreateSequenceStatement(visuDatasourcesSetter),
					null));

				return stmt;
			}

			IStatement CreateLateCallStatment(string lateExpr)
			{
				Debug.Assert(!string.IsNullOrEmpty(lateExpr), "!string.IsNullOrEmpty(lateExpr)");

				// lateExpr is a format string: a {0} in it receives DEFAULT_VISU_DIR. Any other
				// literal braces must be doubled, or String.Format throws FormatException. The
				// formatted text becomes a literal that is invoked through the Call operator.
				IExpression lateCallLit = LMBuilder.CreateLiteralExpression(null, String.Format(lateExpr, DEFAULT_VISU_DIR));
				IExpression call = LMBuilder.CreateOperatorExpression(null, Operator.Call, lateCallLit);
				return LMBuilder.CreateExpressionStatement(call);
			}

			/// <summary>
			/// The single BOOL argument passes the before flag, so one notify POU serves both the
			/// pre-change call and the post-change call.
			/// </summary>
			IStatement CallOnlineChangeNotify(bool before)
			{
				var call = this._lmHelp.CreateCallInputsOnly(
						this._lmHelp.CreateObjectExpression(this._idents.Visu_OnlinechangeNotify),
						new[] { this.LMBuilder.CreateLiteralExpression(null, before) });
				return call;
			}

			/// <summary>
			/// Creates a conditional call the specified pou if the pou has been defined.
			/// Example:
			///		<example>
			///		if ( PRAGMA(defined(POU))) then
			///			POU();
			///		end_if;
			///		</example>
			///	</summary>
			/// <param name="pouToCall">A expression that references the POU that may be called.</param>
			/// <param name="arguments">The actual arguments used in the call; warning no check is done.</param>
			/// <returns>An if statements containing the call if the pou has been defined.</returns>
			IStatement CreateConditionalCallIfPouDefined(IExpression pouToCall, params IExpression[] arguments)
			{
				// The call statement uses pouToCall itself, while the defined check gets a
				// duplicate of it.
				Debug.Assert(pouToCall != null, "pouToCall != null");
				// POU();
				IStatement stmt = LMBuilder.CreateNonFormalCallStatement(null, pouToCall, null, null, arguments, new IAssignmentExpression[]{});
				IExpression isDefinedExpr = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreatePouReference(null, _lmHelp.Duplicate(pouToCall)));

				// IF PRAGMA( defined(POU) ) THEN POU() END_IF
				return LMBuilder.CreatePragmaIfStatement(null,
					isDefinedExpr, _lmHelp.CreateSequenceStatement(stmt), null);
			}

			IStatement ConditionallyLog(string msg)
			{
				// Debug.Assert is compiled out of release builds, so an empty msg is not rejected
				// there.
				Debug.Assert(!String.IsNullOrEmpty(msg), "!string.IsNullOrEmpty(msg)");

				// Visu_Output('msg', LOG_INFO);
				IExpression visuDebugOutput = _lmHelp.CreateObjectExpression("VisuElems.VisuElemBase.Visu_Output");
				IExpression logInfo = _lmHelp.CreateObjectExpression("VisuElems.VisuElemBase.LogClass.LOG_INFO");

				var logArgs = new[] {
					LMBuilder.CreateLiteralExpression(null, msg),
					logInfo
				};
				IStatement logStmt = LMBuilder.CreateNonFormalCallStatement(null, visuDebugOutput, null, null, logArgs, new IAssignmentExpression[0]);

				// IF PRAGMA( defined(VISU_TRACE_ONLINECHANGE) ) THEN Visu_Output('...', LOG_INFO) END_IF
				IExpression willCallExpr = _lmHelp.CreateCompilerDefineDefined(DumpLogMessagesDefine);
				return LMBuilder.CreatePragmaIfStatement(null,
					willCallExpr,
					_lmHelp.CreateSequenceStatement(logStmt),
					null);
			}
			#endregion
			#endregion

			#region Function declarations
			/// <summary>
			/// All declaration helpers funnel into DeclareVar. BOOL inputs use VarInput and locals
			/// use VAR.
			/// </summary>
			void DeclareCodeOnlyChangedVar(Function fct)
			{
				DeclareBoolVarInput(fct, CodeOnlyChangedVar);
			}

			void DeclareBoolVarInput(Function fct, string name)
			{
				DeclareVar(fct, Operator.VarInput, name, "BOOL");
			}

			void DeclareLocalVar(Function fct, string name, string type)
			{
				DeclareVar(fct, Operator.VAR, name, type);
			}

			/// <summary>
			/// Registers one variable on fct through a fresh VarInfo. The name and type strings are
			/// passed through unchecked.
			/// </summary>
			private void DeclareVar(Function fct, Operator varType, string name, string type)
			{
				Debug.Assert(fct != null, "fct != null");
				VarInfo varInfo = VarInfo.Create();
				varInfo.vartype = varType;
				varInfo.type = type;
				varInfo.name = name;
				fct.DeclareVariable(varInfo);
			}

			/// <summary>
			/// Returns a BOOL function tagged with the given language-model guid, the call
			/// attribute and a signature-flag attribute. That attribute's value is the decimal
			/// string "1073741824". The function has no variables or body yet; callers add them
			/// through the declaration helpers.
			/// </summary>
			Function CreateGloballyCalledFunction(string name, Guid lmGuid, string callAttribute, string callAttributeValue)
			{
				Debug.Assert (!string.IsNullOrEmpty (name), "!string.IsNullOrEmpty(name)");
				Debug.Assert (!string.IsNullOrEmpty (callAttribute), "!string.IsNullOrEmpty(callAttribute)");
				Debug.Assert (!string.IsNullOrEmpty (callAttributeValue), "!string.IsNullOrEmpty(callAttributeValue)");

				var result = new Function(name, LMBuilder.ParseType("BOOL")) { LanguageModelGuid = lmGuid };
				result.AddAttribute(callAttribute, callAttributeValue);
				result.AddAttribute (CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x40000000L.ToString());

				return result;
			}
			#endregion
		}
		#endregion
		#endregion
		/// <summary>
		/// Supplies the namespace expression "&lt;instantiation variable name&gt;.m_stNameSpace",
		/// resolving the variable name each time the property is read.
		/// </summary>
		private class NamespaceExpressionFromImagePoolVariableNameProvider: 
			CodeGeneration.INamespaceExpressionProvider
		{
			internal NamespaceExpressionFromImagePoolVariableNameProvider(InstantiationObject inst)
			{
				Debug.Assert(inst != null, "inst != null");
				this._inst = inst;
			}
	
			public string CompilerNamespaceExpression
			{
				get { return String.Format("{0}.m_stNameSpace", GetInstantiationObjectVariableName(_inst)); }
			}
			readonly InstantiationObject _inst;
		}

		/// <summary>
		/// Values combine bitwise. For example, SemiTransparencyActive | SupportRealPaintCommands
		/// is 0x5.
		/// </summary>
		[Flags]
		public enum FeatureFlags
		{
			/// <summary>
			/// Default
			/// </summary>
			None = 0,
			/// <summary>
			/// Semi-Transparent color mixtures are resolved by the Runtime.
			/// </summary>
			SemiTransparencyActive = 0x1,

			/// <summary>
			/// If set to true, automatically reduces the height of the font
			/// if the text is too large for the target control.
			/// </summary>
			AutoFontSizeReduction = 0x2,

			/// <summary>
			/// If set to true, the rendering engine will not do a pre-transformation for RadialGradients and
			/// PathGradients before calling the FillElipse or the FillPath functions
			/// </summary>
			SupportRealPaintCommands = 0x4
		}

		/// <summary>
		/// Only the lowest bit is defined, so a value is either None or Active.
		/// </summary>
		[Flags]
		private enum TouchHandlingFlags
		{
			None = 0,
			Active = 0x1,
		}
		#endregion
	}
	#endregion
}
