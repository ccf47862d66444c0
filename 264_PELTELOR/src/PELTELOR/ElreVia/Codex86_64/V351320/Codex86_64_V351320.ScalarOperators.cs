/*
 * Emits x86-64 code for scalar operator expressions along three routes: x87 floating-point
 * operations, operations with one operand in a register and the other in memory, and operations
 * with a literal operand. Each route generates its operands with Adapter.Generate inside a
 * PushAttributes/PopAttributes pair and leaves the result register, or null, in
 * TopOfStack.Register. The register and constant routes read the operand's register from
 * TopOfStack between Generate and PopAttributes and reuse it for the result. Comparisons share one
 * scheme: TopOfStack.OptimizeJump, JumpIfFalse and Label decide between emitting a conditional
 * jump (then clearing Register and Label) and loading the condition into a register with setcc.
 * GenerateRegMemOp and GenerateConstOp return false before generating any code when their pattern
 * does not fit, and the version flags and m_bSSE2 change which sequences are chosen.
 */
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
    public partial class Codex86_64_V351320 : IX8664Codegenerator //implement version specific interface again
    {
        /// <summary>
        /// Generate x87 FPU floating point operation
        /// </summary>
        /// <param name="op"></param>
        /// <param name="anNestingDepths"></param>
        /// <param name="tcOperator"></param>
        /// <returns></returns>
        private bool GenerateFPUOp(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            // The real-type check looks at operand 0 only; the other operands are not checked
            // here.
            Assert(Adapter.IsReal(op.Operands[0].Type.DeRefType.Class), "Real type expected");
            int opNum = op.Operands.Length;
            switch (op.Code)
            {
                // Unary forms evaluate their single operand and emit the FPU operation with no
                // reversal.
                case Operator.Neg:
                case Operator.Abs:
                case Operator.FPlus:
                case Operator.Sqrt:
                    Assert(opNum == 1, "Only 1 operand expected");

                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    PopAttributes();

                    m_cpu.CodeFPUOp(op.Code, false);
                    break;
                case Operator.FMul:
                case Operator.FSub:
                case Operator.Add:
                case Operator.Sub:
                case Operator.Mul:
                case Operator.Div:
                case Operator.Sadd:
                case Operator.Ssub:
                case Operator.Smul:
                case Operator.Sdiv:
                    {
                        Assert(opNum == 2, "2 operands expected");
                        bool bReverse = false;
                        // The operand with the greater or equal nesting depth is generated first,
                        // and ties keep source order. For example, depths {1, 3} take the else
                        // branch, so operand 1 is generated before operand 0 and bReverse tells
                        // CodeFPUOp that the operands arrived swapped.
                        if (anNestingDepths[0] >= anNestingDepths[1])
                        {
                            // Evaluate 1st operand first
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();
                        }
                        else
                        {
                            // Evaluate 2nd operand first
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();

                            bReverse = true;
                        }
                        m_cpu.CodeFPUOp(op.Code, bReverse);
                        break;
                    }
                // Interpolate uses three operands in fixed order whatever their nesting depths:
                // operand 0 and operand 1 are combined with FSub, then operand 2 is generated and
                // combined with FMul, so the result is the FSub result times operand 2.
                case Operator.Interpolate:
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    PopAttributes();

                    m_cpu.CodeFPUOp(Operator.FSub, false); // FSUB (FP Result) -> ST(1)
                    PushAttributes();
                    Adapter.Generate(op.Operands[2]);
                    PopAttributes();

                    m_cpu.CodeFPUOp(Operator.FMul, false); // FMUL (ST(0) * ST(1) -> ST(1)
                    break;
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Lessequal:
                case Operator.Less:
                case Operator.Greatequal:
                case Operator.Great:
                case Operator.Sgreat:
                case Operator.Sless:
                case Operator.Sgreatequal:
                case Operator.Slessequal:
                case Operator.Sequal:
                case Operator.Sunequal:
                    {
                        Assert(opNum == 2, "2 operands expected");
                        // OptimizeJump is captured before any operand is generated; Label and
                        // JumpIfFalse are read later from TopOfStack.
                        bool bOptimizeJump = TopOfStack.OptimizeJump;
                        Operator op1 = op.Code;
                        // The test is strictly greater, so equal depths leave bReverse false and
                        // generate operand 1 first. The arithmetic case above breaks ties the
                        // other way.
                        bool bReverse = anNestingDepths[0] > anNestingDepths[1];

                        // From V35700 on, ordered comparisons ignore nesting depth. Great-family
                        // operators always take the reversed order and are mirrored to Less or
                        // Lessequal, while Less-family operators keep their code and generate
                        // operand 1 first. Equality operators still follow the depth rule.
                        if (bVersionGreaterEqualV35700)
                        {
                            switch (op.Code)
                            {
                                case Operator.Great:
                                case Operator.Greatequal:
                                case Operator.Sgreat:
                                case Operator.Sgreatequal:
                                    bReverse = true;
                                    break;
                                case Operator.Less:
                                case Operator.Lessequal:
                                case Operator.Sless:
                                case Operator.Slessequal:
                                    bReverse = false;
                                    break;
                            }
                        }

                        // In the reversed order operand 0 is generated first, so the relation is
                        // mirrored: Great becomes Less and Greatequal becomes Lessequal, and back.
                        // Signed forms map to the plain forms, and equality operators pass through
                        // unchanged. Only the condition uses op1; the FPU compare still gets
                        // op.Code.
                        if (bReverse)
                        {
                            // Evaluate 1st operand first
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();

                            // Reverse relation operator
                            switch (op.Code)
                            {
                                case Operator.Great:
                                case Operator.Sgreat:
                                    op1 = Operator.Less;
                                    break;
                                case Operator.Greatequal:
                                case Operator.Sgreatequal:
                                    op1 = Operator.Lessequal;
                                    break;
                                case Operator.Less:
                                case Operator.Sless:
                                    op1 = Operator.Great;
                                    break;
                                case Operator.Lessequal:
                                case Operator.Slessequal:
                                    op1 = Operator.Greatequal;
                                    break;
                            }
                        }
                        else
                        {
                            // Evaluate 2nd operand first
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            PopAttributes();

                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            PopAttributes();
                        }

                        // The jump shortcut applies only before V35700. From V35700 on the
                        // condition is always loaded into a register, even when OptimizeJump is
                        // set, and TopOfStack.Label is not cleared.
                        if (bOptimizeJump && !bVersionGreaterEqualV35700)
                        {
                            // Code conditional jump
                            Assert(TopOfStack.Label != null, "Label not known");
                            if (TopOfStack.JumpIfFalse)
                            {
                                // Reverse condition
                                op1 = Adapter.NegateCondition(op1);
                            }
                            // CodeFPUOp gets the original op.Code, while only the jump uses op1,
                            // which may be mirrored and negated; the jump is coded with signed set
                            // to false.
                            m_cpu.CodeFPUOp(op.Code, false); //! op
                            m_cpu.CodeJump(op1, false, TopOfStack.Label);

                            // Clearing Register and Label marks the comparison as used up by the
                            // jump, with no value register left behind.
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                        }
                        else
                        {
                            // Load condition into register
                            m_cpu.CodeFPUOp(op.Code, false); //! op
                            // The FPU compare yields no general register, so a fresh one is
                            // allocated to receive the setcc result.
                            Register reg = m_cpu.AllocateRegister(false);
                            Condition ccCond = m_cpu.TranslateCondition(op1, false);
                            // The V35700 flag is passed through, so CodeSetcc may emit a different
                            // sequence for newer versions.
                            m_cpu.CodeSetcc(ccCond, reg, bVersionGreaterEqualV35700);
                            TopOfStack.Register = reg;
                        }
                        break;
                    }
                // Any other operator fails the assert and returns false without generating code.
                default:
                    Assert(false, "Unsupported real operation");
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Generate code for operator with one operand in register and the other 
        /// operand in memory (compare, test, 
        /// </summary>
        /// <param name="op"></param>
        /// <param name="tcOperator"></param>
        /// <returns></returns>
        private bool GenerateRegMemOp(IOperatorExpression op, TypeClass tcOperator)
        {
            // Only binary operators qualify; like every early exit below, this returns false
            // before any code is emitted.
            if (op.Operands.Length != 2)
            {
                return false;
            }

            TypeClass tcOpType = tcOperator;
            // When tcOperator is 0, operand 0's dereferenced type class decides the operation
            // type.
            if (tcOperator == 0)
            {
                tcOpType = op.Operands[0].Type.DeRefType.Class;
            }

            // A literal on either side rules out the register/memory form.
            if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
            {
                return false; // Single operand is literal
            }

            // Determine memory area expression
            int n = Adapter.GetTypeSize(tcOpType);
            // Types under 4 bytes or non-scalar types are rejected; for example, a 2-byte type
            // returns false here.
            if (n < 4 || !Adapter.IsScalar(tcOpType))
            {
                return false;
            }
            bool bLocFirst = false;
            IExpression pExpr = null;

            // does special processing for comparison, test and assignment operator with register and memory operands
            IDataLocation pLocation = op.Operands[1].DataLocation(Scope);
            if (pLocation != null)
            {
                if (!pLocation.IsRelativ)
                {
                    pExpr = op.Operands[0];
                }
            }
            // Otherwise operand 0 is tried as memory and bLocFirst records that memory is on the
            // left, which later steers subtraction, division and comparisons. pLocation is
            // overwritten here, so if this check also fails, pExpr stays null and the method
            // returns false.
            if (pExpr == null)
            {
                pLocation = op.Operands[0].DataLocation(Scope);
                if (pLocation != null)
                {
                    if (!pLocation.IsRelativ)
                    {
                        pExpr = op.Operands[1];
                        bLocFirst = true;
                    }
                }
            }

            if (pExpr == null)
            {
                return false;
            }

            // For real types the generated operand yields no general register (reg is asserted
            // null where it is read), and the result register is set to null or freshly allocated.
            bool bFPSupport = Adapter.IsReal(tcOpType);
            switch (op.Code)
            {
                case Operator.Sub:
                case Operator.Ssub:
                    // Real subtraction passes bLocFirst so that CodeRegMemOp knows whether memory
                    // is the left or the right operand.
                    if (bFPSupport)
                    {
                        PushAttributes();
                        Adapter.Generate(pExpr);
                        PopAttributes();
                        m_cpu.CodeRegMemOp(op.Code, tcOpType, null, pLocation.Area, pLocation.Offset, bLocFirst);
                        TopOfStack.Register = null;
                    }
                    else
                    {
                        // Integer memory-minus-register is not handled and returns false; only
                        // register minus memory, with operand 0 in the register, is coded.
                        if (bLocFirst)
                        {
                            return false; // Unsupported operator
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(pExpr);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            TypeClass tc = tcOpType;

                            // Pointer minus pointer from V35340 on is coded with type Dword
                            // instead of the operand type.
                            if (op.Operands[0].Type.DeRefType.Class == TypeClass.Pointer &&
                                op.Operands[1].Type.DeRefType.Class == TypeClass.Pointer &&
                                bVersionGreaterEqualV35340)
                            {
                                tc = TypeClass.Dword; //Optimization
                            }

                            m_cpu.CodeRegMemOp(op.Code, tc, reg, pLocation.Area, pLocation.Offset);
                            TopOfStack.Register = reg;
                        }
                    }
                    return true;
                case Operator.Mul:
                case Operator.Smul:
                    // Multiplication is handled only for reals, and bLocFirst is not passed
                    // because the operand order does not change the product.
                    if (bFPSupport)
                    {
                        PushAttributes();
                        Adapter.Generate(pExpr);
                        PopAttributes();
                        m_cpu.CodeRegMemOp(op.Code, tcOpType, null, pLocation.Area, pLocation.Offset);
                        TopOfStack.Register = null;
                        return true;
                    }
                    return false;
                case Operator.Div:
                case Operator.Sdiv:
                    // Division is handled only for reals, and bLocFirst is passed so the
                    // memory/value order is kept.
                    if (bFPSupport)
                    {
                        PushAttributes();
                        Adapter.Generate(pExpr);
                        PopAttributes();
                        m_cpu.CodeRegMemOp(op.Code, tcOpType, null, pLocation.Area, pLocation.Offset, bLocFirst);
                        TopOfStack.Register = null;
                        return true;
                    }
                    return false;
                // Commutative operators accept memory on either side without using bLocFirst; the
                // loaded register is reused for the result, and for reals it must be null.
                case Operator.Add:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.Sadd:
                    {
                        PushAttributes();
                        Adapter.Generate(pExpr);
                        Register reg = TopOfStack.Register;
                        PopAttributes();
                        if (bFPSupport)
                        {
                            Assert(reg == null, "Invalid operator");
                        }
                        m_cpu.CodeRegMemOp(op.Code, tcOpType, reg, pLocation.Area, pLocation.Offset);
                        TopOfStack.Register = reg;
                        return true;
                    }
                //test and compare operator can be translated into one instruction with memory and one register operand
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Great:
                case Operator.Less:
                case Operator.Greatequal:
                case Operator.Lessequal:
                case Operator.Sgreat:
                case Operator.Sless:
                case Operator.Sgreatequal:
                case Operator.Slessequal:
                case Operator.Sequal:
                case Operator.Sunequal:
                    {
                        // From V35700 on, real comparisons without SSE2 are declined here before
                        // any code is generated.
                        if (bVersionGreaterEqualV35700 && Adapter.IsReal(tcOpType) && m_bSSE2 == false)
                        {
                            return false;
                        }

                        bool bOptimizeJump = TopOfStack.OptimizeJump;
                        // Signed condition codes are used only for signed non-real types; for
                        // reals bSigned is false.
                        bool bSigned = Adapter.IsSigned(tcOpType) && !Adapter.IsReal(tcOpType);
                        PushAttributes();
                        Adapter.Generate(pExpr);
                        Register reg = TopOfStack.Register;
                        PopAttributes();
                        Operator op1 = op.Code;

                        // With memory on the left the relation is mirrored, because the register
                        // holds the right-hand operand; for example, mem > reg becomes Less, i.e.
                        // reg < mem. Equality operators are unchanged.
                        if (bLocFirst)
                        {
                            // Switch operands
                            switch (op.Code)
                            {
                                case Operator.Great:
                                case Operator.Sgreat:
                                    op1 = Operator.Less;
                                    break;
                                case Operator.Less:
                                case Operator.Sless:
                                    op1 = Operator.Great;
                                    break;
                                case Operator.Greatequal:
                                case Operator.Sgreatequal:
                                    op1 = Operator.Lessequal;
                                    break;
                                case Operator.Lessequal:
                                case Operator.Slessequal:
                                    op1 = Operator.Greatequal;
                                    break;
                            }
                        }

                        // The jump form passes op1, which may be mirrored and negated, to both
                        // CodeRegMemOp and CodeJump. Afterwards the integer register is freed
                        // because no value stays in it, while for reals reg must be null.
                        if (bOptimizeJump)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            // Code conditional jump
                            if (TopOfStack.JumpIfFalse)
                            {
                                op1 = Adapter.NegateCondition(op1);
                            }
                            m_cpu.CodeRegMemOp(op1, tcOpType, reg, pLocation.Area, pLocation.Offset);
                            m_cpu.CodeJump(op1, bSigned, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            if (!Adapter.IsReal(tcOpType))
                                m_cpu.FreeRegister(reg);
                            else
                                Assert(reg == null, "Invalid register usage");
                        }
                        else
                        {
                            // Generate comparison operator
                            m_cpu.CodeRegMemOp(op.Code, tcOpType, reg, pLocation.Area, pLocation.Offset);
                            // In the value form the compare gets the original op.Code, and only
                            // the condition code is taken from the possibly mirrored op1.
                            Condition cc = m_cpu.TranslateCondition(op1, bSigned);
                            // Load condition into register
                            if (Adapter.IsReal(tcOpType))
                            {
                                Assert(reg == null, "Invalid register usage");
                                reg = m_cpu.AllocateRegister(false);
                            }
                            m_cpu.CodeSetcc(cc, reg);
                            TopOfStack.Register = reg;
                        }
                        return true;
                    }
            }
            // Operators not listed in the switch fall through to false.
            return false;
        }

        /// <summary>
        /// Generate code for operator with constant operand
        /// </summary>
        /// <param name="op"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool GenerateConstOp(IOperatorExpression op, ICompiledType type)
        {
            // Float not supported because x87 requires two registers
            // optimization not usable with floats because x87 registers not usable with gp-registers
            TypeClass tcOpType = op.Operands[0].Type.DeRefType.Class;
            // The check uses operand 0's type; real and non-scalar types return false before any
            // code is generated.
            if (Adapter.IsReal(tcOpType) || !Adapter.IsScalar(tcOpType))
                return false;

            switch (op.Code)
            {
                case Operator.Shl:
                case Operator.Rol:
                case Operator.Ror:
                case Operator.Shr:
                case Operator.Sub:
                case Operator.Ssub:
                    {
                        uint data;
                        // Shifts, rotates and subtraction are not commutative, so only a literal
                        // right operand qualifies. A literal on the left, or a literal that
                        // GetLiteral rejects, reaches break and returns false.
                        if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), tcOpType, out data))
                        {
                            // Operand op number 2 is literal
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();

                            // INT is extended to 32 or 64 bit, so BigEndian CPU 
                            // have to shift bits because widening 
                            if (op.Code == Operator.Shr && IsIntermediateResult(op.Operands[0]))
                            {
                                m_cpu.CodeExtendRegister(tcOpType, reg);
                            }

                            m_cpu.CodeOperatorConst(op.Code, tcOpType, reg, data);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        break;
                    }
                case Operator.Add:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.Sadd:
                    {
                        uint data;
                        // Commutative operators accept the literal on either side, with the left
                        // checked first; if both are literals, operand 0 becomes the constant and
                        // operand 1 is generated.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), tcOpType, out data))
                        {
                            // Operand op number 1 is literal
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, tcOpType, reg, data);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        else if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), tcOpType, out data))
                        {
                            // Operand op number 2 is literal
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            Register reg = TopOfStack.Register;
                            PopAttributes();
                            m_cpu.CodeOperatorConst(op.Code, tcOpType, reg, data);
                            TopOfStack.Register = reg;
                            return true;
                        }
                        break;
                    }
                //test and comparison op, which could translated into test and compare operation with register and constant operands
                case Operator.Equal:
                case Operator.Unequal:
                case Operator.Lessequal:
                case Operator.Less:
                case Operator.Greatequal:
                case Operator.Great:
                case Operator.Sgreat:
                case Operator.Sless:
                case Operator.Sgreatequal:
                case Operator.Slessequal:
                case Operator.Sequal:
                case Operator.Sunequal:
                    {
                        bool bOptimizeJump = TopOfStack.OptimizeJump;
                        uint nLit = 0;
                        bool bSigned = false;
                        bool bLitFirst = false;
                        Register reg = null;
                        // Exactly one operand is generated into reg and the other becomes nLit; if
                        // neither is a literal that GetLiteral accepts, the method returns false.
                        if (op.Operands[0].IsLiteral && GetLiteral(op.Operands[0].Literal(m_scope), tcOpType, out nLit))
                        {
                            // Operand op number 1 is literal
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            // bSigned simply follows the type, because reals were already excluded
                            // at the top.
                            bSigned = Adapter.IsSigned(tcOpType);
                            bLitFirst = true;
                        }
                        else if (op.Operands[1].IsLiteral && GetLiteral(op.Operands[1].Literal(m_scope), tcOpType, out nLit))
                        {
                            // Operand op number 2 is literal
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            reg = TopOfStack.Register;
                            PopAttributes();
                            bSigned = Adapter.IsSigned(tcOpType);
                        }
                        else
                        {
                            return false; // No literals
                        }
                        Operator op1 = op.Code;

                        // A literal on the left mirrors the relation, since reg holds the
                        // right-hand operand. For example, 5 < x is tested as x > 5, with Less
                        // turned into Great.
                        if (bLitFirst)
                        {
                            // Switch operands
                            switch (op.Code)
                            {
                                case Operator.Great:
                                case Operator.Sgreat:
                                    op1 = Operator.Less;
                                    break;
                                case Operator.Less:
                                case Operator.Sless:
                                    op1 = Operator.Great;
                                    break;
                                case Operator.Greatequal:
                                case Operator.Sgreatequal:
                                    op1 = Operator.Lessequal;
                                    break;
                                case Operator.Lessequal:
                                case Operator.Slessequal:
                                    op1 = Operator.Greatequal;
                                    break;
                            }
                        }

                        if (bOptimizeJump)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");
                            // Code conditional jump
                            if (TopOfStack.JumpIfFalse)
                            {
                                op1 = Adapter.NegateCondition(op1);
                            }
                            // reg and nLit go straight to this CodeJump overload together with
                            // tcOpType, and no CodeOperatorConst is emitted on this path; the
                            // register is freed afterwards.
                            m_cpu.CodeJump(op1, tcOpType, reg, nLit, TopOfStack.Label);
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;
                            m_cpu.FreeRegister(reg);
                        }
                        else
                        {
                            // Generate comparison operator
                            m_cpu.CodeOperatorConst(op.Code, tcOpType, reg, nLit);
                            //Load condition into register
                            Condition cc = m_cpu.TranslateCondition(op1, bSigned);
                            // In the value path the compare used op.Code, the condition uses op1,
                            // which may be mirrored, and setcc overwrites the operand register,
                            // which then holds the result.
                            m_cpu.CodeSetcc(cc, reg);
                            TopOfStack.Register = reg;
                        }
                        return true;
                    }
            }
            // Operators outside the three groups return false without generating code.
            return false;
        }
    }
}
