using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Safety.NWLObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Only supports NwlV1 and NwlV2. Parameters are not supported because of different meanings between versions. 
    /// NwlV2 compiler kind does not support box implicit variables (i.e EN, ENO), only stand-alone functions and actions.
    /// For all symbolic Pous, register an error during check on safety editor.
    /// </summary>
    public class NWLImplicitVariablesGenerator : IBoxTreeVisitor4
    {
        /// <summary>
        /// Keys are implicit variable names and values the existing variable names; filled only
        /// when replacement was requested, so otherwise ReplaceImpVars returns its input unchanged.
        /// </summary>
        private readonly Dictionary<string, string> _implicitVarToExistingVar = new Dictionary<string, string>();
        private readonly bool _replaceImplicitVars = false;

        /// <summary>
        /// Generate list of Implicit Variables, to be removed when compiler supports these.
        /// </summary>
        /// <param name="ibt"></param>
        /// <param name="implObj"></param>
        /// <param name="replaceImplicitVars">There is a prefix for each implicit variable name, received from compiler, that we cannot recreate. This sets if we must replace all implicit variables with their processed names.
        /// For the current compiler versions, the implicit variables are already processed.</param>
        public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj, bool replaceImplicitVars)
            : this(implObj)
        {
            // Set before the visit so MapImplicitVarToExistingVar sees the flag while the tree is
            // walked.
            _replaceImplicitVars = replaceImplicitVars;

            // Reset the traversal state so the first element visited is treated as the top-level
            // one.
            _bTopLevelElement = true;
            _ibtaTopLevel = null;
            _implVars.RemoveAll();

            //In compilers v3.4.2.0 as first step we are only supporting which has the only FBD mandatory implicit variable EN visible as IMPLICIT_FUNC box property
            //The other implicit variables ENO and parameters will be handled in later compiler versions
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) && _bTransition)
                return;

            // The visit fills _implVars and the replacement map; both are complete once the
            // constructor returns.
            ibt.Visit(this);
        }

        /// <summary>
        /// Applies plain string replacement in dictionary order, so a key that is a substring of
        /// another key can be replaced first and change the longer match.
        /// </summary>
        public string ReplaceImpVars(string expression)
        {
            foreach (var kvp in _implicitVarToExistingVar)
                expression = expression.Replace(kvp.Key, kvp.Value);

            return expression;
        }

        private void MapImplicitVarToExistingVar(string implicitVarName, string existingVarName)
        {
            //Something like "OPEN_BRACKET.OPEN_BRACKET2.in2b_Id71_v2" -> "in3a"
            if (_replaceImplicitVars)
                _implicitVarToExistingVar.Add(implicitVarName, existingVarName);
        }

        /// <summary>
        /// Generate list of Implicit Variables, to be removed when compiler supports these.
        /// </summary>
        /// <param name="ibt"></param>
        /// <param name="implObj"></param>
        public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj)
            : this(implObj)
        {
            _bTopLevelElement = true;
            _ibtaTopLevel = null;
            _implVars.RemoveAll();

            //In compilers v3.4.2.0 as first step we are only supporting which has the only FBD mandatory implicit variable EN visible as IMPLICIT_FUNC box property
            //The other implicit variables ENO and parameters will be handled in later compiler versions
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) && _bTransition)
                return;

            ibt.Visit(this);
        }

        /// <summary>
        /// Shared setup for both public constructors; with a null object or owner, the action name
        /// stays null and the transition flag stays false.
        /// </summary>
        private NWLImplicitVariablesGenerator(INWLImplementationObject implObj)
        {
            _implObj = implObj;

            if (implObj != null && implObj.OwnerObject != null)
                AdIdentifyObject.GetObjectType(implObj.OwnerObject, out _stActionName, out _bTransition, out bool bPouMethod, out bool bPropertyAccessor);
        }

        /// <summary>
        /// Tree by tree visit
        /// </summary>
        public ImplicitVariablesList Vars
        {
            get { return _implVars; }
        }

        /// <summary>
        /// Nothing to do for Operand
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        private string _stActionName = null;
        private bool _bTransition = false;

        private ImplicitVariablesList _implVars = new ImplicitVariablesList();

        private bool _bTopLevelElement = false;
        private INWLImplementationObject _implObj;
        private IBoxTreeAssign _ibtaTopLevel = null;


        /// <summary>
        /// Visit a IBoxTreeBox
        /// </summary>
        /// <param name="ibtb">IBoxTreeBox to visit</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            var inds = ibtb.InputItemList;
            var outs = ibtb.Outputs.List;

            // Captured before any child visit changes the fields, because children reset
            // _bTopLevelElement and _ibtaTopLevel.
            var         bTopLevel = _bTopLevelElement;
            var         ibtaTopLevel = _ibtaTopLevel;

            // Cleared so nested boxes never see this box's enclosing assign as their own.
            _ibtaTopLevel = null;


            var bIsOperatorLikeCall = Common.OperatorLikeCall(ibtb);
            var bIsPlainCall = ibtb.CallType == default(Operator) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);
            var bIsENCalculated = Common.GetEnByPropertyOrParam(ibtb);
            var bIsENOCalculated = Common.GetEnoByPropertyOrParam(ibtb);
            // ENO counts as a box property only when both EN and ENO are computed from properties
            // or parameters.
            var bIsENOProperty = bIsENCalculated && bIsENOCalculated;
            var startInputIndex = 0;

            int? inputIndexOfOutputAssignedTo;

            // Adds a variable for a box directly under the top-level assign whose EN is calculated
            // but ENO is not, unless it is a comparison operator.
            if (Common.CompilerVersionInVersionsRangeB()
            && ibtaTopLevel != null
            && bIsENCalculated && (bIsENOCalculated == false)
            //Dynamic parameters are not supported, they are reported as error during check
            && Common.IsComparisonOperator(ibtb) == false)
            {
                //Mandatory ENO visible as box property, optional ENABLE visible as number 1 or expression (IMPLCIT_FUNC).
                _implVars.Add(_stActionName, ibtb.Id, iIndex: 0);
            }

            if (bIsENCalculated)
            {
                // Input 0 holds EN, so the later input loops start at 1 to avoid visiting it
                // twice.
                startInputIndex = 1; //The first element of the ibts array is a calculated implicit variable (cannot be passed to the inputs array of IBoxTreeBox).
                _bTopLevelElement = false;
                inds[0].Visit(this);
            }

            inputIndexOfOutputAssignedTo = Common.GetBoxMainOutputIndex(ibtb);
            //stand-alone operator functions only support ENO as property, but functions and action calls support ENO being in the array of operands, only.
            if (bIsENOProperty)
            {
                // Output 0 is skipped; each empty output from index 1 on adds one variable, all
                // with index 0.
                for (int ii = 1; ii < outs.Length; ii++)
                {
                    if (outs[ii] == null)
                    {
                        _bTopLevelElement = false; //Prevent OPERAND/ASSIGN checking.
                        _implVars.Add(_stActionName, ibtb.Id, iIndex: 0);
                    }
                }
            }
            if (bTopLevel && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
            {
                if (bIsENOCalculated)
                {
                    _implVars.Add(_stActionName, ibtb.Id, iIndex: 0);
                }
                else if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0)
                    || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110)
                        && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
                    && bIsENCalculated && bIsENOCalculated == false)
                {
                    _implVars.Add(_stActionName, ibtb.Id, iIndex: 0);
                }
            }
            if (bIsOperatorLikeCall && Common.GetOperator(ibtb) != null || bIsPlainCall)
            {
                // A top-level call with no outputs, or only one null output, needs a hidden output
                // variable.
                if (bTopLevel && (outs.Length == 0 || (outs.Length == 1 && outs[0] == null)))
                {
                    _bTopLevelElement = false; //Prevent OPERAND/ASSIGN checking.
                    //Calln IL function calls already has ENO as first output array element: "CAL FunctionName(IN = ..., OUT = ..., ..., ENO = arg)"
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) && ibtb.CallType == Operator.Calln)
                    {
                        //nothing
                    }
                    else
                    {
                        _implVars.Add(_stActionName, ibtb.Id, iIndex: 0);
                    }

                }
                //Parameters not supported, they are reported as error
                if (bIsENOProperty && ibtb.Outputs.List.Length > 1)
                {
                    IOperand op = ibtb.Outputs.List[1];
                    // An output that starts with "?" or is blank has no real target, so it gets an
                    // implicit variable under the operand's own id.
                    if (op != null && (op.OperandExpr.Trim().StartsWith("?") || op.OperandExpr.Trim() == ""))
                    {
                        _implVars.Add(_stActionName, op.Id, iIndex: 0);
                    }
                }

                for (int ii = startInputIndex; ii < inds.Length; ii++)
                {
                    inds[ii].Visit(this);
                }
            }
            else
            {
                _bTopLevelElement = false;

                //Parameters not supported, they are reported as error
                if (bIsENOProperty && ibtb.Outputs.List.Length > 1)
                {
                    if (ibtb.CallType == Operator.Dummy2 || ibtb.CallType == Operator.Cal)
                    {
                        IOperand op = ibtb.Outputs.List[1];
                        // Unlike the branch above, a blank operand does not count here; only a "?"
                        // placeholder does.
                        if (op != null && op.OperandExpr.Trim().StartsWith("?"))
                        {
                            _implVars.Add(_stActionName, op.Id, iIndex: 0);
                        }
                    }
                }

                // Index 0 is excluded; only a main output tied to a later input gets a variable at
                // that index.
                if (inputIndexOfOutputAssignedTo != null
                && inputIndexOfOutputAssignedTo > 0
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0)
                && (ibtb.CallType == Operator.Dummy2 || ibtb.CallType == Operator.Cal)
                )
                {
                    _implVars.Add(_stActionName, ibtb.Id, inputIndexOfOutputAssignedTo.Value);
                }

                for (int ii = startInputIndex; ii < inds.Length; ii++)
                {
                    // Null inputs and operands with blank text are skipped rather than visited.
                    if (inds[ii] == null || inds[ii] is IBoxTreeOperand && ((IBoxTreeOperand)inds[ii]).Operand.OperandExpr.Trim().Length == 0)
                        continue;
                    else
                        inds[ii].Visit(this);
                }
            }
        }

        /// <summary>
        /// Visit a IBoxTreeAssign
        /// </summary>
        /// <param name="ibta">IBoxTreeAssign to visit</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // Only the first assign reached at the top level keeps the flag; everything under it
            // is nested.
            var bTopLevel = _bTopLevelElement;

            if (_bTopLevelElement)
            {
                //Do not report outputs in the topmost assign box, i.e. if in "a := OPERATOR(...)" the OPERATOR box does not require implicit output variables.
                _bTopLevelElement = false;
            }

            var outs = ibta.Outputs.List;
            if (outs != null)
            {
                var bImpVarPrefix = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0);
                if (bImpVarPrefix)
                {
                    // A top-level assign with a single output writes straight to its target;
                    // otherwise a hidden output variable maps onto the first target's expression.
                    if (outs.Length > 1 || !bTopLevel)
                    {
                        var ImplicitOutputVariableName = _implVars.Add(_stActionName, ibta.Id, iIndex: 0);
                        // outs[0] is read here, so an empty output list when not top-level would
                        // throw.
                        MapImplicitVarToExistingVar(ImplicitOutputVariableName, outs[0].OperandExpr);
                    }
                    for (int ii = 0; ii < outs.Length; ii++)
                    {
                        IOperand op = outs[ii];
                        //we do not need to remove return and jumps implicit parameters
                        if (!((op.Flags.Return) || (op.Flags.Jump)))
                        {
                            if (op.OperandExpr.Trim().StartsWith("?") || op.OperandExpr.Trim() == "")
                                _implVars.Add(_stActionName, op.Id, ii);
                        }
                    }
                }
                else
                {
                    //compiler versions 3.4.1.0 doesn't support implitic var prefexes so we don't need to consider ii
                    foreach (IOperand op in outs)
                    {
                        //we do not need to remove return and jumps implicit parameters
                        if (!((op.Flags.Return) || (op.Flags.Jump)))
                        {
                            // Without prefixes, each placeholder output is registered under the
                            // assign id at index 0, not under the operand id.
                            if (op.OperandExpr.Trim().StartsWith("?") || op.OperandExpr.Trim() == "")
                                _implVars.Add(_stActionName, ibta.Id, 0);
                        }
                    }
                }
            }

			// Lets the right-hand box find out whether it sits directly under the top-level
			// assign.
			if (bTopLevel)
                _ibtaTopLevel = ibta;
            else
                _ibtaTopLevel = null;
            
            ibta.RValue.Visit(this);
        }

        /// <summary>
        /// Visit a IBoxTreeDemux
        /// </summary>
        /// <param name="ibtdm">IBoxTreeDemux to visit</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
			// Nothing beneath a demux counts as top level.
			_bTopLevelElement = false;
            _ibtaTopLevel = null;
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        /// <summary>
        /// Visit a IBoxTreeMux
        /// </summary>
        /// <param name="ibtm">IBoxTreeMux to visit</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Visit a IBoxTreeTerminator
        /// </summary>
        /// <param name="ibtt">IBoxTreeTerminator to visit</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        /// <summary>
        /// Visit a IBoxTreeParallel
        /// </summary>
        /// <param name="ibtp">IBoxTreeParallel to visit</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            var bTopLevel = _bTopLevelElement;
            
            _ibtaTopLevel = null;
            _bTopLevelElement = false;

            if (ibtp.Input != null)
                ibtp.Input.Visit(this);

            // A top-level parallel branch adds its own variable after its input has been visited.
            if (bTopLevel)
                _implVars.Add(_stActionName, ibtp.Id, iIndex: 0);

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                // to find start expression errors inside FOR_LOOP bodies
                foreach (IBoxTree ibt in ibtp.Trees)
                {
                    ibt.Visit(this);
                }
            }
        }
    }
}
