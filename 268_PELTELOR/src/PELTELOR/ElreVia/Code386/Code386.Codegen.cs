/*
 * Emits x86 code for binary and unary operators in which one operand can be read straight from a
 * fixed memory location instead of first being loaded into a register. Each routine works out the
 * operand type, picks the operand with a non-relative data location as the memory side, generates
 * the other operand through AdapterGenerate, and then issues one register-memory instruction (two
 * for 64-bit integers). A false result means nothing was emitted for the memory form, so the
 * operator still has to be generated another way. Comparison results end up either in a register
 * via SETcc or as a pending condition for a following jump.
 */
namespace PELTELOR.ElreVia.Code386
{
  #region Using directives

  using System;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Engineering;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

  #endregion

  public partial class Code386 : IDisassembler, IDisassembler2, IDisassembler3
  {
    /// <summary>
    /// Handles real operators on the SSE2 unit. The memory operand is the only operand of a unary
    /// operator and the right operand of a binary one. The result is left in an XMM register
    /// recorded on TopOfStack, or in AL or the condition for comparisons.
    /// </summary>
    private bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator)
    {
      DebugAssert(m_bSSE2, "Unsupported real operation");
      _IOperatorExpression _op = (_IOperatorExpression)op;
      TypeClass tc = tcOperator;
      // Without an explicit operator type, the dereferenced type of the first operand decides
      // between single and double precision.
      if ((tc == TypeClass.T_NONE))
        tc = _op._OperandsList[0].Type.DeRefType.Class;
      DebugAssert(Adapter.IsReal(tc), "Invalid real operation");

      IExpression rHSExpression = null;

      if (_op._OperandsList.Count == 1)
      {
        rHSExpression = _op._OperandsList[0];
      }
      else if (_op._OperandsList.Count == 2)
      {
        rHSExpression = _op._OperandsList[1];
      }
      else
      {
        return false;
      }

      // A literal has no memory address, so the register-memory form cannot be used for it.
      if (rHSExpression.IsLiteral)
        return false;

      IDataLocation dl = rHSExpression.DataLocation(Scope);
      // Only absolute locations are accepted, because the instruction addresses the area plus the
      // offset directly.
      if (dl == null || dl.IsRelativ)
        return false;

      switch (op.Code)
      {
        case Operator.Minus:
          DebugAssert(_op._OperandsList.Count == 1, "Only 1 operand expected");
          // Unary minus has no left operand to evaluate, so a fresh XMM register receives the
          // result.
          XMMRegister reg = m_SSE2Unit.AllocateRegister();
          m_SSE2Unit.CodeRMemOp(op.Code, tc, reg, dl.Area, dl.Offset);
          TopOfStack.XMMRegister = reg;
          return true;
        case Operator.Max:
        case Operator.Min:
        case Operator.Add:
        case Operator.Sub:
        case Operator.Mul:
        case Operator.Div:
        case Operator.AddEx:
        case Operator.SubEx:
        case Operator.MulEx:
        case Operator.DivEx:
          DebugAssert(_op._OperandsList.Count == 2, "2 operands expected");
          // The left operand is generated into an XMM register first, and the memory operand is
          // then combined into it in place.
          XMMRegister regA = AdapterGenerate(_op._OperandsList[0]);
          m_SSE2Unit.CodeRMemOp(op.Code, tc, regA, dl.Area, dl.Offset);
          TopOfStack.XMMRegister = regA;
          return true;
        case Operator.Eq:
        case Operator.Ne:
        case Operator.Gt:
        case Operator.Ge:
        case Operator.Lt:
        case Operator.Le:
        case Operator.LeEx:
        case Operator.GeEx:
        case Operator.LtEx:
        case Operator.GtEx:
        case Operator.EqEx:
        case Operator.NeEx:
          // With this version flag set, less-than variants are refused here, while greater-than
          // and equality variants still use the memory form.
          if (bVersionGreaterEqualV35700)
          {
            switch (op.Code)
            {
              case Operator.Lt:
              case Operator.Le:
              case Operator.LeEx:
              case Operator.LtEx:
                return false;
            }
          }
          DebugAssert(_op._OperandsList.Count == 2, "2 operands expected");
          XMMRegister regB = AdapterGenerate(_op._OperandsList[0]);
          m_SSE2Unit.CodeRMemOp(op.Code, tc, regB, dl.Area, dl.Offset);
          // Passing false asks for the unsigned condition codes, which fit the flags an SSE2
          // scalar compare leaves behind.
          Condition cond = m_cpu.TranslateCondition(op.Code, false);
          // SETcc stores a 0/1 value in AL unless a following jump can consume the flags directly.
          // Under the version flag SETcc is always used.
          if (!GetOptimizeJump(op) || bVersionGreaterEqualV35700)
          {
            //generate SETcc
            m_cpu.CodeSetcc(cond, Register.AL, bVersionGreaterEqualV35700); 
          }
          else
          {
            SetCondition(op, cond);
          }
          // The compare result now lives in flags or AL, so the XMM register holding the left
          // operand is no longer needed.
          m_SSE2Unit.FreeRegister(regB);
          return true;
      }
      return false;
    }

    /// <summary>
    /// Integer and x87 variant for two-operand operators. Either operand may be the memory side,
    /// and bReverseOrder records when the left operand is the one in memory.
    /// </summary>
    private bool GenerateRegMemOp(IOperatorExpression op, TypeClass tcOperator)
    {
      _IOperatorExpression _op = (_IOperatorExpression)op;

      if (_op._OperandsList.Count != 2)
        return false;

      TypeClass tc = tcOperator;
      if ((tc == TypeClass.T_NONE))
      {
        tc = _op._OperandsList[0].Type.Class;
        // Under this version flag the class of the dereferenced type is used instead of the
        // operand's own type class.
        if (bVersionGreaterEqualV35000)
        {
          tc = _op._OperandsList[0].Type.DeRefType.Class;
        }
      }

      if (_op._OperandsList[0].IsLiteral || _op._OperandsList[1].IsLiteral)
        return false;

      // Types smaller than four bytes, and reals when no FPU is in use, are declined.
      if (Adapter.GetTypeSize(tc) < 4 || (Adapter.IsReal(tc) && !m_bFPU))
        return false;

      bool bLInt = Adapter.IsLInteger(tc);

      IExpression rLHSExpression = null;
      bool bReverseOrder = false;

      // The right operand is preferred as memory, which keeps the natural order. Otherwise the
      // left operand is used and the register holds the right one.
      IDataLocation dl = _op._OperandsList[1].DataLocation(Scope);
      if (dl != null && !dl.IsRelativ)
      {
        rLHSExpression = _op._OperandsList[0];
      }
      if (rLHSExpression == null)
      {
        dl = _op._OperandsList[0].DataLocation(Scope);
        if (dl != null && !dl.IsRelativ)
        {
          rLHSExpression = _op._OperandsList[1];
          bReverseOrder = true;
        }
      }
      if (rLHSExpression == null)
        return false;

      switch (op.Code)
      {
        case Operator.Sub:
        case Operator.SubEx:
          // For x87 reals the Reverse flag lets the memory operand act as the left side of the
          // subtraction.
          if (m_cpu.IsRealWithFPU(tc))
          {
            AdapterGenerate(rLHSExpression);
            OperatorFlags flags = OperatorFlags.None;
            if (bReverseOrder)
              flags = OperatorFlags.Reverse;
            m_cpu.CodeRegMemOp(op.Code, tc, Register.NONE, (int)dl.Area, dl.Offset, flags);
          }
          else
          {
            // Integer subtraction is not commutative and has no reversed form here, so a left-hand
            // memory operand is declined.
            if (bReverseOrder)
              return false;

            AdapterGenerate(rLHSExpression);
            // 64-bit values are split into the low dword in EAX at Offset and the high dword in
            // ECX at Offset+4. The high half subtracts with borrow from the low half.
            if (bLInt)
            {
              tc = TypeClass.T_DINT;
              if (!Adapter.IsSigned(tc)) tc = TypeClass.T_UDINT;
              m_cpu.CodeRegMemOp(op.Code, tc, Register.EAX, (int)dl.Area, dl.Offset, OperatorFlags.None);
              m_cpu.CodeRegMemOp(op.Code, tc, Register.ECX, (int)dl.Area, dl.Offset + 4, OperatorFlags.SubtractWithBorrow);
            }
            else
            {
              m_cpu.CodeRegMemOp(op.Code, tc, Register.EAX, (int)dl.Area, dl.Offset, OperatorFlags.None);
            }
          }
          return true;
        
        case Operator.Mul:
        case Operator.MulEx:
          // Integer multiplication and division are not handled in memory form, so only FPU reals
          // are accepted.
          if (m_cpu.IsRealWithFPU(tc))
          {
            AdapterGenerate(rLHSExpression);
            m_cpu.CodeRegMemOp(op.Code, tc, Register.NONE, (int)dl.Area, dl.Offset, OperatorFlags.None);
            return true;
          }
          return false;

        case Operator.Div:
        case Operator.DivEx:
          if (m_cpu.IsRealWithFPU(tc))
          {
            OperatorFlags flags = OperatorFlags.None;
            if (bReverseOrder)
              flags = OperatorFlags.Reverse;
            AdapterGenerate(rLHSExpression);
            m_cpu.CodeRegMemOp(op.Code, tc, Register.NONE, (int)dl.Area, dl.Offset, flags);
            return true;
          }
          return false;

        case Operator.Add:
        case Operator.And:
        case Operator.Xor:
        case Operator.Or:
        case Operator.BitAnd:
        case Operator.BitXor:
        case Operator.BitOr:
        case Operator.AddEx:
          // These operators are commutative, so a reversed operand order needs no flag.
          AdapterGenerate(rLHSExpression);
          if (bLInt)
          {
            tc = TypeClass.T_DINT;
            if (!Adapter.IsSigned(tc)) tc = TypeClass.T_UDINT;

            m_cpu.CodeRegMemOp(op.Code, tc, Register.EAX, (int)dl.Area, dl.Offset, OperatorFlags.None);
            // Addition carries from the low dword into the high one, while the bitwise operators
            // act on each dword independently.
            if (op.Code == Operator.Add || op.Code == Operator.AddEx)
              m_cpu.CodeRegMemOp(op.Code, tc, Register.ECX, (int)dl.Area, dl.Offset + 4, OperatorFlags.AddWithCarry);
            else
              m_cpu.CodeRegMemOp(op.Code, tc, Register.ECX, (int)dl.Area, dl.Offset + 4, OperatorFlags.None);
          }
          else
          {
            Register reg = Register.EAX;
            if (m_cpu.IsRealWithFPU(tc))
              reg = Register.NONE;
            m_cpu.CodeRegMemOp(op.Code, tc, reg, (int)dl.Area, dl.Offset, OperatorFlags.None);
          }
          return true;

        case Operator.Eq:
        case Operator.Ne:
        case Operator.EqEx:
        case Operator.NeEx:
          if (bVersionGreaterEqualV35700 && Adapter.IsReal(tc))
          {
            return false;
          }
          AdapterGenerate(rLHSExpression);
          if (bLInt)
          {
            // The 64-bit result is built as a value, so jump optimization is turned off for this
            // operator.
            SetOptimizeJump(op, false);
            tc = TypeClass.T_DWORD;
            Condition c = Condition.EQ;
            if (op.Code == Operator.Ne || op.Code == Operator.NeEx)
              c = Condition.NE;
            m_cpu.CodeRegMemOp(op.Code, tc, Register.EAX, (int)dl.Area, dl.Offset, OperatorFlags.None);
            // Each half compare writes a 0/1 flag. Equal needs both halves equal (AND), and
            // not-equal needs either half to differ (OR).
            m_cpu.CodeSetcc(c, Register.EAX);
            m_cpu.CodeRegMemOp(op.Code, tc, Register.ECX, (int)dl.Area, dl.Offset + 4, OperatorFlags.None);
            m_cpu.CodeSetcc(c, Register.ECX);
            
            if (op.Code == Operator.Eq || op.Code == Operator.EqEx)
              m_cpu.CodeIntOp(Operator.And, tc, Register.EAX, Register.ECX);
            else 
              m_cpu.CodeIntOp(Operator.Or, tc, Register.EAX, Register.ECX);
          }
          else
          {
            Register reg = Register.EAX;
            if (m_cpu.IsRealWithFPU(tc))
              reg = Register.NONE;
            m_cpu.CodeRegMemOp(op.Code, tc, reg, (int)dl.Area, dl.Offset, OperatorFlags.None);

            // Signed condition codes are chosen only for signed integers, since reals compare
            // through unsigned-style flags.
            Condition cond = m_cpu.TranslateCondition(op.Code, Adapter.IsSigned(tc) && !Adapter.IsReal(tc));
            if (!GetOptimizeJump(op))
            {
              m_cpu.CodeSetcc(cond, Register.AL, bVersionGreaterEqualV35700 && Adapter.IsReal(tc));
            }
            else
            {
              SetCondition(op, cond);
            }
          }
          return true;

        case Operator.Gt:
        case Operator.Ge:
        case Operator.Lt:
        case Operator.Le:
        case Operator.LeEx:
        case Operator.GeEx:
        case Operator.LtEx:
        case Operator.GtEx:
          {
            if (bVersionGreaterEqualV35700 && Adapter.IsReal(tc))
            {
              return false;
            }
            AdapterGenerate(rLHSExpression);
            Operator opCode = op.Code;
            // With the operands swapped, the relation is mirrored. For a >= b with a in memory,
            // the register holds b and b <= a is tested.
            if (bReverseOrder)
            {
              switch (op.Code)
              {
                case Operator.Ge:
                case Operator.GeEx:
                  opCode = Operator.Le;
                  break;

                case Operator.Le:
                case Operator.LeEx:
                  opCode = Operator.Ge;
                  break;

                case Operator.Gt:
                case Operator.GtEx:
                  opCode = Operator.Lt;
                  break;

                case Operator.Lt:
                case Operator.LtEx:
                  opCode = Operator.Gt;
                  break;
              }
            }

            if (bLInt)
            {
              // A 64-bit comparison decides on the high dwords first. If they differ, that result
              // stands. For signed a = -1 and b = 1, the high dwords 0xFFFFFFFF and 0 differ, and
              // the signed test gives a < b.
              SetOptimizeJump(op, false);
              bool bSigned = Adapter.IsSigned(tc);
              TypeClass tcLow = TypeClass.T_DWORD;
              if (bSigned) tcLow = TypeClass.T_DINT;

              Condition condHigh = m_cpu.TranslateCondition(opCode, bSigned);   // For high dword determined by signedness of the type
              Condition condLow = m_cpu.TranslateCondition(opCode, false);  // For low dword determined by unsignedness

              string labelEnd = Adapter.MakeUniqueLabel("__LCompareRMEnd__");
              // The high dword is compared with the signed dword type when the operand type is
              // signed.
              m_cpu.CodeRegMemOp(opCode, tcLow, Register.ECX, (int)dl.Area, dl.Offset + 4, OperatorFlags.None);
              m_cpu.CodeSetcc(condHigh, Register.ECX);
              // The branch on NE skips the low-dword compare when the high dwords already differ,
              // leaving the high result in ECX.
              GenerateJump(Condition.NE, labelEnd, false);
              // The low dwords hold magnitude bits only, so they are compared with the unsigned
              // condition.
              m_cpu.CodeRegMemOp(opCode, TypeClass.T_DWORD, Register.EAX, (int)dl.Area, dl.Offset, OperatorFlags.None);
              m_cpu.CodeSetcc(condLow, Register.ECX);
              m_cpu.DefineLabel(labelEnd);

              // Both paths leave the 0/1 result in ECX, and it is copied to EAX, where the other
              // integer results are placed.
              m_cpu.CodeMove(Register.EAX, Register.ECX);
            }
            else
            {
              Register reg = Register.EAX;
              if (m_cpu.IsRealWithFPU(tc))
                reg = Register.NONE;
              m_cpu.CodeRegMemOp(opCode, tc, reg, (int)dl.Area, dl.Offset, OperatorFlags.None);
              Condition cond = m_cpu.TranslateCondition(opCode, Adapter.IsSigned(tc) && !Adapter.IsReal(tc));
              // Non-64-bit comparisons either produce AL through SETcc or hand the condition to
              // the jump that follows.
              if (!GetOptimizeJump(op))
              {
                m_cpu.CodeSetcc(cond, Register.AL);
              }
              else
              {
                SetCondition(op, cond);
              }
            }
            return true;
          }
      }
      return false;
    }

  }
}
