using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
  /// <summary>
  /// This class surpports the generation of x86_64 native machine code.
  /// </summary>
  public partial class Codex86_64_V351410 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9,
    ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3,
    ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
    #region AccessExpressionGeneration

    /// <summary>
    /// Generate code for a dereferenced access expression.
    /// </summary>
    /// <param name="deref">An access expression object of type DeRef.</param>
    /// <param name="nOffset">The offset of the accessed element.</param>
    /// <param name="indexinfo">The index informations of the access path.</param>
    /// <param name="ctype">Type of the accessed element</param>
    /// <param name="am">The access mode expression.</param>
    /// <returns></returns>
    /// <remarks>
    /// If Register of TopOfStack is not null it is intended as base register.
    /// If register is null the base address is on the stack.
    /// The method has to allocate registers. The register with the resulting value is
    /// intended to be returned in the Register of TopOfStack.
    /// </remarks>
    public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
    {
      Register tmpIndexReg;
      int indexSize;
      HandleIndexPreLoad(indexinfo, am, out tmpIndexReg, out indexSize, true);

      PushAttributes();
      Adapter.Generate(deref.Base);
      Register addrReg = TopOfStack.Register;
      PopAttributes();

      if (am.GetAccessMode(AccessModeFlags.Address))
      {
        Register addrResult = m_cpu.AllocateRegister(false);
        m_cpu.CodeLoadAddress(addrReg, tmpIndexReg, nOffset, addrResult, indexSize);
        m_cpu.FreeRegister(addrReg);
        HandleIndexPostLoad(indexinfo, tmpIndexReg);
        TopOfStack.Register = addrResult;
        return true;
      }

      bool bReal = Adapter.IsReal(ctype.Class);
      if (am.GetAccessMode(AccessModeFlags.Read))
      {
        if (bReal && !bSSE2)
          m_cpu.CodeLoadFPU(ctype.Class, addrReg, tmpIndexReg, nOffset, indexSize);
        else
        {
          TopOfStack.Register = m_cpu.AllocateRegister(bReal);
          m_cpu.CodeLoad(ctype.Class, addrReg, tmpIndexReg, nOffset, TopOfStack.Register, indexSize);
        }
      }
      else
        if (am.GetAccessMode(AccessModeFlags.Write))
        {
          if (bReal && !bSSE2)
          {
            // On the x87 path, the value to store is on the FPU stack, so no general register may
            // be holding it.
            Assert(TopOfStack.Register == null, "Invalid register usage");
            m_cpu.CodeStoreFPU(ctype.Class, addrReg, tmpIndexReg, nOffset, indexSize, IsStatement());
          }
          else
          {
            m_cpu.CodeStore(ctype.Class, addrReg, tmpIndexReg, nOffset, TopOfStack.Register, indexSize);
          }
        }
        else
          if (am.GetAccessMode(AccessModeFlags.SetWrite) || am.GetAccessMode(AccessModeFlags.ResetWrite))
          {
            string stEnd = Adapter.MakeUniqueLabel("SETRESET_END");
            // A set or reset write only stores anything when the value on top of the stack is
            // nonzero. Otherwise execution jumps past the store.
            m_cpu.CodeJump(Operator.CmpEQ, ctype.Class, TopOfStack.Register, 0, stEnd);
            if (am.GetAccessMode(AccessModeFlags.SetWrite))
              m_cpu.CodeStore(ctype.Class, addrReg, tmpIndexReg, nOffset, TopOfStack.Register, indexSize);
            else
            {
              // A reset stores zero from a temporary register instead of the value itself, which
              // is nonzero at this point.
              Register tmpReg = m_cpu.AllocateRegister(false);
              m_cpu.CodeLoadConstant(0UL, tmpReg, TypeClass.TcInt32);
              m_cpu.CodeStore(ctype.Class, addrReg, tmpIndexReg, nOffset, tmpReg, indexSize);
              m_cpu.FreeRegister(tmpReg);
            }
            m_cpu.DefineLabel(stEnd);
          }
          else
            Assert(false, "AccessMode not defined!");

      HandleIndexPostLoad(indexinfo, tmpIndexReg);
      m_cpu.FreeRegister(addrReg);

      return true;
    }

    /// <summary>
    /// Generate code for Bit Access Operation.
    /// </summary>
    /// <param name="varexp">Code to access to the bit operation.</param>
    /// <param name="ctype">Type of the expression.</param>
    /// <param name="am">Expression which describes what the bit access should do.</param>
    /// <param name="nBitNr">Number of bit.</param>
    /// <remarks>
    /// The method reads and if needed writes the target bit.
    /// The method has to allocate registers. The register with the resulting value is
    /// intended to be returned in the Register of TopOfStack.
    /// </remarks>
    public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
    {
      Access nAccessMode = Access.Undefined;
      if (am.GetAccessMode(AccessModeFlags.SetWrite))
        nAccessMode = Access.SetWrite;
      else if (am.GetAccessMode(AccessModeFlags.ResetWrite))
        nAccessMode = Access.ResetWrite;
      else if (am.GetAccessMode(AccessModeFlags.Write))
        nAccessMode = Access.Write;
      else if (am.GetAccessMode(AccessModeFlags.Read))
        nAccessMode = Access.Read;
      else
        Assert(false, "Bit access mode?");

      Register rRes = null;
      if (nAccessMode == Access.SetWrite || nAccessMode == Access.ResetWrite || nAccessMode == Access.Write)
        rRes = TopOfStack.Register;

      // The bit is always accessed through the address of the containing expression, whatever the
      // requested mode is.
      OverwriteAccessMode(varexp, AccessModeFlags.Address);
      PushAttributes();
      Adapter.Generate(varexp);
      Register addrReg = TopOfStack.Register;
      PopAttributes();

      // For a read, the result reuses the address register, so it is not freed. For writes, the
      // address register is freed and the source value register is kept as the result.
      if (nAccessMode == Access.Read)
        rRes = addrReg;

      m_cpu.CodeBitAccess(rRes, addrReg, nAccessMode, nBitNr);

      if (nAccessMode == Access.SetWrite || nAccessMode == Access.ResetWrite || nAccessMode == Access.Write)
        m_cpu.FreeRegister(addrReg);

      TopOfStack.Register = rRes;
    }
    /// <summary>
    /// Gets the displacement on the stack where the stack pointer points to.
    /// </summary>
    public int StackDisplacement => 16;

    /// <summary>
    /// Gets the offset from the frame pointer at which parameters are stored on
    /// the stack
    /// </summary>
    public int ParameterDisplacement => 0;
    #endregion
    #region General Code Generation

    /// <summary>
    /// Generate a conditional jump from an expression
    /// </summary>
    /// <param name="exprCond">The condition expression.</param>
    /// <param name="stLabel">The target label.</param>
    private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
    {
      PushAttributes(true, stLabel, bJumpIfFalse);
      Adapter.Generate(exprCond);
      Register condReg = TopOfStack.Register;
      string usedLabel = TopOfStack.Label;
      PopAttributes();

      // A null label means the condition code already emitted its own jumps to stLabel, so no test
      // of the register is needed here.
      if (usedLabel == null)
        return;

      Assert(usedLabel == stLabel, "Label redefined");
      Assert(condReg != null, "Condition register not defined!");
      if (!bJumpIfFalse)
        m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, condReg, 0u, stLabel);
      else
        m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, condReg, 0u, stLabel);

      m_cpu.FreeRegister(condReg);
    }

    /// <summary>
    /// Generate short-circuit boolean expressions.
    /// </summary>
    /// <param name="op"></param>
    /// <param name="type"></param>
    /// <remarks>
    /// If the evaluation can not be compiled 'in place' we use conditional a jump
    /// to generate the shortcut evaluation.
    /// </remarks>
    private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
    {
      TypeClass rtype = type.Class;
      TypeClass ltype = op.Operands[0].Type.DeRefType.Class;
      TypeClass rightType = op.Operands[1].Type.DeRefType.Class;

      // Both operands and the result must be boolean or bit. Otherwise the jumps on zero or
      // nonzero would not express the logical operator.
      if ((rtype != TypeClass.TcBoolean && rtype != TypeClass.TcBit)
        || ((ltype != TypeClass.TcBoolean && ltype != TypeClass.TcBit)
          || (rightType != TypeClass.TcBoolean && rightType != TypeClass.TcBit)))
      {
        Assert(false, "Invalid type for short-circuit evaluation");
        return;
      }

      switch (op.Code)
      {
        case Operator.ShortCircuitOr:
          {
            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            var leftValue = TopOfStack.Register;
            PopAttributes();

            // In optimized mode, the outer conditional jump target is used directly and no boolean
            // value is produced. Both registers are freed and the register and label are cleared,
            // so the caller sees that the jumps were already emitted.
            bool bOptimize = TopOfStack.OptimizeJump;
            string end_or = Adapter.MakeUniqueLabel("ShortCircuit");
            if (bOptimize)
            {
              Assert(TopOfStack.Label != null, "Label not known");
              if (TopOfStack.JumpIfFalse)
                m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, leftValue, 0u, end_or);
              else
                m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, leftValue, 0u, TopOfStack.Label);
            }
            else
            {
              // If the left side is zero, the right side is evaluated. Otherwise the left value,
              // which is already true, is the result.
              m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, leftValue, 0u, end_or);
            }

            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            var rightValue = TopOfStack.Register;
            PopAttributes();

            if (bOptimize)
            {
              if (TopOfStack.JumpIfFalse)
              {
                m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, rightValue, 0u, TopOfStack.Label);
                m_cpu.DefineLabel(end_or);
              }
              else
                m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, rightValue, 0u, TopOfStack.Label);

              TopOfStack.Register = null;
              TopOfStack.Label = null;

              m_cpu.FreeRegister(leftValue);
              m_cpu.FreeRegister(rightValue);
              return;
            }

            // The right value overwrites the left register. If the jump was taken, leftValue still
            // holds the short-circuited result, so either way leftValue holds the final value.
            m_cpu.CodeMove(rightValue, leftValue, TypeClass.TcBoolean);
            m_cpu.DefineLabel(end_or);
            m_cpu.FreeRegister(rightValue);

            TopOfStack.Register = leftValue;

            return;
          }

        case Operator.ShortCircuitAnd:
          {
            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            var leftValue = TopOfStack.Register;
            PopAttributes();

            bool bOptimize = TopOfStack.OptimizeJump;
            string end_and = Adapter.MakeUniqueLabel("ShortCircuit");
            if (bOptimize)
            {
              Assert(TopOfStack.Label != null, "Label not known");
              if (TopOfStack.JumpIfFalse)
                m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, leftValue, 0u, TopOfStack.Label);
              else
                m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, leftValue, 0u, end_and);
            }
            else
            {
              // If the left side is nonzero, the right side is evaluated. Otherwise the false left
              // value is the result.
              m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, leftValue, 0u, end_and);
            }

            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            var rightValue = TopOfStack.Register;
            PopAttributes();

            if (bOptimize)
            {
              if (TopOfStack.JumpIfFalse)
                m_cpu.CodeJump(Operator.CmpEQ, TypeClass.TcBoolean, rightValue, 0u, TopOfStack.Label);
              else
              {
                m_cpu.CodeJump(Operator.CmpNZ, TypeClass.TcBoolean, rightValue, 0u, TopOfStack.Label);
                m_cpu.DefineLabel(end_and);
              }

              TopOfStack.Register = null;
              TopOfStack.Label = null;

              m_cpu.FreeRegister(leftValue);
              m_cpu.FreeRegister(rightValue);
              return;
            }

            m_cpu.CodeMove(rightValue, leftValue, TypeClass.TcBoolean);
            m_cpu.DefineLabel(end_and);
            m_cpu.FreeRegister(rightValue);

            TopOfStack.Register = leftValue;
            return;
          }

        default:
          {
            Assert(false, "Invalid operator for short-circuit evaluation");
            break;
          }
      }
    }

    /// <summary>
    /// Regularly a register is allocated at it is used but depending by the expression
    /// it could follow that a register is allocated but not used.
    /// Here we free the allocated register if there is one.
    /// </summary>
    private void FreeLeftOverRegister()
    {
      // This releases a register left behind by assignments that produce no value, so that the
      // parameter loops do not leak registers.
      if (TopOfStack.Register != null)
      {
        m_cpu.FreeRegister(TopOfStack.Register);
        TopOfStack.Register = null;
      }
    }

    private void AppendComment(string stComment)
    {
      m_cpu.AppendComment(stComment.Trim());
    }
    #endregion
    #region Opcode generation

    /// <summary>
    /// Generate code that assigns the instance or the fb instance expression to the
    /// local intermediate storage, if write access is needed - make sure not to generate "___res := ___this.value"
    /// if we need write access (eg. "___this.value := x" or "inout(___this.value)"))
    /// </summary>
    /// <param name="callinstexp"></param>
    public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
    {
      // With write access, the instance is taken from the register already on top of the stack, so
      // that the stored location is written to rather than a copy.
      if (callinstexp.WriteAccess)
      {
        Assert(TopOfStack.Register != null, "No register allocated");
        callinstexp.IntermediateValueLocation.ValueLocation = TopOfStack.Register;
      }
      else
      {
        Register tempReg;

        tempReg = m_cpu.AllocateRegister(false);

        // For a read, the stored location is copied into a fresh 64-bit register, so that freeing
        // the result does not free the stored location.
        m_cpu.CodeMove((Register)callinstexp.IntermediateValueLocation.ValueLocation,
          tempReg, TypeClass.TcUInt64);
        m_cpu.Assert(TopOfStack.Register == null, "Register already allocated");
        TopOfStack.Register = tempReg;
      }
    }

    public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype,
      IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
    {
      // Functions and indirect calls skip the instance assignment and the body pointer entirely.
      if (expInstanceAssignment == null || (calltype == KindOfCall.IndirectCall))
      {
        // functions have no instance and indirect calls are just jumps based on return value...
        // thus they don't need the body pointer
        GenerateCall(call, signToCall, calltype, expCallTarget);
        return;
      }

      if (m_bDisassemble)
      {
        String stCallExpression = call.ToString();
        AppendComment(stCallExpression);
      }

      string stEndLabel = null;
      if (call.Condition != null)
      {
        stEndLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.CallJumpOnFalse));
        // If the condition is false, the jump goes to stEndLabel, which is defined at the very
        // end, so the whole call is skipped.
        GenerateConditionalJump(call.Condition, stEndLabel, true);
      }

      bool bStatement = signToCall.GetFlag(SignatureFlag.IsStatement);

      bool bWithExceptionHandling = GenerateExceptionInfo(signToCall);

      bool platform86_64 = CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall);

      // before V3.5.10.60: lock register AX for external calls only (IsStatement(), because else in C):
      if (platform86_64 && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
        m_cpu.LockCPPParameterRegister();

      PushAttributes();
      Adapter.Generate(expInstanceAssignment);
      Register instanceValue = (Register)(((expInstanceAssignment.LValue as ICallInstanceExpression) ?? null).IntermediateValueLocation.ValueLocation);
      PopAttributes();

      // before V3.5.10.60: lock register AX for external calls only (IsStatement(), because else in C):
      if (platform86_64 && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
        m_cpu.UnlockCPPParameterRegister();

      switch (calltype)
      {
        case KindOfCall.DirectIECall:
        case KindOfCall.MethodCall:
        case KindOfCall.FBCall:
          {
            if (platform86_64)
            {
              Register regToPass = null;
              // The instance register is only passed to the external call under the same version
              // condition that locked the parameter register.
              if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
                regToPass = instanceValue;

              GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget,
                                           regToPass);
            }
            else
            {
              List<Register> parPassSpecialRegisters = null;
              int stackToFree = signToCall.Size;
              if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                parPassSpecialRegisters = m_cpu.PrepareCall(bStatement);

              int iRegCount = 0;
              if (bSSE2)
                iRegCount = m_cpu.RegMan.UsedXMMRegisterCount;
              else
                iRegCount = m_cpu.FPUEntries;

              int nBytesForXmmRegSave = 0;
              if (iRegCount > 0)
              {
                // Each saved float register takes an 8-byte slot, because every register is stored
                // as a 64-bit real.
                nBytesForXmmRegSave = iRegCount * 8;
                stackToFree += nBytesForXmmRegSave;
              }

              m_cpu.CodeAllocateStack(stackToFree);
              m_cpu.RecordCodeGenStack(nBytesForXmmRegSave);
              // The float registers are saved right after the signature's argument area, so with a
              // signature size of 24 and two live registers the slots are at offsets 24 and 32,
              // and 16 extra bytes are allocated.
              int nOffset = signToCall.Size; // start saving at end of signature
              if (bSSE2)
              {
                foreach (var reg in m_cpu.RegMan.XMMRegisters)
                  if (reg.Used)
                  {
                    m_cpu.CodeStore(TypeClass.TcReal64, m_cpu.StackPointer, null, nOffset, reg, -1);
                    nOffset += 8;
                  }
              }
              else
              {
                for (int i = 0; i < iRegCount; i++)
                {
                  m_cpu.CodeStoreFPU(TypeClass.TcReal64, m_cpu.StackPointer, null, nOffset, -1, true);
                  nOffset += 8;
                }
              }

              for (int par = 0; par < call.InputAssigns.Length; par++)
              {
                PushAttributes(true);
                Adapter.Generate(call.InputAssigns[par]);
                FreeLeftOverRegister();
                PopAttributes();
              }

              PushAttributes();
              Adapter.Generate(expCallTarget);
              Register targetAddrReg = TopOfStack.Register;
              PopAttributes();

              if (call is ICallExpression4)
                m_cpu.DefineBeforeCallBreakpoint((ICallExpression4)call);

              m_cpu.CodeCall(targetAddrReg, bStatement, bWithExceptionHandling);
              m_cpu.DefineBreakpoint(call);

              m_cpu.FreeRegister(targetAddrReg);

              if (iRegCount > 0)
              {
                if (bSSE2)
                {
                  // The SSE registers are reloaded from the same offsets and in the same order as
                  // when they were saved. This only holds while the set of used XMM registers has
                  // not changed across the call, which the assertion checks.
                  nOffset = signToCall.Size;
                  Assert(iRegCount == m_cpu.RegMan.UsedXMMRegisterCount, "SSE register not OK");
                  foreach (var reg in m_cpu.RegMan.XMMRegisters)
                    if (reg.Used)
                    {
                      m_cpu.CodeLoad(TypeClass.TcReal64, m_cpu.StackPointer, null, nOffset, reg, -1);
                      nOffset += 8;
                    }
                }
                else
                {
                  // The x87 values were popped off the FPU stack in order, so they are pushed back
                  // starting at the highest slot. With stackToFree 40 and two entries, they are
                  // reloaded from offsets 32 and then 24, which restores the original stack order.
                  nOffset = stackToFree - 8;
                  for (int i = 0; i < iRegCount; i++)
                  {
                    m_cpu.CodeLoadFPU(TypeClass.TcReal64, m_cpu.StackPointer, null, nOffset, -1);
                    nOffset -= 8;
                  }
                }
                m_cpu.RecordCodeGenStack(-nBytesForXmmRegSave);
              }

              // When there are no outputs to read back, the argument area can be released right
              // after the call. When there are outputs, it has to stay allocated until the result
              // has been copied out, which happens further down.
              if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && signToCall.Outputs.Length == 0)
              {
                // We have no more use for the input params (no read back performed)
                // so it's save to free the params before the copy of out params
                // take advantage of data in cache line:
                m_cpu.CodeFreeStack(stackToFree);
                m_cpu.FinishCall(parPassSpecialRegisters);
              }

              for (int par = 0; par < call.OutputAssigns.Length; par++)
              {
                PushAttributes(true);
                Adapter.Generate(call.OutputAssigns[par]);
                FreeLeftOverRegister();
                PopAttributes();
              }

              if (signToCall.Outputs.Length >= 1)
              {
                IVariable var = signToCall.Outputs[0];
                TypeClass tcResult = var.CompiledType.DeRefType.Class;

                // An alias of a scalar, such as a string, is read back as a byte array, or as a
                // single byte for compiler versions before the V35340 flag.
                if (!Adapter.IsScalar(var.CompiledType.Class) && Adapter.IsLikeScalar(var.CompiledType))
                {
                  // alias types to scalar types like a string behaves same as a `TcInt8`-array
                  if (bVersionGreaterEqualV35340)
                    tcResult = TypeClass.TcArray;
                  else
                    tcResult = TypeClass.TcInt8;
                }
                // B6108 Bugfix AlignedString does't behave as other types (V3.5.3.40)
                if (bVersionGreaterEqualV35340 && var.CompiledType.Class == TypeClass.TcAlignedString)
                  tcResult = TypeClass.TcAlignedString;

                Register regResult = null;

                // A non-scalar result lives in the callee's output slot. It is copied into this
                // call's scratch area below the frame pointer so that it stays valid after the
                // argument stack is freed.
                if (!Adapter.IsScalar(tcResult))
                {
                  // Pointer to result:
                  regResult = m_cpu.AllocateRegister(false);

                  // Pointer to result the "stack" (no x86 calling convention):
                  // remark: char in ElreVia have only 1 byte, but on C-Stack pointer ar 64 bit aligned
                  //  so allocate copyArea -> save StubPointer -> memcpy(Size)
                  Register regAdress = m_cpu.AllocateRegister(false);
                  m_cpu.CodeLoadAddress(m_cpu.StackPointer, null,
                    var.DataLocation.Offset, regAdress, -1);
                  m_cpu.CodeLoadAddress(m_cpu.FramePointer,
                    null, -(m_nScratchOffset + call.ScratchOffset), regResult, -1);

                  // The copy size comes from the doubly dereferenced output type, which is the
                  // size of the pointed-to data rather than the size of the pointer.
                  uint memCopySize = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);
                  m_cpu.CodeMemcopy(regAdress, regResult, memCopySize, tcResult); // gen opcode for memcopy

                  m_cpu.FreeRegister(regAdress);
                }
                else
                {
                  int nVarOffset = var.DataLocation.Offset;
                  if (UseSSE(tcResult))
                  {
                    regResult = m_cpu.AllocateRegister(true);
                    m_cpu.CodeLoad(tcResult, m_cpu.StackPointer, null,
                      nVarOffset, regResult, -1);
                  }
                  else if (Adapter.IsReal(var.CompiledType.Class))
                  {
                    m_cpu.CodeLoadFPU(tcResult, m_cpu.StackPointer, null,
                      nVarOffset, -1);
                  }
                  else
                  {
                    regResult = m_cpu.AllocateRegister(false);
                    // Win32-CPP Calling Convention everything is loaded with 8 byte:
                    //  this is cheaper then convert to smaller bits (smaller gen. code and perf.)
                    if (var.CompiledType.Class == TypeClass.TcAlignedString)
                      m_cpu.CodeLoad(TypeClass.TcArray, m_cpu.StackPointer, null,
                        nVarOffset, regResult, -1);
                    else
                      m_cpu.CodeLoad(tcResult, m_cpu.StackPointer, null,
                        nVarOffset, regResult, -1);
                  }
                }
                TopOfStack.Register = regResult;
              } // end if for output params preparation

              // Align stack after call:
              if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
              {
                if (signToCall.Outputs.Length >= 1)
                {
                  m_cpu.CodeFreeStack(stackToFree);
                  m_cpu.FinishCall(parPassSpecialRegisters);
                }
              }
              else
              {
                // For older compiler versions, the stack is always freed after the output copies.
                // FinishCall is only needed when PrepareCall actually ran.
                m_cpu.CodeFreeStack(stackToFree);
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && parPassSpecialRegisters != null)
                  m_cpu.FinishCall(parPassSpecialRegisters);
              } // end align stack and release special purpose registers
            } // generation of call
            break;
          }
      }

      // The instance register is released only after the call and the result read-back, because it
      // stays live through both.
      m_cpu.FreeRegister(instanceValue);

      if (bStatement && m_bGenerateBreakpointMarkAfterExternalCall)
      {
        // In ELREVIA 2.3 generate a NOP instruction after every external
        // function call to enable the step-over of the call.
        m_cpu.AppendNops(1);
      }

      if (stEndLabel != null)
        m_cpu.DefineLabel(stEndLabel);
    }
    #endregion

  } // end class
} // end namespace
