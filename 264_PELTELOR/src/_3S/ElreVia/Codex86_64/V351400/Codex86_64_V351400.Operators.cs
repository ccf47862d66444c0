/*
 * Emits x86-64 code for one operator expression node and leaves the register holding its value in
 * TopOfStack.Register. A few operators are handled directly. Vector, SSE2/AVX, register-memory,
 * x87 and constant-operand forms are then offered to helper generators, and only what they all
 * decline reaches the integer switch. Every operand is produced by a recursive Adapter.Generate
 * call wrapped in PushAttributes/PopAttributes, and its register is read from TopOfStack before
 * the pop. Fixed registers that x86 instructions require (RAX, RCX, RDX) are claimed with Use/Lock
 * and released with Free/Unlock or by copying the value back.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    using System;

    using PELTELOR.ElreVia.Core.LanguageModel;

    public partial class Codex86_64_V351400 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        /// <summary>
        /// Generates code for op and returns true once it is handled; an unknown operator asserts
        /// and returns false. type is the result type, and anNestingDepths[0] and [1] pick which
        /// operand of a binary operator is generated first.
        /// </summary>
        public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
        {
            // These two locals only satisfy the ref parameters of NeedsExternalFunctionCall and
            // are not read again; the assert requires that this operator can be coded inline.
            string strExtCname = "";
            TypeClass extCclass = TypeClass.UNKNOWN;
            Assert(!NeedsExternalFunctionCall(op, op.Type, ref strExtCname, ref extCclass),
                "Operator needs external function call");

            // GetLTick and MemoryBarrier are handled before op.Operands[0] is read below, and
            // neither reads an operand; each takes the register returned by the CPU helper as its
            // result.
            if (op.Code == Operator.GetLTick)
            {
                Assert(m_bLTick, "__GetLTick not supported");
                TopOfStack.Register = m_cpu.CodeGetLTick();
                return true;
            }

            if (op.Code == Operator.MemoryBarrier)
            {
                TopOfStack.Register = m_cpu.CodeMemoryBarrier();
                return true;
            }

            // opndClass is the class of the first operand after dereferencing, which can differ
            // from the result class type.Class. A comparison of two REAL values, for example,
            // yields a BOOL but must be coded as a real comparison.
            TypeClass opndClass = op.Operands[0].Type.DeRefType.Class;

            int nOperands = op.Operands.Length;
            switch (op.Code)
            {
                //--- traverse operands ? ---

                case Operator.Paren:
                // Parenthesis and unary plus emit no code: the operand's register becomes the
                // result unchanged.
                case Operator.Pos:
                    {
                        // The operand is generated in a fresh attribute frame, its register is
                        // taken before PopAttributes, and it is then stored into the caller's
                        // frame as this node's result.
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regOpnd0 = this.TopOfStack.Register;
                        this.PopAttributes();

                        this.TopOfStack.Register = regOpnd0;
                        return true;
                    }

                case Operator.Neg:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regOpnd = this.TopOfStack.Register;
                        this.PopAttributes();

                        // Negation works in place on the operand register, so that register stays
                        // the result.
                        this.m_cpu.CodeOperator(op.Code, type.Class, regOpnd, null);

                        this.TopOfStack.Register = regOpnd;
                        return true;
                    }

                // Operand 0 is the selector and operands 1..n-1 are the alternatives. Every
                // alternative except the last is guarded by a compare of the selector against its
                // zero-based index, and the last runs for any other selector value. With operands
                // (c, a, b): if c != 0 jump to Sel_NEXT1, otherwise evaluate a and jump to END; at
                // Sel_NEXT1 evaluate b; so c == 0 gives a and any other c gives b.
                case Operator.Sel:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regCond = this.TopOfStack.Register;
                        this.PopAttributes();

                        string strEnd = Operator.Sel.ToString() + "_END";
                        strEnd = this.Adapter.MakeUniqueLabel(strEnd);
                        string strNext = Operator.Sel.ToString() + "_NEXT";
                        // strNextLabel carries the label created in one iteration so the following
                        // iteration can define it at the start of its alternative.
                        string strNextLabel = "";

                        TypeClass classType = op.Operands[1].Type.Class;
                        bool bIsReal = this.Adapter.IsReal(classType);
                        Register regResult = null;

                        // A non-real result uses a general register and a real result under
                        // SSE2/AVX uses a scalar XMM register. In the remaining x87 case regResult
                        // stays null and no moves are made.
                        if (bIsReal == false)
                            regResult = m_cpu.AllocateRegister(); /// Hilfsregister für Zwischenergebnis
                        else
                        {
                            if (bSSE2 == true || bAVX == true)
                                regResult = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
                        }

                        // The FPU stack depth is saved and restored before each alternative,
                        // because only one branch runs at run time, so each must be generated from
                        // the same depth.
                        int nFPUEntries = m_cpu.FPUEntries;
                        for (int i = 1; i < nOperands; i++)
                        {
                            if (i > 1)
                                m_cpu.DefineLabel(strNextLabel);

                            if (i < nOperands - 1)
                            {
                                strNextLabel = this.Adapter.MakeUniqueLabel(strNext + i.ToString());
                                // The selector is compared as DINT with the constant i-1, and the
                                // jump skips this alternative when they differ.
                                m_cpu.CodeJump(Operator.NE, TypeClass.DINT, regCond, (uint)(i - 1), strNextLabel);
                            }

                            m_cpu.FPUEntries = nFPUEntries;

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[i]);
                            Register regOpnd = this.TopOfStack.Register;
                            this.PopAttributes();

                            if ((bIsReal == false) || (bSSE2 == true || bAVX == true))
                            {
                                // Each alternative's value is copied into the shared result
                                // register and its own register is freed, so every path reaches
                                // END with the value in the same place.
                                m_cpu.CodeMove(regOpnd, regResult, classType);
                                m_cpu.DeallocateRegister(regOpnd);
                            }

                            // The last alternative needs no jump because it falls through to END.
                            if (i < nOperands - 1)
                                m_cpu.CodeJump(strEnd);
                        }

                        m_cpu.DefineLabel(strEnd);
                        // The selector register is freed only here, after every guard jump has
                        // used it.
                        m_cpu.DeallocateRegister(regCond);

                        this.TopOfStack.Register = regResult;
                        return true;
                    }

                // Operand 0 is a BOOL condition: if it is zero, control jumps to NEXT and operand
                // 2 is evaluated; otherwise operand 1 is evaluated and control jumps to END. The
                // register of operand 1 is the result on both paths.
                case Operator.Move:
                    {
                        TypeClass classOpnd1 = op.Operands[1].Type.Class;
                        bool bOpnd1IsReal = this.Adapter.IsReal(classOpnd1);

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regOpnd0 = this.TopOfStack.Register;
                        this.PopAttributes();

                        string strEnd = Operator.Move.ToString() + "_END";
                        strEnd = this.Adapter.MakeUniqueLabel(strEnd);

                        string strNext = Operator.Move.ToString() + "_NEXT";
                        strNext = this.Adapter.MakeUniqueLabel(strNext);

                        m_cpu.CodeJump(Operator.Equal, TypeClass.BOOL, regOpnd0, 0, strNext);
                        // The condition is only needed for this one jump, so its register is
                        // released at once.
                        m_cpu.DeallocateRegister(regOpnd0);

                        // The FPU depth is saved here and restored before operand 2 so both
                        // branches start from the same x87 stack state.
                        int nFPUEntries = m_cpu.FPUEntries;

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register regOpnd1 = this.TopOfStack.Register;
                        this.PopAttributes();

                        m_cpu.CodeJump(strEnd);
                        m_cpu.DefineLabel(strNext);

                        m_cpu.FPUEntries = nFPUEntries;

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[2]);
                        Register regDefault = this.TopOfStack.Register;
                        this.PopAttributes();

                        // On the operand-2 path the value is copied into the register that operand
                        // 1 uses on the other path, so both paths leave the result in one
                        // register.
                        if (!bOpnd1IsReal || bSSE2 || bAVX)
                        {
                            m_cpu.CodeMove(regDefault, regOpnd1, classOpnd1);
                        }

                        m_cpu.DefineLabel(strEnd);

                        // The operand-2 register is freed only after END. In the x87 case
                        // TopOfStack.Register is not assigned here.
                        if (!bOpnd1IsReal || bSSE2 || bAVX)
                        {
                            m_cpu.DeallocateRegister(regDefault);
                            this.TopOfStack.Register = regOpnd1;
                        }
                        return true;
                    }

                // Operand 0 yields an address and operand 1 an amount. The 64-bit value at the
                // address is loaded into a temporary, the amount is added, and the sum is stored
                // back. The address register is left as the result.
                case Operator.Increment:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regAddress = this.TopOfStack.Register;
                        this.PopAttributes();

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register regValue = this.TopOfStack.Register;
                        this.PopAttributes();

                        Register regTemporary = m_cpu.AllocateRegister();
                        m_cpu.CodeLoad(TypeClass.LWORD, regAddress, null, 2, regTemporary, -1);
                        m_cpu.CodeOperator(Operator.Plus, TypeClass.LWORD, regTemporary, regValue);
                        m_cpu.CodeStore(TypeClass.LWORD, regAddress, null, 2, regTemporary, -1);
                        m_cpu.DeallocateRegister(regTemporary);
                        m_cpu.DeallocateRegister(regValue);

                        this.TopOfStack.Register = regAddress;
                        return true;
                    }

                // Short-circuit AND THEN / OR ELSE are delegated entirely to GenerateShortCircuit.
                case Operator.AndThen:
                case Operator.OrElse:
                    {
                        GenerateShortCircuit(op, type);
                        return true;
                    }

                default:
                    break;
            }

            // The order of these checks decides which generator claims an operator. Vector
            // operators come first, then reals under SSE2/AVX, then register-memory forms, then
            // x87 reals, then constant-operand forms. Only an integer operator that all of them
            // decline falls through to the switch below.
            if (op.Code == Operator.VectorBroadcast || op.Code == Operator.VectorSet)
                return GenerateOpVecSetAVX_SSE2(op, anNestingDepths, type.Class);

            if (op.Code == Operator.VectorLoadAligned || op.Code == Operator.VectorLoad)
                return GenerateLoadVecAVX_SSE2(op);

            if (op.Code == Operator.VectorStore)
                return GenerateStoreVecAVX_SSE2(op);

            if (IsVectorOperator(op.Code))
                return GenerateOpVecAVX_SSE2(op, anNestingDepths, type.Class);

            if (this.Adapter.IsReal(opndClass) && (bSSE2 || bAVX))
                return GenerateOpAVX_SSE2(op, anNestingDepths, type.Class);

            if (GenerateRegMemOp(op, type.Class))
                return true;

            if (this.Adapter.IsReal(opndClass))
                return GenerateFPUOp(op, anNestingDepths, type.Class);

            if (GenerateConstOp(op, type))
                return true;

            switch (op.Code)
            {
                //--- Arithmetik und Vergleich ---

                case Operator.MIN:
                case Operator.MAX:
                case Operator.Bitand:
                case Operator.Plus:
                case Operator.Minus:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                    {
                        // Every case in this group is binary and computes in two-operand form: the
                        // result overwrites leftReg and rightReg is freed.
                        Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

                        Register leftReg = null;
                        Register rightReg = null;

                        /// Initial Nesting Depths
                        /// Diejenige Strategie ist optimal, bei der der rechte und linke
                        /// Zweig des Unterbaumes gleich mächtig ist.

                        if (anNestingDepths[0] >= anNestingDepths[1])
                        // links zuerst
                        {
                            // The operand with the greater nesting depth is generated first, and
                            // ties go to the left, so the deeper subtree is evaluated while fewer
                            // registers are held. Depths [3,1] generate left then right, and [1,3]
                            // generate right then left.
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }
                        else
                        // rechts zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }

                        // The code class normally follows the result type; it is overridden only
                        // for pointer subtraction below.
                        TypeClass targetClass = type.Class;

                        /// POINTER - POINTER
                        if (op.Code == Operator.Minus || op.Code == Operator.MinusExpr)
                        {
                            // When both operands dereference to POINTER and the version flag is
                            // set, the subtraction is coded as LWORD, a full 64-bit difference.
                            if (op.Operands[0].Type.DeRefType.Class == TypeClass.POINTER && op.Operands[1].Type.DeRefType.Class == TypeClass.POINTER && bVersionGreaterEqualV35340)
                            {
                                targetClass = TypeClass.LWORD;
                            }
                        }

                        this.m_cpu.CodeOperator(op.Code, targetClass, leftReg, rightReg);

                        this.m_cpu.DeallocateRegister(rightReg);


                        TopOfStack.Register = leftReg;
                        break;
                    }

                case Operator.Div:
                case Operator.Mod:
                    {
                        Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

                        // x86 division takes its dividend in RAX and uses RDX for the upper half
                        // and the remainder, so this case arranges for the left operand to be in
                        // RAX and keeps the divisor out of RDX.
                        Register leftReg = null;
                        Register rightReg = null;
                        bool bSwitchRegs = false;

                        if (anNestingDepths[0] >= anNestingDepths[1])
                        // links zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            // The left value is copied into RAX, and RAX is claimed before the
                            // right operand is generated. bSwitchRegs records that the result must
                            // be copied back into leftReg and RAX freed afterwards.
                            if (leftReg.Name != Registername.RAX)
                            {
                                /// a = b / f(...)
                                m_cpu.R_RAX.Use();

                                m_cpu.CodeMove(leftReg, m_cpu.R_RAX, type.Class);
                                bSwitchRegs = true;
                            }

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }
                        else
                        // rechts zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            if (leftReg.Name != Registername.RAX)
                            {
                                /// a = f(...) / b
                                /// wenn AX frei , dann diesen verwenden
                                /// wenn belegt, dann mit rechts swappen
                                if (rightReg.Name == Registername.RAX)
                                {
                                    // In the right-first order the divisor may already sit in RAX;
                                    // exchanging the two registers and the variables puts the
                                    // dividend into RAX without claiming another register.
                                    m_cpu.CodeExchange(leftReg, rightReg, Adapter.IsLInteger(type.Class));

                                    Register tmp = leftReg;
                                    leftReg = rightReg;
                                    rightReg = tmp;
                                }
                                else
                                {
                                    m_cpu.R_RAX.Use();

                                    m_cpu.CodeMove(leftReg, m_cpu.R_RAX, type.Class);
                                    bSwitchRegs = true;
                                }
                            }
                        }

                        Register rOpnd;
                        // A divisor in RDX would be overwritten by the division itself, so it is
                        // moved to a newly allocated register first.
                        if (rightReg.Name == Registername.RDX)
                        {
                            /// Richtigen Opndregister sicherstellen 
                            rOpnd = m_cpu.AllocateRegister();
                            m_cpu.CodeMove(rightReg, rOpnd, type.Class);
                            m_cpu.DeallocateRegister(rightReg);
                            rightReg = rOpnd;
                        }

                        /// RAX = RAX / rightReg
                        m_cpu.CodeOperator(op.Code, type.Class, m_cpu.R_RAX, rightReg);

                        m_cpu.DeallocateRegister(rightReg);

                        // When RAX was borrowed, the quotient or remainder is copied back into
                        // leftReg and RAX is released, so leftReg holds the result in every path.
                        if (bSwitchRegs)
                        {
                            m_cpu.CodeMove(m_cpu.R_RAX, leftReg, type.Class);
                            m_cpu.R_RAX.Free();
                        }

                        TopOfStack.Register = leftReg;
                        break;
                    }

                // Multiplication is coded with RAX as the first operand, and the case arranges
                // that as the division case does.
                case Operator.Mul:
                    {
                        Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

                        Register leftReg = null;
                        Register rightReg = null;

                        if (anNestingDepths[0] >= anNestingDepths[1])
                        // links zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }
                        else
                        // rechts zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }

                        /// Sonderbehandlung, wenn rightReg == eax
                        Register useLeftReg = leftReg;
                        Register useRightReg = rightReg;
                        bool bDereference = false;
                        // If the right value is already in RAX, the roles are swapped, which is
                        // valid because multiplication is commutative; the product then lands in
                        // the former right register. If the left value is in RAX, both are used as
                        // they are.
                        if (rightReg.Name == Registername.RAX)
                        {
                            useLeftReg = rightReg;
                            useRightReg = leftReg;
                        }
                        else if ((leftReg.Name != Registername.RAX) && (rightReg.Name != Registername.RAX))
                        {
                            /// left im eax dereferenzieren, da allen x86-Rechenoperationen nur
                            /// als erstes das eax-register haben

                            m_cpu.R_RAX.Use();
                            // When neither value is in RAX, the left value is copied into RAX, and
                            // bDereference marks that the product must be copied back to leftReg
                            // and RAX freed.
                            m_cpu.CodeMove(leftReg, m_cpu.R_RAX, type.Class);
                            useLeftReg = m_cpu.R_RAX;
                            useRightReg = rightReg;
                            bDereference = true;
                        }

                        m_cpu.CodeOperator(op.Code, type.Class, useLeftReg, useRightReg);

                        if (bDereference)
                        {
                            m_cpu.CodeMove(m_cpu.R_RAX, leftReg, type.Class);
                            useLeftReg = leftReg;
                            m_cpu.R_RAX.Free();
                        }

                        // Whichever register did not receive the product is freed, and the product
                        // register becomes the result.
                        m_cpu.DeallocateRegister(useRightReg);

                        TopOfStack.Register = useLeftReg;
                        break;
                    }

                case Operator.SHL:
                case Operator.ROR:
                case Operator.ROL:
                case Operator.SHR:
                    {
                        // A variable shift or rotate count must be in RCX, so each order of
                        // generation below ends with rightReg being RCX.
                        Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

                        Register leftReg = null;
                        Register rightReg = null;

                        if (anNestingDepths[0] >= anNestingDepths[1])
                        // links zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            // For SHR an intermediate left value is first extended to the width of
                            // type.Class. A right shift moves upper bits down into the result, so
                            // those bits must be defined before the shift.
                            if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
                                m_cpu.CodeExtendRegister(type.Class, leftReg);

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            /// shift count must be in register rcx
                            if (rightReg.Name != Registername.RCX)
                            {
                                // If the value occupies RCX, exchanging it with the count register
                                // puts the count into RCX and the value elsewhere without claiming
                                // a further register.
                                if (leftReg.Name == Registername.RCX)
                                {
                                    m_cpu.CodeExchange(leftReg, rightReg, Adapter.IsLInteger(type.Class));

                                    Register tmp = rightReg;
                                    rightReg = leftReg;
                                    leftReg = tmp;
                                }
                                else
                                {
                                    // Otherwise RCX is claimed, the count is copied into it and
                                    // the old count register is deallocated.
                                    m_cpu.R_RCX.Use();
                                    m_cpu.CodeMove(rightReg, m_cpu.R_RCX, type.Class);
                                    m_cpu.DeallocateRegister(rightReg);
                                    rightReg = m_cpu.R_RCX;
                                }
                            }
                        }
                        else
                        // rechts zuerst
                        {
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            if (rightReg.Name != Registername.RCX)
                            {
                                // In the right-first order the count is placed in RCX before the
                                // left operand is generated, so RCX is already claimed while the
                                // left value is evaluated.
                                m_cpu.R_RCX.Use();
                                m_cpu.CodeMove(rightReg, m_cpu.R_RCX, type.Class);
                                m_cpu.DeallocateRegister(rightReg);
                                rightReg = m_cpu.R_RCX;
                            }

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
                                m_cpu.CodeExtendRegister(type.Class, leftReg);
                        }

                        m_cpu.CodeOperator(op.Code, type.Class, leftReg, rightReg);
                        // The count register (RCX, or the register exchanged into that role) is
                        // released, and the shifted value in leftReg is the result.
                        rightReg.Free();

                        TopOfStack.Register = leftReg;
                        break;
                    }

                case Operator.Not:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regOpnd = this.TopOfStack.Register;
                        this.PopAttributes();

                        // Not is applied in place on the operand register.
                        m_cpu.CodeOperator(op.Code, type.Class, regOpnd, null);

                        // For BOOL and BIT, flipping every bit turns 1 into ...FE, and masking
                        // with 1 reduces it to 0, so the value stays 0 or 1. Other classes are
                        // instead extended back to the width of type.Class.
                        if ((type.Class == TypeClass.BOOL) || (type.Class == TypeClass.BIT))
                            m_cpu.CodeOperatorConst(Operator.And, type.Class, regOpnd, 1);
                        else
                            m_cpu.CodeExtend(regOpnd, type.Class, false);

                        this.TopOfStack.Register = regOpnd;
                        break;
                    }

                case Operator.LessOrEqual:
                case Operator.GreaterOrEqual:
                case Operator.Less:
                case Operator.Greater:
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.GT:
                case Operator.GE:
                case Operator.EQ:
                case Operator.LE:
                case Operator.LT:
                case Operator.NE:
                    {
                        // When OptimizeJump is set, the comparison emits a conditional jump to the
                        // frame's label instead of producing a value.
                        bool bJmpIfFalse = TopOfStack.OptimizeJump;

                        Register leftReg = null;
                        Register rightReg = null;

                        if (anNestingDepths[0] >= anNestingDepths[1])
                        {
                            ///links zuerst <=
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }
                        else
                        {
                            ///rechts zuerst <=
                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[1]);
                            rightReg = this.TopOfStack.Register;
                            this.PopAttributes();

                            this.PushAttributes();
                            this.Adapter.Generate(op.Operands[0]);
                            leftReg = this.TopOfStack.Register;
                            this.PopAttributes();
                        }

                        if (bJmpIfFalse)
                        {
                            Assert(TopOfStack.Label != null, "Label not known");

                            Operator cmpOp = op.Code;
                            if (TopOfStack.JumpIfFalse)
                            {
                                // With JumpIfFalse the condition is negated, so the jump is taken
                                // when the comparison is false. For example, Less then jumps on
                                // the negated condition.
                                cmpOp = this.Adapter.NegateCondition(cmpOp);
                            }

                            // The compare and the condition use opndClass, the class of the
                            // compared operands, not the BOOL result class.
                            m_cpu.CodeJump(cmpOp, opndClass, leftReg, rightReg, TopOfStack.Label);

                            // No value register remains and the label has been consumed, so both
                            // are cleared and both operand registers are freed.
                            TopOfStack.Register = null;
                            TopOfStack.Label = null;

                            m_cpu.DeallocateRegister(leftReg);
                            m_cpu.DeallocateRegister(rightReg);
                        }
                        else
                        {
                            m_cpu.CodeOperator(op.Code, opndClass, leftReg, rightReg);

                            // The condition code depends on whether the operand class is signed,
                            // and setcc writes the 0/1 result into leftReg, which becomes the
                            // result.
                            Condition condition = m_cpu.TranslateCondition(op.Code, this.Adapter.IsSigned(opndClass));

                            m_cpu.CodeSetcc(condition, leftReg);


                            m_cpu.DeallocateRegister(rightReg);
                            TopOfStack.Register = leftReg;
                        }
                        break;
                    }

                case Operator.AddressOf:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regOpnd = this.TopOfStack.Register;
                        this.PopAttributes();
                        // The operand's register is the result. CodeOperator is emitted on it only
                        // when the operand class is signed.
                        this.TopOfStack.Register = regOpnd;

                        if (!(this.Adapter.IsSigned(opndClass)))
                            break;

                        m_cpu.CodeOperator(op.Code, opndClass, regOpnd, null);
                        break;
                    }

                // The operands are generated in the fixed order min, value, max, regardless of
                // nesting depths. MAX(min, value) is formed in regMin, then MIN with max, so min
                // 0, value 15 and max 10 give MAX 15 and then 10.
                case Operator.LIMIT:
                    {
                        /// Limit-Operator: MIN(MAX(<min>, <val>), <max>)

                        /// Minimum
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regMin = this.TopOfStack.Register;
                        this.PopAttributes();

                        /// Wert
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register regVal = this.TopOfStack.Register;
                        this.PopAttributes();

                        this.m_cpu.CodeOperator(Operator.MAX, type.Class, regMin, regVal);
                        this.m_cpu.DeallocateRegister(regVal);

                        /// Maximum
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[2]);
                        Register regMax = this.TopOfStack.Register;
                        this.PopAttributes();

                        this.m_cpu.CodeOperator(Operator.MIN, type.Class, regMin, regMax);
                        this.m_cpu.DeallocateRegister(regMax);

                        this.TopOfStack.Register = regMin;
                        break;
                    }

                // Operand 0 yields an address and operand 1 a value. The operation is coded with
                // the class of the pointed-to base type. The address register is freed and the
                // value register is the result.
                case Operator.XAdd:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regAddress = this.TopOfStack.Register;
                        this.PopAttributes();

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register regValue = this.TopOfStack.Register;
                        this.PopAttributes();

                        m_cpu.CodeOperator(op.Code, op.Operands[0].Type.BaseType.Class, regAddress, regValue);
                        m_cpu.DeallocateRegister(regAddress);

                        TopOfStack.Register = regValue;
                        break;
                    }

                case Operator.CompareAndSwap:
                    {
                        /// make sure the reg is free
                        this.m_cpu.RegMan.R_RAX.Lock();

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register regDest = this.TopOfStack.Register;
                        this.PopAttributes();

                        /// comparevalue must be in register eax
                        this.m_cpu.RegMan.R_RAX.Unlock();

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register regCmp = this.TopOfStack.Register;
                        this.PopAttributes();

                        bool becameComparater = false;
                        /// eax
                        if (regCmp.Name != Registername.RAX)
                        {
                            // If the destination register is RAX, exchanging it with the compare
                            // register puts the compare value into RAX and swaps the variables to
                            // match.
                            if (regDest.Name == Registername.RAX)
                            {
                                m_cpu.CodeExchange(regDest, regCmp, true);

                                Register tmp = regDest;
                                regDest = regCmp;
                                regCmp = tmp;
                            }
                            else
                            {
                                // Otherwise RAX is claimed and the compare value copied into it,
                                // and becameComparater records that the value must be copied back
                                // afterwards.
                                m_cpu.R_RAX.Use();
                                m_cpu.CodeMove(regCmp, m_cpu.R_RAX, TypeClass.LWORD);
                                becameComparater = true;
                            }
                        }

                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[2]);
                        Register regNewVal = this.TopOfStack.Register;
                        this.PopAttributes();

                        // The CPU's compare-exchange takes its comparand from RAX and leaves the
                        // value read from memory there, so RAX holds the outcome after this call.
                        m_cpu.CodeCompareAndSwap(opndClass, regDest, regNewVal);

                        m_cpu.DeallocateRegister(regDest);
                        m_cpu.DeallocateRegister(regNewVal);

                        // When RAX was borrowed, its content is copied back into regCmp and RAX is
                        // released; regCmp is the result in both paths.
                        if (becameComparater)
                        {
                            m_cpu.CodeMove(m_cpu.R_RAX, regCmp, TypeClass.LWORD);
                            m_cpu.R_RAX.Free();
                        }

                        TopOfStack.Register = regCmp;
                        break;
                    }

                default:
                    {
                        // Any integer operator not matched above asserts and reports failure by
                        // returning false.
                        Assert(false, "Codex86-64: Unknown operator");
                        return false;
                    }
            }
            // Every case that ends with break has set TopOfStack.Register, or cleared it for a
            // jump, and reports success here.
            return true;
        }
    }
}
