using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Provides the capability to set symbol information (Comment, Address, Type) for all Operands in a <see cref="IBoxTree"/>
    /// </summary>
    internal class LDBoxTreeSymbolInfoSetter :
        IBoxTreeVisitor4
    {
        /// <summary>
        /// The signature and precompile context are looked up once, in the constructor, and never
        /// refreshed, so one instance belongs to one object.
        /// </summary>
        readonly ISignature _isign;
        readonly IPreCompileContext _precom;
        /// <summary>
        /// Carries a type hint from a box or assignment down to the operand being set; each caller
        /// sets it before a visit and resets it to null afterwards so a hint never leaks to a
        /// sibling.
        /// </summary>
        string _stGuessType = null;
        int _nProjectHandle;
        INWLTypeProvider _typeProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="LDBoxTreeSymbolInfoSetter" /> class.
        /// </summary>
        /// <param name="nProjectHandle">The handle to the project</param>
        /// <param name="objGuid">The GUID of the object we are parsing.</param>
        /// <param name="typeProvider">The provider used to resolve operand declarations.</param>
        public LDBoxTreeSymbolInfoSetter(int nProjectHandle, System.Guid objGuid, TypeProvider typeProvider)
        {
            this._nProjectHandle = nProjectHandle;
            _isign = APEnvironment.LanguageModelMgr.FindSignature(objGuid, out _precom);

            this._typeProvider = typeProvider;
        }

        /// <summary>
        /// Sets the operand information which will assure that anything displayed is accurate. No references are returned
        /// but instead executes on the object itself
        /// </summary>
        /// <param name="iop">The operand object which will be updated</param>
        /// <remarks>
        /// <para>
        /// The symbol comment, address and the symbol type were not always set, therefore this method goes through and sets these 
        /// parameters to what they were supposed to be
        /// </para>
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        public void SetOperandInfo(IOperand iop)
        {
            // A null operand leaves the guessed type untouched and changes nothing.
            if (iop == null)
                return;

            // IOperand5 exposes separate backing properties for comment and address; when present
            // they are used in place of the plain ones throughout.
            var symbols = iop as IOperand5;
            var comment = symbols != null ? symbols.TheSymbolComment : iop.SymbolComment;
            var address = symbols != null ? symbols.TheAddress : iop.Address;

            // Trimming first matters because the literal checks below compare the whole expression
            // exactly, so " ???" would otherwise miss them.
            if (iop.OperandExpr != null)
                iop.OperandExpr = iop.OperandExpr.Trim();

            // Comment and address are cleared up front, so an operand that resolves to no
            // declaration ends up with empty strings rather than stale values.
            if (symbols != null)
            {
                symbols.TheSymbolComment = "";
                symbols.TheAddress = "";
            }
            else
            {
                iop.SymbolComment = "";
                iop.Address = "";
            }
            
            // SAFEBOOL literals have no declaration to look up, so their type is fixed here and
            // the lookup is skipped.
            if (iop.OperandExpr == "SAFEBOOL#TRUE"
                || iop.OperandExpr == "SAFEBOOL#FALSE")
            {
                iop.Type = "SAFEBOOL";
                return;
            }

            // "???" is an unfilled placeholder; it takes the type the parent passed down, when
            // there is one.
            if (iop.OperandExpr == "???"
                && _stGuessType != null)
            {
                iop.Type = _stGuessType;
                return;
            }

            if (_typeProvider != null)
            {
                IIdentifierInfo[] adecl = this._typeProvider.GetOperandDeclarationInfo(iop);
                // Only the first declaration is used; an empty array, a null entry or a null type
                // all fall through to the guessing branch.
                if (adecl != null && adecl.Length >= 1 && adecl[0] != null && adecl[0].Type != null)
                {
                    var stOrdinaryType = adecl[0].Type.ToString();
                    comment = adecl[0].Comment;
                    // A declaration without a variable or address gives an empty address, never
                    // null.
                    address = adecl[0].Variable == null || adecl[0].Variable.Address == null ? "" : adecl[0].Variable.Address.ToString();
                    // set type
                    iop.Type = stOrdinaryType;

                    if (symbols != null)
                    {
                        symbols.TheSymbolComment = comment;
                        symbols.TheAddress = address;
                        return;
                    }

                    iop.SymbolComment = comment;
                    iop.Address = address;
                }
                else
                {
                    // A boolean operand forces the hint to BOOL, and this overwrites the field, so
                    // the parent's later reset to null is what keeps it from spreading.
                    if (iop is IOperand2 && (iop as IOperand2).Boolean == true)
                    {
                    _stGuessType = "BOOL";
                    }

                    // The hint is applied only when a declaration was found but has no type; a
                    // null or empty result leaves the type as it was.
                    if (adecl != null && adecl.Length > 0 && adecl[0] != null && adecl[0].Type == null
                        && _stGuessType != null)
                        iop.Type = _stGuessType;
                }
            }
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeOperand"/> itself. This method will be called when the tree is parsed
        /// </summary>
        /// <param name="ibto">The object off of which we will match the names</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            SetOperandInfo(ibto.Operand);
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeBox"/> itself. This method will be called when the tree is parsed.
        /// </summary>
        /// <param name="ibtb">The object off of which we will match the names</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // Outputs are handled before the instance and the inputs so each group gets its own
            // hint, reset to null between groups.
            var inputItemList = ibtb.InputItemList;
            var outputItemList = ibtb.Outputs.List;

            ISignature2 sign = null;
            // Without a precompile context no signature is looked up and outputs are set without a
            // type hint.
            if (_precom != null)
                sign = GetBoxSignature(ibtb.BoxType);

            if (sign != null)
            {
                var outputParamTypes = ibtb.OutputParams.Types;
                for (int i = 0; i < outputItemList.Length; i++)
                {
                    // An output beyond the declared parameter types gets no hint; for example,
                    // with 3 outputs and 2 types the third is set with a null hint.
                    if (outputParamTypes.Length > i)
                        _stGuessType = outputParamTypes[i];
                    else
                        _stGuessType = null;

                    SetOperandInfo(outputItemList[i]);
                    _stGuessType = null;
                }
            }
            else
            {
                for (int i = 0; i < outputItemList.Length; i++)
                {
                    SetOperandInfo(outputItemList[i]);
                }
            }

            // The instance operand is hinted with the box type, so a "???" instance takes the name
            // of the block it instantiates.
            if (((IBoxTreeBox)ibtb).Instance.OperandExpr != null)
            {
                _stGuessType = ((IBoxTreeBox)ibtb).BoxType;
                SetOperandInfo(((IBoxTreeBox)ibtb).Instance);
            }
            _stGuessType = null;

            var inputParamTypes = ibtb.InputParams.Types;
            // Inputs are visited rather than set directly, because an input can be a whole subtree
            // such as a nested box.
            for (int i = 0; i < inputItemList.Length; i++)
            {
                if (inputParamTypes.Length > i)
                    _stGuessType = inputParamTypes[i];
                inputItemList[i].Visit(this);
                _stGuessType = null;
            }

            bool isAndOr = false;
            if (_typeProvider != null)
            {
                // Ordinary is cleared only for AND and OR boxes that the type provider reports as
                // wired in LD style; every other box, and every box when there is no provider, is
                // marked ordinary.
                isAndOr = _typeProvider.Wired(ibtb, NWLDisplayMode.LD, TypeHandlingMode.PreferEmbedded, true, null);
            }
            var boxType = ibtb.BoxType.ToUpperInvariant().Trim();
            if (isAndOr
                && (boxType == "AND" || boxType == "OR"))
            {
                (ibtb as IBoxTreeBox4).Ordinary = false;

            }
            else
            {
                (ibtb as IBoxTreeBox4).Ordinary = true;
            }
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeAssign"/> itself. This method will be called when the tree is parsed
        /// </summary>
        /// <param name="ibta">The object off of which we will match the names</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            var outputs = ibta.Outputs.List;

            if (outputs.Length > 0 && outputs[0] != null)
            {
                // A BOOL placeholder keeps its type and passes BOOL down; a placeholder with any
                // other type has that type cleared so it can be inferred again.
                if (outputs[0].OperandExpr == "???"
                    && outputs[0].Type == "BOOL")
                {
                    _stGuessType = "BOOL";
                }
                else
                {
                    if (outputs[0].OperandExpr == "???"
                        && !string.IsNullOrEmpty(outputs[0].Type)
                        && outputs[0].Type != "BOOL")
                        outputs[0].Type = string.Empty;

                    if (ibta.RValue is IBoxTreeBox
                        || (ibta.RValue is IBoxTreeOperand
                        && !string.IsNullOrEmpty((ibta.RValue as IBoxTreeOperand).Operand.Type)
                        )
                        )
                    {
                        // The hint for the assigned value comes from the first null output of a
                        // signature box, or else from the last default type of a built-in box;
                        // BOOL is the fallback.
                        var ibtbox = ibta.RValue as IBoxTreeBox;
                        if (ibtbox != null && this._precom != null)
                        {
                            if (GetBoxSignature(ibtbox.BoxType) != null)
                            {
                                int idx = -1;
                                for (int i = 0; i < ibtbox.Outputs.List.Length; i++)
                                {
                                    if (ibtbox.Outputs.List[i] == null)
                                    {
                                        idx = i;
                                        break;
                                    }
                                }
                                if (idx != -1 && ibtbox.OutputParams.Types.Length > idx)
                                    _stGuessType = ibtbox.OutputParams.Types[idx];
                            }
                            else
                            {
                                string[] defbl;
                                string[] deftypes;
                                NWLObject.Common.GetBoxTypes(ibtbox, System.Guid.Empty, out defbl, out deftypes);
                                if (deftypes.Length > 0)
                                    _stGuessType = deftypes[deftypes.Length - 1];
                            }
                        }

                        if (_stGuessType == null)
                            _stGuessType = "BOOL";
                    }
                }
            }

            for (int i = 0; i < outputs.Length; i++)
            {
                SetOperandInfo(outputs[i]);
            }

            // Once the outputs are set, the first output's resolved type becomes the hint for the
            // right-hand side, so both sides of the assignment agree.
            if (outputs.Length > 0 && outputs[0] != null)
                _stGuessType = outputs[0].Type;
            ibta.RValue.Visit(this);
            _stGuessType = null;
        }

        private ISignature2 GetBoxSignature(string stBoxType)
        {
            // Built-in operators have no user signature, so they return null and callers take the
            // operator path.
            if (NWLObject.Common.GetOperator(stBoxType) != Operator.None)
                return null;

            // Only the first signature that matches by name is used.
            var asign = APEnvironment.LanguageModelMgr.FindSignaturesByName(_nProjectHandle, _isign.ObjectGuid, stBoxType);

            if (asign != null && asign.Length > 0)
            {
                // we hope that we find only one instance of the operator
                var sign = asign[0] as ISignature2;
                return sign;
            }

            return null;
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeDemux"/> itself. This method will be called when the tree is parsed. 
        /// </summary>
        /// <param name="ibtdm">The object off of which we will match the names</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // Only the input is visited; the demux outputs are not processed here.
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);

        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeMux"/> itself. This method will be called when the tree is parsed
        /// </summary>
        /// <param name="ibtm">The object off of which we will match the names</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeTerminator"/> itself. This method will be called when the tree is parsed
        /// </summary>
        /// <param name="ibtt">The object off of which we will match the names</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        /// <summary>
        /// Called from the <see cref="IBoxTreeParallel"/> itself. This method will be called when the tree is parsed
        /// </summary>
        /// <param name="ibtp">The object off of which we will match the names</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            // Branches are visited before the common input, and no hint is passed to either.
            foreach (IBoxTree ibt in ibtp.Trees)
                ibt.Visit(this);

            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
        }
    }
}
