using System;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.NWLObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Represents a Network.
    /// </summary>
    [TypeGuid("{D9A99D73-B633-47db-B876-A752ACB25871}"), StorageVersion("3.3.0.0")]
    [DebuggerDisplay("{ToString(),nq}")]
    public class Network : AbstractNWLItem, INetworkWithIL, INetwork, INWLItem, INetwork4, INetwork3, INetwork2
    {
        [DefaultSerialization("ILActive"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        bool _bILActive;
        
        [DefaultSerialization("FBDValid"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        bool _bFBDValid;
        
        [DefaultSerialization("ILValid"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        bool _bILValid;

        [DefaultDuplication(DuplicationMethod.None)]
        bool _bFBDValid2;

        [DefaultDuplication(DuplicationMethod.None)]
        bool _bILValid2;
        
        /// <summary>
        /// true -> the network is commented out, false -> the network is not commented out
        /// </summary>
        [DefaultSerialization("OutCommented"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        bool _bOutCommented;

        /// <summary>
        /// Reference to the parent implementation object of the network. It is null in case of standalone networks,
        /// in the rest of the cases it is always a valid reference. It is a pointer-like memeber, whose value
        /// is never serialized or copied, but restored from outside if needed.
        /// </summary>
        INWLImplementationObject _implObj = null;

        /// <summary>
        /// Determines whether the network can be converted to IL.
        /// </summary>        
        /// <returns>true -> this network can be converted to IL, false -> otherwise</returns>
        bool CanConvertToIL(Guid guidObject)
        {
            BoxTreeCanConvertIL filter = new BoxTreeCanConvertIL(guidObject);
            for (int i = 0; i < NetworkItemCount; i++)
            {
                // Split points are stored as IOperand items in the network list. A network holding
                // one cannot be turned into IL here, because doing so would need extra
                // assignments.
                if (GetSplitPoint(i) != null)
                    return false;   // do not allow conversion when we have to insert additional assignments

                GetTree(i).Visit(filter);
                if (!filter.Result)
                {
                    return false;
                }
                // The tree is generated as a trial run into a scratch builder, only to read its
                // error flags; the text itself is thrown away.
                NWLLanguageSnippetProvider np = new NWLLanguageSnippetProvider(new LStringBuilder(), GetTree(i), null, -1, ImplObj, false, true, true, true, false, false);
                if (np.CriticalError || np.BrokenElement)
                {
                    return false;   
                }
            }
            return true;
        }

        /// <summary>
        /// Activates the IL view for this network.
        /// </summary>
        public void ActivateIL(Guid guidObject)
        {
            // While the IL lines still match the trees, switching views only flips the flag.
            // Regenerating them here would throw away IL edits that were made while both views
            // were valid.
            if (_bILValid2)                
            {
                _bILActive = true;
                return;                
            }
            // Conversion runs only when the network is currently in FBD view. If it cannot be
            // converted, the network stays in FBD view and nothing changes.
            if (_bILActive == false && CanConvertToIL(guidObject))
            {
                // The IL lines are rebuilt from scratch. Each tree's converter appends its own
                // lines in tree order.
                _ilLines.Clear();
                for (int i = 0; i < NetworkItemCount; i++)
                {
                    BoxTreeILConverter visitor2 = new BoxTreeILConverter(this);
                    if (GetTree(i) != null)
                        GetTree(i).Visit(visitor2);
                }
                // Both views now describe the same logic, so the next switch in either direction
                // can just flip the flag.
                _bILValid2 = _bFBDValid2 = true;
                _bILActive = true;
            }
        }

        #region Methods and properties of the INetworkWithIL interface
        /// <summary>
        /// Gets or sets a value indicating whether the IL view should beactivated or not.
        /// </summary>
        public bool ILActive
        {
            get { return _bILActive; }
            set { _bILActive = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the IL video lines of this network
        /// generate a valid IL implementation from the FDB view or not. 
        /// It has no relevance for the FBD view.
        /// </summary>
        public bool ILValid
        {
            get { return _bILValid2; }
            set { _bILValid2 = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the IL video lines of this network 
        /// represent a valid FBD (network) view or not. 
        /// It has no relevance when the IL view is active.
        /// </summary>
        public bool FBDValid
        {
            get { return _bFBDValid2; }
            set { _bFBDValid2 = value; }
        }

        /// <summary>
        /// Gets the number of IL video lines of the network.
        /// </summary>
        public int ILLineCount
        {
            get { return _ilLines.Count; }
        }

        /// <summary>
        /// Gets the i-th IL video line of the network.
        /// </summary>
        /// <param name="i">the position of the desired IL video line</param>
        /// <returns>the i-th IL video line</returns>
        public IILStatement GetILLine(int i)
        {
            return _ilLines[i];
        }

        /// <summary>
        /// Sets the i-th IL video line of the network, invalidates FBD view as well.
        /// </summary>
        /// <param name="i">the position</param>
        /// <param name="illine">the new value of the IL video line</param>
        public void SetILLine(int i, IILStatement illine)
        {
            _ilLines[i] = illine;
            _bFBDValid2 = false;            
        }

        /// <summary>
        /// Appends an IL video line to the network, invalidates FBD view as well.
        /// </summary>
        /// <param name="illine">the new IL video line</param>
        public void AppendILLine(IILStatement illine)
        {
            _ilLines.Add(illine);
            _bFBDValid2 = false;
        }

        /// <summary>
        /// Inserts an IL video line at the desired position.
        /// </summary>
        /// <param name="i">the position of the new video line</param>
        /// <param name="illine">the new IL video line</param>
        public void InsertILLine(int i, IILStatement illine)
        {
            _ilLines.Insert(i, illine);
            _bFBDValid2 = false;
        }

        /// <summary>
        /// Removes the i-th IL video line of the network.
        /// </summary>
        /// <param name="i">the position of the video line to be removed</param>
        public void RemoveILLine(int i)
        {
            _ilLines.RemoveAt(i);
            _bFBDValid2 = false;
        }

        /// <summary>
        /// Activates the FBD view for this network, i.e. converts the FBD view into boxtree
        /// representation and sets the ILActive flag to false.
        /// </summary>
        public void ActivateFBD(Guid guidObject)
        {
            // If the FBD trees still match the IL lines, no rebuild is needed.
            if (_bFBDValid2)
            {
                _bILActive = false;
                return;
            }
            if (_bILActive)
            {
                IBoxTree current = null;
                LList<IBoxTreeBox> interruptedBoxcalls = new LList<IBoxTreeBox>();

                // Trees rebuilt from IL are appended after the existing box trees. Everything from
                // this index on is the new FBD; the old trees stay in front so they can be kept if
                // the conversion fails.
                int iStartIndex = _networkItems.Count;
                bool error = false;

                for (int i = 0; i < ILLineCount; i++)
                {
                    IILStatement ilstmt = GetILLine(i);
                    if (!Common.IsEmptyStatement(ilstmt))
                    {
                        string strOper = string.Empty;
                        if (ilstmt.Operator != null)
                            strOper = ilstmt.Operator.Trim().ToUpperInvariant();

                        // LD/LDN begin a new expression, so whatever tree was being built is
                        // closed off first. An LDN is recorded as negation on the loaded operand.
                        if (strOper == "LD" || strOper == "LDN")
                        {
                            if (current != null)
                            {
                                AppendTree(current);
                            }

                            current = GetOperand(ilstmt.Operand, iStartIndex);
                            if (strOper == "LDN")
                            {
                                ((IFlags2)current.Flags).Negation2 = true;
                            }
                        }
                        else if (strOper == "ST" || strOper == "S" || strOper == "R" || strOper == "STN" ||
                                strOper == "JMP" || strOper == "JMPC" || strOper == "JMPCN" ||
                                strOper == "RET" || strOper == "RETC" || strOper == "RETCN")
                        {
                            // An unconditional JMP/RET has no condition of its own. The current
                            // tree is closed and replaced with a constant TRUE, so the jump or
                            // return always fires.
                            if (strOper == "JMP" || strOper == "RET")
                            {
                                if (current != null)
                                {
                                    AppendTree(current);
                                }
                                BoxTreeOperand operand = new BoxTreeOperand();
                                operand.Operand.OperandExpr = "TRUE";
                                operand.Operand.Type = "BOOL";
                                current = operand;
                            }
                            // Store, set, reset, jump or return with nothing loaded before it gets
                            // a "???" placeholder as its right-hand value, so the assignment is
                            // still well formed.
                            if (current == null)
                            {
                                BoxTreeOperand operand = new BoxTreeOperand();
                                operand.Operand.OperandExpr = "???";
                                operand.Operand.Type = "BOOL";
                                current = operand;
                            }

                            // Several consecutive ST/S/R/... lines add outputs to the same
                            // assignment instead of creating new ones. For example, LD a / ST b /
                            // ST c gives one assignment a → b, c.
                            IBoxTreeAssign assign = current as IBoxTreeAssign;
                            if (assign == null)
                            {
                                assign = new BoxTreeAssign { RValue = current };
                                current = assign;
                            }                            

                            // The operand is cloned, so changing its flags does not alter the IL
                            // line it came from. Edge/reset/jump/return flags are cleared first,
                            // then set again from this line's operator alone.
                            IOperand output = (IOperand)((GenericObject)ilstmt.Operand).Clone();
                            IFlags2 outputFlags = (IFlags2)output.Flags;
                            outputFlags.Ftrig = false;
                            outputFlags.Rtrig = false;
                            outputFlags.Reset = false;
                            outputFlags.Jump = false;
                            outputFlags.Return = false;

                            if (strOper == "S")
                            {
                                outputFlags.Set2 = true;
                            }
                            else if (strOper == "R")
                            {
                                outputFlags.Reset = true;
                            }
                            else if (strOper == "STN")
                            {
                                outputFlags.Negation2 = true;
                            }
                            else if (strOper == "JMP" || strOper == "JMPC" || strOper == "JMPCN")
                            {
                                outputFlags.Jump = true;
                                outputFlags.Negation2 = (strOper == "JMPCN");
                            }
                            else if (strOper == "RET" || strOper == "RETC" || strOper == "RETCN")
                            {
                                outputFlags.Return = true;
                                outputFlags.Negation2 = (strOper == "RETCN");
                            }
                            
                            assign.Outputs.AppendOutputItem(output);
                        }
                        else if (strOper == "CAL")
                        {
                            if (current != null)
                            {
                                AppendTree(current);
                            }

                            IBoxTreeBox boxCall = new BoxTreeBox();                            

                            // The part before the last dot is kept as the type name used for the
                            // signature lookup. For example, "FB1.M" gives "FB1", and with no dot
                            // the whole operand is used.
                            string strTypeUpperCase = ilstmt.Operand.OperandExpr.ToUpperInvariant();
                            int iDotPos = strTypeUpperCase.LastIndexOf('.');
                            if (iDotPos != -1)
                                strTypeUpperCase = strTypeUpperCase.Substring(0, iDotPos);

                            boxCall.BoxType = ilstmt.Operand.Type;
                            // An empty operand type marks a statement call, and a type equal to
                            // that prefix marks a method call. In both cases the operand text
                            // becomes the box type and no instance is set. Any other type is an
                            // instance call on that operand.
                            if (ilstmt.Operand.Type.Length == 0)
                            {
                                boxCall.Instance.OperandExpr = null;
                                boxCall.BoxType = ilstmt.Operand.OperandExpr;
                                boxCall.CallType = Operator.StatementCallNode;
                                boxCall.Id = ilstmt.Operand.Id;
                            }
                            else if (ilstmt.Operand.Type == strTypeUpperCase)
                            {
                                boxCall.Instance.OperandExpr = null;
                                boxCall.BoxType = ilstmt.Operand.OperandExpr;
                                boxCall.CallType = Operator.MethodCallNode;
                                boxCall.Id = ilstmt.Operand.Id;
                            }
                            else
                            {
                                boxCall.Instance.OperandExpr = ilstmt.Operand.OperandExpr;                                
                                boxCall.Instance.Comment = ilstmt.Operand.Comment;
                                boxCall.CallType = Operator.ExpressionCallNode;                                
                                boxCall.Instance.Id = ilstmt.Operand.Id;
                            }

                            IPreCompileContext preCompContext;
                            APEnvironment.LanguageModelMgr.FindSignature(guidObject, out preCompContext);
                            if (preCompContext != null)
                            {
                                IPrecompileScope scope = preCompContext.CreatePrecompileScope(Guid.Empty);
                                IIdentifierInfo[] tempIdInfoArray = preCompContext.GetIdentifierInfo(guidObject, strTypeUpperCase);
                                // Parameter slots are prefilled from the signature only when the
                                // name resolves to a derived type. Otherwise the box starts with
                                // no parameters, and later ":=" / "=>" lines add them one by one.
                                if (tempIdInfoArray != null && tempIdInfoArray.Length > 0 && tempIdInfoArray[0].Type != null && tempIdInfoArray[0].Type.Class == TypeClass.Derivative)
                                {
                                    ISignature tempsign = scope.FindSignatureGlobal(tempIdInfoArray[0].Type.ToString().ToUpperInvariant());
                                    if (tempsign != null)
                                    {
                                        if (boxCall.CallType == Operator.ExpressionCallNode)
                                        {
                                            if (tempsign.POUType == Operator.ExpressionCallNode)
                                            {
                                                // When the signature itself is an expression call
                                                // and the operand has a dot, it is split: the
                                                // instance keeps the part before the dot, the box
                                                // type gains the suffix, and the call is treated as
                                                // a statement call.
                                                if (iDotPos != -1)
                                                {
                                                    boxCall.Instance.OperandExpr = ilstmt.Operand.OperandExpr.Substring(0, iDotPos);
                                                    boxCall.BoxType += ilstmt.Operand.OperandExpr.Substring(iDotPos);
                                                    boxCall.CallType = Operator.StatementCallNode;
                                                }
                                            }
                                        }
                                        IVariable[] tempinputArray = tempsign.AllInputs;
                                        IVariable[] tempoutputArray = tempsign.Outputs;
                                                                                
                                        // Every input and output parameter gets an empty operand.
                                        // The ":=" and "=>" lines that follow replace them by
                                        // parameter position.
                                        for (int j = 0; j < tempinputArray.Length; j++)
                                        {
                                            IVariable var = (IVariable)tempinputArray[j];
                                            boxCall.InputParams.AppendParam(var.OrgName, var.Type.ToString());
                                            BoxTreeOperand op = new BoxTreeOperand();
                                            op.Operand.OperandExpr = "";
                                            boxCall.AppendInputItem(op);
                                        }
                                        for (int j = 0; j < tempoutputArray.Length; j++)
                                        {
                                            IVariable var = (IVariable)tempoutputArray[j];
                                            boxCall.OutputParams.AppendParam(var.OrgName, var.Type.ToString());
                                            IOperand op = new Operand();
                                            op.OperandExpr = "";
                                            boxCall.Outputs.AppendOutputItem(op);
                                        }
                                    }
                                }
                            }
                            
                            current = boxCall;
                        }
                        else if (ilstmt.PreFix == ":=")
                        {
                            IBoxTreeBox call = current as IBoxTreeBox;
                            if (call != null)
                            {
                                IBoxTreeOperand inop = new BoxTreeOperand();
                                inop.Operand.OperandExpr = ilstmt.Operand.OperandExpr;
                                inop.Operand.Comment = ilstmt.Operand.Comment;                                

                                string[] names = call.InputParams.Names;
                                // In these parameter lines the operator field holds the parameter
                                // name, already trimmed and uppercased, so it is compared against
                                // the uppercased formal names.
                                string strNameDot = strOper;
                                bool bFound = false;
                                for (int j = 0; j < names.Length; j++)
                                {
                                    if (names[j].ToUpperInvariant() == strNameDot)
                                    {
                                        call.SetInputTree(j, inop);
                                        bFound = true;
                                        break;
                                    }
                                }

                                // A parameter that is not in the signature is added as BOOL. EN
                                // goes in front of the others; everything else is appended.
                                if (!bFound)
                                {
                                    if (strOper == "EN")
                                    {
                                        call.InputParams.InsertParam(0, "EN", "BOOL");
                                        call.InsertInputItem(0, inop);
                                    }
                                    else
                                    {
                                        call.InputParams.AppendParam(strOper, "BOOL");
                                        call.AppendInputItem(inop);
                                    }
                                }

                            }
                            else
                            {
                                // A parameter assignment with no box being built cannot be placed,
                                // so the whole rebuild is abandoned.
                                error = true;
                                break;
                            }
                        }
                        else if (ilstmt.PreFix == "=>")
                        {
                            IBoxTreeBox call = current as IBoxTreeBox;
                            if (call != null)
                            {
                                IOperand outop = new Operand();
                                outop.OperandExpr = ilstmt.Operand.OperandExpr;
                                outop.Comment = ilstmt.Operand.Comment;

                                string[] names = call.OutputParams.Names;
                                string strNameDot = strOper;
                                bool bFound = false;
                                for (int j = 0; j < names.Length; j++)
                                {
                                    if (names[j].ToUpperInvariant() == strNameDot)
                                    {
                                        // The output at the matching position is replaced: the new
                                        // one is inserted at j and the old one, now at j+1, is
                                        // removed, so the output count stays the same.
                                        call.Outputs.InsertOutputItem(j, outop);
                                        call.Outputs.RemoveOutputItem(j + 1);
                                        bFound = true;
                                        break;
                                    }
                                }

                                if (!bFound)
                                {
                                    call.OutputParams.AppendParam(strOper, "BOOL");
                                    call.Outputs.AppendOutputItem(outop);
                                }

                            }
                            else
                            {
                                error = true;
                                break;
                            }
                        }
                        else if (ilstmt.PreFix == ")")
                        {
                            // A closing parenthesis finishes the nested expression. It becomes the
                            // next input of the box that was put aside at the matching "(", and
                            // that box becomes current again. An unmatched ")" ends the rebuild
                            // with an error.
                            int iSize = interruptedBoxcalls.Count;
                            if (iSize > 0)
                            {
                                IBoxTreeBox boxTempTreeBox = interruptedBoxcalls[iSize - 1];
                                if (boxTempTreeBox != null)
                                {
                                    boxTempTreeBox.AppendInputItem(current);
                                    current = boxTempTreeBox;
                                }
                                else
                                {
                                    current = null;
                                    error = true;
                                    break;
                                }
                                interruptedBoxcalls.RemoveAt(iSize - 1);
                            }
                            else
                            {
                                error = true;
                                break;
                            }
                        }
                        else if (strOper == String.Empty)
                        {
                            // An IL line with no operator adds one more positional input to the
                            // box currently being built. It is an error when no box is open.
                            IBoxTreeBox call = current as IBoxTreeBox;
                            if (call != null)
                            {
                                IBoxTree param = GetOperand(ilstmt.Operand, iStartIndex);
                                call.AppendInputItem(param);
                            }
                            else
                            {
                                error = true;
                                break;
                            }
                        }
                        else if (strOper != null && strOper.Length > 0)
                        {                            
                            IBoxTreeBox boxTreeBox = new BoxTreeBox();
                            boxTreeBox.Id = ilstmt.Id;

                            bool negated = false;
                            bool bFirstOper = false;

                            if (current==null)
                                bFirstOper = true;

                            boxTreeBox.BoxType = strOper;
                            string strOperTrim = strOper.ToUpperInvariant().Trim();
                            // ANDN/ORN/XORN become plain AND/OR/XOR boxes, and the negation is
                            // placed on this line's operand.
                            if (strOperTrim == "ANDN")
                            {
                                negated = true;
                                boxTreeBox.BoxType = "AND";
                            }
                            else if (strOperTrim == "ORN")
                            {
                                negated = true;
                                boxTreeBox.BoxType = "OR";
                            }
                            else if (strOperTrim == "XORN")
                            {
                                negated = true;
                                boxTreeBox.BoxType = "XOR";
                            }

                            boxTreeBox.Instance.OperandExpr = null;
                            
                            // The value built so far becomes the box's first input, so LD a / AND
                            // b gives AND(a, b).
                            if (current!=null)
                                boxTreeBox.AppendInputItem(current);

                            IPreCompileContext preCompContext;
                            APEnvironment.LanguageModelMgr.FindSignature(guidObject, out preCompContext);
                            if (preCompContext != null)
                            {
                                IPrecompileScope scope = preCompContext.CreatePrecompileScope(Guid.Empty);
                                IIdentifierInfo[] tempIdInfoArray = preCompContext.GetIdentifierInfo(guidObject, strOper);
                                if (tempIdInfoArray != null && tempIdInfoArray.Length > 0 && tempIdInfoArray[0].Signature != null)
                                {
                                    // Parameter lists are filled in only for functions and
                                    // operators. The first output gets an empty name when it is
                                    // named after the box itself, which is the function's return
                                    // value.
                                    if (tempIdInfoArray[0].Signature.POUType == Operator.FunctionCallNode || tempIdInfoArray[0].Signature.POUType == Operator.OperatorCallNode)
                                    {                                        
                                        ISignature tempsign = tempIdInfoArray[0].Signature;
                                        boxTreeBox.CallType = tempsign.POUType;
                                        IVariable[] tempinputArray = tempsign.Inputs;
                                        IVariable[] tempoutputArray = tempsign.Outputs;

                                        for (int j = 0; j < tempinputArray.Length; j++)
                                        {
                                            IVariable var = (IVariable)tempinputArray[j];
                                            boxTreeBox.InputParams.AppendParam(var.OrgName, var.Type.ToString());
                                        }
                                        for (int j = 0; j < tempoutputArray.Length; j++)
                                        {
                                            IVariable var = (IVariable)tempoutputArray[j];
                                            if ((j == 0) && (var.OrgName == boxTreeBox.BoxType))
                                            {
                                                boxTreeBox.OutputParams.AppendParam("", var.Type.ToString());
                                            }
                                            else
                                            {
                                                boxTreeBox.OutputParams.AppendParam(var.OrgName, var.Type.ToString());
                                            }
                                        }

                                        // When there are extra outputs, slot 0 (the return value)
                                        // stays null because it feeds the tree. Each further
                                        // output gets an empty operand to be filled in later.
                                        int iSize = boxTreeBox.OutputParams.Names.Length;
                                        if (iSize > 1)
                                        {
                                            boxTreeBox.Outputs.AppendOutputItem(null);
                                            for (int j = 1; j < iSize; j++)
                                            {
                                                IOperand op = new Operand();
                                                op.OperandExpr = "";
                                                boxTreeBox.Outputs.AppendOutputItem(op);
                                            }
                                        }
                                    }
                                }
                            }
                            

                            if (ilstmt.Operand.OperandExpr != null && ilstmt.Operand.OperandExpr.Trim() != "")
                            {
                                IBoxTree operand = GetOperand(ilstmt.Operand, iStartIndex);
                                ((IFlags2)operand.Flags).Negation2 = negated;
                                // With "(" the box is put on the stack and the bracketed operand
                                // becomes current. The box gets its input when the matching ")"
                                // arrives.
                                if (ilstmt.PreFix == "(")
                                {
                                    interruptedBoxcalls.Add(boxTreeBox);
                                    current = operand;
                                }
                                else
                                {
                                    boxTreeBox.AppendInputItem(operand);                                    
                                    current = boxTreeBox;
                                }
                            }
                            else
                            {
                                current = boxTreeBox;
                            }                           

                            // A first operator with no loaded value should give a box with no
                            // inputs. Any inputs here mean the IL cannot be shown as a box, so the
                            // rebuild is abandoned. The single & evaluates both operands, which
                            // makes no difference for these bools.
                            if (boxTreeBox.InputItemList.Length != 0 & bFirstOper)
                            {
                                error = true;
                                break;
                            }
                        }
                        // After an instance or method call is closed, earlier rebuilt assignments
                        // to "inst.param" are folded into the call's inputs. Boxes whose outputs
                        // feed those inputs are then nested into the call.
                        if (ilstmt.PostFix == ")" || ilstmt.PostFix == "()")
                        {
                            IBoxTreeBox call = current as IBoxTreeBox;
                            if (call != null && call.Instance.OperandExpr!=null)
                            {
                                string strNameDot;
                                if (call.CallType == Operator.MethodCallNode)
                                    strNameDot = call.BoxType + ".";
                                else
                                    strNameDot = call.Instance.OperandExpr + ".";

                                string[] inNames = call.InputParams.Names;
                                // The scan runs backwards, so removing item j does not shift the
                                // indexes still to be visited. It never goes below iStartIndex, so
                                // the original FBD trees are not touched.
                                for (int j = _networkItems.Count - 1; j >= iStartIndex; j--)
                                {
                                    bool bErased = false;
                                    IBoxTreeAssign assign = GetTree(j) as IBoxTreeAssign;
                                    if (assign != null)
                                    {
                                        IOperand[] outputs = assign.Outputs.List;

                                        if (outputs.Length == 1)
                                        {
                                            string strOutVar = outputs[0].OperandExpr.ToUpperInvariant();
                                            for (int k = 0; k < inNames.Length; k++)
                                            {
                                                if ((strNameDot + inNames[k]).ToUpperInvariant() == strOutVar)
                                                {
                                                    call.SetInputTree(k, assign.RValue);
                                                    RemoveNetworkItem(j);
                                                    bErased = true;
                                                    break;
                                                }
                                            }
                                            if (!bErased)
                                            {
                                                // An assignment to "inst.x" where x is not a known
                                                // input still belongs to this call. It is added as a
                                                // new leading input named x. Only the first such
                                                // assignment is taken, because of the break.
                                                if (strOutVar.IndexOf(strNameDot.ToUpperInvariant()) == 0)
                                                {
                                                    call.InsertInputItem(0, assign.RValue);
                                                    RemoveNetworkItem(j);
                                                    call.InputParams.InsertParam(0, strOutVar.Substring(strNameDot.Length), outputs[0].Type);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                
                                for (int j = _networkItems.Count - 1; j >= iStartIndex; j--)
                                {
                                    IBoxTreeBox boxCall = GetTree(j) as IBoxTreeBox;
                                    if (boxCall != null)
                                    {
                                        string[] outNames = boxCall.OutputParams.Names;
                                        string strNameDotBox;
                                        if (boxCall.CallType == Operator.MethodCallNode)
                                            strNameDotBox = boxCall.BoxType + ".";
                                        else
                                            strNameDotBox = boxCall.Instance.OperandExpr + ".";

                                        IBoxTree[] ins = call.InputItemList;
                                        for (int k = 0; k < ins.Length; k++)
                                        {
                                            if (ins[k] is IBoxTreeOperand && ((IBoxTreeOperand)ins[k]).Operand.OperandExpr != null)
                                                for (int l = 0; l < outNames.Length; l++)
                                                {
                                                    if (((IBoxTreeOperand)ins[k]).Operand.OperandExpr.ToUpperInvariant() == (strNameDotBox + outNames[l]).ToUpperInvariant())
                                                    {
                                                        // The producing box is placed as this input, and its
                                                        // matching output slot is cleared, because the value
                                                        // now flows through the tree. The box's own
                                                        // top-level entry is removed.
                                                        call.SetInputTree(k, boxCall);
                                                        boxCall.Outputs.InsertOutputItem(l, null);
                                                        boxCall.Outputs.RemoveOutputItem(l + 1);
                                                        RemoveNetworkItem(j);
                                                        break;
                                                    }
                                                }
                                        }
                                    }
                                }
                            }
                        }
                        // Ends the line loop. The inner breaks only leave the if-chain or the
                        // parameter loops.
                        if (error)
                            break;
                    }
                }
                
                LStringBuilder sb = new LStringBuilder();
                GetImplementationSnippetFromIL(sb, true, true);
                // The IL text is generated once more, and any occurrence of "error" in the output
                // counts as a failed conversion. The check is a plain substring search, so the
                // word "error" anywhere in the generated text (for example inside an identifier)
                // also rejects the conversion.
                if (sb.ToString().Contains("error"))
                {
                    error = true;
                }
                // The last open tree is appended only when nothing failed. On error it would just
                // be removed again by the RemoveRange below.
                if (current != null && !error)
                {
                    AppendTree(current);
                }
                if (error)
                {
                    // On failure, drop only the partially rebuilt trees. The original FBD from
                    // index 0 to iStartIndex stays, and the network remains in IL view.
                    _networkItems.RemoveRange(iStartIndex, _networkItems.Count - iStartIndex);                    
                }
                else
                {
                    // On success, the original trees in front of iStartIndex are removed, so only
                    // the rebuilt ones remain. Both views are then marked as matching.
                    _networkItems.RemoveRange(0, iStartIndex);
                    _bILActive = false;
                    _bFBDValid2 = _bILValid2 = true;
                }
            }            
        }
        #endregion

        /// <summary>
        /// Gets the string representation of this network.
        /// </summary>
        /// <param name="stringBuilder">the string builder to be filled</param>
        /// <param name="bPositionPragmas"></param>
        /// <param name="bImplicitVars"></param>
        public void GetImplementationSnippetFromIL(LStringBuilder stringBuilder, bool bPositionPragmas, bool bImplicitVars)
        {
            GetImplementationSnippetFromIL(stringBuilder, -1, bPositionPragmas, bImplicitVars);
        }

        /// <summary>
        /// Gets the string representation of this network.
        /// </summary>
        /// <param name="stringBuilder">the string builder to be filled</param>
        /// <param name="iLineNum"></param>
        /// <param name="bPositionPragmas"></param>
        /// <param name="bImplicitVars"></param>
        public void GetImplementationSnippetFromIL(LStringBuilder stringBuilder, int iLineNum, bool bPositionPragmas, bool bImplicitVars)
        {
            ILLanguageSnippetProvider provider = new ILLanguageSnippetProvider(stringBuilder, this, _implObj, bPositionPragmas, bImplicitVars);
            provider.StopLine = iLineNum;
            provider.GenerateSnippet();
        }

        [DefaultSerialization("ILLines"), StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255"), DefaultDuplication(DuplicationMethod.Generic)]
        LList<IILStatement> _ilLines = new LList<IILStatement>();
        
        [DefaultSerialization("Comment"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        string _stComment = "";
        
        [DefaultSerialization("Title"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        string _stTitle = "";

        [DefaultSerialization("Label"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.None)]
        string _stLabel = "";
        
        [DefaultSerialization("NetworkItems"), StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255"), DefaultDuplication(DuplicationMethod.Generic)]
        LList<object> _networkItems = new LList<object>();
        
        [DefaultSerialization("Connectors"), StorageVersion("3.4.1.0"), StorageSaveAsNonGenericCollection("3.4.1.0-3.5.0.255"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Generic)]
        LList<IOperand> _connectors = new LList<IOperand>();

        /// <summary>
        /// Initializes a new instance of the Network class.
        /// </summary>
        public Network()
        {

        }

        /// <summary>
        /// Initializes a new instance of the Network class with a given title, comment, label, out-commented flag, boxtree array.
        /// </summary>
        /// <param name="title">the title of the network</param>
        /// <param name="comment">a comment concerning the network</param>
        /// <param name="label">the label of the network</param>
        /// <param name="outCommented">indicates whether the network is out-commented</param>
        /// <param name="trees">an array of box trees, representing the content of the network</param>
        public Network(string title, string comment, string label, bool outCommented, IBoxTree[] trees)
        {
            // Null texts are stored as empty strings, so the properties never return null when the
            // object is built this way. The setters can still store null.
            _stTitle = title != null ? title : String.Empty;
            _stComment = comment != null ? comment : String.Empty;
            _stLabel = label != null ? label : String.Empty;
            _bOutCommented = outCommented;            
            _networkItems.AddRange(trees);
            // Trees supplied from outside have no matching IL lines yet.
            InvalidateIL();            
        }

        #region Properties and Methods
        /// <summary>
        /// Gets or sets the parent implementation object of this network. Null in case of standalone networks.
        /// </summary>
        public INWLImplementationObject ImplObj
        {
            get { return _implObj; }
            set { _implObj = value; }
        }

        /// <summary>
        /// Gets or sets a string representation of a possible comment for the network.
        /// </summary>
        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        /// <summary>
        /// Gets or sets a string representation of a possible title for the network.
        /// </summary>
        public string Title
        {
            get { return _stTitle; }
            set { _stTitle = value; }
        }

        /// <summary>
        /// Gets or sets the string representation of the label.
        /// </summary>
        public string Label
        {
            get { return _stLabel; }
            set { _stLabel = value; }
        }

        /// <summary>
        /// Gets or sets whether this network is out-commented.
        /// </summary>
        public bool OutCommented
        {
            get { return _bOutCommented; }
            set { _bOutCommented = value; }
        }

        /// <summary>
        /// Gets the number of (sub)networks contained in this network.
        /// </summary>
        public int NetworkItemCount
        {
            get { return _networkItems.Count; }
        }

        /// <summary>
        /// Gets the i-th tree of this network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the desired tree.</param>
        /// <returns>an IBoxTree instance representing the desired network.</returns>
        public IBoxTree GetTree(int i)
        { 
            // An empty network returns null for any index. Otherwise the index must be in range,
            // and a split-point entry also gives null.
            if (_networkItems.Count == 0)
            {
                return null;
            }
            return _networkItems[i] as IBoxTree; 
        }

        /// <summary>
        /// Sets the i-th tree of this network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the tree.</param>
        /// <param name="ibt">an IBoxTree instance, representing the new tree.</param>
        public void SetTree(int i, IBoxTree ibt) 
        {
            _networkItems[i] = ibt;
            InvalidateIL();            
        }

        /// <summary>
        /// Gets the operand that a splitpoint represents.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the splitpoint</param>
        /// <returns>an IOperand instance</returns>
        public IOperand GetSplitPoint(int i)
        {
            return _networkItems[i] as IOperand;
        }

        /// <summary>
        /// Sets the i-th splitpoint of this network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the splitpoint.</param>
        /// <param name="iop">an IOperand instance, which is the new operand of the splitpoint at position i.</param>
        public void SetSplitPoint(int i, IOperand iop) 
        {
            _networkItems[i] = iop;
            InvalidateIL();
        }

        /// <summary>
        /// Appends a new box tree at the end of the network.
        /// </summary>
        /// <param name="ibt">an IBoxTree instance, which is to be appended at the end of the network.</param>
        public void AppendTree(IBoxTree ibt) 
        {
            
            _networkItems.Add(ibt);
            InvalidateIL();
        }

        /// <summary>
        /// Inserts a new box tree at position i of the network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the tree to be inserted.</param>
        /// <param name="ibt">an IBoxTree instance, which is to be inserted at the network, the element at position i will be shifted.</param>
        public void InsertTree(int i, IBoxTree ibt) 
        {
            _networkItems.Insert(i, ibt); 
            InvalidateIL();            
        }

        /// <summary>
        /// Appends a new boxTree splitpoint at the end of the network.
        /// </summary>
        /// <param name="iop">an IOperand instance, which is to be appended at the end of the network.</param>
        public void AppendSplitPoint(IOperand iop)
        {
            _networkItems.Add(iop);
            InvalidateIL();
        }

        /// <summary>
        /// Inserts a new boxtree splitpoint at position i of the network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the tree to be inserted.</param>
        /// <param name="iop">an IOperand instance, which is to be inserted at the network, the element at position i will be shifted.</param>
        public void InsertSplitPoint(int i, IOperand iop)
        {
            _networkItems.Insert(i, iop);
            InvalidateIL();
        }

        /// <summary>
        /// Removes the network or splitpoint item at position i from this network. Invalidates the serialized network.
        /// </summary>
        /// <param name="i">a number from 0 to NetworkItemCount-1, indicating the position of the tree to be removed.</param>
        public void RemoveNetworkItem(int i)
        {
            _networkItems.RemoveAt(i);
            InvalidateIL();
        }

        /// <summary>
        /// Invalidates the IL representation of the network.
        /// </summary>
        void InvalidateIL()
        {
            // Only the IL side is marked stale. An edit to the trees leaves the FBD valid flag as
            // it was.
            _bILValid2 = false;
        }

        /// <summary>
        /// Gets the offset of the code generated for the box with the specified unique id.
        /// (The offset of the code generated for this network when compiled from the free code area)
        /// </summary>
        /// <param name="id">The id of the box to get the code offset for.</param>
        /// <returns>Offset in the generated code.</returns>
        public int GetCodeOffsetById(long id)
        {
            // This always returns 0, whatever the id.
            return 0;
        }

        /// <summary>
        /// Determines the set of documented nodes that represent the code location given by Offset.
        /// </summary>
        /// <param name="iOffset">The offset of the code. 0 normally refers to the beginning of the network.</param>
        /// <returns>An array of nodeIds that are related to thegiven offset.
        /// If not exists an empty array is returned.</returns>
        public long[] GetIdSetByCodeOffset(int iOffset)
        {
            LList<long> liNode = new LList<long>();
            LStringBuilder builder = new LStringBuilder();

            // The stripped title is computed and never used.
            if (this.Title.Length > 3 && this.Title.Substring(0, 3) == "@@@")
            {
                string title = this.Title.Substring(3);
            }

            // The label is written into the builder first, so offsets count from the start of the
            // generated text. The colon is added only when the label scans as exactly one
            // identifier.
            if (Label != null && Label != "")
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(Label, false, false, false, false);
                builder.Append(Label);
                IToken token;
                if (TokenType.Identifier == scanner.GetNext(out token))
                {
                    if (TokenType.EOF == scanner.GetNext(out token))
                    {
                        builder.Append(":");
                    }
                }
                builder.Append("\r\n");
            }
            for (int i = 0; i < NetworkItemCount; i++)
            {
                IBoxTree tree = GetTree(i);
                if (tree!=null)
                {
                    // Once some ids have been found, later trees are still generated, but without
                    // collecting ids. Only the first tree that matches the offset supplies the
                    // result.
                    if (liNode.Count>0)
                        new NWLLanguageSnippetProvider(builder, tree, null, -1, _implObj, true, true, true, true, false, false);
                    else
                        new NWLLanguageSnippetProvider(builder, tree, liNode, iOffset, _implObj, true, true, true, true, false, false);
                }
            }


            return liNode.ToArray();
        }

        /// <summary>
        /// Finds the item in this network whose id is the given id.
        /// </summary>
        /// <param name="id">The id of the item</param>
        /// <returns>The found interface, null if it is nod found</returns>
        public INWLItem GetItemById(Int64 id)
        {
            NWLItemFinder finder = new NWLItemFinder(id);
            this.Accept(new NWLItemVisitor(finder));
            return finder.Item;
        }

        /// <summary>
        /// Sets an IStatement expression to the startposition (0) of the network.  
        /// </summary>
        /// <param name="state">an IStatement expression</param>
        public bool SetStatement(IStatement state, Guid guidObject)
        {
            NetworkBuilder networkBuilder = new NetworkBuilder(guidObject);
            state.AcceptVisitor(networkBuilder);
            
            if (networkBuilder.GetTree() == null)
            {
                this.Normalize();
                return false;
            }

            BoxTreeDependencyChecker boxTreeDependencyChecker = new BoxTreeDependencyChecker();
            int iLastInsertedBox = -1;
            networkBuilder.GetTree().Visit(boxTreeDependencyChecker);

            // If the new tree does not depend on intermediate results, it is inserted in front of
            // the first split point. Otherwise it goes at the end.
            if (!boxTreeDependencyChecker.UseIntermediateResults)
            {
                for (int i = 0; i < this.NetworkItemCount; i++)
                {
                    if (this.GetSplitPoint(i) != null)
                    {
                        iLastInsertedBox = i;
                        break;
                    }
                }
            }

            if (iLastInsertedBox == -1)
            {
                this.AppendTree(networkBuilder.GetTree());
            }
            else
            {
                this.InsertTree(iLastInsertedBox, networkBuilder.GetTree());
            }

            IBoxTreeAssign boxTreeAssign = networkBuilder.GetTree() as IBoxTreeAssign;
            if (boxTreeAssign != null)
            {
                string output = boxTreeAssign.Outputs.List[0].OperandExpr;
                // An output named underscore, a letter, then a digit (for example "_a1") is an
                // intermediate result. A split point holding that name is placed just after the
                // new tree. The name must be at least 3 characters long.
                if (output.Length > 2 && output[0] == '_')
                {
                    if ((output[1] >= 'A' && output[1] <= 'Z') || (output[1] >= 'a' && output[1] <= 'z'))
                    {
                        if (output[2] >= '0' && output[2] <= '9')
                        {
                            Operand operand = new Operand();
                            operand.OperandExpr = boxTreeAssign.Outputs.List[0].OperandExpr;
                            if (iLastInsertedBox == -1)
                            {
                                this.AppendSplitPoint(operand);
                            }
                            else
                            {
                                this.InsertSplitPoint(iLastInsertedBox + 1, operand);
                            }
                        }
                    }
                }
            }

            Normalize();
            return true;
        }

        /// <summary>
        /// Looks up the IBoxTree structure whose output is the parameter IOperand.
        /// </summary>
        /// <param name="iop">the wanted IOperand</param>
        /// <param name="iStartIndex">max value for networkItem iterator</param>
        /// <returns>a possibly complete boxTree structure</returns>
        IBoxTree GetOperand(IOperand iop, int iStartIndex)
        {
            if (iop != null && iop.OperandExpr != null)
            {
                // Only trees rebuilt in this pass (from iStartIndex on) are searched, so the
                // original trees kept at the front are never taken.
                for (int i = iStartIndex; i < this.NetworkItemCount; i++)
                {
                    IBoxTreeBox boxCall = this.GetTree(i) as IBoxTreeBox;
                    if (boxCall != null && (boxCall.CallType == Operator.MethodCallNode || boxCall.Instance.OperandExpr != null))
                    {
                        string[] outNames = boxCall.OutputParams.Names;
                        string strNameDot;
                        if (boxCall.CallType == Operator.MethodCallNode)
                            strNameDot = boxCall.BoxType.ToUpperInvariant() + ".";
                        else
                            strNameDot = boxCall.Instance.OperandExpr.ToUpperInvariant() + ".";
                        for (int j = 0; j < outNames.Length; j++)
                        {
                            // A read of "inst.out" takes the producing box itself as the operand.
                            // Its output slot is cleared and the box's top-level entry is removed,
                            // so the box is nested rather than listed twice.
                            if (iop.OperandExpr.ToUpperInvariant() == strNameDot + outNames[j].ToUpperInvariant())
                            {
                                boxCall.Outputs.InsertOutputItem(j, null);
                                boxCall.Outputs.RemoveOutputItem(j + 1);
                                this.RemoveNetworkItem(i);
                                return boxCall;
                            }
                        }
                        // A read of "inst.x" where x is not a known output of the box adds x as a
                        // new first output of that box. The box is then nested, just as for a
                        // known output.
                        if (iop.OperandExpr.ToUpperInvariant().IndexOf(strNameDot) == 0)
                        {
                            boxCall.OutputParams.InsertParam(0, iop.OperandExpr.Substring(strNameDot.Length), iop.Type);
                            boxCall.Outputs.InsertOutputItem(0, null);
                            this.RemoveNetworkItem(i);
                            return boxCall;
                        }
                    }
                }
                BoxTreeOperand op = new BoxTreeOperand();
                op.Operand.OperandExpr = iop.OperandExpr;
                op.Operand.Comment = iop.Comment;
                return op;
            }

            // A missing operand, or one with no expression, becomes "???" so the tree still has a
            // leaf.
            BoxTreeOperand result = new BoxTreeOperand();
            result.Operand.OperandExpr = "???";
            return result;
        }

        /// <summary>
        /// Optimizes the structure of the network.
        /// </summary>
        void Normalize()
        {
            // Remove last assignment if it is inlined
            if (this.NetworkItemCount == 0)
            {
                return;
            }
            // When the last item only copies a box output such as "inst.Q" into a variable, the
            // variable is written straight into that output slot and the copy is removed.
            // Normalize then returns at once, without running the later passes.
            IBoxTreeAssign assign = this.GetTree(this.NetworkItemCount - 1) as IBoxTreeAssign;
            if (assign != null)
            {
                IBoxTreeOperand op = assign.RValue as IBoxTreeOperand;
                if (op != null)
                {
                    for (int i = 0; i < this.NetworkItemCount; i++)
                    {
                        IBoxTreeBox tempBox = this.GetTree(i) as IBoxTreeBox;
                        if (tempBox == null)
                        {
                            IBoxTreeAssign tempAssign = this.GetTree(i) as IBoxTreeAssign;
                            if (tempAssign != null)
                                tempBox = tempAssign.RValue as IBoxTreeBox;
                        }

                        if (tempBox != null && tempBox.Instance != null && tempBox.Instance.OperandExpr != null && tempBox.OutputParams.Names.Length != 0)
                        {
                            string[] names = tempBox.OutputParams.Names;
                            for (int j = 0; j < names.Length; j++)
                            {
                                if ((tempBox.Instance.OperandExpr + "." + names[j]).ToUpperInvariant() == op.Operand.OperandExpr.ToUpperInvariant() &&
                                    tempBox.Outputs.List.Length > j && tempBox.Outputs.List[j] != null)
                                {
                                    tempBox.Outputs.List[j].OperandExpr = assign.Outputs.List[0].OperandExpr;
                                    this.RemoveNetworkItem(this.NetworkItemCount - 1);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            LList<string> outputValues = new LList<string>();
            for (int i = 0; i < NetworkItemCount; i++)
            {
                IBoxTreeBox boxTreeBox = GetTree(i) as IBoxTreeBox;
                if (boxTreeBox != null && boxTreeBox.Instance != null && boxTreeBox.Instance.OperandExpr != null && boxTreeBox.OutputParams.Names.Length != 0)
                {
                    // For each box with an instance, the uppercased name of its first output is
                    // recorded at the same index as the tree; all other entries are null. The
                    // optimizer uses this list to look up values produced earlier.
                    outputValues.Add((boxTreeBox.Instance.OperandExpr + "." + boxTreeBox.OutputParams.Names[0]).ToUpperInvariant());
                }
                else
                {
                    outputValues.Add(null);
                }
                if (GetTree(i) != null)
                {
                    // The optimizer may remove items from the network. The index is moved back by
                    // the number removed, so the loop neither skips nor re-reads entries.
                    int orig = NetworkItemCount;

                    BoxTreeOptimizer visitor = new BoxTreeOptimizer(outputValues, this);
                    GetTree(i).Visit(visitor);

                    int newItems = orig - NetworkItemCount;
                    i -= newItems;
                    
                }
            }

            // Running backwards keeps indexes valid while removing. A split point is kept only
            // when some earlier assignment's first output after a leading jump has the same name;
            // otherwise it is dropped.
            for (int i = NetworkItemCount - 1; i >= 0; i--)
            {
                IOperand splitOperand = GetSplitPoint(i);
                if (splitOperand!=null)
                {
                    bool bResult = false;
                    for (int j = i - 1; j >= 0; --j)
                    {
                        IBoxTreeAssign tempAssign = this.GetTree(j) as IBoxTreeAssign;
                        if (tempAssign != null)
                        {
                            IOperand[] outputOperArray = tempAssign.Outputs.List;
                            // A leading jump output is skipped.
                            int iJmp = 0;
                            if ((outputOperArray.Length != 0) && (outputOperArray[0] != null && outputOperArray[0].Flags.Jump))
                                iJmp++;

                            if ((outputOperArray.Length > iJmp) && (outputOperArray[iJmp] != null && outputOperArray[iJmp].OperandExpr == splitOperand.OperandExpr))
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                    if (!bResult)
                    {
                        this.RemoveNetworkItem(i);
                    }
                }
            }
            
        }

        /// <summary>
        /// Determines the set of documented nodes that represent the code location given by Offset. Overloaded version for Project Level Cross Reference.
        /// </summary>
        /// <param name="inwlitem">INWLItem</param>
        /// <param name="iOffset">The offset of the code. 0 normally refers to the beginning of the network.</param>
        /// <returns>An array of nodeIds that are related to thegiven offset.
        /// If not exists an empty array is returned.</returns>
        public long[] GetIdSetByCodeOffset(INWLItem inwlitem, int iOffset)
        {
            LList<long> liNode = new LList<long>();
            LStringBuilder builder = new LStringBuilder();
            IOperand OutPut = null;

            if (this.Title.Length > 3 && this.Title.Substring(0, 3) == "@@@")
            {
                string title = this.Title.Substring(3);
            }

            if (Label != null && Label != "")
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(Label, false, false, false, false);
                builder.Append(Label);
                IToken token;
                if (TokenType.Identifier == scanner.GetNext(out token))
                {
                    if (TokenType.EOF == scanner.GetNext(out token))
                    {
                        builder.Append(":");
                    }
                }
                builder.Append("\r\n");
            }
            if (inwlitem is INetwork)
            {
                // The loop bound comes from the passed network, but the trees are read from this
                // network, so both are expected to be the same object.
                for (int i = 0; i < (inwlitem as INetwork).NetworkItemCount; i++)
                {
                    IBoxTree tree = GetTree(i);
                    if (tree != null)
                    {
                        if (liNode.Count > 0)
                            new NWLLanguageSnippetProvider(builder, tree, null, -1, _implObj, true, true, true, true, false, false);
                        else
                            new NWLLanguageSnippetProvider(builder, tree, liNode, iOffset, _implObj, true, true, true, true, false, false);
                    }
                }
                return liNode.ToArray();
            }
            // For an assignment the id of its first output is returned; for any other item its own
            // id.
            if (inwlitem is IBoxTreeAssign)
            {
                if ((inwlitem as IBoxTreeAssign).Outputs.List.Length != 0)
                {
                    OutPut = (inwlitem as IBoxTreeAssign).Outputs.List[0];
                }
                if (OutPut != null)
                {
                    return new Int64[] { OutPut.Id };
                }
            }
            return new Int64[] { inwlitem.Id };
        }

        /// <summary>
        /// Accepts a NWL item visitor.
        /// </summary>
        /// <param name="visitor">visitor to visit this object</param>
        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Returns the string representation of this network.
        /// </summary>
        /// <returns>The string representation of this network.</returns>        
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (_stLabel?.Length >0)
            {
                builder.Append(":" + _stLabel + ": ");
            }
            if (this.NetworkItemCount == 1)
            {
                string str = this.GetTree(0).ToString();
                if (!str.StartsWith("-"))
                {
                    // A string that does not start with "-" is prefixed with a copy of itself, so
                    // "x" becomes "xx". Exactly one tree is expected here; GetTree(0) returning
                    // null, for a split point, would throw.
                    str = str.Insert(0, str);
                }
                builder.Append(str);
            }
            else if (this.NetworkItemCount > 1)
            {
                // Networks with more than one item show only a fixed text.
                builder.Append("Multiple subnetwork");
            }

            return builder.ToString();
        }
        #endregion
    }
}
