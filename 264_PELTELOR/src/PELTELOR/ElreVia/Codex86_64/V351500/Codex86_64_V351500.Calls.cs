namespace PELTELOR.ElreVia.Codex86_64.V351500
{
	#region Using directives
	using System.Collections;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel; 
	using PELTELOR.ElreVia.Core.Object;
	using PELTELOR.ElreVia.Utilities;
	using System.Runtime.InteropServices;
	using System.Linq;
	#endregion
	
	public partial class Codex86_64_V351500 : IX8664Codegenerator
	{
		public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, 
			IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
		{
			// Without an instance assignment, or for a plain call, this falls back to
			// GenerateCall, which has no instance register to protect.
			if (expInstanceAssignment == null || calltype == KindOfCall.None)
			{
				GenerateCall(call, signToCall, calltype, expCallTarget);
				return;
			}

			if (m_bDisassemble)
				AppendComment(call.ToString());

			string strLabel = null;
			if (call.Condition != null)
			{
				strLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Not));
				GenerateConditionalJump(call.Condition, strLabel, true);
			}

			bool bCallsExternal = signToCall.GetFlag(SignatureFlag.MayCallExternal);
			bool bGenerateExn = GenerateExceptionInfo(signToCall);
			
			bool bExternalCall = this.CPPCompatible(signToCall) || this.CPPExternal(signToCall) || this.CCallingConvention(signToCall);

			// The parameter registers stay locked only while the instance assignment is generated,
			// so the instance value cannot land in a register the external call writes its
			// arguments into. The same version test appears at the unlock and at the choice of
			// register passed on, and all three must agree.
			if((bExternalCall && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100) || bVersionGreaterEqualV351120)
				m_cpu.LockCPPParameterRegister();

			PushAttributes();
			Adapter.Generate(expInstanceAssignment);
			var callINst = expInstanceAssignment.LValue as ICallInstanceExpression;
			var resultReg = ((Register)callINst.IntermediateValueLocation.ValueLocation);
			PopAttributes();

			if ((bExternalCall && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100) || bVersionGreaterEqualV351120)
				m_cpu.UnlockCPPParameterRegister();

			if (bExternalCall && bVersionGreaterEqualV351600 && Registermanager.IsCPPParameterRegister(resultReg))
			{
				//move to new reg
				var result = m_cpu.AllocateRegister(false, true);
				m_cpu.CodeMove(resultReg, result, TypeClass.LINT);
				callINst.IntermediateValueLocation.ValueLocation = result;
				m_cpu.FreeRegister(resultReg);

				resultReg = result;
			}


			switch (calltype)
			{
				case KindOfCall.FBCall:
				case KindOfCall.AliasedFBCall:
				case KindOfCall.ExternalCallOpt:	
					if (bExternalCall)
					{
						Register r = null;
						if ((bExternalCall && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100) 
							|| bVersionGreaterEqualV351120)
							r = resultReg;

						// The register holding the instance value is passed on only under the same
						// version test that locked the parameter registers; otherwise null is
						// passed.
						GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, r);
						break;
					}
					List<Register> listNotFreeableRegisters = null;
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
						listNotFreeableRegisters = m_cpu.PrepareCall(bCallsExternal);
					int nFrameSize = signToCall.Size;

					// save used registers
					int nSavedRegistersSize = 0;
					int nXmmCount = 0;
					if (bSSE2)
					{
						foreach (var reg in m_cpu.RegMan.XMMRegisters.Where(r => r.Used))
						{
							nSavedRegistersSize += reg.IsVectorReg ? 16 : 8;
							nXmmCount++;
						}
					}
					else
					{
						nXmmCount = m_cpu.FPUEntries;
						if (nXmmCount > 0)
							nSavedRegistersSize = nXmmCount * 8; // registers are stored in a 80-bit ARRAY(?) of 10 byte length. However, ElreVia wants to have 8 byte-entries
					}

					// allocate call frame
					nFrameSize += nSavedRegistersSize;
					m_cpu.CodeAllocateStack(nFrameSize);
					m_cpu.RecordCodeGenStack(nSavedRegistersSize);

					// Saved registers are placed right above the parameter area. With a signature
					// size of 32 and one vector plus one scalar register in use, they occupy
					// offsets 32..47 and 48..55, and the frame is 56 bytes.
					int nOffset = signToCall.Size; // saved registers are stored in stack shadow
					uint nVecStackWrittenBitMask = 0;
					if (bSSE2)
					{
						foreach (var reg in m_cpu.RegMan.XMMRegisters.Where(r => r.Used))
						{
							if (reg.IsVectorReg)
							{
								// Each vector register stored sets its bit here, and the restore
								// clears it again. A nonzero mask after restore means the used set
								// changed between store and load.
								nVecStackWrittenBitMask = nVecStackWrittenBitMask | (1u << reg.Num);
								m_cpu.CodeSSE2VecStore(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1, false);
								nOffset += 16;
							}
							else
							{
								m_cpu.CodeStore(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
								nOffset += 8;
							}

						}
					}
					else
						for (var i = 0; i < nXmmCount; i++)
						{
							m_cpu.CodeStoreFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1, true);
							nOffset += 8;
						}

					// generate input assigns
					for (int i = 0; i < call.InputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.InputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}

					// determine the call target
					PushAttributes();
					Adapter.Generate(expCallTarget);
					Register rCallTarget = TopOfStack.Register;
					PopAttributes();

					// call
					if (call is ICallExpression4)
						m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

					m_cpu.CodeCall(rCallTarget, bCallsExternal, bGenerateExn);

					// save call 
					m_cpu.DefineBreakpoint(call);

					m_cpu.FreeRegister(rCallTarget);

					// restore used registers
					// register are stored in a 80-bit ARRAY(?) of 10 byte length. However, ElreVia wants to have 8 byte-entries
					if (nXmmCount > 0)
					{
						if (bSSE2)
						{
							nOffset = signToCall.Size; // saved registers are stored in stack shadow
							int nCnt = 0;
							// The restore walks the same Used filter, in the same order, as the
							// store, so the offsets line up only if no register's Used state
							// changed across the call. The two asserts check this.
							var xmmRegs = m_cpu.RegMan.XMMRegisters.Where(reg => reg.Used);
							foreach (var reg in xmmRegs)
							{
								nCnt++;
								if (reg.IsVectorReg)
								{
									nVecStackWrittenBitMask = nVecStackWrittenBitMask & ~(1u << reg.Num);
									m_cpu.CodeSSE2VecLoad(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1, false);
									nOffset += 16;
								}
								else
								{
									m_cpu.CodeLoad(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
									nOffset += 8;
								}
							}
							Assert(nXmmCount == nCnt, "SSE register not OK");
							Assert(nVecStackWrittenBitMask == 0, "SSE register no OK");
						}
						else
						{
							// FPU entries are popped in reverse: the last value stored, at the top
							// of the frame, is loaded first, so the FPU stack comes back in its
							// original order.
							nOffset = nFrameSize - 8;
							for (var i = 0; i < nXmmCount; i++)
							{
								m_cpu.CodeLoadFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1);
								nOffset -= 8;
							}
						}
						m_cpu.RecordCodeGenStack(-nSavedRegistersSize);
					}
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
					{
						if (signToCall.Outputs.Length == 0)
						{
							// free call frame
							m_cpu.CodeFreeStack(nFrameSize);
							m_cpu.FinishCall(listNotFreeableRegisters);
						}
					}

					// generate output assigns
					for (int i = 0; i < call.OutputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.OutputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}

					// get function return
					if (signToCall.Outputs.Length >= 1)
					{
						IVariable var = signToCall.Outputs[0];
						var compiledType = var.CompiledType.DeRefType;
						TypeClass tc = var.CompiledType.DeRefType.Class;

						if (!this.Adapter.IsScalar(var.CompiledType.Class) && this.Adapter.IsLikeScalar(var.CompiledType))
						{
							// Buildversion <= V3.5.3.4:
							// Eine 'interne' Struktur wird hier immer als 32 Bit ausgewertet und die höheren Registeranteile mit Null gefüllt.
							// D.h. bei einem Rückgabewert wird EAX auch in RAX geschrieben.
							// Buildversion > V3.5.3.4:
							// Die Anzahl der zurückzugebenden Bytes ist nun abhängig davon, ob die Rückgabe als Eingangsvariable eines 'externen' Aufrufs
							// zurückgegeben wird. In diesem Fall werden nur die niederwertigen 32 Bits berücksichtigt (sign-extended to 64 bit).
							// Beide Versionen sind daher identisch, ausser dass die höheren Bits bei externen Calls nicht geändert werden.
							if (bVersionGreaterEqualV35340)
								tc = TypeClass.DINT; // E->R
							else
								tc = TypeClass.INT; // X->R
						}
						if (bVersionGreaterEqualV35340 && var.CompiledType.Class == TypeClass.LINT)
						{
							// int64 is returned directly (as external function call)
							tc = TypeClass.LINT;
						}
						Register rslt = null;
						// A structure result is copied out of the call frame into the scratch area
						// of the caller's frame before the frame is released, and the result
						// register then points at that copy.
						if (!Adapter.IsScalar(tc))
						{
							// allocate memory for structure
							rslt = m_cpu.AllocateRegister(false, false);

							// Copy data in case the function returns a structure
							Register rTarget = m_cpu.AllocateRegister(false, false);
							m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, var.DataLocation.Offset, rTarget, -1);
							m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), rslt, -1);
							uint nDataSize = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);
							m_cpu.CodeMemcopy(rTarget, rslt, nDataSize, tc);
							m_cpu.FreeRegister(rTarget);
						}
						else
						{
							// return type is scalar
							int nOff = var.DataLocation.Offset;

							if (UseSSE(tc))
							{
								rslt = m_cpu.AllocateRegister(true, false);
								m_cpu.CodeLoad(tc, m_cpu.StackPointer, null, nOff, rslt, -1);
							}
							else if (Adapter.IsReal(var.CompiledType.Class))
								m_cpu.CodeLoadFPU(tc, m_cpu.StackPointer, null, nOff, -1);
							else if (tc == TypeClass.XMM128 && bSSE2)
								rslt = LoadVec(compiledType, m_cpu.StackPointer, null, nOff, -1);
							else
							{
								rslt = m_cpu.AllocateRegister(false, false);
								if (var.CompiledType.Class == TypeClass.LINT)
									m_cpu.CodeLoad(TypeClass.DINT, m_cpu.StackPointer, null, nOff, rslt, -1);
								else
									m_cpu.CodeLoad(tc, m_cpu.StackPointer, null, nOff, rslt, -1);
							}
						}
						TopOfStack.Register = rslt;
					}

					// free call frame
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
					{
						if (signToCall.Outputs.Length >= 1)
						{ // we moved code for calls without output variable above
							m_cpu.CodeFreeStack(nFrameSize);
							m_cpu.FinishCall(listNotFreeableRegisters);
						}
					}
					else
					{
						m_cpu.CodeFreeStack(nFrameSize);
						if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
						{
							if (listNotFreeableRegisters != null)
								m_cpu.FinishCall(listNotFreeableRegisters);
						}
					}

					break;
				default:
					// do nothing
					break;
			}

			// The instance register is released only after the call and the output handling, so it
			// stays reserved for the whole call sequence.
			m_cpu.FreeRegister(resultReg);

			// HACK: Wenn FB-Calls im In- bzw. Outparameterbereich eines anderen FB-Calls stehen (var2var < op || op < var2var), dann wird 
			// codegen_fb2var bzw. codegen_var2fb aufgerufen, welches dann direkt nach dem fbCall ein mov rax, rax generiert.
			// Da die HWBreakpoints nach diesem Aufruf nur für einen mov oder lea Aufruf berücksichtigt werden, muss noch ein weiterer, hier
			// ggf. unnützer, mov-Befehl eingefügt werden.
			if (bCallsExternal && m_bGenerateBreakpointMarkAfterExternalCall)
				m_cpu.AppendNops(1);

			// The conditional jump at the start targets this label, so a false condition skips the
			// whole call, including frame setup and teardown.
			if (strLabel != null)
				m_cpu.DefineLabel(strLabel);

		}

		/// <summary>
		/// Emits the call sequence: an optional guarding condition, then input assigns, the call,
		/// output assigns and return value. For FB and optimized external calls it also saves the
		/// used float registers in the frame.
		/// </summary>
		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
			if (m_bDisassemble)
				AppendComment(call.ToString());

			string strLabel = null;
			if (call.Condition != null)
			{
				strLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Not));
				GenerateConditionalJump(call.Condition, strLabel, true);
			}

			bool bCallsExternal = signToCall.GetFlag(SignatureFlag.MayCallExternal);
			bool bGenerateExn = GenerateExceptionInfo(signToCall);

			int nFrameSize;

			switch (calltype)
			{
				case KindOfCall.None:
					List<Register> listNotFreeableRegisters = null;
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
						listNotFreeableRegisters = m_cpu.PrepareCall(bCallsExternal);

					// A plain call saves no FPU entries, so the FPU stack must already be empty
					// here.
					Assert(m_cpu.FPUEntries == 0, "FPU stack not empty");

					// generate input assigns
					for (int i = 0; i < call.InputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.InputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}

					// determine the call target
					PushAttributes();
					Adapter.Generate(expCallTarget);
					Register rCallTarget = TopOfStack.Register;
					PopAttributes();

					// call
					if (call is ICallExpression4)
						m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

					m_cpu.CodeCall(rCallTarget, bCallsExternal, bGenerateExn);

					// save call 
					m_cpu.DefineBreakpoint(call);

					m_cpu.FreeRegister(rCallTarget);

					// generate output assigns
					for (int i = 0; i < call.OutputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.OutputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30) && listNotFreeableRegisters != null)
					{
						m_cpu.FinishCall(listNotFreeableRegisters);
					}

					break;
				case KindOfCall.FBCall:
				case KindOfCall.AliasedFBCall:
				case KindOfCall.ExternalCallOpt:
					if (CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall))
					{
						GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, null);
						break;
					}
					List<Register> listNotFreeableRegisters2 = null;
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
						listNotFreeableRegisters2 = m_cpu.PrepareCall(bCallsExternal);
					nFrameSize = signToCall.Size;

					// save used registers
					int nSavedRegistersSize = 0;
					int nXmmCount = 0;
					if (bSSE2)
					{
						foreach (var reg in m_cpu.RegMan.XMMRegisters.Where(r => r.Used))
						{
							nSavedRegistersSize += reg.IsVectorReg ? 16 : 8;
							nXmmCount++;
						}
					}
					else
					{
						nXmmCount = m_cpu.FPUEntries;
						if (nXmmCount > 0)
							nSavedRegistersSize = nXmmCount * 8; // registers are stored in a 80-bit ARRAY(?) of 10 byte length. However, ElreVia wants to have 8 byte-entries
					}

					// allocate call frame
					nFrameSize += nSavedRegistersSize;
					m_cpu.CodeAllocateStack(nFrameSize);
					m_cpu.RecordCodeGenStack(nSavedRegistersSize);

					int nOffset = signToCall.Size; // saved registers are stored in stack shadow
					uint nVecStackWrittenBitMask = 0;
					if (bSSE2)
					{
						foreach (var reg in m_cpu.RegMan.XMMRegisters.Where(r => r.Used))
						{
							if (reg.IsVectorReg)
							{
								nVecStackWrittenBitMask = nVecStackWrittenBitMask | (1u << reg.Num);
								m_cpu.CodeSSE2VecStore(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1, false);
								nOffset += 16;
							}
							else
							{
								m_cpu.CodeStore(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
								nOffset += 8;
							}

						}
					}
					else
						for (var i = 0; i < nXmmCount; i++)
						{
							m_cpu.CodeStoreFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1, true);
							nOffset += 8;
						}

					// generate input assigns
					for (int i = 0; i < call.InputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.InputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}

					// determine the call target
					PushAttributes();
					Adapter.Generate(expCallTarget);
					Register rFBCallTarget = TopOfStack.Register;
					PopAttributes();

					// call
					if (call is ICallExpression4)
						m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

					m_cpu.CodeCall(rFBCallTarget, bCallsExternal, bGenerateExn);

					// save call 
					m_cpu.DefineBreakpoint(call);

					m_cpu.FreeRegister(rFBCallTarget);

					// restore used registers
					// register are stored in a 80-bit ARRAY(?) of 10 byte length. However, ElreVia wants to have 8 byte-entries
					if (nXmmCount > 0)
					{
						if (bSSE2)
						{
							nOffset = signToCall.Size; // saved registers are stored in stack shadow
							int nCnt = 0;
							var xmmRegs = m_cpu.RegMan.XMMRegisters.Where(reg => reg.Used);
							foreach (var reg in xmmRegs)
							{
								nCnt++;
								if (reg.IsVectorReg)
								{
									nVecStackWrittenBitMask = nVecStackWrittenBitMask & ~(1u << reg.Num);
									m_cpu.CodeSSE2VecLoad(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1, false);
									nOffset += 16;
								}
								else
								{
									m_cpu.CodeLoad(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, reg, -1);
									nOffset += 8;
								}
							}
							Assert(nXmmCount == nCnt, "SSE register not OK");
							Assert(nVecStackWrittenBitMask == 0, "SSE register no OK");
						}
						else
						{
							nOffset = nFrameSize - 8;
							for (var i = 0; i < nXmmCount; i++)
							{
								m_cpu.CodeLoadFPU(TypeClass.LREAL, m_cpu.StackPointer, null, nOffset, -1);
								nOffset -= 8;
							}
						}
						m_cpu.RecordCodeGenStack(-nSavedRegistersSize);
					}

					// generate output assigns
					for (int i = 0; i < call.OutputAssigns.Length; i++)
					{
						PushAttributes(true);
						Adapter.Generate(call.OutputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}

					// get function return
					if (signToCall.Outputs.Length >= 1)
					{
						IVariable var = signToCall.Outputs[0];
						var compiledType = var.CompiledType.DeRefType;
						TypeClass tc = var.CompiledType.DeRefType.Class;

						if (!this.Adapter.IsScalar(var.CompiledType.Class) && this.Adapter.IsLikeScalar(var.CompiledType))
						{
							// Buildversion <= V3.5.3.4:
							// Eine 'interne' Struktur wird hier immer als 32 Bit ausgewertet und die höheren Registeranteile mit Null gefüllt.
							// D.h. bei einem Rückgabewert wird EAX auch in RAX geschrieben.
							// Buildversion > V3.5.3.4:
							// Die Anzahl der zurückzugebenden Bytes ist nun abhängig davon, ob die Rückgabe als Eingangsvariable eines 'externen' Aufrufs
							// zurückgegeben wird. In diesem Fall werden nur die niederwertigen 32 Bits berücksichtigt (sign-extended to 64 bit).
							// Beide Versionen sind daher identisch, ausser dass die höheren Bits bei externen Calls nicht geändert werden.
							if (bVersionGreaterEqualV35340)
								tc = TypeClass.DINT; // E->R
							else
								tc = TypeClass.INT; // X->R
						}
						if (bVersionGreaterEqualV35340 && var.CompiledType.Class == TypeClass.LINT)
						{
							// int64 is returned directly (as external function call)
							tc = TypeClass.LINT;
						}
						Register rslt = null;
						if (!Adapter.IsScalar(tc))
						{
							// allocate memory for structure
							rslt = m_cpu.AllocateRegister(false, false);

							// Copy data in case the function returns a structure
							Register rTarget = m_cpu.AllocateRegister(false, false);
							m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, var.DataLocation.Offset, rTarget, -1);
							m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), rslt, -1);
							uint nDataSize = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);
							m_cpu.CodeMemcopy(rTarget, rslt, nDataSize, tc);
							m_cpu.FreeRegister(rTarget);
						}
						else
						{
							// return type is scalar
							int nOff = var.DataLocation.Offset;

							if (UseSSE(tc))
							{
								rslt = m_cpu.AllocateRegister(true, false);
								m_cpu.CodeLoad(tc, m_cpu.StackPointer, null, nOff, rslt, -1);
							}
							else if (Adapter.IsReal(var.CompiledType.Class))
								m_cpu.CodeLoadFPU(tc, m_cpu.StackPointer, null, nOff, -1);
							else if (tc == TypeClass.XMM128 && bSSE2)
								rslt = LoadVec(compiledType, m_cpu.StackPointer, null, nOff, -1);
							else
							{
								rslt = m_cpu.AllocateRegister(false, false);
								if (var.CompiledType.Class == TypeClass.LINT)
									m_cpu.CodeLoad(TypeClass.DINT, m_cpu.StackPointer, null, nOff, rslt, -1);
								else
									m_cpu.CodeLoad(tc, m_cpu.StackPointer, null, nOff, rslt, -1);
							}
						}
						TopOfStack.Register = rslt;
					}

					// free call frame
					m_cpu.CodeFreeStack(nFrameSize);

					// Unlike GenerateCall2, this path always frees the frame after the return
					// value has been read, whatever the version.
					if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						if (listNotFreeableRegisters2 != null)
							m_cpu.FinishCall(listNotFreeableRegisters2);
					}

					break;
				default:
					// do nothing
					break;
			}

			// HACK: Wenn FB-Calls im In- bzw. Outparameterbereich eines anderen FB-Calls stehen (var2var < op || op < var2var), dann wird 
			// codegen_fb2var bzw. codegen_var2fb aufgerufen, welches dann direkt nach dem fbCall ein mov rax, rax generiert.
			// Da die HWBreakpoints nach diesem Aufruf nur für einen mov oder lea Aufruf berücksichtigt werden, muss noch ein weiterer, hier
			// ggf. unnützer, mov-Befehl eingefügt werden.
			if (bCallsExternal && m_bGenerateBreakpointMarkAfterExternalCall)
				m_cpu.AppendNops(1);

			if (strLabel != null)
				m_cpu.DefineLabel(strLabel);
		}

		/// <summary>
		/// Returns the input assigns keyed by their order for the second pass. For a C++-compatible
		/// call the key is the parameter's frame offset; otherwise it is the running parameter
		/// number. nParameterSize adds 8 bytes for each parameter after the fourth, since only four
		/// go in registers; with six parameters it is 16.
		/// </summary>
		SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns, bool bCPPCompatible, out int nParameterSize)
		{
			nParameterSize = 0;
			SortedList<int, IAssignmentExpression> inputAssigns2NdPass = new System.Collections.Generic.SortedList<int, IAssignmentExpression>();
			if (bCPPCompatible)
			{
				for (int i = 0; i < inputAssigns.Length; i++)
				{
					IAssignmentExpression ia = inputAssigns[i];
					// Get parameter variable
					IVariable par = null;
					IVariableExpression2 ivarParExp = null;
					if (ia.LValue is IVariableExpression2)
						ivarParExp = ia.LValue as IVariableExpression2;
					else if (ia.LValue is ICompoAccessExpression)
						ivarParExp = (ia.LValue as ICompoAccessExpression).Left as IVariableExpression2;

					m_cpu.Assert(ivarParExp != null, "Internal error");
					par = ivarParExp.GetVariable(m_scope);
					// SortedList.Add throws on a duplicate key, so two assigns to the same
					// parameter offset are not accepted.
					inputAssigns2NdPass.Add(par.DataLocation.Offset, ia);
					if (i > 3)
						nParameterSize += 8; // "more than four params are moved to stack"
				}
				if (!bVersionGreaterEqualV35600)
					nParameterSize = signToCall.Size; // The internal offsets calculated in the symbol engine with shadow space counts only for old versions
			}
			else
			{
				bool bIsMAIN = signToCall.POUType == Operator.Program && signToCall.Name == "__MAIN";
				int inParNr = 0;
				for (int i = 0; i < inputAssigns.Length; i++)
				{
					IAssignmentExpression ia = inputAssigns[i];
					// For __MAIN only the last assign is deferred as a parameter; all earlier ones
					// are generated here at once, in their original order.
					if (!bIsMAIN || (bIsMAIN && i == inputAssigns.Length - 1))
					{
						// Get parameter variable
						IVariableExpression2 ivarParExp = ia.LValue as IVariableExpression2;
						Assert(ivarParExp != null, "Invalid native call");
						IVariable par = ivarParExp.GetVariable(m_scope);
						inputAssigns2NdPass.Add(inParNr, ia);

						if (inParNr > 3)
							nParameterSize += 8; // "more than four params are moved to stack"
						inParNr++;
					}
					else
					{
						PushAttributes(true);
						Adapter.Generate(inputAssigns[i]);
						this.FreeLeftOverRegister();
						PopAttributes();
					}
				}
			}
			return inputAssigns2NdPass;
		}

	}
}
