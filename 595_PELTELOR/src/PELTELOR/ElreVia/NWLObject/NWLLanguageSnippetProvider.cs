using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Implements the visitor interfaces so that IBoxTree.Visit dispatches each node kind to the
    /// matching method here. All the work happens inside the constructor, so an instance serves one
    /// translation and afterwards only its flag properties are read.
    /// </summary>
    public class NWLLanguageSnippetProvider : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        private const long CriticalPosition = 105553116266496L;

        /// <summary>
        /// Caller-owned output: generated code is appended through OutputExpression, and the
        /// constructor appends the buffered messages directly at the end.
        /// </summary>
        private LStringBuilder _stringbuilder;
        /// <summary>
        /// Result channel between visits: every Visit method stores the text of the element it just
        /// translated here, and the parent reads it right after calling Visit on a child; null
        /// means nothing is left to write.
        /// </summary>
        private string _sExpression;
        private bool _bHasSideEffect;
        /// <summary>
        /// Ids of the elements whose text lies at _iOffset; null turns the tracking off. Visits add
        /// ids, and OutputExpression clears them whenever emitted text does not cover the offset.
        /// </summary>
        private LList<long> _ids;
        private int _iOffset;
        /// <summary>
        /// Set once emitted text reaches _iOffset; from then on no method adds to or clears _ids.
        /// </summary>
        private bool _bOffsetFound;
        /// <summary>
        /// One builder per parallel construct being translated, so a nested parallel can tell after
        /// popping whether it is outermost (stack empty) or must hand its text to the enclosing
        /// construct.
        /// </summary>
        private LStack<LStringBuilder> _stack = new LStack<LStringBuilder>();
        /// <summary>
        /// Prefix mixed into every generated helper name (trigger instances, EN variables, parallel
        /// variables, demux variables) when the owner object is an action; null otherwise.
        /// </summary>
        private string _stActionName;
        private INWLImplementationObject _implObj;
        private LList<string> _messages;
        /// <summary>
        /// Starts true and is cleared by the first visit that consumes it, so the visits nested
        /// below it see false and know they are building a sub-expression.
        /// </summary>
        private bool _bTopLevelElement;
        private bool _bAllowEmptyElements;
        /// <summary>
        /// Created only when implicit variables are requested; the code paths that read
        /// _implVarGen.Vars rely on it being present.
        /// </summary>
        private NWLImplicitVariablesGenerator _implVarGen;
        private int _nProjectHandle = -1;
        private Guid _objGuid = Guid.Empty;
        private bool _bPositionPragmas;
        /// <summary>
        /// Filled by AdIdentifyObject.GetObjectType; in a transition a top-level operand is kept as
        /// a value instead of being warned about as having no effect.
        /// </summary>
        private bool _bTransition;
        private bool _bImplicitVars;
        /// <summary>
        /// Turned on when the adapter's compiler-version processing asks for format-check warnings;
        /// gates the edge-detection and negation warnings in VisitBox and VisitAssign.
        /// </summary>
        private bool _bFlagWarnings;
        /// <summary>
        /// Chooses between the two flag models: in range B, pins are read through IFlags2
        /// (Negation2, per-pin InputFlags); otherwise through the Negation flag on each input node.
        /// </summary>
        private bool _bInVersionsRangeB;
        /// <summary>
        /// When false, AddMessage drops errors, warnings and assertions; critical errors are still
        /// kept.
        /// </summary>
        private bool _bErrors;
        private bool _bIgnoreEnEno;
        /// <summary>
        /// When set, instance calls are not expanded: nested assignments collapse to their implicit
        /// variable, AssignInstance boxes to an instance output reference, and trigger calls are
        /// not emitted.
        /// </summary>
        private bool _bStopOnInstance;

        /// <summary>
        /// Set when a box is an FB-call assignment without an ST snippet provider; exposed through
        /// Inconsistent.
        /// </summary>
        private bool _bInconsistent;
        /// <summary>
        /// Diversion target for OutputExpression. While it is non-null, emitted statements collect
        /// here instead of in the main output, so VisitAssign and the parallel-branch code can
        /// place them later.
        /// </summary>
        private LStringBuilder _sbSwitch;
        private bool _bCriticalError;
        private bool _bBrokenElementDetected;
        
        #region Automatic checking of supported/unsupported state
        /// <summary>
        /// Reports a box type whose signature itself declares EN as its first input or ENO as its
        /// first output while the box has no EN or ENO value set. The lookup uses the precompile
        /// context that FindSignature returns for the owner object's guid, or the context for
        /// Guid.Empty when none is found, and reads only the first identifier info for the box
        /// type. Nothing happens for boxes that are not IBoxTreeBox5 or when there is no owner
        /// object.
        /// </summary>
        private void CheckEnEno(IBoxTreeBox ibtb)
        {
            if (ibtb is IBoxTreeBox5)
            {
                IBoxTreeBox5 tree5 = ibtb as IBoxTreeBox5;
                // Only boxes missing at least one of the two nullable settings are checked.
                if (!tree5.En.HasValue || !tree5.Eno.HasValue)
                {
                    if (_implObj != null && _implObj.OwnerObject != null)
                    {
                        Guid guid = _implObj.OwnerObject.MetaObject.ObjectGuid;
                        IPreCompileContext context;
                        APEnvironment.LanguageModelMgr.FindSignature(guid, out context);
                        if (context == null)
                            context = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                        if (context != null)
                        {
                            // A precompile scope is created before the identifier lookup that
                            // follows.
                            context.CreatePrecompileScope(Guid.Empty);
                            IIdentifierInfo[] idInfos = context.GetIdentifierInfo(guid, ibtb.BoxType);
                            if (idInfos != null && idInfos.Length > 0)
                            {
                                ISignature signature = idInfos[0].Signature;
                                if (signature != null)
                                {
                                    IVariable[] inputs = signature.AllInputs;
                                    IVariable[] outputs = signature.Outputs;

                                    // A signature with no inputs or no outputs, found while the
                                    // project is still loading, is queued in
                                    // ObjectsToCheckAfterLoad with the owner guid, signature guid
                                    // and name for a later pass.
                                    if (inputs.Length == 0 || outputs.Length == 0)
                                    {
                                        if (!NWLImplementationObject.ProjectLoadAlreadyFinished)
                                        {
                                            ObjectToCheckAfterProjectLoad obToCheck =
                                                new ObjectToCheckAfterProjectLoad(guid, signature.ObjectGuid,
                                                                                  signature.OrgName);
                                            NWLImplementationObject.ObjectsToCheckAfterLoad.Add(obToCheck);
                                        }
                                    }

                                    // The && parts bind before ||, so either condition alone
                                    // raises the error. Names are compared upper-cased and
                                    // trimmed, so an input named "en " counts as EN.
                                    if (inputs.Length != 0 && inputs[0].OrgName.ToUpperInvariant().Trim() == "EN" ||
                                        outputs.Length != 0 && outputs[0].OrgName.ToUpperInvariant().Trim() == "ENO")
                                    {
                                        AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                                                   Strings.NWLErrEnEnoInconsistency);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// True after any AddMessage call with MessageType.CriticalError, such as the nesting-depth
        /// limit in the constructor.
        /// </summary>
        public bool CriticalError
        {
            get
            {
                return _bCriticalError;
            }
        }
		
		/// <summary>
		/// True once VisitBox has seen a broken element: a null output past EN/ENO, ENO without EN,
		/// or a wrong number of operator inputs.
		/// </summary>
		public bool BrokenElement
		{
		    get
		    {
		        return _bBrokenElementDetected;
		    }
		}

        /// <summary>
        /// Reports _bInconsistent as set by VisitBox for FB-call assignments.
        /// </summary>
        public bool Inconsistent
        {
            get
            {
                return _bInconsistent;
            }
        }

        /// <summary>
        /// Routes emitted text either into the active _sbSwitch, where offset tracking is skipped,
        /// or into the main output. Before appending to the main output it checks whether this
        /// chunk spans _iOffset. Example: with 10 characters written, an offset of 12 and a
        /// 5-character chunk, 10 &lt;= 12 and 15 &gt; 12, so the offset is found and the ids
        /// gathered since the last emission stay.
        /// </summary>
        private void OutputExpression(string st)
        {
            if (_sbSwitch != null)
            {
                _sbSwitch.Append(st);
                return;
            }

            if (_ids != null && !_bOffsetFound)
            {
                if (_stringbuilder.Length <= _iOffset && _stringbuilder.Length + st.Length > _iOffset)
                {
                    _bOffsetFound = true;
                }
                else
                {
                    // Ids collected before a chunk that misses the offset belong to text that does
                    // not cover it, so they are dropped.
                    _ids.Clear();
                }
            }

            _stringbuilder.Append(st);
        }

        /// <summary>
        /// Ends a diversion. _sbSwitch is cleared before flushing so that OutputExpression writes
        /// the captured text to the main path instead of back into the same builder. With bFlush
        /// false the captured text is discarded; the callers that pass false have already copied
        /// it.
        /// </summary>
        private void ReleaseSwitch(bool bFlush)
        {
            if (_sbSwitch != null)
            {
                string stSwitch = _sbSwitch.ToString();
                _sbSwitch = null;
                if (bFlush)
                {
                    OutputExpression(stSwitch);
                }
            }
        }

        /// <summary>
        /// Performs the whole translation. It stores the options and resolves project handle,
        /// object guid, action name and transition state from the owner object. It then creates the
        /// implicit variable generator when requested and visits the tree. Afterwards it rejects
        /// expressions nested deeper than Common.MaximalNestingLevel, writes the remaining
        /// top-level expression as a statement, and finally appends the collected messages.
        /// </summary>
        public NWLLanguageSnippetProvider(LStringBuilder stringbuilder, IBoxTree ibt, LList<long> ids, int iOffset, INWLImplementationObject implObj, bool bAllowEmptyElements, bool bErrors, bool bPositonPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
        {
            _stringbuilder = stringbuilder;
            _ids = ids;
            _bHasSideEffect = false;
            _bOffsetFound = false;
            _iOffset = iOffset;
            _implObj = implObj;
            _bTopLevelElement = true;
            _bCriticalError = false;
            _bBrokenElementDetected = false;
            _bAllowEmptyElements = bAllowEmptyElements;
            _bErrors = bErrors;
            _bPositionPragmas = bPositonPragmas;
            _bImplicitVars = bImplicitVars;
            _bIgnoreEnEno = bIgnoreEnEno;
            _bStopOnInstance = bStopOnInstance;
            _bInconsistent = false;

            _adapter = new AdapterFormatCheck();

            if (_implObj != null && _implObj.OwnerObject != null)
            {
                _nProjectHandle = _implObj.OwnerObject.MetaObject.ProjectHandle;
                _objGuid = _implObj.OwnerObject.MetaObject.ObjectGuid;

                // The adapter is initialised and asked about warnings only when there is an owner
                // object; without one, _bFlagWarnings stays false.
                _adapter.Initialize(_nProjectHandle, _objGuid);
                _bFlagWarnings |= _adapter.ProcessCompilerVersion();

                bool bIsImplementation, bIsMethod, bIsGlobalAction;
                // Only the action name and the transition flag are kept; the other classifications
                // are discarded.
                AdIdentifyObject.GetObjectType(_implObj.OwnerObject, out _stActionName, out _bTransition, out bIsImplementation, out bIsMethod, out bIsGlobalAction);
            }
            else
            {
                _stActionName = null;
            }

            _messages = new LList<string>();
            _ibtaTopLevel = null;
            _bInVersionsRangeB = Common.CompilerVersionInVersionsRangeB();

            if (_bImplicitVars)
            {
                // Must exist before the visit, because the visit methods look up implicit variable
                // names for boxes, assignments, parallels and outputs.
                _implVarGen = new NWLImplicitVariablesGenerator(ibt, _implObj);
            }

            // Dispatches to the Visit methods. On return, _sExpression holds the top-level
            // element's remaining text, or null when nothing remains to be written.
            ibt.Visit(this);

            if (_sExpression != null)
            {
                // Counts nesting in the final expression. Above Common.MaximalNestingLevel a
                // critical error is recorded and the constructor returns right away, so neither
                // the expression nor the buffered messages are appended.
                int nLevel = NetworkHelper.GetMaxNestedLevel(_sExpression);
                if (nLevel > Common.MaximalNestingLevel)
                {
                    AddMessage(MessageType.CriticalError, null, string.Format(Strings.NWLErrTooComplexExpression,
                        nLevel, Common.MaximalNestingLevel));
                    return;
                }
            }

            // The flag is forced true here, so the final expression is written whenever it is
            // non-null, terminated with a semicolon and a line break.
            _bHasSideEffect = true;
            if (_bHasSideEffect || _bTransition)
            {
                if (_sExpression != null)
                    OutputExpression(_sExpression + ";\r\n");
            }

            // Messages go straight to the builder, bypassing OutputExpression, so they neither
            // count toward nor reset offset tracking.
            foreach (string msg in _messages)
                _stringbuilder.Append(msg);
        }

        private void AddMessage(MessageType msgType, string stPos, string stContent)
        {
            string stMessage = string.Empty;

            if (stPos != null)
                stMessage += stPos;

            if (msgType == MessageType.CriticalError)
            {
                _bCriticalError = true;
                stMessage = @"{ error '";
                _messages.Add(stMessage + stContent + @"'};" + "\r\n");
                return;
            }

            if (_bErrors)
            {
                switch (msgType)
                {
                    default:
                    case MessageType.Error: stMessage += @"{ error '"; break;
                    case MessageType.Warning: stMessage += @"{ warning '"; break;
                    case MessageType.Assertion: stMessage += @"{ assert("; break;
                }
                _messages.Add(stMessage + stContent + @"'};" + "\r\n");
            }
        }

        /// <summary>
        /// Looks for trigger and if found uses triggers
        /// </summary>
        /// <param name="ibt">The box tree triggered</param>
        private void UseTrigger(IBoxTree ibt)
        {
            // Edge flags of the whole tree node, where rising takes precedence over falling. With
            // action "A" and node id 7 the rising instance is "__A__RT7"; without an action it is
            // "__RT7" ("_" + "_RT" + id).
            string stTrigVarName = null;
            string stSpecial = "_";
            if (ibt.Flags.Rtrig)
            {
                if (_stActionName != null)
                {
                    stTrigVarName = "__" + _stActionName + "__RT" + ibt.Id.ToString();
                }
                else
                {
                    stTrigVarName = stSpecial + "_RT" + ibt.Id.ToString();
                }
            }
            else if (ibt.Flags.Ftrig)
            {
                if (_stActionName != null)
                {
                    stTrigVarName = "__" + _stActionName + "__FT" + ibt.Id.ToString();
                }
                else
                {
                    stTrigVarName = stSpecial + "_FT" + ibt.Id.ToString();
                }
            }

            // flag found
            if (stTrigVarName != null)
            {
                if (!_bStopOnInstance)
                    OutputExpression("{nobp}" + stTrigVarName + "(CLK := (" + _sExpression + "));\r\n{bp}");
                _sExpression = GetPositionPragma(ibt, 0) + stTrigVarName + ".Q";
            }
        }

        private void UseTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
        {
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }

            string stTrigVarName = null;

            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 flags = ibtb.InputFlags[nInputPinIndex];

                if (flags.Rtrig)
                {
                    if (_stActionName != null)
                    {
                        stTrigVarName = "__" + _stActionName + "__RT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
                    }
                    else
                    {
                        stTrigVarName = "__RT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
                    }
                }
                else if (flags.Ftrig)
                {
                    if (_stActionName != null)
                    {
                        stTrigVarName = "__" + _stActionName + "__FT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
                    }
                    else
                    {
                        stTrigVarName = "__FT" + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString();
                    }
                }
            }
            // flag found
            if (stTrigVarName != null)
            {
                if (!_bStopOnInstance)
                    OutputExpression(stTrigVarName + "(CLK := (" + _sExpression + "));\r\n");
                _sExpression = GetPositionPragma(ibtb, 0) + stTrigVarName + ".Q";
            }
        }

        /// <summary>
        /// Turns an operand into text in _sExpression. Placeholders starting with "?" and empty
        /// operands become "?". The first top-level operand of a non-transition object is warned
        /// about as a statement without effect and, unless empty elements are allowed, not
        /// translated at all. SAFEBOOL literals map to TRUE/FALSE, and operands that need brackets
        /// are wrapped in parentheses.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            string stOp = Common.CleanOperand(ibto.Operand, true);
            if (stOp.StartsWith("?") || string.IsNullOrEmpty(stOp))
                stOp = "?";

            if (_bTopLevelElement && _implObj != null && _implObj.OwnerObject != null && !_bTransition)
            {
                _bTopLevelElement = false;
                AddMessage(MessageType.Warning, GetPositionPragma(ibto.Operand, 0), string.Format(Strings.NWLWarnStatementNoEffect, ibto.Operand.OperandExpr));
                if (!_bAllowEmptyElements)
                {
                    return;
                }
            }

            bool bParenthesis = Common.BracketsRequired(stOp);
            if (stOp == "SAFEBOOL#TRUE")
            {
                _sExpression = GetPositionPragma(ibto.Operand, 0) + "TRUE";
            }
            else if (stOp == "SAFEBOOL#FALSE")
            {
                _sExpression = GetPositionPragma(ibto.Operand, 0) + "FALSE";
            }
            else if (_stActionName != null && ibto.Operand.OperandExpr.Length > 2 && ibto.Operand.OperandExpr.Substring(0, 2) == "_B")
            {
                if (bParenthesis)
                {
                    _sExpression = GetPositionPragma(ibto.Operand, 0) + "(" + stOp + "_" + _stActionName + ")";
                }
                else
                {
                    _sExpression = GetPositionPragma(ibto.Operand, 0) + stOp + "_" + _stActionName;
                }
            }
            else if (bParenthesis)
            {
                _sExpression = GetPositionPragma(ibto.Operand, 0) + "(" + stOp + ")";
            }
            else
            {
                _sExpression = GetPositionPragma(ibto.Operand, 0) + stOp;
            }

            // In range B the operand applies its own Negation2 flag; outside it, the parent box
            // writes NOT around the input.
            if (_bInVersionsRangeB && (ibto.Flags as IFlags2).Negation2)
            {
                _sExpression = "NOT(" + _sExpression + ")";
            }

            // Both the tree node id and the operand's own id are recorded while the offset is
            // still being sought.
            if (!_bOffsetFound && _ids != null)
            {
                _ids.Add(ibto.Id);
                _ids.Add(ibto.Operand.Id);
            }
            UseTrigger(ibto);

            // Inside a parallel split or join, the leftmost operand of a branch is gated by the
            // branch input, e.g. "(__P_IN5 AND x)" for parallel 5 without an action.
            if (_ibtpActive != null && _bMayBeConnectedToParallelBranch)
            {
                _sExpression = "(" + ParallelBranchVariableName(_ibtpActive, true) + " AND " + _sExpression + ")";
            }
        }
        
        /// <summary>
        /// Set true by the parallel visitor before each branch; VisitBox narrows it to input pin 0,
        /// so only the leftmost operand in a branch gets the P_IN gate.
        /// </summary>
        bool _bMayBeConnectedToParallelBranch;
        /// <summary>
        /// The top-level assignment currently being translated. VisitAssign sets it, and the next
        /// VisitBox reads and clears it to choose the EN-to-IF instance style.
        /// </summary>
        IBoxTreeAssign _ibtaTopLevel;
        
        /// <summary>
        /// Format-check adapter created in the constructor; receives warnings about edge and
        /// negation modifiers together with a suggested correction.
        /// </summary>
        IAdapterFormatCheck _adapter;

        /// <summary>
        /// Translates a box. Operator-like boxes with operator info, and FB-call assignments,
        /// become an expression in _sExpression, possibly after an emitted EN IF prefix. All other
        /// call types become a call statement emitted through OutputExpression, followed by output
        /// assignments. In that case _sExpression receives what a parent can still use: an output
        /// reference, an implicit variable, an ENO variable or null. EN/ENO pins add guard
        /// variables and IF blocks, and edge flags add trigger calls.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] boxinputs = ibtb.InputItemList;
            IOperand[] boxoutputs = ibtb.Outputs.List;
            // The top-level state and the enclosing assignment are captured and cleared now, so
            // the inputs visited below treat themselves as nested.
            bool bTopLevelElement = _bTopLevelElement;
            IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
            _ibtaTopLevel = null;
            bool bInfixOperator = Common.OperatorLikeCall(ibtb);
            bool bFbCallAssignment = ibtb.CallType == Operator.None;

            // If the plugin response that it is capable to build the ST snippet, it's output parameters are useable in the expression
            if (bFbCallAssignment && (ibtb as IBoxTreeBox8).ProvidesSTSnippet)
                bFbCallAssignment = false;

            if (bFbCallAssignment)
                _bInconsistent = true;
            bool bIsProgramCall = false;
            bool bProvidedSnippet = false;
            if (!bInfixOperator)
                _bHasSideEffect = true;

            _bHasSideEffect = true;

            string[] inputparams = ibtb.InputParams.Names;
            string[] outputparams = ibtb.OutputParams.Names;

            // EN and ENO may come from a property or a parameter. With both present, the EN pin
            // behaves like an input guarding the call and ENO becomes a variable.
            bool bEn = Common.GetEnByPropertyOrParam(ibtb);
            bool bEno = Common.GetEnoByPropertyOrParam(ibtb);
            bool bENbehavesLikeInput = bEn && bEno;
            bool bInfix = false;
            string stFuncName = ibtb.BoxType;
            string stFuncNameUpper = ibtb.BoxType.ToUpperInvariant().Trim();
            // Operator info overrides the printed name and decides between infix and function
            // notation.
            OperatorInfo optInfo = Common.GetOperator(ibtb);
            if (optInfo != null)
            {
                bInfix = optInfo.Infix;
                stFuncName = optInfo.Name;
            }
            bool bIsComparisonOp = Common.IsComparisonOperator(ibtb);

            
            // In range B, EN without ENO (comparisons excepted) is turned into an IF block. It
            // uses instance style when the box is the value of a top-level assignment and layout
            // style when the box is itself the top element; any deeper nesting is an error.
            bool bEN2IF_LAYOUT_STYLE = false;
            bool bEN2IF_INSTANCE_STYLE = false;
            if (_bInVersionsRangeB && bEn && !bEno && !bIsComparisonOp)
            {
                if (ibtaTopLevel != null)
                {
                    bEN2IF_INSTANCE_STYLE = true;
                }
                else if (bTopLevelElement)
                {
                    bEN2IF_LAYOUT_STYLE = true;
                }
                else
                {
                    AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                        Strings.NWLErrAfterBoxEnOnlyAssign);
                }
            }

            // Collects the ids of all inputs, because the inputs' own emissions may clear _ids;
            // they are restored together with the box id once the inputs are done.
            LList<long> saveids = new LList<long>();
            
            LStringBuilder sbInput = new LStringBuilder();
            LStringBuilder sbPreInput = new LStringBuilder();

            int start = 0;
            string stVarName = string.Empty;

            int? calloutput = Common.GetBoxMainOutputIndex(ibtb);
            bool bSaveConnectedForParallel = _bMayBeConnectedToParallelBranch;

            // Stop-on-instance shortcut for an AssignInstance box with an instance and a valid
            // main output. The result is just that output of the instance (instance fb1 with main
            // output name Q gives "fb1.Q"), and no inputs are visited.
            if (_bStopOnInstance && ibtb.Instance.OperandExpr != null && !bENbehavesLikeInput && ibtb.CallType == Operator.AssignInstance && calloutput != null &&
                outputparams.Length > calloutput)
            {
                _sExpression = Common.CleanOperand(ibtb.Instance, false) + "." + outputparams[calloutput.Value];
                if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2 && _sExpression != null)
                    _sExpression = "NOT(" + _sExpression + ")";
                return;
            }

            // En/ENO Boxes
            if (bEn)
            {
                if (!_bIgnoreEnEno || !bEno)
                {
                    start = 1;

                    _bMayBeConnectedToParallelBranch = bSaveConnectedForParallel;
                    // Outside range B, negation of EN is written as a bare NOT prefix before the
                    // visited expression.
                    if (!_bInVersionsRangeB && (boxinputs[0].Flags as IFlags2).Negation2)
                        sbPreInput.Append("NOT");
                    _bTopLevelElement = false;
                    boxinputs[0].Visit(this);

                    //Suppress in inputs properties
                    if (!_bOffsetFound && _ids != null)
                    {
                        for (int i = 0; i < _ids.Count; i++)
                        {
                            saveids.Add(_ids[i]);
                        }
                        _ids.Clear();
                    }

                    // Range B reads pin modifiers from the box's own InputFlags. Negation wins
                    // over an edge flag, and an edge flag turns the pin into a trigger Q
                    // reference.
                    if (_bInVersionsRangeB)
                    {
                        IFlags2 flags = ((IBoxTreeBox6)ibtb).InputFlags[0];

                        // An edge flag set on a box that feeds this pin is warned about. Unless
                        // the adapter already marks those flags as fixed, it is also reported with
                        // a transfer-right suggestion.
                        if (boxinputs[0] is IBoxTreeBox)
                        {
                            if (boxinputs[0].Flags.Ftrig || boxinputs[0].Flags.Rtrig)
                            {
                                if (_bFlagWarnings)
                                {
                                    //  inverted edge detection semantic - but standalone only. 
                                    string message = Strings.NWLWarnEdgeDetectionInvalid;
                                    AddMessage(MessageType.Warning, GetPositionPragma(boxinputs[0], 0), message);
                                    if (!_adapter.IsFlagsFixed(boxinputs[0].Flags))
                                    {
                                        _adapter.ReportFormatCheckWarning(
                                            NWLElementPosition.Combine(ibtb.InputItemList[0].Id, CriticalPosition),
                                            message, ibtb.Id, boxinputs[0].Id, 0, GuessAction.TransferRight, string.Empty);
                                    }
                                }
                            }
                        }

                        if (flags.Negation2)
                        {
                            sbPreInput.Append("NOT(");
                            sbPreInput.Append(_sExpression);
                            sbPreInput.Append(")");
                        }
                        else if (flags.Rtrig || flags.Ftrig)
                        {
                            UseTrigger((IBoxTreeBox6)ibtb, 0);
                            sbPreInput.Append(_sExpression);
                        }
                        else
                        {
                            sbPreInput.Append(_sExpression);
                        }
                    }
                    else
                    {
                        sbPreInput.Append(_sExpression);
                    }
                }
                else
                {
                    start = 1;
                }
            }
            // With EN/ENO, every output after the first must exist; a null one is an error and
            // marks the element as broken.
            if (bENbehavesLikeInput)
            {
                for (int i = 1; i < boxoutputs.Length; i++)
                {
                    if (boxoutputs[i] == null)
                    {
                        AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                                  Strings.NWLErrEnoIsNotOutput);
                        _bBrokenElementDetected = true;
                        _bTopLevelElement = false;
                    }
                }
            }
            
            // check the count of inputs for call in C/ST/Operations
            string stReasonImproperInputsCount = string.Empty;
            // ENO without EN cannot be translated, so the box is only marked as broken.
            if (!bEn && bEno)
            {
                _bBrokenElementDetected = true;
            }
            // Counts inputs without the EN pin. For an operator that takes at most two inputs, a
            // box with EN and three more inputs gives 4 - 1 = 3 and is broken.
            if (bInfixOperator && optInfo != null)
            {
                if (boxinputs.Length - start > optInfo.MaxInputPinCount || boxinputs.Length - start < optInfo.MinInputPinCount)
                {
                    stReasonImproperInputsCount = Strings.HintImproperInputsCount;
                    _bBrokenElementDetected = true;
                }
            }

            // The warning carries the improper-count hint only when that check fired; otherwise
            // the placeholder gets an empty string.
            if (_bBrokenElementDetected)
            {
                AddMessage(MessageType.Warning, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                    string.Format(Strings.NWLWarnBrokenElementDetected, stReasonImproperInputsCount));
            }

            //  report not-by-implementation supported element
            CheckEnEno(ibtb);

            // Expression branch: operator-like boxes and FB-call assignments are assembled in
            // sbInput as one expression.
            if (bInfixOperator && optInfo != null || bFbCallAssignment)
            {
                // assignment
                bool bTmpAssignment = false;
                // An EN-only top-level box with a single empty or "?" output stores its value in
                // that output's implicit variable.
                if (bEn && !bEno && bTopLevelElement && ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length == 1)
                {
                    _bTopLevelElement = false;
                    IOperand operand = boxoutputs[0];
                    if (operand != null && operand.OperandExpr != null)
                    {
                        if (operand.OperandExpr.Trim().StartsWith("?") || operand.OperandExpr.Trim() == "")
                        {
                            if (!bTmpAssignment)
                            {
                                if (boxoutputs.Length == 1 && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, boxoutputs[0].Id, 0))
                                {
                                    sbInput.Append(_implVarGen.Vars.GetName(_stActionName, boxoutputs[0].Id, 0) + " := ");
                                    bTmpAssignment = true;
                                }
                            }
                        }
                    }
                }

                // Short-circuit operators get an error, but translation still continues.
                if (Common.IsShortCircuitingOperator(ibtb))
                {
                    AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                        Strings.NWLShortCircuitingOperatorNotSupported);
                }

                bool bUseBrackets = true;
                bool bEmptyOutput = Common.IsEmptyOperand(boxoutputs, true);

                // Handles a top-level box with no real output. In a transition with several
                // inputs, range B keeps the brackets only for FB calls and non-infix operators,
                // and outside range B they are dropped. The result is assigned to an implicit
                // variable when one exists for the output or, except for index access, for the
                // box.
                if (bTopLevelElement && bEmptyOutput)
                {
                    _bTopLevelElement = false;
                    if (_implObj != null && _implObj.OwnerObject != null && _bTransition && boxinputs.Length > 1)
                    {
                        if (_bInVersionsRangeB)
                        {
                            if (bFbCallAssignment || !optInfo.Infix)
                            {
                                bUseBrackets = true;
                            }
                            else
                            {
                                bUseBrackets = false;
                            }
                        }
                        else
                        {
                            bUseBrackets = false;
                        }
                    }

                    if (!bTmpAssignment && (!bEN2IF_LAYOUT_STYLE || bIsComparisonOp))
                    {
                        if (boxoutputs.Length == 1 && _bImplicitVars && boxoutputs[0] != null && _implVarGen.Vars.Contains(_stActionName, boxoutputs[0].Id, 0))
                        {
                            sbInput.Append(_implVarGen.Vars.GetName(_stActionName, boxoutputs[0].Id, 0) + " := ");
                            bTmpAssignment = true;
                        }
                        else if (ibtb.CallType != Operator.Index)
                            if (boxoutputs.Length == 0 || boxoutputs.Length == 1)
                                if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                                {
                                    sbInput.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := ");
                                    bTmpAssignment = true;
                                }
                    }
                }


                // EN-only handling. Comparisons become "EN AND (...)", closed further down. EN2IF
                // styles write "__EN<id> := EN;" and open "IF (__EN<id>) THEN", e.g. "__A__EN4"
                // for box 4 in action A. Any other EN-only box is warned about as having no effect
                // and left untranslated.
                if (bEn && !bEno)
                {
                    if (bIsComparisonOp)
                    {
                        sbInput.Append(sbPreInput);
                        sbInput.Append(" AND " + GetPositionPragma(ibtb as INWLItem, CriticalPosition) + "(");
                    }
                    else if (bEN2IF_LAYOUT_STYLE || bEN2IF_INSTANCE_STYLE)
                    {
                        if (_stActionName != null)
                            sbInput.Append("__" + _stActionName);
                        sbInput.Append("__EN");
                        sbInput.Append(ibtb.Id.ToString());
                        sbInput.Append(" := ");
                        sbInput.Append(sbPreInput);
                        sbInput.Append(";\r\nIF (");
                        if (_stActionName != null)
                            sbInput.Append("__" + _stActionName);
                        sbInput.Append("__EN");
                        sbInput.Append(ibtb.Id.ToString());
                        sbInput.Append(") THEN\r\n\t");

                        if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                        {
                            sbInput.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := ");
                        }
                    }
                    else
                    {
                        AddMessage(MessageType.Warning, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                            Strings.NWLWarnStatementEmptyNoEffect);
                        return;
                    }
                }
                
                // EN with ENO and a real ENO output. The EN value goes into an ENO guard variable,
                // an IF opens on it, and the second output becomes the assignment target. A
                // missing target uses an implicit variable when possible; otherwise the IF is
                // closed empty, the guard variable is returned and translation stops.
                bool bPostBracked = false;
                if (bENbehavesLikeInput && ibtb.Outputs.List.Length > 1 && !_bIgnoreEnEno)
                {
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append(Common.EnEno);
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(" := ");
                    sbInput.Append(sbPreInput);
                    sbInput.Append(";\r\nIF ");
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append(Common.EnEno);
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(" THEN\r\n\t");
                    IOperand opOut = ibtb.Outputs.List[1];
                    if (opOut == null && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                    {
                        // The explicid idetification of __ENO<id> could not be correct, because in the parameter lists the Eno could be Param set and for the programm representation the outputs list are splitted.
                        // result of operation the outputs list can contain null - which means that this parameter shall be an assertion of the __Op_<ID:Number>-SR.Q output pin
                        sbInput.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0));
                        sbInput.Append(" := ");
                        _bHasSideEffect = true;
                    }
                    else if (opOut == null || opOut.OperandExpr.Trim().StartsWith("?") ||
                        opOut.OperandExpr.Trim() == "")
                    {
                        AddMessage(MessageType.Error, GetPositionPragma(opOut, 0),
                            Strings.NWLErrNoAssignmentExpression);
                        if (opOut != null && _bImplicitVars && _implVarGen.Vars.Contains(_stActionName, opOut.Id, 0))
                        {
                            sbInput.Append(_implVarGen.Vars.GetName(_stActionName, opOut.Id, 0));
                            sbInput.Append(" := ");
                            _bHasSideEffect = true;
                        }
                        else
                        {
                            sbInput.Append(";\r\nEND_IF\r\n");
                            OutputExpression(sbInput.ToString());
                            if (_stActionName != null)
                            {
                                _sExpression = Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
                            }
                            else
                            {
                                _sExpression = Common.EnEno + ibtb.Id.ToString();
                            }
                            _bHasSideEffect = false;
                            return;
                        }
                    }
                    else
                    {
                        sbInput.Append(GetPositionPragma(opOut, 0));
                        sbInput.Append(Common.CleanOperand(opOut, false));
                        sbInput.Append(" := ");
                        _bHasSideEffect = true;
                    }
                    // A negated ENO target opens NOT( here, and bPostBracked closes it after the
                    // call.
                    if (_bInVersionsRangeB && opOut != null && (opOut.Flags as IFlags2).Negation2)
                    {
                        sbInput.Append("NOT(");
                        bPostBracked = true;
                    }
                }
                else if (bENbehavesLikeInput && ibtb.Outputs.List.Length == 1)
                {
                    AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition),
                        Strings.NWLErrNoAssignmentExpression);
                    return;
                }

                // Infix operators and MOVE print no name, so a MOVE of x yields only the bracketed
                // argument.
                if (!bInfix && stFuncName != "MOVE")
                {
                    sbInput.Append(GetPositionPragma(ibtb, 0) + stFuncName);
                }
                if (bUseBrackets)
                    sbInput.Append("(");

                // Writes the inputs. Infix operators join them with the operator name and others
                // with commas, and the last input closes the bracket. An infix AND of a and b
                // gives "(a AND b)"; a function F of a and b gives "F(a,b)".
                for (int i = start; i < boxinputs.Length; i++)
                {
                    _bMayBeConnectedToParallelBranch = bSaveConnectedForParallel && i == 0;

                    // Outside range B, a negated input opens NOT( before it is visited.
                    if (!_bInVersionsRangeB && (boxinputs[i].Flags as IFlags2).Negation2)
                        sbInput.Append("NOT(");
                    boxinputs[i].Visit(this);

                    //Suppress in inputs properties
                    if (!_bOffsetFound && _ids != null)
                    {
                        for (int j = 0; j < _ids.Count; j++)
                        {
                            saveids.Add(_ids[j]);
                        }
                        _ids.Clear();
                    }

                    if (_bInVersionsRangeB)
                    {
                        IFlags2 flags = ((IBoxTreeBox6)ibtb).InputFlags[i];
                        if (boxinputs[i] is IBoxTreeBox)
                        {
                            if (boxinputs[i].Flags.Ftrig || boxinputs[i].Flags.Rtrig)
                            {
                                if (_bFlagWarnings)
                                {
                                    string message = Strings.NWLWarnEdgeDetectionInvalid;
                                    AddMessage(MessageType.Warning, GetPositionPragma(boxinputs[i], 0), message);
                                    if (!_adapter.IsFlagsFixed(boxinputs[i].Flags))
                                    {
                                        _adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibtb.InputItemList[i].Id, CriticalPosition), message, ibtb.Id, boxinputs[i].Id, i, GuessAction.TransferRight, string.Empty);
                                    }
                                }
                            }
                        }

                        if (flags.Negation2)
                        {
                            sbInput.Append("NOT(");
                            sbInput.Append(_sExpression);
                            sbInput.Append(")");
                        }
                        else if (flags.Rtrig || flags.Ftrig)
                        {
                            UseTrigger((IBoxTreeBox6)ibtb, i);
                            sbInput.Append(_sExpression);
                        }
                        else
                        {
                            sbInput.Append(_sExpression);
                        }
                    }
                    else
                    {
                        sbInput.Append(_sExpression);
                        if (boxinputs[i].Flags.Negation)
                            sbInput.Append(")");
                    }

                    if (i < boxinputs.Length - 1)
                    {
                        if (bInfix)
                        {
                            sbInput.Append(" ");
                            sbInput.Append(stFuncName);
                            sbInput.Append(" ");
                        }
                        else
                        {
                            sbInput.Append(",");
                        }
                    }
                    else if (bUseBrackets)
                    {
                        sbInput.Append(")");
                    }
                }

                if (!bInfix)
                {
                    // there is no empty list of inputs
                    if ((boxinputs.Length == 0 && !bEn) || (boxinputs.Length == 1 & bEn))
                    {
                        sbInput.Append(")");
                    }
                }

                if (bPostBracked)
                    sbInput.Append(")");

                // Closes the bracket opened by "EN AND (" for comparisons.
                if (bEn && !bEno && !bEN2IF_LAYOUT_STYLE && !bEN2IF_INSTANCE_STYLE)
                    sbInput.Append(")");

                // Restores the input ids kept aside and adds the box's own id.
                if (!_bOffsetFound && _ids != null)
                {
                    for (int i = 0; i < saveids.Count; i++)
                    {
                        _ids.Add(saveids[i]);
                    }
                    _ids.Add(ibtb.Id);
                }

                // Negation of the whole box wraps the complete text, except for EN/ENO boxes,
                // whose negation applies to the ENO variable below.
                if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2 && !bENbehavesLikeInput)
                {
                    sbInput.Insert(0, "NOT(");
                    sbInput.Append(")");
                }

                // EN/ENO form: the guarded block is emitted now, and the box's value is the ENO
                // variable, negated if the box is. At top level it becomes an assignment to the
                // box's implicit variable, or null when there is none.
                if (bENbehavesLikeInput && !_bIgnoreEnEno)
                {
                    sbInput.Append(";\r\nEND_IF\r\n");

                    OutputExpression(sbInput.ToString());
                    string stEno;
                    if (_stActionName != null)
                    {
                        stEno = "__" + _stActionName + Common.EnEno + ibtb.Id.ToString();
                    }
                    else
                    {
                        stEno = Common.EnEno + ibtb.Id.ToString();
                    }

                    if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2)
                    {
                        stEno = "NOT(" + stEno + ")";
                    }

                    if (bEno && bTopLevelElement)
                    {
                        if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0) && bTopLevelElement)
                        {
                            _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := " + stEno;
                        }
                        else
                        {
                            _sExpression = null;
                        }
                    }
                    else
                    {
                        _sExpression = stEno;
                    }

                    _bHasSideEffect = false;
                }
                else if (bEN2IF_INSTANCE_STYLE)
                {
                    OutputExpression(sbInput.ToString() + ";\r\n");
                    if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                        _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);
                }
                else if (bEN2IF_LAYOUT_STYLE)
                {
                    OutputExpression(sbInput.ToString() + ";\r\n");
                    OutputExpression("END_IF\r\n");
                    _sExpression = null;
                }
                else
                {
                    // Plain expression for the parent to embed.
                    _sExpression = GetPositionPragma(ibtb, 0) + sbInput.ToString();
                }
            }
            else
            {
                // Call branch: the box becomes one or more statements.
                _bTopLevelElement = false;
                string stInstanceName, stInstName;

                // For action calls and FB assignments the last dotted part is cut off, so
                // "FB1.ACT" becomes "FB1". An FB assignment without a dot but with an instance
                // counts as a program call.
                if (ibtb.CallType == Operator.CallAction || ibtb.CallType == Operator.AssignFB)
                {
                    int nPos = stFuncNameUpper.LastIndexOf('.');
                    if (nPos > 0)
                    {
                        stFuncNameUpper = stFuncNameUpper.Substring(0, nPos);
                    }
                    else if (ibtb.Instance != null && ibtb.CallType == Operator.AssignFB)
                    {
                        bIsProgramCall = true;
                    }
                }

                // The instance text names the callee. For FB assignments and action calls, the
                // last identifier of the box type is appended, so instance inst with type
                // "MyFB.Run" is called as "inst.Run". Without an instance expression the box type
                // itself is called.
                if (!string.IsNullOrEmpty(ibtb.Instance.OperandExpr))
                {
                    stInstanceName = Common.CleanOperand(ibtb.Instance, false);
                    stInstName = stInstanceName;
                    if (ibtb.CallType == Operator.AssignFB || ibtb.CallType == Operator.CallAction)
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);
                        IToken t;
                        string stLastIdent = null;
                        while (scanner.GetNext(out t) != TokenType.Eof)
                        {
                            if (t.Type == TokenType.Identifier)
                            {
                                stLastIdent = scanner.GetIdentifier(t);
                            }
                        }
                        if (stInstanceName == string.Empty)
                            stInstanceName = stLastIdent;
                        else if (stLastIdent != null)
                            stInstanceName += "." + stLastIdent;
                    }
                }
                else
                {
                    stInstanceName = ibtb.BoxType;
                    stInstName = ibtb.BoxType;
                }

                // EN/ENO guard for calls, built as in the expression branch. For FB and method
                // assignments the second output becomes the target of the call's result.
                if (bENbehavesLikeInput)
                {
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append(Common.EnEno);
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(" := ");
                    sbInput.Append(sbPreInput);
                    sbInput.Append(";\r\nIF ");
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append(Common.EnEno);
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(" THEN\r\n\t");
                    if ((ibtb.CallType == Operator.AssignFB || ibtb.CallType == Operator.AssignMethod) && ibtb.Outputs.List.Length > 1)
                    {
                        IOperand opOut = ibtb.Outputs.List[1];
                        // A "?" ENO target is reported as missing. Without an implicit variable,
                        // the IF is closed empty, the ENO variable is returned and translation
                        // ends.
                        if (opOut.OperandExpr.Trim().StartsWith("?"))
                        {
                            AddMessage(MessageType.Error, GetPositionPragma(opOut, 0),
                                Strings.NWLErrNoAssignmentExpression);
                            if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, opOut.Id, 0))
                            {
                                sbInput.Append(_implVarGen.Vars.GetName(_stActionName, opOut.Id, 0));
                                sbInput.Append(" := ");
                                _bHasSideEffect = true;
                                
                                sbInput.Append(";\r\nEND_IF\r\n");
                                OutputExpression(sbInput.ToString());
                                if (_stActionName != null)
                                    _sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
                                else
                                    _sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString();
                            }
                            else
                            {
                                sbInput.Append(";\r\nEND_IF\r\n");
                                OutputExpression(sbInput.ToString());
                                if (_stActionName != null)
                                    _sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName;
                                else
                                    _sExpression = GetPositionPragma(ibtb, 0) + Common.EnEno + ibtb.Id.ToString();
                                _bHasSideEffect = false;
                                return;
                            }
                        }
                        else if (opOut.OperandExpr.Trim() == "")
                        {
                            _bHasSideEffect = true;
                        }
                        else
                        {
                            sbInput.Append(Common.CleanOperand(opOut, false));
                            sbInput.Append(" := ");
                            _bHasSideEffect = true;
                        }
                    }
                }
                else if (bEN2IF_INSTANCE_STYLE || bEN2IF_LAYOUT_STYLE)
                {
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append("__EN");
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(" := ");
                    sbInput.Append(sbPreInput);
                    sbInput.Append(";\r\nIF (");
                    if (_stActionName != null)
                        sbInput.Append("__" + _stActionName);
                    sbInput.Append("__EN");
                    sbInput.Append(ibtb.Id.ToString());
                    sbInput.Append(") THEN\r\n\t");
                }

                // A call counts as a method call for AssignInstance, or for an action call whose
                // name lost a dotted suffix above ("FB1.ACT" versus "FB1").
                bool bIsMethod = ibtb.CallType == Operator.AssignInstance || ibtb.CallType == Operator.CallAction && stFuncNameUpper.ToUpperInvariant().Trim() != ibtb.BoxType.ToUpperInvariant().Trim();


                if (bIsMethod)
                {
                    if (string.IsNullOrEmpty(ibtb.Instance.OperandExpr))
                    {
                        sbInput.Append(GetPositionPragma(ibtb, 0));
                    }
                    else
                    {
                        sbInput.Append(GetPositionPragma(ibtb.Instance, 0));
                    }
                }
                else 
                {
                    if (bEN2IF_INSTANCE_STYLE || bEN2IF_LAYOUT_STYLE)
                    {
                        if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                        {
                            sbInput.Append(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := ");
                        }
                    }

                    if (bIsProgramCall)
                    {
                        sbInput.Append(GetPositionPragma(ibtb.Instance, 0));
                    }
                    else
                    {
                        sbInput.Append(GetPositionPragma(ibtb, 0));
                    }
                }


                // A snippet provider supplies the call text itself in place of "name(". For plain
                // calls, the closing ");" is then left out further down.
                if ((ibtb as IBoxTreeBox8).ProvidesSTSnippet)
                {
                    string snippet = ((ILanguageModelSnippetProvider)(ibtb as IBoxTreeBox7).STSnippet.Snippet).GetImplementationSnippet();
                    sbInput.Append(snippet);
                    bProvidedSnippet = true;
                }
                else
                {
                    sbInput.Append(stInstanceName);
                    sbInput.Append("(");
                }
                // Passes the non-empty inputs: operands with blank text are skipped, while boxes
                // are always passed. Each input gets "param := " when the box has no extensible
                // inputs and a name exists for that index, e.g. "inst(A := x, B := y".
                bool bFirst = true;
                for (int i = start; i < boxinputs.Length; i++)
                {
                    IBoxTreeOperand ibto = boxinputs[i] as IBoxTreeOperand;
                    if ((boxinputs[i] != null && ibto == null) ||
                        (ibto != null && ibto.Operand.OperandExpr.Trim().Length != 0))
                    {
                        if (bFirst)
                        {
                            bFirst = false;
                        }
                        else
                        {
                            sbInput.Append(", ");
                        }

                        if (!(ibtb as IBoxTreeBox8).ContainsExtensibleInputs && (i < inputparams.Length))
                        {
                            sbInput.Append(inputparams[i]);
                            sbInput.Append(" := ");
                        }

                        _bMayBeConnectedToParallelBranch = bSaveConnectedForParallel && i == 0;
                        boxinputs[i].Visit(this);

                        //Suppress in inputs properties
                        if (!_bOffsetFound && _ids != null)
                        {
                            for (int j = 0; j < _ids.Count; j++)
                            {
                                saveids.Add(_ids[j]);
                            }
                            _ids.Clear();
                        }

                        if (_bInVersionsRangeB)
                        {
                            IFlags2 flags = ((IBoxTreeBox6)ibtb).InputFlags[i];
                            if (boxinputs[i] is IBoxTreeBox)
                            {
                                if (boxinputs[i].Flags.Ftrig || boxinputs[i].Flags.Rtrig)
                                {
                                    if (_bFlagWarnings)
                                    {
                                        string message = Strings.NWLWarnEdgeDetectionInvalid;
                                        AddMessage(MessageType.Warning, GetPositionPragma(boxinputs[i], 0), message);
                                        if (!_adapter.IsFlagsFixed(boxinputs[i].Flags))
                                        {
                                            _adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibtb.InputItemList[i].Id, CriticalPosition), message, ibtb.Id, boxinputs[i].Id, i, GuessAction.TransferRight, string.Empty);
                                        }
                                    }
                                }
                            }

                            if (flags.Negation2)
                            {
                                sbInput.Append("NOT(");
                                sbInput.Append(_sExpression);
                                sbInput.Append(")");
                            }
                            else if (flags.Rtrig || flags.Ftrig)
                            {
                                UseTrigger((IBoxTreeBox6)ibtb, i);
                                sbInput.Append(_sExpression);
                            }
                            else
                            {
                                sbInput.Append(_sExpression);
                            }
                        }
                        else
                        {
                            if (boxinputs[i].Flags.Negation)
                                sbInput.Append("NOT(");
                            sbInput.Append(_sExpression);
                            if (boxinputs[i].Flags.Negation)
                                sbInput.Append(")");
                        }
                    }
                }
                // The input ids come back, followed by the box id and, when present, the instance
                // id.
                if (!_bOffsetFound && _ids != null)
                {
                    for (int i = 0; i < saveids.Count; i++)
                    {
                        _ids.Add(saveids[i]);
                    }
                    _ids.Add(ibtb.Id);

                    if (ibtb.Instance != null)
                    {
                        _ids.Add(ibtb.Instance.Id);
                    }
                }

                // FB and method assignments keep the call as an expression, so outputs are passed
                // as "param => target" inside the brackets. With a main output index above 0,
                // every output is listed, and a null main output receives the box's implicit
                // variable, which is remembered in stVarName. Otherwise only non-empty outputs
                // from start onward that have named parameters are listed.
                if (ibtb.CallType == Operator.AssignFB || ibtb.CallType == Operator.AssignMethod)
                {
                    if (calloutput != null && calloutput > 0)
                    {
                        for (int i = 0; i < boxoutputs.Length; i++)
                        {
                            if (bFirst)
                            {
                                bFirst = false;
                            }
                            else
                            {
                                sbInput.Append(", ");
                            }
                            sbInput.Append(GetPositionPragma(boxoutputs[i], 0));
                            sbInput.Append(outputparams[i]);
                            sbInput.Append(" => ");
                            if (boxoutputs[i] != null)
                                sbInput.Append(Common.CleanOperand(boxoutputs[i], false));
                            else if (i == calloutput)
                            {
                                stVarName = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, i);
                                sbInput.Append(stVarName);
                            }
                            if (!_bOffsetFound && _ids != null && boxoutputs[i] != null)
                            {
                                _ids.Add(boxoutputs[i].Id);
                            }
                        }
                    }
                    else
                    {
                        for (int i = start; i < boxoutputs.Length; i++)
                        {
                            if (i < outputparams.Length)
                                if (boxoutputs[i] != null && boxoutputs[i].OperandExpr.Trim().Length > 0 && outputparams[i].Trim().Length > 0)
                                {
                                    if (bFirst)
                                    {
                                        bFirst = false;
                                    }
                                    else
                                    {
                                        sbInput.Append(", ");
                                    }
                                    sbInput.Append(outputparams[i]);

                                    sbInput.Append(" => ");
                                    sbInput.Append(GetPositionPragma(boxoutputs[i], 0));

                                    // Action-local "_B" operands get the action name appended, as
                                    // in VisitOperand.
                                    if (_stActionName != null && boxoutputs[i].OperandExpr.Length > 2 && boxoutputs[i].OperandExpr.Substring(0, 2) == "_B")
                                    {
                                        sbInput.Append(Common.CleanOperand(boxoutputs[i], false) + "_" + _stActionName);
                                    }
                                    else
                                    {
                                        sbInput.Append(Common.CleanOperand(boxoutputs[i], false));
                                    }

                                    if (!_bOffsetFound && _ids != null)
                                    {
                                        _ids.Add(boxoutputs[i].Id);
                                    }
                                }
                        }
                    }
                    sbInput.Append(")");
                }
                else
                {
                    // Method calls need a valid identifier: the box type for action calls, the
                    // instance otherwise. An invalid one ends translation with an error.
                    if (bIsMethod)
                    {
                        if (ibtb.CallType == Operator.CallAction)
                        {
                            if (!Common.IsCorrectIdentifier(ibtb.BoxType))
                            {
                                AddMessage(MessageType.Error, GetPositionPragma(ibtb as INWLItem, CriticalPosition), Strings.NWLErrInvalidIdentifier);
                                return;
                            }
                        }
                        else if (!Common.IsCorrectIdentifier(ibtb.Instance.OperandExpr))
                        {
                            AddMessage(MessageType.Error, GetPositionPragma(ibtb.Instance, 0), Strings.NWLErrInvalidIdentifier);
                            return;
                        }
                    }

                    if (!bProvidedSnippet)
                        sbInput.Append(");\r\n");
                }

                // This flag decides, whether the call needs a variable instance or a Constant instance
                bool bNameVariableForInstance = true;

                if (ibtb.CallType == Operator.AssignInstance)
                {
                    bNameVariableForInstance = false;
                }
                else if (ibtb.CallType == Operator.CallAction || ibtb.CallType == Operator.AssignFB)
                {
                    bNameVariableForInstance = true;
                }

                // Program calls accept only an empty instance, SUPER^ or THIS^ (in any case); any
                // other instance is an error.
                if (bIsProgramCall)
                {
                    if (!string.IsNullOrEmpty(ibtb.Instance.OperandExpr) && ibtb.Instance.OperandExpr.Trim().Length > 0 &&
                        ibtb.Instance.OperandExpr.ToUpperInvariant() != "SUPER^" &&
                        ibtb.Instance.OperandExpr.ToUpperInvariant() != "THIS^")
                    {
                        AddMessage(MessageType.Error, GetPositionPragma(ibtb.Instance, 0),
                            Strings.NWLErrSuperOrThisExpected);
                    }
                }
                else if (ibtb.Instance != null && !string.IsNullOrEmpty(ibtb.Instance.OperandExpr)) // The m_Instance may be empty, because of the inline-instance-calls
                {
                    AddMessage(MessageType.Assertion, GetPositionPragma(ibtb.Instance, 0), AssertNameInstanceMatch(ibtb.Instance.OperandExpr, ibtb.BoxType, bNameVariableForInstance));
                }


                // Plain calls emit the call statement now, then one statement per non-empty
                // output: output x from parameter Q of instance t1 gives "x := t1.Q;". Reset and
                // set outputs use R= and S=, an unnamed parameter yields TRUE, and a "?" target is
                // reported and skipped.
                if (ibtb.CallType != Operator.AssignFB && ibtb.CallType != Operator.AssignMethod)
                {
                    OutputExpression(sbInput.ToString());

                    for (int i = start; i < boxoutputs.Length; i++)
                    {
                        if (i < outputparams.Length)
                            if (boxoutputs[i] != null && boxoutputs[i].OperandExpr.Trim().Length > 0)
                            {
                                sbInput = new LStringBuilder();
                                IFlags2 outflags = boxoutputs[i].Flags as IFlags2;
                                if (boxoutputs[i].OperandExpr.Trim().StartsWith("?"))
                                {
                                    AddMessage(MessageType.Error, GetPositionPragma(boxoutputs[i], 0), Strings.NWLErrNoAssignmentExpression);
                                    if (!_bOffsetFound && _ids != null)
                                        _ids.Add(boxoutputs[i].Id);
                                    OutputExpression(sbInput.ToString());
                                    continue;
                                }
                                if (_stActionName != null && boxoutputs[i].OperandExpr.Length > 2 && boxoutputs[i].OperandExpr.Substring(0, 2) == "_B")
                                {
                                    sbInput.Append(GetPositionPragma(boxoutputs[i], 0) + Common.CleanOperand(boxoutputs[i], true) + "_" + _stActionName);
                                }
                                else
                                {
                                    sbInput.Append(GetPositionPragma(boxoutputs[i], 0) + Common.CleanOperand(boxoutputs[i], true));
                                }
                                if (outflags.Reset)
                                {
                                    sbInput.Append(" R= ");
                                }
                                else if (outflags.Set2)
                                {
                                    sbInput.Append(" S= ");
                                }
                                else
                                {
                                    sbInput.Append(" := ");
                                    if (outflags.Negation2)
                                    {
                                        sbInput.Append("NOT(");
                                    }
                                }

                                if (outputparams[i].Trim().Length == 0)
                                {
                                    sbInput.Append("TRUE");
                                }
                                else
                                {
                                    sbInput.Append(stInstName);
                                    sbInput.Append(".");
                                    sbInput.Append(outputparams[i]);
                                }

                                if (outflags.Negation2)
                                {
                                    sbInput.Append(")");
                                }
                                sbInput.Append(";\r\n");
                                if (!_bOffsetFound && _ids != null)
                                {
                                    _ids.Add(boxoutputs[i].Id);
                                }
                                OutputExpression(sbInput.ToString());
                            }
                    }
                    // A fresh builder keeps the emitted call out of the ENO tail appended below.
                    sbInput = new LStringBuilder();
                }
                else if (bEN2IF_INSTANCE_STYLE || bEN2IF_LAYOUT_STYLE)
                {
                    stVarName = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);
                }

                // The EN/ENO ending mirrors the expression branch: it closes the IF, then returns
                // the ENO variable when nested, or an implicit-variable assignment or null at top
                // level.
                if (bENbehavesLikeInput)
                {
                    sbInput.Append(";\r\nEND_IF\r\n");

                    OutputExpression(sbInput.ToString());

                    string stEno;
                    if (_stActionName != null)
                    {
                        stEno = "__" + _stActionName + Common.EnEno + ibtb.Id.ToString();
                    }
                    else
                    {
                        stEno = Common.EnEno + ibtb.Id.ToString();
                    }

                    if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2)
                    {
                        stEno = "NOT(" + stEno + ")";
                    }

                    if (!bTopLevelElement)
                    {
                        _sExpression = stEno;
                        _bHasSideEffect = false;
                    }
                    else if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                    {
                        _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := " + stEno;
                    }
                    else
                    {
                        _sExpression = null;
                    }
                }
                else if (ibtb.CallType == Operator.AssignFB || ibtb.CallType == Operator.AssignMethod)
                {
                    if (!string.IsNullOrEmpty(stVarName))
                    {
                        sbInput.Append(";\r\n");
                        OutputExpression(sbInput.ToString());
                        _sExpression = stVarName;
                    }
                    else
                    {
                        _sExpression = sbInput.ToString();
                    }
                    if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2 && _sExpression != null)
                        _sExpression = "NOT(" + _sExpression + ")";

                    if (bEN2IF_LAYOUT_STYLE)
                    {
                        OutputExpression("END_IF\r\n");
                        _sExpression = String.Empty;
                    }
                }
                else
                {
                    _bHasSideEffect = false;
                    LStringBuilder sbInput2 = new LStringBuilder();
                    if (!bTopLevelElement)
                    {
                        for (int i = 0; i < boxoutputs.Length; i++)
                        {
                            if (i < outputparams.Length && boxoutputs[i] == null)
                            {
                                sbInput2.Append(stInstName);
                                sbInput2.Append(".");
                                sbInput2.Append(outputparams[i]);
                                break;
                            }
                        }
                    }
                    if (sbInput2.Length > 0)
                    {
                        if (ibtb.Instance != null)
                        {
                            _sExpression = GetPositionPragma(ibtb.Instance, 0) + sbInput2.ToString();
                        }
                        else
                        {
                            _sExpression = GetPositionPragma(ibtb, 0) + sbInput2.ToString();
                        }
                    }
                    else
                    {
                        _sExpression = null;
                    }

                    if (_bInVersionsRangeB && (ibtb.Flags as IFlags2).Negation2 && _sExpression != null)
                        _sExpression = "NOT(" + _sExpression + ")";

                    if (bEN2IF_INSTANCE_STYLE)
                    {
                        if (_bImplicitVars && _implVarGen.Vars.Contains(_stActionName, ibtb.Id, 0))
                        {
                            OutputExpression(_implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0) + " := " + _sExpression + ";\r\n");
                            _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtb.Id, 0);                            
                        }
                    }
                    else if (bEN2IF_LAYOUT_STYLE)
                    {
                        OutputExpression("END_IF\r\n");
                    }
                }
            }
            // Edge flags of the box node apply to the finished value.
            UseTrigger(ibtb);
        }

		/// <summary>
		/// Translates an assignment: the right-hand value is visited first, then each output
		/// receives it through BuildAssignmentStatement. A nested assignment, or one with several
		/// outputs, first stores the value in the assignment's implicit variable and hands that on,
		/// as in "v := a AND b;" followed by "x := v;" and "y := v;". An EN-only box value in a
		/// top-level assignment in range B is closed with END_IF here.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
        {
            bool bTopLevelElement = _bTopLevelElement;
            _bTopLevelElement = false;
            IOperand[] outputs = ibta.Outputs.List;

            LStringBuilder sbOut = new LStringBuilder();

            bool bFixedVersionRange = Common.InFixedVersionRange;
			
			
            if (outputs != null)
            {
                // Nested assignments count as multiple outputs, because their value must stay
                // available as a variable.
                bool bMultipleOutputs = outputs.Length > 1 || !bTopLevelElement;
                if (bTopLevelElement)
                {
                    _ibtaTopLevel = ibta;
                }
                else
                {
                    _ibtaTopLevel = null;
                }

                bool bEN2_Assignment = false;
                // Detects an EN-only box (not a comparison) as the value of a top-level
                // assignment; that box opens an IF, which this method closes.
                if (_bInVersionsRangeB && ibta.RValue is IBoxTreeBox)
                {
                    IBoxTreeBox box = ibta.RValue as IBoxTreeBox;
                    bool bEn = Common.GetEnByPropertyOrParam(box);
                    bool bEno = Common.GetEnoByPropertyOrParam(box);
                    bool bIsComparisonOp = Common.IsComparisonOperator(box);
                    if (bEn && !bEno && _ibtaTopLevel != null && !bIsComparisonOp)
                    {
                        bEN2_Assignment = true;
                    }
                }

                // Under stop-on-instance, a nested assignment is replaced by its implicit variable
                // without translating the value.
                if (_bStopOnInstance && !bTopLevelElement)
                {
                    _sExpression = _implVarGen.Vars.GetName(_stActionName, ibta.Id, 0);
                    return;
                }

                ibta.RValue.Visit(this);

                // In the fixed version range the node's edge flags apply before the outputs are
                // built; otherwise they apply after.
                if (bFixedVersionRange)
                    UseTrigger(ibta);

                string stAssignmentSource;

                LStringBuilder sbKepUsingNested = new LStringBuilder();

                string stVarName = string.Empty;

                if (bMultipleOutputs)
                {
                    // more than one output
                    System.Diagnostics.Debug.Assert(_implVarGen.Vars.Contains(_stActionName, ibta.Id, 0));
                    stVarName = _implVarGen.Vars.GetName(_stActionName, ibta.Id, 0);
                    sbKepUsingNested.Append(GetPositionPragma(ibta as INWLItem, 0));
                    sbKepUsingNested.Append(stVarName);
                    sbKepUsingNested.Append(" := ");
                }

                // From here on, emitted statements are held in _sbSwitch until ReleaseSwitch at
                // the end writes them out.
                if (_bInVersionsRangeB)
                {
                    //SWITCH WARNINGS

                    _sbSwitch = new LStringBuilder();
                    // A negated assignment in range B is warned about: at top level as probably
                    // unintentional, with a clear-modifier suggestion, and nested as probably
                    // wrong, with a hint for manual correction. Unless the flags are marked fixed,
                    // the adapter also gets the report and a critical warning.
                    if ((ibta.Flags as IFlags2).Negation2)
                    {
                        _sExpression = "NOT(" + _sExpression + ")";

                        sbKepUsingNested.Append(_sExpression);
                        if (_bFlagWarnings && !(ibta.Flags as Flags).Fixed)
                        {
                            string warnNegation;

                            GuessAction action;
                            string hint = string.Empty;

                            if (bTopLevelElement)
                            {
                                warnNegation = Strings.NWLWarnProbableUnintentionalNegation;
                                action = GuessAction.ClearModifier;
                            }
                            else
                            {
                                warnNegation = Strings.NWLWarnProbableWrongNegation;
                                action = GuessAction.LeaveAsIs;
                                hint = Strings.NWLManualCorrection;
                            }

                            AddMessage(MessageType.Warning, GetPositionPragma(ibta as INWLItem, 0), warnNegation);
                            _adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), warnNegation, ibta.Id, -1, -1, action, hint);
                            _adapter.SetCriticalWarning(true);
                        }
                    }
                    else if (ibta.Flags.Ftrig || ibta.Flags.Rtrig)
                    {
                        //  semantic shift when used within boolean expression
                        sbKepUsingNested.Append(_sExpression);
                        if (_bFlagWarnings)
                        {
                            string warnEdge;

                            GuessAction action;
                            string hint = string.Empty;

                            if (bTopLevelElement)
                            {
                                warnEdge = Strings.NWLWarnProbableUnintentionalEdgeDetection;
                                action = GuessAction.ClearModifier;
                            }
                            else
                            {
                                warnEdge = Strings.NWLWarnProbableWrongEdgeDetection;
                                action = GuessAction.LeaveAsIs;
                                hint = Strings.NWLManualCorrection;
                            }

                            if (!bTopLevelElement || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 10))
                            {
                                AddMessage(MessageType.Warning, GetPositionPragma(ibta as INWLItem, 0), warnEdge);
                            }
                            if (!_adapter.IsFlagsFixed(ibta.Flags))
                            {
                                _adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, 0), warnEdge, ibta.Id, -1, -1, action, hint);
                                _adapter.SetCriticalWarning(true);
                            }
                        }
                    }
                    else
                    {
                        sbKepUsingNested.Append(_sExpression);
                    }
                }
                else
                {
                    if (ibta.RValue.Flags.Negation)
                    {
                        _sExpression = "NOT(" + _sExpression + ")";
                        sbKepUsingNested.Append(_sExpression);
                    }
                    else
                    {
                        sbKepUsingNested.Append(_sExpression);
                    }

                }
                // Multiple outputs: emit "var := value;" and use var as the source for every
                // output.
                if (bMultipleOutputs)
                {
                    OutputExpression(sbKepUsingNested.ToString() + ";\r\n");
                    stAssignmentSource = stVarName;
                }
                else
                {
                    // Single output: the assignment statement is only built here; a parent or the
                    // constructor writes it.
                    stAssignmentSource = _sExpression;
                    sbOut = new LStringBuilder();
                    for (int i = 0; i < outputs.Length; i++)
                    {
                        IOperand opOut = outputs[i];
                        string sTmp = BuildAssignmentStatement(outputs[i], i, stAssignmentSource);
                        sbOut.Append(sTmp);
                        if (bMultipleOutputs && !string.IsNullOrEmpty(sTmp))
                        {
                            OutputExpression(sTmp + ";\r\n");
                        }
                    }
                }

                // Inside a parallel branch, the parallel visitor writes the output assignments
                // itself, so they are emitted here only outside one.
                if (bMultipleOutputs && _ibtpActive == null)
                {
                    sbOut = new LStringBuilder();
                    for (int i = 0; i < outputs.Length; i++)
                    {
                        IOperand opOut = outputs[i];
                        string sTmp = BuildAssignmentStatement(outputs[i], i, stAssignmentSource);
                        sbOut.Append(sTmp);
                        if (bMultipleOutputs && !string.IsNullOrEmpty(sTmp))
                        {
                            OutputExpression(sTmp + ";\r\n");
                        }
                    }
                }


                // At top level, a single assignment is left for the constructor to write and
                // multiple ones are already done. When nested, the statement text or the implicit
                // variable is handed to the parent.
                if (bTopLevelElement)
                {
                    if (!bMultipleOutputs)
                    {
                        _sExpression = sbOut.ToString();
                    }
                    else
                    {
                        _sExpression = null;
                    }
                }
                else
                {
                    if (!bMultipleOutputs)
						_sExpression = sbOut.ToString();
					else
						_sExpression = stAssignmentSource;
				}

                // Writes the held statements. For an EN-only value, the pending assignment is
                // written inside the open IF and END_IF closes it.
                if (_bInVersionsRangeB)
                {
                    ReleaseSwitch(true);
                    if (bEN2_Assignment)
                    {
                        if (_sExpression != null)
                            OutputExpression(_sExpression + ";\r\n");
                        _sExpression = null;
                        OutputExpression("END_IF;\r\n");
                    }
                }
            }
            if (!bFixedVersionRange)
                UseTrigger(ibta);


            // Records the assignment id and every non-null output id.
            if (!_bOffsetFound && _ids != null)
            {
                _ids.Add(ibta.Id);
                if (outputs != null)
                    foreach (IOperand op in outputs)
                    {
                        if (op != null)
                            _ids.Add(op.Id);
                    }
            }
        }

        /// <summary>
        /// Builds one output statement from the shared source text. RETURN outputs give
        /// "RETURN(src)", jumps give "JMP(src) label", and others give "target := src", "target R=
        /// src" or "target S= src"; a negated output wraps the source in NOT(...). Example: target
        /// x with the set flag and source "a" gives "x S= a". A null output or an empty source
        /// yields an empty string.
        /// </summary>
        private string BuildAssignmentStatement(IOperand iop, int nOperandIndex, string stAssignmentSource)
        {
            if (iop == null || string.IsNullOrEmpty(stAssignmentSource))
            {
                return string.Empty;
            }

            LStringBuilder sbTmp = new LStringBuilder();
            IFlags2 outflags = iop.Flags as IFlags2;

            bool bNegated = outflags.Negation2;
            string stOperandExpr = Common.CleanOperand(iop, false);

            // "?" placeholders and blank text count as a missing target.
            bool bEmptyOperandExpr = (
                string.IsNullOrEmpty(stOperandExpr) || 
                string.IsNullOrEmpty(stOperandExpr.Trim()) || 
                stOperandExpr.Trim().StartsWith("?")
            );

            if (outflags.Return)
            {
                sbTmp.Append(GetPositionPragma(iop, 0));
                sbTmp.Append("RETURN(");
            }
            else if (outflags.Jump)
            {
                sbTmp.Append(GetPositionPragma(iop, 0));
                sbTmp.Append("JMP(");
            }
            else
            {
                // When implicit variables are enabled, a missing target is replaced by the
                // output's implicit variable and reported as an error; without implicit variables
                // the blank text is used as is.
                if (!(bEmptyOperandExpr && _bImplicitVars))
                {
                    sbTmp.Append(GetPositionPragma(iop, 0) + stOperandExpr);
                }
                else
                {
                    System.Diagnostics.Debug.Assert(_implVarGen.Vars.Contains(_stActionName, iop.Id, nOperandIndex));
                    sbTmp.Append(_implVarGen.Vars.GetName(_stActionName, iop.Id, nOperandIndex));
                    AddMessage(MessageType.Error, GetPositionPragma(iop, 0),
                        Strings.NWLErrNoAssignmentExpression);
                }
                if (outflags.Reset)
                {
                    sbTmp.Append(" R= ");
                }
                else if (outflags.Set2)
                {
                    sbTmp.Append(" S= ");
                }
                else
                {
                    sbTmp.Append(" := ");
                }
            }
            if (bNegated)
            {
                sbTmp.Append("NOT(");
                sbTmp.Append(stAssignmentSource);
                sbTmp.Append(")");
            }
            else
            {
                sbTmp.Append(stAssignmentSource);
            }

            // A jump needs a label; without one the whole statement is discarded and an error is
            // buffered.
            if (outflags.Jump)
            {
                if (bEmptyOperandExpr)
                {
                    sbTmp = new LStringBuilder();
                    AddMessage(MessageType.Error, GetPositionPragma(iop, 0),
                        Strings.NWLErrJumpTargetNotSpecified);
                }
                else
                {
                    sbTmp.Append(") ");
                    sbTmp.Append(stOperandExpr);
                }
            }
            else if (outflags.Return)
            {
                sbTmp.Append(")");
            }
            return sbTmp.ToString();
        }

        private string GetPositionPragma(INWLItem item, long lElementPosition)
        {
            if (item != null && _bPositionPragmas)
            {
                long id = NWLElementPosition.Combine(item.Id, lElementPosition);
                return "{p " + id.ToString() + "}";
            }
            return string.Empty;
        }

		private string AssertNameInstanceMatch(string stInstanceName, string stQualifiedType, bool bQualifiedActionName)
		{
			string stType;
			if (bQualifiedActionName)
			{
				int nPos = stQualifiedType.LastIndexOf('.');
				if (nPos >= 0)
				{
					stType = stQualifiedType.Substring(0, nPos);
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
			
			string stAssertion = string.Format(Strings.NWLErrNotAnInstanceOf, stInstanceName, stType);			
			
			return string.Format("hastype(variable:{0}, {1}), '{2}')", stInstanceName, stType, stAssertion);
		}

        /// <summary>
        /// Translates a demultiplexer node into an assignment to its helper variable, e.g. "__B12
        /// := x" for variable id 12 without an action. With no input, the variable name alone is
        /// the value, except at top level, where _sExpression is left untouched.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            bool bTopLevelElement = _bTopLevelElement;
            _bTopLevelElement = false;
            _ibtaTopLevel = null;
            LStringBuilder sbOut = new LStringBuilder();

            if (string.IsNullOrEmpty(_stActionName))
            {
                sbOut.Append(GetPositionPragma(ibtdm, 0) + "__B" + ibtdm.VarId.ToString());
            }
            else
            {
                sbOut.Append(GetPositionPragma(ibtdm, 0) + "__" + _stActionName + "__B" + ibtdm.VarId.ToString());
            }
            if (ibtdm.Input == null)
            {

                if (bTopLevelElement)
                {
                    sbOut = null;
                }
            }
            else
            {
                ibtdm.Input.Visit(this);
                sbOut.Append(" := ");

                // In range B the input has already applied its own negation; otherwise Negation2
                // on the input node adds NOT here.
                if (_bInVersionsRangeB)
                {
                    sbOut.Append(_sExpression);
                }
                else
                {
                    if ((ibtdm.Input.Flags as IFlags2).Negation2)
                    {
                        sbOut.Append("NOT(");
                        sbOut.Append(_sExpression);
                        sbOut.Append(")");
                    }
                    else
                    {
                        sbOut.Append(_sExpression);
                    }
                }
            }
            if (sbOut != null)
                _sExpression = sbOut.ToString();
        }

        /// <summary>
        /// Multiplexer nodes add no text and leave _sExpression as it was.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Only a terminator without an input sets a value: the active parallel's input variable
        /// inside a parallel, TRUE elsewhere.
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
        /// Parallel construct currently being translated; read by terminators, by gated operands
        /// and by VisitAssign, and null outside a split or join.
        /// </summary>
        IBoxTreeParallel _ibtpActive;


        /// <summary>
        /// Translates a parallel construct. When no branch holds a callable box, the result is just
        /// the input ANDed with an OR of the branch conditions. Otherwise the input is stored in
        /// P_IN. A split then runs regular branches in IF/ELSIF and callable branches in the ELSE
        /// part, while a join runs all branches in sequence. P_OUT collects the OR of the callable
        /// results, and _sExpression becomes P_OUT.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            bool bTopLevelElement = _bTopLevelElement;

            _ibtaTopLevel = null;
            LStringBuilder sbOut = new LStringBuilder();
            _bTopLevelElement = false;

            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
            else
            {
                //  input == TRUE -> make all EQ parallel branches executable
                _sExpression = "TRUE";
            }

            // The builder is pushed so that nested parallels can tell they are not outermost.
            _stack.Push(sbOut);

            //  parallel branches without a call instantiation
            LList<int> lRegularTermIndices = new LList<int>();
            //  parallel branches which can be called
            LList<int> lCallableTermIndices = new LList<int>();

            IBoxTree[] trees = ibtp.Trees;
            for (int i = 0; i < trees.Length; i++)
            {
                IBoxTree term = trees[i];
                // Each branch is scanned by a separate analyzer to see whether it contains a
                // callable box.
                NWLItemBoxedAnalyzer analyzer = new NWLItemBoxedAnalyzer();
                term.Visit(new NWLItemVisitor(analyzer));
                if (analyzer.HasCallableBox)
                {
                    lCallableTermIndices.Add(i);
                }
                else
                {
                    lRegularTermIndices.Add(i);
                }
            }

            // With no callable branch every tree is regular, so i indexes both lists alike. The
            // result is "in AND ((t1) OR (t2))".
            if (lCallableTermIndices.Count == 0)
            {
                sbOut.Append(_sExpression + " AND (");
                bool bFirstItem = true;
                for (int i = 0; i < trees.Length; i++)
                {
                    trees[lRegularTermIndices[i]].Visit(this);
                    if (!bFirstItem)
                    {
                        sbOut.Append(" OR ");
                    }
                    sbOut.Append("(" + _sExpression + ")");
                    bFirstItem = false;
                }
                if (!bFirstItem)
                {
                    sbOut.Append(")");
                }
                _sExpression = sbOut.ToString();
                _stack.Pop();

                // At top level, the combined expression is assigned to the parallel's implicit
                // variable.
                if (bTopLevelElement)
                {
                    _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtp.Id, 0) + " := " + _sExpression;
                }

                return;
            }

            if (ibtp.Mode == OperationMode.Split)
            {
                _ibtpActive = ibtp;

                // Split: "__P_IN<id> := input;" is emitted first.
                sbOut.Append(ParallelBranchVariableName(ibtp, true) + " := ");
                sbOut.Append(_sExpression + ";\r\n");

                // first switch point (not output yet, append to the right part)
                string stSwitch=String.Empty;
                // A diversion that is already open is detached while the P_IN assignment goes to
                // the main output, then reopened with its text when it had any, so it keeps
                // capturing.
                if (_sbSwitch!=null)
                {
                    stSwitch = _sbSwitch.ToString();
                    _sbSwitch = null;
                }

                OutputExpression(sbOut.ToString());
                sbOut.Clear();

                // switches within first condition evaluation
                if (!String.IsNullOrEmpty(stSwitch))
                {
                    _sbSwitch = new LStringBuilder(stSwitch);
                }

                //  Parallel branches without instantiation part: execute in "IF ELSIF ELSE" section.
                bool bFirstItem = true;
                // Regular branches become "IF (e1) THEN", then "ELSIF (e2) THEN", each setting
                // P_OUT from P_IN and writing an assignment branch's outputs from the branch
                // expression.
                for (int i = 0; i < lRegularTermIndices.Count; i++)
                {
                    if (bFirstItem)
                    {
                        sbOut.Append("IF ");
                    }
                    else
                    {
                        sbOut.Append("ELSIF ");
                    }

                    _bMayBeConnectedToParallelBranch = true;
                    trees[lRegularTermIndices[i]].Visit(this);

                    sbOut.Append("(" + _sExpression + ") THEN\r\n");
                    sbOut.Append("\t" + ParallelBranchVariableName(ibtp, false) + " := " + ParallelBranchVariableName(ibtp, true) + ";\r\n");
                    if (trees[lRegularTermIndices[i]] is IBoxTreeAssign
                        && (trees[lRegularTermIndices[i]] as IBoxTreeAssign).Outputs.List != null)
                    {
                        int nIOperandIndex = 0;
                        foreach (IOperand op in (trees[lRegularTermIndices[i]] as IBoxTreeAssign).Outputs.List)
                        {
                            string stAssignment = BuildAssignmentStatement(op, nIOperandIndex, _sExpression.ToString());
                            if (!string.IsNullOrEmpty(stAssignment))
                                sbOut.Append(stAssignment + ";\r\n");
                            nIOperandIndex++;
                        }
                    }

                    bFirstItem = false;
                }

                if (lRegularTermIndices.Count > 0)
                {
                    sbOut.Append("ELSE\r\n");
                }

                bFirstItem = true;
                LStringBuilder sbPostProcess = null;
                // Each callable branch gets a fresh diversion; whatever it emits is copied into
                // sbOut and the diversion is dropped. Their results are ORed into "P_OUT := r1 OR
                // r2;".
                for (int i = 0; i < lCallableTermIndices.Count; i++)
                {
                    _sbSwitch = new LStringBuilder();

                    _bMayBeConnectedToParallelBranch = true;
                    trees[lCallableTermIndices[i]].Visit(this);

                    sbOut.Append("\t");
                    sbOut.Append(_sbSwitch.ToString());
                    ReleaseSwitch(false);

                    sbOut.Append("\r\n");

                    if (bFirstItem)
                    {
                        sbPostProcess = new LStringBuilder();
                        sbPostProcess.Append(ParallelBranchVariableName(ibtp, false) + " := " + _sExpression);
                    }
                    else
                    {
                        sbPostProcess.Append(" OR " + _sExpression);
                    }
                    bFirstItem = false;
                }
                _bMayBeConnectedToParallelBranch = false;
                _ibtpActive = null;

                if (sbPostProcess != null)
                {
                    sbOut.Append(sbPostProcess.ToString() + ";\r\n");
                }

                // END_IF is needed only when an IF was opened for regular branches.
                if (lRegularTermIndices.Count > 0)
                {
                    sbOut.Append("END_IF\r\n");
                }
            }
            else if (ibtp.Mode == OperationMode.Join)
            {
                // Join: after P_IN is set, all branches run in sequence, each captured through its
                // own diversion, and P_OUT becomes the OR of their results.
                LStringBuilder sbPostProzess = null;

                bool bFirstItem = true;
                _ibtpActive = ibtp;

                sbOut.Append(ParallelBranchVariableName(ibtp, true) + " := ");
                sbOut.Append(_sExpression + ";\r\n");

                for (int i = 0; i < trees.Length; i++)
                {
                    _sbSwitch = new LStringBuilder();

                    _bMayBeConnectedToParallelBranch = true;
                    trees[i].Visit(this);

                    sbOut.Append(_sbSwitch.ToString());
                    ReleaseSwitch(false);

                    if (bFirstItem)
                    {
                        sbPostProzess = new LStringBuilder();
                        sbPostProzess.Append(ParallelBranchVariableName(ibtp, false) + " := " + _sExpression);
                    }
                    else
                    {
                        sbPostProzess.Append(" OR " + _sExpression);
                    }

                    bFirstItem = false;
                }
                _bMayBeConnectedToParallelBranch = false;
                if (sbPostProzess != null)
                {
                    sbOut.Append(sbPostProzess.ToString() + ";\r\n");
                }

                _ibtpActive = null;
            }

            // The outermost parallel writes its text; a nested one leaves it in _sbSwitch for the
            // enclosing construct.
            sbOut = _stack.Pop();

            if (_stack.Count == 0)
            {
                OutputExpression(sbOut.ToString());
            }
            else
            {
                _sbSwitch = sbOut;
            }
            // The parallel's value is its output variable, which is assigned to the implicit
            // variable at top level.
            _sExpression = ParallelBranchVariableName(ibtp, false);

            if (bTopLevelElement)
            {
                _sExpression = _implVarGen.Vars.GetName(_stActionName, ibtp.Id, 0) + " := " + _sExpression;
            }
        }

        /// <summary>
        /// Names the input or output variable of a parallel: id 9 in action A gives "__A__P_IN9",
        /// and without an action the output variable is "__P_OUT9".
        /// </summary>
        internal string ParallelBranchVariableName(IBoxTreeParallel ibtp, bool bInput)
        {
            string stAppendix = bInput ? "P_IN" : "P_OUT";
            if (string.IsNullOrEmpty(_stActionName))
            {
                return "__" + stAppendix + ibtp.Id.ToString();
            }
            else
            {
                return "__" + _stActionName + "__" + stAppendix + ibtp.Id.ToString();
            }
        }
    }
}
