/*
 * Emits x86-64 code for calls to external functions, for statement sequences and loops, EXIT and
 * CONTINUE jumps, assignments, labels, gotos and expression statements, and decides which
 * operators become runtime-library calls. Each sub-generation is bracketed by PushAttributes and
 * PopAttributes, and the produced value comes back in TopOfStack.Register, which the caller reads
 * before popping. The loops share the m_stExitLabel and m_stContinueLabel fields. They save these
 * before generating their body and restore them afterwards, so EXIT and CONTINUE always target the
 * innermost enclosing loop.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Element;
using PELTELOR.ElreVia.LanguageManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Parameter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Halt;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    public partial class Codex86_64_V351500 : IX8664Codegenerator
    {
        /// <summary>
        /// Generates the Code for the function call of an external function
        /// </summary>
        void GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, Register regVFTablePtr)
        {
            // External calls here use the four-register convention with a 32-byte area reserved on
            // the stack below the stack arguments, so a System V setup is rejected.
            m_cpu.Assert(!m_cpu.bSystemVCallingConvention, "Invalid system call");

            // Real parameters and results travel in XMM registers, so without SSE2 no code is
            // emitted and the method returns after the assertion.
            if (!m_bSSE2)
            { 
                Assert(false, "c++_compatible attribute needs SSE2 unit enabled. Check targetsettings.");
                return;
            }

            // Registers live in the caller are pushed before the call and popped again near the
            // end of the method. A fresh register level is then opened so the arguments can use
            // any free register.
            m_cpu.CodePushAllUsedRegisters();
            m_cpu.SetupNewRegisterLevel(regVFTablePtr);

            int stackRequired;
            // The input assignments come back ordered by parameter position, and stackRequired
            // receives the byte count needed for the arguments that go on the stack; the flag
            // passed tells the sorter whether the signature is C++-compatible or C++-external.
            SortedList<int, IAssignmentExpression> orderedIn = this.SortInputAssigns(signToCall, call.InputAssigns, CPPCompatible(signToCall) || CPPExternal(signToCall), out stackRequired);
            
            // allocate four pushs for reorder
            m_cpu.CodeAllocateStack(stackRequired + 32);
            // added is the amount recorded for stack bookkeeping, and the same amount is undone
            // after the call. For example, with stackRequired 48 and a signature size of 40, the
            // newer path records 8; the older path always records the 32-byte area.
            int added = 0;
            if (bVersionGreaterEqualV35600)
            {
                if (stackRequired > signToCall.Size)
                {
                    added = stackRequired - signToCall.Size; 
                    m_cpu.RecordCodeGenStack(added);
                }
            }
            else
            {
                m_cpu.RecordCodeGenStack(32);
                added = 32;
            }

            // Stack arguments are stored upward from the 32-byte area in 8-byte slots, so with six
            // parameters the fifth goes to [SP+32] and the sixth to [SP+40].
            int offset = 32; // we must start after four push variables

            for (int i = 0; i < orderedIn.Count; i++)
            {
                // Positions 0 to 3 go into parameter registers and later positions go onto the
                // stack; a skipped parameter still uses up its position.
                IAssignmentExpression asscmp = orderedIn.Values[i];
                TypeClass tcP = asscmp.Type.Class;

                // The runtime system supports copy functions for such types
                bool isCopiableUDType = false;
                // A user-defined type whose signature has the TypeIsCopiable flag is passed as a
                // pointer-sized unsigned value (ULInt) instead of being rejected as structured.
                if (asscmp.Type.Class == TypeClass.UserDefined)
                {
                    IUserdefType udType = asscmp.Type as IUserdefType;
                    ISignature enclosingSignature = m_scope[udType.SignatureId];
                    isCopiableUDType = enclosingSignature != null && enclosingSignature.GetFlag(SignatureFlag.TypeIsCopiable);
                    if (isCopiableUDType)
                        tcP = TypeClass.ULInt;
                }

                // Any other non-scalar argument produces an error and is skipped, leaving no code
                // for it.
                if (!Adapter.IsScalar(tcP) && !isCopiableUDType)
                {
                    m_cpu.AppendError("Structured value types not allowed in external function calls");
                    continue;
                }

                bool real = Adapter.IsReal(tcP);

                Register regDst = null;
                // The parameter register depends on both the position and whether the value is
                // real, so argument 1 as a REAL and argument 1 as an integer get different
                // registers.
                if (i < 4)
                    regDst = m_cpu.SetParameterRegister(i,real);

                Register regRes;
                // The first branch applies when the version is at least V351060 but below V351100,
                // or at least V351120. It generates the whole assignment with RValueOnly set, so
                // Generate(IAssignmentExpression) evaluates only the right side and leaves it in a
                // register without storing to the parameter variable.
                if (this.bVersionGreaterEqualV351060 && !this.bVersionGreaterEqualV351100 || this.bVersionGreaterEqualV351120)
                {
                    // since version 3.5.10.60 the RValueOnly-flag is supported
                    PushAttributes();
                    TopOfStack.RValueOnly = true;
                    Adapter.Generate(asscmp);
                    regRes = TopOfStack.Register;
                    PopAttributes();
                }
                else
                {
                    // In the other versions only the right-hand side is generated. A copiable
                    // user-defined value must then be loaded through the pointer it yields.
                    PushAttributes();
                    Adapter.Generate(asscmp.RValue);
                    regRes = TopOfStack.Register;
                    PopAttributes();
                    if (isCopiableUDType)
                    {
                        // The output value of the expression is a 'pointer-like' value, since it is of the same size as a pointer
                        // It has to be converted first otherwise the CodeStore instructions below will not work correctly
                        m_cpu.CodeLoad(TypeClass.ULInt, regRes, null, 0, regRes);
                    }
                }

                // If the value already sits in its parameter register, nothing is moved. Otherwise
                // the target must still be free, because it is claimed before the move and the
                // source register is released after it.
                if (regDst != null)
                {
                    // Parameter passed in register
                    if (regDst != regRes)
                    {
                        Assert(!regDst.Used, "Register already used");
                        regDst.Use();
                        m_cpu.CodeMove(regRes, regDst, tcP);

                        m_cpu.FreeRegister(regRes);
                    }
                }
                else
                {
                    // Parameter passed on the stack
                    m_cpu.CodeStore(tcP, m_cpu.StackPointer, null, offset, regRes);

                    offset += 8;
                    m_cpu.FreeRegister(regRes);
                }

                // The parameter-register selection is reset after each argument, so the next
                // SetParameterRegister call starts from a clean state.
                m_cpu.ResetParameterRegister();
            }
            // Each stack argument adds 8 to offset, so the final offset may not pass the end of
            // the area allocated above.
            Assert(offset <= stackRequired + 32, "Invalid stack usage");

            PushAttributes();
            // The call target is evaluated only after every argument has been placed, and its
            // register holds the address for the indirect call.
            Adapter.Generate(expCallTarget);
            Register regTarget = TopOfStack.Register;
            PopAttributes();

            // generate target Breakpoint
            if (call is ICallExpression4)
                m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
         
            m_cpu.CodeCall(regTarget);

            // A second breakpoint marks the instruction after the call returns.
            m_cpu.DefineBreakpoint(call);       // external call Breakpoint

            m_cpu.FreeRegister(regTarget);
            // The stack is released by exactly the amount allocated before the arguments, and the
            // recorded bookkeeping amount is reversed.
            m_cpu.CodeFreeStack(stackRequired + 32);
            m_cpu.RecordCodeGenStack(-added);
            
            // Without an output the result is treated as a 64-bit word taken from RAX.
            TypeClass tcRet = TypeClass.LWord;
            Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");         // there is a function-value as return-value (0 or 1)
            if (signToCall.Outputs.Length >= 1)
            {
                IVariable varRet = signToCall.Outputs[0];

                // A non-scalar type that behaves like a scalar is returned as LWord, and an alias
                // is resolved to the class of its base type.
                if (!Adapter.IsScalar(varRet.CompiledType.Class) && Adapter.IsLikeScalar(varRet.CompiledType))
                    tcRet = TypeClass.LWord;
                else if (varRet.CompiledType.Class == TypeClass.AliasType)
                    tcRet = varRet.CompiledType.BaseType.Class;
                else
                    tcRet = varRet.CompiledType.Class;

                // Structured return values cannot come back in a register, so they raise an error
                // and fall back to LWord so that code generation can go on.
                if (!Adapter.IsScalar(tcRet))
                {
                    m_cpu.AppendError("Structured return value not allowed in external function calls");
                    tcRet = TypeClass.LWord;
                }
            }

            // The register level opened before the arguments is closed before the result register
            // is chosen.
            m_cpu.RestoreRegisterLevel();

            // Integer results arrive in RAX and real results in the XMM return register.
            Register regRet = m_cpu.R_RAX;
            if (Adapter.IsReal(tcRet))
                regRet = m_cpu.R_XMM_RETURNVALUE;
            else if (this.bVersionGreaterEqualV35800 && Adapter.GetTypeSize(tcRet) < 8)
            {
                TypeClass bottomType = TypeClass.LWord;
                if (Adapter.IsSigned(tcRet))
                    bottomType = TypeClass.LInt;

                m_cpu.CodeConvert(regRet, tcRet, bottomType, false);
            }

            // If the return register already holds a value of the restored level, the result is
            // moved into a newly allocated register before the saved registers are popped back.
            if (regRet.Used)
            {
                Register regNew = m_cpu.AllocateRegister(Adapter.IsReal(tcRet), false);
                // With the V35500 flag the new register's usage is cleared first, so the single
                // Use below leaves it used exactly once.
                if (bVersionGreaterEqualV35500)
                {
                    regNew.Free();
                    Assert(regNew.Usage == 0, "Invalid register usage");
                }
                m_cpu.CodeMove(regRet, regNew, tcRet);

                regRet = regNew;
            }

            m_cpu.CodePopAllUsedRegisters();

            // The result register is marked used and handed to the caller through
            // TopOfStack.Register.
            regRet.Use();
            TopOfStack.Register = regRet;

            if (m_bGenerateBreakpointMarkAfterExternalCall)
            {
                // When the flag is set, a single NOP is appended after the call sequence as a
                // breakpoint mark.
                m_cpu.AppendNops(1);
            }
        }

        /// <summary>
        /// An empty statement emits no code and reports false.
        /// </summary>
        public bool Generate(IEmptyStatement empty)
        { return false; }

        /// <summary>
        /// Before each statement's code a breakpoint is defined. The register manager is checked on
        /// both sides of the statement, any register left by the statement is freed, and the FPU
        /// stack must be empty afterwards.
        /// </summary>
        public void Generate(ISequenceStatement seq)
        {
            foreach (IStatement stat in seq.Statements)
            {
                m_cpu.CheckRegisterManager();
                PushAttributes();
                m_cpu.DefineBreakpoint(stat);
                Adapter.Generate(stat);
                FreeLeftOverRegister();
                PopAttributes();
                m_cpu.CheckRegisterManager();
                this.Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }
        }

        public bool Generate(IWhileStatement whilst)
        {
            string stWHILE = Adapter.GetOperatorText(Operator.While);
            string stEndWHILE = Adapter.GetOperatorText(Operator.EndWhile);

            if (m_bDisassemble)
            {
                string stTempD = String.Format("{0} ({1}) DO", stWHILE, whilst.Condition.ToString());
                AppendComment(stTempD);
            }

            // Layout: the loop label, then a test that jumps to the exit label, then the body,
            // then an unconditional jump back to the test.
            string labelJmp = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stWHILE));
            string labelExit = Adapter.MakeUniqueLabel(stEndWHILE);

            // The true flag is used by every loop test here that leaves the loop or repeats it
            // once the condition no longer holds.
            GenerateConditionalJump(whilst.Condition, labelExit, true);

            // save labels for CONTINUE and EXIT
            string stOldExit = m_stExitLabel;
            m_stExitLabel = labelExit;
            
            string stOldContinue = m_stContinueLabel;
            // In a WHILE loop, CONTINUE jumps back to the top, so the condition is tested again.
            m_stContinueLabel = labelJmp;

            PushAttributes();
            Adapter.Generate(whilst.Controlled);
            PopAttributes();
            // The outer loop's labels are restored right after the body, so EXIT or CONTINUE after
            // this loop target the enclosing loop again.
            m_stExitLabel = stOldExit;
            m_stContinueLabel = stOldContinue;

            m_cpu.CodeJump(labelJmp);

            m_cpu.DefineLabel(labelExit);
            if (m_bDisassemble)
                AppendComment(stEndWHILE);
            return true;
        }

        public bool Generate(IRepeatStatement repeat)
        {
            string stREPEAT = Adapter.GetOperatorText(Operator.Repeat);

            if (m_bDisassemble)
                AppendComment(stREPEAT);

            // The body comes first and the UNTIL test sits at its end. The test jumps back to the
            // repeat label with the same flag as the WHILE test, so the body always runs at least
            // once.
            string labelRepeat = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stREPEAT));
            string stLabelBreak = Adapter.MakeUniqueLabel(stREPEAT + "__COND");

            string stUntil = Adapter.GetOperatorText(Operator.EndRepeat);
            string stEndUntil = Adapter.MakeUniqueLabel(stUntil);

            string labelOldExit = m_stExitLabel;
            m_stExitLabel = stEndUntil;

            string labelOldContinue = m_stContinueLabel;
            // CONTINUE inside REPEAT goes to the condition label, so the UNTIL test still runs,
            // while EXIT goes past it to the end label.
            m_stContinueLabel = stLabelBreak;

            PushAttributes();
            Adapter.Generate(repeat.Controlled);
            PopAttributes();

            m_stExitLabel = labelOldExit;
            m_stContinueLabel = labelOldContinue;
    
            if (m_bDisassemble)
            {
                string stTempD = String.Format("{0} ({1})", Adapter.GetOperatorText(Operator.Until), repeat.Condition.ToString());
                AppendComment(stTempD);
            }

            // The condition gets its own breakpoint, defined before its label, so stepping stops
            // at the UNTIL test.
            m_cpu.DefineBreakpoint(repeat.Condition);
            m_cpu.DefineLabel(stLabelBreak);
            GenerateConditionalJump(repeat.Condition, labelRepeat, true);

            if (m_bDisassemble)
                AppendComment(stUntil);

            m_cpu.DefineLabel(stEndUntil);
            return true;
        }

        public bool Generate(IForStatement forloop)
        {
            string stFor = Adapter.GetOperatorText(Operator.For);
            string stEndFor = Adapter.GetOperatorText(Operator.EndFor);

            if (m_bDisassemble)
            {
                string stTempD = String.Format("{0} {1} TO {2} BY {3} DO",
                    stFor, forloop.CounterStart.ToString(),
                    forloop.UpperBound.ToString(),
                    forloop.By.ToString());
                AppendComment(stTempD);
            }

            // since 3.5.21.0 the condition test is placed after the loop body
            if (bVersionGreaterEqualV352100)
                return this.GenerateImprovedForLoop(forloop, stFor, stEndFor);

            // Layout for the older versions: initialise the counter, then the label, the test
            // jumping out, the body, the counter update and a jump back to the label. Each
            // iteration therefore runs the test and an extra unconditional jump.
            PushAttributes();
            Adapter.Generate(forloop.CounterStart);
            FreeLeftOverRegister();
            PopAttributes();
            string labelOk = Adapter.MakeUniqueLabel(stEndFor);

            string stCount = Adapter.MakeUniqueLabel(stFor + "__COUNT");

            // internal label used for test
            string labelJmp = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stFor));

            // store mark for step-over
            m_cpu.DefineBreakpoint(forloop.Condition);

            // for-loop compare
            GenerateConditionalJump(forloop.Condition, labelOk, true);

            // save labels for CONTINUE and EXIT
            string stOldExit = m_stExitLabel;
            m_stExitLabel = labelOk;

            string stOldContinue = m_stContinueLabel;
            // CONTINUE in a FOR loop goes to the counter update, not straight to the test, so the
            // counter still advances.
            m_stContinueLabel = stCount;

            // same as 'While'
            PushAttributes();
            Adapter.Generate(forloop.Controlled);
            PopAttributes();
            m_stExitLabel = stOldExit;
            m_stContinueLabel = stOldContinue;
            m_cpu.DefineLabel(stCount);
            // A BY expression is optional, so its breakpoint is defined only when the loop has
            // one.
            if (forloop.By != null)
                m_cpu.DefineBreakpoint(forloop.By);

            // increment/decriment counter
            PushAttributes();
            // forloop.Counter is the update expression that increments or decrements the counter.
            Adapter.Generate(forloop.Counter);
            FreeLeftOverRegister();
            PopAttributes();
            m_cpu.CodeJump(labelJmp);

            m_cpu.DefineLabel(labelOk);
            if (m_bDisassemble)
                AppendComment(stEndFor);
            return true;
        }

        /// <summary>
        /// After initialising the counter this version jumps straight to the test at the bottom.
        /// While the condition holds, the test jumps back to the start of the body, so each
        /// iteration has one conditional jump and no unconditional one.
        /// </summary>
        private bool GenerateImprovedForLoop(IForStatement forloop, string stFor, string stEndFor)
        {
            PushAttributes();
            Adapter.Generate(forloop.CounterStart);
            FreeLeftOverRegister();
            PopAttributes();

            string labelOk = Adapter.MakeUniqueLabel(stEndFor);
            string labelContinue = Adapter.MakeUniqueLabel(stFor + "__COUNT");                 // label for CONTINUE statement
            // labelAfterUpdate marks the start of the body, the target of the bottom test.
            // labelContinue is where CONTINUE resumes, just before the counter update.
            string labelAfterUpdate = Adapter.MakeUniqueLabel(stFor + "__COUNT");
            string labelCondition = Adapter.MakeUniqueLabel(stFor);                  // label for generation of test

            m_cpu.CodeJump(labelCondition);
            m_cpu.DefineLabel(labelAfterUpdate);

            // save labels for CONTINUE and EXIT
            string stOldExit = m_stExitLabel;
            m_stExitLabel = labelOk;

            string stOldContinue = m_stContinueLabel;
            m_stContinueLabel = labelContinue;

            PushAttributes();
            Adapter.Generate(forloop.Controlled);
            PopAttributes();
            m_stExitLabel = stOldExit;
            m_stContinueLabel = stOldContinue;

            m_cpu.DefineLabel(labelContinue);
            if (forloop.By != null)
                m_cpu.DefineBreakpoint(forloop.By);

            // increment/decriment counter
            PushAttributes();
            Adapter.Generate(forloop.Counter);
            FreeLeftOverRegister();
            PopAttributes();

            m_cpu.DefineLabel(labelCondition);
            m_cpu.DefineBreakpoint(forloop.Condition);
            // for-loop compare
            GenerateConditionalJump(forloop.Condition, labelAfterUpdate, false);

            m_cpu.DefineLabel(labelOk);
            if (m_bDisassemble)
                AppendComment(stEndFor);

            return true;
        }

        public bool Generate(IExitStatement exit)
        {
            // EXIT is valid only while a loop has set the exit label; the jump always goes to the
            // innermost enclosing loop.
            m_cpu.Assert(m_stExitLabel != null, "Exit label not defined!");
            m_cpu.CodeJump(m_stExitLabel);
            return true;
        }

        public bool Generate(IContinueStatement cont)
        {
            // CONTINUE depends in the same way on the continue label set by the enclosing loop.
            m_cpu.Assert(m_stContinueLabel != null, "Continue label not defined!");
            m_cpu.CodeJump(m_stContinueLabel);
            return true;
        }

        public bool Generate(IAssignmentExpression assign)
        {
            if (m_bDisassemble)
            {
                string stON = assign.ToString();
                AppendComment(stON);
            }

            TypeClass tcSrc = assign.LValue.Type.Class;

            // assignment of aggregate data type
            Register regSrc = null;
            Register regDst = null;

            // RValueOnly is read before any nested generation, because the pushes below change
            // TopOfStack. When it is set, the right side is evaluated but no store to the left
            // side is emitted.
            bool bRValue = TopOfStack.RValueOnly;
            // For an aggregate type, the right side yields a register pointing to its data, and
            // the left side yields the destination address for a block copy.
            if (!Adapter.IsScalar(tcSrc))
            { 
                //  generate the right value as a pointer to the rvalue
                PushAttributes();
                Adapter.Generate(assign.RValue);
                regSrc = TopOfStack.Register;
                PopAttributes();

                // generate the l-value
                if (!bRValue)
                {
                    PushAttributes();
                    Adapter.Generate(assign.LValue);
                    regDst = TopOfStack.Register;
                    PopAttributes();

                    // consider array size of RValue
                    uint size = (uint)assign.RValue.Type.DeRefType.Size(Scope);
                    uint lsize = (uint)assign.LValue.Type.DeRefType.Size(Scope);
                    if (size <= lsize)
                        lsize = size;

                    m_cpu.CodeMemcopy(regSrc, regDst, (uint)lsize, tcSrc);
                    m_cpu.FreeRegister(regDst);
                }
            }
            else
            {
                // assignment of scalar data type
                bool bStatement = IsStatement();
                PushAttributes();
                Adapter.Generate(assign.RValue);
                regSrc = TopOfStack.Register;
                PopAttributes();
                
                {
                    if (!bRValue)
                    {
                        // For a scalar, the source register and the statement flag are handed to
                        // the l-value generation through the pushed attributes, so the store is
                        // emitted by that generation.
                        PushAttributes(regSrc, bStatement);
                        Adapter.Generate(assign.LValue);
                        PopAttributes();
                    }
                }
            }

            // The source register stays on TopOfStack as the value of the assignment, for a caller
            // that uses it or for FreeLeftOverRegister.
            TopOfStack.Register = regSrc;
            return true;
        }

        public bool Generate(IJumpStatement gotost)
        {
            if (m_bDisassemble)
                AppendComment(gotost.ToString());

            // A jump without a condition is emitted as a plain jump. Otherwise it is conditional
            // with the false flag, like the bottom test of the improved FOR loop.
            if (gotost.Condition == null)
                m_cpu.CodeJump(gotost.Label);
            else
                GenerateConditionalJump(gotost.Condition, gotost.Label, false);
            return true;
        }

        public bool Generate(ILabelStatement label)
        {
            m_cpu.DefineLabel(label.Text);
            return true;
        }

        public bool Generate(ICommentStatement comment)
        {
            // The comment text is reproduced in the disassembly only, wrapped in (* and *), and no
            // code is emitted.
            if (m_bDisassemble)
                AppendComment("(*" + comment.Text + "*)");
            return true;
        }

        public bool Generate(IPragmaStatement pragma)
        { return true; }

        public bool Generate(IExpressionStatement expstat)
        {
            m_cpu.CheckRegisterManager();
            // The expression's value is not used, so any register it leaves is freed right after
            // generation.
            PushAttributes(true);
            Adapter.Generate(expstat.Expr);
            FreeLeftOverRegister();
            PopAttributes();
            m_cpu.CheckRegisterManager();
            
            // A real value left on the FPU stack by the discarded expression is popped, and the
            // stack must then be empty.
            if (m_cpu.FPUEntries > 0)
            {
                m_cpu.CodePopFPUEntry();
                this.Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
            }

            return true;
        }

        /// <summary>
        /// Returns true if the operator should not be generated inline, but has to be called as a function
        /// </summary>
        /// <param name="op">Operator-Expression</param>
        /// <param name="type">Type to be converted to</param>
        /// <param name="stFunctionName">Empty string variable (gets function-name)</param>
        /// <param name="tcWithType">TypeClass of operand1</param>
        /// <returns></returns>
        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
        {
            // The out-parameter is reset first, so every return below leaves it as None.
            tcWithType = TypeClass.None;

            // handle unary operators
            if (op.Code == Operator.MonoPlus)
                return false;

            // handle tick and ltick (timer functions)
            if (op.Code == Operator.Time)
            {
                // TIME becomes a call to the long-time function, unless m_bLTick is set, in which
                // case it is generated inline.
                if (m_bLTick)
                    return false;
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            if (op.Code == Operator.tick)
            {
                stFunctionName = CGConstants.get_time;
                return true;
            }

            if (op.Code == Operator.ltick)
            {
                stFunctionName = CGConstants.get_ltime;
                return true;
            }

            // for all the other operators always the first operand is used to decide about the internal or external ability
            TypeClass tcToTest = op.Operands[0].Type.DeRefType.Class;

            // operator is real
            bool bReal = Adapter.IsReal(tcToTest);
            // The precision of the runtime function follows the operand. For example, TAN on an
            // LREAL selects real64_tan, while on a 32-bit REAL it selects real32_tan.
            bool bDouble = (tcToTest == TypeClass.LReal);

            if (bReal)
            {
                switch (op.Code)
                {
                    case Operator.trunc:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_trunc;
                        else
                            stFunctionName = CGConstants.real32_trunc;
                        return true;
                    case Operator.tan:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_tan;
                        else
                            stFunctionName = CGConstants.real32_tan;
                        return true;
                    case Operator.atan:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_atan;
                        else
                            stFunctionName = CGConstants.real32_atan;
                        return true;
                    case Operator.asin:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_asin;
                        else
                            stFunctionName = CGConstants.real32_asin;
                        return true;
                    case Operator.acos:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_acos;
                        else
                            stFunctionName = CGConstants.real32_acos;
                        return true;
                    case Operator.ln:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_ln;
                        else
                            stFunctionName = CGConstants.real32_ln;
                        return true;
                    case Operator.lxpt:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_log;
                        else
                            stFunctionName = CGConstants.real32_log;
                        return true;
                    case Operator.e:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_exp;
                        else
                            stFunctionName = CGConstants.real32_exp;
                        return true;
                    case Operator.expt:
                        if (bDouble)
                            stFunctionName = CGConstants.real64_expt;
                        else
                            stFunctionName = CGConstants.real32_expt;
                        return true;
                }
            }
            return false;
        }
    }
}
