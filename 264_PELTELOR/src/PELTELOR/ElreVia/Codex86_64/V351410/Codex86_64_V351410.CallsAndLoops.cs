/*
 * Generates x86-64 code for call expressions and for the loop, EXIT and CONTINUE statements. A
 * call is emitted either natively or, for the external kinds, as a C-style call. In the native
 * form, inputs are assigned, the target is evaluated and called, and outputs are assigned; live
 * XMM or FPU values may be spilled around the call and the return value read back from the stack.
 * In the C-style form, GenerateExternalFunctionCall orders the arguments through SortInputAssigns,
 * then puts them in parameter registers or in stack slots above a 32-byte shadow space. The loop
 * generators save and restore m_stExitLabel and m_stContinueLabel around the body, so EXIT and
 * CONTINUE always jump to the innermost loop's labels.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AsmOptim;
namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	public partial class Codex86_64_V351410 : IX8664Codegenerator
	{
		/// <summary>
		/// A conditional call jumps to a fresh label, defined at the very end, when the condition
		/// does not hold. This is the same jump form the loops use to leave, so a false condition
		/// skips the input assignments, the call and the output assignments together.
		/// </summary>
		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
			if (m_bDisassemble)
			{
				string stComment = call.ToString();
				AppendComment(stComment);
			}
			string stLabel = null;	//condition for call
			if (call.Condition != null)
			{
				stLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Not));

				GenerateConditionalJump(call.Condition, stLabel, true);
			}
			// bKeepXMM comes from the MayFail flag and goes into PrepareCall and CodeCall. It also
			// decides whether a NOP is appended after the call.
			bool bKeepXMM = signToCall.GetFlag(SignatureFlag.MayFail);
			// The result of GenerateExceptionInfo is only passed on to CodeCall.
			bool bMethodCall = GenerateExceptionInfo(signToCall);
			switch (calltype)
			{
				case KindOfCall.Normal:
					{
						List<Register> regMap = null;
						// PrepareCall and FinishCall are gated by the same version check, so a
						// register map taken here is always handed back after the outputs.
						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
							regMap= m_cpu.PrepareCall(bKeepXMM);
						Assert(m_cpu.FPUEntries == 0, "FPU stack not empty");
						// Each input assignment is generated as a separate statement, and
						// FreeLeftOverRegister drops whatever register its value left behind.
						for (int i = 0; i < call.InputAssigns.Length; i++)
						{
							PushAttributes(true);
							Adapter.Generate(call.InputAssigns[i]);
							FreeLeftOverRegister();
							PopAttributes();
						}
						PushAttributes();
						// The target is evaluated only after all inputs, so its register is held
						// just across the call and freed right after it.
						Adapter.Generate(expCallTarget);
						Register reg = TopOfStack.Register;
						PopAttributes();

                        ICallExpression4 callExp = call as ICallExpression4;
                        if (callExp != null)
                        {
                            // A before-call breakpoint is defined only when the call expression
                            // also implements ICallExpression4.
                            m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
                        }

						m_cpu.CodeCall(reg, bKeepXMM, bMethodCall);
						m_cpu.DefineBreakpoint(call);
						m_cpu.FreeRegister(reg);
						// Output assignments run after the call returns, so they read the values
						// the callee left.
						for (int i = 0; i < call.OutputAssigns.Length; i++)
						{
							PushAttributes(true);
							Adapter.Generate(call.OutputAssigns[i]);
							FreeLeftOverRegister();
							PopAttributes();
						}
						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && regMap != null)
							m_cpu.FinishCall(regMap);
					}
					break;
				case KindOfCall.External:
				case KindOfCall.SystemVSysCall:
				case KindOfCall.MightFail:
					{
						// C++-compatible, C++-external and C-calling-convention signatures take
						// the register/shadow-space path; other external kinds fall through to the
						// spill-and-copy path below.
						if (CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall))
                            GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, null);
                        else
						{
							List<Register> regMap = null;
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
								regMap = m_cpu.PrepareCall(bKeepXMM);
							// The frame is the signature size plus 8 bytes per live float value.
							// Example: Size 48 with 3 used XMM registers gives stackAdded 24 and
							// stackSize 72, with the saves at offsets 48, 56 and 64.
							int stackSize = signToCall.Size;
							int xmmused = 0;
							if (bSSE2)
								xmmused = m_cpu.RegMan.UsedXMMRegisterCount;
							else
								xmmused = m_cpu.FPUEntries;
							int stackAdded = 0;
							if (xmmused > 0)
							{
								stackAdded = xmmused * 8;
								stackSize += stackAdded;
							}
							m_cpu.CodeAllocateStack(stackSize);
							// Only the added spill bytes are recorded here, and the same amount is
							// unrecorded after the reload.
							m_cpu.RecordCodeGenStack(stackAdded);
							int offset = signToCall.Size;
							if (bSSE2)
							{
								foreach (Register reg2 in m_cpu.RegMan.XMMRegisters)
								{
									if (reg2.Used)
									{
										m_cpu.CodeStore(TypeClass.Real, m_cpu.StackPointer, null, offset, reg2);
										offset += 8;
									}
								}
							}
							else
							{
								for (int i = 0; i < xmmused; ++i)
								{
									// Without SSE2, xmmused counts FPU entries, and each iteration
									// stores one entry into the next 8-byte slot.
									m_cpu.CodeStoreFPU(TypeClass.Real, m_cpu.StackPointer, null, offset, -1, true);
									offset += 8;
								}
							}
							for (int i = 0; i < call.InputAssigns.Length; i++)
							{
								PushAttributes(true);
								Adapter.Generate(call.InputAssigns[i]);
								FreeLeftOverRegister();
								PopAttributes();
							}
							PushAttributes();
							Adapter.Generate(expCallTarget);
							Register reg = TopOfStack.Register;
							PopAttributes();

                            ICallExpression4 callExp = call as ICallExpression4;
                            if (callExp != null)
                            {
                                m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
                            }

                            m_cpu.CodeCall(reg, bKeepXMM, bMethodCall);
							m_cpu.DefineBreakpoint(call);
							m_cpu.FreeRegister(reg);
							if (xmmused > 0)
							{
								if (bSSE2)
								{
									// The SSE reload walks the used registers in the same order as
									// the save, so the offsets match only if the set of used
									// registers is unchanged; the assert checks the count.
									offset = signToCall.Size;
									Assert(xmmused == m_cpu.RegMan.UsedXMMRegisterCount, "SSE register not OK");
									foreach (Register reg2 in m_cpu.RegMan.XMMRegisters)
									{
										if (reg2.Used)
										{
											m_cpu.CodeLoad(TypeClass.Real, m_cpu.StackPointer, null, offset, reg2);
											offset += 8;
										}
									}
								}
								else
								{
									// FPU entries are reloaded in the reverse order of the stores,
									// starting at the last slot. Example: Size 48 with 2 entries
									// stores at 48 and 56 and reloads from 56, then 48.
									offset = stackSize - 8;
									for (int i = 0; i < xmmused; ++i)
									{
										m_cpu.CodeLoadFPU(TypeClass.Real, m_cpu.StackPointer, null, offset);
										offset -= 8;
									}
								}
								m_cpu.RecordCodeGenStack(-stackAdded);
							}
							for (int i = 0; i < call.OutputAssigns.Length; i++)
							{
								PushAttributes(true);
								Adapter.Generate(call.OutputAssigns[i]);
								FreeLeftOverRegister();
								PopAttributes();
							}
							// The first output is read at its DataLocation offset relative to the
							// stack pointer, so it must be loaded before CodeFreeStack releases
							// the frame.
							if (signToCall.Outputs.Length >= 1)
							{
								IVariable output = signToCall.Outputs[0];
								TypeClass rtclass = output.CompiledType.DeRefType.Class;
								// A non-scalar type that is scalar-like is returned as a Pointer,
								// or as a DWord before that version.
								if (!Adapter.IsScalar(output.CompiledType.Class) && Adapter.IsLikeScalar(output.CompiledType))
								{
									if (bVersionGreaterEqualV35340)
										rtclass = TypeClass.Pointer;
									else
										rtclass = TypeClass.DWord;
								}
								if (bVersionGreaterEqualV35340)
								{
									// FB outputs keep class FB, so the scalar branch below loads
									// them with Pointer width.
									if (output.CompiledType.Class == TypeClass.FB)
										rtclass = TypeClass.FB;	//As pointer
								}
								Register regRet = null;
								// A structured result is copied into the caller's scratch area at
								// -(m_nScratchOffset + call.ScratchOffset) from the frame pointer.
								// regRet ends up holding that scratch address.
								if (!Adapter.IsScalar(rtclass))
								{
									regRet = m_cpu.AllocateRegister(false);
									Register regOut = m_cpu.AllocateRegister(false);
									m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, output.DataLocation.Offset, regOut);
									m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), regRet);
									// The copy length is the size of the doubly dereferenced
									// output type.
									uint size = (uint)output.CompiledType.DeRefType.DeRefType.Size(Scope);
									m_cpu.CodeMemcopy(regOut, regRet, size, rtclass);
									m_cpu.FreeRegister(regOut);
								}
								else
								{
									int fpOffset = output.DataLocation.Offset;
									if (UseSSE(rtclass))
									{	//SSE
										regRet = m_cpu.AllocateRegister(true);
										m_cpu.CodeLoad(rtclass, m_cpu.StackPointer, null, fpOffset, regRet);
									}
									else if (Adapter.IsReal(output.CompiledType.Class))
									{	//Real
										// A real result without SSE is pushed on the FPU stack,
										// and regRet stays null.
										m_cpu.CodeLoadFPU(rtclass, m_cpu.StackPointer, null, fpOffset);
									}
									else
									{	//Int and other scalars
										regRet = m_cpu.AllocateRegister(false);
										if (output.CompiledType.Class == TypeClass.FB)
											m_cpu.CodeLoad(TypeClass.Pointer, m_cpu.StackPointer, null, fpOffset, regRet);
										else
											m_cpu.CodeLoad(rtclass, m_cpu.StackPointer, null, fpOffset, regRet);
									}
								}
								// TopOfStack gets the result register, which is null for the FPU
								// case.
								TopOfStack.Register = regRet;
							}
							m_cpu.CodeFreeStack(stackSize);
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && regMap != null)
								m_cpu.FinishCall(regMap);
						}
						break;
					}
			}
			// After a MayFail call, a NOP is appended when breakpoint marks after external calls
			// are enabled.
			if (bKeepXMM && m_bGenerateBreakpointMarkAfterExternalCall)
			{	//safety: generate NOP for Breakpoint
				m_cpu.AppendNops(1);
			}
			// The skip label for a conditional call is defined last, so a false condition bypasses
			// the whole call sequence.
			if (stLabel != null)
				m_cpu.DefineLabel(stLabel);
		}
		/// <summary>
		/// Returns the input assignments keyed so that SortedList iteration gives argument order.
		/// nParameterSize counts 8 bytes for each argument after the fourth, because the first four
		/// go in registers. Example: 6 arguments give 16.
		/// </summary>
		private SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns, bool bCPPCompatible, out int nParameterSize)
		{
			nParameterSize = 0;
			SortedList<int, IAssignmentExpression> outSorted = new SortedList<int, IAssignmentExpression>();
            if (bCPPCompatible)
            {
                for (int i = 0; i < inputAssigns.Length; ++i)
                {
                    IAssignmentExpression ass = inputAssigns[i];
                    IVariable output = null;
                    IVariableExpression2 varexp = null;
                    // The parameter must be either a plain variable or a component access on one;
                    // anything else trips the assert.
                    if (ass.LValue is IVariableExpression2)
                        varexp = ass.LValue as IVariableExpression2;
                    else if (ass.LValue is ICompoAccessExpression)
                        varexp = (ass.LValue as ICompoAccessExpression).Left as IVariableExpression2;
					m_cpu.Assert(varexp != null, "Internal error");
                    output = varexp.GetVariable(m_scope);
                    // The key is the parameter's data offset, so the order follows the signature
                    // layout. SortedList.Add throws if two assignments map to the same offset.
                    outSorted.Add(output.DataLocation.Offset, ass);
					if (i > 3)
						nParameterSize += 8;
				}
				// Before V35600, the whole signature size is used as the stack parameter size
				// instead of the counted size.
				if(!bVersionGreaterEqualV35600)
					nParameterSize = signToCall.Size;
			}
			else
            {
                // For the __MAIN module only the last input is a real argument; the others are
                // generated in place as ordinary assignments.
                bool bMain = signToCall.POUType == Operator.Module && signToCall.Name == "__MAIN";
                int i2 = 0;
                for (int i = 0; i < inputAssigns.Length; ++i)
                {
                    IAssignmentExpression ass = inputAssigns[i];
                    if (!bMain || (bMain && i == inputAssigns.Length - 1))
                    {
                        IVariableExpression2 varexp = ass.LValue as IVariableExpression2;
                        Assert(varexp != null, "Invalid native call");
                        varexp.GetVariable(m_scope);
                        // i2 numbers only the real arguments, so the register/stack split below
                        // ignores the skipped __MAIN inputs.
                        outSorted.Add(i2, ass);
						if (i2 > 3)
							nParameterSize += 8;
						++i2;
                    }
                    else
                    {
                        PushAttributes(true);
                        Adapter.Generate(inputAssigns[i]);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }
                }
            }
			return outSorted;
		}
		/// <summary>
		/// Builds a C-style call: used registers are saved, arguments go to four parameter
		/// registers or to stack slots from offset 32, and the result is moved from RAX or the XMM
		/// return register into TopOfStack.
		/// </summary>
		private void GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, Register regVFTablePtr)
		{
			m_cpu.Assert(!m_cpu.bSystemVCallingConvention, "Invalid system call");
			// This path needs SSE2; without it, an assert is raised and no code is emitted.
			if (!m_bSSE2)
			{
				Assert(false, "c++_compatible attribute needs SSE2 unit enabled. Check targetsettings.");
				return;
			}
			m_cpu.CodePushAllUsedRegisters();
			// A new register level is opened after the push, and RestoreRegisterLevel closes it
			// before the result is chosen.
			m_cpu.SetupNewRegisterLevel(regVFTablePtr);
			int parameterSize;
			SortedList<int, IAssignmentExpression> aorderedassigns = SortInputAssigns(signToCall, call.InputAssigns,
				CPPCompatible(signToCall) || CPPExternal(signToCall), out parameterSize);
			m_cpu.CodeAllocateStack(parameterSize + 32);
			// 32 Bytes shadow space
			int stackAddBytes = 0;
			// From V35600, only the bytes by which the parameter area exceeds the signature size
			// are recorded; older versions record the full 32.
			if (bVersionGreaterEqualV35600)
			{	//stack already 16-byte aligned (data always >= 16-byte long)
				if (parameterSize > signToCall.Size)
				{
					stackAddBytes = parameterSize - signToCall.Size;
					m_cpu.RecordCodeGenStack(stackAddBytes);
				}
			}
			else
			{	//realign stack is necessary
				m_cpu.RecordCodeGenStack(32);
				stackAddBytes = 32;
			}
			int paroffset = 32;
			for (int iPar = 0; iPar < aorderedassigns.Count; ++iPar)
			{
				IAssignmentExpression ass = aorderedassigns.Values[iPar];
				TypeClass assClass = ass.Type.Class;
				bool dtISStruct = false;
				// A user-defined type whose signature carries KeepStructure is passed as class
				// String, which lets it through the scalar check.
				if (ass.Type.Class == TypeClass.Userdef)
				{
					IUserdefType userType = ass.Type as IUserdefType;
					ISignature usersig = this.m_scope[userType.SignatureId] as ISignature;
					dtISStruct = usersig?.GetFlag(SignatureFlag.KeepStructure) == true;
					if (dtISStruct)
						assClass = TypeClass.String;
				}
				// bei userdef/array prüfe: POUType_Struct_Obj with SignatureFlag_KeepStructure
				// Damit kann die ansonsten in der spec nicht zulässige 0 auf TypeClass.String umgebogen werden, s.u. "stringptr-hack"
				if (!Adapter.IsScalar(assClass) && !dtISStruct)
				{
					m_cpu.AppendError("Structured value types not allowed in external function calls");
				}
				else
				{
					bool UseSSE = Adapter.IsReal(assClass);

					Register first = null;
					// Arguments are walked in sorted order, so iPar is the argument position.
					// Positions 0 to 3 get a parameter register, chosen as integer or SSE by the
					// real check.
					if (iPar < 4)
					{
						first = m_cpu.SetParameterRegister(iPar, UseSSE);
					}
					Register second = null;

                    // The version check decides whether the whole assignment is generated as an
                    // r-value or only its right side; only the latter loads through the pointer
                    // for KeepStructure values.
                    if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
					{
						PushAttributes();
						TopOfStack.RValueOnly = true;
						Adapter.Generate(ass);
						second = TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						PushAttributes();
						Adapter.Generate(ass.RValue);
						second = TopOfStack.Register;
						PopAttributes();
						// stringptr-hack: vollständiger verbiegen, siehe Control [64-12-FI-20131115-939]
						if (dtISStruct)
						{	//Pointer determination: first byte of string
							m_cpu.CodeLoad(TypeClass.String, second, null, 0, second);
						}
					}
					if (first != null)
					{
						// If the value landed in some other register, the parameter register is
						// claimed and the value is moved into it.
						if (first != second)
						{
							Assert(!first.Used, "Register already used");
							first.Use();
							m_cpu.CodeMove(second, first, assClass);
							m_cpu.FreeRegister(second);
						}
					}
					else
					{
						// Arguments after the fourth are stored upward from the shadow space.
						// Example: with 6 arguments they go to 32 and 40, giving paroffset 48,
						// which equals parameterSize + 32.
						m_cpu.CodeStore(assClass, m_cpu.StackPointer, null, paroffset, second);
						paroffset += 8;
						m_cpu.FreeRegister(second);
					}
					// The parameter-register reservation is reset after each argument.
					m_cpu.ResetParameterRegister();
				}
			}
			Assert(paroffset <= parameterSize + 32, "Invalid stack usage");

			PushAttributes();
			Adapter.Generate(expCallTarget);
			Register regCall = TopOfStack.Register;
			PopAttributes();

            ICallExpression4 callExp = call as ICallExpression4;
            if (callExp != null)
            {
                m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
            }
            m_cpu.CodeCall(regCall);
			m_cpu.DefineBreakpoint(call);
			m_cpu.FreeRegister(regCall);
			// Dusted out whole stackframe is necessary for direct calls.
			m_cpu.CodeFreeStack(parameterSize + 32);
			m_cpu.RecordCodeGenStack(-stackAddBytes);
			// Pointer is the default when there is no output, so RAX is taken as the result.
			TypeClass outputKind= TypeClass.Pointer;
			Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
			if (signToCall.Outputs.Length >= 1)
			{
				IVariable output = signToCall.Outputs[0];
				// Non-scalar results that are not scalar-like are reported as errors and treated
				// as Pointer.
				if (!Adapter.IsScalar(output.CompiledType.Class) && Adapter.IsLikeScalar(output.CompiledType))
				{
					outputKind = TypeClass.Pointer;
				}
				else
					outputKind = output.CompiledType.Class;
				if (!Adapter.IsScalar(outputKind))
				{
					m_cpu.AppendError("Structured return value not allowed in external function calls");
					outputKind = TypeClass.Pointer;
				}
			}
			m_cpu.RestoreRegisterLevel();
			Register res = m_cpu.R_RAX;
			if (Adapter.IsReal(outputKind))
				res = m_cpu.R_XMM_RETURNVALUE;
			else if(bVersionGreaterEqualV35800 && Adapter.GetTypeSize(outputKind) < 8)
			{
				TypeClass tempType = TypeClass.Pointer;
				if(Adapter.IsSigned(outputKind))
					tempType = TypeClass.Int64;
				m_cpu.CodeConvert(res, outputKind, tempType, false);
			}
			// If the return register is still marked used by saved values, the result is moved to
			// a fresh register. From V35500, that register is freed right away and marked used
			// again after the pop.
			if (res.Used)
			{
				Register dest = m_cpu.AllocateRegister(Adapter.IsReal(outputKind));
				if (bVersionGreaterEqualV35500)
				{
					//Call a function never uses register RAX/XMM0
					dest.Free();
					Assert(dest.Usage == 0, "Invalid register usage");
				}
				m_cpu.CodeMove(res, dest, outputKind);
				res = dest;
			}
			// Saved registers are popped only after the result has left RAX or XMM0, so the
			// restore cannot overwrite it.
			m_cpu.CodePopAllUsedRegisters();
			res.Use();
			TopOfStack.Register = res;
			if (m_bGenerateBreakpointMarkAfterExternalCall)
			{	//safety: generate NOP for Breakpoint
				m_cpu.AppendNops(1);
			}
		}
		/// <summary>
		/// Emits no code and returns false, unlike the loop generators, which return true.
		/// </summary>
		public bool Generate(IEmptyStatement empty)
		{
			return false;
		}
		public void Generate(ISequenceStatement seq)
		{
			// Each statement gets a breakpoint before it and register-manager checks on both
			// sides, and the FPU stack must be empty after every statement.
			foreach (IStatement stmt in seq.Statements)
			{
				m_cpu.CheckRegisterManager();
				PushAttributes();
				m_cpu.DefineBreakpoint(stmt);
				Adapter.Generate(stmt);
				FreeLeftOverRegister();
				PopAttributes();
				m_cpu.CheckRegisterManager();

				Assert(m_cpu.FPUEntries == 0, "FPU stack not clear");
			}
		}

		public bool Generate(IWhileStatement whilst)
		{
			string stWHILE = Adapter.GetOperatorText(Operator.While);
			string stWHILEEND = Adapter.GetOperatorText(Operator.WhileEnd);

			if (m_bDisassemble)
			{
				string stComment = string.Format("{0} ({1}) DO", stWHILE, whilst.Condition.ToString());
				AppendComment(stComment);
			}
			// Layout: top label, jump to exit when the condition fails, body, jump back to top,
			// exit label. CONTINUE goes to the top, so the condition is tested again.
			string stTop	= m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stWHILE));
			string stExit	= Adapter.MakeUniqueLabel(stWHILEEND);

			GenerateConditionalJump(whilst.Condition, stExit, true);

			// Saving and restoring the outer labels makes EXIT and CONTINUE in the body target
			// this loop, and nested loops target their own.
			string oldExit		= m_stExitLabel;
			string oldContinue	= m_stContinueLabel;
			m_stExitLabel	= stExit;
			m_stContinueLabel = stTop;

			PushAttributes();
			Adapter.Generate(whilst.Controlled);
			PopAttributes();

			m_stExitLabel	= oldExit;
			m_stContinueLabel	= oldContinue;

			m_cpu.CodeJump(stTop);

			m_cpu.DefineLabel(stExit);
			if (m_bDisassemble)
				AppendComment(stWHILEEND);
			return true;
		}
		public bool Generate(IRepeatStatement repeat)
		{
			string stREPEAT = Adapter.GetOperatorText(Operator.Repeat);
			if(m_bDisassemble)
				AppendComment(stREPEAT);
			// The body runs first; CONTINUE goes to the condition label, not the top, so the UNTIL
			// test still runs.
			string stRepeat	= m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stREPEAT));
			string stCond	= Adapter.MakeUniqueLabel(stREPEAT + "__COND");
			string stUNTIL	= Adapter.GetOperatorText(Operator.RepeatEnd);
			string stExit	= Adapter.MakeUniqueLabel(stUNTIL);

			string oldExit		= m_stExitLabel;
			string oldContinue	= m_stContinueLabel;
			m_stExitLabel	= stExit;
			m_stContinueLabel = stCond;

			PushAttributes();
			Adapter.Generate(repeat.Controlled);
			PopAttributes();

			m_stExitLabel	= oldExit;
			m_stContinueLabel	= oldContinue;

			if (m_bDisassemble)
			{
				string stComment = string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.Until), repeat.Condition.ToString());
				AppendComment(stComment);
			}
			m_cpu.DefineBreakpoint(repeat.Condition);
			m_cpu.DefineLabel(stCond);
			// The jump goes back to the top while the UNTIL condition does not hold; when it
			// holds, control falls through to the exit label.
			GenerateConditionalJump(repeat.Condition, stRepeat, true);
			if (m_bDisassemble)
				AppendComment(stUNTIL);
			m_cpu.DefineLabel(stExit);

			return true;
		}
		public bool Generate(IForStatement forloop)
		{
			string stFOR		= Adapter.GetOperatorText(Operator.For);
			string stFOREND		= Adapter.GetOperatorText(Operator.ForEnd);
			if (m_bDisassemble)
			{
				string stComment = string.Format("{0} {1} TO {2} BY {3} DO", stFOR, forloop.CounterStart.ToString(), 
												forloop.UpperBound.ToString(), forloop.By.ToString());
				AppendComment(stComment);
			}

			PushAttributes();
			// The counter start is generated once, before the top label, so the loop never
			// re-initializes it.
			Adapter.Generate(forloop.CounterStart);
			FreeLeftOverRegister();
			PopAttributes();
			string stExit		= Adapter.MakeUniqueLabel(stFOREND);
			// CONTINUE jumps to this increment label, which runs the counter step before jumping
			// back to the condition test at the top.
			string stIncr		= Adapter.MakeUniqueLabel(stFOR + "__COUNT");
			string stFORLabel	= m_cpu.DefineLabel(Adapter.MakeUniqueLabel(stFOR));		

			m_cpu.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition, stExit, true);

			string oldExit		= m_stExitLabel;
			string oldContinue	= m_stContinueLabel;
			m_stExitLabel = stExit;
			m_stContinueLabel = stIncr;

			PushAttributes();
			Adapter.Generate(forloop.Controlled);
			PopAttributes();

			m_stExitLabel	= oldExit;
			m_stContinueLabel	= oldContinue;

			m_cpu.DefineLabel(stIncr);
			if (forloop.By != null)
				m_cpu.DefineBreakpoint(forloop.By);
			PushAttributes();
			// forloop.Counter is generated as the counter update, followed by a jump back to the
			// condition.
			Adapter.Generate(forloop.Counter);
			FreeLeftOverRegister();
			PopAttributes();

			m_cpu.CodeJump(stFORLabel);
			m_cpu.DefineLabel(stExit);
			if (m_bDisassemble)
				AppendComment(stFOREND);
			return true;
		}

		public bool Generate(IExitStatement exit)
		{
			// EXIT outside any loop finds no label and trips the assert.
			m_cpu.Assert(m_stExitLabel != null, "Exit label not defined!");
			m_cpu.CodeJump(m_stExitLabel);
			return true;
		}

		public bool Generate(IContinueStatement cont)
		{
			// CONTINUE jumps to the innermost loop's continue label: the top for WHILE, the
			// condition for REPEAT, the increment for FOR.
			m_cpu.Assert(m_stContinueLabel != null, "Continue label not defined!");
			m_cpu.CodeJump(m_stContinueLabel);
			return true;
		}
	}
}
