/*
 * Checks a stream of stack-machine instructions for one code object, one instruction per call of
 * InternalCheckInstruction. The constructor caches that object's type, code level, string table
 * and value table. Each opcode case pops its operands from the operand stack with the inherited
 * Pop helpers, checks types and level restrictions, reports errors, and pushes a result operand
 * through OnPush. Variable access, assignment, calls, jumps, labels and network boundaries are
 * passed to the virtual On… hooks of the base classes. A derived class such as InstructionChecker
 * supplies the reporter and context.
 */
using System;
using MD = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.MetaData;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.StaticChecking;
using IDBC = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.IDetailsBearerContainer;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
  /// <summary>Klasse für zentrale Befehlsabarbeitung und Operandenkontrolle</summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal abstract class AbstractInstructionChecker : AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity
  {
    //---------------------------------------------------------------------------

    private SafetyObjectType _otype;
    /// <summary>
    /// Code level of the checked object; most operators are limited through CheckNotInBasic with
    /// it, and the OR case compares it with Basic directly.
    /// </summary>
    private SafetyCodeLevel _olevel;

    /// <summary>
    /// Resolves an instruction's OpArg into a name: a declaration, label, called POU, or rejected
    /// operator.
    /// </summary>
    private IStringTable _stringtab;  
    /// <summary>
    /// Holds the literals that PushVal refers to by OpArg.
    /// </summary>
    private IValueTable _valtab;

    //---------------------------------------------------------------------------

    internal AbstractInstructionChecker(CheckerParams conf, AbstractObjectProvider oproContext) : base(conf)
    {
      // Metadata and tables are read once here, so one checker instance serves exactly one code
      // object.
      ICodeObject iprog = oproContext.PObject;
      _otype = iprog.ObjectMetaInfo.Type;
      _olevel = iprog.ObjectMetaInfo.Level;

      _stringtab = iprog.StringTable;
      _valtab = iprog.ValueTable;
    }//internal AbstractInstructionChecker(CheckerParams conf, AbstractObjectProvider oproContext)

    #region Auflösung der Befehle

    /// <summary>Checks a single instruction and passes it to the event handlers</summary>
    protected void InternalCheckInstruction(InstructionCursor icur, DeclarationCursor dcurAttributed, Reporter rep)
    {
      // The cursor doubles as the position provider that is attached to pushed operands and to
      // error reports.
      Instruction instr = icur.PInstruction;
      IPositionProvider ppInstr = icur;

      // View-only instructions have no stack effect. This test runs before the OutCommented one,
      // so such an instruction goes to OnNop even if it is also commented out.
      if(instr.ViewOnlySpecial)
      {
        OnNop();
        return;
      }

      // Commented-out instructions skip every operand check. A commented network head still raises
      // OnNetworkBoundary, so boundary handling in derived classes sees every network.
      if (instr.OutCommented)
      {
        if (instr.UncommentedOpcode == SafetyOpCodes.NetworkHead)
          OnNetworkBoundary(icur);
        else 
          OnNop();

        // Nothing is popped or pushed for commented instructions, so the stack is the same as
        // before them.
        return;
      }

      #region Regular Safety instructions

      // Operands are popped in reverse order of pushing: for binary operators the right operand is
      // on top and is popped first.
      switch (instr.Opcode)
      {
        #region ErrOp opcode
        // A rejected operator is reported by its name from the string table. It then still
        // consumes ErrOpArity operands and pushes one result typed UnresolvedVarRef. For example,
        // arity 2 means two pops and one push, the same net effect as a valid binary operator, so
        // later instructions see a consistent stack.
        case SafetyOpCodes.ErrOp:
        {
          // OpArg of ErrOp is a string-table index of the operator's name.
          string stErrop = _stringtab.GetString(instr.OpArg);
          InstructionError("L40_OpXNotAllowed", stErrop);
          
          //remove the operands of the invalid operator from the stack
          for (int nErrorArity = instr.ErrOpArity; nErrorArity > 0; nErrorArity--)
            PopAnyValue(stErrop);

          //push result with unresolved type
          OnPush(new OperatorOperand(ppInstr, instr.Opcode, stErrop, TypeClass.UnresolvedVarRef));

          break;
        }
        #endregion
        #region EmptyPin opcode
        // An unconnected pin of a block call. In the output phase the named declaration must be
        // readable as CallOutPin. In the input phase it is registered as an input with a null
        // operand and no access check.
        case SafetyOpCodes.EmptyPin:
        {
          // Checked first, so an empty pin outside a call is reported before the phase query.
          CheckInsideFbcall();

          if (FbcallIsOutputAccessPhase())
          {
            AbstractDeclarationProvider dpro = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);

            //consider var_inout indirections/ elementary
            dpro = OnReferencing(dpro, true);

            // A null result means the lookup already reported its error; AssertAlreadyNotOk
            // confirms the reporter holds an error rather than letting the case pass silently.
            if (dpro == null)//GetDeclarationInObject reported error
              AssertAlreadyNotOk();
            else
            {
              string errkey;
              // ReadableByScope fills errkey with the message key that is reported when access is
              // EForbidden.
              if (RestrictAccess.ReadableByScope(ReadType.CallOutPin, dpro, out errkey) == Access.EForbidden)
                UserError(ppInstr, errkey, dpro.PCompoElementRef, dpro.PDisplayElementOf);
            }
          }
          else
          {
            // The lookup result is not null-checked here; FbcallAddInput receives it as it is.
            AbstractDeclarationProvider dproEmpty = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);
            
            //no access checks for an empty input
            FbcallAddInput(dproEmpty, null);
          }

          break;
        }
        #endregion
        #region CallBegin opcode
        // CallBegin and CallEnd bracket a block call; the phase queries used by EmptyPin, PushVar
        // and PopVar depend on this bracketing.
        case SafetyOpCodes.CallBegin:
        {
          OnFbcallBegin();
          break;
        }
        #endregion
        #region CallEnd opcode
        case SafetyOpCodes.CallEnd:
        {
          OnFbcallEnd();
          break;
        }
        #endregion
        #region EndOfCode opcode
        // End of code first closes the last network and only then ends the section; the reverse
        // order would end the section with a network still open.
        case SafetyOpCodes.EndOfCode:
        {
          OnNetworkBoundary(icur);
          OnEndSection();
          break;
        }
        #endregion
        #region NetworkHead opcode
        case SafetyOpCodes.NetworkHead:
        {
          OnNetworkBoundary(icur);
          break;
        }
        #endregion
        #region JMP/RET opcodes
        // A label gets a fresh declaration cursor and a cursor looking back from the current
        // instruction.
        case SafetyOpCodes.Label:
        {
          OnLabeling(instr.OpArg, _stringtab, rep, dcurAttributed.GetNew(), icur.GetLookback());
          break;
        }
        // Both forms pop one boolean condition. Only CondJump passes the string table, so its
        // OpArg is resolved as a label name; CondReturn passes null because it has no target
        // label.
        case SafetyOpCodes.CondReturn:
        case SafetyOpCodes.CondJump:
        {
          // Conditional jumps and returns are rejected at Basic level before the condition is
          // popped.
          CheckNotInBasic(_olevel, Phrases._conditional_jumpret_, "I77_bas_CondJumpRetNotAllowed");

          IOperand opLeft = PopAnyBoolean(Phrases._conditional_jumpret_, "I80c_CondJumpRetNotPossibleOnTypeY");
          
          if (instr.Opcode == SafetyOpCodes.CondJump)
            OnJumping(instr.OpArg, _stringtab, rep, icur.GetLookahead());
          else
            OnJumping(instr.OpArg, null, rep, icur.GetLookahead());

          // The condition is pushed back with use mode UnuseableUsedJumpRet instead of being
          // discarded.
          RePush(OpUse.UnuseableUsedJumpRet, opLeft);
          
          break;
        }
        #endregion
        #region PushVal opcode
        // The literal is checked for legality at this code level before it is pushed.
        case SafetyOpCodes.PushVal:
        {
          Checker.CheckCodeLitvalLegalAndAllowed(_olevel, instr.OpArg, _valtab, rep, ppInstr);

          OnPush(new ValOperand(ppInstr, _valtab, instr.OpArg));
          break;
        }
        #endregion
        #region PushAdr opcode
        // Unlike PushVar, the operand is created with the address flag true, uses
        // ReadType.OperandTree, is passed to OnAddressing instead of OnReading, and never does a
        // pin check in OnReferencing.
        case SafetyOpCodes.PushAdr:
        {
          AbstractDeclarationProvider dpro = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);

          //consider var_inout indirections/ elementary
          dpro = OnReferencing(dpro, false);
          
          VarOperand varopretto = new VarOperand(ppInstr, ReadType.OperandTree, true, dpro, _stringtab, instr.OpArg);

          OnAddressing(_olevel, varopretto);
          OnPush(varopretto);

          break;
        }
        #endregion
        #region PushVar opcode
        // The phase is read once and used both as OnReferencing's pin-check flag and to choose the
        // read type: CopyVarOutputPin inside a call's output phase, OperandTree otherwise.
        case SafetyOpCodes.PushVar:
        {          
          bool bCallerOutput = FbcallIsOutputAccessPhase();

          AbstractDeclarationProvider dpro = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);

          //consider var_inout indirections/ elementary
          dpro = OnReferencing(dpro, bCallerOutput);

          VarOperand varop = new VarOperand(ppInstr, bCallerOutput ? ReadType.CopyVarOutputPin : ReadType.OperandTree, false, dpro, _stringtab, instr.OpArg);

          OnReading(_olevel, varop);
          OnPush(varop);

          break;
        }
        #endregion
        #region CopyVar opcode
        // The assigned value is popped, checked against the resolved target in OnAssigning, then
        // pushed back as UseableOptUse, so it stays on the stack for later instructions.
        case SafetyOpCodes.CopyVar:
        {
          IOperand opRight = PopAnyValue(Phrases._variable_assignment_);

          AbstractDeclarationProvider dpro = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);

          //consider var_inout indirections/ elementary
          dpro = OnReferencing(dpro, false);

          OnAssigning(_olevel, AssignType.ToNormalTarget, dpro, opRight);

          RePush(OpUse.UseableOptUse, opRight);

          break;
        }
        #endregion
        #region PopVar opcode
        // Assigns the popped value to a pin. In the output phase it is a normal assignment to the
        // named target; in the input phase the declaration and value are registered as a call
        // input. The phrase for error messages is chosen before popping.
        case SafetyOpCodes.PopVar:
        {
          CheckInsideFbcall();

          string stFbcallAs;
          if (FbcallIsOutputAccessPhase())
            stFbcallAs = Phrases._output_assignment_;
          else
            stFbcallAs = Phrases._input_assignment_;

          IOperand opRight = PopAnyValue(stFbcallAs);
          
          AbstractDeclarationProvider dpro = GetDeclarationInObject(instr.OpArg, _stringtab, rep, dcurAttributed);
          
          if (FbcallIsOutputAccessPhase())
          {
            //consider var_inout indirections/ elementary 
            dpro = OnReferencing(dpro, false);

            OnAssigning(_olevel, AssignType.ToNormalTarget, dpro, opRight);
          }
          else
            FbcallAddInput(dpro, opRight);
          break;
        }
        #endregion
        #region CallPou opcode
        // The callee instance reference must be on top of the stack; OpArg names the POU that is
        // called.
        case SafetyOpCodes.CallPou:
        {
          //CallPou = fbinstTgt is on top
          string stPou = _stringtab.GetString(instr.OpArg);
          
          VarOperand opCallee = PopFbinstRef(Encode.FbcallCalleeNotVar, "I61_LMMCalleeXInvalidType", "I57_CannotCallNestedInstanceX");
          
          OnCalling(_olevel, opCallee, stPou, this);
          
          break;
        }
        #endregion
        #region Not opcode
        // NOT is rejected at Basic level. Its result keeps the safety class of its single operand
        // through SafetyGenericBool.
        case SafetyOpCodes.IecNot:
        {
          CheckNotInBasic(_olevel, "NOT", "L41_bas_NoOpX_OnlyAndOr");
          
          IOperand opLeft = PopAnyBoolean("NOT", "I43a_LMMOperationXNotPossibleOnTypeY");

          TypeClass tcOp = Typeclasses.SafetyGenericBool(opLeft.PTypeclass);

          OnPush(new OperatorOperand(ppInstr, instr, tcOp));
          break;
        }
        #endregion
        #region And, Or, Xor opcodes
        // AND is allowed at every level. The result class is the left class if it is safe, else
        // the right class if safe, else the left class. So BOOL AND SAFEBOOL yields the right
        // operand's SAFEBOOL, then normalized to a boolean class.
        case SafetyOpCodes.IecAnd:
        {
          IOperand opRight = PopAnyBoolean("AND", "I43a_LMMOperationXNotPossibleOnTypeY");
          IOperand opLeft = PopAnyBoolean("AND", "I43a_LMMOperationXNotPossibleOnTypeY");

          CheckCommonInputTypes(opLeft, opRight, "I43c_MixingInputTypesXAndYInOperatorZ", "AND");

          //a safe operand determines the result
          TypeClass tcOp = FlowRules.PlcopenConfirmationAnd(opLeft.PTypeclass, opRight.PTypeclass);
          tcOp = Typeclasses.SafetyGenericBool(tcOp);

          OnPush(new OperatorOperand(ppInstr, instr, tcOp));
          break;
        }
        // OR is allowed at Basic level only when both inputs share SAFEBOOL; any other common type
        // there is an error, but a result is still pushed.
        case SafetyOpCodes.IecOr:
        {
          IOperand opRight = PopAnyBoolean("OR", "I43a_LMMOperationXNotPossibleOnTypeY");
          IOperand opLeft = PopAnyBoolean("OR", "I43a_LMMOperationXNotPossibleOnTypeY");

          TypeClass tcCommon = CheckCommonInputTypes(opLeft, opRight, "I43c_MixingInputTypesXAndYInOperatorZ", "OR");

          if (_olevel == SafetyCodeLevel.Basic && (tcCommon != TypeClass.SAFEBOOL))
            rep.UserError(ppInstr, "I44_bas_OnlyOrOfSafebool");

          TypeClass tcOp = Typeclasses.SafetyGenericBool(tcCommon);
          OnPush(new OperatorOperand(ppInstr, instr, tcOp));
          break;
        }
        // XOR is rejected at Basic level and in its extended form, then treated like OR without
        // the Basic restriction.
        case SafetyOpCodes.IecXor:
        {
          CheckNotInBasic(_olevel, "XOR", "L41_bas_NoOpX_OnlyAndOr");
          CheckNotOpExtension(instr.OpIsExtended,"XOR");

          IOperand opRight = PopAnyBoolean("XOR", "I43a_LMMOperationXNotPossibleOnTypeY");
          IOperand opLeft = PopAnyBoolean("XOR", "I43a_LMMOperationXNotPossibleOnTypeY");

          TypeClass tcCommon = CheckCommonInputTypes(opLeft, opRight, "I43c_MixingInputTypesXAndYInOperatorZ", "XOR");

          TypeClass tcOp = Typeclasses.SafetyGenericBool(tcCommon);
          OnPush(new OperatorOperand(ppInstr, instr, tcOp));
          break;
        }
        #endregion
        #region Add, Sub, Mul, Div opcode
        // The operator name is the opcode name without its first three characters, upper-cased:
        // IecMul gives MUL. Sub and Div reject the extended form. Add and Sub need a common input
        // type, while Mul and Div go through CheckCommonTypesOrTimeLHS. The result has the common
        // type, not a boolean class.
        case SafetyOpCodes.IecAdd:
        case SafetyOpCodes.IecSub:
        case SafetyOpCodes.IecMul:
        case SafetyOpCodes.IecDiv:
        {
          //operator name from opcode name
          string stOp = instr.Opcode.ToString().Substring("Iec".Length).ToUpperInvariant();
          
          CheckNotInBasic(_olevel, stOp, "L41_bas_NoOpX_OnlyAndOr");

          if (instr.Opcode == SafetyOpCodes.IecSub || instr.Opcode == SafetyOpCodes.IecDiv)
            CheckNotOpExtension(instr.OpIsExtended, stOp);

          IOperand opRight = PopAnyMagnitude(stOp);
          IOperand opLeft = PopAnyMagnitude(stOp);
          TypeClass tcCommon;
          if (instr.Opcode == SafetyOpCodes.IecAdd || instr.Opcode == SafetyOpCodes.IecSub)
            tcCommon = CheckCommonInputTypes(opLeft, opRight, "I43c_MixingInputTypesXAndYInOperatorZ", stOp);
          else // for mult and div
            tcCommon = CheckCommonTypesOrTimeLHS(opLeft, opRight, stOp);
          OnPush(new OperatorOperand(ppInstr, instr.Opcode, stOp, tcCommon));
          break;
        }
        #endregion
        #region Sel opcode
        // The stack holds condition, first value, second value from bottom to top, so they are
        // popped in the reverse order. The result type combines the condition's class with the
        // common value type.
        case SafetyOpCodes.IecSel:
        {
          CheckNotInBasic(_olevel, "SEL", "L41_bas_NoOpX_OnlyAndOr");
          CheckNotOpExtension(instr.OpIsExtended,"SEL");

          IOperand opRight = PopAnyValue("SEL");
          IOperand opLeft = PopAnyValue("SEL");
          IOperand opCond = PopAnyBoolean("SEL", "I43a_LMMOperationXNotPossibleOnTypeY");

          TypeClass tcCommon = CheckCommonInputTypes(opLeft, opRight, "I43c_MixingInputTypesXAndYInOperatorZ", "SEL");
          tcCommon = Typeclasses.SafetyGeneric(opCond.PTypeclass, tcCommon);

          OnPush(new OperatorOperand(ppInstr, instr, tcCommon));
          break;
        }
        #endregion
        #region Mux opcodes
        // Each MuxIf pops one input value, the DINT selector and the partial result so far. It
        // then pushes the extended PartialMux and puts the selector back on top for the next MuxIf
        // or MuxEnd.
        case SafetyOpCodes.MuxIf:
        {
          IOperand opVar = PopAnyValue("MUX");
            
          IOperand opCond = PopTypeX(TypeClass.DINT, "MUX");
          IOperand opPartIn = PopMuxOutput("MUX");
            
          TypeClass tcCommon = CheckMuxSequence(opPartIn, instr.OpArg, opVar);
            
          OnPush(new PartialMux(ppInstr, tcCommon, instr.OpArg));
          RePush(OpUse.UseableOptUse, opCond);
          break;
        }
        // Only MuxEnd carries the Basic-level check. It pops the selector and the partial result
        // and pushes the completed MUX operand.
        case SafetyOpCodes.MuxEnd:
        {
          CheckNotInBasic(_olevel, "MUX", "L41_bas_NoOpX_OnlyAndOr");

          IOperand opCond = PopTypeX(TypeClass.DINT, "MUX");
          IOperand opPartOut = PopMuxOutput("MUX");
          
          TypeClass tcCommon = CheckMuxEnd(opPartOut, instr.OpArg);
            
          OnPush(new OperatorOperand(ppInstr, instr.Opcode, "MUX", tcCommon));
          break;
        }
        #endregion
        #region Cmp opcodes EQ,NE,LT,LE,GT,GE
        // The name is the upper-cased opcode name, so Le gives LE. EQ and NE accept any values,
        // while the ordering comparisons need magnitudes. The common-type check uses its own error
        // key and no operator name, and the result is boolean.
        case SafetyOpCodes.Eq:
        case SafetyOpCodes.Ne:
        case SafetyOpCodes.Lt:
        case SafetyOpCodes.Le:
        case SafetyOpCodes.Gt:
        case SafetyOpCodes.Ge:
        {
          string k_stCmpOpname = instr.Opcode.ToString().ToUpperInvariant();

          CheckNotInBasic(_olevel, k_stCmpOpname, "L41_bas_NoOpX_OnlyAndOr");
          CheckNotOpExtension(instr.OpIsExtended, k_stCmpOpname);

          IOperand opRight, opLeft;
          if ((instr.Opcode == SafetyOpCodes.Eq) || (instr.Opcode == SafetyOpCodes.Ne))
          {
            opRight = PopAnyValue(k_stCmpOpname);
            opLeft = PopAnyValue(k_stCmpOpname);
          }
          else//greater/less comparison
          {
            opRight = PopAnyMagnitude(k_stCmpOpname);
            opLeft = PopAnyMagnitude(k_stCmpOpname);
          }

          TypeClass tcCommon = CheckCommonInputTypes(opLeft, opRight, "I43b_LMMTypesXYNotComparable", null);

          TypeClass tcOp = Typeclasses.SafetyGenericBool(tcCommon);
          OnPush(new OperatorOperand(ppInstr, instr, tcOp));
          break;
        }
        #endregion
        #region Conversion opcodes
        // Conversions check their own type and level rules first. They pop one operand of the
        // instruction's input type, and the result takes the instruction's output type combined
        // with the operand's class.
        case SafetyOpCodes.ToBool:
        case SafetyOpCodes.NormVal:
        case SafetyOpCodes.ChkVal:
        {
          CheckNotBasicAndTypesOfConversionOp(_otype, _olevel, instr);
          
          IOperand opLeft = PopTypeX(instr.ConversionInType, instr.ConversionName);
          
          TypeClass tcOp = Typeclasses.SafetyGeneric(opLeft.PTypeclass, instr.ConversionOutType);
          OnPush(new OperatorOperand(ppInstr, instr.Opcode, instr.ConversionName, tcOp));
          break;
        }
        #endregion
        // Any opcode without a case here is an internal error, so each new opcode needs its own
        // case.
        default:
          throw new InternalLogicErrorException(CodesClass.Opcodes);
      }//switch (instr.Opcode)
      #endregion
    }//protected void InternalCheckInstruction(InstructionCursor icur, DeclarationCursor dcurAttributed, Reporter rep)

    #endregion Auflösung der Befehle
  }//abstract internal class AbstractInstructionChecker : AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity
}
