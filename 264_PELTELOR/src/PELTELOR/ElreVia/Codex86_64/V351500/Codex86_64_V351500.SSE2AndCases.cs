/*
 * Emits x86-64 code for real-valued operator expressions with SSE2 register and register-memory
 * instructions, and also handles conversions, this-substitution, case ranges, case labels, case
 * statements and breakpoints. Each subexpression is generated through Adapter.Generate between
 * PushAttributes and PopAttributes; its result register is read from TopOfStack before the pop and
 * then stored into the caller's frame. Comparisons either branch straight to a label held on the
 * attribute stack or turn the flags into a value in a fresh register, depending on OptimizeJump
 * and bVersionGreaterEqualV35700. A case statement evaluates its switch once into a register,
 * emits jump tables, then lets each case label emit compare-and-jump code before laying out the
 * else part and the bodies. Labels and switch registers recorded with SetLabel and SetRegSwitch
 * during dispatch are read back when the bodies are placed.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public partial class Codex86_64_V351500 : IX8664Codegenerator
    {
        // Handles SSE2 operations
        private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            // Callers must have checked SSE2 support; the method cannot emit real arithmetic
            // without it.
            Assert(m_bSSE2, "Unsupported real operation");
            // The real type class comes only from the first operand's dereferenced type and is
            // used for every instruction emitted below.
            TypeClass tcReal = op.Operands[0].Type.DeRefType.Class;
            Assert(Adapter.IsReal(tcReal), "Invalid real operation");

            // Check for operand folding
            if (GenerateSSE2RegMemOp(op, tcOperator))
                return true;

            // The register-memory path above returns false for anything it cannot fold, so every
            // case below works purely on registers.
            int nOperands = op.Operands.Length;
            switch (op.Code)
            {
            case Operator.Minus:
            {
                Assert(nOperands == 1, "Only 1 operand expected");
                // The child writes its result into the pushed frame, so the register must be read
                // before PopAttributes restores the caller's frame.
                PushAttributes();
                Adapter.Generate(op.Operands[0]);
                Register reg = TopOfStack.Register;
                PopAttributes();
                // The same register is passed as source and destination, so the negated value
                // replaces the operand in place.
                m_cpu.CodeSSE2RROp(op.Code, tcReal, reg, reg); // Implementation of Minus in CPU
                TopOfStack.Register = reg;
                break;
            }
            case Operator.Add:
            case Operator.Sub:
            case Operator.Mul:
            case Operator.Div:
            case Operator.ShiftArithLeft:
            case Operator.ShiftArithRight:
            case Operator.ShiftLeft:
            case Operator.ShiftRight:
            case Operator.ShiftRotateLeft:
            case Operator.ShiftRotateRight:
            {
                Assert(nOperands == 2, "2 operands expected");
                Register reg0 = null;
                Register reg1 = null;
                // The operand with the greater nesting depth is generated first, so no register is
                // held for the other operand while the deeper subtree runs; for depths [3,1]
                // operand 0 goes first, while equal depths such as [2,2] take operand 1 first.
                if (anNestingDepths[0] > anNestingDepths[1])
                {
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    reg0 = TopOfStack.Register;
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    reg1 = TopOfStack.Register;
                    PopAttributes();
                }
                else
                {
                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    reg1 = TopOfStack.Register;
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    reg0 = TopOfStack.Register;
                    PopAttributes();
                }

                // Whatever the evaluation order, reg0 always holds operand 0 and reg1 operand 1,
                // so Sub and Div keep their operand order; the result stays in reg0 and reg1 is
                // released.
                m_cpu.CodeSSE2RROp(op.Code, tcReal, reg0, reg1);
                m_cpu.FreeRegister(reg1);
                TopOfStack.Register = reg0;
                break;
            }
            // Apply computes operand0 * operand1 + operand2, always generating left to right; for
            // 2, 3 and 4 the multiply leaves 6 in reg0 and the add gives 10.
            case Operator.Apply:
            {
                // arg1
                PushAttributes();
                Adapter.Generate(op.Operands[0]); // code to put argument 1 in a register
                Register reg0 = TopOfStack.Register;
                PopAttributes();

                // arg2
                PushAttributes();
                Adapter.Generate(op.Operands[1]); // code to put argument 2 in a register
                Register reg1 = TopOfStack.Register;
                PopAttributes();

                m_cpu.CodeSSE2RROp(Operator.Mul, tcReal, reg0, reg1);
                // reg1 is released before the third operand is generated, so that operand's code
                // may reuse the register.
                m_cpu.FreeRegister(reg1);

                // arg3
                PushAttributes();
                Adapter.Generate(op.Operands[2]); // code to put argument 3 in a register
                Register reg2 = TopOfStack.Register;
                PopAttributes();
                m_cpu.CodeSSE2RROp(Operator.Add, tcReal, reg0, reg2);

                m_cpu.FreeRegister(reg2);

                TopOfStack.Register = reg0;
                break;
            }
            case Operator.Equal:
            case Operator.NotEqual:
            case Operator.GreaterEqual:
            case Operator.GreaterThan:
            case Operator.LessEqual:
            case Operator.LessThan:
            case Operator.Less:
            case Operator.Greater:
            case Operator.LessOrEqual:
            case Operator.GreaterOrEqual:
            case Operator.EqualTo:
            case Operator.NotEqualTo:
            {
                Assert(nOperands == 2, "2 operands expected");
                // OptimizeJump on the caller's frame means the caller wants a conditional jump to
                // TopOfStack.Label instead of a boolean value.
                bool bInRegister = TopOfStack.OptimizeJump;
                Register reg0 = null;
                Register reg1 = null;

                if (anNestingDepths[0] > anNestingDepths[1])
                {
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    reg0 = TopOfStack.Register;
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    reg1 = TopOfStack.Register;
                    PopAttributes();
                }
                else
                {
                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    reg1 = TopOfStack.Register;
                    PopAttributes();

                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    reg0 = TopOfStack.Register;
                    PopAttributes();
                }

                // The direct-jump form is used only when the version flag is off; with the flag
                // on, comparisons always produce a value through setcc.
                if (bInRegister && !bVersionGreaterEqualV35700)
                {
                    Assert(TopOfStack.Label != null, "Label not known");
                    // With JumpIfFalse the condition is negated, so the branch is taken exactly
                    // when the original comparison is false.
                    bool bInverse = TopOfStack.JumpIfFalse;
                    Operator opNew = op.Code;
                    if (bInverse)
                    {
                        opNew = Adapter.NegateCondition(opNew);
                    }
                    m_cpu.CodeJump(opNew, tcReal, reg0, reg1, TopOfStack.Label);
                    // Clearing Register and Label tells the caller that no value was produced and
                    // the target label has been consumed.
                    TopOfStack.Register = null;
                    TopOfStack.Label = null;

                    m_cpu.FreeRegister(reg0);
                    m_cpu.FreeRegister(reg1);
                }
                else 
                {
                    Operator newOp = op.Code;
                    if (bVersionGreaterEqualV35700)
                    {
                        // With the version flag, less-than forms are rewritten as greater-than
                        // forms with swapped registers: a < b becomes b > a, and a <= b becomes b
                        // >= a.
                        switch (op.Code)
                        {
                        case Operator.LessThan:
                        case Operator.Less:
                            newOp = Operator.GreaterThan;
                            Register swapReg = reg0;
                            reg0 = reg1;
                            reg1 = swapReg;
                            break;
                        case Operator.LessEqual:
                        case Operator.LessOrEqual:
                            newOp = Operator.GreaterEqual;
                            swapReg = reg0;
                            reg0 = reg1;
                            reg1 = swapReg;
                            break;
                        }
                    }
                    m_cpu.CodeSSE2RROp(newOp, tcReal, reg0, reg1);
                    // The result register is allocated while both operand registers are still
                    // held, so it cannot coincide with either of them.
                    Register reg2 = m_cpu.AllocateRegister(false, false);
                    // The condition is translated as unsigned (bCompareSigned is false) for the
                    // flags left by the SSE2 compare.
                    Condition condition = m_cpu.TranslateCondition(newOp, false /*bCompareSigned*/);
                    m_cpu.CodeSetcc(condition, reg2, bVersionGreaterEqualV35700);
                    m_cpu.FreeRegister(reg0);
                    m_cpu.FreeRegister(reg1);
                    TopOfStack.Register = reg2;

                }
                break;
            }
            case Operator.Abs:
            case Operator.Sqrt:
            case Operator.Trunc:
            {
                Assert(nOperands == 1, "Only 1 operand expected");
                PushAttributes();
                Adapter.Generate(op.Operands[0]);
                Register reg = TopOfStack.Register;
                PopAttributes();
                // Abs, Sqrt and Trunc take a single register, so null is passed as the second
                // operand.
                m_cpu.CodeSSE2RROp(op.Code, tcReal, reg, null);
                TopOfStack.Register = reg;
                break;
            }
            default:
                // Any other operator code fails the assertion and reports false to the caller.
                Assert(false, "Unsupported real operation");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tries to use the second operand directly as a memory operand; it returns true only when
        /// it emitted the whole operation, otherwise false so that GenerateSSE2Op takes the
        /// register path.
        /// </summary>
        private bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator)
        {
            Assert(m_bSSE2, "Unsupported real operation");
            TypeClass tcReal = op.Operands[0].Type.DeRefType.Class;
            Assert(Adapter.IsReal(tcReal), "Invalid real operation");

            // Unary operators always leave here with false and are handled by the register path.
            if (op.Operands.Length != 2)
                return false;
            // determine expression
            IExpression exp1 = null;
            // Folding needs operand 1 to have a data location that is not relative, so it can be
            // addressed by its Area and Offset; otherwise the method gives up.
            IDataLocation loc1 = op.Operands[1].DataLocation(Scope);
            if (loc1 != null && !loc1.IsRelativ)
                exp1 = op.Operands[0];
            else
                return false;

            switch (op.Code)
            {
            case Operator.Minus: // Unary
                Assert(op.Operands.Length == 1, "Only 1 operand expected");
                Register result = m_cpu.AllocateRegister(true, false);
                // The memory operand supplies the value and a freshly allocated register receives
                // the result.
                m_cpu.CodeSSE2RMemOp(op.Code, tcReal, result, loc1.Area, loc1.Offset);
                TopOfStack.Register = result;
                return true;
            case Operator.Add: // Binary
            case Operator.Sub:
            case Operator.Mul:
            case Operator.Div:
            case Operator.ShiftArithLeft:
            case Operator.ShiftArithRight:
            case Operator.ShiftLeft:
            case Operator.ShiftRight:
            case Operator.ShiftRotateLeft:
            case Operator.ShiftRotateRight:
                Assert(op.Operands.Length == 2, "2 operands expected");
                PushAttributes();
                Adapter.Generate(exp1);
                Register reg = TopOfStack.Register;
                PopAttributes();
                // Operand 0 is brought into a register and combined in place with the memory
                // operand, so the result register is the same one.
                m_cpu.CodeSSE2RMemOp(op.Code, tcReal, reg, loc1.Area, loc1.Offset);
                TopOfStack.Register = reg;
                return true;
            case Operator.Equal:
            case Operator.NotEqual:
            case Operator.GreaterEqual:
            case Operator.GreaterThan:
            case Operator.LessEqual:
            case Operator.LessThan:
            case Operator.Less:
            case Operator.Greater:
            case Operator.LessOrEqual:
            case Operator.GreaterOrEqual:
            case Operator.EqualTo:
            case Operator.NotEqualTo:
                // With the version flag, less-than comparisons return false so the register path,
                // which swaps operands to form greater-than, handles them.
                if (bVersionGreaterEqualV35700)
                {
                    switch(op.Code)
                    {
                    case Operator.LessEqual:
                    case Operator.LessThan:
                    case Operator.Less:
                    case Operator.LessOrEqual:
                        return false;
                    }
                }
                // Read before the operand is generated, so it reflects the caller's request rather
                // than the child's frame.
                bool bInRegister = TopOfStack.OptimizeJump;
                PushAttributes();
                Adapter.Generate(exp1);
                Register reg0 = TopOfStack.Register;
                PopAttributes();
                Operator newOp = op.Code;
                // Mirrors the register path: the jump form applies only without the version flag,
                // and JumpIfFalse negates the condition before the compare and the jump.
                if (bInRegister && !bVersionGreaterEqualV35700)
                {
                    Assert(TopOfStack.Label != null, "Label not known");
                    if (TopOfStack.JumpIfFalse)
                        newOp = Adapter.NegateCondition(newOp);
                    m_cpu.CodeSSE2RMemOp(newOp, tcReal, reg0, loc1.Area, loc1.Offset);
                    m_cpu.CodeJump(newOp, false, TopOfStack.Label);
                    TopOfStack.Register = null;
                    TopOfStack.Label = null;
                    m_cpu.FreeRegister(reg0);
                    return true;
                }
                else
                {
                    // In the value form newOp still equals op.Code, so the compare and the
                    // translated condition agree.
                    m_cpu.CodeSSE2RMemOp(op.Code, tcReal, reg0, loc1.Area, loc1.Offset);
                    Condition condition = m_cpu.TranslateCondition(newOp, false /*bCompareSigned*/);
                    // Allocated while reg0 is still held, so the setcc target cannot be reg0.
                    Register reg3 = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeSetcc(condition, reg3, bVersionGreaterEqualV35700);
                    TopOfStack.Register = reg3;
                    m_cpu.FreeRegister(reg0);
                }
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Converts the operand's register from conv.From to conv.To and reports the resulting
        /// register; conversions that would need an external function call are rejected by
        /// assertion, and the name and type outputs are not used.
        /// </summary>
        public bool Generate(IConversionExpression conv)
        {
            string mangledName = "";
            TypeClass externType = TypeClass.TcANY;
            Assert(!NeedsExternalFunctionCall(conv, ref mangledName, ref externType), "Conversion needs external function call");
            // The conversion's attributes are copied onto the operand before generation, and the
            // operand's attributes are copied back afterwards, so both nodes share one set.
            SetCGAttributes(conv.Exp, GetCGAttributes(conv));
            PushAttributes();
            Adapter.Generate(conv.Exp);
            Register reg = TopOfStack.Register;
            PopAttributes();
            // CodeConvert may hand back a different register than it was given, so its return
            // value becomes the result.
            Register reg1 = m_cpu.CodeConvert(reg, conv.From, conv.To, conv.Implicit);
            TopOfStack.Register = reg1;
            SetCGAttributes(conv, GetCGAttributes(conv.Exp));

            return true;
        }

        /// <summary>
        /// Generates the substitute expression in place of the this-expression; its result register
        /// is handed to the caller's attribute frame.
        /// </summary>
        public bool Generate(IThisExpression thisexp, IExpression expInstead)
        {
            PushAttributes();
            Adapter.Generate(expInstead);
            Register reg = TopOfStack.Register;
            PopAttributes();
            TopOfStack.Register = reg;
            return true;
        }

        /// <summary>
        /// Tests the switch register against the range Low..High: it jumps past the range when the
        /// value is below Low or above High, otherwise it jumps to the case label; for range 3..7,
        /// value 5 reaches strCase and value 9 leaves by the GreaterThan jump.
        /// </summary>
        public bool Generate(ICaseRangeExpression caserange)
        {
            const string labelInside = "__CaseRangeEnd__";
            // A fresh label per range keeps several ranges in one statement from sharing an exit.
            string label = Adapter.MakeUniqueLabel(labelInside);

            TypeClass tcSwitch = caserange.Low.Type.Class;
            // The switch register and target label must already be stored on this node by
            // Generate(ICaseLabelStatement) before it generates the range.
            Register regSwitch = GetRegSwitch(caserange);
            string strCase = GetLabel(caserange);
            Assert(regSwitch != null, "Case range switch register == null");
            Assert(strCase != null, "Case range switch label == null");

            uint nValue = 0;
            // A literal bound that GetLiteral can read is compared as an immediate; otherwise the
            // bound is generated into a register, which is released after the jump.
            if (caserange.Low.IsLiteral && GetLiteral(caserange.Low.Literal(m_scope), tcSwitch, out nValue))
            {
                m_cpu.CodeJump(Operator.LessThan, tcSwitch, regSwitch, nValue, label);
            }
            else
            {
                PushAttributes();
                Adapter.Generate(caserange.Low);
                Register regLow = TopOfStack.Register;
                PopAttributes();

                m_cpu.CodeJump(Operator.LessThan, tcSwitch, regSwitch, regLow, label);
                m_cpu.FreeRegister(regLow);
            }

            // The high bound's own type class is used, which may differ from the low bound's.
            tcSwitch = caserange.High.Type.Class;
            if (caserange.High.IsLiteral && GetLiteral(caserange.High.Literal(m_scope), tcSwitch, out nValue))
            {
                m_cpu.CodeJump(Operator.GreaterThan, tcSwitch, regSwitch, nValue, label);
            }
            else
            {
                PushAttributes();
                Adapter.Generate(caserange.High);
                Register regHigh = TopOfStack.Register;
                PopAttributes();

                m_cpu.CodeJump(Operator.GreaterThan, tcSwitch, regSwitch, regHigh, label);
                m_cpu.FreeRegister(regHigh);
            }

            m_cpu.CodeJump(strCase);
            m_cpu.DefineLabel(label);

            return true;
        }

        /// <summary>
        /// Emits dispatch code for every case value that has no label of its own, each jumping to
        /// one shared unique "CASE" label; that label is stored on the case label node only if at
        /// least one such value exists.
        /// </summary>
        public bool Generate(ICaseLabelStatement caselabel)
        {
            Register regSwitch = GetRegSwitch(caselabel);
            Assert(regSwitch != null, "Case label switch register == null");

            bool bLabelRequired = false;
            string strEndLabel = Adapter.MakeUniqueLabel("CASE");

            for (int i = 0; i < caselabel.cases.Length; i++)
            {
                // find out if cases have individual labels attached
                TypeClass tcSwitch = caselabel.cases[i].Type.Class;

                // Values that GenerateJumpTable already labelled are dispatched by the jump table
                // and skipped here.
                if (GetLabel(caselabel.cases[i]) == null)
                {
                    if (m_bDisassemble)
                    {
                        string strComment = caselabel.cases[i].ToString();
                        AppendComment(strComment);
                    }

                    uint nValue = 0;
                    if (caselabel.cases[i].IsLiteral && GetLiteral(caselabel.cases[i].Literal(m_scope), tcSwitch, out nValue))
                    {
                        // A literal value becomes a single equality jump against an immediate.
                        m_cpu.CodeJump(Operator.Equal, tcSwitch, regSwitch, nValue, strEndLabel);
                    }
                    else
                    {
                        // write exprement and hold information:
                        SetRegSwitch(caselabel.cases[i], regSwitch);
                        // Storing the switch register and label first lets a non-literal case such
                        // as a range emit its own jumps to the same label.
                        SetLabel(caselabel.cases[i], strEndLabel);
                        PushAttributes();
                        Adapter.Generate(caselabel.cases[i]);
                        Register regExpr = TopOfStack.Register;
                        PopAttributes();
                        // A child that branches by itself, like a case range, leaves no register,
                        // and then no equality compare is emitted.
                        if (regExpr != null)
                        {
                            m_cpu.CodeJump(Operator.Equal, tcSwitch, regExpr, regSwitch, strEndLabel);
                            m_cpu.FreeRegister(regExpr);
                        }
                    }
                    bLabelRequired = true;
                }
            }
            if (bLabelRequired) 
            {
                SetLabel(caselabel, strEndLabel);
            }
            return true;
        }

        /// <summary>
        /// Layout order matters: the switch value is evaluated once, then the jump tables and each
        /// label's compare chain are emitted, then the else part, then the bodies; labels recorded
        /// during dispatch are defined in front of the bodies afterwards.
        /// </summary>
        public bool Generate(ICaseStatement casest)
        {
            string strCase = Adapter.GetOperatorText(Operator.Case);
            string strOf = Adapter.GetOperatorText(Operator.Of);

            if (m_bDisassemble)
            {
                string strComment = $"{strCase} ({casest.Switch}) {strOf}";
                AppendComment(strComment);
            }

            String strEnd = Adapter.GetOperatorText(Operator.CaseEnd);
            String strEndLabel = Adapter.MakeUniqueLabel(strEnd);

            PushAttributes();
            Adapter.Generate(casest.Switch);
            Register regSwitch = TopOfStack.Register;
            PopAttributes();

            // Jump tables are emitted first and label their values, which the case labels
            // generated next then skip.
            GenerateJumpTable(casest, regSwitch);

            ICase[] cases = casest.Cases;
            foreach (ICase iCase in cases)
            {
                // Each case label receives the switch register before it is generated, since its
                // compare code reads it back through GetRegSwitch.
                SetRegSwitch(iCase.Label, regSwitch);
                PushAttributes();
                Adapter.Generate(iCase.Label);
                PopAttributes();
            }
            // Free the switch register
            m_cpu.FreeRegister(regSwitch);

            // Generate else part
            if (casest.Else != null)
            {
                if (m_bDisassemble)
                {
                    AppendComment(Adapter.GetOperatorText(Operator.Else));
                }
                m_cpu.DefineBreakpoint(casest.Else);
                PushAttributes();
                Adapter.Generate(casest.Else);
                PopAttributes();

                // Both branches end with a jump to the end label, so control leaving the dispatch
                // never falls into the first case body.
                m_cpu.CodeJump(strEndLabel);
            }
            else
            {
                m_cpu.CodeJump(strEndLabel);
            }

            //Generate case blocks
            for (int i = 0; i < cases.Length; i++)
            {
                ICase iCase = cases[i];

                // This label exists only if the case label emitted compare jumps.
                String strLabel = GetLabel(iCase.Label);
                if (strLabel != null)
                    m_cpu.DefineLabel(strLabel);

                for (int j = 0; j < iCase.Label.cases.Length; j++)
                {
                    // Values dispatched by a jump table carry their own labels, which are all
                    // bound at the start of this body.
                    String strMultiCase = GetLabel(iCase.Label.cases[j]);
                    if (strMultiCase != null)
                        m_cpu.DefineLabel(strMultiCase);
                }
                m_cpu.DefineBreakpoint(iCase.Controlled);
                PushAttributes();
                Adapter.Generate(iCase.Controlled);
                PopAttributes();

                // The last body needs no jump because the end label follows it directly.
                if (i != cases.Length - 1)
                    m_cpu.CodeJump(strEndLabel);
            }
            if (m_bDisassemble)
            {
                AppendComment(strEnd);
            }
            m_cpu.DefineLabel(strEndLabel);

            return true;
        }

        /// <summary>
        /// Builds one JumpTable per range returned by Adapter.MakeJumpTables, gives each value in
        /// it a unique label stored on the value node, and emits a table jump on the switch
        /// register.
        /// </summary>
        private void GenerateJumpTable(ICaseStatement casest, Register regSwitch)
        {
            TypeClass tcSwitch = casest.Switch.Type.Class;

            IJumpTable[] jumptables = Adapter.MakeJumpTables(casest, 5);
            for (int nIndex = 0; nIndex < jumptables.Length; nIndex++)
            {
                JumpTable jumptable = new JumpTable(tcSwitch, jumptables[nIndex].Start, jumptables[nIndex].End);
                for (int i = 0; i < jumptables[nIndex].Count; i++)
                {
                    // The table index is appended to the unique label for each entry.
                    string strLabel = Adapter.MakeUniqueLabel("JT") + "_" + nIndex;
                    UInt64 nValue = GetLiteral(jumptables[nIndex][i].Literal(m_scope));
                    // Every value must lie within its table's Start..End; for a table 10..14,
                    // value 12 passes and value 15 fails the assertion.
                    Assert((long)nValue >= jumptables[nIndex].Start && (long)nValue <= jumptables[nIndex].End, "Unknown jumptable entry");
                    SetLabel(jumptables[nIndex][i], strLabel);
                    jumptable.AddLabel(strLabel, (long)nValue);
                }
                // Each table is emitted in order on the same switch register.
                m_cpu.CodeJumpTable(regSwitch, jumptable);
            }
        }
        public bool Generate(IBreakPointStatement bpstate)
        {
            // A breakpoint statement emits only a breakpoint definition and no code of its own.
            m_cpu.DefineBreakpoint(bpstate);
            return true;
        }
    }
}
