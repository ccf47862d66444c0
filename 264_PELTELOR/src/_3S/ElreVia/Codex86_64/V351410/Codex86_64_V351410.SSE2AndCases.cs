/*
 * Emits x86-64 code for SSE2 real-number operators, type conversions, substituted
 * this-expressions, case statements and breakpoints. Each sub-expression is generated through
 * Adapter.Generate between PushAttributes and PopAttributes, and its result register is read from
 * TopOfStack before the pop. Each method then stores its own result register in TopOfStack after
 * popping. GenerateSSE2Op first offers an operation to GenerateSSE2RegMemOp, which uses a
 * register-memory form when the right operand has a non-relative data location; if that declines,
 * GenerateSSE2Op uses register-register code. A case statement evaluates its switch once, emits
 * jump tables, lets each case label test the switch register and then lays out the bodies, sharing
 * state through SetRegSwitch/GetRegSwitch and SetLabel/GetLabel.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectStore;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using SObjectDescriptor = PELTELOR.ElreVia.Core.ObjectStore.ObjectDescriptor;
using PELTELOR.ElreVia.LibraryManager;
using PELTELOR.ElreVia.Core.CodegenUtilities;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
  public partial class Codex86_64_V351410 : IDisassembler2,
                           ICodegenerator,
                           ICodegenerator2,
			                     ICodegenerator3,
			                     ICodegenerator4,
                           ICodegenerator5,
                           ICodegenerator6,
                           ICodegenerator7,
                           ICodegenerator8,
                           ICodegenerator9,
                           ICodegenerator10,
                           ICodegenerator11,
                           ISubroutineCodegenerator,
                           IX8664Codegenerator
  {
    #region Methods
    /// <summary>
    /// Generates a real operator in SSE2 registers and returns true, or asserts and returns false
    /// for an operator it does not handle. The real type class is taken from the first operand's
    /// dereferenced type.
    /// </summary>
    private bool GenerateSSE2Op(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
        {
            Assert(this.m_bSSE2, "Unsupported real operation");
            TypeClass realType = op.Operands[0].Type.DeRefType.Class;
            Assert(this.Adapter.IsReal(realType), "Invalid real operation");
            // A true return means the register-memory form already emitted the whole operation, so
            // nothing else is generated here.
            if (this.GenerateSSE2RegMemOp(op, tcOperator))
            {
                return true;
            }
            int operandCount = op.Operands.Length;
            Operator code = op.Code;
            switch (code)
            {
                case Operator.Negate:
                    {
                        Assert(operandCount == 1, "Only 1 operand expected");
                        // The operand register is both source and destination, so x becomes -x in
                        // the same register and no other register is allocated.
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register reg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.m_cpu.CodeSSE2RROp(op.Code, realType, reg, reg);
                        this.TopOfStack.Register = reg;
                        break;
                    }
                case Operator.Add:
                case Operator.Mul:
                case Operator.Sub:
                case Operator.Div:
                case Operator.Mod:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.Power:
                case Operator.Atan2:
                    {
                        Assert(operandCount == 2, "2 operands expected");
                        Register leftReg = null;
                        Register rightReg = null;
                        // The operand with the greater nesting depth is generated first; on equal
                        // depths the right operand goes first. For depths {3,1} the left operand
                        // is generated first, and for {2,2} the right one is. Either way leftReg
                        // and rightReg hold the left and right values, so the operation below sees
                        // them in source order.
                        if (anNestingDepths[0] > anNestingDepths[1])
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
                        // The result lands in leftReg, so the right register is freed and leftReg
                        // is handed up. For a - b, leftReg holds a and then a - b.
                        this.m_cpu.CodeSSE2RROp(op.Code, realType, leftReg, rightReg);
                        this.m_cpu.FreeRegister(rightReg);
                        this.TopOfStack.Register = leftReg;
                        break;
                    }
                // Computes operand 0 times operand 1, then adds operand 2, always in that order
                // and without the nesting-depth check. For a*b+c, productReg holds a, then a*b,
                // then a*b+c. Each consumed register is freed right after its use, so this method
                // holds at most the product and one other operand at a time.
                case Operator.MulAdd:
                    {
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register productReg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[1]);
                        Register factorReg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.m_cpu.CodeSSE2RROp(Operator.Mul, realType, productReg, factorReg);
                        this.m_cpu.FreeRegister(factorReg);
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[2]);
                        Register addendReg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.m_cpu.CodeSSE2RROp(Operator.Add, realType, productReg, addendReg);
                        this.m_cpu.FreeRegister(addendReg);
                        this.TopOfStack.Register = productReg;
                        break;
                    }
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.GreaterEqual:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.Less:
                case Operator.LessS:
                case Operator.GreaterS:
                case Operator.LessEqualS:
                case Operator.GreaterEqualS:
                case Operator.EqualS:
                case Operator.NotEqualS:
                    {
                        Assert(operandCount == 2, "2 operands expected");
                        // OptimizeJump is read before any operand is generated, from the entry
                        // this comparison was called with.
                        bool optimizeJump = this.TopOfStack.OptimizeJump;
                        Register leftReg = null;
                        Register rightReg = null;
                        if (anNestingDepths[0] > anNestingDepths[1])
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
                        // A direct conditional jump replaces the boolean value only when the
                        // caller asked for one and bVersionGreaterEqualV35700 is false; with that
                        // flag set, the comparison always produces a value in a register. With
                        // JumpIfFalse set, the condition is negated so the jump is taken when the
                        // comparison is false. Register and Label are then cleared to null in
                        // TopOfStack, and both operand registers are freed because no value is
                        // returned.
                        if (optimizeJump && !this.bVersionGreaterEqualV35700)
                        {
                            Assert(this.TopOfStack.Label != null, "Label not known");
                            bool jumpIfFalse = this.TopOfStack.JumpIfFalse;
                            Operator jumpCondition = op.Code;
                            if (jumpIfFalse)
                            {
                                jumpCondition = this.Adapter.NegateCondition(jumpCondition);
                            }
                            this.m_cpu.CodeJump(jumpCondition, realType, leftReg, rightReg, this.TopOfStack.Label);
                            this.TopOfStack.Register = null;
                            this.TopOfStack.Label = null;
                            this.m_cpu.FreeRegister(leftReg);
                            this.m_cpu.FreeRegister(rightReg);
                        }
                        else
                        {
                            Operator compareOp = op.Code;
                            // With bVersionGreaterEqualV35700 set, Less and LessEqual and their S
                            // forms are rewritten as Greater and GreaterEqual with the operands
                            // swapped, so a < b is coded as b > a and a <= b as b >= a. LessS
                            // becomes Greater, not GreaterS, and every other code passes through
                            // unchanged.
                            if (this.bVersionGreaterEqualV35700)
                            {
                                switch (op.Code)
                                {
                                    case Operator.Less:
                                    case Operator.LessS:
                                        {
                                            compareOp = Operator.Greater;
                                            Register temp = leftReg;
                                            leftReg = rightReg;
                                            rightReg = temp;
                                            break;
                                        }
                                    case Operator.LessEqual:
                                    case Operator.LessEqualS:
                                        {
                                            compareOp = Operator.GreaterEqual;
                                            Register temp = leftReg;
                                            leftReg = rightReg;
                                            rightReg = temp;
                                            break;
                                        }
                                }
                            }
                            // CodeSetcc stores the condition translated from compareOp into a
                            // freshly allocated register. Using compareOp for both the comparison
                            // and the translation keeps a swapped comparison and its condition
                            // consistent.
                            this.m_cpu.CodeSSE2RROp(compareOp, realType, leftReg, rightReg);
                            Register resultReg = this.m_cpu.AllocateRegister(false);
                            Condition condition = this.m_cpu.TranslateCondition(compareOp, false);
                            this.m_cpu.CodeSetcc(condition, resultReg, this.bVersionGreaterEqualV35700);
                            this.m_cpu.FreeRegister(leftReg);
                            this.m_cpu.FreeRegister(rightReg);
                            this.TopOfStack.Register = resultReg;
                        }
                        break;
                    }
                case Operator.Fraction:
                case Operator.Floor:
                case Operator.Ceiling:
                    {
                        // These operators work in place on one register; null is passed as the
                        // second register because there is none.
                        Assert(operandCount == 1, "Only 1 operand expected");
                        this.PushAttributes();
                        this.Adapter.Generate(op.Operands[0]);
                        Register reg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.m_cpu.CodeSSE2RROp(op.Code, realType, reg, null);
                        this.TopOfStack.Register = reg;
                        break;
                    }
                // Any operator not listed above asserts and returns false.
                default:
                    Assert(false, "Unsupported real operation");
                    return false;
            }
            return true;
        }

    /// <summary>
    /// Tries to emit a two-operand real operation with operand 1 read straight from memory. It
    /// returns false before emitting anything when there are not exactly two operands, when operand
    /// 1 has no data location or a relative one, or when the operator is not handled here, so
    /// GenerateSSE2Op falls back to registers.
    /// </summary>
    private bool GenerateSSE2RegMemOp(IOperatorExpression op, TypeClass tcOperator)
        {
            Assert(this.m_bSSE2, "Unsupported real operation");
            TypeClass realType = op.Operands[0].Type.DeRefType.Class;
            Assert(this.Adapter.IsReal(realType), "Invalid real operation");
            if (op.Operands.Length != 2)
            {
                return false;
            }
            // Only operand 0 is generated into a register; operand 1 is addressed in memory
            // through location.Area and location.Offset.
            IExpression regOperand = null;
            IDataLocation location = op.Operands[1].DataLocation(this.Scope);
            if (location != null && !location.IsRelativ)
            {
                regOperand = op.Operands[0];
            }
            else
            {
                return false;
            }
            Operator code = op.Code;
            switch (code)
            {
                case Operator.Negate:
                    {
                        Assert(op.Operands.Length == 1, "Only 1 operand expected");
                        Register reg = this.m_cpu.AllocateRegister(true);
                        this.m_cpu.CodeSSE2RMemOp(op.Code, realType, reg, location.Area, location.Offset);
                        this.TopOfStack.Register = reg;
                        return true;
                    }
                case Operator.Add:
                case Operator.Mul:
                case Operator.Sub:
                case Operator.Div:
                case Operator.Mod:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.Power:
                case Operator.Atan2:
                    {
                        Assert(op.Operands.Length == 2, "2 operands expected");
                        // Operand 0 is generated, and the memory operand is combined into its
                        // register, which becomes the result. For a + x with x in memory, a's
                        // register ends up holding a + x.
                        this.PushAttributes();
                        this.Adapter.Generate(regOperand);
                        Register reg = this.TopOfStack.Register;
                        this.PopAttributes();
                        this.m_cpu.CodeSSE2RMemOp(op.Code, realType, reg, location.Area, location.Offset);
                        this.TopOfStack.Register = reg;
                        return true;
                    }
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.GreaterEqual:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.Less:
                case Operator.LessS:
                case Operator.GreaterS:
                case Operator.LessEqualS:
                case Operator.GreaterEqualS:
                case Operator.EqualS:
                case Operator.NotEqualS:
                    {
                        // With bVersionGreaterEqualV35700 set, the Less family is declined here so
                        // that GenerateSSE2Op handles it, where it is rewritten as a swapped
                        // Greater or GreaterEqual comparison; this form keeps the memory operand
                        // on the right and does not swap.
                        if (this.bVersionGreaterEqualV35700)
                        {
                            Operator cmpCode = op.Code;
                            if (cmpCode == Operator.LessEqual || cmpCode == Operator.Less || cmpCode == Operator.LessS || cmpCode == Operator.LessEqualS)
                            {
                                return false;
                            }
                        }
                        bool optimizeJump = this.TopOfStack.OptimizeJump;
                        this.PushAttributes();
                        this.Adapter.Generate(regOperand);
                        Register reg = this.TopOfStack.Register;
                        this.PopAttributes();
                        Operator condOp = op.Code;
                        // Same jump rule as in GenerateSSE2Op: with the flag clear and a jump
                        // requested, the possibly negated condition is used for both the
                        // comparison and the jump, and no value is returned.
                        if (optimizeJump && !this.bVersionGreaterEqualV35700)
                        {
                            Assert(this.TopOfStack.Label != null, "Label not known");
                            if (this.TopOfStack.JumpIfFalse)
                            {
                                condOp = this.Adapter.NegateCondition(condOp);
                            }
                            this.m_cpu.CodeSSE2RMemOp(condOp, realType, reg, location.Area, location.Offset);
                            this.m_cpu.CodeJump(condOp, false, this.TopOfStack.Label);
                            this.TopOfStack.Register = null;
                            this.TopOfStack.Label = null;
                            this.m_cpu.FreeRegister(reg);
                        }
                        else
                        {
                            // Otherwise CodeSetcc stores the comparison result in a newly
                            // allocated register, and the operand register is freed.
                            this.m_cpu.CodeSSE2RMemOp(op.Code, realType, reg, location.Area, location.Offset);
                            Condition condition = this.m_cpu.TranslateCondition(condOp, false);
                            Register resultReg = this.m_cpu.AllocateRegister(false);
                            this.m_cpu.CodeSetcc(condition, resultReg, this.bVersionGreaterEqualV35700);
                            this.TopOfStack.Register = resultReg;
                            this.m_cpu.FreeRegister(reg);
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }

    /// <summary>
    /// Generates the source expression and converts its register from conv.From to conv.To with
    /// CodeConvert, whose returned register becomes the result. The assert requires that the
    /// conversion needs no external function call.
    /// </summary>
    public bool Generate(IConversionExpression conv)
        {
            string functionName = "";
            TypeClass typeClass = TypeClass.UNKNOWN;
            Assert(!this.NeedsExternalFunctionCall(conv, ref functionName, ref typeClass), "Conversion needs external function call");
            // Codegen attributes are copied from the conversion down to its operand before
            // generation, and back from the operand to the conversion afterwards.
            this.SetCGAttributes(conv.Exp, this.GetCGAttributes(conv));
            this.PushAttributes();
            this.Adapter.Generate(conv.Exp);
            Register sourceReg = this.TopOfStack.Register;
            this.PopAttributes();
            Register resultReg = this.m_cpu.CodeConvert(sourceReg, conv.From, conv.To, conv.Implicit);
            this.TopOfStack.Register = resultReg;
            this.SetCGAttributes(conv, this.GetCGAttributes(conv.Exp));
            return true;
        }

    /// <summary>
    /// The this-expression is coded by generating expInstead in its place and passing its register
    /// on unchanged.
    /// </summary>
    public bool Generate(IThisExpression thisexp, IExpression expInstead)
        {
            this.PushAttributes();
            this.Adapter.Generate(expInstead);
            Register insteadReg = this.TopOfStack.Register;
            this.PopAttributes();
            this.TopOfStack.Register = insteadReg;
            return true;
        }

    /// <summary>
    /// Tests the switch register against an inclusive range. A value below Low or above High jumps
    /// to a local end label; any other value jumps to the case's label. With Low 3 and High 7, a
    /// switch value of 5 passes both tests and jumps to the case label, while 9 jumps to the end
    /// label, which is defined right after, so control goes on to the next test. The register and
    /// label come from GetRegSwitch and GetLabel, which Generate(ICaseLabelStatement) sets before
    /// generating an entry.
    /// </summary>
    public bool Generate(ICaseRangeExpression caserange)
        {
            string endLabel = this.Adapter.MakeUniqueLabel("__CaseRangeEnd__");
            TypeClass typeClass = caserange.Low.Type.Class;
            Register switchReg = this.GetRegSwitch(caserange);
            string caseLabel = this.GetLabel(caserange);
            Assert(switchReg != null, "Case range switch register == null");
            Assert(caseLabel != null, "Case range switch label == null");
            uint literal = 0u;
            // A literal bound that GetLiteral converts is compared as an immediate; any other
            // bound is generated into a register, compared and then freed.
            if (caserange.Low.IsLiteral && this.GetLiteral(caserange.Low.Literal(this.m_scope), typeClass, out literal))
            {
                this.m_cpu.CodeJump(Operator.Less, typeClass, switchReg, literal, endLabel);
            }
            else
            {
                this.PushAttributes();
                this.Adapter.Generate(caserange.Low);
                Register lowReg = this.TopOfStack.Register;
                this.PopAttributes();
                this.m_cpu.CodeJump(Operator.Less, typeClass, switchReg, lowReg, endLabel);
                this.m_cpu.FreeRegister(lowReg);
            }
            // High's own type class is used for its comparison.
            typeClass = caserange.High.Type.Class;
            if (caserange.High.IsLiteral && this.GetLiteral(caserange.High.Literal(this.m_scope), typeClass, out literal))
            {
                this.m_cpu.CodeJump(Operator.Greater, typeClass, switchReg, literal, endLabel);
            }
            else
            {
                this.PushAttributes();
                this.Adapter.Generate(caserange.High);
                Register highReg = this.TopOfStack.Register;
                this.PopAttributes();
                this.m_cpu.CodeJump(Operator.Greater, typeClass, switchReg, highReg, endLabel);
                this.m_cpu.FreeRegister(highReg);
            }
            this.m_cpu.CodeJump(caseLabel);
            this.m_cpu.DefineLabel(endLabel);
            return true;
        }

    /// <summary>
    /// Emits the tests for one case label list, and every entry jumps to one shared label made
    /// here. Entries that already have a label were placed in a jump table by GenerateJumpTable and
    /// are skipped. If any entry got a test, the shared label is stored on the statement, and
    /// Generate(ICaseStatement) defines it before the case body.
    /// </summary>
    public bool Generate(ICaseLabelStatement caselabel)
        {
            Register switchReg = this.GetRegSwitch(caselabel);
            Assert(switchReg != null, "Case label switch register == null");
            bool hasLabel = false;
            string label = this.Adapter.MakeUniqueLabel("CASE");
            for (int i = 0; i < caselabel.cases.Length; i++)
            {
                TypeClass typeClass = caselabel.cases[i].Type.Class;
                if (this.GetLabel(caselabel.cases[i]) == null)
                {
                    // In disassembly mode, the source text of each tested entry is added as a
                    // comment.
                    if (this.m_bDisassemble)
                    {
                        string text = caselabel.cases[i].ToString();
                        this.AppendComment(text);
                    }
                    uint literal = 0u;
                    // A literal entry gets an equal-jump against an immediate.
                    if (caselabel.cases[i].IsLiteral && this.GetLiteral(caselabel.cases[i].Literal(this.m_scope), typeClass, out literal))
                    {
                        this.m_cpu.CodeJump(Operator.Equal, typeClass, switchReg, literal, label);
                    }
                    else
                    {
                        // Any other entry gets the switch register and the shared label before
                        // being generated, so it can emit its own jumps, as a case range does. If
                        // it leaves a register, that value is compared for equality with the
                        // switch register and then freed; a null register leaves nothing to
                        // compare or free.
                        this.SetRegSwitch(caselabel.cases[i], switchReg);
                        this.SetLabel(caselabel.cases[i], label);
                        this.PushAttributes();
                        this.Adapter.Generate(caselabel.cases[i]);
                        Register caseReg = this.TopOfStack.Register;
                        this.PopAttributes();
                        if (caseReg != null)
                        {
                            this.m_cpu.CodeJump(Operator.Equal, typeClass, caseReg, switchReg, label);
                            this.m_cpu.FreeRegister(caseReg);
                        }
                    }
                    hasLabel = true;
                }
            }
            if (hasLabel)
            {
                this.SetLabel(caselabel, label);
            }
            return true;
        }

    /// <summary>
    /// Lays out a case statement in three passes: first the jump tables, then the tests of every
    /// case label in order, then the else part followed by the bodies. The switch expression is
    /// generated only once. Its register is shared with every label through SetRegSwitch and is
    /// freed once all tests are emitted, before any body.
    /// </summary>
    public bool Generate(ICaseStatement casest)
        {
            string caseText = this.Adapter.GetOperatorText(Operator.CaseStart);
            string ofText = this.Adapter.GetOperatorText(Operator.CaseEnd);
            if (this.m_bDisassemble)
            {
                string text = string.Format("{0} ({1}) {2}", caseText, casest.Switch.ToString(), ofText);
                this.AppendComment(text);
            }
            string commonText = this.Adapter.GetOperatorText(Operator.CaseCommon);
            // endLabel, made from the CaseCommon operator text, is where every path through the
            // statement ends.
            string endLabel = this.Adapter.MakeUniqueLabel(commonText);
            this.PushAttributes();
            this.Adapter.Generate(casest.Switch);
            Register switchReg = this.TopOfStack.Register;
            this.PopAttributes();
            this.GenerateJumpTable(casest, switchReg);
            ICase[] cases = casest.Cases;
            // Tests are emitted in case order after the jump tables, so a value covered by a jump
            // table is dispatched before any individual test runs.
            foreach (ICase caseEntry in cases)
            {
                this.SetRegSwitch(caseEntry.Label, switchReg);
                this.PushAttributes();
                this.Adapter.Generate(caseEntry.Label);
                this.PopAttributes();
            }
            this.m_cpu.FreeRegister(switchReg);
            // When all tests fail, control runs the else part if there is one and then jumps to
            // endLabel; without an else part it jumps straight to endLabel.
            if (casest.Else != null)
            {
                if (this.m_bDisassemble)
                {
                    this.AppendComment(this.Adapter.GetOperatorText(Operator.CaseDefault));
                }
                this.m_cpu.DefineBreakpoint(casest.Else);
                this.PushAttributes();
                this.Adapter.Generate(casest.Else);
                this.PopAttributes();
                this.m_cpu.CodeJump(endLabel);
            }
            else
            {
                this.m_cpu.CodeJump(endLabel);
            }
            // Each body is preceded by its label list's shared label, if
            // Generate(ICaseLabelStatement) set one, and by every per-entry label that
            // GenerateJumpTable set. For a list 1, 2, x where 1 and 2 are jump-table entries, the
            // body gets two jump-table labels and the shared label used by the test for x.
            for (int i = 0; i < cases.Length; i++)
            {
                ICase caseItem = cases[i];
                string label = this.GetLabel(caseItem.Label);
                if (label != null)
                {
                    this.m_cpu.DefineLabel(label);
                }
                for (int j = 0; j < caseItem.Label.cases.Length; j++)
                {
                    string caseLabel = this.GetLabel(caseItem.Label.cases[j]);
                    if (caseLabel != null)
                    {
                        this.m_cpu.DefineLabel(caseLabel);
                    }
                }
                this.m_cpu.DefineBreakpoint(caseItem.Controlled);
                this.PushAttributes();
                this.Adapter.Generate(caseItem.Controlled);
                this.PopAttributes();
                // Every body except the last jumps to endLabel; the last one falls through to
                // endLabel, which is defined just below.
                if (i != cases.Length - 1)
                {
                    this.m_cpu.CodeJump(endLabel);
                }
            }
            if (this.m_bDisassemble)
            {
                this.AppendComment(commonText);
            }
            this.m_cpu.DefineLabel(endLabel);
            return true;
        }

    /// <summary>
    /// Builds the jump tables that Adapter.MakeJumpTables returns for this statement and emits each
    /// one with the switch register. Every entry gets a unique label ending in its table index and
    /// is added to the table at its literal value, which must lie between the table's Start and
    /// End. For a table from 10 to 14 holding 10, 12 and 14, three labels are added at those
    /// values.
    /// </summary>
    private void GenerateJumpTable(ICaseStatement casest, Register RegSwitch)
        {
            TypeClass typeClass = casest.Switch.Type.Class;
            IJumpTable[] tables = this.Adapter.MakeJumpTables(casest, 5);
            for (int i = 0; i < tables.Length; i++)
            {
                JumpTable table = new JumpTable(typeClass, tables[i].Start, tables[i].End);
                for (int j = 0; j < tables[i].Count; j++)
                {
                    string label = this.Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();
                    // The one-argument GetLiteral returns the value as ulong, and it is compared
                    // as long against the table bounds.
                    ulong value = this.GetLiteral(tables[i][j].Literal(this.m_scope));
                    Assert((long)value >= tables[i].Start && (long)value <= tables[i].End, "Unknown jumptable entry");
                    // Storing the label on the entry does two things:
                    // Generate(ICaseLabelStatement) skips entries that already have a label, and
                    // Generate(ICaseStatement) defines that label before the matching body.
                    this.SetLabel(tables[i][j], label);
                    table.AddLabel(label, (long)value);
                }
                this.m_cpu.CodeJumpTable(RegSwitch, table);
            }
        }

    /// <summary>
    /// A breakpoint statement only calls DefineBreakpoint for itself and returns true.
    /// </summary>
    public bool Generate(IBreakPointStatement bpstate)
        {
            this.m_cpu.DefineBreakpoint(bpstate);
            return true;
        }

    #endregion
  }
}
