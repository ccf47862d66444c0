/*
 * Walks a network's box trees through the base class's Process and Trigger callbacks and records
 * every implicit helper variable the generated code will need. Each variable gets a deterministic
 * name built from element ids. Two ImplVarList instances share the state: one collects ordinary
 * variables, and the other collects trigger variables that are routed to static storage. Result
 * turns whatever has been collected so far into declaration statements appended to Res, so it
 * reflects only callbacks that ran before it is read. ImplVarList removes duplicates by name and
 * marks each variable with a "hide" attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NWLTarget;

using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.NWLObject
{
    internal class NWLStructuredDeclarationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        /// <summary>
        /// Holds the variables that Result emits through CreateImplicitVariableDeclarations.
        /// </summary>
        private ImplVarList _implVars;
        /// <summary>
        /// Receives only trigger variables, and Result emits them only when the builder passes
        /// IsNWLLanguageModelBuilder3.
        /// </summary>
        private ImplVarList _implStaticVars;
        /// <summary>
        /// Set once any trigger variable gets the "instancevar" attribute and never cleared
        /// afterwards; AttributeInstanceVarDeclared exposes it.
        /// </summary>
        private bool _bInstanceVarAttributeDeclared = false;

        internal NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
            // Both lists use ObjectName as the name prefix, but they are separate dictionaries, so
            // the same name can exist in each.
            _implVars = new ImplVarList(ObjectName);
            _implStaticVars = new ImplVarList(ObjectName);
        }

        #region executeUnitProcessor members
        /// <summary>
        /// A demux adds a branch variable only when its input is connected; with no prefix, VarId 7
        /// gives "__B7" with the lazy type.
        /// </summary>
        protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
            if (ibtdm.Input != null)
            {
                _implVars.AddBranch(ibtdm.VarId);
            }
        }

        /// <summary>
        /// Classifies one box and adds the variables it needs: EN/ENO helpers, edge triggers on
        /// input pins, then outputs via either the operator path or the function/method path, and
        /// finally a BOOL variable for ENO at top level.
        /// </summary>
        protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            IBoxTree[] inputs = ibtb.InputItemList;
            IOperand[] outputs = ibtb.Outputs.List;
            bool bOperator = Common.OperatorLikeCall(ibtb);
            bool bIsJmpibc = ibtb.CallType == Operator.Jmpibc;
            bool bEn = Common.GetEnByPropertyOrParam(ibtb);
            bool bEno = Common.GetEnoByPropertyOrParam(ibtb);
            bool bEnEno = (bEn && bEno);
            // main may be null; it is only consulted in the function/method branch below.
            var main = Common.GetBoxMainOutputIndex(ibtb);

            // EN together with ENO needs a BOOL "__ENENO{id}". At top level, every unconnected
            // output after the first maps to the same name "__ImpVar{id}", so several empty pins
            // still yield one entry.
            if (bEnEno)
            {
                _implVars.AddEnEno(ibtb.Id);
                if (bIsTopLevel)
                {
                    for (int i = 1; i < outputs.Length; i++)
                    {
                        if (null == outputs[i])
                        {
                            _implVars.Add(ibtb.Id, 0);
                        }
                    }
                }
            }
            // Each input pin flagged for a rising or falling edge gets a trigger variable, keyed
            // by the box id and the pin index i.
            IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
            for (int i = 0; i < ibtb6.InputFlags.Length; i++)
            {
                IFlags2 flags = ibtb6.InputFlags[i];
                if (flags.Rtrig || flags.Ftrig)
                {
                    Trigger(ibtb as IBoxTreeBox6, i, null);
                }
            }
            // EN without ENO, on a box that is not a comparison, needs a BOOL "__EN{id}" when the
            // box is top level or sits under a top-level assignment.
            if (bEn && !bEno && !Common.IsComparisonOperator(ibtb) && (null != ibtaTopLevel | bIsTopLevel))
            {
                _implVars.AddEn(ibtb.Id);
            }
            // Operator-like calls take this path only if an operator resolves or the call is
            // Jmpibc; all other calls go to the else branch.
            if (bOperator && (Common.GetOperator(ibtb) != null | bIsJmpibc))
            {
                if (bIsTopLevel)
                {
                    // A top-level operator with no outputs, or only one unconnected output, gets
                    // "__ImpVar{id}" with the lazy type, except for BIT_TO_BOOL.
                    if (outputs.Length == 0 || (outputs.Length == 1 && outputs[0] == null))
                    {
                        if (ibtb.CallType != Operator.BIT_TO_BOOL)
                            _implVars.Add(ibtb.Id, 0);
                    }
                }
                // With ENO present, output index 1 is checked, matching the output loop below,
                // which starts at 1 when ENO is set.
                if (bEno && ibtb.Outputs.List.Length > 1)
                {
                    bool bCompassignWithEmptyIdentifier = false;
                    if ((int)ibtb.CallType == (int)Operator.Compassign)
                    {
                        // The source operand moves to input 1 when EN occupies input 0.
                        IBoxTreeOperand ibto = inputs[bEn ? 1 : 0] as IBoxTreeOperand;
                        if (null != ibto && IsEmptyIdentifier(ibto.Operand.OperandExpr))
                        {
                            bCompassignWithEmptyIdentifier = true;
                        }
                    }
                    IOperand io = ibtb.Outputs.List[1];
                    // An output whose expression IsWrongIdentifier rejects is keyed by the
                    // operand's own Id with minor 0, so it reads "__ImpVar{operandId}". A
                    // Compassign whose source is an empty identifier is excluded.
                    if (null != io && IsWrongIdentifier(io.OperandExpr) && !bCompassignWithEmptyIdentifier)
                    {
                        _implVars.Add(io.Id, 0);
                    }
                }
                // EN without ENO under a top-level assignment also needs "__ImpVar{id}" for the
                // operator result.
                if (bEn && !bEno && !Common.IsComparisonOperator(ibtb) && null != ibtaTopLevel)
                {
                    _implVars.Add(ibtb.Id, 0);
                }
            }
            else
            {
                // A non-empty instance expression forces a variable for every eligible output in
                // the loop below.
                bool bInstanceNotEmpty = !String.IsNullOrEmpty(ibtb.Instance.OperandExpr);
                // Only functions and methods add output variables here; other non-operator calls
                // add nothing in this branch.
                if (FuncOrMethod(ibtb))
                {
                    var iReturnPin = MainReturnPinIndex(ibtb);
                    if (main.HasValue && InternalOutputMissing(ibtb) == false)
                    {
                        // The main output gets its own variable only if there is no return pin, or
                        // if the return pin differs from main and EN/ENO is not both set.
                        if (!iReturnPin.HasValue || (iReturnPin.HasValue && iReturnPin.Value != main.Value && !bEnEno))
                        {
                            if (iReturnPin.HasValue == false && bEnEno)
                            {
                                // bei einer Methode kann ByTemplate auftreten, d.h. mainReturnPin = null. 
                                // also Returntyp des variable-box aus der Methoden holen muss.
                            }
                            else
                            {
                                _implVars.Add(ibtb.Id, main.Value);
                            }

                        }
                    }
                    // Index 0 is skipped when ENO is present. Each connected output except the
                    // return pin gets a variable if it is negated, set, reset or
                    // instance-initialised; BOOL_TO_BIT outputs always qualify on the pin test.
                    // Example: box 12 with output 2 negated and no prefix gives "__ImpVar12_2".
                    for (int i = bEno ? 1 : 0; i < outputs.Length; i++)
                    {
                        if (outputs[i] != null)
                        {
                            IFlags2 flags = outputs[i].Flags as IFlags2;
                            bool bInit = false;
                            if (ibtb.CallType == Operator.BOOL_TO_BIT || !iReturnPin.HasValue || iReturnPin.Value != i)
                            {
                                if (bInstanceNotEmpty)
                                {
                                    bInit = true;
                                }
                                if (flags.Negation2 || flags.Set2 || flags.Reset || bInit)
                                {
                                    _implVars.Add(ibtb.Id, i);
                                }
                            }
                        }
                        else if (ibtb.CallType == Operator.BOOL_TO_BIT)
                        {
                            // An unconnected BOOL_TO_BIT output still needs a variable when the
                            // internal output exists or the box is top level.
                            if (InternalOutputMissing(ibtb) == false || bIsTopLevel)
                            {
                                _implVars.Add(ibtb.Id, i);
                            }
                        }
                    }
                    if (bEn && !bEno)
                    {
                        _implVars.Add(ibtb.Id, 0);
                    }
                }
            }
            // If "__ImpVar{id}" was already added above with the lazy type, this BOOL add returns
            // null and the first declaration stays unchanged.
            if (bEno & bIsTopLevel)
            {
                _implVars.Add(ibtb.Id, 0, "BOOL");
            }
        }
        /// <summary>
        /// An assignment needs "__ImpVar{id}" when it has several outputs or is nested. Each output
        /// that is not a return or jump and whose identifier IsWrongIdentifier rejects adds a
        /// variable keyed by that operand's Id and its position.
        /// </summary>
        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            IOperand[] ios = ibta.Outputs.List;
            if (ios.Length > 1 || !bIsTopLevel)
            {
                _implVars.Add(ibta.Id, 0);
            }
            for (int i = 0; i < ios.Length; i++)
            {
                IOperand io = ios[i];
                if (!io.Flags.Return && !io.Flags.Jump && IsWrongIdentifier(io.OperandExpr))
                {
                    _implVars.Add(io.Id, i);
                }
            }
        }
        protected override void Process(INetwork inw)
        {
            // Only active IL networks contribute. Their variable names come from AdapterILCode and
            // are stored verbatim, without the prefix.
            INetworkWithIL niwil = inw as INetworkWithIL;
            if (null != niwil && niwil.ILActive)
            {
                AdapterILCode adapter = new AdapterILCode();
                IList<ImplicitVariable> implVars = adapter.GetImplicitVariables(niwil);
                LStringBuilder sb = new LStringBuilder();
                foreach (ImplicitVariable implVar in implVars)
                {
                    _implVars.AddVerbatim(implVar.Name);
                }
            }
        }
        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            // A parallel branch with at least one boxed branch needs two BOOL variables,
            // "__P_IN{id}" and "__P_OUT{id}".
            if (boxed.Count > 0)
            {
                _implVars.AddParallelBranch(ibtp.Id, true);
                _implVars.AddParallelBranch(ibtp.Id, false);
            }
        }
        #endregion

        #region accessors
        /// <summary>
        /// Each read calls Res.AddStatement again, so it is meant to be read once, after every
        /// callback has run. The action name goes to the declaration builder only when IsAction is
        /// true.
        /// </summary>
        internal ISequenceStatement Result
        {
            get
            {
                if (_implVars.List.Count > 0)
                {
                    IVariableDeclarationListStatement vdls = 
                        (Builder as INWLLanguageModelBuilder).CreateImplicitVariableDeclarations(_implVars.List, IsAction ? ObjectName : null);
                    Res.AddStatement(vdls);
                }
                // If the builder fails the check, the collected static triggers are not emitted.
                if (_implStaticVars.List.Count > 0 && AdVanguardNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3(Builder))
                {
                    Res.AddStatement(AdVanguardNWLLanguageModelBuilder.CreateStaticImplicitVariableDeclarationSnippet(Builder, _implStaticVars.List));
                }

                return Res;
            }
        }

        public bool AttributeInstanceVarDeclared
        {
            get { return _bInstanceVarAttributeDeclared; }
        }

        #endregion

        #region triggers
        /// <summary>
        /// Functions never get trigger variables. When the parent is not a function block, a
        /// method, property accessor or transition stores the trigger in the static list. Otherwise
        /// it goes to the instance list, and for those POU kinds it is tagged "instancevar".
        /// Example: a rising edge on element 5 with no prefix gives "__RT5" of type R_TRIG.
        /// </summary>
        protected override void Trigger(IBoxTree ibt)
        {
            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if (!IsFunction)
                {
                    if (!IsParentAFunctionBlock)
                    {
                        if (IsPouMethod || IsPropertyAccessor || IsTransition)
                        {
                            _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                            return;
                        }
                    }
                    if (!IsParentAFunctionBlock && IsPouMethod)
                    {
                        _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                        return;
                    }
                    ImplicitVariable v = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                    if (IsPouMethod || IsPropertyAccessor || IsTransition)
                    {
                        if (IsParentAFunctionBlock || (!IsPropertyAccessor && !IsTransition))
                        {
                            // v is null when the name already existed, so a duplicate trigger
                            // never receives the attribute or sets the flag.
                            if (v != null)
                            {
                                v.AddAttribute(new Attribute("instancevar", null));
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same routing as the element overload, but the name carries the pin index: a
        /// falling edge on box 5, pin 2 gives "__FT5_2" of type F_TRIG. An out-of-range pin index
        /// adds nothing, and a null box throws.
        /// </summary>
        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            if (ibtb == null)
                throw new ArgumentNullException("ibtb");
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 flags = ibtb.InputFlags[nInputPinIndex];
                if (flags.Rtrig || flags.Ftrig)
                {
                    if (!IsFunction)
                    {
                        if (!IsParentAFunctionBlock)
                        {
                            if (IsPouMethod || IsTransition || IsPropertyAccessor)
                            {
                                _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                                return;
                            }
                        }
                        if (!IsParentAFunctionBlock && IsPouMethod)
                        {
                            _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                            return;
                        }
                        ImplicitVariable v = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                        if (IsPouMethod || IsPropertyAccessor || IsTransition)
                        {
                            if (IsParentAFunctionBlock || (!IsPropertyAccessor && !IsTransition))
                            {
                                if (v != null)
                                {
                                    v.AddAttribute(new Attribute("instancevar", null));
                                    _bInstanceVarAttributeDeclared = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // Only an existing operand at a split point gets a variable; with an empty prefix,
            // operand "x" becomes "_x".
            if (null != iop & bSplitPoint)
            {
                _implVars.AddLegacyBranch(iop.OperandExpr);
            }
        }
        #endregion

        public override IExpression CurrentExpression
        {
            // This provider only declares variables and produces no expression.
            get { return null; }
        }
    }

    /// <summary>
    /// Collects implicit variables keyed by generated name and builds those names from a prefix and
    /// ids.
    /// </summary>
    public class ImplVarList
    {
        /// <summary>
        /// The generated name is the key, which makes every Add idempotent per name.
        /// </summary>
        LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();

        string _stPOUName = String.Empty;

        /// <summary>
        /// Creates new ImplVarList.
        /// </summary>
        /// <param name="stPouName">is used as prefix of the generated names when object is action</param>
        public ImplVarList(string stPouName)
        {
            _stPOUName = stPouName;
        }

        /// <summary>
        /// Returns a new list on each call, so changing it does not alter the dictionary, although
        /// its elements are shared.
        /// </summary>
        public LList<ImplicitVariable> List
        {
            get
            {
                LList<ImplicitVariable> l = new LList<ImplicitVariable>();
                l.AddRange(_implVariables.Values);
                return l;
            }
        }

        /// <summary>
        /// Minor id 0 yields the same name as an id without a minor part, so Add(id, 0) and Add(id,
        /// 0, "BOOL") collide and the first call wins.
        /// </summary>
        public ImplicitVariable Add(long lIdMajor, int nIdMinor)
        {
            return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor));
        }
        public ImplicitVariable Add(long lIdMajor, int nIdMinor, string stType)
        {
            return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor), stType);
        }
        public ImplicitVariable AddEn(long Id)
        {
            return AddVariable(GetImpliciteEnVariableName(Id), "BOOL");
        }

        public ImplicitVariable AddEnEno(long Id)
        {
            return AddVariable(GetImpliciteEnEnoVariableName(Id), "BOOL");
        }

        public ImplicitVariable AddTrigger(long Id, bool bRTrig)
        {
            return AddVariable(GetImplicitTriggerVariableName(Id, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
        }

        public ImplicitVariable AddTrigger(long IdMajor, int nIdMinor, bool bRTrig)
        {
            return AddVariable(GetImplicitTriggerVariableName(IdMajor, nIdMinor, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
        }
        public ImplicitVariable AddBranch(int varId)
        {
            return AddVariable(GetImplicitBranchVariableName(varId));
        }
        public ImplicitVariable AddLegacyBranch(string stVariable)
        {
            return AddVariable(GetImplicitLegacyBranchVariableName(stVariable));
        }
        public ImplicitVariable AddParallelBranch(long Id, bool bInput)
        {
            return AddVariable(GetImplicitParallelBranchVariableName(Id, bInput), "BOOL");
        }
        public ImplicitVariable AddVerbatim(string stVariable)
        {
            return AddVariable(stVariable);
        }

        /// <summary>
        /// Adds a ImplicitVariable to the list. If no declaration type is given, "__LAZY" is used.
        /// </summary>
        /// <param name="stVarName">The declaration name.</param>
        /// <param name="stType">The declaration type. Example: "BOOL", "STRING(80)")</param>
        private ImplicitVariable AddVariable(string stVarName, string stType = "__LAZY")
        {
            // On a duplicate name this returns null and keeps the first declaration's type and
            // attributes, so callers must tolerate null.
            if (_implVariables.ContainsKey(stVarName))
            {
                return null;
            }
            else
            {
                ImplicitVariable imp = new ImplicitVariable(stVarName, stType);
                // Every collected variable is marked "hide", whichever list it belongs to.
                imp.AddAttribute(new Attribute("hide", null));
                _implVariables.Add(stVarName, imp);
                return imp;
            }
        }

        /// <summary>
        /// Remove all elements from the list.
        /// </summary>
        public void RemoveAll()
        {
            _implVariables.Clear();
        }

        #region getter
        /// <summary>
        /// Returns null when absent; the GetName overloads turn that into an empty string.
        /// </summary>
        public ImplicitVariable GetVar(string stImplVarName)
        {
            ImplicitVariable var;
            if (!_implVariables.TryGetValue(stImplVarName, out var))
                return null;
            return var;
        }

        /// <summary>
        /// Looks up by the same name that Add(lIdMajor, nIdMinor) would generate, so it also finds
        /// variables added with an explicit type.
        /// </summary>
        public ImplicitVariable GetVar(long lIdMajor, int nIdMinor)
        {
            ImplicitVariable var;
            string s = GetImplicitVariableName(lIdMajor, nIdMinor);
            if (!_implVariables.TryGetValue(s, out var))
                return null;
            return var;
        }

        public string GetName(string stImplVarName)
        {
            ImplicitVariable var = GetVar(stImplVarName);
            if (var != null)
                return var.Name;
            return string.Empty;
        }

        /// <summary>
        /// Returns the plain name of the ImplicitVariable.
        /// </summary>
        /// <returns>The plain name of the ImplicitVariable.</returns>
        public string GetName(long lIdMajor, int nIdMinor)
        {
            ImplicitVariable var = GetVar(lIdMajor, nIdMinor);
            if (var != null)
                return var.Name;
            return string.Empty;
        }

        public bool Contains(string stImplVarName)
        {
            return _implVariables.ContainsKey(stImplVarName);
        }

        /// <summary>
        /// Checks only the "__ImpVar" naming scheme, not EN, trigger or branch names.
        /// </summary>
        public bool Contains(long lIdMajor, int nIdMinor)
        {
            return _implVariables.ContainsKey(GetImplicitVariableName(lIdMajor, nIdMinor));
        }

        #region static creators instance call
        /// <summary>
        /// These instance wrappers apply the list's own prefix to the static name builders below.
        /// </summary>
        private string GetImplicitVariableName(long lIdMajor, int nIdMinor)
        {
            return GetImplicitVariableName(_stPOUName, lIdMajor, nIdMinor);
        }
        private string GetImpliciteEnVariableName(long Id)
        {
            return GetImpliciteEnVariableName(_stPOUName, Id);
        }
        private string GetImpliciteEnEnoVariableName(long Id)
        {
            return GetImpliciteEnEnoVariableName(_stPOUName, Id);
        }
        private string GetImplicitTriggerVariableName(long Id, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stPOUName, Id, bRTrig);
        }
        private string GetImplicitTriggerVariableName(long IdMajor, int nIdMinor, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stPOUName, IdMajor, nIdMinor, bRTrig);
        }
        private string GetImplicitBranchVariableName(int varId)
        {
            return GetImplicitBranchVariableName(_stPOUName, varId);
        }
        private string GetImplicitLegacyBranchVariableName(string stVariable)
        {
            return GetImplicitLegacyBranchVariableName(_stPOUName, stVariable);
        }
        private string GetImplicitParallelBranchVariableName(long Id, bool bInput)
        {
            return GetImplicitParallelBranchVariableName(_stPOUName, Id, bInput);
        }
        #endregion
        #endregion

        #region static creators declaration call

        /// <summary>
        /// A non-empty name gives "__" + name, for example "Act" gives "__Act"; null or empty gives
        /// no prefix.
        /// </summary>
        public static string GetPrefix(string stActionName)
        {
            if (!String.IsNullOrEmpty(stActionName))
            {
                return "__" + stActionName;
            }
            return string.Empty;
        }
        /// <summary>
        /// A minor id of 0 is omitted: ("Act", 12, 0) gives "__Act__ImpVar12", and ("", 12, 3)
        /// gives "__ImpVar12_3".
        /// </summary>
        public static string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
        {
            string prefix = GetPrefix(stActionName);
            if (nIdMinor != 0)
                return string.Format("{0}__ImpVar{1}", prefix, lIdMajor) + "_" + nIdMinor.ToString();
            else
                return string.Format("{0}__ImpVar{1}", prefix, lIdMajor);
        }
        /// <summary>
        /// For example, ("", 4) gives "__ENENO4".
        /// </summary>
        public static string GetImpliciteEnEnoVariableName(string stActionName, long Id)
        {
            return GetPrefix(stActionName) + "__ENENO" + Id;
        }
        public static string GetImpliciteEnVariableName(string stActionName, long Id)
        {
            // For example, ("", 4) gives "__EN4"; the distinct infix keeps it apart from the
            // EN/ENO name for the same id.
            return GetPrefix(stActionName) + "__EN" + Id;
        }
        public static string GetImplicitTriggerVariableName(string stActionName, long Id, bool bRTrig)
        {
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + Id;
        }
        /// <summary>
        /// Unlike the "__ImpVar" names, the pin index is always appended, even when it is 0: ("",
        /// 5, 0, true) gives "__RT5_0".
        /// </summary>
        public static string GetImplicitTriggerVariableName(string stActionName, long IdMajor, int nIdMinor, bool bRTrig)
        {
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + IdMajor + "_" + nIdMinor;
        }

        public static string GetImplicitBranchVariableName(string stActionName, int varId)
        {
            return GetPrefix(stActionName) + "__B" + varId;
        }
        public static string GetImplicitLegacyBranchVariableName(string stActionName, string stVariable)
        {
            // Uses a single underscore before the operand text, so ("", "x") gives "_x" and
            // ("Act", "x") gives "__Act_x".
            return GetPrefix(stActionName) + "_" + stVariable;
        }
        public static string GetImplicitParallelBranchVariableName(string stActionName, long Id, bool bInput)
        {
            // For example, ("", 9, true) gives "__P_IN9" and ("", 9, false) gives "__P_OUT9".
            return string.Format("{0}{1}{2}", GetPrefix(stActionName), bInput ? "__P_IN" : "__P_OUT", Id);
        }

        #endregion
    }
}
