/*
 * Turns box trees into safety code by walking them depth first and writing one instruction stream
 * through SafetyCodeWriter. For every box, its inputs are visited before the instruction that
 * consumes them, so their values are loaded before the operator or call that uses them. Names and
 * constants are not written inline. They are turned into references by the string table writer and
 * the value table writer, and those references become instruction arguments. Alongside the
 * instructions, the element id table writer maps writer positions to item ids. The
 * StackPositionManager records which item produced each stack entry and which inputs feed each
 * box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Shared base for box tree code visitors. It holds the code writer and the variable
    /// declaration table that subclasses emit into and resolve names against.
    /// </summary>
    abstract class AbstractSafetyCodeBoxTreeVisitor
    {
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected SafetyCodeWriter _scw;
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected ISafetyVarDeclObject _vardecls;

        public AbstractSafetyCodeBoxTreeVisitor( SafetyCodeWriter scw, ISafetyVarDeclObject vardecls )
        {
            this._scw = scw;
            this._vardecls = vardecls;
        }
        /// <summary>
        /// Linear scan for an exact, case-sensitive name match. It returns at the first hit and
        /// returns false for names that are absent or null.
        /// </summary>
        protected bool Lookup(string stVar)
        {
            for (int i = 0; i < _vardecls.TableEntries.Count; i++)
            {
                if (_vardecls.TableEntries[i].Name == stVar)
                {
                    return true;
                }
            }
            return false;
        }
    }

    class BoxTreeSafetyCodeDumper : AbstractSafetyCodeBoxTreeVisitor, IBoxTreeVisitor
    {

        SafetyStringTableWriter _sstw;
        SafetyValueTableWriter _svtw;
        SafetyElementIdTableWriter _seiw;
        StackPositionManager _spm;

        bool _bFunctionBlock = false;

        public BoxTreeSafetyCodeDumper(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, ISafetyVarDeclObject vardecls, SafetyElementIdTableWriter seiw, StackPositionManager spm, bool bFunctionBlock )
            : base( scw, vardecls )
        {
            this._sstw = sstw;
            this._svtw = svtw;
            this._seiw = seiw;
            this._spm = spm;
            this._bFunctionBlock = bFunctionBlock;
        }

        /// <summary>
        /// Falls back to SAFEBOOL and VAR scope when no entry matches. On a match it returns the
        /// type and scope of the first entry with that name.
        /// </summary>
        private bool Lookup(string stVar, out string stType, out string stScope)
        {
            stType = SafetyTypes.stSAFEBOOL;
            stScope = new SafetyScope2(ScopeBase2.VAR).ToString();

            for (int i = 0; i < _vardecls.TableEntries.Count; i++)
            {
                if (_vardecls.TableEntries[i].Name == stVar)
                {
                    stType = _vardecls.TableEntries[i].Type;
                    stScope = _vardecls.TableEntries[i].Scope;
                    return true;
                }
            }

            return false;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            string stType;
            string stScope;
            bool bFound = Lookup(ibto.Operand.OperandExpr, out stType, out stScope);

            // Both ids are recorded before anything is written. The box tree operand is mapped to
            // the current position and its inner operand to the next position, and this happens
            // even when an empty pin later emits no instruction.
            _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibto).Id);
            _seiw.AddElementId(_scw.Position + 1, (int)((INWLItem)ibto.Operand).Id);

            // There are three cases. A declared variable is loaded by name reference. A non-empty
            // undeclared expression is treated as a possible constant. An empty pin emits nothing.
            if (bFound && !(((ISafetyOperand)ibto.Operand).EmptyPin))
            {

                _scw.WriteCodeLine((int)SafetyOpCodes.LoadOpCode, _sstw.GetStringRef(ibto.Operand.OperandExpr));
                _spm.AddStackPos(((INWLItem)ibto.Operand).Id, ibto.Operand.OperandExpr);
                
            }
            else if (!(((ISafetyOperand)ibto.Operand).EmptyPin))
            {
                int iLength;
                int iDecimals;
                int iExponent;

                SafetyValueEncoder.DetermineConstant(ibto.Operand.OperandExpr, out iLength, out stType, out iDecimals, out iExponent);

                // When DetermineConstant returns "ILLEGAL" or an empty type, the expression is not
                // a recognized constant. It is then loaded by name, using the string reference
                // overload that takes true; otherwise LoadS loads a value table entry built from
                // the parsed length, decimals and exponent.
                if ("ILLEGAL" == stType || string.Empty == stType)
                {
                    _scw.WriteCodeLine((int)SafetyOpCodes.LoadOpCode, _sstw.GetStringRef(ibto.Operand.OperandExpr, true));                    
                    _spm.AddStackPos(((INWLItem)ibto.Operand).Id, ibto.Operand.OperandExpr);         
                }
                else
                {
                    _scw.WriteCodeLine((int)SafetyOpCodes.LoadSOpCode, _svtw.GetValueId(stType, iLength, iDecimals, iExponent));                    
                }

            }
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] ibtis = ibtb.InputItemList;

            // Handles conversion boxes named around "_TO_". For example, "INT_TO_DINT" gives
            // iIndex 3, input type "INT" and output type "DINT", where the output starts at iIndex
            // plus 4. If either side is not a known base type, a SafetyException is thrown.
            int iIndex = ibtb.BoxType.IndexOf("_TO_");

            if (iIndex >= 0)
            {
                string stInputType = ibtb.BoxType.Substring(0, iIndex);
                string stOutputType = ibtb.BoxType.Substring(iIndex + 4);

                CodeFormatBaseType inBase = SafetyTypes.ToBaseType(stInputType);
                CodeFormatBaseType outBase = SafetyTypes.ToBaseType(stOutputType);

                if (inBase != CodeFormatBaseType.UNKNOWN && outBase != CodeFormatBaseType.UNKNOWN)
                {
                    // Inputs are emitted first so their values are in place before the cast
                    // instruction that CreateConversion selects.
                    for (int i = 0; i < ibtis.Length; i++)
                    {
                        ibtis[i].Visit(this);
                        _spm.StoreInputExpression(ibtis[i], ibtb);
                    }

                    SafetyOpCodes eSafetyOpCode;
                    CodeFormatBaseType eInputs;
                    CodeFormatBaseType eResults;
                    _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                    SafetyOperators.CreateConversion(inBase, outBase, out eSafetyOpCode, out eInputs, out eResults);
                    _scw.WriteCastCodeLine((int)eSafetyOpCode, (int)eInputs, (int)eResults);
                }
                else
                {
                    throw new SafetyException();
                }
            }
            else if ("SEL" == ibtb.BoxType)
            {
                // A SEL box emits all its inputs in order, then one SelOpCode with argument 0.
                for (int i = 0; i < ibtis.Length; i++)
                {
                    ibtis[i].Visit(this);
                    _spm.StoreInputExpression(ibtis[i], ibtb);
                }

                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                _scw.WriteCodeLine((int)SafetyOpCodes.SelOpCode, 0);
            }
            else if ("MUX" == ibtb.BoxType)
            {
                // A MUX box starts by loading the DINT constant 0. It then emits the selector
                // (input 0), and after each further input it writes a MuxOpCode carrying that
                // input's zero-based position. The final MuxSel argument is the number of value
                // inputs minus one. For example, a selector plus two values gives Mux 0, Mux 1,
                // MuxSel 1. ibtis must hold at least one element.
                _scw.WriteCodeLine((int)SafetyOpCodes.LoadSOpCode, _svtw.GetValueId("0", SafetyTypes.stSAFEDINT));

                ibtis[0].Visit(this);
                _spm.StoreInputExpression(ibtis[0], ibtb);
                for (int i = 1; i < ibtis.Length; i++)
                {
                    ibtis[i].Visit(this);                    
                    _scw.WriteCodeLine((int)SafetyOpCodes.MuxOpCode, i - 1);
                    _spm.StoreInputExpression(ibtis[i], ibtb);
                }
                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                _scw.WriteCodeLine((int)SafetyOpCodes.MuxSelOpCode, ibtis.Length - 2);
            }
            else if ( SafetyCodeWriterHelper.IsComparisonOperatorCode( ibtb.BoxType ) )
            {

                // A comparison emits all inputs, then a single operator instruction with argument
                // 0. Only eOp is used.
                SafetyOpCodes eOp, eInputs;
                SafetyCodeWriterHelper.GetOpCode( ibtb.BoxType, out eOp, out eInputs );
                Debug.Assert( ibtis.Length != 0, "Inputs missing" );
                                

                for (int i = 0; i < ibtis.Length; i++)
                {
                    ibtis[i].Visit(this);
                    _spm.StoreInputExpression(ibtis[i], ibtb);
                }
                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                _scw.WriteCodeLine( (int)eOp, 0 );
            }
            else if ( SafetyCodeWriterHelper.IsOtherOperatorCode( ibtb.BoxType ) )
            {
                // Other operators are chained. The operator follows the second input with argument
                // 0, and follows every later input with argument 0x00010000. For example, three
                // inputs give in0, in1, op 0, in2, op 0x00010000. The element id goes on the last
                // operator written.
                SafetyOpCodes eOp = SafetyOpCodes.AndOpCode;
                SafetyOpCodes eInputs = SafetyOpCodes.AndOpCode;

                SafetyCodeWriterHelper.GetOpCode( ibtb.BoxType, out eOp, out eInputs );
                Debug.Assert( ibtis.Length != 0, "Inputs missing" );

                ibtis[0].Visit(this);
                _spm.StoreInputExpression(ibtis[0], ibtb);

                // With exactly one input, the loop below does not run, so the box's id and its
                // single operator instruction are written here.
                if (ibtis.Length == 1)
                {
                    _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                    _scw.WriteCodeLine((int)eOp, 0);
                }

                for (int i = 1; i < ibtis.Length; i++)
                {
                    ibtis[i].Visit(this);
                    _spm.StoreInputExpression(ibtis[i], ibtb);

                    if ( i == (ibtis.Length - 1))
                    {
                        _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                    }

                    if (1 == i)
                    {
                        _scw.WriteCodeLine((int)eOp, 0);
                    }
                    else
                    {
                        _scw.WriteCodeLine((int)eOp, 0x00010000);
                    }
                }
            }
            else if (null != ibtb.Instance && null != ibtb.Instance.OperandExpr)
            {
                //load instance
                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                // An instance call starts with LDINST. Each input is then stored into
                // "instance.parameter", the call is made, the outputs are read back, and GINST
                // ends the sequence.
                _scw.WriteCodeLine((int)SafetyOpCodes.LDINSTOpCode, 0);

                //write inputvariables
                string[] stPNames = ibtb.InputParams.Names;
                // Inputs with no parameter names are rejected. Otherwise stPNames is indexed by
                // the input position, so it needs at least as many names as there are inputs.
                if (stPNames.Length == 0 && ibtis.Length >0)
                {
                    throw new SafetyException(StringsSafety.NoInsertionOfFBWith0Inputs);
                }
                for ( int i = 0; i < ibtis.Length; i++ )
                {
                    string fbInput = ibtb.Instance.OperandExpr + "." + stPNames[i];

                    ibtis[i].Visit(this);

                    Debug.Assert(i < stPNames.Length);
                    // An unconnected input (empty pin) initializes the parameter with Init. Any
                    // other input assigns the value just emitted to the parameter and records a
                    // stack position under the instance id.
                    if (ibtis[i] is IBoxTreeOperand && ((ISafetyOperand)((IBoxTreeOperand)ibtis[i]).Operand).EmptyPin)
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.InitOpCode, _sstw.GetStringRef(fbInput, true));
                    }
                    else
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.AssignOpCode, _sstw.GetStringRef(fbInput, true));
                        _spm.AddStackPos(((INWLItem)ibtb.Instance).Id);
                        
                    }
                }

                //call
                _seiw.AddElementId(_scw.Position + 1, (int)((INWLItem)ibtb.Instance).Id);                
                // The instance id is recorded one position past the current one, and the
                // instruction at the current position is the Call. The LoadIns written next
                // carries the box type name.
                _scw.WriteCodeLine((int)SafetyOpCodes.CallOpCode, _sstw.GetStringRef(ibtb.Instance.OperandExpr));
                _scw.WriteCodeLine((int)SafetyOpCodes.LoadInsOpCode, _sstw.GetStringRef(ibtb.BoxType));
                string[] stONames = ibtb.OutputParams.Names;
                IOperand[] outputOperands = ibtb.Outputs.List;

                //load outputvariables
                for (int i = 0; i < outputOperands.Length; i++)
                {
                    // Each output is handled in one of three ways. A missing operand loads the
                    // parameter and records the stack position under the instance id. An empty pin
                    // writes Init for the parameter. A connected operand loads the parameter and
                    // then assigns it to the operand's expression, with stack positions recorded
                    // under the operand's id.
                    string fbOutput = ibtb.Instance.OperandExpr + "." + stONames[i];

                  
                    Debug.Assert(i < stONames.Length);
                    if (null == outputOperands[i])
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.LoadOpCode, _sstw.GetStringRef(fbOutput, true));
                        _spm.AddStackPos(((INWLItem)ibtb.Instance).Id);                        
                    }
                    else if (((ISafetyOperand)outputOperands[i]).EmptyPin)
                    {
                        _seiw.AddElementId(_scw.Position, (int)((INWLItem)outputOperands[i]).Id);
                        _scw.WriteCodeLine((int)SafetyOpCodes.InitOpCode, _sstw.GetStringRef(fbOutput, true));
                    }
                    else
                    {
                        _seiw.AddElementId(_scw.Position, (int)((INWLItem)outputOperands[i]).Id);
                        _scw.WriteCodeLine((int)SafetyOpCodes.LoadOpCode, _sstw.GetStringRef(fbOutput, true));

                        _spm.AddStackPos((int)((INWLItem)outputOperands[i]).Id);
                        //assign
                        _seiw.AddElementId(_scw.Position, (int)((INWLItem)outputOperands[i]).Id);
                        _scw.WriteCodeLine((int)SafetyOpCodes.AssignOpCode, _sstw.GetStringRef(outputOperands[i].OperandExpr));
                        _spm.AddStackPos((int)((INWLItem)outputOperands[i]).Id);                        
                    }                    
                }

                //enable flow                
                _scw.WriteCodeLine((int)SafetyOpCodes.GINSTOpCode, 0);

            }
            else
            {
                // Any other box becomes a CallS. Its argument packs the input count into the high
                // 16 bits and the box name's string reference into the low 16 bits. For example, 2
                // inputs with reference 5 give 0x00020005, and references above 0xFFFF lose their
                // upper bits to the mask.
                int iVersion = 0;
                for (int i = 0; i < ibtis.Length; i++)
                {
                    ibtis[i].Visit(this);
                    _spm.StoreInputExpression(ibtis[i], ibtb);
                }
                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibtb).Id);
                iVersion = (ibtis.Length << 16) | (_sstw.GetStringRef(ibtb.BoxType) & 0xffff);
                _scw.WriteCodeLine((int)SafetyOpCodes.CallSOpCode, iVersion);
            }

        }

        /// <summary>
        /// The right-hand value is emitted once, before any outputs. For each output, its id is
        /// mapped one position past the current one, then one instruction is written. It is a Jmp
        /// to the label when the Jump flag is set, a Ret when the Return flag is set, and otherwise
        /// a Store to the operand's name with a stack position recorded.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
                IOperand[] outputOperands = ibta.Outputs.List;

                ibta.RValue.Visit(this);

                _seiw.AddElementId(_scw.Position, (int)((INWLItem)ibta).Id);
                    
                for ( int i = 0; i < outputOperands.Length; i++ )
                {                   
                    _seiw.AddElementId(_scw.Position + 1, (int)((INWLItem)outputOperands[i]).Id);

                    if (outputOperands[i].Flags.Jump)
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.JmpOpCode, _sstw.GetStringRef(outputOperands[i].OperandExpr));
                    }
                    else if (outputOperands[i].Flags.Return)
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.RetOpCode, 0);
                    }
                    else
                    {
                        _scw.WriteCodeLine((int)SafetyOpCodes.StoreOpCode, _sstw.GetStringRef(outputOperands[i].OperandExpr));
                        _spm.AddStackPos(((INWLItem)outputOperands[i]).Id);
                    }
                }
        }
    }
}
