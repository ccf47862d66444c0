/*
 * Fills in type, symbol comment and address information for the operands of a box tree and builds
 * the pin groups and icon of each box, acting as a visitor that the tree calls back into.
 * VisitAssign and VisitBox derive a type hint into _stGuessType before they visit operands or
 * child trees, and SetOperandInfo uses that hint when an operand is a "???" placeholder or its
 * declaration has no type. Callers reset the hint after each child so it does not leak to
 * siblings. SetOperandInfo accumulates the attribute and size change flags across all visits, and
 * callers read them through AttributeChange and LayoutChangeRequired. The pin groups built for
 * each box are stored by box Id in a dictionary the caller can read back. TogglePinGroupState and
 * OutCommented have to be set before visiting, because they are read while pin groups and images
 * are created.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    class BoxTreeSymbolInfoSetter : IBoxTreeVisitor4
    {
        #region fields

        private ISignature _isign;
        private IPreCompileContext _precom;
        private static string[] s_tDelimiters;
        /// <summary>
        /// These flags are set only in the constructor and OR-accumulated afterwards, so they
        /// describe every visit since construction.
        /// </summary>
        private bool _bAttributeChanged;
        private bool _bTypeChanged;
        private bool _bSizeChanged;
        private int _nProjectHandle;
        private Guid _objGuid;
        private NWLDisplayMode _dm;
        bool _bIsExcludedFromBuild;

        INWLTypeProvider _typeProvider = null;
        /// <summary>
        /// Keyed by box Id. VisitBox creates a new dictionary when this is null, so callers should
        /// read the result back through PinGroupsOfObject instead of keeping their own reference.
        /// </summary>
        LDictionary<long, BoxPinGroups> _pinGroupsOfObject;
        public LDictionary<long, BoxPinGroups> PinGroupsOfObject
        {
            get { return _pinGroupsOfObject; }
        }

        IAdapter _adapter;

        /// <summary>
        /// Subscribed only to named pin groups that VisitBox creates after the handler has been
        /// set.
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event EventHandler<BoxPinGroupEventArgs> BoxPinGroupStateToggled = null;

        #endregion

        public BoxTreeSymbolInfoSetter(int nProjectHandle, Guid objGuid, IAdapter adapter,
            ISignature isign, IPreCompileContext precom, NWLDisplayMode dm, bool bIsExcludedFromBuild, 
            LDictionary<long, BoxPinGroups> pinGroupsOfObject)
        {
            // The delimiter array is static, so the first instance creates it and later instances
            // share it.
            if (s_tDelimiters == null)
            {
                s_tDelimiters = new string[] { "\r\n" };
            }
            _isign = isign;

            _precom = precom;
            // A precompile scope needs both the context and a signature; without either one,
            // _prescope stays null.
            if (_precom != null && isign != null)
                _prescope = _precom.CreatePrecompileScope(isign.ObjectGuid) as IPrecompileScope5;

            _bAttributeChanged = false;
            _bTypeChanged = false;
            _bSizeChanged = false;
            _nProjectHandle = nProjectHandle;
            _objGuid = objGuid;
            _dm = dm;
            _bIsExcludedFromBuild = bIsExcludedFromBuild;
            _typeProvider = APEnvironment.CreateTypeProvider();
            // Without a signature the type provider is created but not initialized.
            if (isign != null)
                _typeProvider.Initialize(nProjectHandle, isign.ObjectGuid);
            _pinGroupsOfObject = pinGroupsOfObject;
            _adapter = adapter;
        }

        /// <summary>
        /// Replaces any handler set earlier rather than adding to it, and affects only pin groups
        /// created in later VisitBox calls.
        /// </summary>
        public void TogglePinGroupState(EventHandler<BoxPinGroupEventArgs> ehBoxPinGroupStateToggled)
        {
            BoxPinGroupStateToggled = ehBoxPinGroupStateToggled;
        }

        IPrecompileScope5 _prescope = null;

        /// <summary>
        /// The type hint from the parent node for the operand or subtree being visited; null means
        /// no hint.
        /// </summary>
        string _stGuessType = null;
        bool _bOutCommented = false;

        public bool OutCommented
        {
            get { return _bOutCommented; }
            set { _bOutCommented = value; }
        }

        public void SetOperandInfo(IOperand iop)
        {
            // Reads the old comment and address, clears them on the operand, and then either
            // writes declaration data back or leaves them empty. The last comparison below
            // therefore flags an attribute change when a non-empty comment or address has been
            // cleared.
            if (iop == null) return;

            IOperand5 iop5 = iop as IOperand5;
            string stSymbolComment = iop5 != null ? iop5.TheSymbolComment : iop.SymbolComment;
            string stAddress = iop5 != null ? iop5.TheAddress : iop.Address;

            // The expression is trimmed first so that the literal and "???" comparisons below
            // match despite surrounding whitespace.
            if (iop.OperandExpr != null)
                iop.OperandExpr = iop.OperandExpr.Trim();
            if (iop5 != null)
            {
                iop5.TheSymbolComment = "";
                iop5.TheAddress = "";
            }
            else
            {
                iop.SymbolComment = "";
                iop.Address = "";
            }

            // Safe boolean literals get the SAFEBOOL type directly, without a declaration lookup.
            if ((iop.OperandExpr == "SAFEBOOL#TRUE") || (iop.OperandExpr == "SAFEBOOL#FALSE"))
            {
                iop.Type = SafetyTypes.stSAFEBOOL;
            }
            else if ((iop.OperandExpr == "???") && (_stGuessType != null))
            {
                iop.Type = _stGuessType;
            }
            else
            {
                if (_typeProvider != null)
                {
                    bool bChangeTypeIfAmbiguous = false;

                    // Only the first declaration info returned is used.
                    IIdentifierInfo[] infos = _typeProvider.GetOperandDeclarationInfo(iop);
                    if (infos != null && infos.Length >= 1
                        && infos[0] != null && infos[0].Type != null)
                    {
                        string stType = infos[0].Type.ToString();

                        stSymbolComment = infos[0].Comment;
                        // With global comments hidden, a comment from a matching external
                        // declaration in the implementation object replaces the declaration
                        // comment, if one is found.
                        if (!NWLEditor.ShowVarGlobalComment)
                        {
                            IImplementationObject implemObject = _adapter.GetImplementationObject(false) as IImplementationObject;
                            ISafetyNWLImplementationObject safetyNWLImplementationObject = implemObject as ISafetyNWLImplementationObject;
                            if (safetyNWLImplementationObject != null)
                            {
                                string s, stComment = "";
                                if (safetyNWLImplementationObject.FindVarExternalDeclaration(iop.OperandExpr, out s, out stComment))
                                {
                                    stSymbolComment = stComment;
                                }
                            }
                        }

                        // An undeclared or unaddressed variable gives an empty address, not null,
                        // so the Length checks below do not fail on a null address.
                        stAddress = (infos[0].Variable == null || infos[0].Variable.Address == null)
                            ? "" : infos[0].Variable.Address.ToString();

                        if (iop.Type != stType)
                        {
                            // In BOOL display mode, a switch between BOOL and any other type
                            // forces a layout change. For example, an INT operand that becomes
                            // BOOL sets bChangeTypeIfAmbiguous.
                            if (_dm == NWLDisplayMode.BOOL && (
                                (iop.Type == "BOOL" && stType != "BOOL")
                                || (iop.Type != "BOOL" && stType == "BOOL")))
                            {
                                bChangeTypeIfAmbiguous = true;
                            }
                        }
                        iop.Type = stType;
                        // This is set whenever a declaration with a type is found, even if the
                        // type did not change, so such a lookup always counts as an attribute
                        // change.
                        _bTypeChanged = true;

                        if (iop5 != null)
                        {
                            iop5.TheSymbolComment = stSymbolComment;
                            iop5.TheAddress = stAddress;
                        }
                        else
                        {
                            iop.SymbolComment = stSymbolComment;
                            iop.Address = stAddress;
                        }

                        _bAttributeChanged |= (((iop5 != null) ? iop5.TheAddress : iop.Address) != stAddress ||
                            ((iop5 != null) ? iop5.TheSymbolComment : iop.SymbolComment) != stSymbolComment || _bTypeChanged);
                        _bSizeChanged |= (((iop5 != null) ? iop5.TheAddress : iop.Address).Length > stAddress.Length)
                            || (((iop5 != null) ? iop5.TheSymbolComment : iop.SymbolComment).Length > stSymbolComment.Length)
                            || bChangeTypeIfAmbiguous;

                        // Returning here skips the final comparison, because the flags have
                        // already been updated for this path.
                        return;
                    }

                    if (iop is IOperand2 && (iop as IOperand2).Boolean)
                    {
                        // A boolean operand without a usable declaration sets the hint on the
                        // field itself, so it stays in effect until the caller resets
                        // _stGuessType.
                        _stGuessType = "BOOL";
                    }
                    if (infos != null && infos.Length != 0 && infos[0].Type == null && _stGuessType != null)
                    {
                        // could be a @T operand, set the types guessed from the RValue or context
                        iop.Type = _stGuessType;
                        return;
                    }
                }
            }
            // This is reached by the literal, placeholder and no-declaration paths. For these, the
            // operand's comment and address are still the cleared empty values.
            _bAttributeChanged |= ((iop5 != null) ? iop5.TheAddress : iop.Address) != stAddress ||
                ((iop5 != null) ? iop5.TheSymbolComment : iop.SymbolComment) != stSymbolComment;
        }

        /// <summary>
        /// Adds calculated infos to the operand of an IBoxTreeOperand
        /// </summary>
        /// <param name="ibto"></param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // Operand leaves only need their symbol data; they have no children to visit.
            SetOperandInfo(ibto.Operand);
        }

        /// <summary>
        /// Rebuilds this box's pin groups from its signature variables and sets the input and
        /// output parameter types. It then types the output operands and the instance with the
        /// signature types as hints, and visits the input subtrees with the input parameter types
        /// as hints. Finally it marks wired AND/OR boxes as not ordinary.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] ibta = ibtb.InputItemList;
            IOperand[] operands = ibtb.Outputs.List;
            ISignature2 sigAction = null;

            // Only an instance operand that has an expression is typed later.
            bool instanceVariable = ((ibtb.Instance != null) && (ibtb.Instance.OperandExpr != null));

            bool bEn = Common.GetEnByPropertyOrParam(ibtb);

            PrimaryPinGroup pinGroup = null;
            BoxPinGroups boxPinGroups = null;

            #region create block shaped icons with pingroups

            if (_pinGroupsOfObject == null)
            {
                _pinGroupsOfObject = new LDictionary<long, BoxPinGroups>();
            }
            // Drops the entry from an earlier visit of this box, so that the Add at the end stores
            // the freshly built groups under the same Id.
            _pinGroupsOfObject.Remove(ibtb.Id);

            // All pins start in the main group; named pin groups are filled by moving pins out of
            // it.
            pinGroup = Common.CreateMainPinGroup(ibtb);
            boxPinGroups = new BoxPinGroups(pinGroup);

            if (_precom != null)
            {                
                // The signature is only looked up with a precompile context. It is null for
                // built-in operators and unresolved box types, and then only the main pin group is
                // stored.
                sigAction = GetBoxSignature(ibtb.BoxType);
                if (sigAction != null)
                {
                    IVariable[] ivars = APEnvironment.LanguageModelMgr.GetAllVariables(sigAction, _precom.ApplicationGuid);

                    // Starts with the pin group names stored for this box. Each name still found
                    // in the signature is removed, and the names left over are deleted as obsolete
                    // after the loop.
                    LList<string> lstBoxPinGroups =
                        new LList<string>(PinGroupStateOption.GetAllPinGroupsOfBox(_objGuid, ibtb.Id));

                    for (int i = 0; i < ivars.Length; i++)
                    {
                        IVariable ivar = ivars[i];

                        // Variables that do not appear among the box's input parameter names get
                        // neither pin group handling nor input typing.
                        if (!ibtb.InputParams.Names.Contains(ivar.OrgName)) { continue; }

                        if (ivar.HasAttribute("pingroup"))
                        {
                            int iMax = 1;
                            bool bUsesDynPins = false;

                            // Dynamic pin groups apply only to boxes the adapter reports as
                            // IBoxTreeBox8, to standard or global function blocks, and to
                            // variables flagged DynPinGroup.
                            if (_adapter != null && _adapter.IsIBoxTreeBox8(ibtb) && (sigAction.POUType == Operator.stdfb || sigAction.POUType == Operator.glbfb) && ivar.HasFlag(VarFlag.DynPinGroup))
                            {
                                bUsesDynPins = true;

                                // Mimix vom TargetSettingsProperty: Minimale Pingruppenzahl finden 
                                if (ivar.HasAttribute(Common.ST_MINIMAL_NUMBER) && int.TryParse(ivar.GetAttributeValue(Common.ST_MINIMAL_NUMBER), out iMax))
                                {
                                }
                                else if (ivar.HasAttribute(Common.ST_DEFAULT_NUMBER) && int.TryParse(ivar.GetAttributeValue(Common.ST_DEFAULT_NUMBER), out iMax))
                                {
                                }
                              
                                // Mimix vom TargetSettingsProperty: Pingruppenanzahl auf groesste Matrixindex setzen falls größer
                                int iCountInputs = ibtb.InputParams.Names.Count(p => p.Equals(ivar.OrgName, StringComparison.InvariantCultureIgnoreCase));

                                // The count of matching inputs overrides the minimal or default
                                // number whenever they differ. For example, three inputs named
                                // "IN" (compared case-insensitively) give three iterations, even
                                // if the minimal number is 1.
                                if (iCountInputs != iMax)
                                {
                                    iMax = iCountInputs;
                                }
                            }


                            // Each iteration uses the same group name and parameter name, so only
                            // the first iteration can create the group; later ones find it through
                            // GetPinGroup.
                            for (int iDim = 0; iDim < iMax; iDim++)
                            {
                                string pinName = ivar.GetAttributeValue("pingroup");

                                bool bIsIn = ivar.GetFlag(VarFlag.VarInput) || ivar.GetFlag(VarFlag.VarInOut);
                                bool bIsOut = ivar.GetFlag(VarFlag.VarOutput);

                                // The name is removed from the obsolete list even when it is
                                // blank, so a blank stored entry is not deleted later.
                                lstBoxPinGroups.Remove(pinName);

                                if (!string.IsNullOrWhiteSpace(pinName) && (bIsIn || bIsOut))
                                {
                                    NamedPinGroup ppgrp = boxPinGroups.GetPinGroup(pinName);

                                    if (ppgrp == null)
                                    {
                                        ppgrp = new NamedPinGroup(pinName, ibtb.Id);

                                        boxPinGroups.AddPinGroup(ppgrp);
                                        if (ppgrp != null)
                                        {
                                            // A new group restores its stored expanded or
                                            // collapsed state for this object, box and group name.
                                            bool bOpen = PinGroupStateOption.GetExpanded(_objGuid, ibtb.Id, pinName);
                                            ((ICollapsiblePinGroup)ppgrp).SetState(bOpen ? GroupState.Stretched : GroupState.Contracted);
                                        }
                                        ppgrp.StateToggled += BoxPinGroupStateToggled;

                                    }

                                    string pinParamName = ivar.OrgName;

                                    // An existing pin is moved from the main group into the named
                                    // group; a missing pin is created as an input pin (for
                                    // VAR_INPUT or VAR_IN_OUT) or an output pin directly in the
                                    // named group.
                                    AbstractPin ppin = pinGroup.GetPin(pinParamName);

                                    if (ppin != null)
                                    {
                                        pinGroup.Move(ppin, ppgrp, !bUsesDynPins);
                                    }
                                    else
                                    {
                                        if (bIsIn)
                                        {
                                            ppin = new InputPin(pinParamName);
                                        }
                                        else
                                        {
                                            ppin = new OutputPin(pinParamName);
                                        }

                                        ppgrp.AddPin(ppin);
                                    }
                                }
                            }
                        }

                        if (ivar.GetFlag(VarFlag.VarInput) || ivar.GetFlag(VarFlag.VarInOut))
                        {
                            string stType = ivar.Type.ToString();
                            // In/out parameters are marked as references. For example, an INT
                            // in/out variable gets the type "INT[REF]" on both the parameter and
                            // its pin.
                            if (ivar.GetFlag(VarFlag.VarInOut))
                            {
                                stType = stType + "[REF]";
                            }

                            ibtb.InputParams.SetType(ivar.OrgName, stType);

                            #region adjust ui-elements

                            AbstractPin pin = boxPinGroups.FindPinByName(ivar.OrgName);

                            // A parameter without a pin in any group gets only its parameter type
                            // set.
                            if (pin != null)
                            {
                                pin.Type = stType;
                            }

                            #endregion
                        }
                    }

                    #region delete obsolete pingroup options

                    foreach (var stPinGroup in lstBoxPinGroups)
                    {
                        PinGroupStateOption.RemovePinGroupOfBox(_objGuid, ibtb.Id, stPinGroup);
                    }
                    #endregion

                    // Output types are set for every output variable, whether or not its name
                    // appears among the input parameters.
                    for (int i = 0; i < ivars.Length; i++)
                    {
                        if (!ivars[i].GetFlag(VarFlag.VarOutput))
                        {
                            continue;
                        }

                        IVariable ivar = ivars[i];

                        ibtb.OutputParams.SetType(ivar.OrgName, ivar.Type.ToString());

                        #region adjust ui-elements

                        AbstractPin pin = boxPinGroups.FindPinByName(ivar.OrgName);

                        if (pin != null)
                        {
                            pin.Type = ivar.Type.ToString();
                        }

                        #endregion
                    }
                }

                // Icons are only resolved inside the precompile branch, so without a precompile
                // context the box image is left as it was.
                if (Options.Singleton.ShowBoxIcon)
                {
                    GetBoxImage(ibtb, sigAction);
                }
            }
            // Stored even without a signature, so every visited box gets at least its main pin
            // group.
            _pinGroupsOfObject.Add(ibtb.Id, boxPinGroups);
            #endregion

            #region visit operand out parameter and instance variable

            // With a signature, each output operand gets the output parameter type at the same
            // index as its hint. The hint is reset after each operand so that it cannot reach the
            // next one.
            if (sigAction != null)
            {
                string[] strOutputTypes = ibtb.OutputParams.Types;
                for (int i = 0; i < operands.Length; i++)
                {
                    if (strOutputTypes.Length > i)
                        _stGuessType = strOutputTypes[i];
                    else
                        _stGuessType = null;

                    SetOperandInfo(operands[i]);
                    _stGuessType = null;
                }
            }
            else
            {
                // Without a signature, the output operands see whatever hint the caller left in
                // the field.
                for (int i = 0; i < operands.Length; i++)
                {
                    SetOperandInfo(operands[i]);
                }
            }

            // Output operands are written by the box, so they are marked as l-values after they
            // have been typed.
            for (int i = 0; i < operands.Length; i++)
            {
                if  (operands[i] is IOperand2 )
                    (operands[i] as IOperand2).IsLValue = true;
            }

            // set instance variable
            if (instanceVariable)
            {
                // The instance operand gets the box type name as its hint, so a "???" instance
                // takes the box's own type.
                _stGuessType = ibtb.BoxType;
                SetOperandInfo(ibtb.Instance);
            }
            _stGuessType = null;

            #endregion

            // Input subtrees get the input parameter type at the same index as their hint. Inputs
            // beyond the end of the type array get no hint, because the field is reset after each
            // child.
            string [] strGuessedTypes = ibtb.InputParams.Types;      
            for (int i = 0; i < ibta.Length; i++)
            {
                if (strGuessedTypes.Length > i)
                    _stGuessType = strGuessedTypes[i];
                
                ibta[i].Visit(this);
                _stGuessType = null;
            }

            // The wired check runs after all children have been typed, so it sees the updated
            // operand types.
            bool bWired = (_typeProvider != null) && _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.SerializeMode, true, null);

            string boxName = ibtb.BoxType.ToUpperInvariant().Trim();
            // The name is upper-cased and trimmed, so "and " also counts as AND. Only wired AND
            // and OR boxes are marked as not ordinary; every other box is marked as ordinary.
            if (bWired && (boxName == "AND" || boxName == "OR"))
            {
                (ibtb as IBoxTreeBox4).Ordinary = false;
            }
            else
            {
                (ibtb as IBoxTreeBox4).Ordinary = true;
            }
        }

        /// <summary>
        /// Derives a type hint for the assignment target, from its existing BOOL type or from the
        /// output of the right-hand box. It then types the outputs and passes the first output's
        /// type as the hint into the right-hand subtree.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IOperand[] outputs = ibta.Outputs.List;

            if (outputs.Length > 0 && outputs[0] != null)
            {
                if (outputs[0].OperandExpr == "???"
                    && outputs[0].Type == "BOOL")
                {
                    _stGuessType = "BOOL";
                }
                else
                {
                    // A placeholder target with a non-BOOL type is cleared so that its type is
                    // derived again rather than kept.
                    if (outputs[0].OperandExpr == "???"
                        && !string.IsNullOrEmpty(outputs[0].Type)
                        && outputs[0].Type != "BOOL")
                    {
                        outputs[0].Type = string.Empty;
                    }

                    if (ibta.RValue is IBoxTreeBox || (ibta.RValue is IBoxTreeOperand && !string.IsNullOrEmpty((ibta.RValue as IBoxTreeOperand).Operand.Type)))
                    {
                        IBoxTreeBox box = ibta.RValue as IBoxTreeBox;
                        if (box != null && _precom != null)
                        {
                            ISignature2 sigAction = GetBoxSignature(box.BoxType);
                            if (sigAction != null)
                            {
                                // The first empty output slot of the box is taken to be the output
                                // that feeds this assignment. For example, outputs [op, null] give
                                // n = 1, and the hint becomes OutputParams.Types[1].
                                int n = -1;
                                for (int i = 0; i < box.Outputs.List.Length; i++)
                                {
                                    if (box.Outputs.List[i] == null)
                                    {
                                        n = i;
                                        break;
                                    }
                                }
                                if (n != -1 && box.OutputParams.Types.Length > n)
                                {
                                    _stGuessType = (box.OutputParams.Types[n]);
                                }
                            }
                            else
                            {
                                string[] opTypes;
                                string[] opNames;
                                // Without a signature, the box's parameter types are collected
                                // another way, and the last one is used as the output type.
                                Common.GetBoxTypes(box, Guid.Empty, out opNames, out opTypes);

                                if (opTypes.Length != 0)
                                {
                                    _stGuessType = opTypes[opTypes.Length-1];
                                }
                            }
                        }
                        // If nothing could be derived, including the case of a typed operand on
                        // the right, the hint falls back to BOOL.
                        if (_stGuessType == null)
                        {
                            _stGuessType = "BOOL";
                        }
                    }
                }
            }
            for (int i = 0; i < outputs.Length; i++)
            {
                // we combine the OutputItemList and RValue type recognition to be more flexibel
                SetOperandInfo(outputs[i]);
                if (outputs[i] is IOperand2)
                    (outputs[i] as IOperand2).IsLValue = true;
            }
            // The first output's type, now filled in, is the hint for the right-hand subtree, so a
            // "???" operand there takes the target's type.
            if (outputs.Length>0)
                _stGuessType = outputs[0].Type;
            ibta.RValue.Visit(this);

            _stGuessType = null;
        }

        #region Hilfsmethoden

        /// <summary>
        /// Returns null for any name that Common.GetOperator maps to a built-in operator, so
        /// operators never get a signature or pin groups.
        /// </summary>
        private ISignature2 GetBoxSignature(string stBoxType)
        {
            Operator opType = Common.GetOperator(stBoxType);

            if (opType != Operator.none)
            {
                return null;
            }

            ISignature2 sigAction = null;

            sigAction = Common.FindSignatureByBoxName(_nProjectHandle, _isign.ObjectGuid, stBoxType,
                out opType, out _, out _, false, false);

            // trying to get access to function declaration when it is excluded from build
            if (sigAction == null && Common.GetOperator(stBoxType) == Operator.none)
            {
                // Only for POUs excluded from build, the lookup is repeated with its last flag
                // set, which allows access to the declaration of an excluded function.
                if (_bIsExcludedFromBuild)
                {
                    sigAction = Common.FindSignatureByBoxName(_nProjectHandle, _isign.ObjectGuid, stBoxType,
                        out opType, out _, out _, false, true);
                }
            }
            return sigAction;
        }

        private void GetBoxImage(IBoxTreeBox ibtb, ISignature signature)
        {
            // Both values keep their sentinels when there is no signature or no matching project,
            // and then the fallback operator icons below are used.
            int nProjectHandle = -1;
            Guid objGuid = Guid.Empty;
            if (signature != null)
            {
                foreach (IProject prj in APEnvironment.Engine.Projects.Projects)
                {
                    // A signature without a library path belongs to the primary project; otherwise
                    // the project whose Id matches the library path case-insensitively is used.
                    // The first project that matches wins.
                    if ((String.IsNullOrEmpty(signature.LibraryPath)) && (prj.Primary))
                    {
                        nProjectHandle = prj.Handle;
                        break;
                    }
                    else if (String.Equals(prj.Id, signature.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        nProjectHandle = prj.Handle;
                        break;
                    }
                }
                objGuid = signature.ObjectGuid;
            }
            if (nProjectHandle >= 0 && objGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid))
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);
                System.Diagnostics.Debug.Assert(meta != null);

                IPOUImageProperty2 pouImgProp = meta.GetProperty(Common.GUID_POUIMAGEPROPERTY) as IPOUImageProperty2;
                // The faded image is chosen for out-commented boxes, but only the rendered image
                // is checked for null. Without an image property, the box image is left unchanged.
                if (pouImgProp != null && pouImgProp.RenderedImage != null)
                {
                    if (_bOutCommented)
                    {
                        (ibtb as IBoxTreeBox3).Image = pouImgProp.FadedImage;
                    }
                    else
                    {
                        (ibtb as IBoxTreeBox3).Image = pouImgProp.RenderedImage;
                    }
                }
            }
            else
            {
                Icon ic = null;
                // Only the listed comparison, logic and arithmetic operators have built-in icons,
                // with gray variants for out-commented boxes; any other name gets no image.
                switch (ibtb.BoxType.ToUpperInvariant().Trim())
                {
                    case "EQ":
                        ic = _bOutCommented ? Icons.OperatorEqGrayBig : Icons.OperatorEqBig;
                        break;
                    case "NE":
                        ic = _bOutCommented ? Icons.OperatorNeGrayBig : Icons.OperatorNeBig;
                        break;
                    case "LT":
                        ic = _bOutCommented ? Icons.OperatorLtGrayBig : Icons.OperatorLtBig;
                        break;
                    case "GT":
                        ic = _bOutCommented ? Icons.OperatorGtGrayBig : Icons.OperatorGtBig;
                        break;
                    case "LE":
                        ic = _bOutCommented ? Icons.OperatorLeGrayBig : Icons.OperatorLeBig;
                        break;
                    case "GE":
                        ic = _bOutCommented ? Icons.OperatorGeGrayBig : Icons.OperatorGeBig;
                        break;
                    case "AND":
                        ic = _bOutCommented ? Icons.OperatorAndGrayBig : Icons.OperatorAndBig;
                        break;
                    case "OR":
                        ic = _bOutCommented ? Icons.OperatorOrGrayBig : Icons.OperatorOrBig;
                        break;
                    case "XOR":
                        ic = _bOutCommented ? Icons.OperatorXorGrayBig : Icons.OperatorXorBig;
                        break;
                    case "ADD":
                        ic = _bOutCommented ? Icons.OperatorAddGrayBig : Icons.OperatorAddBig;
                        break;
                    case "SUB":
                        ic = _bOutCommented ? Icons.OperatorSubGrayBig : Icons.OperatorSubBig;
                        break;
                    case "MUL":
                        ic = _bOutCommented ? Icons.OperatorMulGrayBig : Icons.OperatorMulBig;
                        break;
                    case "DIV":
                        ic = _bOutCommented ? Icons.OperatorDivGrayBig : Icons.OperatorDivBig;
                        break;
                    default:
                        break;
                }
                if (ic != null)
                {
                    try
                    {
                        Bitmap bm = ic.ToBitmap();
                        // White is made transparent, and the result is copied into a new Bitmap
                        // before it is assigned. Any failure while converting leaves the box
                        // without an image.
                        bm.MakeTransparent(Color.White);
                        Image im = new Bitmap(bm);
                        (ibtb as IBoxTreeBox3).Image = im;
                    }
                    catch
                    {
                        (ibtb as IBoxTreeBox3).Image = null;
                    }
                }
                else
                {
                    (ibtb as IBoxTreeBox3).Image = null;
                }
            }
        }
        #endregion


        #region IBoxTreeVisitor Member


        /// <summary>
        /// True once any visit since construction has changed an operand's type, comment or
        /// address.
        /// </summary>
        public bool AttributeChange
        {
            get
            {
                return _bAttributeChanged;
            }
        }

        /// <summary>
        /// True once any visit has shortened an address or comment, or has switched an operand
        /// between BOOL and another type in BOOL display mode.
        /// </summary>
        public bool LayoutChangeRequired
        {
            get
            {
                return _bSizeChanged;
            }
        }

        #endregion

        #region IBoxTreeVisitor2 Member

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                // Only the demux input is visited; its outputs get no symbol data here.
                ibtdm.Input.Visit(this);
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
        }
        #endregion

        #region IBoxTreeVisitor3 Member

        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        /// <summary>
        /// Each parallel branch is visited before the shared input, and none of them receives a
        /// type hint from this node.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
        }


        #endregion
    }
}
