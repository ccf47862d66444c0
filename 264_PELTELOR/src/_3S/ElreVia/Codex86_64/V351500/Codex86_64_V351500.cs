/*
 * Emits x86-64 code for binary and unary operator expressions in three specialised forms: real
 * arithmetic and comparisons on the floating-point unit, operations where one operand is read
 * directly from memory, and operations where one operand is a literal folded into the instruction.
 * Each operand is generated by Adapter.Generate inside a PushAttributes/PopAttributes pair, and
 * its result register is read from TopOfStack.Register before the pop. After the pop, the
 * operator's own result is written to the caller's TopOfStack entry. Comparisons read
 * TopOfStack.OptimizeJump first. If it is set, they emit a conditional jump to TopOfStack.Label
 * and clear Register and Label; otherwise they materialise a flag value with a setcc into a
 * register.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Codex86_64.V351500
{

    public partial class Codex86_64_V351500 : IX8664Codegenerator
    {
        /// <summary>
        /// Generates a real-typed operator. Operands are computed onto the FPU, so their attribute
        /// frames carry no integer register, and m_cpu.CodeFPUOp combines them. Returns true when
        /// code was emitted. Returns false only for an operator the switch does not handle, after a
        /// failing Assert.
        /// </summary>
        bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            // Only the first operand's type is checked; the operator is assumed to share it.
            Assert(Adapter.IsReal(op.Operands[0].Type.DeRefType.Class), "Real type expected");
            int nOperands = op.Operands.Length;

            switch (op.Code)
            {
                case Operator.Abs:
                case Operator.Neg:
                case Operator.Cos:
                case Operator.Sin:
                    // Unary case: the single operand is generated in its own attribute frame, then
                    // the operation is applied to it with no operand reversal.
                    Assert(nOperands == 1, "Only 1 operand expected");
                    //push attributes
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);	// Floatingpoint register local 0
                    PopAttributes();
                    m_cpu.CodeFPUOp(op.Code, false);
                    break;

                case Operator.Min:
                case Operator.Max:
                case Operator.Add:
                case Operator.Sub:
                case Operator.Mul:
                case Operator.Div:
                case Operator.Plus:
                case Operator.Minus:
                case Operator.Times:
                    Assert(nOperands == 2, "2 operands expected");
                    bool bReverse = false;
                    // The operand with the greater nesting depth is generated first, and ties go
                    // left first. Example: depths [3,1] generate left then right with bReverse
                    // false. Depths [1,3] generate right then left and set bReverse, so CodeFPUOp
                    // is told the two values sit in swapped order. That order matters for Sub and
                    // Div.
                    if ((anNestingDepths[0] >= anNestingDepths[1]))
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);             // Floatingpoint register 0
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);             // Floatingpoint register 1
                        PopAttributes();
                    }
                    else
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);             // Floatingpoint register 1
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);             // Floatingpoint register 0
                        PopAttributes();
                        bReverse = true;
                    }
                    m_cpu.CodeFPUOp(op.Code, bReverse);
                    break;

                // Computes Min(Max(operand0, operand1), operand2) with no depth ordering and no
                // operand-count check. Example: operands 0.0, 5.0, 10.0 give Max = 5.0, then
                // Min(5.0, 10.0) = 5.0.
                case Operator.Limit:
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    PopAttributes();
                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    PopAttributes();
                    m_cpu.CodeFPUOp(Operator.Max, false);
                    PushAttributes();
                    Adapter.Generate(op.Operands[2]);
                    PopAttributes();
                    m_cpu.CodeFPUOp(Operator.Min, false);
                    break;

                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Less:
                case Operator.LessEqual:
                case Operator.Greater:
                case Operator.GreaterEqual:
                case Operator.Greater_Equal:
                case Operator.Less_Equal:
                case Operator.Greater_Than:
                case Operator.Less_Than:
                case Operator.Equal_To:
                case Operator.Not_Equal:
                    Assert(nOperands == 2, "2 operands expected");
                    // OptimizeJump is read before any PushAttributes call, because each push makes
                    // a new entry the top of the stack.
                    bool bJump = TopOfStack.OptimizeJump;
                    Operator opCondition = op.Code;
                    // Unlike the arithmetic case, the comparison is strict, so equal depths put
                    // the right operand first.
                    bool bLeftFirst = anNestingDepths[0] > anNestingDepths[1];
                    // From V35700 on, the depth choice is overridden for ordered comparisons. The
                    // greater family always generates left first and the less family always
                    // generates right first. Equal and NotEqual keep the depth-based choice.
                    if (bVersionGreaterEqualV35700)
                    {
                        switch (op.Code)
                        {
                            case Operator.Greater:
                            case Operator.GreaterEqual:
                            case Operator.Greater_Equal:
                            case Operator.Greater_Than:
                                bLeftFirst = true;
                                break;
                            case Operator.Less:
                            case Operator.LessEqual:
                            case Operator.Less_Equal:
                            case Operator.Less_Than:
                                bLeftFirst = false;
                                break;
                        }
                    }

                    if (bLeftFirst)
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);             // Floatingpoint register 0
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);             // Floatingpoint register 1
                        PopAttributes();
                        // When the left operand is generated first, an ordered condition is
                        // mirrored. Equal and NotEqual are symmetric and stay unchanged. Example:
                        // a > b becomes Less. Combined with the V35700 override, Greater is always
                        // mirrored to Less while Less is generated right first and stays Less, so
                        // on newer versions ordered conditions end up as Less or LessEqual.
                        switch (op.Code)
                        {
                            case Operator.GreaterEqual:
                            case Operator.Greater_Equal:
                                opCondition = Operator.LessEqual;
                                break;
                            case Operator.Greater:
                            case Operator.Greater_Than:
                                opCondition = Operator.Less;
                                break;
                            case Operator.LessEqual:
                            case Operator.Less_Equal:
                                opCondition = Operator.GreaterEqual;
                                break;
                            case Operator.Less:
                            case Operator.Less_Than:
                                opCondition = Operator.Greater;
                                break;
                        }
                    }
                    else
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);             // Floatingpoint register 1
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);             // Floatingpoint register 0
                        PopAttributes();
                    }

                    // The direct-jump form is used only before V35700. On newer versions a setcc
                    // result is produced even when OptimizeJump is set, and Label is left
                    // untouched.
                    if (bJump && !bVersionGreaterEqualV35700)
                    {
                        Assert(TopOfStack.Label != null, "Label not known");
                        if (TopOfStack.JumpIfFalse)
                        {
                            // When the jump must be taken on a false result, the condition is
                            // inverted instead of adding a second branch.
                            opCondition = Adapter.NegateCondition(opCondition);
                        }
                        // The compare instruction itself is emitted from the original op.Code. The
                        // mirrored or negated opCondition only selects the jump condition.
                        m_cpu.CodeFPUOp(op.Code, false);
                        m_cpu.CodeJump(opCondition, false, TopOfStack.Label);
                        // The comparison's outcome exists only as control flow, so the entry keeps
                        // no result register and the label is consumed.
                        TopOfStack.Register = null;
                        TopOfStack.Label = null;
                        return true;
                    }
                    m_cpu.CodeFPUOp(op.Code, false);
                    // FPU operands leave no integer register behind, so a fresh one is allocated
                    // to hold the setcc flag. The condition is translated as unsigned, since the
                    // signed flag is false.
                    Register regResult = m_cpu.AllocateRegister(false, false);
                    Condition cond = m_cpu.TranslateCondition(opCondition, false);
                    m_cpu.CodeSetcc(cond, regResult, bVersionGreaterEqualV35700);
                    TopOfStack.Register = regResult;
                    break;

                default:
                    Assert(false, "Unsupported real operation");
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Generates a two-operand operator where one operand has a non-relative data location and
        /// is used as a memory operand, while the other is generated into a register or onto the
        /// FPU. Every false return happens before any operand code is emitted.
        /// </summary>
        bool GenerateRegMemOp(IOperatorExpression op, TypeClass tcOperator)
        {
            TypeClass tc;                                                                              //FLOAT
            Register reg = null;

            if (op.Operands.Length != 2)
                return false;

            // The operation type comes from tcOperator unless it is Invalid; otherwise it is the
            // left operand's dereferenced type.
            if (tcOperator != TypeClass.Invalid)                                                   //FLOAT
                tc = tcOperator;                                                                           //FLOAT
            else
                tc = op.Operands[0].Type.DeRefType.Class;                                                 //FLOAT

            // Any literal operand rules this form out.
            if (op.Operands[0].IsLiteral
                || op.Operands[1].IsLiteral)
                return false;

            // Only scalar types of at least 4 bytes qualify.
            if (Adapter.GetTypeSize(tc) < 4 ||
                !Adapter.IsScalar(tc))
                return false;

            bool bSignedType = Adapter.IsLInteger(tc);
            bool bRealType = Adapter.IsReal(tc);

            IExpression eOther = null;
            bool bIsRightOperand = false;
            // The right operand is tried as the memory operand first. If that fails, the left is
            // tried, and bIsRightOperand then records that the generated expression is the right
            // operand. Example: for a - b with b a non-relative variable, a is generated and b is
            // read from memory with bIsRightOperand false. Since p is reassigned, by the switch it
            // always describes the memory operand.
            IDataLocation p = op.Operands[1].DataLocation(this.Scope);    //FLOAT
            if (p != null)
            {
                if (!p.IsRelativ)   //variable on the right side 
                {
                    eOther = op.Operands[0];
                }
            }

            if (eOther == null)                                           //FLOAT
            {
                p = op.Operands[0].DataLocation(this.Scope);
                if (p != null)
                {
                    if (!p.IsRelativ)    //variable on the left side
                    {
                        eOther = op.Operands[1];
                        bIsRightOperand = true;
                    }
                }
            }
            if (eOther == null)                                           //FLOAT
                return false;

            switch (op.Code)
            {
                case Operator.Sub:
                case Operator.Minus:
                    {
                        // Real subtraction is not commutative, so bIsRightOperand tells
                        // CodeRegMemOp which side the memory value is on. The FPU result leaves
                        // Register null.
                        if (bRealType)
                        {
                            PushAttributes();
                            Adapter.Generate(eOther); 			    // generate Floatingpoint register local 0
                            PopAttributes();
                            m_cpu.CodeRegMemOp(op.Code, tc, null, p.Area, p.Offset, bIsRightOperand); //FLOAT
                            TopOfStack.Register = null;
                        }
                        else
                        {
                            // Integer subtraction is emitted only as register minus memory, so it
                            // is refused when the memory operand is the left one.
                            if (bIsRightOperand)
                                return false;
                            PushAttributes();
                            Adapter.Generate(eOther);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            TypeClass tcEM = tc;
                            // From V35340 on, subtracting two Dt values is emitted with DInt as
                            // the operand type instead of Dt.
                            if (op.Operands[0].Type.DeRefType.Class == TypeClass.Dt &&
                                op.Operands[1].Type.DeRefType.Class == TypeClass.Dt &&
                                bVersionGreaterEqualV35340)
                            {
                                tcEM = TypeClass.DInt;
                            }
                            m_cpu.CodeRegMemOp(op.Code, tcEM, reg, p.Area, p.Offset, false); //FLOAT
                            TopOfStack.Register = reg;
                        }
                        return true;
                    }

                // Only real multiplication is handled. Integer Mul breaks out of the switch and
                // returns false.
                case Operator.Mul:
                case Operator.Times:
                    {
                        if (bRealType)
                        {
                            PushAttributes();
                            Adapter.Generate(eOther);           // generate Floatingpoint register local 0
                            PopAttributes();
                            m_cpu.CodeRegMemOp(op.Code, tc, null, p.Area, p.Offset, false);
                            TopOfStack.Register = null;
                            return true;
                        }
                        break;
                    }

                // Only real division is handled, and like real subtraction it passes
                // bIsRightOperand because operand order changes the result.
                case Operator.Div:
                    {
                        if (bRealType)
                        {
                            PushAttributes();
                            Adapter.Generate(eOther);
                            PopAttributes();
                            m_cpu.CodeRegMemOp(op.Code, tc, null, p.Area, p.Offset, bIsRightOperand);
                            TopOfStack.Register = null;
                            return true;
                        }
                        break;
                    }

                // These operators are commutative, so the side holding the memory operand is
                // irrelevant and false is passed. For real types the generated operand is on the
                // FPU, which the Assert checks by requiring no register.
                case Operator.Add:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.Plus:
                    {
                        PushAttributes();
                        Adapter.Generate(eOther);
                        reg = TopOfStack.Register;
                        PopAttributes();
                        if (bRealType)
                        {
                            Assert(reg == null, "Invalid operator");
                        }
                        m_cpu.CodeRegMemOp(op.Code, tc, reg, p.Area, p.Offset, false);
                        TopOfStack.Register = reg;
                        return true;
                    }

                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Less:
                case Operator.LessEqual:
                case Operator.Greater:
                case Operator.GreaterEqual:
                case Operator.Greater_Equal:
                case Operator.Less_Equal:
                case Operator.Greater_Than:
                case Operator.Less_Than:
                case Operator.Equal_To:
                case Operator.Not_Equal:
                    {
                        // From V35700 on, real comparisons against memory require m_bSSE2; without
                        // it the method returns false before generating anything.
                        if (bVersionGreaterEqualV35700)
                        {
                            if (Adapter.IsReal(tc) &&
                               !m_bSSE2)
                                return false;
                        }

                        bool bJump = TopOfStack.OptimizeJump;
                        // Signedness of the condition is taken from the type only for integers;
                        // real comparisons always use the unsigned form.
                        bool bSigned = (Adapter.IsSigned(tc) && !Adapter.IsReal(tc));
                        //push attributes
                        PushAttributes();
                        Adapter.Generate(eOther);
                        reg = TopOfStack.Register;
                        PopAttributes();

                        Operator op1 = op.Code;
                        // When the memory operand is on the left, the register holds the
                        // right-hand value, so ordered conditions are mirrored. Example: mem < x
                        // is evaluated as x > mem, giving Greater.
                        if (bIsRightOperand)
                        {
                            switch (op.Code)
                            {
                                case Operator.LessEqual:
                                case Operator.Less_Equal:
                                    op1 = Operator.GreaterEqual;
                                    break;
                                case Operator.GreaterEqual:
                                case Operator.Greater_Equal:
                                    op1 = Operator.LessEqual;
                                    break;
                                case Operator.Less:
                                case Operator.Less_Than:
                                    op1 = Operator.Greater;
                                    break;
                                case Operator.Greater:
                                case Operator.Greater_Than:
                                    op1 = Operator.Less;
                                    break;
                            }
                        }

                        if (bJump)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            if (TopOfStack.JumpIfFalse)
                            {
                                op1 = Adapter.NegateCondition(op1);
                            }
                            // In the jump form the (possibly mirrored and negated) op1 is passed
                            // to CodeRegMemOp, whereas the setcc form below passes the original
                            // op.Code.
                            m_cpu.CodeRegMemOp(op1, tc, reg, p.Area, p.Offset, false);
                            m_cpu.CodeJump(op1, bSigned, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            // After a jump nothing holds the integer operand's register, so it is
                            // released. Real operands never had one.
                            if (!Adapter.IsReal(tc))
                            {
                                m_cpu.FreeRegister(reg);
                            }
                            else
                            {
                                Assert(reg == null, "Invalid register usage");
                            }
                            return true;
                        }
                        else
                        {
                            // The compare uses op.Code, and only the setcc condition uses the
                            // mirrored op1.
                            m_cpu.CodeRegMemOp(op.Code, tc, reg, p.Area, p.Offset, false);
                            Condition c_cond = m_cpu.TranslateCondition(op1, bSigned);
                            if (Adapter.IsReal(tc))
                            {
                                Assert(reg == null, "Invalid register usage");
                                // A real compare leaves no integer register, so one is allocated
                                // to receive the flag.
                                reg = m_cpu.AllocateRegister(false, false);
                            }
                            // For integers the operand's register is reused as the result
                            // register, overwriting the compared value.
                            m_cpu.CodeSetcc(c_cond, reg);
                            TopOfStack.Register = reg;
                            return true;
                        }
                    }
            } // switch op code
            return false;
        }


        /// <summary>
        /// Generates an integer scalar operator where one operand is a literal convertible by
        /// GetLiteral, so the value is emitted as an immediate instead of being generated. Real and
        /// non-scalar types are refused up front, based on the left operand's type. Every false
        /// return happens before any operand is generated.
        /// </summary>
        bool GenerateConstOp(IOperatorExpression op, ICompiledType type)
        {
            TypeClass t = op.Operands[0].Type.DeRefType.Class;
            uint value = 0;
            if (Adapter.IsReal(t) || !Adapter.IsScalar(t))
                return false;
            // Shifts, rotates and subtraction are not commutative, so the literal is accepted only
            // on the right. Example: x - 3 qualifies, 3 - x does not.
            switch (op.Code)
            {
                case Operator.Lsl:
                case Operator.Lsr:
                case Operator.Rol:
                case Operator.Ror:
                case Operator.Sub:
                case Operator.Minus:
                    {
                        // GetLiteral converts the literal for type t into value. If the operand is
                        // not a literal or the conversion fails, the case breaks out and the
                        // method returns false.
                        if (op.Operands[1].IsLiteral &&
                            GetLiteral(op.Operands[1].Literal(m_scope), t, out value))
                        {
                            //push attributes
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            // A rotate right or logical shift right brings high bits of the
                            // register down into the result, so an intermediate result narrower
                            // than the register is extended first; left shifts and subtraction
                            // need no such step here.
                            if ((op.Code == Operator.Ror || op.Code == Operator.Lsr) &&
                                IsIntermediateResult(op.Operands[0]))
                            {
                                m_cpu.CodeExtendRegister(t, reg);
                            }
                            // The operation is applied in place, so the operand's register also
                            // becomes the result register.
                            m_cpu.CodeOperatorConst(op.Code, t, reg, value);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        break;
                    }
                // These operators are commutative, so the literal may be on either side, and the
                // left is tried first. Example: for 3 + x, value is 3 and x is generated.
                case Operator.Add:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.Plus:
                    {
                        if (op.Operands[0].IsLiteral &&
                            GetLiteral(op.Operands[0].Literal(m_scope), t, out value))
                        {
                            //push attributes
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, t, reg, value);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        else if (op.Operands[1].IsLiteral &&
                            GetLiteral(op.Operands[1].Literal(m_scope), t, out value))
                        {
                            //push attributes
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, t, reg, value);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        break;
                    }

                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Less:
                case Operator.LessEqual:
                case Operator.Greater:
                case Operator.GreaterEqual:
                case Operator.Greater_Equal:
                case Operator.Less_Equal:
                case Operator.Greater_Than:
                case Operator.Less_Than:
                case Operator.Equal_To:
                case Operator.Not_Equal:
                    {

                        // Either operand may be the literal; lvalue receives its converted value,
                        // and reg holds the other operand.
                        bool bJump = TopOfStack.OptimizeJump;
                        Operator op1 = op.Code;
                        uint lvalue = 0;
                        bool bValueLeft = false;
                        bool bSigned = false;
                        Register reg = null;
                        if (op.Operands[0].IsLiteral &&
                            GetLiteral(op.Operands[0].Literal(m_scope), t, out lvalue))
                        {
                            //push attributes
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            bSigned = Adapter.IsSigned(t);
                            bValueLeft = true;
                        }
                        else if (op.Operands[1].IsLiteral &&
                            GetLiteral(op.Operands[1].Literal(m_scope), t, out lvalue))
                        {
                            //push attributes
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            bSigned = Adapter.IsSigned(t);
                        }
                        else
                        {
                            return false;
                        }

                        // A literal on the left is moved to the right by mirroring the condition.
                        // Example: 5 < x becomes x > 5, giving Greater; Equal and NotEqual stay
                        // the same.
                        if (bValueLeft)
                        {
                            switch (op.Code)
                            {
                                case Operator.LessEqual:
                                case Operator.Less_Equal:
                                    op1 = Operator.GreaterEqual;
                                    break;
                                case Operator.GreaterEqual:
                                case Operator.Greater_Equal:
                                    op1 = Operator.LessEqual;
                                    break;
                                case Operator.Less:
                                case Operator.Less_Than:
                                    op1 = Operator.Greater;
                                    break;
                                case Operator.Greater:
                                case Operator.Greater_Than:
                                    op1 = Operator.Less;
                                    break;
                            }
                        }

                        if (bJump)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            if (TopOfStack.JumpIfFalse)
                            {
                                op1 = Adapter.NegateCondition(op1);
                            }
                            // This CodeJump overload compares the register with the constant
                            // itself and branches. Afterwards the register holds no live result
                            // and is freed.
                            m_cpu.CodeJump(op1, t, reg, lvalue, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            m_cpu.FreeRegister(reg);
                            return true;
                        }
                        else
                        {
                            // The compare is emitted from op.Code while the setcc condition uses
                            // the mirrored op1, and the operand register is reused to hold the
                            // flag result.
                            m_cpu.CodeOperatorConst(op.Code, t, reg, lvalue);
                            Condition c_cond = m_cpu.TranslateCondition(op1, bSigned);
                            m_cpu.CodeSetcc(c_cond, reg);
                            TopOfStack.Register = reg;
                            return true;
                        }
                    }

            } // switch op code
            return false;
        }
    }


}
