/*
 * Emits SSE2 code for vector expressions, where a vector lives in a chain of XMM registers linked
 * through PartnerReg, head first. GenerateOpVecSetSSE2 builds such a chain from scalar operands,
 * GenerateLoadVecSSE2 and GenerateStoreVecSSE2 move a chain to and from memory in 16-byte steps,
 * and GenerateOpVecSSE2 applies negation, dot product and lane-wise arithmetic, using
 * SumReduceVecRegisters_SSE2 to fold a chain into one register. Each generator evaluates its
 * operands through Adapter.Generate between PushAttributes and PopAttributes, reads each operand's
 * register from TopOfStack.Register, and leaves its own result chain there. Registers that do not
 * end up in the result are freed before returning.
 */
using PELTELOR.ElreVia.Core.Element;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SourceDebugger;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;
using System.Windows.Forms;

using TargetSettingsPlugInNamespace;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public partial class Codex86_64_V351500 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        private static Version s_runtimeVersion_351200 = new Version(3, 5, 12, 0);
        /// <summary>
        /// Byte width of one XMM register; load and store advance the memory offset by this much
        /// for each full register.
        /// </summary>
        private static readonly int XMM_REG_SIZE = 16;

        /// <summary>
        /// Emits code that packs the scalar operands into a new vector register chain and leaves
        /// its head in TopOfStack.Register. If the base class is neither REAL nor LREAL and any
        /// operand is not a literal zero, no code is emitted and the result register stays null.
        /// </summary>
        private bool GenerateOpVecSetSSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            Assert(bSSE2, "Unsupported vector operation.");
            TypeClass baseTypeClass = op.Operands[0].Type.Class;
            // Stays true only when every operand is a literal whose RealValue is 0.0. In that case
            // no operand is evaluated, and each register of the allocated chain is cleared by
            // XORing it with itself.
            bool zeroInitialize = true;
            foreach (IExpression expr in op.Operands)
            {
                if (!(expr is ILiteralExpression) || (expr as ILiteralExpression).RealValue != 0.0)
                {
                    zeroInitialize = false;
                    break;
                }
            }
            int dim = op.Operands.Length;
            Register regs = null;
            if (zeroInitialize)
            {
                regs = AllocateVectorRegister(baseTypeClass, dim);
                for (Register reg = regs; reg != null; reg = reg.PartnerReg)
                {
                    m_cpu.CodeSSE2VecXOR(reg, reg);
                }
            }
            else if (baseTypeClass == TypeClass.REAL)
            {
                // REAL path, four floats per register. Operands are taken in pairs, and each pair
                // is interleaved by an unpack into partner_reg[0] or partner_reg[1]. Every two
                // pairs are then joined with MOVLHPS into one full register, which is appended to
                // the chain. Literal zeros and the padding after the last operand share zero_reg,
                // which is created lazily and cleared with XOR. Example for (a, 0, b, c): the
                // unpacks give [a,0] and [b,c], MOVLHPS gives [a,0,b,c], and the loop stops at i =
                // 3.
                Register last_reg = null;
                Register[] loaded_reg = new Register[2];
                Register[] partner_reg = new Register[2];
                Register zero_reg = null;
                for (int i = 0; ; i++)
                {
                    if (i < op.Operands.Length)
                    {
                        if (op.Operands[i] is ILiteralValue &&
                            (op.Operands[i] as ILiteralValue).Float == 0.0)
                        {
                            if (zero_reg == null)
                            {
                                zero_reg = m_cpu.AllocateVectorRegister();
                                m_cpu.CodeSSE2VecXOR(zero_reg, zero_reg);
                            }
                            loaded_reg[i % 2] = zero_reg;
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[i]);
                            loaded_reg[i % 2] = TopOfStack.Register;
                            PopAttributes();
                        }
                    }
                    else
                    {
                        // Past the last operand the slot is padded with zero, so the loop always
                        // ends on a whole group of four.
                        if (zero_reg == null)
                        {
                            zero_reg = m_cpu.AllocateVectorRegister();
                            m_cpu.CodeSSE2VecXOR(zero_reg, zero_reg);
                        }
                        loaded_reg[i % 2] = zero_reg;
                    }
                    if ((i % 2) == 1)
                    {
                        // When both halves are zero, the pair is just the shared zero register and
                        // no code is needed.
                        if (loaded_reg[1] == zero_reg && loaded_reg[0] == zero_reg)
                        {
                            partner_reg[(i / 2) % 2] = zero_reg;
                        }
                        else
                        {
                            // The unpack writes into loaded_reg[0]. If that is the shared zero
                            // register while partner_reg[0] still refers to it, a separate cleared
                            // register is taken so the first pair is not overwritten.
                            if ((i % 4) == 3 && loaded_reg[0] == zero_reg && partner_reg[0] == zero_reg)
                            {
                                loaded_reg[0] = m_cpu.AllocateVectorRegister();
                                m_cpu.CodeSSE2VecXOR(loaded_reg[0], loaded_reg[0]);
                            }
                            m_cpu.CodeSSE2VecUnpack(TypeClass.REAL, true, loaded_reg[0], loaded_reg[1]);
                            // The zero register now holds pair data and belongs to partner_reg, so
                            // the next zero needs a fresh register.
                            if (loaded_reg[0] == zero_reg)
                            {
                                zero_reg = null;
                            }
                            partner_reg[(i / 2) % 2] = loaded_reg[0];
                            // The second half has been copied into the pair register, so its own
                            // register is freed unless it is the shared zero register.
                            if (loaded_reg[1] != zero_reg)
                            {
                                m_cpu.FreeRegister(loaded_reg[1]);
                            }
                        }
                    }
                    if ((i % 4) == 3)
                    {
                        // A group of four zeros gets its own cleared register, which leaves the
                        // shared zero register untouched.
                        if (partner_reg[0] == zero_reg && partner_reg[1] == zero_reg)
                        {
                            Register reg = m_cpu.AllocateVectorRegister();
                            m_cpu.CodeSSE2VecXOR(reg, reg);
                            if (regs == null)
                            {
                                regs = last_reg = reg;
                            }
                            else
                            {
                                last_reg.PartnerReg = reg;
                                last_reg = reg;
                            }
                        }
                        else
                        {
                            // MOVLHPS puts the low 64 bits of the second pair into the high half
                            // of the first, which gives the four floats in operand order.
                            m_cpu.CodeSSE2VecMOVLHPS(partner_reg[0], partner_reg[1]);
                            if (partner_reg[1] != zero_reg)
                            {
                                m_cpu.FreeRegister(partner_reg[1]);
                            }
                            // As at the unpack step, a zero register used as the destination is
                            // handed over to the chain and no longer counts as the shared zero.
                            if (partner_reg[0] == zero_reg)
                            {
                                zero_reg = null;
                            }
                            partner_reg[0].IsVectorReg = true;
                            if (regs == null)
                            {
                                regs = last_reg = partner_reg[0];
                            }
                            else
                            {
                                last_reg.PartnerReg = partner_reg[0];
                                last_reg = partner_reg[0];
                            }
                        }
                        // The loop only stops at the end of a group of four, and only once every
                        // operand has been consumed.
                        if (i + 1 >= op.Operands.Length)
                        {
                            break;
                        }
                    }
                }
                // Releases the shared zero register if it was never handed over to the chain.
                if (zero_reg != null)
                {
                    m_cpu.FreeRegister(zero_reg);
                }
            }
            else if (baseTypeClass == TypeClass.LREAL)
            {
                // LREAL path, two doubles per register. The first operand of each pair provides
                // the register; the second is moved into its high half with MOVLHPS and its own
                // register is freed. A literal zero that opens a pair starts a cleared register,
                // while a literal zero in the second slot emits nothing. With three non-zero
                // operands this yields two registers, the second holding only the third operand in
                // its low half.
                Register vecRegister = null;
                Register loaded_reg = null;
                for (int i = 0; ; i++)
                {
                    if (i < op.Operands.Length)
                    {
                        IExpression expr = op.Operands[i];
                        if (expr is ILiteralValue &&
                            (expr as ILiteralValue).Float == 0.0)
                        {
                            if (loaded_reg == null)
                            {
                                loaded_reg = m_cpu.AllocateVectorRegister();
                                m_cpu.CodeSSE2VecXOR(loaded_reg, loaded_reg);
                            }
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[i]);
                            if (loaded_reg == null)
                            {
                                loaded_reg = TopOfStack.Register;
                            }
                            else
                            {
                                m_cpu.CodeSSE2VecMOVLHPS(loaded_reg, TopOfStack.Register);
                                m_cpu.FreeRegister(TopOfStack.Register);
                            }
                            PopAttributes();
                        }
                    }
                    else if (loaded_reg == null)
                    {
                        loaded_reg = m_cpu.AllocateVectorRegister();
                        m_cpu.CodeSSE2VecXOR(loaded_reg, loaded_reg);
                    }
                    if (i % 2 == 1)
                    {
                        // At the end of each pair the register is marked as a vector, appended to
                        // the chain, and the slot is cleared for the next pair.
                        loaded_reg.IsVectorReg = true;
                        if (regs == null)
                        {
                            regs = vecRegister = loaded_reg;
                        }
                        else
                        {
                            vecRegister.PartnerReg = loaded_reg;
                            vecRegister = loaded_reg;
                        }
                        loaded_reg = null;
                        if (i + 1 >= op.Operands.Length)
                        {
                            break;
                        }
                    }
                }
            } //if (baseTypeClass == TypeClass.LREAL)
            TopOfStack.Register = regs;
            return true;
        }

        /// <summary>
        /// Sums up all registers in regs list.
        /// </summary>
        /// <returns>
        /// First register of sum register list.
        /// </returns>
        private Register SumReduceVecRegisters_SSE2(TypeClass basetc, Register regs)
        {

            // Each pass roughly halves the chain. Every register adds its partner lane-wise, the
            // partner is unlinked and freed, and the register is relinked to the one after it.
            // Example with A, B, C: the first pass gives A+B followed by C; C is then moved to the
            // head, so the second pass computes C += A+B and frees A. The returned register can
            // therefore differ from the passed head, which may have been freed. A chain of one
            // register is returned unchanged.
            Register last_sum_reg = regs; // result of this process
            for (; last_sum_reg.PartnerReg != null; last_sum_reg = regs)
            {
                Register last_reg = null;
                Register next_reg;
                for (; last_sum_reg != null && last_sum_reg.PartnerReg != null; last_sum_reg = next_reg)
                {
                    m_cpu.CodeSSE2VecRROp(Operator.VECTOR_ADD, basetc, last_sum_reg, last_sum_reg.PartnerReg);
                    next_reg = last_sum_reg.PartnerReg.PartnerReg;
                    // Clearing the link before freeing keeps the freed register from pointing into
                    // the live chain.
                    last_sum_reg.PartnerReg.PartnerReg = null;
                    m_cpu.FreeRegister(last_sum_reg.PartnerReg);
                    last_sum_reg.PartnerReg = next_reg;
                    last_reg = last_sum_reg;
                }
                // An odd register left over at the end of a pass is detached from the previous sum
                // and put at the head, so it is paired first on the next pass.
                if (last_reg != null && last_sum_reg != null && last_sum_reg.PartnerReg == null)
                {
                    Register tmp = last_sum_reg;
                    last_reg.PartnerReg = null;
                    tmp.PartnerReg = regs;
                    regs = tmp;
                }
            }
            return last_sum_reg;
        }




        /// <summary>
        /// Emits code for a unary or binary vector operator and leaves the result chain in
        /// TopOfStack.Register. With two operands, one of them may be scalar. The vector type comes
        /// from whichever operand is a vector, and it fixes the element class and the dimension.
        /// </summary>
        private bool GenerateOpVecSSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            Assert(bSSE2, "Unsupported vector operation");
            int numOperands = op.Operands.Length;
            IType optype = op.Operands[0].Type.DeRefType;
            TypeClass op1tc = optype.Class;
            IType tElem1 = null;
            TypeClass op2tc = TypeClass.APPLICATION;
            IVectorType vt;
            if (numOperands == 1)
            {
                vt = (IVectorType)(object)optype;
            }
            else
            {
                tElem1 = op.Operands[1].Type.DeRefType;
                op2tc = tElem1.Class;

                //if one operand is vector and the other one is scalar, the vector type of the vector operand is used
                vt = (optype as IVectorType) ?? (tElem1 as IVectorType);
            }
            TypeClass basetc = vt.Base.Class;
            bool bVariableLength;
            int dim = vt.DimensionInt(Scope, out bVariableLength);
            // Number of registers needed for dim elements, rounded up. For example, with room for
            // 4 elements per register and dim 6, (6 + 3) / 4 = 2.
            int num_regs = (dim + MaxVectorDim(basetc) - 1) / MaxVectorDim(basetc);
            switch (op.Code)
            {
                case Operator.VECTOR_NEG:
                    Assert(1 == numOperands, "1 operand expected");
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    Register first_reg = TopOfStack.Register;
                    PopAttributes();
                    // Negation is applied in place to every register of the operand's chain, and
                    // that chain becomes the result.
                    for (Register act_reg = first_reg; act_reg != null; act_reg = act_reg.PartnerReg)
                    {
                        m_cpu.CodeSSE2VecROp(op.Code, basetc, act_reg, act_reg);
                    }
                    TopOfStack.Register = first_reg;
                    break;
                case Operator.VECTOR_DOT:
                    {
                        Assert(2 == numOperands, "2 operands expected");
                        Register left_reg;
                        Register right_reg;
                        // The operand with the greater nesting depth is generated first, while no
                        // other operand result is held in a register. On equal depth the right
                        // operand goes first.
                        if (anNestingDepths[0] > anNestingDepths[1])
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            left_reg = TopOfStack.Register;
                            PopAttributes();
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            right_reg = TopOfStack.Register;
                            PopAttributes();
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            right_reg = TopOfStack.Register;
                            PopAttributes();
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            left_reg = TopOfStack.Register;
                            PopAttributes();
                        }
                        Register first = left_reg;
                        Register other = right_reg;
                        
                        // Lane-wise products are written into the left chain. The loop follows the
                        // left chain and expects the right chain to have at least as many
                        // registers.
                        while (first != null)
                        {
                            m_cpu.CodeSSE2VecRROp(Operator.VECTOR_MUL, basetc, first, other);
                            first = first.PartnerReg;
                            other = other.PartnerReg;
                        }
                        // The reduced sum may sit in a different register than the old head, so
                        // left_reg is reassigned from the return value.
                        left_reg = SumReduceVecRegisters_SSE2(basetc, left_reg);

                        //now sum up all values of left_reg (values are in xmm reg)
                        if (basetc == TypeClass.REAL)
                        {
                            // Horizontal sum of four floats, using the right chain's head as
                            // scratch. The shuffle and the vector add combine lanes, MOVHLPS
                            // brings the upper half down, and the scalar add leaves the total in
                            // the lowest lane of left_reg.
                            m_cpu.CodeSSE2VecMov(right_reg, left_reg);
                            m_cpu.CodeSSE2VecShuffle(TypeClass.REAL, right_reg, left_reg, 0xB1); //1011 0001
                            m_cpu.CodeSSE2VecRROp(Operator.VECTOR_ADD, TypeClass.REAL, left_reg, right_reg);
                            m_cpu.CodeSSE2VecMOVHLPS(right_reg, left_reg);
                            m_cpu.CodeSSE2RROp(Operator.ADD, TypeClass.REAL, left_reg, right_reg);
                        }
                        else
                        {
                            // For two doubles, MOVHLPS moves the upper double into the scratch
                            // register and the scalar add leaves the sum in the low lane.
                            m_cpu.CodeSSE2VecMOVHLPS(right_reg, left_reg);
                            m_cpu.CodeSSE2RROp(Operator.ADD, TypeClass.LREAL, left_reg, right_reg);
                        }
                        // The whole right chain, scratch head included, is released. The result is
                        // a scalar, so left_reg is no longer marked as a vector.
                        m_cpu.FreeRegisterAndPartners(right_reg);
                        left_reg.IsVectorReg = false;
                        TopOfStack.Register = left_reg;
                        break;
                    }
                case Operator.VECTOR_ADD:
                case Operator.VECTOR_SUB:
                case Operator.VECTOR_MUL:
                case Operator.VECTOR_DIV:
                case Operator.VECTOR_AND:
                case Operator.VECTOR_OR:
                    {
                        Assert(2 == numOperands, "2 operands expected");
                        Register op1_reg;
                        Register op2_reg;
                        if (anNestingDepths[0] > anNestingDepths[1])
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            op1_reg = TopOfStack.Register;
                            PopAttributes();
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            op2_reg = TopOfStack.Register;
                            PopAttributes();
                        }
                        else
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            op2_reg = TopOfStack.Register;
                            PopAttributes();
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            op1_reg = TopOfStack.Register;
                            PopAttributes();
                        }

                        Register lastResultReg;
                        // A scalar operand is broadcast to all lanes of its single register, and
                        // the result is written into the vector operand's chain. With two vectors,
                        // the left chain takes the result.
                        if (op1tc != TypeClass.VECTOR)
                        {
                            m_cpu.CodeSSE2VecBroadcast(basetc, op1_reg, op1_reg);
                            op1_reg.IsVectorReg = true;
                            lastResultReg = op2_reg;
                        }
                        else if (op2tc != TypeClass.VECTOR)
                        {
                            m_cpu.CodeSSE2VecBroadcast(basetc, op2_reg, op2_reg);
                            op2_reg.IsVectorReg = true;
                            lastResultReg = op1_reg;
                        }
                        else
                        {
                            lastResultReg = op1_reg;
                        }
                        //actual calculation
                        int rdim = dim;
                        Register act_op1_reg = op1_reg;
                        Register act_op2_reg = op2_reg;
                        Register resultReg = lastResultReg;
                        
                        for (int i = 0; i < num_regs; i++)
                        {
                            // bpr is the number of live lanes in this register: full in every
                            // register except possibly the last. With 4 lanes and dim 6 it is 4,
                            // then 2.
                            int bpr = Math.Min(MaxVectorDim(basetc), rdim);
                            // For division, the unused lanes of a partial divisor register are
                            // filled before the divide. Other operators leave those lanes as they
                            // are.
                            if (bpr != MaxVectorDim(basetc) && op.Code == Operator.VECTOR_DIV)
                            {
                                m_cpu.CodeSSE2VecFillRemaining(basetc, bpr, act_op2_reg);
                            }
                            Register op_reg = (resultReg == act_op1_reg) ? act_op2_reg : act_op1_reg;
                            // When the result goes into the right operand, the code must still
                            // compute left op right, which matters for subtraction and division.
                            // So the operation runs on a scratch copy of the left register, and
                            // the result is moved back into the right one.
                            if (resultReg == act_op2_reg)
                            {
                                Register tmpreg = m_cpu.AllocateVectorRegister();
                                m_cpu.CodeSSE2VecMov(tmpreg, act_op1_reg);
                                m_cpu.CodeSSE2VecRROp(op.Code, basetc, tmpreg, act_op2_reg);
                                m_cpu.CodeSSE2VecMov(act_op2_reg, tmpreg);
                                m_cpu.FreeRegister(tmpreg);
                            }
                            else
                            {
                                m_cpu.CodeSSE2VecRROp(op.Code, basetc, resultReg, op_reg);
                            }
                            rdim -= bpr;
                            resultReg = resultReg.PartnerReg;
                            // A broadcast scalar has no partner, so its register stays current and
                            // is reused for every chunk.
                            if (act_op1_reg.PartnerReg != null)
                            {
                                act_op1_reg = act_op1_reg.PartnerReg;
                            }
                            if (act_op2_reg.PartnerReg != null)
                            {
                                act_op2_reg = act_op2_reg.PartnerReg;
                            }
                        } //for

                        //free registers
                        Register reg = (lastResultReg == op1_reg) ? op2_reg : op1_reg;
                        // Frees the operand chain that does not hold the result, clearing each
                        // link first. For a broadcast scalar this is its single register.
                        for (; reg != null; )
                        {
                            Register nextReg = reg.PartnerReg;
                            reg.PartnerReg = null;
                            m_cpu.FreeRegister(reg);
                            reg = nextReg;
                        }

                        TopOfStack.Register = lastResultReg;
                        break;
                    }
                default:
                    Assert(false, "Unsupported vector operation");
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Emits a load of a vector from the address given by operand 1 into a newly allocated
        /// register chain, then frees the address register. Whole registers are filled with vector
        /// loads at offsets 0, 16, 32 and so on, and a shorter tail is handled according to its
        /// element count.
        /// </summary>
        private bool GenerateLoadVecSSE2(IOperatorExpression op)
        {
            Assert(bSSE2, "Unsupported vector operation");
            IVectorType vt = (IVectorType)((IExpression)op).Type;
            bool bVariableLength;
            int dim = vt.DimensionInt(Scope, out bVariableLength);
            TypeClass basetc = vt.Base.Class;

            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            Register addrreg = TopOfStack.Register;
            PopAttributes();

            int regsize = MaxVectorDim(basetc);
            int offset = 0;
            Register reg = AllocateVectorRegister(basetc, dim);
            Register nextreg = reg;
            while (dim >= regsize)
            {
                m_cpu.CodeSSE2VecLoad(basetc, addrreg, null, offset, nextreg, -1, false);
                nextreg = nextreg.PartnerReg;
                dim -= regsize;
                offset += XMM_REG_SIZE;
            }
            if (dim > 0)
            {
                // A single remaining element is loaded as a scalar of the base class.
                if (dim == 1)
                {
                    m_cpu.CodeLoad(basetc, addrreg, null, offset, nextreg, -1);
                }
                else if (dim == 2)
                {
                    // Two REAL elements at offset and offset + 4 are loaded separately and
                    // interleaved by the unpack into the tail register.
                    m_cpu.CodeLoad(TypeClass.REAL, addrreg, null, offset, nextreg, -1);
                    Register tmpreg = m_cpu.AllocateVectorRegister();
                    m_cpu.CodeLoad(TypeClass.REAL, addrreg, null, offset + 4, tmpreg, -1);
                    m_cpu.CodeSSE2VecUnpack(TypeClass.REAL, true, nextreg, tmpreg);
                    m_cpu.FreeRegister(tmpreg);
                }
                else if (dim == 3)
                {
                    // For three REAL elements, a vector load at offset supplies the first two, the
                    // float at offset + 8 is loaded separately, and MOVLHPS places it in the upper
                    // half.
                    m_cpu.CodeSSE2VecLoad(TypeClass.REAL, addrreg, null, offset, nextreg, -1, false);
                    Register tmpreg = m_cpu.AllocateVectorRegister();
                    m_cpu.CodeLoad(TypeClass.REAL, addrreg, null, offset + 8, tmpreg, -1);
                    m_cpu.CodeSSE2VecMOVLHPS(nextreg, tmpreg);
                    m_cpu.FreeRegister(tmpreg);
                }
            }
            TopOfStack.Register = reg;
            m_cpu.FreeRegister(addrreg);
            return true;
        }

        /// <summary>
        /// Emits a store of the vector in operand 1 to the address in operand 0. The value chain
        /// stays as the expression's result, and the address register is freed.
        /// </summary>
        private bool GenerateStoreVecSSE2(IOperatorExpression op)
        {
            Assert(bSSE2, "Unsupported vector operation");
            IVectorType vt = (IVectorType)((IExpression)op).Type;
            bool bVariableLength;
            int dim = vt.DimensionInt(Scope, out bVariableLength);
            TypeClass basetc = vt.Base.Class;

            PushAttributes();
            Adapter.Generate(op.Operands[0]);
            Register addrreg = TopOfStack.Register;
            PopAttributes();

            PushAttributes();
            Adapter.Generate(op.Operands[1]);
            Register valreg = TopOfStack.Register;
            PopAttributes();

            Register nextreg = valreg;

            //emit code to store whole xmm registers
            int offset = 0;
            int num_stored = 0;
            int regsize = MaxVectorDim(basetc);
            // Each full register is stored whole, and the offset advances 16 bytes per register.
            while (dim >= regsize)
            {
                m_cpu.CodeSSE2VecStore(basetc, addrreg, null, offset, nextreg, -1, false);
                dim -= regsize;
                offset += XMM_REG_SIZE;
                nextreg = nextreg.PartnerReg;
                num_stored++;
            }
            if (dim > 0)
            {
                if (dim == 1)
                {
                    // A single remaining element is stored as a scalar of the base class.
                    m_cpu.CodeStore(basetc, addrreg, null, offset, nextreg, -1);
                }
                else if (dim == 2)
                {
                    // For a two-element tail, the memory already at the tail offset is loaded into
                    // a scratch register and shuffled with the value register. The value register
                    // is then stored as a full 16-byte vector at that offset.
                    Register tmpreg = m_cpu.AllocateVectorRegister();
                    m_cpu.CodeSSE2VecLoad(basetc, addrreg, null, offset, tmpreg, -1, false);
                    m_cpu.CodeSSE2VecShuffle(basetc, nextreg, tmpreg, 228);
                    m_cpu.CodeSSE2VecStore(basetc, addrreg, null, offset, nextreg, -1, false);
                    m_cpu.FreeRegister(tmpreg);
                }
                else if (dim == 3)
                {
                    // The three-float tail is stored one element at a time so that no fourth lane
                    // is written. The shuffle and MOVHLPS work on a copy, so the value register
                    // still holds the original vector after this.
                    m_cpu.CodeStore(TypeClass.REAL, addrreg, null, offset, nextreg, -1);
                    Register tmpreg = m_cpu.AllocateVectorRegister();
                    m_cpu.CodeSSE2VecMov(tmpreg, nextreg);
                    m_cpu.CodeSSE2VecShuffle(basetc, tmpreg, tmpreg, 225);
                    // Offsets 4 and 8 are the byte positions of the tail's second and third float.
                    m_cpu.CodeStore(TypeClass.REAL, addrreg, null, offset + 4, tmpreg, -1);
                    m_cpu.CodeSSE2VecMOVHLPS(tmpreg, tmpreg);
                    m_cpu.CodeStore(TypeClass.REAL, addrreg, null, offset + 8, tmpreg, -1);
                    m_cpu.FreeRegister(tmpreg);
                }
            }
            // The value chain is left in TopOfStack.Register as the result and is not freed here.
            TopOfStack.Register = valreg;
            m_cpu.FreeRegister(addrreg);
            return true;
        }
    }
}
