/*
 * Translates one network tree of boxes, operands, assignments, demultiplexers and parallel
 * branches into Structured Text style statements that are appended to a caller-supplied builder.
 * All of the work runs inside the constructor: it reads settings from the implementation object
 * and the compiler version, visits the tree, then appends the final expression and any queued
 * messages. The visit methods pass results to each other through the shared _sExpression field: a
 * parent calls Visit on a child and reads _sExpression straight afterwards. Statements that must
 * come before that expression, such as edge-trigger calls, EN/ENO IF blocks and parallel-branch
 * variables, are written at once through OutputExpression. Compiler version checks pick among
 * output variants throughout.
 */
namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	using PELTELOR.ElreVia.Safety.NWLObject;
	using System;
	using System.Diagnostics;
	using PELTELOR.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;
	using System.Collections.Generic;
	/// <summary>
	/// The fields below hold the state of a single run and are only set up in the constructor, so
	/// each instance translates exactly one tree. The three public properties report the outcome
	/// once construction has finished.
	/// </summary>
	public class NWLLanguageSnippetProvider : IBoxTreeVisitor4
	{
		/// <summary>
		/// Passed as the element position to GetPositionPragma and NWLElementPosition.Combine when
		/// a message or format-check report concerns a box's operator; other calls pass 0.
		/// </summary>
		private const long OperatorBoxPosition = 105553116266496L;
		/// <summary>
		/// These casts are compared with IBoxTreeBox.CallType to choose between the operator path
		/// and the instance, action, method and program call paths in VisitBox.
		/// </summary>
		private const Operator OperatorNone = (Operator)0;
		private const Operator OperatorActionCall = (Operator)60;
		private const Operator OperatorProgramCall = (Operator)87;
		private const Operator OperatorInstanceCall = (Operator)88;
		private const Operator OperatorMethodCall = (Operator)118;
		private const Operator OperatorInplaceArray = (Operator)121;
		/// <summary>
		/// These token types are used in VisitBox while scanning a box type name for its last
		/// identifier, until the scanner reports the end of input.
		/// </summary>
		private const TokenType TokenIdentifier = (TokenType)13;
		private const TokenType TokenEndOfFile = (TokenType)21;
		/// <summary>
		/// These values are compared with IBoxTreeParallel.Mode to choose the IF/ELSIF layout
		/// (controlled) or the all-branches layout (free).
		/// </summary>
		private const OperationMode ModeFree = (OperationMode)0;
		private const OperationMode ModeControlled = (OperationMode)1;

		/// <summary>
		/// The caller's output builder. It receives the statements written during the visit, then
		/// the final expression, then the queued messages, in that order.
		/// </summary>
		private LStringBuilder _stringbuilder;
		/// <summary>
		/// The result channel between visit calls. Each visit leaves the text of its subtree here,
		/// and null means the subtree produced no expression.
		/// </summary>
		private string _sExpression;
		/// <summary>
		/// _ids, _iOffset and _bOffsetFound work together to collect the ids of the elements whose
		/// text covers character offset _iOffset in the output. Visitors add ids before their text
		/// is written, and OutputExpression either keeps the ids (match) or clears them.
		/// </summary>
		private LList<long> _ids;
		private int _iOffset;
		private bool _bOffsetFound;
		private INWLImplementationObject _implObj;
		/// <summary>
		/// Messages are collected here so that they are appended after all generated code, not in
		/// the middle of it.
		/// </summary>
		private LList<string> _messages;
		/// <summary>
		/// The constructor writes the final expression as a statement only when this flag is set or
		/// the object is a transition.
		/// </summary>
		private bool _bHasSideEffect = false;
		/// <summary>
		/// Filled by AdIdentifyObject.GetObjectType. When it is not null, it is built into every
		/// generated helper variable name (triggers, EN/ENO, demux, parallel) and into "_B" operand
		/// names, to keep those names separate per action.
		/// </summary>
		private string _stActionName = null;
		private bool _bTransition = false;
		private bool _bTopLevelElement;
		private bool _bAllowEmptyElements;
		private NWLImplicitVariablesGenerator _implVarGen;
		private bool _bPositionPragmas;
		private bool _bImplicitVars;
		private bool _bFlagWarnings = false;
		/// <summary>
		/// Set for transitions on compilers before 3.4.2.0. In that case VisitAssign leaves out the
		/// enclosing parentheses on nested assignments.
		/// </summary>
		private bool _bBeforeV3420Transition;
		private bool _bErrors;
		private bool _bIgnoreEnEno;	// ignore inputEN and outputENO if set
		/// <summary>
		/// When set, negation and edge detection are read per input pin (InputFlags and Negation2)
		/// and applied after the input has been visited, instead of through the element's own
		/// Negation flag.
		/// </summary>
		private bool _bInVersionsRangeB = false;
		/// <summary>
		/// While not null, OutputExpression appends to this buffer instead of the main builder.
		/// This is how parallel branches and assignments capture the statements written by a
		/// subtree.
		/// </summary>
		private LStringBuilder _sbSwitch = null;
		private bool _bStopOnInstance; // do not call functions, FBs or programs, used by clients which call NWLService.Implement()
		/// <summary>
		/// The parallel element currently being expanded. _bMayBeConnectedToParallelBranch marks
		/// that the next operand visited is the first input of a chain fed by that parallel, so
		/// VisitOperand ANDs it with the parallel's input variable.
		/// </summary>
		private IBoxTreeParallel _ibtpActive = null;
		private bool _bMayBeConnectedToParallelBranch = false;
		/// <summary>
		/// Holds one builder per parallel element currently being visited. When the outermost one
		/// is popped, its text is written out; a nested one is handed to _sbSwitch instead.
		/// </summary>
		private LStack<LStringBuilder> _stack = new LStack<LStringBuilder>();
		/// <summary>
		/// Set by VisitAssign for a top-level assignment and read once by the box that forms its
		/// right-hand side. VisitBox clears it so that deeper boxes do not see it.
		/// </summary>
		private IBoxTreeAssign _ibtaTopLevel = null;
		private bool _bInconsistent;
		private bool _bCriticalError;
		private bool _bBrokenElementDetected;
		private int _nProjectHandle = -1;
		private Guid _objGuid = Guid.Empty;
		private IAdapterFormatCheck _adapter = null;

		#region private members
		/// <summary>
		/// Set only by AddMessage with MessageType.CriticalError, for example when the expression
		/// nests too deeply.
		/// </summary>
		public bool CriticalError
		{
			get
			{
				return _bCriticalError;
			}
		}

		/// <summary>
		/// Set when a box has ENO without EN, lacks an ENO output target, or has an input count
		/// outside its operator's allowed range.
		/// </summary>
		public bool BrokenElement
		{
			get
			{
				return _bBrokenElementDetected;
			}
		}

		public bool Inconsistent
		{
			get
			{
				return _bInconsistent;
			}
		}

		/// <summary>
		/// Redirects the text into _sbSwitch when a capture is active. Otherwise it checks whether
		/// this text covers _iOffset before appending it. For example, with 10 characters written
		/// and offset 12, a 5-character string spans 10 to 14, so the offset is found and the
		/// collected ids are kept; a 2-character string ends before 12, so the ids are cleared.
		/// </summary>
		private void OutputExpression(string st)
		{
			if (_sbSwitch != null)
			{
				_sbSwitch.Append(st);
			}
			else
			{
				if (_ids != null && !_bOffsetFound)
				{
					if (_stringbuilder.Length <= _iOffset && _stringbuilder.Length + st.Length > _iOffset)
					{
						_bOffsetFound = true;
					}
					else
					{
						_ids.Clear();
					}
				}
				_stringbuilder.Append(st);
			}
		}

		/// <summary>
		/// _sbSwitch is cleared before flushing. Otherwise OutputExpression would append the text
		/// back into the same buffer instead of the main builder. With bFlush false, the captured
		/// text is simply dropped.
		/// </summary>
		private void ReleaseSwitch(bool bFlush)
		{
			if (_sbSwitch != null)
			{
				string st = _sbSwitch.ToString();
				_sbSwitch = null;
				if (bFlush)
				{
					OutputExpression(st);
				}
			}
		}
		#endregion

		/// <summary>
		/// Delegates with replaceImplicitVars set to false.
		/// </summary>
		public NWLLanguageSnippetProvider(LStringBuilder stringbuilder, IBoxTree ibt, LList<long> ids, int iOffset, INWLImplementationObject implObj,
            bool bAllowEmptyElements, bool bErrors, bool bPositonPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
            : this(stringbuilder, ibt, ids, iOffset, implObj, bAllowEmptyElements, bErrors, bPositonPragmas, bImplicitVars, bIgnoreEnEno, bStopOnInstance, false)
		{
		}

		/// <summary>
		/// Every step runs here in a fixed order. Flags and the adapter are set up first, then the
		/// implicit-variable generator, then the tree is visited, then post-processing and the
		/// nesting check run, and finally the expression and messages are appended.
		/// </summary>
		public NWLLanguageSnippetProvider(LStringBuilder stringbuilder, IBoxTree ibt, LList<long> ids, int iOffset, INWLImplementationObject implObj,
            bool bAllowEmptyElements, bool bErrors, bool bPositonPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance,
			bool replaceImplicitVars)
		{
			this._stringbuilder = stringbuilder;
			this._ids = ids;
			this._bHasSideEffect = false;
			this._bOffsetFound = false;
			this._iOffset = iOffset;
			this._implObj = implObj;
			this._bTopLevelElement = true;
			this._bCriticalError = false;
			this._bBrokenElementDetected = false;
			this._bAllowEmptyElements = bAllowEmptyElements;
			this._bErrors = bErrors;
			this._bPositionPragmas = bPositonPragmas;
			this._bImplicitVars = bImplicitVars;
			this._bIgnoreEnEno = bIgnoreEnEno;
			this._bStopOnInstance = bStopOnInstance;
			this._bBeforeV3420Transition = false;
			this._bInconsistent = false;

			// initialize adapter
            _adapter = new AdapterFormatCheck();
			if (_implObj != null && _implObj.OwnerObject != null)
			{
				_nProjectHandle = _implObj.OwnerObject.MetaObject.ProjectHandle;
				_objGuid = _implObj.OwnerObject.MetaObject.ObjectGuid;
				_adapter.Initialize(_nProjectHandle, _objGuid);
				_adapter.ProcessCompilerVersion(ref _bFlagWarnings);

				bool bUnusedFlag1;
				bool bUnusedFlag2;
				// Only the action name and the transition flag are kept from this call; the last
				// two results are discarded.
				AdIdentifyObject.GetObjectType(_implObj.OwnerObject, out _stActionName, out _bTransition, out bUnusedFlag1, out bUnusedFlag2);
			}

			this._messages = new LList<string>();
			this._ibtaTopLevel = null;

			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,2,0))
			{
				if (_bTransition)
				{
					_bTopLevelElement = false;
					_bBeforeV3420Transition = true;
				}
			}

			_bInVersionsRangeB = Common.CompilerVersionInVersionsRangeB();

			if (_bImplicitVars)
			{
				// The generator is created before the visit because the visit methods look up
				// implicit variable names through _implVarGen.Vars.
				_implVarGen = new NWLImplicitVariablesGenerator(ibt, _implObj, replaceImplicitVars);
			}

			ibt.Visit(this);
			if(_bImplicitVars && replaceImplicitVars)
			{
				// Only the final expression is rewritten here. Statements already written during
				// the visit are not passed through ReplaceImpVars.
				_sExpression = _implVarGen.ReplaceImpVars(_sExpression);
			}

			if(_sExpression != null)
			{
				// Returning here skips writing the expression and the queued messages; the
				// CriticalError property still reports the problem to the caller.
				int nMaxDepth = NetworkHelper.GetMaxNestedLevel(_sExpression);
				if (nMaxDepth > Common.MaximalNestingLevel)
				{
					AddMessage(MessageType.CriticalError, (string)null, string.Format(Strings.NWLErrTooComplexExpression, nMaxDepth, Common.MaximalNestingLevel));
					return;
				}
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0))
			{
				_bHasSideEffect = true;
			}

			// A null expression writes nothing, for example when a top-level box or assignment has
			// already written its own statements.
			if (_bHasSideEffect || _bTransition)
			{
				if (_sExpression != null)
					OutputExpression(_sExpression + ";\r\n");
			}

			// Messages are appended directly, not through OutputExpression, so they bypass any
			// capture buffer and the offset tracking.
			foreach (string st in _messages)
				_stringbuilder.Append(st);
		}

		private void AddMessage(MessageType msgType, string stPos, string stContent)
		{
			string stExpr = string.Empty;

			if (stPos != null)
				stExpr += stPos;

			if (msgType == MessageType.CriticalError)
			{
				_bCriticalError = true;
				stExpr = "{ error '";
				_messages.Add(stExpr + stContent + "'};\r\n");
			}
			else if (_bErrors)
			{
				switch (msgType)
				{
					case MessageType.Error:
						stExpr += "{ error '";
						break;
					case MessageType.Warning:
						stExpr += "{ warning '";
						break;
					case MessageType.Assertion:
						stExpr += "{ assert(";
						break;
					default:
						stExpr += "{ error '";
						break;
				}
				_messages.Add(stExpr + stContent + "'};\r\n");
			}
		}

		private void UseTrigger(IBoxTree ibt)
		{
			string stPulsVarName = null;

			string stUnderscore = string.Empty;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
			{
				stUnderscore = "_";
			}

			if (ibt.Flags.Rtrig)
			{
				// if called from an action use variable with action name
				if (_stActionName != null)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
						stPulsVarName = "__" + _stActionName + "__RT" + ibt.Id.ToString();
					else
						stPulsVarName = stUnderscore + "_RT" + ibt.Id.ToString() + "_" + _stActionName;
				}
				else
					stPulsVarName = stUnderscore + "_RT" + ibt.Id.ToString();
			}
			else
			{
				if (ibt.Flags.Ftrig)
				{
					// if called from an action use variable with action name
					if (_stActionName != null)
					{
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
							stPulsVarName = "__" + _stActionName + "__FT" + ibt.Id.ToString();
						else
							stPulsVarName = stUnderscore + "_FT" + ibt.Id.ToString() + "_" + _stActionName;
					}
					else
						stPulsVarName = stUnderscore + "_FT" + ibt.Id.ToString();
				}
			}

			if (stPulsVarName != null)
			{
				if (!_bStopOnInstance)
				{
					OutputExpression("{nobp}" + stPulsVarName + "(CLK := (" + _sExpression + "));\r\n{bp}");
				}
				_sExpression = GetPositionPragma(ibt, 0) + stPulsVarName + ".Q";
			}
		}

		/// <summary>
		/// Per-pin variant. The caller must have just placed the pin's input expression in
		/// _sExpression. Names include the pin index, for example "__RT7_2" for pin 2 of box 7, and
		/// have no version-dependent underscore. A pin index past InputFlags leaves the expression
		/// unchanged.
		/// </summary>
		private void UseTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
		{
			if (ibtb == null) throw new ArgumentNullException("ibtb");

			string stPulsVarName = null;

			if (nInputPinIndex < ibtb.InputFlags.Length)
			{
				IFlags2 flags = ibtb.InputFlags[nInputPinIndex];
				if (flags.Rtrig)
				{
					// if called from an action use variable with action name
					if (_stActionName != null)
					{
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
							stPulsVarName = "__" + _stActionName + "__RT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
						else
							stPulsVarName = "__RT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + "_" + _stActionName;
					}
					else
						stPulsVarName = "__RT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
				}
				else
				{
					if (flags.Ftrig)
					{
						// if called from an action use variable with action name
						if (_stActionName != null)
						{
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
								stPulsVarName = "__" + _stActionName + "__FT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
							else
								stPulsVarName = "__FT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + "_" + _stActionName;
						}
						else
							stPulsVarName = "__FT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
					}
				}
			}

			if (stPulsVarName != null)
			{
				if (!_bStopOnInstance)
				{
					OutputExpression(stPulsVarName + "(CLK := (" + _sExpression + "));\r\n");
				}
				_sExpression = GetPositionPragma(ibtb, 0) + stPulsVarName + ".Q";
			}
		}

        #region IBoxTreeVisitor4 Members

        public void VisitOperand(IBoxTreeOperand ibto)
		{
			// An empty operand, or one starting with "?", is turned into the placeholder "?".
			string st = ibto.Operand.OperandExpr.Trim();
			bool bErrLeaveEarly = st.StartsWith("?") || string.IsNullOrEmpty(st);
			bool bNegatedSingleOperand;

			if (bErrLeaveEarly)
			{
				st = "?";
			}

			if (_bTopLevelElement && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
				{
					if (_implObj != null && _implObj.OwnerObject != null && !_bTransition)
					{
						_bTopLevelElement = false;
						AddMessage(MessageType.Warning, GetPositionPragma(ibto.Operand, 0), string.Format(Strings.NWLWarnStatementNoEffect, ibto.Operand.OperandExpr));

						if (!_bAllowEmptyElements)
							return;
					}
				}
				else
				{
					_bTopLevelElement = false;
					AddMessage(MessageType.Warning, GetPositionPragma(ibto.Operand, 0), string.Format(Strings.NWLWarnStatementNoEffect, ibto.Operand.OperandExpr));

					if (!_bAllowEmptyElements)
						return;
				}
			}
			// Decides whether the operand text has to be wrapped in parentheses when embedded.
			bNegatedSingleOperand = Common.BracketsRequired(st);

			if (st == "SAFEBOOL#TRUE")
			{
				_sExpression = GetPositionPragma(ibto.Operand, 0) + "TRUE";
			}
			else if (st == "SAFEBOOL#FALSE")
			{
				_sExpression = GetPositionPragma(ibto.Operand, 0) + "FALSE";
			}
			else
			{
				// special treatment for local variables of actions
				if (_stActionName != null && ibto.Operand.OperandExpr.Length > 2 &&
					ibto.Operand.OperandExpr.Substring(0, 2) == "_B")
				{
					if (bNegatedSingleOperand)
						_sExpression = GetPositionPragma(ibto.Operand, 0) + "(" + st + "_" + _stActionName + ")";
					else
						_sExpression = GetPositionPragma(ibto.Operand, 0) + st + "_" + _stActionName;
				}
				else
				{
					if (bNegatedSingleOperand)
						_sExpression = GetPositionPragma(ibto.Operand, 0) + "(" + st + ")";
					else
						_sExpression = GetPositionPragma(ibto.Operand, 0) + st;
				}
			}

			if (_bInVersionsRangeB)
			{
				if ((ibto.Flags as IFlags2).Negation2)
				{
					_sExpression = "NOT(" + _sExpression + ")";
				}
			}

			// The element id is added before the operand id, so the operand ends up last in the
			// list.
			if (!_bOffsetFound && _ids != null)
			{
				_ids.Add(ibto.Id);
				_ids.Add(ibto.Operand.Id);
			}

			// The trigger is applied after any negation, so its CLK input receives the already
			// negated value.
			UseTrigger(ibto);

			// The first input under an active parallel is gated by that parallel's input variable.
			// For example, "x" under parallel 4 becomes "(__P_IN4 AND x)".
			if (_ibtpActive != null && _bMayBeConnectedToParallelBranch)
			{
				_sExpression = "(" + ParallelBranchVariableName(_ibtpActive, true) + " AND " + _sExpression + ")";
			}
		}

		/// <summary>
		/// Has two paths. Operator-like boxes become an infix or function-style expression left in
		/// _sExpression. Other boxes become a call statement that is written out, followed by
		/// output assignments, and the expression becomes an output reference or null. EN/ENO
		/// combinations wrap either path in generated IF blocks.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] inputs = ibtb.InputItemList;
			IOperand[] outputs = ibtb.Outputs.List;
			int iInputOffset = 0;
			// The top-level state is captured before the inputs are visited, because visiting them
			// clears it. _ibtaTopLevel is taken and cleared so that only this box sees the
			// enclosing top-level assignment.
			bool bTopLevelElement = _bTopLevelElement;
			IBoxTreeAssign ibtaLocal = this._ibtaTopLevel;
			this._ibtaTopLevel = null;

			bool bLikeCall = Common.OperatorLikeCall(ibtb);

			bool bUnknownOperator = ibtb.CallType == OperatorNone && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);

			// boxes providing their own ST snippet are not unknown
			if (bUnknownOperator && ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet)
			{
				bUnknownOperator = false;
			}

			if (bUnknownOperator)
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
				{
					_bInconsistent = true;
				}
				else
				{
					AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), string.Format(Strings.NWLErrUnknownOperator, ibtb.BoxType, Strings.UpdateFBParamsCommand_Name));
				}
			}

			bool bSnippetProvided = false;
			if (!bLikeCall)
			{
				_bHasSideEffect = true;
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
			{
				_bHasSideEffect = true;
			}

			string[] inparams = ibtb.InputParams.Names;
			string[] outparams = ibtb.OutputParams.Names;

			// get existing en and eno
			bool bEn = Common.GetEnByPropertyOrParam(ibtb);
			bool bEno = Common.GetEnoByPropertyOrParam(ibtb);

			// When both EN and ENO are present, the box's work is guarded by an IF on a generated
			// EnEno variable, and that variable becomes the result.
			bool bBrokenConditionalAssign = bEn && bEno;

			bool bInfix = false;
			string stBoxName = ibtb.BoxType;
			string stBoxNameUCT = ibtb.BoxType.ToUpperInvariant().Trim();
			OperatorInfo op = Common.GetOperator(ibtb);
			if (op != null)
			{
				bInfix = op.Infix;
				stBoxName = op.Name;
			}

			// we have to check afterwards whether this call is a comparison (< >, == and so on)
			bool bIsComparison = Common.IsComparisonOperator(ibtb);
			bool bAssignedEnEnoOutparam = false;
			bool bInplaceOperatorOutputEnEnoViaArrayOutParams = false;

			// For EN without ENO on a non-comparison box, the layout depends on the box's
			// position: under a top-level assignment it assigns through an implicit variable, at
			// the top level the IF is closed in place, and anywhere else it is an error.
			if (_bInVersionsRangeB)
			{
				if (bEn && !bEno && !bIsComparison)
				{
					if (ibtaLocal != null)
					{
						bAssignedEnEnoOutparam = true;
					}
					else if (bTopLevelElement)
					{
						bInplaceOperatorOutputEnEnoViaArrayOutParams = true;
					}
					else
					{
						AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLErrAfterBoxEnOnlyAssign);
                    }
				}
			}

			// ids collects the ids of the inputs so that this box's own id can be added after
			// them. sb builds the main text, and sb2 holds the EN condition.
			LList<long> ids = new LList<long>();
			LStringBuilder sb = new LStringBuilder();
			LStringBuilder sb2 = new LStringBuilder();
			string stBackupImplVar = string.Empty;
			Int32? nMainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);
			bool bWasInParallelBranch = _bMayBeConnectedToParallelBranch;

			// When calls must not be emitted, an instance call is reduced to a read of its main
			// output, for example "fb1.Q". The method returns without visiting inputs, recording
			// ids or applying triggers.
			if (_bStopOnInstance &&                     // expression must contain no calls
				ibtb.Instance.OperandExpr != null &&
				!bBrokenConditionalAssign &&
				ibtb.CallType == OperatorInstanceCall)
			{
				if (nMainOutputIndex.HasValue && outparams.Length > nMainOutputIndex.Value)
				{
					_sExpression = ibtb.Instance.OperandExpr + "." + outparams[nMainOutputIndex.Value];
					return;
				}
			}

			if (bEn)
			{
				// Input 0 is the EN pin. iInputOffset is set to 1 so that the parameter loops skip
				// it. When EN/ENO is ignored and the box has ENO, the EN input is not visited at
				// all.
				if (!_bIgnoreEnEno || !bEno)
				{
					iInputOffset = 1;
					_bMayBeConnectedToParallelBranch = bWasInParallelBranch;

					if (!_bInVersionsRangeB)
					{
						if ((inputs[0].Flags as IFlags2).Negation2)
						{
							sb2.Append("NOT");
						}
					}

                    _bTopLevelElement = false;
					inputs[0].Visit(this);

					if (!_bOffsetFound && _ids != null)
					{
						// visiting input[0] modifies _ids
						// most important ids must be on last position  (tooltip), so save ids here
						// and add to end of _ids later
						for( int nIndex = 0; nIndex < _ids.Count; nIndex++)
						{
							ids.Add(_ids[nIndex]);
						}
						_ids.Clear();
					}

					if (_bInVersionsRangeB)
					{
						IFlags2 flags = (ibtb as IBoxTreeBox6).InputFlags[0];

						// An edge flag on a box-valued input is flagged as a probable mistake. The
						// format-check report is added only if the adapter does not consider those
						// flags fixed.
						if (inputs[0] is IBoxTreeBox && (inputs[0].Flags.Ftrig || inputs[0].Flags.Rtrig) && _bFlagWarnings)
						{
							string stWarning = Strings.NWLWarnEdgeDetectionInvalid;
							AddMessage(MessageType.Warning, GetPositionPragma(inputs[0], 0), stWarning);
							if (!_adapter.IsFlagsFixed(inputs[0].Flags))
							{
								_adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibtb.InputItemList[0].Id, OperatorBoxPosition), stWarning, ibtb.Id, inputs[0].Id, 0, GuessAction.TransferRight, string.Empty);
							}
						}

						if (flags.Negation2)
						{
							sb2.Append("NOT(");
							sb2.Append(_sExpression);
							sb2.Append(")");
						}
						else
						{
							if (flags.Rtrig || flags.Ftrig)
							{
								UseTrigger(ibtb as IBoxTreeBox6, 0);

								sb2.Append(_sExpression);
							}
							else
							{
								sb2.Append(_sExpression);
							}
						}
					}
					else
					{
						sb2.Append(_sExpression);
					}
				}
				else
				{
					iInputOffset = 1;
				}
			}

			// outputs
			if (bBrokenConditionalAssign)
			{
				for (int i = 1; i < outputs.Length; i++)
				{
					if (outputs[i] == null)
					{
						AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLErrEnoIsNotOutput);
						_bBrokenElementDetected = true;
                        _bTopLevelElement = false;
                        if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,1,10))
							return;
					}
                }
			}

			string stBrokenReason = string.Empty;
			if (!bEn && bEno)
			{
				_bBrokenElementDetected = true;
            }
            // Only the inputs after EN are counted. For example, with EN present, four inputs and
            // a maximum of 2, the count is 3, which is more than 2, so the box is marked broken.
            if (bLikeCall && op != null && (inputs.Length - iInputOffset > op.MaxInputPinCount || inputs.Length - iInputOffset < op.MinInputPinCount))
            {
                stBrokenReason = Strings.HintImproperInputsCount;
                _bBrokenElementDetected = true;
            }
			if (_bBrokenElementDetected && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
			{
				AddMessage(MessageType.Warning, GetPositionPragma(ibtb, OperatorBoxPosition), string.Format(Strings.NWLWarnBrokenElementDetected, stBrokenReason));
			}

			if ((bLikeCall && op != null) || bUnknownOperator)
			{
				bool bAssigned = false;
				if ((bEn && !bEno) && bTopLevelElement &&
					ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length == 1 &&
					APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
				{
					_bTopLevelElement = false;

					IOperand op2 = outputs[0];
					if (op2 != null && op2.OperandExpr != null && (op2.OperandExpr.Trim().StartsWith("?") || op2.OperandExpr.Trim() == ""))
					{
						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
						{
							AddMessage(MessageType.Error, GetPositionPragma(op2, 0), Strings.NWLErrNoAssignmentExpression);
							return;
						}
						else if (!bAssigned && outputs.Length == 1 && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, outputs[0].Id, 0))
						{
							sb.Append(_implVarGen.Vars.GetName(_stActionName, outputs[0].Id, 0) + " := ");
							bAssigned = true;
						}
					}
				}

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) && Common.IsShortCircuitingOperator(ibtb))
				{
					AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLShortCircuitingOperatorNotSupported);
				}


				bool bHasOutputWithArgPointers = true;

				// A top-level box with no connected output would be discarded, so its result is
				// captured in an implicit variable, looked up first by output id and then by box
				// id.
				if (bTopLevelElement && (outputs.Length == 0 || (outputs.Length == 1 && outputs[0] == null)) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
				{
					_bTopLevelElement = false;

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
					{
						if (_bTransition && inputs.Length > 1)
						{
							if (_bInVersionsRangeB && !bInfix)
							{
								bHasOutputWithArgPointers = true;
							}
							else
							{
								bHasOutputWithArgPointers = false;
							}
						}
					}

					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
					{
						AddMessage(MessageType.Warning, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLWarnStatementEmptyNoEffect);
						return;
					}
					else if (!bAssigned && (!bInplaceOperatorOutputEnEnoViaArrayOutParams || bIsComparison))
					{
						if (outputs.Length == 1 && _bImplicitVars && outputs[0] != null &&
							_implVarGen.Vars.Contains(_stActionName, outputs[0].Id, 0))
						{
							sb.Append(_implVarGen.Vars.GetName(_stActionName, outputs[0].Id, 0) + " := ");
							bAssigned = true;
						}
						else if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) || ibtb.CallType != OperatorInplaceArray)
						{
							if ((outputs.Length == 0 || outputs.Length == 1) &&
								_bImplicitVars &&
								_implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
							{
								sb.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := ");
								bAssigned = true;
							}
						}
					}
				}

				// A comparison is gated inline as "en AND (" and closed further down. Other boxes
				// get a statement form, for example "__EN7 := en; IF (__EN7) THEN" followed by an
				// optional implicit-variable assignment.
				if (bEn && !bEno)
				{
					if (bIsComparison)
					{
						sb.Append(sb2);
						sb.Append(" AND (");
					}
					else
					{
						if (bAssignedEnEnoOutparam || bInplaceOperatorOutputEnEnoViaArrayOutParams)
						{
							if (_stActionName != null)
							{
								sb.Append("__" + _stActionName);
							}
							sb.Append("__EN" + ibtb.Id.ToString() + " := " + sb2 + ";\r\nIF (");
							if (_stActionName != null)
							{
								sb.Append("__" + _stActionName);
							}
							sb.Append("__EN" + ibtb.Id.ToString() + ") THEN\r\n\t");

							if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
							{
								sb.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := ");
							}
						}
						else
						{
							AddMessage(MessageType.Warning, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLWarnStatementEmptyNoEffect);
							return;
						}
					}
				}

				bool bNegatedOut = false;

				if (bBrokenConditionalAssign && ibtb.Outputs.List.Length > 1 && !_bIgnoreEnEno)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
					{
						if (_stActionName != null)
						{
							sb.Append("__" + _stActionName);
						}
						sb.Append(Common.EnEno + ibtb.Id.ToString());
					}
					else
					{
						sb.Append(Common.EnEno + ibtb.Id.ToString());
						if (_stActionName != null)
						{
							sb.Append("_" + _stActionName);
						}
					}
					sb.Append(" := " + sb2 + ";\r\nIF " + Common.EnEno + ibtb.Id.ToString() );
					if (_stActionName != null)
					{
						sb.Append("_" + _stActionName);
					}
					sb.Append(" THEN\r\n\t");

					IOperand opo = ibtb.Outputs.List[1];
					if (opo == null && _bImplicitVars &&
						_implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0) &&
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
					{
						sb.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0));
						sb.Append(" := ");
						_bHasSideEffect = true;
					}
					else if (opo == null || opo.OperandExpr.Trim().StartsWith("?") || opo.OperandExpr.Trim() == "")
					{
						AddMessage(MessageType.Error, GetPositionPragma(opo, 0), Strings.NWLErrNoAssignmentExpression);

						if (opo != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0) &&
							_bImplicitVars &&
							_implVarGen.Vars.Contains(_stActionName, opo.Id, 0))
						{
							sb.Append(_implVarGen.Vars.GetName(_stActionName, opo.Id, 0));
							sb.Append(" := ");
							_bHasSideEffect = true;
						}
						else
						{
							sb.Append(";\r\nEND_IF\r\n");
							OutputExpression(sb.ToString());

							if (_stActionName != null)
							{
								_sExpression = Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
							}
							else
								_sExpression = Common.EnEno + ibtb.Id.ToString();

							_bHasSideEffect = false;
							return;
						}
					}
					else
					{
						sb.Append(GetPositionPragma(opo, 0));
						sb.Append(opo.OperandExpr);
						sb.Append(" := ");
						_bHasSideEffect = true;
					}

					if (_bInVersionsRangeB && opo != null)
					{
						if ((opo.Flags as IFlags2).Negation2)
						{
							sb.Append("NOT(");
							bNegatedOut = true;
						}
					}
				}
				else if (bBrokenConditionalAssign && ibtb.Outputs.List.Length == 1)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
					{
						AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLErrNoAssignmentExpression);
						return;
					}

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
					{
						if (_bImplicitVars && ibtb.Outputs.List[0] != null && _implVarGen.Vars.Contains(_stActionName, ibtb.Outputs.List[0].Id, 0))
						{
							sb.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Outputs.List[0].Id, 0));
							sb.Append(" := ");
						}
					}
				}

				// MOVE emits only its argument, so the input passes through unchanged.
				if (!bInfix && stBoxName != "MOVE")
				{
					sb.Append(GetPositionPragma(ibtb, 0) + stBoxName);
				}

				if (bHasOutputWithArgPointers)
				{
					sb.Append("(");
				}

				// Infix operators join their arguments with " op ", for example "a + b".
				// Function-style operators join them with commas inside the parentheses opened
				// above.
				for (int i = iInputOffset; i < inputs.Length; i++)
				{
					_bMayBeConnectedToParallelBranch = bWasInParallelBranch && (i == 0);		// prevent NOT(... AND(< EN >)) to remove AND condition when it is both negated and connected to a parallel

					// Outside range B, "NOT(" is opened before visiting when Negation2 is set, and
					// a closing bracket is added after the input text when Negation is set.
					if (!this._bInVersionsRangeB)
					{
						if ((inputs[i].Flags as IFlags2).Negation2)
						{
							sb.Append("NOT(");
						}
					}

					inputs[i].Visit(this);

					if (!_bOffsetFound && _ids != null)
					{
						// visiting input[i] modifies _ids
						// most important ids must be on last position  (tooltip), so save ids here
						// and add to end of _ids later
						for( int nIndex = 0; nIndex < _ids.Count; nIndex++)
						{
							ids.Add(_ids[nIndex]);
						}
						_ids.Clear();
					}

					if (_bInVersionsRangeB)
					{
						IFlags2 flags = (ibtb as IBoxTreeBox6).InputFlags[i];

						if (inputs[i] is IBoxTreeBox && (inputs[i].Flags.Ftrig || inputs[i].Flags.Rtrig) && _bFlagWarnings)
						{
							string stWarning = Strings.NWLWarnEdgeDetectionInvalid;
							AddMessage(MessageType.Warning, GetPositionPragma(inputs[i], 0), stWarning);
							if (!_adapter.IsFlagsFixed(inputs[i].Flags))
							{
								_adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibtb.InputItemList[i].Id, OperatorBoxPosition), stWarning, ibtb.Id, inputs[i].Id, i, GuessAction.TransferRight, string.Empty);
							}
						}

						if (flags.Negation2)
						{
							sb.Append("NOT(");
							sb.Append(_sExpression);
							sb.Append(")");
						}
						else
						{
							if (flags.Rtrig || flags.Ftrig)
							{
								UseTrigger(ibtb as IBoxTreeBox6, i);

								sb.Append(_sExpression);
							}
							else
							{
								sb.Append(_sExpression);
							}
						}
					}
					else
					{
						sb.Append(_sExpression);

						if (inputs[i].Flags.Negation)
						{
							sb.Append(")");
						}
					}

					// The closing parenthesis is added after the last argument. If there are no
					// arguments, the loop does not run and the check below closes the call
					// instead.
					if (i < inputs.Length - 1)
					{
						if (bInfix)
						{
							sb.Append(" ");
							sb.Append(stBoxName);
							sb.Append(" ");
						}
						else
						{
							sb.Append(",");
						}
					}
					else
					{
						if (bHasOutputWithArgPointers)
						{
							sb.Append(")");
						}
					}
				}

				// Closes calls without regular arguments. For example, a function with no inputs,
				// or with only EN, becomes "NAME()".
				if (!bInfix &&
					(((inputs.Length == 0) && !bEn) ||
					 ((inputs.Length == 1) && bEn)))
				{
					sb.Append(")");
				}

				if (bNegatedOut)
				{
					sb.Append(")");
				}

				// Only the comparison form reaches this point without one of the two flags,
				// because the other EN-only case returned with a warning. This closes its "en AND
				// (".
				if (bEn && !bEno)
				{
					if (!bInplaceOperatorOutputEnEnoViaArrayOutParams && !bAssignedEnEnoOutparam)
					{
						sb.Append(")");
					}
				}

				// The input ids go first and the box id last, so the box is the final entry when
				// the offset falls in its text.
				if (!this._bOffsetFound && this._ids != null)
				{
					for( int nIndex = 0; nIndex < ids.Count; nIndex++)
					{
						_ids.Add(ids[nIndex]);
					}

					_ids.Add(ibtb.Id);
				}

				// Negating a guarded box is instead applied to its EnEno result variable below.
				if (_bInVersionsRangeB)
				{
					if ((ibtb.Flags as IFlags2).Negation2 && !bBrokenConditionalAssign)
					{
						sb.Insert(0, "NOT(");
						sb.Append(")");
					}
				}

				if (bBrokenConditionalAssign && !_bIgnoreEnEno)
				{
					sb.Append(";\r\nEND_IF\r\n");

					OutputExpression(sb.ToString());

					string st1;
					if (_stActionName != null)
					{
						st1 = Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
					}
					else
						st1 = Common.EnEno + ibtb.Id.ToString();

					if (_bInVersionsRangeB)
					{
						if ((ibtb.Flags as IFlags2).Negation2)
						{
							st1 = "NOT(" + st1 + ")";
						}
					}

					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) || !bTopLevelElement)
					{
						_sExpression = st1;
					}
					else
					{
						if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0) && bTopLevelElement)
						{
							_sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := " + st1;
						}
						else
						{
							_sExpression = null;
						}
					}
					_bHasSideEffect = false;
				}
				else if (bAssignedEnEnoOutparam)
				{
					OutputExpression(sb.ToString() + ";\r\n");

					if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
					{
						_sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);
					}
				}
				else if (bInplaceOperatorOutputEnEnoViaArrayOutParams)
				{
					OutputExpression(sb.ToString() + ";\r\n");
					OutputExpression("END_IF\r\n");
					_sExpression = null;
				}
				else
				{
					_sExpression = GetPositionPragma(ibtb, 0) + sb.ToString();
				}
			}
			else	// check alternative itself for side effects
			{
                _bTopLevelElement = false;
                string stTargetType;
                string stTargetTypeOriginal;

				bool bActionTargetOverrideInstance = false;
				bool bStaticCall;

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
				{
					bStaticCall = string.IsNullOrEmpty(ibtb.Instance.OperandExpr);
				}
				else
				{
					bStaticCall = ibtb.Instance.OperandExpr == null;
				}

				// For action and method calls, the member part is removed from the upper-case
				// name. For example, "FB.M" becomes "FB". A method name without a dot but with an
				// instance is called through that instance, which must be SUPER^ or THIS^.
				if (ibtb.CallType == OperatorActionCall || ibtb.CallType == OperatorMethodCall)
				{
					int nPos = stBoxNameUCT.LastIndexOf('.');
					if (nPos > 0)
					{
						stBoxNameUCT = stBoxNameUCT.Substring(0, nPos);
					}
					else if (ibtb.Instance != null && ibtb.CallType == OperatorMethodCall)
					{
						bActionTargetOverrideInstance = true;
					}
				}

				if (!bStaticCall)
				{
					stTargetType = ibtb.Instance.OperandExpr;
					stTargetTypeOriginal = ibtb.Instance.OperandExpr;

					if (ibtb.CallType == OperatorMethodCall || ibtb.CallType == OperatorActionCall)
					{
						IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);
						string stInstanceNameLastPart = null;
						IToken token;
						while(scanner.GetNext(out token) != TokenEndOfFile)
						{
							if (token.Type == TokenIdentifier)
							{
								stInstanceNameLastPart = scanner.GetIdentifier(token);
							}
						}

						// Process special cases
						if (stTargetType == string.Empty && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
						{
							stTargetType = stInstanceNameLastPart;
						}
						else
						{
							if (stInstanceNameLastPart != null)
							{
								stTargetType = stTargetType + "." + stInstanceNameLastPart;
							}
						}
					}
				}
				else	// static call
				{
					stTargetType = ibtb.BoxType;
					stTargetTypeOriginal = ibtb.BoxType;
				}

				if (bBrokenConditionalAssign)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
					{
						if (_stActionName != null)
						{
							sb.Append("__" + _stActionName);
						}
						sb.Append(Common.EnEno + ibtb.Id.ToString());
					}
					else
					{
						sb.Append(Common.EnEno + ibtb.Id.ToString());
						if (_stActionName != null)
						{
							sb.Append("_" + _stActionName);
						}
					}
					sb.Append(" := " + sb2 + ";\r\nIF " + Common.EnEno + ibtb.Id.ToString());
					if (_stActionName != null)
					{
						sb.Append("_" + _stActionName);
					}
					sb.Append(" THEN\r\n\t");

					// For guarded method and program calls, output 1 receives the call result. An
					// output starting with "?" is an error and falls back to an implicit variable,
					// or the block is closed and the method returns.
					if ((ibtb.CallType == OperatorMethodCall || ibtb.CallType == OperatorProgramCall) && ibtb.Outputs.List.Length > 1)
					{
						IOperand opo = ibtb.Outputs.List[1];
						if (opo.OperandExpr.Trim().StartsWith("?"))
						{
							AddMessage(MessageType.Error, GetPositionPragma(opo, 0), Strings.NWLErrNoAssignmentExpression);

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0) &&
								_bImplicitVars &&
								_implVarGen.Vars.Contains(_stActionName, opo.Id, 0))
							{
								sb.Append(_implVarGen.Vars.GetName(_stActionName, opo.Id, 0));
								sb.Append(" := ");
								_bHasSideEffect = true;
								sb.Append(";\r\nEND_IF\r\n");
								OutputExpression(sb.ToString());

								if (_stActionName != null)
								{
									_sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
								}
								else
									_sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString();
							}
							else
							{
								sb.Append(";\r\nEND_IF\r\n");
								OutputExpression(sb.ToString());

								if (_stActionName != null)
								{
									_sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
								}
								else
									_sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString();

								_bHasSideEffect = false;
								return;
							}
						}
						else if (opo.OperandExpr.Trim() == "")
						{
							_bHasSideEffect = true;
						}
						else
						{
							sb.Append(opo.OperandExpr);
							sb.Append(" := ");
							_bHasSideEffect = true;
						}
					}
				}
				else if (bAssignedEnEnoOutparam || bInplaceOperatorOutputEnEnoViaArrayOutParams)
				{
					if (_stActionName != null)
					{
						sb.Append("__" + _stActionName);
					}
					sb.Append("__EN" + ibtb.Id.ToString() + " := " + sb2 + ";\r\nIF (");
					if (_stActionName != null)
					{
						sb.Append("__" + _stActionName);
					}
					sb.Append("__EN" + ibtb.Id.ToString() + ") THEN\r\n\t");
				}

				// An action call counts as an instance call when its name had a member part
				// removed. For example, "FB.Act" is stripped to "FB", which differs from "FB.ACT".
				bool bInstanceCall = ibtb.CallType == OperatorInstanceCall ||
					(ibtb.CallType == OperatorActionCall && stBoxNameUCT.ToUpperInvariant().Trim() != ibtb.BoxType.ToUpperInvariant().Trim());

				if (bInstanceCall)
				{
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
					{
						sb.Append(GetPositionPragma(ibtb, OperatorBoxPosition));
						sb.Append("CALC(TRUE, ");
					}
					else
					{
						if (bStaticCall)
						{
							sb.Append(GetPositionPragma(ibtb, 0));
						}
						else
						{
							sb.Append(GetPositionPragma(ibtb.Instance, 0));
						}
					}
				}
				else
				{
					if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)) && ((bAssignedEnEnoOutparam || bInplaceOperatorOutputEnEnoViaArrayOutParams) && _bImplicitVars) && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
					{
						sb.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0));
						sb.Append(" := ");
					}

					if (bActionTargetOverrideInstance)
					{
						sb.Append(GetPositionPragma(ibtb.Instance, 0));
					}
					else
					{
						sb.Append(GetPositionPragma(ibtb, 0));
					}
				}

				if (ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
				{
					var adapter = new AdapterBoxST();
					string snippet = adapter.GetSnippet(ibtb);
					sb.Append(snippet);
					bSnippetProvided = true;
				}
				else if (ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
				{
					bSnippetProvided = true;
				}
				else
				{
					sb.Append(stTargetType);
					sb.Append("(");
				}

				bool bArgListStart = true;
				for (int i = iInputOffset; i < inputs.Length; i++)
				{
					IBoxTreeOperand inputOperand = inputs[i] as IBoxTreeOperand;
					// Inputs that are empty operands are skipped, so the call has no empty "param
					// := " entries. Box-valued inputs are always included.
					if ((inputs[i] != null && inputOperand == null) || (inputOperand != null && inputOperand.Operand.OperandExpr.Trim().Length != 0))	// empty assignment is meaningless
					{
						if (bArgListStart)
						{
							bArgListStart = false;
						}
						else
						{
							sb.Append(", ");
						}

						if (AdVanguardBox.ContainsExtensibleInputs(ibtb) &&
							APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
						{
							// No parameter content
						}
						else
						{
							if (i < inparams.Length)
							{
								sb.Append(inparams[i]);
								sb.Append(" := ");
							}
						}

						_bMayBeConnectedToParallelBranch = bWasInParallelBranch && i == 0;
						inputs[i].Visit(this);

						if (!_bOffsetFound && _ids != null)
						{
							// visiting input[i] modifies _ids
							// most important ids must be on last position  (tooltip), so save ids here
							// and add to end of _ids later
							for( int nIndex = 0; nIndex < _ids.Count; nIndex++)
							{
								ids.Add(_ids[nIndex]);
							}
							_ids.Clear();
						}

						if (_bInVersionsRangeB)
						{
							IFlags2 flags = (ibtb as IBoxTreeBox6).InputFlags[i];

							if (inputs[i] is IBoxTreeBox && (inputs[i].Flags.Ftrig || inputs[i].Flags.Rtrig) && _bFlagWarnings)
							{
								string stWarning = Strings.NWLWarnEdgeDetectionInvalid;
								AddMessage(MessageType.Warning, GetPositionPragma(inputs[i], 0), stWarning);
								if (!_adapter.IsFlagsFixed(inputs[i].Flags))
								{
									_adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibtb.InputItemList[i].Id, OperatorBoxPosition), stWarning, ibtb.Id, inputs[i].Id, i, GuessAction.TransferRight, string.Empty);
								}
							}

							if (flags.Negation2)
							{
								sb.Append("NOT(");
								sb.Append(_sExpression);
								sb.Append(")");
							}
							else
							{
								if (flags.Rtrig || flags.Ftrig)
								{
									UseTrigger(ibtb as IBoxTreeBox6, i);

									sb.Append(_sExpression);
								}
								else
								{
									sb.Append(_sExpression);
								}
							}
						}
						else
						{
							if (inputs[i].Flags.Negation)
							{
								sb.Append("NOT(");
							}

							sb.Append(_sExpression);

							if (inputs[i].Flags.Negation)
							{
								sb.Append(")");
							}
						}
					}
				}
				if (!this._bOffsetFound && this._ids != null)
				{
					for( int nIndex = 0; nIndex < ids.Count; nIndex++)
					{
						_ids.Add(ids[nIndex]);
					}

					_ids.Add(ibtb.Id);

					if (ibtb.Instance != null)
						_ids.Add(ibtb.Instance.Id);
				}


				// Methods and programs take their outputs inside the same parentheses as "param =>
				// target". bArgListStart is shared with the input loop, so commas continue the
				// list.
				if (ibtb.CallType == OperatorMethodCall || ibtb.CallType == OperatorProgramCall)
				{
					if (nMainOutputIndex.HasValue && nMainOutputIndex.Value > 0 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
					{
						iInputOffset = 1;

						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
						{
							iInputOffset = 0;
						}
						else if (outputs[0] != null)
						{
							sb.Insert(0, GetPositionPragma(outputs[0], 0) + outputs[0].OperandExpr + " := ");
						}

						for (int i = iInputOffset; i < outputs.Length; i++)
						{
							if (bArgListStart)
							{
								bArgListStart = false;
							}
							else
							{
								sb.Append(", ");
							}

							sb.Append(GetPositionPragma(outputs[i], 0));
							sb.Append(outparams[i]);
							sb.Append(" => ");

							if (outputs[i] != null)
							{
								sb.Append(outputs[i].OperandExpr);
							}
							else if (i == nMainOutputIndex)
							{
								stBackupImplVar = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, i);
								sb.Append(stBackupImplVar);
							}

							if (!_bOffsetFound && _ids != null && outputs[i] != null)
							{
								_ids.Add(outputs[i].Id);
							}
						}
					}
					else
					{
						for (int i = iInputOffset; i < outputs.Length; i++)
						{
							if (i < outparams.Length && outputs[i] != null)
							{
								if (outputs[i].OperandExpr.Trim().Length > 0 && outparams[i].Trim().Length > 0)
								{
									if (bArgListStart)
									{
										bArgListStart = false;
									}
									else
									{
										sb.Append(", ");
									}

									sb.Append(outparams[i]);
									sb.Append(" => ");

									sb.Append(GetPositionPragma(outputs[i], 0));

									if (_stActionName != null && outputs[i].OperandExpr.Length > 2 && outputs[i].OperandExpr.Substring(0, 2) == "_B")
									{
										sb.Append(outputs[i].OperandExpr + "_" + _stActionName);
									}
									else
									{
										sb.Append(outputs[i].OperandExpr);
									}

									if (!_bOffsetFound && _ids != null)
									{
										_ids.Add(outputs[i].Id);
									}
								}
							}
						}
					}

					sb.Append(")");
				}
				else
				{
					if (bInstanceCall)
					{
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
						{
							if (ibtb.CallType == OperatorActionCall)
							{
								if (!Common.IsCorrectIdentifier(ibtb.BoxType))
								{
									AddMessage(MessageType.Error, GetPositionPragma(ibtb, OperatorBoxPosition), Strings.NWLErrInvalidIdentifier);
									return;
								}
							}
							else
							{
								if (!Common.IsCorrectIdentifier(ibtb.Instance.OperandExpr))
								{
									AddMessage(MessageType.Error, GetPositionPragma(ibtb.Instance, 0), Strings.NWLErrInvalidIdentifier);
									return;
								}
							}
						}

						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
						{
							sb.Append("), " + stBoxNameUCT.ToUpperInvariant());
						}
					}

					// snippets bring their own statement end
					if (!bSnippetProvided)
					{
						sb.Append(");\r\n");
					}
				}

				bool bQualifiedActionName = true;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 10))
				{
					if (ibtb.CallType == OperatorInstanceCall)
					{
						bQualifiedActionName = false;
					}
					else if (ibtb.CallType == OperatorActionCall || ibtb.CallType == OperatorMethodCall)
					{
						bQualifiedActionName = true;
					}
				}

				// A method called through its instance without a qualified name must target SUPER^
				// or THIS^; the check ignores case.
				if (bActionTargetOverrideInstance && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
				{
					if (!string.IsNullOrEmpty(ibtb.Instance.OperandExpr) && ibtb.Instance.OperandExpr.Trim().Length > 0 &&
						ibtb.Instance.OperandExpr.ToUpperInvariant() != "SUPER^" && ibtb.Instance.OperandExpr.ToUpperInvariant() != "THIS^")
					{
						AddMessage(MessageType.Error, GetPositionPragma(ibtb.Instance, 0), Strings.NWLErrSuperOrThisExpected);
					}
				}
				else if (ibtb.Instance != null && !string.IsNullOrEmpty(ibtb.Instance.OperandExpr) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
				{
					AddMessage(MessageType.Assertion, GetPositionPragma(ibtb.Instance, 0), AssertNameInstanceMatch(ibtb.Instance.OperandExpr, ibtb.BoxType, bQualifiedActionName));
				}

				// For function block and action calls, the call statement is written first. Each
				// connected output then gets its own statement. For example, target "y", instance
				// "fb1", parameter "Q" and Negation2 give "y := NOT(fb1.Q);". Reset and Set use R=
				// and S=, and an empty parameter name reads TRUE.
				if (ibtb.CallType != OperatorMethodCall && ibtb.CallType != OperatorProgramCall)
				{
					OutputExpression(sb.ToString());

					for (int i = iInputOffset; i < outputs.Length; i++)
					{
						if (i < outparams.Length && outputs[i] != null)
						{
							if (outputs[i].OperandExpr.Trim().Length > 0)
							{
								sb2 = new LStringBuilder();

								IFlags2 flags = outputs[i].Flags as IFlags2;

								if (outputs[i].OperandExpr.Trim().StartsWith("?") && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
								{
									AddMessage(MessageType.Error, GetPositionPragma(outputs[i], 0), Strings.NWLErrNoAssignmentExpression);

									if (!_bOffsetFound && _ids != null)
									{
										_ids.Add(outputs[i].Id);
									}

									OutputExpression(sb2.ToString());
								}
								else
								{
									if (_stActionName != null && outputs[i].OperandExpr.Length > 2 && outputs[i].OperandExpr.Substring(0, 2) == "_B")
									{
										sb2.Append(GetPositionPragma(outputs[i], 0) + outputs[i].OperandExpr.Trim() + "_" + _stActionName);
									}
									else
									{
										sb2.Append(GetPositionPragma(outputs[i], 0) + outputs[i].OperandExpr.Trim());
									}

									if (flags.Reset)
									{
										sb2.Append(" R= ");
									}
									else if (flags.Set2)
									{
										sb2.Append(" S= ");
									}
									else
									{
										sb2.Append(" := ");

										if (flags.Negation2)
										{
											sb2.Append("NOT(");
										}
									}

									if (outparams[i].Trim().Length == 0)
									{
										sb2.Append("TRUE");
									}
									else
									{
										sb2.Append(stTargetTypeOriginal);
										sb2.Append(".");
										sb2.Append(outparams[i]);
									}

									if (flags.Negation2)
									{
										sb2.Append(")");
									}

									sb2.Append(";\r\n");

									if (!_bOffsetFound && _ids != null)
									{
										_ids.Add(outputs[i].Id);
									}

									OutputExpression(sb2.ToString());
								}
							}
						}
					}
					// sb is reset so that finishing a guarded block below appends only END_IF
					// after the statements already written.
					sb = new LStringBuilder();
				}
				else
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
					{
						if (bAssignedEnEnoOutparam || bInplaceOperatorOutputEnEnoViaArrayOutParams)
						{
							stBackupImplVar = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);
						}
					}
				}

				// Finishes a guarded call the same way as the operator path: END_IF, then the
				// EnEno variable, an implicit-variable assignment or null as the result.
				if (bBrokenConditionalAssign)
				{
					sb.Append(";\r\nEND_IF\r\n");

					OutputExpression(sb.ToString());

					string st1;
					if (_stActionName != null)
					{
						st1 = Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
					}
					else
						st1 = Common.EnEno + ibtb.Id.ToString();

					if (_bInVersionsRangeB)
					{
						if ((ibtb.Flags as IFlags2).Negation2)
						{
							st1 = "NOT(" + st1 + ")";
						}
					}

					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) || !bTopLevelElement)
					{
						_sExpression = st1;
						_bHasSideEffect = false;
					}
					else
					{
						if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0) && bTopLevelElement)
						{
							_sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := " + st1;
						}
						else
						{
							_sExpression = null;
						}
					}
				}
				else
				{
					// With an implicit variable reserved for the call, the call becomes a
					// statement and the variable is the result. Otherwise the call text itself is
					// the expression.
					if (ibtb.CallType == OperatorMethodCall || ibtb.CallType == OperatorProgramCall)
					{
						if (!string.IsNullOrEmpty(stBackupImplVar))
						{
							sb.Append(";\r\n");
							OutputExpression(sb.ToString());
							_sExpression = stBackupImplVar;
						}
						else
						{
							_sExpression = sb.ToString();
						}

						if (this._bInVersionsRangeB)
						{
							if ((ibtb.Flags as IFlags2).Negation2 && _sExpression != null)
							{
								_sExpression = "NOT(" + _sExpression + ")";
							}
						}

						if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)) && bInplaceOperatorOutputEnEnoViaArrayOutParams)
						{
							OutputExpression("END_IF\r\n");
							_sExpression = string.Empty;
						}
					}
					else
					{
						_bHasSideEffect = false;
						LStringBuilder sbDbg = new LStringBuilder();

						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) || !bTopLevelElement)
						{
							for (int i = 0; i < outputs.Length; i++)
							{
								if (i < outparams.Length && outputs[i] == null)
								{
									sbDbg.Append(stTargetTypeOriginal);
									sbDbg.Append(".");
									sbDbg.Append(outparams[i]);
									break;
								}
							}
						}

						if (sbDbg.Length > 0)
						{
							if (ibtb.Instance != null)
							{
								_sExpression = GetPositionPragma(ibtb.Instance, 0) + sbDbg.ToString();
							}
							else
							{
								_sExpression = GetPositionPragma(ibtb, 0) + sbDbg.ToString();
							}
						}
						else if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
						{
							_sExpression = GetPositionPragma(ibtb, 0) + "TRUE";
						}
						else
						{
							_sExpression = null;
						}

						if (this._bInVersionsRangeB)
						{
							if ((ibtb.Flags as IFlags2).Negation2 && _sExpression != null)
							{
								_sExpression = "NOT(" + _sExpression + ")";
							}
						}

						if (bAssignedEnEnoOutparam)
						{
							if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
							{
								OutputExpression(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) +
									" := " + _sExpression + ";\r\n");


								_sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);
							}
						}
						else if (bInplaceOperatorOutputEnEnoViaArrayOutParams)
						{
							OutputExpression("END_IF\r\n");
						}
					}
				}
			}

			// Applies any edge flag on the box itself to the box's final result, after all
			// pin-level handling.
			UseTrigger(ibtb);
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			bool bTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;
			IOperand[] outputs = ibta.Outputs.List;
			LStringBuilder sb = new LStringBuilder();
			bool bFixedVersionRange = Common.InFixedVersionRange;

			if (outputs != null)
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
				{
					string stSource;
					// An implicit variable holds the value when there are several targets or the
					// assignment is nested, so the right-hand side is evaluated once.
					bool bUseImplicitVar = outputs.Length > 1 || !bTopLevelElement;

					if (bTopLevelElement)
					{
						_ibtaTopLevel = ibta;
					}
					else
					{
						_ibtaTopLevel = null;
					}

					bool bEnOnlyBox = false;
					// Records whether the right-hand box is an EN-only box that opens its own IF
					// through bAssignedEnEnoOutparam. This method then closes that IF after the
					// assignments.
					if (_bInVersionsRangeB)
					{
						if (ibta.RValue is IBoxTreeBox)
						{
							IBoxTreeBox ibtbRValue = ibta.RValue as IBoxTreeBox;
							bool bEn = Common.GetEnByPropertyOrParam(ibtbRValue);
							bool bEno = Common.GetEnoByPropertyOrParam(ibtbRValue);
							bool bIsComparison = Common.IsComparisonOperator(ibtbRValue);
							if (bEn && !bEno && _ibtaTopLevel != null && !bIsComparison)
							{
								bEnOnlyBox = true;
							}
						}
					}

					// When calls must not be emitted, a nested assignment is replaced by its
					// implicit variable, without visiting the right-hand side.
					if (_bImplicitVars && _bStopOnInstance && !bTopLevelElement)
					{
						_sExpression = _implVarGen.Vars.GetName(_stActionName, ibta.Id, 0);
						return;
					}

					ibta.RValue.Visit(this);

					// In the fixed version range, the edge trigger is applied before the value is
					// copied to the targets; otherwise it is applied at the end.
					if (bFixedVersionRange)
					{
						UseTrigger(ibta);
					}

					LStringBuilder sbImplicit = new LStringBuilder();
					string stImplVar = string.Empty;
					if (_bImplicitVars && bUseImplicitVar)
					{
						Debug.Assert(_implVarGen.Vars.Contains(_stActionName, ibta.Id, 0));
						stImplVar = _implVarGen.Vars.GetName(_stActionName, ibta.Id, 0);
						sbImplicit.Append(GetPositionPragma(ibta, 0));
						sbImplicit.Append(stImplVar);
						sbImplicit.Append(" := ");
					}

					if (_bInVersionsRangeB)
					{
						// Statements written from here on are held in this buffer until
						// ReleaseSwitch(true) flushes them near the end. Any capture buffer set
						// before is replaced.
						_sbSwitch = new LStringBuilder();

						if ((ibta.Flags as IFlags2).Negation2)
						{
							_sExpression = "NOT(" + _sExpression + ")";
							sbImplicit.Append(_sExpression);

							// An explicit negation on an assignment is reported as probably
							// unintended at the top level and as probably wrong when nested, with
							// the suggested correction differing by case.
							if (_bFlagWarnings && !(ibta.Flags as Flags).Fixed)
							{
								string stWarning;
								GuessAction action;
								string stHint = string.Empty;
								if (bTopLevelElement)
								{
									stWarning = Strings.NWLWarnProbableUnintentionalNegation;
									action = GuessAction.ClearModifier;
								}
								else
								{
									stWarning = Strings.NWLWarnProbableWrongNegation;
									action = GuessAction.LeaveAsIs;
									stHint = Strings.NWLManualCorrection;
								}
								AddMessage(MessageType.Warning, GetPositionPragma(ibta, 0), stWarning);
								_adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), stWarning, ibta.Id, -1, -1, action, stHint);
								_adapter.SetCriticalWarning(true);
							}
						}
						else if (ibta.Flags.Ftrig || ibta.Flags.Rtrig)
						{
							sbImplicit.Append(_sExpression);
							if (_bFlagWarnings)
							{
								string stWarning;
								GuessAction action;
								string stHint = string.Empty;
								if (bTopLevelElement)
								{
									stWarning = Strings.NWLWarnProbableUnintentionalEdgeDetection;
									action = GuessAction.ClearModifier;
								}
								else
								{
									stWarning = Strings.NWLWarnProbableWrongEdgeDetection;
									action = GuessAction.LeaveAsIs;
									stHint = Strings.NWLManualCorrection;
								}
								AddMessage(MessageType.Warning, GetPositionPragma(ibta, 0), stWarning);
								if (!_adapter.IsFlagsFixed(ibta.Flags))
								{
									_adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), stWarning, ibta.Id, -1, -1, action, stHint);
									_adapter.SetCriticalWarning(true);
								}
							}
						}
						else
						{
							sbImplicit.Append(_sExpression);
						}
					}
					else
					{
						if (ibta.RValue.Flags.Negation)
						{
							_sExpression = "NOT(" + _sExpression + ")";
							sbImplicit.Append(_sExpression);
						}
						else
						{
							sbImplicit.Append(_sExpression);
						}
					}

					if (bUseImplicitVar)
					{
						OutputExpression(sbImplicit.ToString() + ";\r\n");
						stSource = stImplVar;
					}
					else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
					{
						stSource = _sExpression;
						sb = new LStringBuilder();
						for (int i = 0; i < outputs.Length; i++)
						{
							sb.Append(BuildAssignmentStatement(outputs[i], i, stSource));
						}
					}
					else
					{
						stSource = _sExpression;
					}

					if (bUseImplicitVar && _ibtpActive == null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
					{
						sb = new LStringBuilder();
						for (int i = 0; i < outputs.Length; i++)
						{
							string st = BuildAssignmentStatement(outputs[i], i, stSource);
							sb.Append(st);
							if (!string.IsNullOrEmpty(st))
							{
								OutputExpression(st + ";\r\n");
							}
						}
					}

					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
					{
						sb = new LStringBuilder();
						for (int i = 0; i < outputs.Length; i++)
						{
							string st = BuildAssignmentStatement(outputs[i], i, stSource);
							sb.Append(st);
							if (bUseImplicitVar && !string.IsNullOrEmpty(st))
							{
								OutputExpression(st + ";\r\n");
							}
						}
					}

					if (bTopLevelElement)
					{
						if (!bUseImplicitVar)
						{
							_sExpression = sb.ToString();
						}
						else
						{
							_sExpression = null;
						}
					}
					else
					{
						if (!bUseImplicitVar)
						{
							_sExpression = sb.ToString();
						}
						else
						{
							_sExpression = stSource;
						}
					}

					if (_bInVersionsRangeB)
					{
						ReleaseSwitch(true);

						// Closes the IF opened by the EN-only right-hand box. Any remaining
						// expression is written inside the block first.
						if (bEnOnlyBox)
						{
							if (_sExpression != null)
							{
								OutputExpression(_sExpression + ";\r\n");
							}
							_sExpression = null;
							OutputExpression("END_IF;\r\n");
						}
					}
				}
				else
				{
					// Older layout: RETURN or JMP wraps the whole chain, and targets are chained
					// with "=:". For example, targets a and b with right-hand side x give "a =: b
					// =: x".
					IOperand iopSpecial = null;
					foreach (IOperand iop in outputs)
					{
						if (iop.Flags.Return)
						{
							sb.Append("RETURN(");
							iopSpecial = iop;
							break;
						}
						if (iop.Flags.Jump)
						{
							sb.Append("JMP(");
							iopSpecial = iop;
							break;
						}
					}

					bool bNegatedSpecial = false;
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0) && iopSpecial != null && (iopSpecial.Flags as IFlags2).Negation2)
					{
						bNegatedSpecial = true;
						sb.Append("NOT(");
					}

					int nClosingBrackets = 0;
					bool bFirst = true;
					foreach (IOperand iop in outputs)
					{
						IFlags2 flags = iop.Flags as IFlags2;
						if (!flags.Return && !flags.Jump)
						{
							bool bEmpty = iop.OperandExpr.Trim().StartsWith("?") || iop.OperandExpr.Trim() == "";
							if (!bEmpty)
							{
								// A negated target after the first opens "NOT(" both before the
								// target and after its operator, so it needs two closing brackets;
								// the first target needs only one.
								if (flags.Negation2 && !bFirst)
								{
									sb.Append("NOT(");
								}

								if (_stActionName != null && iop.OperandExpr.Length > 2 && iop.OperandExpr.Substring(0, 2) == "_B")
								{
									sb.Append(iop.OperandExpr + "_" + _stActionName);
								}
								else
								{
									sb.Append(GetPositionPragma(iop, 0) + iop.OperandExpr);
								}

								if (flags.Reset)
								{
									sb.Append(" R= ");
								}
								else if (flags.Set2)
								{
									sb.Append(" S= ");
								}
								else
								{
									sb.Append(" =: ");
								}

								if (flags.Negation2)
								{
									sb.Append("NOT(");
									nClosingBrackets++;
									if (!bFirst)
									{
										nClosingBrackets++;
									}
								}
							}
							else
							{
								_bHasSideEffect = true;
								AddMessage(MessageType.Error, GetPositionPragma(iop, 0), Strings.NWLErrNoAssignmentExpression);

								if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
								{
									return;
								}

								if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibta.Id, 0))
								{
									sb.Append(_implVarGen.Vars.GetName(_stActionName, ibta.Id, 0) + " =: ");
								}
							}
						}
						bFirst = false;
					}

					ibta.RValue.Visit(this);

					if (ibta.RValue.Flags.Negation)
					{
						sb.Append("NOT(");
						sb.Append(_sExpression);
						sb.Append(")");
					}
					else
					{
						sb.Append(_sExpression);
					}

					for (int i = 0; i < nClosingBrackets; i++)
					{
						sb.Append(")");
					}

					if (iopSpecial != null)
					{
						sb.Append(")");
						if (bNegatedSpecial)
						{
							sb.Append(")");
						}
						if (iopSpecial.Flags.Jump)
						{
							sb.Append(" ");
							sb.Append(iopSpecial.OperandExpr);
						}
					}

					_sExpression = sb.ToString();
					_bHasSideEffect = true;

					// Nested assignments are parenthesized so that they can be embedded, except
					// for transitions before 3.4.2.0.
					if (!bTopLevelElement && !_bBeforeV3420Transition)
					{
						_sExpression = "(" + _sExpression + ")";
					}
				}
			}

			if (!bFixedVersionRange)
			{
				UseTrigger(ibta);
			}

			if (!_bOffsetFound && _ids != null)
			{
				_ids.Add(ibta.Id);
				if (outputs != null)
				{
					foreach (IOperand iop in outputs)
					{
						_ids.Add(iop.Id);
					}
				}
			}
		}

		/// <summary>
		/// Returns an empty string for a missing target or an empty source. bAssignbleItem is set
		/// when the target is empty, blank or starts with "?"; then an implicit variable is used
		/// and an error is recorded. Examples: "y R= src", "y := NOT(src)", "RETURN(src)",
		/// "JMP(src) L1". A jump without a target yields an empty string and an error.
		/// </summary>
		private string BuildAssignmentStatement( IOperand iop, int nOperandIndex, string stAssignmentSource)
		{
			if (iop == null || string.IsNullOrEmpty(stAssignmentSource))
			{
				return String.Empty;
			}

			LStringBuilder sbAssignment = new LStringBuilder();
			IFlags2 flags = iop.Flags as IFlags2;

			bool bNegate2 = flags.Negation2;
			string st = iop.OperandExpr;
			bool bAssignbleItem = string.IsNullOrEmpty(st) || string.IsNullOrEmpty(st.Trim()) || st.Trim().StartsWith("?");


			if (iop.Flags.Return)
			{
				sbAssignment.Append(GetPositionPragma(iop, 0));
				sbAssignment.Append("RETURN(");
			}
			else if (iop.Flags.Jump)
			{
				sbAssignment.Append(GetPositionPragma(iop, 0));
				sbAssignment.Append("JMP(");
			}
			else
			{
				if (!bAssignbleItem || !_bImplicitVars)
				{
					sbAssignment.Append(GetPositionPragma(iop, 0) + st);
				}
				else
				{
					Debug.Assert(_implVarGen.Vars.Contains(_stActionName, iop.Id, nOperandIndex));
					sbAssignment.Append(_implVarGen.Vars.GetName(_stActionName, iop.Id, nOperandIndex));

					AddMessage(MessageType.Error, GetPositionPragma(iop, 0), Strings.NWLErrNoAssignmentExpression);
				}

				if (flags.Reset)
				{
					sbAssignment.Append(" R= ");
				}
				else if (flags.Set2)
				{
					sbAssignment.Append(" S= ");
				}
				else
				{
					sbAssignment.Append(" := ");
				}
			}
			if (bNegate2)
			{
				sbAssignment.Append("NOT(");
				sbAssignment.Append(stAssignmentSource);
				sbAssignment.Append(")");
			}
			else
			{
				sbAssignment.Append(stAssignmentSource);
			}

			if (iop.Flags.Jump)
			{
				if (bAssignbleItem)
				{
					sbAssignment = new LStringBuilder();
					AddMessage(MessageType.Error, GetPositionPragma(iop, 0), Strings.NWLErrJumpTargetNotSpecified);
				}
				else
				{
					sbAssignment.Append(") ");
					sbAssignment.Append(st);
				}
			}
			else
			{
				if (iop.Flags.Return)
				{
					sbAssignment.Append(")");
				}
			}

			return sbAssignment.ToString();
		}

		private string GetPositionPragma( INWLItem item, long lElementPosition)
		{
			if (item != null && _bPositionPragmas)
			{
				long lPosition = NWLElementPosition.Combine(item.Id, lElementPosition);
				return "{p " + lPosition.ToString() + "}";
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// For example, instance "fb1" with qualified type "T.M" gives type "T" and the text
		/// "hastype(variable:fb1, T), '&lt;message&gt;')". AddMessage then places this text inside
		/// an assertion.
		/// </summary>
		private string AssertNameInstanceMatch( string stInstanceName, string stQualifiedType, bool bQualifiedActionName)
		{
			string stType;

			if (bQualifiedActionName)
			{
				// Remove method id
				int pos = stQualifiedType.LastIndexOf('.');
				if (pos >= 0)
				{
					stType = stQualifiedType.Substring(0, pos);
				}
				else
				{
					stType = stQualifiedType;
				}
			}
			else
			{
				stType = stQualifiedType;
			}

			string stFmt = Strings.NWLErrNotAnInstanceOf;
			string stMsg = string.Format(stFmt, stInstanceName, stType);
			string stExpr = string.Format("hastype(variable:{0}, {1}), '{2}')", stInstanceName, stType, stMsg);

			return stExpr;
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			var bTopLevelElement = this._bTopLevelElement;
			_bTopLevelElement = false;
			this._ibtaTopLevel = null;

			LStringBuilder sb = new LStringBuilder();

			if (string.IsNullOrEmpty(this._stActionName))
			{
				sb.Append(GetPositionPragma(ibtdm, 0) + "__B" + ibtdm.VarId.ToString());
			}
			else
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
				{
					sb.Append(GetPositionPragma(ibtdm, 0) + "__" + _stActionName + "__B" + ibtdm.VarId.ToString());
				}
				else
				{
					sb.Append(GetPositionPragma(ibtdm, 0) + "__B" + ibtdm.VarId.ToString() + "_" + this._stActionName);
				}
			}

			if (ibtdm.Input == null)
			{
				if (bTopLevelElement)
				{
					sb = null;
				}
			}
			else
			{
				ibtdm.Input.Visit(this);

				sb.Append(" := ");

				if (_bInVersionsRangeB)
				{
					sb.Append(_sExpression);
				}
				else
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20))
					{
						if ((ibtdm.Input.Flags as IFlags2).Negation2)
						{
							sb.Append("NOT(");
							sb.Append(_sExpression);
							sb.Append(")");
						}
						else
						{
							sb.Append(_sExpression);
						}
					}
					else
					{
						sb.Append(_sExpression);
					}
				}
			}


			if (sb != null)
			{
				_sExpression = sb.ToString();
			}
		}

		/// <summary>
		/// Does nothing, so _sExpression keeps whatever the previous visit left there.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// An unconnected terminator reads the active parallel's input variable, or TRUE outside a
		/// parallel. A connected one leaves _sExpression unchanged.
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt.Input == null)
			{
				if (_ibtpActive != null)
				{
					_sExpression = ParallelBranchVariableName(_ibtpActive, true);
				}
				else
				{
					_sExpression = "TRUE";
				}
			}
		}

		/// <summary>
		/// Branches with no callable box can be evaluated as a plain expression. Branches with a
		/// callable box need statements and are placed in the alternative part. The builder is
		/// pushed so that nested parallels know whether they are outermost.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
            bool bTopLevelElement = _bTopLevelElement;
            _ibtaTopLevel = null;

            var sb = new LStringBuilder();
            _bTopLevelElement = false;
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
            else
                this._sExpression = "TRUE";

			this._stack.Push(sb);

			LList<int> additionalBranches = new LList<int>();
			LList<int> fillInBranches = new LList<int>();


			// Move branches with callable boxes to additional branches list to force them into the alternative sequence
			IBoxTree[] trees = ibtp.Trees;
			for (int i = 0; i < trees.Length; i++)
			{
				IBoxTree ibt = trees[i];

				NWLItemBoxedAnalyzer boxedAnalyzer = new NWLItemBoxedAnalyzer();
				ibt.Visit(new NWLItemVisitor(boxedAnalyzer));
				if (boxedAnalyzer.HasCallableBox)
				{
					additionalBranches.Add(i);
				}
				else
				{
					fillInBranches.Add(i);
				}
			}

			// Without callable branches, the result is one expression. For example, input "a" with
			// branches "b" and "c" gives "a AND ((b) OR (c))". At the top level, this is assigned
			// to the parallel's implicit variable.
			if (additionalBranches.Count == 0)
			{
				sb.Append(this._sExpression + " AND (");
				bool first = true;
				for (int i = 0; i < trees.Length; i++)
				{
					trees[fillInBranches[i]].Visit(this);
					if (!first)
					{
						sb.Append(" OR ");
					}
					sb.Append("(" + this._sExpression + ")");
					first = false;
				}
				if (!first)
				{
					sb.Append(")");
				}

				this._sExpression = sb.ToString();
				this._stack.Pop();

				if (bTopLevelElement)
				{
					this._sExpression = _implVarGen.Vars.GetName(_stActionName, ibtp.Id, 0) + " := " + this._sExpression;
				}
			}
			else
			{
				// Controlled layout: P_IN := input, then IF branch THEN P_OUT := P_IN, with ELSIF
				// for each further plain branch, then ELSE, the callable branches' statements, and
				// P_OUT := the OR of their results, then END_IF.
				if (ibtp.Mode == ModeControlled)
				{
					this._ibtpActive = ibtp;

					sb.Append(ParallelBranchVariableName(ibtp, true) + " := ");
					sb.Append(this._sExpression + ";\r\n");

					bool firstBranch = true;

					string stOutputs = string.Empty;
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
					{
						if (this._sbSwitch != null)
						{
							stOutputs = this._sbSwitch.ToString();
							this._sbSwitch = null;
						}
						OutputExpression(sb.ToString());
						sb.Clear();

						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 10))
						{
							if (!string.IsNullOrEmpty(stOutputs))
							{
								this._sbSwitch = new LStringBuilder(stOutputs);
							}
						}
						else
						{
							this._sbSwitch = new LStringBuilder(stOutputs);
						}
					}


					for (int i = 0; i < fillInBranches.Count; i++)
					{
						if (firstBranch)
						{
							sb.Append("IF ");
						}
						else
						{
							sb.Append("ELSIF ");
						}

						_bMayBeConnectedToParallelBranch = true;
						trees[fillInBranches[i]].Visit(this);
						sb.Append("(" + this._sExpression + ") THEN\r\n");
						sb.Append("\t" + ParallelBranchVariableName(ibtp, false) + " := " + ParallelBranchVariableName(ibtp, true) + ";\r\n");

                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) &&
                            trees[fillInBranches[i]] is IBoxTreeAssign &&
							(trees[fillInBranches[i]] as IBoxTreeAssign).Outputs.List != null)
						{
							int j = 0;
                            foreach(IOperand iop in (trees[fillInBranches[i]] as IBoxTreeAssign).Outputs.List)
							{
								string st = BuildAssignmentStatement(iop, j, this._sExpression.ToString());
								if (!string.IsNullOrEmpty(st))
								{
									sb.Append(st + ";\r\n");
								}
								++j;
							}
						}


                        firstBranch = false;
					}
					if (fillInBranches.Count > 0)
					{
						sb.Append("ELSE\r\n");
					}

					firstBranch = true;

					LStringBuilder sbLower = null;
					for (int i = 0; i < additionalBranches.Count; i++)
					{
						// Each callable branch is visited with a fresh capture buffer, so the
						// statements it writes are copied into this builder. ReleaseSwitch(false)
						// then discards the buffer.
						this._sbSwitch = new LStringBuilder();
						this._bMayBeConnectedToParallelBranch = true;
						trees[additionalBranches[i]].Visit(this);

						sb.Append("\t");
						sb.Append(this._sbSwitch.ToString());
						ReleaseSwitch(false);
						sb.Append("\r\n");
						if (firstBranch)
						{
							sbLower = new LStringBuilder();
							sbLower.Append(ParallelBranchVariableName(ibtp, false) + " := " + this._sExpression);
						}
						else
						{
							sbLower.Append(" OR " + this._sExpression);
						}
						firstBranch = false;
					}
					this._bMayBeConnectedToParallelBranch = false;
					this._ibtpActive = null;
					if (sbLower != null)
					{
						sb.Append(sbLower.ToString() + ";\r\n");
					}

					if (fillInBranches.Count > 0)
					{
						sb.Append("END_IF\r\n");
					}
				}
				else if (ibtp.Mode == ModeFree)
				{
					// Free layout: every branch is visited with capture, its statements are
					// inlined, and P_OUT becomes the OR of all branch results.
					LStringBuilder sb2 = null;
					bool first = true;

					this._ibtpActive = ibtp;

					sb.Append(ParallelBranchVariableName(ibtp, true) + " := ");
					sb.Append(this._sExpression + ";\r\n");

					for (int i = 0; i < trees.Length; i++)
					{
						this._sbSwitch = new LStringBuilder();
						this._bMayBeConnectedToParallelBranch = true;
						trees[i].Visit(this);
						sb.Append(this._sbSwitch.ToString());
						ReleaseSwitch(false);

						if (first)
						{
							sb2 = new LStringBuilder();
							sb2.Append(ParallelBranchVariableName(ibtp, false) + " := " + this._sExpression);
						}
						else
						{
							sb2.Append(" OR " + this._sExpression);
						}
						first = false;
					}
					this._bMayBeConnectedToParallelBranch = false;

					if (sb2 != null)
					{
						sb.Append(sb2.ToString() + ";\r\n");
					}

					this._ibtpActive = null;
				}

				// The outermost parallel writes its text directly. A nested one hands it to
				// _sbSwitch, where the enclosing parallel collects it as part of its branch.
				sb = this._stack.Pop();

				if (_stack.Count == 0)
				{
					OutputExpression(sb.ToString());
				}
				else
				{
					_sbSwitch = sb;
				}

				// The parent reads the parallel's output variable. At the top level, this is
				// assigned to the parallel's implicit variable.
				_sExpression = ParallelBranchVariableName(ibtp, false);

				if (bTopLevelElement)
				{
					_sExpression = _implVarGen.Vars.GetName(_stActionName, ibtp.Id, 0) + " := " + _sExpression;
				}
            }	// IF additionalBranches.Count == 0
        }

        /// <summary>
        /// For example, parallel 4 gives "__P_IN4" and "__P_OUT4", or "__A__P_IN4" inside action A.
        /// </summary>
        internal string ParallelBranchVariableName(IBoxTreeParallel ibtp, bool bInput)
        {
            string suffix = bInput ? "P_IN" : "P_OUT";

            string stVariableName;

            if (string.IsNullOrEmpty(this._stActionName))
            {
                stVariableName = "__" + suffix + ibtp.Id.ToString();
            }
            else
            {
                stVariableName = "__" + this._stActionName + "__" + suffix + ibtp.Id.ToString();
            }
            return stVariableName;
        }

        #endregion
	}
}
