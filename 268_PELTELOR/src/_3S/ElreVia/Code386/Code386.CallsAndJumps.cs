/*
 * Turns call, jump, label, loop and short-circuit statements into x86 machine code, and inspects
 * or patches already-emitted jump bytes once label distances are known. GenerateCall saves live
 * registers, builds or evaluates the call frame, emits the call and then copies the returned value
 * out before the frame is released. Conditional jumps are produced by tagging the condition
 * expression with per-expression attributes (target label, jump polarity, optimize flag) before it
 * is generated. Afterwards the attributes are read back to find out whether jumps were already
 * emitted. Loops save m_stExitLabel and m_stContinueLabel, replace them while the body is
 * generated and restore them afterwards, so exit and continue always target the innermost
 * enclosing loop.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CompiledLibrary;
using PELTELOR.ElreVia.Core.Strings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.Base;
using PELTELOR.ElreVia.DeviceObject.Properties;
using PELTELOR.ElreVia.ImageCompilation;
using PELTELOR.ElreVia.ImageCompilationInterface;
using PELTELOR.ElreVia.ImageLinking;
using PELTELOR.ElreVia.ImageLinking.Interface;
using PELTELOR.ElreVia.ImageLinking.Tools;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.Code386
{
	#region Code Generator Main Class

	public partial class Code386		: ICodegenerator8, ICodegenerator7
            , ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator
			, IDisassembler3, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		#region ICodeGenerator Members
		/// <summary>
		/// Emits a complete call. Registers are saved in the order EDX, ESI, EBP plus a stack
		/// marker, and restored in reverse after the call, so the stack stays balanced. For
		/// KOC_CALL the callee works through input and output assignments only. The other call
		/// kinds allocate a stack frame of signToCall.Size bytes, spill live floating-point
		/// registers above it, and read the return value from the frame before clearing it.
		/// </summary>
		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
            if (m_bDisassemble)
            {
                AppendComment(call.ToString());
            }
            // Function calls get extra handling throughout: EDX saving, the exception stack
            // marker, 16-byte alignment and the optional trailing NOP.
            bool bIsFunctionCall = signToCall.GetFlag(SignatureFlag.IsFunctionCall);
            // C calling convention calls are produced entirely by GenerateCDECLCall, either
            // because m_bCDECL is set globally or because the signature carries the C calling
            // convention attribute on new enough versions.
            if (bIsFunctionCall && (m_bCDECL || ( bVersionGreaterEqualV35600 && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION) )))
            {
                GenerateCDECLCall(call, signToCall, expCallTarget);
                return;
            }
            // When the call has a condition, the whole call is skipped when the condition is
            // false. The jump targets this label, which is defined only at the very end of the
            // method, after all registers have been restored.
            string stExitLabelCallexp = null;
            if ((call.Condition) != null)
            {
                stExitLabelCallexp = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.JMPC));
                GenerateConditionalJump(call.Condition, stExitLabelCallexp, true);
            }

            // C++ compatible or external signatures change both the EDX saving rule and how the
            // return value is taken over.
            bool bIsCpp = signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE)
                || signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL);

            // save nonscalar register
            bool bPhantomRegisterEDX = false;
            // EDX is only pushed when it currently holds a value and the call may overwrite it.
            // bPhantomRegisterEDX records that a matching pop is due after everything else has
            // been undone.
            if (m_cpu.IsUsedReg(Register.EDX)) // edx is general purpose register
            {
                if (bIsFunctionCall || (bIsCpp && bVersionGreaterEqualV35500))
                {
                    m_cpu.CodePush(Register.EDX);
                    bPhantomRegisterEDX = true;
                }
            }
            // ESI handling needs both the flag and the old usage count, so the count can be put
            // back before ESI is popped.
            bool ResetRegisterESI = false;
            int nSavedUsageOfESI = 0;

            // Zeroing the usage count marks ESI as free while the call is generated, so the
            // return-value copy further down can claim it with UseReg. The saved count is restored
            // before the pop.
            if ((m_cpu.IsUsedReg(Register.ESI)) && (bVersion351080_OR351130))
            {
                m_cpu.CodePush(Register.ESI);
                nSavedUsageOfESI = m_cpu.GetUsages(Register.ESI);
                m_cpu.SetUsages(Register.ESI, 0);
                ResetRegisterESI = true;
            }

            // GenerateExceptionInfo is evaluated only for function calls because of the
            // short-circuit &&. A true result means two extra stack slots must be removed by
            // CleanupStackmarker.
            bool newStackmarker = bIsFunctionCall && GenerateExceptionInfo(signToCall);
            if (newStackmarker) // generate stackmarker
            {
                // EBP is pushed first and the marker constant second. CleanupStackmarker relies on
                // this order when it removes them.
                m_cpu.CodePush(Register.EBP);
                m_cpu.CodePush(CodegeneratorConstants.STACKMARKER32);
            }

            switch (calltype)
            {
            // The callee takes its values through input assignments and returns them through
            // output assignments, so no frame is allocated here.
            case KindOfCall.KOC_CALL:
                if (bVersionGreaterEqualV34100)
                {
                    // Live x87 entries across this kind of call are treated as an error here,
                    // whereas the frame-based call kinds spill them explicitly.
                    DebugAssert(m_cpu.FPUEntries == 0, "FPU stack not empty");
                }
                foreach (IAssignmentExpression expInputAssign in call.InputAssigns)
                {
                    XMMRegister r = AdapterGenerate(expInputAssign, true); // assign input variable
                    FreeLeftOverRegister(r);
                }
                // Alignment is started after the inputs are assigned and ended right after the
                // call, so only the call itself runs on the aligned stack.
                if (bIsFunctionCall && Align16)
                {
                    m_cpu.CodeStartStackAlignment16(Register.EDX);
                }

                // With the "direct-call" attribute the target is not evaluated. A combined
                // absolute address load into EAX plus a relocation entry keyed by the signature Id
                // is emitted instead. Either way the target ends up in EAX for CodeCall.
                if (signToCall.HasAttribute("direct-call")) //CR9043 30.09.04
				{	// Generiert kombiniert   mov eax, $AbsoluteAddress$  /   call eax    /   $Relocation$
					m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id); 
				}
				else 
				{
					Adapter.Generate(expCallTarget); // compute target address in eax
				}
				// Only ICallExpression4 calls get an extra breakpoint placed before the call
				// instruction.
				if (call is ICallExpression4)
					m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
				m_cpu.CodeCall(Register.EAX); // call function

				//18.11.01 BugFix ohne diesen Breakpoint wird bei Step() über Function Calls
				//bis zu einer bestimmten Zeile während des Single-Steps nichts angezeigt, der letzte der Function Trees
				//mit Function-Calls hatte immer korrekte Werte. Param. 1-4 wird nichts geschrieben
				m_cpu.DefineBreakpoint(call);

                if (bIsFunctionCall && Align16)
                {
                    m_cpu.CodeEndStackAlignment16();
                }

                // Output assignments run after the call and after alignment has ended, so they
                // read results from the normal stack layout.
                foreach (IAssignmentExpression expOutputAssign in call.OutputAssigns)
                {
                    XMMRegister r = AdapterGenerate(expOutputAssign, true); // assign output variable
                    FreeLeftOverRegister(r);
                }
                break;

            // These three call kinds share one frame-based sequence. Allocate the frame and spill
            // floating registers, assign inputs, pass the frame address, call, reload registers,
            // run outputs, take over the return value, then release the frame.
            case KindOfCall.KOC_INT_CALL:
            case KindOfCall.KOC_ATH_CALL:
            case KindOfCall.KOC_RET_CALL:
                // nStackSize starts as the signature's frame size. It grows by 8 bytes per live
                // floating register so that one allocation and one CodeClearStack cover both.
                int nStackSize = signToCall.Size;
                int usedRegisterCount = 0;
                // The live register count comes from the SSE2 unit or from the x87 stack depth,
                // depending on which floating-point model is active.
                if (bSSE2)
                {
                    usedRegisterCount = m_SSE2Unit.UsedRegisterCount;
                }
                else
                {
                    usedRegisterCount = m_cpu.FPUEntries;
                }
                int nSizeOfSavedFPUEntries = 0;
                // Example: Size 24 with 3 live registers gives nSizeOfSavedFPUEntries 24 and
                // nStackSize 48. The registers are stored at ESP+24, +32 and +40, directly above
                // the signature frame. RecordCodeGenStack tells the stack tracking about the extra
                // 24 bytes.
                if (bVersionGreaterEqualV34100 && usedRegisterCount > 0)
                {
                    nSizeOfSavedFPUEntries = usedRegisterCount * 8;
                    nStackSize += nSizeOfSavedFPUEntries;
                    m_cpu.CodeAllocateStack(nStackSize, false);
                    m_cpu.RecordCodeGenStack(nSizeOfSavedFPUEntries);
                    int nStackBodyPos = signToCall.Size;
                    if (bSSE2)
                    {
                        // Only used XMM registers are stored, each as an 8-byte LReal, in list
                        // order. The reload loop after the call walks the same list in the same
                        // order.
                        foreach (XMMRegister s in m_SSE2Unit.GetRegisterList())
                        {
                            if (s.Used)
                            {
                                m_SSE2Unit.CodeStoreRelative(s, Register.ESP, TypeClass.LReal, nStackBodyPos, Register.NONE, -1);
                                nStackBodyPos += 8;
                            }
                        }
                    }
                    else
                    {
                        PushFPUEntries(usedRegisterCount, nStackBodyPos);
                    }
                }
                else
                {
                    // Without spilled registers the frame is exactly the signature size.
                    m_cpu.CodeAllocateStack(nStackSize, false);
                }

                // Input assignments are generated after the allocation, so they write into the new
                // frame relative to the current ESP.
                foreach (IAssignmentExpression expInputAssign in call.InputAssigns)
                {
                    XMMRegister r = AdapterGenerate(expInputAssign, true); // assign input variable
                    FreeLeftOverRegister(r);
                }

                // C++ external signatures get no frame pointer argument. Other function calls
                // either start 16-byte alignment or push the current ESP, which is the frame
                // address, as an extra argument.
                if (bIsFunctionCall && !signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
                {
                    if (Align16)
                    {
                        m_cpu.CodeStartStackAlignment16(Register.EDX);
                    }
                    else
                    {
                        // This push moves ESP by 4. It is balanced by CodeClearStack(4, true)
                        // right after the call.
                        m_cpu.CodePush(Register.ESP); // this parameter
                    }
                }
                // Same direct-call versus evaluated-target choice as in the KOC_CALL branch, so
                // EAX holds the target either way.
                if (signToCall.HasAttribute("direct-call")) //CR9043 30.09.04
				{	// Generiert kombiniert   mov eax, $AbsoluteAddress$  /   call eax    /   $Relocation$
					m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id); 
				}
				else 
					AdapterGenerate(expCallTarget); // compute target address in eax
				if (call is ICallExpression4)
					m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
				m_cpu.CodeCall(Register.EAX); // call function

				//18.11.01 BugFix ohne diesen Breakpoint wird bei Step() über Function Calls
				//bis zu einer bestimmten Zeile während des Single-Steps nichts angezeigt, der letzte der Function Trees
				//mit Function-Calls hatte immer korrekte Werte. Param. 1-4 wird nichts geschrieben
				m_cpu.DefineBreakpoint(call);

				// This undoes exactly what the block before the call did: it ends alignment or
				// drops the 4-byte frame pointer argument, so the ESP-relative offsets below point
				// into the frame again.
				if (bIsFunctionCall && !signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
                {
                    if (Align16)
                    {
                        m_cpu.CodeEndStackAlignment16();
                    }
                    else // pop this parameter
                    {
                        m_cpu.CodeClearStack(4, true);
                    }
                }
                // Restores the spilled registers from the offsets they were stored at. With the
                // x87 stack, PopFPUEntries starts at the last slot, nStackSize - 8; with
                // nStackSize 48 that is ESP+40. The RecordCodeGenStack call afterwards cancels the
                // earlier bookkeeping.
                if (bVersionGreaterEqualV34100 && usedRegisterCount > 0)
                {
                    if (bSSE2)
                    {
                        int nBodyPos = signToCall.Size;
                        // The reload loop assumes the same registers are still in use as at the
                        // store, otherwise offsets would shift by 8 per difference.
                        DebugAssert(usedRegisterCount == m_SSE2Unit.UsedRegisterCount, "SSE register not OK");
                        foreach (XMMRegister s in m_SSE2Unit.GetRegisterList())
                        {
                            if (s.Used)
                            {
                                m_SSE2Unit.CodeLoadRelative(s, Register.ESP, TypeClass.LReal, nBodyPos, Register.NONE, -1);
                                nBodyPos += 8;
                            }
                        }
                    }
                    else
                    {
                        // PopFPUEntries dest ist ESP + nStackSize - 8
                        PopFPUEntries(usedRegisterCount, nStackSize - 8);
                    }
                    m_cpu.RecordCodeGenStack(- nSizeOfSavedFPUEntries);
                }
                // Output assignments read the frame before it is cleared at the end of this
                // branch.
                foreach (IAssignmentExpression expOutputAssign in call.OutputAssigns)
                {
                    XMMRegister r = AdapterGenerate(expOutputAssign, true); // assign output variable
                    FreeLeftOverRegister(r);
                }

                // Only the first output is treated as the return value. It is fetched from the
                // frame with ESP-relative loads, so this must happen before CodeClearStack.
                if (signToCall.Outputs.Length >= 1)
                {
                    // tcReturn decides the loading strategy and tcSizeOfReturn gives the access
                    // width. On newer versions a non-reference return uses the dereferenced type
                    // for both. Scalar-like types are collapsed to a single DWord.
                    IVariable ret = signToCall.Outputs[0];
                    TypeClass tcReturn = ret.CompiledType.Class;
                    TypeClass tcSizeOfReturn = ret.CompiledType.DeRefType.Class;
                    if (bVersionGreaterEqualV35100 && tcReturn != TypeClass.Reference)
                    {
                        tcReturn = tcSizeOfReturn;
                    }
                    if (IsLikeScalar(ret.CompiledType))
                    {
                        tcReturn = TypeClass.DWord;
                        tcSizeOfReturn = TypeClass.DWord;
                    }

                    // Non-C++ callees leave the result in the frame at ret.DataLocation.Offset.
                    // C++ callees return it in registers or on the FPU stack.
                    if (bIsCpp == false) // normal handling
                    {
                        // Non-scalar results are copied out of the frame, which is released below,
                        // into the caller's scratch area at EBP - (ScratchOffset +
                        // call.ScratchOffset). EAX is left holding the address of that copy.
                        if (Adapter.IsScalar(tcReturn) == false)
                        {
                            // ESI becomes the copy source, ESP + offset. When ESI is already
                            // marked used, the address is built in EAX and moved into ESI only
                            // after UseReg.
                            if (m_cpu.IsUsedReg(Register.ESI))
                            {
                                m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.ESP, ret.DataLocation.Offset, Register.NONE, 0);
                                m_cpu.UseReg(Register.ESI);
                                m_cpu.CodeMove(Register.ESI, Register.EAX);
                            }
                            else
                            {
                                m_cpu.UseReg(Register.ESI);
                                m_cpu.CodeLoadRelativeAddress(Register.ESI, Register.ESP, ret.DataLocation.Offset, Register.NONE, 0);
                            }
                            
                            m_cpu.UseReg(Register.EDI);
                            m_cpu.CodeMove(Register.EDI, Register.EBP);
                            // EDI is derived from EBP, not ESP, so the destination lies in the
                            // caller's own frame and survives the stack clear.
                            m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EDI, -( ScratchOffset + call.ScratchOffset), Register.NONE, 0);

                            // EAX receives the destination address before the copy. The copy moves
                            // EDI, while EAX keeps the start of the result for the expression that
                            // uses it.
                            m_cpu.CodeMove(Register.EAX, Register.EDI);

                            // The number of bytes copied is the size of the dereferenced return
                            // type in the current Scope.
                            int nSize = ret.CompiledType.DeRefType.Size(Scope);
                            m_cpu.CodeMemcopy(Register.EDI, Register.ESI, (uint)nSize, tcReturn);
                            m_cpu.FreeReg(Register.ESI); 	// CR10062 17.06.09 ESI wird wieder zweimal pop()ed
                            m_cpu.FreeReg(Register.EDI); // DE2522 Sonst bleiben EDI-Flags offen
                        }
                        else if(Use2Reg(tcReturn))
                        {
                            // Two-register results are read as two DWords: the low half at the
                            // offset into EAX and the high half at offset + 4 into ECX.
                            m_cpu.CodeLoadRelative(Register.EAX, Register.ESP,
                                TypeClass.DWord, ret.DataLocation.Offset, Register.NONE, 0);
                            m_cpu.CodeLoadRelative(Register.ECX, Register.ESP,
                                TypeClass.DWord, ret.DataLocation.Offset + 4, Register.NONE, 0);
                        }
                        else if (UseSSE(ret.CompiledType.Class))
                        {
                            // Floating results that use SSE are loaded into a newly allocated XMM
                            // register, which is published as TopOfStack. Their offset is
                            // additionally shifted by ParameterDisplacement.
                            XMMRegister reg = m_SSE2Unit.AllocateRegister();
                            int offset = ret.DataLocation.Offset + this.ParameterDisplacement;
                            m_SSE2Unit.CodeLoadRelative(reg, Register.ESP, ret.CompiledType.Class, offset, Register.NONE, -1);
                            TopOfStack.XMMRegister = reg;
                        }
                        else if (tcReturn == TypeClass.Reference)
                        {
                            // A reference result is a 4-byte address, so it is loaded as a DWord
                            // regardless of the referenced type.
                            m_cpu.CodeLoadRelative(Register.EAX, Register.ESP,
                                TypeClass.DWord, ret.DataLocation.Offset, Register.NONE, 0);
                        }
                        else
                        {
                            // Remaining scalars are loaded into EAX with the width of
                            // tcSizeOfReturn.
                            m_cpu.CodeLoadRelative(Register.EAX, Register.ESP,
                                tcSizeOfReturn, ret.DataLocation.Offset, Register.NONE, 0);
                        }
                    }
					else // handling of array variables passed to c-functions
					{
                        // A real result from a C++ callee is already on the x87 stack, so only the
                        // tracked entry count is raised. DecrementFPUEntries(-1) adds one.
                        if (m_cpu.IsRealWithFPU(ret.CompiledType.Class))
                        {
                            // value already on FPU stack
                            m_cpu.DecrementFPUEntries(-1); // increment
                        }
                        else if (Use2Reg(tcReturn) && bVersionGreaterEqualV35500)
                        {
                            // C++ callees return two-register values in EDX:EAX. Moving EDX to ECX
                            // gives the same EAX/ECX pair as the normal path.
                            m_cpu.CodeMove(Register.ECX, Register.EDX);
                        }
                    }
                
                }
                
                // Releases the whole frame, including any spill area, after every ESP-relative
                // read of it is done.
                m_cpu.CodeClearStack(nStackSize, false);
                break;
            }
            // Teardown runs in reverse order of the pushes: first the stack marker, then ESI, then
            // EDX.
            if (newStackmarker)
            {
                CleanupStackmarker();
            }
            // The usage count is restored before the pop, so ESI's bookkeeping matches its state
            // before the call.
            if (ResetRegisterESI)
            {
                m_cpu.SetUsages(Register.ESI, nSavedUsageOfESI);
                m_cpu.CodePop(Register.ESI);
            }
            if (bPhantomRegisterEDX)
            {
                m_cpu.CodePop(Register.EDX);
            }
            // A single NOP is emitted after function calls when
            // m_bGenerateBreakpointMarkAfterExternalCall is set.
            if (bIsFunctionCall && m_bGenerateBreakpointMarkAfterExternalCall)
            {
                m_cpu.CodeNops(1);
            }

            // This is the skip target for a conditional call; when the condition is false,
            // execution jumps here.
            if (stExitLabelCallexp != null)
            {
                DefineLabel(stExitLabelCallexp);
            }
		}

        /// <summary>
        /// Removes the two slots pushed as EBP and then the marker constant, leaving ESP where it
        /// was before the marker. The final pop always restores the saved EBP.
        /// </summary>
        private void CleanupStackmarker()
        {
            // return to caller
            if (_bVersionGreaterEqualV351400)
            {
                // On newer versions the marker slot is discarded without being read, so EBP is
                // never loaded with it.
                m_cpu.CodeClearStack(4, true); // pop #LoopCounterBP
                // From the later version on, a push/pop pair of EAX is also emitted; it leaves EAX
                // and ESP unchanged.
                if (_bVersionGreaterEqualV351600)
                {
                    // for WIN-Exceptions
                    m_cpu.CodePush(Register.EAX);
                    m_cpu.CodePop(Register.EAX);
                }
            }
            else
            {
                // On older versions the marker is popped into EBP and immediately replaced by the
                // next pop.
                m_cpu.CodePop(Register.EBP); // pop saved BP
            }
            m_cpu.CodePop(Register.EBP); // leave
        }

        /// <summary>
        /// Decodes a finished jump into its displacement and kind. It returns false with nOffset 0
        /// and bConditional true when the bytes are not a recognized jump. Example: EB FE gives
        /// nOffset -2 and bConditional false; 0F 84 followed by 10 00 00 00 gives nOffset 16 and
        /// bConditional true.
        /// </summary>
        public bool AnalyzeJumpInstruction(byte[] byCode, out int nOffset, out bool bConditional)
		{
			nOffset = 0;
			bConditional = true;
			if (!IsJumpInstruction(byCode))
				return false;

			// short jmp = 2 bytes , long jmp = 5 bytes,conditional short 2 bytes , conditional long = 6 bytes
			bConditional = byCode[0] != 0xe9 && byCode[0] != 0xeb && byCode[0] != 0xe8;

			// Two-byte forms keep a signed 8-bit displacement in the second byte, so the sbyte
			// cast turns 0xFE into -2.
			if (byCode.Length == 2)
				nOffset = (sbyte)byCode[1];
			else
			{
                // E9 and E8 have a one-byte opcode, so the 32-bit displacement starts at index 1.
                // The two-byte 0F xx forms start it at index 2.
                if (byCode[0] == 0xe9 || byCode[0] == 0xe8)
                    nOffset = System.BitConverter.ToInt32(byCode, 1);
                else
				    nOffset = System.BitConverter.ToInt32(byCode, 2);
			}

			return true;
		}
        /// <summary>
        /// Returns the IntermediateResult property from a code adapter that supports ICodeAdapter6,
        /// on new enough versions. A missing or non-bool property counts as false.
        /// </summary>
        public bool IsIntermediateResult(IExpression expr)
        {
            if(bVersionGreaterEqualV35100 && m_codeadapter is ICodeAdapter6)
            {
                object o = ((ICodeAdapter6) m_codeadapter).GetExpressionProperty(ExpressionProperties.IntermediateResult, expr);
                if(o != null && o is bool)
                    return (bool) o;
            }
            return false;
        }
        /// <summary>
        /// Treats long jump (E9), short jump (EB) and near call (E8) as unconditional. Only the
        /// first byte is inspected, so the array must not be empty.
        /// </summary>
        public bool IsUnconditionalJump(byte[] byCode)
        {
            return byCode[0] == 0xe9 || byCode[0] == 0xeb || byCode[0] == 0xe8;
        }
        /// <summary>
        /// Recognizes jumps purely by length and opcode pattern, the same three encodings that
        /// ResolveLabel and AnalyzeJumpInstruction handle. Any other length returns false.
        /// </summary>
        public bool IsJumpInstruction(byte[] byCode)
		{
			// A 6-byte jump is 0F followed by a byte with bit 7 set, such as 0F 84. The OR with
			// 0x80 leaves the byte unchanged only if that bit is already set.
			if (byCode.Length == 6) // conditional long
			{
				if (byCode[0] == 0x0f && (byCode[1] | 0x80) == byCode[1])
					return true;
			}
			else if (byCode.Length == 5) // unconditional long
			{
				// A 5-byte E8 call is accepted as a jump too, so calls get their displacement
				// resolved the same way.
				if (byCode[0] == 0xe9 || byCode[0] == 0xe8)
					return true;
			}
			else if (byCode.Length == 2)
			{
				// A 2-byte form is accepted when the opcode's high nibble is 7 (short Jcc) or E,
				// the row that contains the short jump EB.
				byte byOpcode = (byte)(byCode[0] & 0xf0);
				if (byOpcode == 0x70 || byOpcode == 0xe0)	// conditional or unconditional short
					return true;
			}

			return false;
		}

        /// <summary>
        /// Accepts a relative call (E8) or an FF opcode with a qualifying second byte. Arrays
        /// shorter than 2 bytes are rejected before any byte is read.
        /// </summary>
        public bool IsCallInstruction(byte[] byCode)
        {
            if (byCode.Length < 2)
            {
                return false;
            }
            //near relative call
            if (byCode[0] == 0xe8)
            {
                return true;
            }
            //near indirect and far absolute indirect call: call reg/ call m16:32
            if (byCode[0] != 0xff)// ff /2 ,ff /3
            {
                return false;
            }
            // The second byte must have all bits of 0xD0 set. For example, FF D0 (call eax)
            // passes, while FF 15 fails.
            if ((byCode[1] & (byte) 0xd0) != (byte) 0xd0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shrinks a long jump to its 2-byte form when the distance fits in a signed byte
        /// (-128..127). The displacement is written as 0 and filled in later by ResolveLabel. Calls
        /// (E8) and already-short jumps are left unchanged.
        /// </summary>
        public void OptimizeJumpInstruction(int iInstructionIndex, int nDistance)
		{
			if (nDistance >= -128 && nDistance <= 127)
			{
				byte[] byCode = m_code.GetCode(iInstructionIndex);
				if (!IsJumpInstruction(byCode))
				{
					DebugAssert(false, "OptimizeJumpInstruction");
					return;
				}

				// E9 with a 32-bit displacement becomes EB with an 8-bit one.
				if (byCode[0] == 0xE9) // unconditional long jump
				{	// convert to unconditional short jump
					byte[] byNewCode = new byte[2];
					byNewCode[0] = 0xeb;
					byNewCode[1] = 0;
					m_code.Replace(iInstructionIndex, byNewCode);

					return;
				}
				// A long Jcc, 0F 8x, keeps its condition nibble. For example, 0F 84 becomes 74,
				// with the low nibble 4 carried over.
				if (byCode[0] == 0x0f) // conditional long jump
				{	// convert Jxx long to Jxx short jump
					byte[] byNewCode = new byte[2];
					byte byCond = (byte)(byCode[1] & 0x0f);
					byNewCode[0] = (byte)(0x70 | byCond);
					byNewCode[1] = 0;
					m_code.Replace(iInstructionIndex, byNewCode);

					return;
				}
			}
		}

		/// <summary>
		/// Writes the final label distance into a jump's displacement field. Short forms take one
		/// signed byte, for example -5 becomes 0xFB; the asserted range is -128..127. Long forms
		/// take the 4 bytes from BitConverter.GetBytes.
		/// </summary>
		public void ResolveLabel(int iInstruction, int nDistance)
		{
			byte[] byCode = m_code.GetCode(iInstruction);
			DebugAssert(IsJumpInstruction(byCode), "Unable to resolve label");
			if (byCode.Length == 2)
			{
				DebugAssert(nDistance >= -128 && nDistance <= 127, "Distance too big!");
				sbyte nDist = (sbyte)nDistance;
				byCode[1] = (byte)nDist;

				return;
			}

			// The displacement goes at index 1 for E9/E8 and at index 2 for 0F xx, matching the
			// offsets AnalyzeJumpInstruction reads from.
			byte[] byDistance = System.BitConverter.GetBytes(nDistance);
			if (byCode[0] == 0xE9 || byCode[0] == 0xE8) // unconditional long jump or call
			{
				byDistance.CopyTo(byCode, 1);
				return;
			}

			// conditional long jump
			byDistance.CopyTo(byCode, 2);
		}
		#endregion

        #region ICodegenerator2 Members
        /// <summary>
        /// A goto without a condition becomes an unconditional jump. With a condition, it jumps
        /// when the condition is true, because bJumpIfFalse is false.
        /// </summary>
        public bool Generate(IJumpStatement gotost)
        {
            if (m_bDisassemble)
            {
                AppendComment(gotost.ToString());
            }
            if (gotost.Condition == null)
            {
                GenerateJump(gotost.Label);
            }
            else
            {
                GenerateConditionalJump(gotost.Condition, gotost.Label, false);
            }
            return true;
        }
        /// <summary>
        /// Binds the label text to the current code position so that earlier and later jumps to it
        /// can be resolved.
        /// </summary>
        public bool Generate(ILabelStatement label)
        {
            DefineLabel(label.Text);
            return true;
        }

        private void GenerateJump(string stLabel)
        {
            m_cpu.CodeJump(Condition.VOID, stLabel);
        }
        //bJumpIfFalse: in ICG7 gibt es dieses Feld nicht
        private void GenerateJump(Condition cond, string stLabel, bool bJumpIfFalse)
        {
            // Condition.VOID means no comparison result was recorded, so a constant TRUE or FALSE
            // jump is used. Otherwise the condition is negated when the jump must fire on false.
            if (cond != Condition.VOID)
            {
                if (bJumpIfFalse)
                {
                    cond = NegateCondition(cond); // negate condition
                }
            }
            else
            {
                cond = Condition.TRUE;
                if (bJumpIfFalse)
                {
                    cond = Condition.FALSE;
                }
            }
            m_cpu.CodeJump(cond, stLabel);
        }

        // generates a forward jump
        private void GenerateConditionalJump(IExpression expr, string stLabel, bool bJumpIfFalse)
        {
            // The three attributes are set before generation so that a comparison or short-circuit
            // operator inside expr can see them. They tell it that a jump is wanted, where it
            // goes, and whether it fires on false.
            SetOptimizeJump(expr, true);
            SetLabel(expr, stLabel);
            SetJumpIfFalse(expr, bJumpIfFalse);
            XMMRegister reg = AdapterGenerate(expr);
            FreeLeftOverRegister(reg);
            // An empty label after generation means the expression already emitted its own jumps
            // and cleared the label (GenerateShortCircuit does this). Otherwise the label must
            // still be the one set above.
            string stExprLabel = GetLabel(expr);
            if (String.IsNullOrEmpty(stExprLabel))
            {   // Explicit goto
                return;
            }
            else	// Condition(s) were optimized.
            {
                DebugAssert(stExprLabel == stLabel, "Label redefined");
            }

            // Example: expr records LT_SIGNED and bJumpIfFalse is true, so GE_SIGNED is emitted
            // and the jump is taken when a < b is false.
            Condition cond = GetCondition(expr);
            if (cond != Condition.VOID)
            {
                if (bJumpIfFalse)
                {
                    cond = NegateCondition(cond); // negate condition
                }
            }
            else
            {
                cond = Condition.TRUE;
                if (bJumpIfFalse)
                {
                    cond = Condition.FALSE;
                }
            }
            m_cpu.CodeJump(cond, stLabel);
        }

        // Shortcircuit Exclusive- bzw. Inclusive-Or
        private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
        {
            // Both operands and the result must be Bool or Bit; anything else hits a debug
            // assertion and emits nothing. When GetOptimizeJump is set, the branches go straight
            // to the caller's label and the label is then cleared, which tells
            // GenerateConditionalJump that the jumps exist. Without optimization, a jump after the
            // first operand skips the second operand to a local ShortCircuit label defined after
            // it.
            _IOperatorExpression op3 = (_IOperatorExpression)op;
            TypeClass tc1 = type.Class;
            TypeClass tc2 = op3._OperandsList[0].Type.DeRefType.Class;
            TypeClass tc3 = op3._OperandsList[1].Type.DeRefType.Class;
            if (tc1 != TypeClass.Bool && tc1 != TypeClass.Bit || tc2 != TypeClass.Bool && tc2 != TypeClass.Bit || tc3 != TypeClass.Bool && tc3 != TypeClass.Bit)
            {
                DebugAssert(false, "Invalid type for short-circuit evaluation");
                return;
            }

            Operator opcode = op.Code;
            switch (opcode)
            {
                case Operator.AND_THEN:
                    {
                        AdapterGenerate(op3._OperandsList[0]); // first comparison

                        // A fresh ShortCircuit label is made in every case, but in the optimized
                        // jump-if-false variant no jump targets it and it is never defined.
                        bool bOptimizeJump = GetOptimizeJump(op);
                        string stShortCircuit = Adapter.MakeUniqueLabel("ShortCircuit");
                        if (bOptimizeJump)
                        {
                            string stCompleteExpressionLabel = GetLabel(op);
                            DebugAssert(!string.IsNullOrEmpty(stCompleteExpressionLabel), "Label not known");
                            if (GetJumpIfFalse(op))
                            {
                                m_cpu.CodeJump(Condition.ORD_UNEQUAL, stCompleteExpressionLabel);
                            }
                            else
                            {
                                m_cpu.CodeJump(Condition.ORD_UNEQUAL, stShortCircuit); // first condition true
                            }
                        }
                        else
                        {
                            m_cpu.CodeJump(Condition.ORD_UNEQUAL, stShortCircuit); // first condition true
                        }

                        // The second operand is generated only on the fall-through path, after the
                        // first operand's test did not branch away.
                        AdapterGenerate(op3._OperandsList[1]); // second comparison
                        if (bOptimizeJump)
                        {
                            string stCompleteExpressionLabel = GetLabel(op);
                            if (GetJumpIfFalse(op))
                            {
                                m_cpu.CodeJump(Condition.ORD_UNEQUAL, stCompleteExpressionLabel);
                            }
                            else
                            {
                                m_cpu.CodeJump(Condition.ORD_EQUAL, stCompleteExpressionLabel);
                                DefineLabel(stShortCircuit);
                            }
                            // Clearing the label is the signal for GenerateConditionalJump to
                            // return without emitting a further jump.
                            SetLabel(op, null);
                        }
                        else
                        {
                            DefineLabel(stShortCircuit);
                        }
                        break;
                    }

                // Mirrors AND_THEN, except the first operand's branch uses ORD_EQUAL and the local
                // label is placed only in the jump-if-false variant.
                case Operator.OR_ELSE: // like 'or'
                    {
                        AdapterGenerate(op3._OperandsList[0]); // first comparison

                        bool bOptimizeJump = GetOptimizeJump(op);
                        string stShortCircuit = Adapter.MakeUniqueLabel("ShortCircuit");
                        if (bOptimizeJump)
                        {
                            string stCompleteExpressionLabel = GetLabel(op);
                            DebugAssert(!string.IsNullOrEmpty(stCompleteExpressionLabel), "Label not known");
                            if (GetJumpIfFalse(op))
                            {
                                m_cpu.CodeJump(Condition.ORD_EQUAL, stShortCircuit); // first condition true
                            }
                            else
                            {
                                m_cpu.CodeJump(Condition.ORD_EQUAL, stCompleteExpressionLabel);
                            }
                        }
                        else
                        {
                            m_cpu.CodeJump(Condition.ORD_EQUAL, stShortCircuit); // first condition true
                        }

                        AdapterGenerate(op3._OperandsList[1]); // second comparison
                        if (bOptimizeJump)
                        {
                            string stCompleteExpressionLabel = GetLabel(op);
                            if (GetJumpIfFalse(op))
                            {
                                m_cpu.CodeJump(Condition.ORD_UNEQUAL, stCompleteExpressionLabel);
                                DefineLabel(stShortCircuit);
                            }
                            else
                            {
                                m_cpu.CodeJump(Condition.ORD_EQUAL, stCompleteExpressionLabel);
                            }
                            // Clears the label, so GenerateConditionalJump sees that the jumps are
                            // already in place.
                            SetLabel(op, null);
                        }
                        else
                        {
                            DefineLabel(stShortCircuit);
                        }
                        break;
                    }

                default:
                    DebugAssert(false, "Invalid operator for short-circuit evaluation");
                    break;
            }
        }

        /// <summary>
        /// Maps each comparison to its logical complement and keeps its signedness: &lt; becomes
        /// &gt;=, &lt;= becomes &gt;, and the reverse. TRUE and FALSE swap. Any other condition,
        /// including the ORD_ variants, is returned unchanged.
        /// </summary>
        private static Condition NegateCondition(Condition cond)
        {
            switch (cond)
            {
            case Condition.EQ:
                return Condition.NE;
            case Condition.NE:
                return Condition.EQ;
                // Condition: <
            case Condition.LT_SIGNED:
                return Condition.GE_SIGNED;
            case Condition.LT_UNSIGNED:
                return Condition.GE_UNSIGNED;
                // Condition: <=
            case Condition.LE_SIGNED:
                return Condition.GT_SIGNED;
            case Condition.LE_UNSIGNED:
                return Condition.GT_UNSIGNED;
                // Condition: >
            case Condition.GT_SIGNED:
                return Condition.LE_SIGNED;
            case Condition.GT_UNSIGNED:
                return Condition.LE_UNSIGNED;
                // Condition: >=
            case Condition.GE_SIGNED:
                return Condition.LT_SIGNED;
            case Condition.GE_UNSIGNED:
                return Condition.LT_UNSIGNED;
                // sonstige
            case Condition.TRUE:
                return Condition.FALSE;
            case Condition.FALSE:
                return Condition.TRUE;
            default:
                break;
            }
            return cond;
        }

        /// <summary>
        /// Code generator attributes are stored by the code adapter when it implements
        /// ICodeAdapter2, and otherwise on the expression itself. An attribute of another type
        /// reads as null.
        /// </summary>
        private AttributesX86 GetCGAttributes(IExprement expr)
        {
            if (m_codeadapter is ICodeAdapter2)
            {
                ICodeGeneratorAttributes cga = (m_codeadapter as ICodeAdapter2).GetCGAttributes(expr);
                return (cga as AttributesX86);
            }
            return (expr.CGAttributes as AttributesX86);
        }

        private void SetCGAttributes(IExprement expr, AttributesX86 attr)
        {
            if (m_codeadapter is ICodeAdapter2)
            {
                (m_codeadapter as ICodeAdapter2).SetCGAttributes(expr, attr);
                return;
            }
            expr.CGAttributes = attr;
        }

        /// <summary>
        /// Every setter below creates and attaches an AttributesX86 when the expression has none,
        /// then sets one field, so the other fields keep their defaults.
        /// </summary>
        private void SetCondition(IExprement expr, Condition cond)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.Cond = cond;
        }

        /// <summary>
        /// Every getter below returns a default when no attributes exist: VOID, false, null, false,
        /// and EAX for the register.
        /// </summary>
        private Condition GetCondition(IExprement expr)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            return (attr != null) ? attr.Cond : Condition.VOID;
        }

        private void SetAccessMode(IExprement expr, AccessModeFlags amf)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.OverwriteAM = amf;
        }

        private void SetOptimizeJump(IExprement expr, bool bSet)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.OptimizeJump = bSet;
        }

        private bool GetOptimizeJump(IExprement expr)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            return (attr != null) ? attr.OptimizeJump : false;
        }

        private void SetLabel(IExprement expr, string stLabel)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.Label = stLabel;
        }

        private string GetLabel(IExprement expr)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            return (attr != null) ? attr.Label : null;
        }

        private void SetJumpIfFalse(IExprement expr, bool bJumpIfFalse)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.JumpIfFalse = bJumpIfFalse;
        }

        private bool GetJumpIfFalse(IExprement expr)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            return (attr != null) ? attr.JumpIfFalse : false;
        }

        private void SetRegister(IExprement expr, Register byReg)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            if (attr == null)
            {
                attr = new AttributesX86();
                SetCGAttributes(expr, attr);
            }
            attr.Reg = byReg;
        }

        private Register GetRegister(IExprement expr)
        {
            AttributesX86 attr = GetCGAttributes(expr);
            return (attr != null) ? attr.Reg : Register.EAX;
        }
        #endregion

        #region ICodegenerator3 - Lexel to Code for empty statements and loops

        /// <summary>
        /// An empty statement emits no code and reports false, unlike the other Generate overloads
        /// here, which report true.
        /// </summary>
        public bool Generate(IEmptyStatement empty)
        {
            return false;
        }

        /// <summary>
        /// The while loop is laid out as: top label, jump to the end label when the condition is
        /// false, body, jump back to the top, end label. Continue targets the top, so the condition
        /// is tested again; exit targets the end.
        /// </summary>
        public bool Generate(IWhileStatement whilst)
        {
            //--------------------------
            // Initalising...
            string strWhile = Adapter.GetOperatorText(Operator.WHILE);
            string strDo = Adapter.GetOperatorText(Operator.DO);
            string stLabelWhile;
            string stLabelWhileEnd;
            string stExitLabel;
            string stContinueLabel;
            if (m_bDisassemble)
            {
                string stComment = string.Format("{0} ({1}) DO", strWhile, whilst.Condition.ToString());
                AppendComment(stComment);
            }
            //--------------------------
            // Label anlegen...
            // vor dem while
            stLabelWhile = DefineLabel(Adapter.MakeUniqueLabel(strWhile));
            // nach dem while
            stLabelWhileEnd = Adapter.MakeUniqueLabel(strDo);
            //--------------------------
            // Jump, False-Condition
            GenerateConditionalJump(whilst.Condition, stLabelWhileEnd, true);
            //--------------------------
            // Aufruf rekursiv DO(Controlled)
            stExitLabel = m_stExitLabel; m_stExitLabel = stLabelWhileEnd;
            // The outer loop's labels are saved in locals and restored after the body. This way
            // nested loops, and statements after this loop, use the correct targets.
            stContinueLabel = m_stContinueLabel; m_stContinueLabel = stLabelWhile;
            AdapterGenerate(whilst.Controlled);
            m_stExitLabel = stExitLabel;
            m_stContinueLabel = stContinueLabel;
            //--------------------------
            // gesamtes Konstrukt wieder holen -> endlos Wiederholung
            GenerateJump(stLabelWhile);
            // Aussprunglabel
            DefineLabel(stLabelWhileEnd);
            // The end label is defined before this trailing comment, so the comment sits at the
            // loop exit.
            if (m_bDisassemble)
            {
                AppendComment(strDo);
            }
            return true;
        }

        /// <summary>
        /// The repeat loop is laid out as: top label, body, condition label, jump back to the top
        /// while the condition is false, end label. The body therefore always runs at least once.
        /// Continue targets the condition label, so it skips the rest of the body but still tests
        /// the condition.
        /// </summary>
        public bool Generate(IRepeatStatement repeat)
        {
            string strRepeat = Adapter.GetOperatorText(Operator.REPEAT);
            if (m_bDisassemble)
            {
                AppendComment(strRepeat);
            }
            // 1. Sprung auf das DO REPEAT hinter der REPEAT-Schleife
            string stLabelRepeat = DefineLabel(Adapter.MakeUniqueLabel(strRepeat)); // vor dem do repeat
            // The condition label and end label are created before the body is generated, because
            // continue and exit statements inside it must refer to them.
            string stLabelRepeatCond = Adapter.MakeUniqueLabel(strRepeat + "__COND");
            string strUntil = Adapter.GetOperatorText(Operator.END_REPEAT);
            string stLabelRepeatEnd = Adapter.MakeUniqueLabel(strUntil); // nach dem until
            string stExitLabel, stContinueLabel;
            stExitLabel = m_stExitLabel; m_stExitLabel = stLabelRepeatEnd;
            stContinueLabel = m_stContinueLabel; m_stContinueLabel = stLabelRepeatCond;
            AdapterGenerate(repeat.Controlled);
            m_stExitLabel = stExitLabel;
            m_stContinueLabel = stContinueLabel;
            // The breakpoint is placed on the condition before its code, so stepping stops at the
            // until test.
            m_cpu.DefineBreakpoint(repeat.Condition);
            if (m_bDisassemble)
            {
                string stComment = string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.UNTIL), repeat.Condition.ToString());
                AppendComment(stComment);
            }

            // The condition label is placed after the body and directly before the test. Jumping
            // back to stLabelRepeat when the condition is false repeats the loop; a true condition
            // falls through to the end label.
            DefineLabel(stLabelRepeatCond);
            // 2. generate Bedingung
            GenerateConditionalJump(repeat.Condition, stLabelRepeat, true);
            if (m_bDisassemble)
            {
                AppendComment(strUntil);
            }
            // 3. generate Ende
            DefineLabel(stLabelRepeatEnd);
            return true;
        }
        /// <summary>
        /// Jumps to the exit label of the innermost loop being generated. Outside any loop, the
        /// label is null and only the debug assertion reports it.
        /// </summary>
        public bool Generate(IExitStatement exit)
        {
            DebugAssert(m_stExitLabel != null, "Exit label not defined!");
            GenerateJump(m_stExitLabel);
            return true;
        }
        /// <summary>
        /// Jumps to the continue label of the innermost loop, which is the top for while loops and
        /// the condition for repeat loops.
        /// </summary>
        public bool Generate(IContinueStatement cont)
        {
            DebugAssert(m_stContinueLabel != null, "Continue label not defined!");
            GenerateJump(m_stContinueLabel);
            return true;
        }
        #endregion
    }
	#endregion
}
