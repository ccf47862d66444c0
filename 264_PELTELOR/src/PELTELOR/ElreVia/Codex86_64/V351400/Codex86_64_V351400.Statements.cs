/*
 * Lowers statements for the x86-64 target into calls on m_cpu, sending each child node back
 * through Adapter.Generate and bracketing it with PushAttributes and PopAttributes so its result
 * register can be read from TopOfStack.Register. The WHILE, REPEAT and FOR loops save
 * m_stExitLabel and m_stContinueLabel, point them at their own labels while the body is generated,
 * and restore them afterwards, so an exit or continue jumps to the innermost enclosing loop. When
 * m_bDisassemble is set, source text is added as comments beside the code.
 * NeedsExternalFunctionCall picks a runtime helper name for time operators and for some operators
 * on real operands.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351400 {
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core;
    using System.Collections.Generic;

    #region class Codex86_64_V351400
    /// <summary>
    /// The code generator class for x8664 .
    /// </summary>
    public partial class Codex86_64_V351400 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        /// <summary>
        /// Generate code for sequence.
        /// </summary>
        public void Generate(ISequenceStatement seq) {
            // Each statement is checked by the register manager before and after, and is generated
            // in its own attribute frame.
            IList<IStatement> list = seq.Statements;

            foreach (IStatement st in list) {
                m_cpu.CheckRegisterManager();

                PushAttributes();
                {
                    // The breakpoint for the statement is registered before any of its code is
                    // emitted.
                    m_cpu.DefineBreakpoint(st);
                    Adapter.Generate(st);

                    // Frees a register still holding the statement's result, so it does not stay
                    // allocated into the next statement.
                    FreeLeftOverRegister();
                }
                PopAttributes();
                m_cpu.CheckRegisterManager();

                // Every statement must leave the FPU stack empty.
                Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }
        }

        /// <summary>
        /// Generate code for while statement.
        /// </summary>
        public bool Generate(IWhileStatement whilst) {
            string stStart = Adapter.GetOperatorText(Operator.WHILE);
            string stEnd = Adapter.GetOperatorText(Operator.END_WHILE);
            if (m_bDisassemble) {
                string stCmt = string.Format("{0} ({1}) DO", stStart, whilst.Condition);
                AppendComment(stCmt);
            }

            // The loop label is defined here, at the top. The end label is only named now and is
            // defined after the back jump.
            string loop = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stStart));
            string end = Adapter.MakeUniqueLabel(stEnd);

            // The condition is tested at the top before each pass, jumping to end. The true flag
            // matches the one REPEAT passes, while the goto statement passes false.
            GenerateConditionalJump(whilst.Condition, end, true);

            // The outer loop's labels are saved so that nested loops restore them; exit now leaves
            // this loop and continue re-tests its condition.
            string stSaveExit = m_stExitLabel;
            m_stExitLabel = end;
            // define new continue statment
            string stSaveContinue = m_stContinueLabel;
            m_stContinueLabel = loop;

            PushAttributes();
            {
                Adapter.Generate(whilst.Controlled);
            }
            PopAttributes();

            m_stExitLabel = stSaveExit;
            m_stContinueLabel = stSaveContinue;

            // The back jump returns to the condition test at the loop label.
            m_cpu.CodeJump(loop);
            m_cpu.DefineLabel(end);

            if (m_bDisassemble) {
                AppendComment(stEnd);
            }

            return true;
        }

        /// <summary>
        /// Generate code for repeat statement.
        /// </summary>
        public bool Generate(IRepeatStatement repeat) {
            string stStart = Adapter.GetOperatorText(Operator.REPEAT);
            if (m_bDisassemble) {
                AppendComment(stStart);
            }
            // The body starts at loop, and the UNTIL test sits at stCondition after the body.
            string loop = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stStart));
            string stCondition = Adapter.MakeUniqueLabel(stStart + "__COND");
            string stEnd = Adapter.GetOperatorText(Operator.END_REPEAT);
            string end = Adapter.MakeUniqueLabel(stEnd);

            string stSaveExit = m_stExitLabel;
            m_stExitLabel = end;
            // define new continue statment
            string stSaveContinue = m_stContinueLabel;
            // Continue jumps to stCondition, so it skips the rest of the body but still evaluates
            // the UNTIL condition.
            m_stContinueLabel = stCondition;

            PushAttributes();
            {
                Adapter.Generate(repeat.Controlled);
            }
            PopAttributes();

            m_stExitLabel = stSaveExit;
            m_stContinueLabel = stSaveContinue;


            if (m_bDisassemble) {
                string stCmt = string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.UNTIL), repeat.Condition);
                AppendComment(stCmt);
            }

            // The condition gets its own breakpoint because its code follows the body instead of
            // the statement's start.
            m_cpu.DefineBreakpoint(repeat.Condition);

            m_cpu.DefineLabel(stCondition);
            // Jumps back to loop with the same true flag as WHILE. Falling through reaches end,
            // which exit also targets.
            GenerateConditionalJump(repeat.Condition, loop, true);

            if (m_bDisassemble) {
                AppendComment(stEnd);
            }
            m_cpu.DefineLabel(end);

            return true;
        }

        /// <summary>
        /// Generate code for for loop.
        /// </summary>
        public bool Generate(IForStatement forloop) {
            string stStart = Adapter.GetOperatorText(Operator.FOR);
            string stDo = Adapter.GetOperatorText(Operator.DO);
            if (m_bDisassemble) {
                string stCmt = string.Format("{0} {1} TO {2} BY {3} DO", stStart, forloop.CounterStart, forloop.UpperBound, forloop.By);
                AppendComment(stCmt);
            }

            // The starting assignment is generated once, before the loop label, and its leftover
            // register is freed.
            PushAttributes();
            {
                // assigning the starting value to the counter variable
                Adapter.Generate(forloop.CounterStart);
                FreeLeftOverRegister();
            }
            PopAttributes();

            string end = Adapter.MakeUniqueLabel(stDo);
            string counter = Adapter.MakeUniqueLabel(stStart + "__COUNT");

            // The loop label is defined after the start assignment, so the back jump does not
            // repeat the initialisation.
            string loop = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stStart));

            m_cpu.DefineBreakpoint(forloop.Condition);

            // Like WHILE, the bound condition is tested at the top of each pass, with end as the
            // jump target.
            GenerateConditionalJump(forloop.Condition, end, true);


            string stSaveExit = m_stExitLabel;
            m_stExitLabel = end;
            // define new continue statment
            string stSaveContinue = m_stContinueLabel;
            // Continue targets the counter step instead of the loop top, so the counter still
            // advances before the next test.
            m_stContinueLabel = counter;

            PushAttributes();
            {
                Adapter.Generate(forloop.Controlled);
            }
            PopAttributes();

            m_stExitLabel = stSaveExit;
            m_stContinueLabel = stSaveContinue;

            // explict define continue statment
            m_cpu.DefineLabel(counter);

            // increasing counter
            if (forloop.By != null) {
                m_cpu.DefineBreakpoint(forloop.By);
            }
            PushAttributes();
            {
                // forloop.Counter holds the step update, generated like an expression whose
                // leftover register is freed.
                Adapter.Generate(forloop.Counter);
                FreeLeftOverRegister();
            }
            PopAttributes();

            m_cpu.CodeJump(loop);
            m_cpu.DefineLabel(end);

            if (m_bDisassemble) {
                AppendComment(stDo);
            }

            return true;
        }

        /// <summary>
        /// Generate code for exit statement.
        /// </summary>
        public bool Generate(IExitStatement exit) {
            // The assertion catches an exit when no exit label is set by an enclosing loop.
            m_cpu.Assert(m_stExitLabel != null, "Exit label not defined!");

            m_cpu.CodeJump(m_stExitLabel);

            return true;
        }

        /// <summary>
        /// Generate code for continue statement.
        /// </summary>
        public bool Generate(IContinueStatement cont) {
            // This works like exit, but jumps to the label chosen by the loop: the top for WHILE,
            // the UNTIL test for REPEAT, the counter step for FOR.
            m_cpu.Assert(m_stContinueLabel != null, "Continue label not defined!");

            m_cpu.CodeJump(m_stContinueLabel);

            return true;
        }

        /// <summary>
        /// Generate code for assignment expression.
        /// </summary>
        public bool Generate(IAssignmentExpression assign) {
            if (m_bDisassemble) {
                string stCodeText = assign.ToString();
                AppendComment(stCodeText);
            }

            // The class of the target type chooses between a memory copy and a scalar store.
            TypeClass tcLValue = assign.LValue.Type.Class;
            // RValueOnly is read from the caller's frame before any new frame is pushed; when set,
            // only the right side is evaluated and nothing is stored.
            bool bRValueOnly = TopOfStack.RValueOnly;
            Register rRValue;
            if (!Adapter.IsScalar(tcLValue)) {
                // generate memcopy code

                PushAttributes();
                Adapter.Generate(assign.RValue);
                // The right side's result register is kept after the frame is popped, and becomes
                // the assignment's result at the end.
                rRValue = TopOfStack.Register;
                PopAttributes();

                if (!bRValueOnly) {

                    PushAttributes();
                    Adapter.Generate(assign.LValue);
                    Register rLValue = TopOfStack.Register;
                    PopAttributes();

                    // Copies the smaller of the two dereferenced sizes: a 16-byte source into a
                    // 12-byte target copies 12 bytes, and a 12-byte source into a 16-byte target
                    // also copies 12.
                    uint nRValueSize = (uint)assign.RValue.Type.DeRefType.Size(Scope);
                    uint nLValueSize = (uint)assign.LValue.Type.DeRefType.Size(Scope);

                    uint nCopySize = nRValueSize <= nLValueSize ? nRValueSize : nLValueSize;


                    m_cpu.CodeMemcopy(rRValue, rLValue, nCopySize, tcLValue);
                    // Only the target register is freed here; rRValue stays allocated as the
                    // result for the caller to use or free.
                    m_cpu.DeallocateRegister(rLValue);
                }
            }
            else {
                // generate scalar assignment

                // is an assignment only a statement?
                bool bIsStatement = IsStatement();

                PushAttributes();
                Adapter.Generate(assign.RValue);
                rRValue = TopOfStack.Register;
                PopAttributes();

                if (!bRValueOnly) {
                    // The value register and the statement flag are handed to the target's frame,
                    // so generating the left side stores rRValue into it.
                    PushAttributes(rRValue, bIsStatement);
                    Adapter.Generate(assign.LValue);
                    PopAttributes();
                }
            }

            // An assignment used inside a larger expression yields the right side's register as
            // its value.
            TopOfStack.Register = rRValue;

            return true;
        }

        /// <summary>
        /// Generate code for jump statement.
        /// </summary>
        public bool Generate(IJumpStatement gotost) {
            if (m_bDisassemble) {
                AppendComment(gotost.ToString());
            }
            // A goto with no condition becomes a plain jump. Otherwise it jumps on the condition
            // with the false flag, the opposite of the flag the loops pass.
            if (gotost.Condition == null) {
                // unconditional jump
                m_cpu.CodeJump(gotost.Label);
            }
            else {
                // conditional jump
                GenerateConditionalJump(gotost.Condition, gotost.Label, false);
            }

            return true;
        }

        /// <summary>
        /// Generate code for label statement.
        /// </summary>
        public bool Generate(ILabelStatement label) {
            // define label
            m_cpu.DefineLabel(label.Text);
            // label.Text is used as the label name as given, unlike loop labels, which go through
            // MakeUniqueLabel.
            return true;
        }

        /// <summary>
        /// Generate code for comment statement.
        /// </summary>
        public bool Generate(ICommentStatement comment) {
            // Comments emit no code and appear only in disassembly, wrapped in (* *).
            if (m_bDisassemble) {
                AppendComment("(*" + comment.Text + "*)");
            }
            return true;
        }

        /// <summary>
        /// Generate code for pragma statement.
        /// </summary>
        public bool Generate(IPragmaStatement pragma) {
            return true;
        }

        /// <summary>
        /// Generate code for expression statement.
        /// </summary>
        public bool Generate(IExpressionStatement expstat) {
            m_cpu.CheckRegisterManager();
            // The expression's value is unused, so any register left holding it is freed inside
            // the frame.
            PushAttributes(true);
            {
                Adapter.Generate(expstat.Expr);
                FreeLeftOverRegister();
            }
            PopAttributes();

            m_cpu.CheckRegisterManager();

            // A real-valued result may be left on the FPU stack; one entry is popped, and the
            // assertion requires that it was the only one.
            if (m_cpu.FPUEntries > 0) {
                m_cpu.CodePopFPUEntry();

                Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }
            return true;
        }


        /// <summary>
        /// Evaluate whether an op expression requires an external function call,
        /// which function name
        /// </summary>
        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType) {
            // tcWithType is reset to None on every call and no path here sets it otherwise;
            // stFunctionName changes only on paths that return true.
            tcWithType = TypeClass.None;


            // CALL_SIG never needs a helper.
            if (op.Code == Operator.CALL_SIG)
            {
                return false;
            }

            if (op.Code == Operator.LTIME) {
                // With m_bLTick set, LTIME is handled without a helper; otherwise it calls
                // get_ltime, the same helper as LTIME_OP.
                if (m_bLTick) {
                    return false;
                }
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            if (op.Code == Operator.TIME) {
                stFunctionName = CGConstants.get_time;
                return true;
            }

            if (op.Code == Operator.LTIME_OP) {
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            // The remaining operators need at least one operand, and the first operand's
            // dereferenced type class decides the result.
            TypeClass tc = op.Operands[0].Type.DeRefType.Class;
            bool bEvalFloat = Adapter.IsReal(tc);
            // LReal selects the 64-bit helpers; every other real class selects the 32-bit ones.
            bool bEvalFP64 = tc == TypeClass.LReal;

            if (bEvalFloat) {
                // Only these nine operators on real operands map to helpers. Any other operator,
                // or any non-real operand, returns false.
                switch (op.Code) {
                    case Operator.TRUNC:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_trunc;
                        } else {
                            stFunctionName = CGConstants.real32_trunc;
                        }
                        return true;
                    case Operator.TAN:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_tan;
                        } else {
                            stFunctionName = CGConstants.real32_tan;
                        }
                        return true;
                    case Operator.ATAN:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_atan;
                        } else {
                            stFunctionName = CGConstants.real32_atan;
                        }
                        return true;
                    case Operator.ASIN:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_asin;
                        } else {
                            stFunctionName = CGConstants.real32_asin;
                        }
                        return true;
                    case Operator.ACOS:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_acos;
                        } else {
                            stFunctionName = CGConstants.real32_acos;
                        }
                        return true;
                    case Operator.LN:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_ln;
                        } else {
                            stFunctionName = CGConstants.real32_ln;
                        }
                        return true;
                    case Operator.LOG:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_log;
                        } else {
                            stFunctionName = CGConstants.real32_log;
                        }
                        return true;
                    case Operator.EXP_OP:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_exp;
                        } else {
                            stFunctionName = CGConstants.real32_exp;
                        }
                        return true;
                    case Operator.REAL_EXP_INT:
                        if (bEvalFP64) {
                            stFunctionName = CGConstants.real64_expt;
                        } else {
                            stFunctionName = CGConstants.real32_expt;
                        }
                        return true;
                    default:
                        return false;
                }
            }
            // Non-real operands reach here and need no external call.
            return false;
        }

        // end of class Codex86_64_V351400
    }
    #endregion Class Codex86_64_V351400
}
// end of generating namespace
