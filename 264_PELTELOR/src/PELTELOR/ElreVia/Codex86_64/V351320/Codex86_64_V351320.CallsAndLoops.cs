using System;

using System.Collections;
using System.Collections.Generic;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.TargetSystem;


namespace PELTELOR.ElreVia.Codex86_64.V351320
{
    #region Codegenerator class Codex86_64_V351320

    /// <summary>
    /// Elrevia Code Generator for x86_64
    /// </summary>
    public partial class Codex86_64_V351320 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {

        #region Private helper methods


        #region Generate

       
        /// <summary>
        /// Emits one call site. A conditional call jumps over everything up to the final label, so
        /// every step in between must leave the register and stack bookkeeping balanced on both
        /// paths.
        /// </summary>
        public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
        {
            if (m_bDisassemble)
            {
                string stComment = call.ToString();
                AppendComment(stComment);
            }

            string stNextStatementLabel = null;
            if (call.Condition != null)
            {
                // Call is conditional. Need a label to jump at if the condition is false ...
                stNextStatementLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Guard));

                // ... and a conditional jump to that label.
                GenerateConditionalJump(call.Condition, stNextStatementLabel, true);
            }

            // Read once and passed to PrepareCall and CodeCall, and used again for the trailing
            // nop, so all three agree on whether the call manager is involved.
            bool bMgrRunning = signToCall.GetFlag(SignatureFlag.NeedsCallManager);

            // Computed before any argument code is emitted so that CodeCall can be told whether an
            // implicit exception context applies.
            bool bImplicitExceptionContext = GenerateExceptionInfo(signToCall);

            switch (calltype)
            {
                case KindOfCall.ByPointer:

                    // Stays null when the compiler version check fails; FinishCall is then
                    // skipped, so PrepareCall and FinishCall always run as a pair.
                    List<Register> regsThatNeedSave = null;
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                        regsThatNeedSave = m_cpu.PrepareCall(bMgrRunning);

                    // A call through a pointer saves no x87 entries itself, so the FPU stack must
                    // already be empty here.
                    Assert(m_cpu.FPUEntries == 0, "FPU stack not empty");

                    // Each input assignment runs under its own attribute level, and any register
                    // it leaves behind is released before the next one.
                    for (int i = 0; i < call.InputAssigns.Length; ++i)
                    {
                        PushAttributes(true);
                        Adapter.Generate(call.InputAssigns[i]);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }

                    // The call target is evaluated after all inputs, so computing an input cannot
                    // clobber the register that holds the target.
                    PushAttributes();
                    Adapter.Generate(expCallTarget);
                    Register regCallTarget = TopOfStack.Register;
                    PopAttributes();

                    // Code breakpoint for stepping into the call.
                    if (call is ICallExpression4)
                        m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

                    m_cpu.CodeCall(regCallTarget, bMgrRunning, bImplicitExceptionContext);

                    // The breakpoint after the call is placed before any output assignment code.
                    m_cpu.DefineBreakpoint(call);
                    m_cpu.FreeRegister(regCallTarget);

                    // Output assignments run after the call returns and read values the callee
                    // left in the frame.
                    for (int i = 0; i < call.OutputAssigns.Length; ++i)
                    {
                        PushAttributes(true);
                        Adapter.Generate(call.OutputAssigns[i]);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && regsThatNeedSave != null)
                        m_cpu.FinishCall(regsThatNeedSave);
                    break;

                case KindOfCall.ByIPointer:
                case KindOfCall.ByIReference:
                case KindOfCall.ByREFERENCE:
                    // Calls marked C++ compatible, C++ external or C calling convention take the
                    // separate external path; every other call uses the internal frame layout
                    // below.
                    if (CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall))
                        GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, null);
                    else
                    {
                        List<Register> regsThatNeedSaveInner = null;
                        if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                            regsThatNeedSaveInner = m_cpu.PrepareCall(bMgrRunning);

                        // The frame holds the callee's parameter area (signature size) followed by
                        // 8 bytes for each live floating-point register. For example, a 24-byte
                        // signature with 3 used XMM registers gives a 24 + 24 = 48-byte frame with
                        // the saves at offsets 24, 32 and 40.
                        int nFrameSize = signToCall.Size;
                        int nUsedRegisterCount = 0;
                        if (bSSE2)
                            nUsedRegisterCount = m_cpu.RegMan.UsedXMMRegisterCount;
                        else nUsedRegisterCount = m_cpu.FPUEntries;

                        int nSaveSize = 0;
                        if (nUsedRegisterCount > 0)
                        {
                            nSaveSize = nUsedRegisterCount * 8;
                            nFrameSize += nSaveSize;
                        }
                        m_cpu.CodeAllocateStack(nFrameSize);

                        // Records only the save area. The matching -nSaveSize further down runs
                        // only when nUsedRegisterCount > 0, and recording zero here has no effect,
                        // so the two stay balanced.
                        m_cpu.RecordCodeGenStack(nSaveSize);

                        // Saves start right after the parameter area, so they can never overlap
                        // arguments written at offsets below signToCall.Size.
                        int nOffset = signToCall.Size;
                        if (bSSE2)
                        {
                            // Only used XMM registers are stored, in enumeration order. The reload
                            // below walks the same order, so this list must not change between the
                            // two loops.
                            foreach (Register reg in m_cpu.RegMan.XMMRegisters)
                            {
                                if (reg.Used)
                                {
                                    m_cpu.CodeStore(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
                                    nOffset += 8;
                                }
                            }
                        }
                        else
                        {
                            // Each x87 store pops the top of the FPU stack, so the entries are
                            // written from the top down at increasing offsets.
                            for (int i = 0; i < nUsedRegisterCount; ++i)
                            {
                                m_cpu.CodeStoreFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1, true);
                                nOffset += 8;
                            }
                        }
                        // Inputs are generated after the register save, so any floating-point work
                        // they do cannot corrupt the saved values.
                        for (int i = 0; i < call.InputAssigns.Length; ++i)
                        {
                            PushAttributes(true);
                            Adapter.Generate(call.InputAssigns[i]);
                            FreeLeftOverRegister();
                            PopAttributes();
                        }

                        PushAttributes();
                        Adapter.Generate(expCallTarget);
                        Register regCallTargetInner = TopOfStack.Register;
                        PopAttributes();

                        // Code breakpoint for stepping into the call.
                        if (call is ICallExpression4)
                            m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

                        m_cpu.CodeCall(regCallTargetInner, bMgrRunning, bImplicitExceptionContext);

                        m_cpu.DefineBreakpoint(call);
                        m_cpu.FreeRegister(regCallTargetInner);

                        if (nUsedRegisterCount > 0)
                        {
                            if (bSSE2)
                            {
                                nOffset = signToCall.Size;
                                // The callee must not change how many XMM registers the register
                                // manager considers used, or the reload offsets would no longer
                                // match the save offsets.
                                Assert(nUsedRegisterCount == m_cpu.RegMan.UsedXMMRegisterCount, "SSE register not OK");
                                foreach (Register reg in m_cpu.RegMan.XMMRegisters)
                                {
                                    if (reg.Used)
                                    {
                                        m_cpu.CodeLoad(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
                                        nOffset += 8;
                                    }
                                }
                            }
                            else
                            {
                                // x87 entries are reloaded from the highest offset downward,
                                // reversing the save order, so the original top of stack ends up
                                // on top again. For example, with 2 entries in a 16-byte save area
                                // after a 24-byte signature, the loads come from 32 and then 24.
                                nOffset = nFrameSize - 8;
                                for (int i = 0; i < nUsedRegisterCount; ++i)
                                {
                                    m_cpu.CodeLoadFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1);
                                    nOffset -= 8;
                                }
                            }
                            m_cpu.RecordCodeGenStack(-nSaveSize);
                        }

                        // Output assignments run only after the floating-point registers have been
                        // restored.
                        for (int i = 0; i < call.OutputAssigns.Length; ++i)
                        {
                            PushAttributes(true);
                            Adapter.Generate(call.OutputAssigns[i]);
                            FreeLeftOverRegister();
                            PopAttributes();
                        }
                        // Only the first declared output is fetched as the expression result. It
                        // is read from the callee frame, so this must happen before CodeFreeStack
                        // releases that frame.
                        if (signToCall.Outputs.Length >= 1)
                        {
                            IVariable varOut = signToCall.Outputs[0];
                            // Starts from the dereferenced type class; the checks below may
                            // override it for scalar-like and enumeration outputs.
                            TypeClass fc = (varOut.CompiledType.DeRefType as IType).Class;
                            if (!Adapter.IsScalar((varOut.CompiledType as IType).Class))
                                if (Adapter.IsLikeScalar(varOut.CompiledType))
                                    if (bVersionGreaterEqualV35340)
                                        fc = TypeClass.LWORD;   // upcast because internal representation is 4-byte type
                                    else fc = TypeClass.DWORD;    // no upcast but register wrongly zero-extended without cast (bug!)
                            // For newer versions an enumeration keeps the ENUM class, whatever its
                            // dereferenced type is.
                            if (bVersionGreaterEqualV35340 && (varOut.CompiledType as IType).Class == TypeClass.ENUM)
                                fc = TypeClass.ENUM;             // downcast because internal representation is 4-byte type, but memory layout is dependent on underlying type
                            Register reg = null;
                            // A non-scalar result is copied from the scratch buffer (frame pointer
                            // minus the scratch offsets) into the output variable's slot on the
                            // stack. Afterwards reg still holds the scratch address and becomes
                            // the result.
                            if (!Adapter.IsScalar(fc))
                            {
                                // allocate a register which points to the destination address.
                                // No need to load from memory, because the return value is stored in scratchbuffer!
                                reg = m_cpu.AllocateRegister(false);
                                // allocate register for the adress of variable to append return value to
                                Register a_reg = m_cpu.AllocateRegister(false);
                                // reference stack pointer => adress to append return value to
                                m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, varOut.DataLocation.Offset, a_reg, -1);
                                // reference scratchbuffer => pointer to return value structure
                                m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), reg, -1);
                                // Dereferenced twice because the declared output type is a
                                // reference to the actual value type.
                                uint size = (uint) varOut.CompiledType.DeRefType.DeRefType.Size(Scope);
                                // load return value structure & append to stack address of <return value variable>
                                m_cpu.CodeMemcopy(a_reg, reg, size, fc);
                                m_cpu.FreeRegister(a_reg);
                            }
                            else
                            {
                                int offset = varOut.DataLocation.Offset;
                                // In the x87 branch reg stays null, because the value is left on
                                // the FPU stack.
                                if (UseSSE(fc))
                                {
                                    reg = m_cpu.AllocateRegister(true);
                                    m_cpu.CodeLoad(fc, m_cpu.StackPointer, null, offset, reg, -1);
                                }
                                else if (Adapter.IsReal(varOut.CompiledType.Class))
                                    m_cpu.CodeLoadFPU(fc, m_cpu.StackPointer, null, offset, -1);
                                else
                                {
                                    reg = m_cpu.AllocateRegister(false);
                                    // An enumeration is read as a full 8-byte LWORD rather than at
                                    // its underlying type's width.
                                    if (varOut.CompiledType.Class == TypeClass.ENUM)
                                        m_cpu.CodeLoad(TypeClass.LWORD, m_cpu.StackPointer, null, offset, reg, -1); // load as LWORD, do not use underlying type for load, type truncation in memory!
                                    else m_cpu.CodeLoad(fc, m_cpu.StackPointer, null, offset, reg, -1);
                                }
                            }
                            // Set even when reg is null, which is the case for an x87 result.
                            TopOfStack.Register = reg;
                        }

                        // The frame is released only after the return value has been copied out of
                        // it.
                        m_cpu.CodeFreeStack(nFrameSize);
                        if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && regsThatNeedSaveInner != null)
                            m_cpu.FinishCall(regsThatNeedSaveInner);
                    }
                    break;
            }
            // The nop is emitted only for call-manager calls, and only when breakpoint marks are
            // enabled.
            if (bMgrRunning)
            {
                // Code any non-paired nop to be distinguished from the nop of a
                // command returning from an external CallManager function.
                // Address of the nop is stored in the program info structure instead
                // of its return address. For correct stack unwinding, this address must
                // refer to the _C_ID_... entry of the debug info describing the 
                // external function calling the CallManager.
                if (m_bGenerateBreakpointMarkAfterExternalCall)
                    m_cpu.AppendNops(1);
            }

            // Finish code sequence of a conditional call.
            if (stNextStatementLabel != null)
            {
                // The label is defined after the nop, so a skipped conditional call also skips it.
                m_cpu.DefineLabel(stNextStatementLabel);
            }
        }
     
        /// <summary>
        /// Calculates all input assignments in their order of declaration and stores them in a
        /// list together with their stack position.
        /// If the function block is implemented in C++ or ST targeted for CPP compatibility
        /// the untyped parameters are placed at the end of of the stack frame and are not
        /// sorted according to their declaration sequence.
        /// </summary>
        /// <param name="signToCall">Signature containing input variable declarations</param>
        /// <param name="inputAssigns">input assignments relative to variable declaration</param>
        /// <param name="bCPPCompatible">signToCall was declared CPP compatible</param>
        /// <param name="nParameterSize">size of parameter stack</param>
        /// <returns>Assignments to produce the correct stack, sorted by position on the stack</returns>
        private SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns, bool bCPPCompatible, out int nParameterSize)
        {
            // Sort the declared input assignments in the list according to their
            // stack allocation (Note that calls are not declared in order.)
            nParameterSize = 0;
            // Keys are stack offsets or declaration indexes, so SortedList yields the assignments
            // in stack order. SortedList.Add throws on a duplicate key, so two assignments that
            // resolve to the same offset fail here.
            SortedList<int, IAssignmentExpression> assSorted = new SortedList<int, IAssignmentExpression>();
            if (bCPPCompatible)
            {
                for (int i = 0; i < inputAssigns.Length; ++i)
                {
                    IAssignmentExpression ass = inputAssigns[i];
                    IVariable var = null;
                    IVariableExpression2 varex = null;
                    if (ass.LValue is IVariableExpression2)
                        varex = ass.LValue as IVariableExpression2;
                    else if (ass.LValue is ICompoAccessExpression)
                        varex = (ass.LValue as ICompoAccessExpression).Left as IVariableExpression2;
                    m_cpu.Assert(varex != null, "Internal error");
                    var = varex.GetVariable(m_scope);
                    assSorted.Add(var.DataLocation.Offset, ass);
                    // The first four arguments travel in registers and only the rest need stack
                    // slots of 8 bytes each. For example, 6 inputs give nParameterSize = 16.
                    if (i > 3)
                        nParameterSize += 8;
                }
                // Older versions size the parameter area from the whole signature instead of
                // counting the stack-passed arguments.
                if (!bVersionGreaterEqualV35600)
                    nParameterSize = signToCall.Size;
            }
            else
            {
                // For __MAIN only the last input assignment is passed as an argument; every
                // earlier one is generated on the spot to load the FB pointer.
                bool bSTmainCPPCompatibility = signToCall.POUType == Operator.Program && signToCall.Name == "__MAIN";
                int nInputDeclCount = 0;
                for (int i = 0; i < inputAssigns.Length; ++i)
                {
                    IAssignmentExpression ass = inputAssigns[i];
                    // With the __MAIN flag false this condition holds for every assignment, so all
                    // of them are sorted by declaration index.
                    if (!bSTmainCPPCompatibility || bSTmainCPPCompatibility && i == inputAssigns.Length - 1)
                    {
                        IVariableExpression2 varex = ass.LValue as IVariableExpression2;
                        Assert(varex != null, "Invalid native call");
                        // Called only to resolve the variable; the result is unused because the
                        // key here is the declaration index.
                        varex.GetVariable(m_scope);
                        assSorted.Add(nInputDeclCount, ass);
                        if (nInputDeclCount > 3)
                            nParameterSize += 8;
                        nInputDeclCount++;
                    }
                    else  // generate load to get FB pointer in a register
                    {
                        PushAttributes(true);
                        Adapter.Generate(inputAssigns[i]);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }
                }
            }

            return assSorted;
        }


        /// <summary>
        /// generate invocation of external function with c calling convention
        /// </summary>
        /// <param name="call">call expression to compile</param>
        /// <param name="signToCall">signature of call expression</param>
        private void GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, Register regVFTablePtr)
        {
            // Only the Windows x64 convention is supported here: arguments go in four registers
            // plus a 32-byte shadow area.
            m_cpu.Assert(!m_cpu.bSystemVCallingConvention, "Invalid system call");
            // Floating-point arguments and return values are passed in XMM registers, so without
            // SSE2 no code is emitted.
            if (!m_bSSE2)
            {
                Assert(false, "c++_compatible attribute needs SSE2 unit enabled. Check targetsettings.");
                return;
            }
            
            int nFramePointOffset = 0;
            int nParameterSize = 0;
            
            // Every live register is pushed first, because the external function may clobber any
            // of them. CodePopAllUsedRegisters near the end is the matching restore.
            m_cpu.CodePushAllUsedRegisters();
            m_cpu.SetupNewRegisterLevel(regVFTablePtr);

            // Sort the declared input assignments in the list according to their
            // stack allocation (Note that calls are not declared in order.) 
            SortedList<int, IAssignmentExpression> assSorted = SortInputAssigns(signToCall, call.InputAssigns, CPPCompatible(signToCall) || CPPExternal(signToCall), 
                out nParameterSize);
			
            // This is the 32-byte shadow area for the four register arguments. Stack-passed
            // arguments start right above it, which is why nOffset begins at 32.
            nFramePointOffset = 32;
			// New calling convention (see 3.0.96.2) expects the input variables above the shadow store
			// of four variables.
            m_cpu.CodeAllocateStack(nParameterSize + nFramePointOffset);
			
			int nAdditionalOffset = 0;
			if (bVersionGreaterEqualV35600)
			{
				// Both gcc and gdb expect with respect to stack layout:
				// the function's return pointer (if any)
				// the original arguments for which the called function is named formal parameters.
				// When optional arguments are used the function gets declared with the maximum number of formal parameters.
				// Therefore the assignment parameters sometimes have to moved up the stack frame.
				if (nParameterSize > signToCall.Size)
				{
					// Records the extra space when more arguments are passed than the signature
					// declares, for example with optional arguments. If nParameterSize is 24 and
					// signToCall.Size is 16, 8 extra bytes are recorded. The same amount is
					// released after the call.
					nAdditionalOffset = nParameterSize - signToCall.Size;
					m_cpu.RecordCodeGenStack(nAdditionalOffset);
				}
			}
			else
			{
                m_cpu.RecordCodeGenStack(32);
				nAdditionalOffset = 32;
			}
            // Arguments are stored in sorted order. The first four go to parameter registers; each
            // later one takes the next 8-byte slot.
            int nOffset = nFramePointOffset;
            for (int i = 0; i < assSorted.Count; ++i)
            {
                IAssignmentExpression ass = assSorted.Values[i];
				TypeClass tc = (ass.Type as IType).Class;
				bool bIsCMem = false;
				// A user-defined type whose signature carries the CType flag is passed as an
				// 8-byte ULINT value.
				if ((ass.Type as IType).Class == TypeClass.USERDEFTYPE)
				{
					IUserdefType usertype = ass.Type as IUserdefType;
					ISignature sign = m_scope[usertype.SignatureId];
					bIsCMem = sign != null && sign.GetFlag(SignatureFlag.CType);
					if (bIsCMem)
						tc = TypeClass.ULINT;
				}
                if (!Adapter.IsScalar(tc) && !bIsCMem)
                {
					m_cpu.AppendError("Structured value types not allowed in external function calls");
                    continue;
                }
				bool bReal = Adapter.IsReal(tc);
				Register reg = null;
                // Index i, not the argument's own offset, picks the parameter register, so the
                // sort order alone decides which register each argument gets.
                if (i < 4)
                    reg = m_cpu.SetParameterRegister(i, bReal);

				Register regCallTarget = null;
				// In the listed version ranges the whole assignment is generated as an r-value.
				// Otherwise only the right-hand side is generated, and for a C type its address is
				// dereferenced to get the value.
				if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
				{
					// suffix conversions should not be generated for RValue pointers in external calls
					// also for V3.5.10.20; but some external functions (e.g. ADD) expect the suffix conversions in the expression.
					PushAttributes();
					TopOfStack.RValueOnly = true;
					Adapter.Generate(ass);
					regCallTarget = TopOfStack.Register;
					PopAttributes();
				}
				else 
				{
					PushAttributes();
					Adapter.Generate(ass.RValue);
					regCallTarget = TopOfStack.Register;
					PopAttributes();

					if (bIsCMem)
						m_cpu.CodeLoad(TypeClass.ULINT, regCallTarget, null, 0, regCallTarget, -1);
				}

				if (reg != null)
				{
					// The value is moved only if it was computed into some other register. The
					// target register must still be free, or an earlier argument would be
					// overwritten.
					if (reg != regCallTarget)
					{
						Assert(!reg.Used, "Register already used");
						reg.Use();
						m_cpu.CodeMove(regCallTarget, reg, tc);
						m_cpu.FreeRegister(regCallTarget);
					}
				}
				else
				{
					m_cpu.CodeStore(tc, m_cpu.StackPointer, null, nOffset, regCallTarget, -1);
                    // 8 byte alignment, if items are larger then 8 bytes e.g. LREAL that are also aligned on 8 bytes then this will break.
					nOffset += 8; 

                    m_cpu.FreeRegister(regCallTarget);
				}
                // Parameter register reservations are reset after each argument so the next
                // argument starts from a clean state.
                m_cpu.ResetParameterRegister();
			}
            // The stores must never write past the allocated parameter area plus the shadow area.
            Assert(nOffset <= nParameterSize + 32, "Invalid stack usage");
            PushAttributes();
            // The call target is generated after all arguments, while the parameter registers are
            // already loaded.
            Adapter.Generate(expCallTarget);
            Register regCall = TopOfStack.Register;
            PopAttributes();

            // Code breakpoint for stepping into the call.
            if (call is ICallExpression4)
                m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

            m_cpu.CodeCall(regCall);

            m_cpu.DefineBreakpoint(call);
            m_cpu.FreeRegister(regCall);
            
            // Exactly what was allocated before the arguments is freed here, and nAdditionalOffset
            // is taken back out of the recorded stack size.
            m_cpu.CodeFreeStack(nParameterSize + nFramePointOffset);
            m_cpu.RecordCodeGenStack(-nAdditionalOffset);

			// get an output variable
			TypeClass tcRet = TypeClass.LWORD;
			// An external function may have at most one output; with none, RAX is still returned
			// as an LWORD.
			Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
			if (signToCall.Outputs.Length >= 1)
            {
                tcRet = (signToCall.Outputs[0].CompiledType.DeRefType as IType).Class;
				if (!Adapter.IsScalar(tcRet))
				{
					m_cpu.AppendError("Structured return value not allowed in external function calls");
					tcRet = TypeClass.LWORD;
				}
			}

            // The register level must be restored before picking result registers, so that
            // allocation sees the caller's live registers again.
            m_cpu.RestoreRegisterLevel();
            Register regRet = m_cpu.R_RAX;
            if (Adapter.IsReal(tcRet))
                regRet = m_cpu.R_XMM_RETURNVALUE;

			/* versions 3.5.8.0 - 3.5.9.x cannot return 1-byte or 2-byte types - generated code is broken (V77.6)
             * 3.5.10.x (BUGTRACKER_3_5_10_SP) store upcast correctly to newly allocated registers,
             * 3.5.11.0 also store the casted bytes into the original return register. */
            else if (bVersionGreaterEqualV35800 && Adapter.GetTypeSize(tcRet) < 8)
			{
				// Results narrower than 8 bytes are widened in place, sign-extended to LINT for
				// signed types and zero-extended to LWORD otherwise. For example, a 2-byte signed
				// result becomes a full 8-byte signed value.
				TypeClass tc = TypeClass.LWORD;
				if (Adapter.IsSigned(tcRet))
					tc = TypeClass.LINT;
				m_cpu.CodeConvert(regRet, tcRet, tc, false);
			}

            // If the caller still holds a value in the return register, the pop below would
            // overwrite it, so the result is moved to another register first.
            if (regRet.Used)
            {
                // ATTENTION! MySwap!
                // V.3.5.5.0: maintains correct remanent variable data across reset and online change
                // when originally allocated register has been swapped in CodePopAllUsedRegisters
                Register reg3 = m_cpu.AllocateRegister(Adapter.IsReal(tcRet));
                if (bVersionGreaterEqualV35500)
                {
                    // The register is freed right after allocation so the pop can reuse it. The
                    // result is marked as used again by regRet.Use() only after the pop.
                    reg3.Free();
                    Assert(reg3.Usage == 0, "Invalid register usage");
                }
                m_cpu.CodeMove(regRet, reg3, tcRet);
                regRet = reg3;
            }

            // The result register must be claimed only after the pop, otherwise the pop logic
            // would treat it as a live register to restore.
            m_cpu.CodePopAllUsedRegisters();
            regRet.Use();
            TopOfStack.Register = regRet;

            // Code a nop so that address of debug info entry will not refer below buffer of
            // registers already popped from the stack.
            if (m_bGenerateBreakpointMarkAfterExternalCall)
                m_cpu.AppendNops(1);
		}

		#endregion
		#region Statements

		/// <summary>
        /// The empty statement isn't code for an empty sequence.
		/// </summary>
		public bool Generate(IEmptyStatement empty)
		{
			// Returns false because no code is emitted for an empty statement.
			return false;
		}

		/// <summary>
		/// Each statement gets its own breakpoint and attribute level. The register manager is
		/// checked before and after each statement, and the FPU stack must be empty between
		/// statements.
		/// </summary>
		public void Generate(ISequenceStatement seq)
		{

			// visit each statement
			foreach (IStatement st in seq.Statements)
			{
				m_cpu.CheckRegisterManager();
				PushAttributes();
				m_cpu.DefineBreakpoint(st);
				Adapter.Generate(st);
				FreeLeftOverRegister();
				PopAttributes();
				m_cpu.CheckRegisterManager();
				Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
			}
		}

		/// <summary>
		/// Layout: start label, exit test, body, jump back to start, end label. EXIT jumps to the
		/// end label and CONTINUE jumps to the start label, so the condition is tested again.
		/// </summary>
		public bool Generate(IWhileStatement whilst)
		{
			string stIteration = Adapter.GetOperatorText(Operator.While);
			string stEnd = Adapter.GetOperatorText(Operator.EndWhile);
            
            if (m_bDisassemble)
            {
                string stComment = 
                    String.Format("{0} ({1}) DO", stIteration, whilst.Condition.ToString());
                AppendComment(stComment);
            }
			string stStartLabel = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stIteration));
			string stEndLabel = Adapter.MakeUniqueLabel(stEnd);

			GenerateConditionalJump(whilst.Condition, stEndLabel, true);
			// save old labels in case of nested loops
			string stOldExitLabel = m_stExitLabel;
			m_stExitLabel = stEndLabel;
			string stOldContinueLabel = m_stContinueLabel;
			m_stContinueLabel = stStartLabel;
			PushAttributes();
			Adapter.Generate(whilst.Controlled);
			PopAttributes();
			// restore labels
			m_stExitLabel = stOldExitLabel;
			m_stContinueLabel = stOldContinueLabel;
			m_cpu.CodeJump(stStartLabel);
			m_cpu.DefineLabel(stEndLabel);
            if (m_bDisassemble)
            {
                AppendComment(stEnd);
            }
			return true;
		}

		/// <summary>
		/// The body comes first and the condition is tested at the bottom, so the body runs at
		/// least once. CONTINUE goes to the condition label, not to the start.
		/// </summary>
		public bool Generate(IRepeatStatement repeat)
		{
			string stIteration = Adapter.GetOperatorText(Operator.Repeat);
            if (m_bDisassemble)
            {
                AppendComment(stIteration);
            }
			string stStartLabel = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stIteration));
			string stCondLabel = Adapter.MakeUniqueLabel(stIteration + "__COND");

			string stUntil = Adapter.GetOperatorText(Operator.Until);
			string stEndLabel = Adapter.MakeUniqueLabel(stUntil);
			
			// save old labels in case of nested loops
			string stOldExitLabel = m_stExitLabel;
			m_stExitLabel = stEndLabel;
			string stOldContinueLabel = m_stContinueLabel;
			m_stContinueLabel = stCondLabel;
			
			PushAttributes();
			Adapter.Generate(repeat.Controlled);
			PopAttributes();
			
			// restore labels
			m_stExitLabel = stOldExitLabel;
			m_stContinueLabel = stOldContinueLabel;

            if (m_bDisassemble)
            {
                string stComment =
                    String.Format("{0} ({1})", Adapter.GetOperatorText(Operator.RepeatEnd), repeat.Condition.ToString());
                AppendComment(stComment);
            }
            m_cpu.DefineBreakpoint(repeat.Condition);
            // The condition breakpoint is placed before the condition label.
            m_cpu.DefineLabel(stCondLabel);
            GenerateConditionalJump(repeat.Condition, stStartLabel, true);
            if (m_bDisassemble)
            {
                AppendComment(stUntil);
            }
            m_cpu.DefineLabel(stEndLabel);
			return true;
		}


		/// <summary>
		/// The start value is assigned once before the loop label, so it is never repeated.
		/// CONTINUE goes to the counter step, and EXIT goes to the end label.
		/// </summary>
		public bool Generate(IForStatement forloop)
		{
			string stIteration = Adapter.GetOperatorText(Operator.For);
			string stEnd = Adapter.GetOperatorText(Operator.EndFor);

            if (m_bDisassemble)
            {
                string stComment = 
                    String.Format("{0} {1} TO {2} BY {3} DO", 
                        stIteration, 
                        forloop.CounterStart.ToString(),
                        forloop.UpperBound.ToString(),
                        forloop.By != null ? forloop.By.ToString() : "1");
                AppendComment(stComment);
            }
			PushAttributes();
			Adapter.Generate(forloop.CounterStart);
			FreeLeftOverRegister();
			PopAttributes();

			string stEndLabel = Adapter.MakeUniqueLabel(stEnd);
			string stCntIncLabel = Adapter.MakeUniqueLabel(stIteration + "__COUNT");
			string stIterStart = m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stIteration));

            // The condition is tested at the top of each pass. If it fails at once, the body never
            // runs.
            m_cpu.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition, stEndLabel, true);
			// save old labels in case of nested loops
			string stOldExitLabel = m_stExitLabel;
			m_stExitLabel = stEndLabel;
			string stOldContinueLabel = m_stContinueLabel;
			m_stContinueLabel = stCntIncLabel;
			PushAttributes();
			Adapter.Generate(forloop.Controlled);
			PopAttributes();
			// restore labels
			m_stExitLabel = stOldExitLabel;
			m_stContinueLabel = stOldContinueLabel;

			// Code at this label runs after every body pass and on CONTINUE, then jumps back to
			// the condition test.
			m_cpu.DefineLabel(stCntIncLabel);
            if (forloop.By != null)
            {
                m_cpu.DefineBreakpoint(forloop.By);
            }
			PushAttributes();
			// REM: counter value should never be 'R-Value'
			Adapter.Generate(forloop.Counter);
			FreeLeftOverRegister();
			PopAttributes();

			m_cpu.CodeJump(stIterStart);
			m_cpu.DefineLabel(stEndLabel);
            if (m_bDisassemble)
            {
                AppendComment(stEnd);
            }
			return true;
		}

		/// <summary>
		/// Allowed only inside a loop, because the exit label is set only while a loop body is
		/// generated.
		/// </summary>
		public bool Generate(IExitStatement exit)
		{
			m_cpu.Assert(m_stExitLabel != null, "Exit label not defined!");
			m_cpu.CodeJump(m_stExitLabel);
			return true;
		}

		/// <summary>
		/// Allowed only inside a loop; the target is the loop's condition, start or counter-step
		/// label.
		/// </summary>
		public bool Generate(IContinueStatement cont)
		{
			m_cpu.Assert(m_stContinueLabel != null, "Continue label not defined!");
			m_cpu.CodeJump(m_stContinueLabel);
			return true;
		}

		#endregion
		
		#endregion
	}
	
	#endregion

}
