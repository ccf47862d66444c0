/*
 * Generates x86 call sequences. GenerateCall2 handles calls that carry an instance assignment. If
 * that assignment or the call kind is missing, it hands over to GenerateCall. External callees
 * that use the C calling convention are routed to GenerateCDECLCall. Otherwise GenerateCall2 saves
 * registers, spills live floating-point registers into stack scratch and reserves the callee's
 * frame. It then writes the inputs into that frame, calls through EAX, reloads the spills, reads
 * the outputs and loads the return value. GenerateCDECLCall pushes each argument with GeneratePush
 * and clears the stack itself afterwards; PushFPUEntries and PopFPUEntries spill and reload x87
 * entries. Saved state is restored in reverse order: the stack marker, then ESI, then EDX, and
 * finally the skip label.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
	public partial class Code386
	{
        #region ICodegenerator7 Members

public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
{
	// If parameter is missing do old fashioned later 
	if (expInstanceAssignment == null || calltype == KindOfCall.Unknown)
	{
		  GenerateCall(call, signToCall, calltype, expCallTarget);
		  return;
	}
	
	if (m_bDisassemble)
		AppendComment(call.ToString());

	// Which kind of calling convention should be used
	bool bExtern = signToCall.GetFlag(SignatureFlag.External);
	if (bExtern)
	{
		// Taken when the global cdecl flag is set, or, from that version on, when the signature
		// asks for the C convention. The cdecl path does its own condition, saving and restoring,
		// so nothing below runs for it.
		if (m_bCDECL || (bVersionGreaterEqualV35600 && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)))
		{
			GenerateCDECLCall(call, signToCall, expCallTarget);
			return;
		}		
	}

	// Gernerate conditional branch
	string label = null;
	if (call.Condition != null)
	{
		// The label is defined only after every pop at the end of the method, so a skipped call
		// also skips the matching pushes and the stack stays balanced.
		label = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Return));
		GenerateConditionalJump(call.Condition, label, true);
	}

	// Preserve registers we use
	bool bPushedEDX = false;
	bool bIsCppImplemented = signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) || signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL);
	if (m_cpu.IsUsedReg(Register.EDX))
	{
		// EDX is saved only when it holds a live value and the callee is external, or
		// C++-implemented from that version on. For C++-implemented callees the result handling
		// below reads EDX into ECX.
		if (bExtern || (bIsCppImplemented && bVersionGreaterEqualV35500))
		{
			m_cpu.CodePush(Register.EDX);
			bPushedEDX = true;
		}
	}
	
	bool bPushedESI = false;
	int nESIUsedCount = 0;
	if (m_cpu.IsUsedReg(Register.ESI) && bVersion351080_OR351130)
	{
		m_cpu.CodePush(Register.ESI);
		// The usage count is stashed and set to zero, so the code in between sees ESI as free and
		// may claim it, as the memcopy below does. The count is put back just before ESI is
		// popped.
		nESIUsedCount = m_cpu.GetUsages(Register.ESI);
		m_cpu.SetUsages(Register.ESI, 0);
		bPushedESI = true;
	}

	// Generate exception info
	bool bExceptionInfo =  bExtern && GenerateExceptionInfo(signToCall);
	

	if (bExceptionInfo)
	{
		// EBP and a marker word sit beneath the callee frame; CleanupStackmarker removes them at
		// the end.
		m_cpu.CodePush(Register.EBP);
		m_cpu.CodePush(CodegeneratorConstants.STACKMARKER32);
	}
	
	// IP or EP

	AdapterGenerate(expInstanceAssignment);

	switch(calltype)
	{
		case KindOfCall.Stdcall:
		case KindOfCall.Thiscall:
		case KindOfCall.Fastcall:
		{
			int nCalleeReturnSize = signToCall.Size;
			int nUsedRegs;
			
			if (bSSE2)
				nUsedRegs = m_SSE2Unit.UsedRegisterCount;
			else
				nUsedRegs = m_cpu.FPUEntries;
			
			int nScratchLoadSize = 0;
			if (bVersionGreaterEqualV34100 && nUsedRegs > 0)
			{
				// Each live floating-point register gets an 8-byte Real64 slot above the callee
				// frame. Example: a frame of 12 with two live registers gives nCalleeReturnSize
				// 28, with spills at ESP+12 and ESP+20.
				nScratchLoadSize = nUsedRegs * 8;
				
				nCalleeReturnSize += nScratchLoadSize;

				m_cpu.CodeAllocateStack(nCalleeReturnSize, false);
				// Tells the stack tracking about the extra scratch bytes; the negative record
				// after the reload undoes it.
				m_cpu.RecordCodeGenStack(nScratchLoadSize);
				
				int nDispUsedRegs = signToCall.Size;
				if (bSSE2)
				{ 
					foreach (XMMRegister reg in m_SSE2Unit.GetRegisterList())
					{
						if (reg.Used)
						{
							m_SSE2Unit.CodeStoreRelative(reg, Register.ESP,
								TypeClass.Real64, nDispUsedRegs, Register.NONE, -1);

							nDispUsedRegs += 8;	
						}
					}
				}
				else
				{
					for (int i = 0; i < nUsedRegs; i++)
					{
						// x87 entries have no names, so each pass stores the current top into the
						// next higher slot. The reload below walks the slots downward to restore
						// them in reverse order.
						m_cpu.CodeStoreRelative (Register.NONE, Register.ESP,
							TypeClass.Real64, nDispUsedRegs, Register.NONE, 0, true);

						nDispUsedRegs += 8;
					}
				}
			}
			else
				m_cpu.CodeAllocateStack(nCalleeReturnSize, false);

			// Process Parameters
			foreach (IAssignmentExpression expInput in call.InputAssigns)
			{
				// Each input assignment writes into the reserved frame; any XMM register left over
				// from it is released at once.
				XMMRegister reg = AdapterGenerate(expInput, true);
				FreeLeftOverRegister (reg);
			}

			if (bExtern)
			{
				// For external callees the stack is either aligned to 16 bytes using EDX, or ESP
				// is pushed. The pushed 4 bytes are cleared right after the call.
				if (Align16) m_cpu.CodeStartStackAlignment16(Register.EDX);
				else m_cpu.CodePush(Register.ESP);
			}

			// With "direct-call", the absolute address is loaded into EAX through a relocation.
			// Otherwise the target expression is generated, and CodeCall then calls whatever it
			// left in EAX.
			if (signToCall.HasAttribute("direct-call"))
			{
				m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id);
			}
			else
			{
				AdapterGenerate(expCallTarget);
			}
			if (call is ICallExpression4)
				m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
			m_cpu.CodeCall(Register.EAX);
			m_cpu.DefineBreakpoint(call);
			
			// The else belongs to the inner if, so non-external calls skip both branches.
			if (bExtern) 
				if (Align16) m_cpu.CodeEndStackAlignment16();
				else m_cpu.CodeClearStack(4, true);
			
			if (bVersionGreaterEqualV34100 && nUsedRegs > 0)
			{
				if (bSSE2)
				{
					// The SSE reload walks the register list in the same order and from the same
					// start offset as the store, so each register gets its own value back. The
					// assertion checks that the set of used registers did not change during the
					// call.
					int _nDispUsedRegs = signToCall.Size;

					this.DebugAssert(nUsedRegs == m_SSE2Unit.UsedRegisterCount, "SSE register not OK");
					
					foreach (XMMRegister reg in m_SSE2Unit.GetRegisterList())
					{
						if (reg.Used)
						{
							m_SSE2Unit.CodeLoadRelative(reg, Register.ESP,
								TypeClass.Real64, _nDispUsedRegs, Register.NONE, -1);

							_nDispUsedRegs += 8;	
						}
					}
				}
				else
				{
					// Starts at the highest slot and moves down. Example: a frame of 12 with two
					// entries stored at 12 and 20 is reloaded from 20, then 12.
					int nDispUsedRegs = nCalleeReturnSize - 8;
					
					for (int i = 0; i < nUsedRegs; i++)
					{
						m_cpu.CodeLoadRelative(Register.NONE, Register.ESP, TypeClass.Real64, nDispUsedRegs, Register.NONE, 0);

						nDispUsedRegs -= 8;
					}
				}
				
				m_cpu.RecordCodeGenStack(-nScratchLoadSize);
			}
			
			// Outputs are copied out of the callee frame before CodeClearStack releases it below.
			foreach (IAssignmentExpression expOutput in call.OutputAssigns)
			{
				XMMRegister reg = AdapterGenerate(expOutput, true);
				FreeLeftOverRegister(reg);
			}
				
			if (signToCall.Outputs.Length >= 1)
			{
				IVariable v = signToCall.Outputs[0];

				// fix [3041] External Functions with VAR_IN_OUT types
				// take the "basic" type
				TypeClass tcReturn = v.CompiledType.Class;
				TypeClass tcDeRef = v.CompiledType.DeRefType.Class;
												
				// From this version on, any non-reference return uses its dereferenced class.
				if (bVersionGreaterEqualV35340)
				{
					if (tcReturn != TypeClass.Reference)
						tcReturn = tcDeRef;
				}
                
				if (IsLikeScalar(v.CompiledType))
				{
					tcReturn = TypeClass.UInt32;
					tcDeRef = TypeClass.UInt32;
				}
				
				if (!bIsCppImplemented)
				{
					// A non-scalar result is copied from the callee frame into this call's scratch
					// area below EBP, and EAX is left holding that area's address. When ESI is
					// already used, the source address is built in EAX first and then moved into
					// ESI.
					if (!Adapter.IsScalar(tcReturn))
					{
						if (m_cpu.IsUsedReg(Register.ESI))
						{
							m_cpu.CodeLoadRelativeAddress(Register.EAX, Register.ESP, v.DataLocation.Offset, Register.NONE, 0);
							m_cpu.UseReg(Register.ESI);
							m_cpu.CodeMove(Register.ESI, Register.EAX);
						}
						else
						{
							m_cpu.UseReg(Register.ESI);
							m_cpu.CodeLoadRelativeAddress(Register.ESI, Register.ESP, v.DataLocation.Offset, Register.NONE, 0);
						}
						m_cpu.UseReg(Register.EDI);
						m_cpu.CodeMove(Register.EDI, Register.EBP);
						m_cpu.CodeLoadRelativeAddress(Register.EDI, Register.EDI, -(ScratchOffset + call.ScratchOffset), Register.NONE, 0);
						m_cpu.CodeMove(Register.EAX, Register.EDI);
						int nSize = v.CompiledType.DeRefType.Size(Scope);
						m_cpu.CodeMemcopy(Register.EDI, Register.ESI, (uint)nSize, tcReturn);
						m_cpu.FreeReg(Register.ESI);
						m_cpu.FreeReg(Register.EDI);
					}
					else if (Use2Reg(tcReturn))
					{
						// Two-register results load the low word into EAX and the high word into
						// ECX.
						m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, TypeClass.UInt32, v.DataLocation.Offset, Register.NONE, 0);
						m_cpu.CodeLoadRelative(Register.ECX, Register.ESP, TypeClass.UInt32, v.DataLocation.Offset + 4, Register.NONE, 0);
					}
					else if (UseSSE(v.CompiledType.Class))
					{
						XMMRegister reg = m_SSE2Unit.AllocateRegister();
						// Only this branch adds ParameterDisplacement to the offset. The loaded
						// register becomes the top of the expression stack.
						int disp = v.DataLocation.Offset + ParameterDisplacement;
						m_SSE2Unit.CodeLoadRelative(reg, Register.ESP, v.CompiledType.Class, disp, Register.NONE, -1);
						TopOfStack.XMMRegister = reg;
					}
					else if (tcReturn == TypeClass.Reference)
					{
						m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, TypeClass.UInt32, v.DataLocation.Offset, Register.NONE, 0);
					}
					else
					{
						m_cpu.CodeLoadRelative(Register.EAX, Register.ESP, tcDeRef, v.DataLocation.Offset, Register.NONE, 0);
					}
				}
				// For C++-implemented callees nothing is read from the frame; real results are
				// only counted on the FPU stack. From that version on, a two-register result moves
				// from EDX into ECX to fit the EAX/ECX pair.
				if (bIsCppImplemented)
				{
					if (m_cpu.IsRealWithFPU(v.CompiledType.Class))
						m_cpu.DecrementFPUEntries (-1);
					// Cause fix [2258] seems to be deprecated now Fix[3006] 
					else if (Use2Reg(tcReturn) && bVersionGreaterEqualV35500)
					{
						m_cpu.CodeMove(Register.ECX, Register.EDX);
					}
				}
			}
			// Releases the callee frame and the float spill area in one step, since both were
			// allocated together.
			m_cpu.CodeClearStack(nCalleeReturnSize, false);
			break;
		}
	}
	// EDI is freed for every call kind, including the case where the memcopy claimed it.
	m_cpu.FreeReg(Register.EDI);

	if (bExceptionInfo)
	{
		CleanupStackmarker();
	}
	if (bPushedESI)
	{
		m_cpu.SetUsages(Register.ESI, nESIUsedCount);
		m_cpu.CodePop(Register.ESI);
	}
	if (bPushedEDX)
	{
		m_cpu.CodePop(Register.EDX);
	}
	// Emits a single NOP after external calls when the flag is set.
	if (bExtern && (m_bGenerateBreakpointMarkAfterExternalCall))
	{
		m_cpu.CodeNops(1);
	}
	if (label != null)
	{
		DefineLabel(label);
	}
}

		/// <summary>
		/// Pushes one cdecl argument and returns the bytes pushed, 4 or 8, which the caller adds up
		/// for cleanup. References and scalar-like targets are pushed as 32-bit words.
		/// </summary>
		private int GeneratePush(IAssignmentExpression assignExpr)
		{
			IExpression rhs = assignExpr.RValue;
			TypeClass tcLeft = assignExpr.LValue.Type.DeRefType.Class;
			if (assignExpr.LValue.Type.Class == TypeClass.Reference)
				tcLeft = TypeClass.UInt32;

			if (IsLikeScalar(assignExpr.LValue.Type)) tcLeft = TypeClass.UInt32;

			// short path: load constants without register 1..2 instructions
			if (rhs is ILiteralExpression)
			{
				ILiteralExpression literalExpr = rhs as ILiteralExpression;
				TypeClass tcRight = literalExpr.Type.DeRefType.Class;

				ILiteralValue literal = literalExpr.LiteralValue;
				
				KindOfLiteral kindOf = literal.KindOf;
				if ((kindOf == KindOfLiteral.Bool) || 
					(kindOf == KindOfLiteral.Unsigned) ||
					(kindOf == KindOfLiteral.Signed) ||
					(kindOf == KindOfLiteral.Float))
				{
					// Literal bits are assembled in the union. A Real64 literal is retyped as
					// UInt64, so two words are pushed and 8 is returned. A Real32 literal becomes
					// UInt32, so one word is pushed and 4 is returned.
					Int64Union u = Int64Union.Empty();
					u.m_ulong = literal.UnsignedLong;

					if (literal.KindOf == KindOfLiteral.Signed)
						u.m_long = literal.SignedLong;
					else if (literal.KindOf == KindOfLiteral.Bool)
						u.m_long = (literal.Bool) ? 1 : 0;
					else if (literal.KindOf == KindOfLiteral.Float)
					{
						if (tcRight == TypeClass.Real64)
						{
							u.m_double = literal.Float;
							tcRight = TypeClass.UInt64;
						}
						else
						{
							u.m_float = (float)literal.Float;
							tcRight = TypeClass.UInt32;
						}
					}

					int retval = 4;
					if (Use2Reg(tcRight))
					{
						// The high word is pushed first, so the low word ends up at the lower
						// address.
						m_cpu.CodePushParameter(u.m_uint1);
						retval += 4;
					}
					m_cpu.CodePushParameter(u.m_uint0);
					return retval;
				}
			}
			
			bool bRestoreFPU = false;
			
			// A real variable with a data location is pushed as raw UInt32 or UInt64 bits, with
			// the FPU switched off while it loads so it takes no FPU entry. The finally block
			// turns the FPU back on even when generation throws.
			if ((tcLeft == TypeClass.Real32 || tcLeft == TypeClass.Real64) && m_bFPU)
			{
				//DS0003360732: AND with 16 bit value and REAL variable grabs fpu entry
				if ((assignExpr.RValue is IVariableExpression) && (assignExpr.RValue.DataLocation(Scope) != null))
				{
					bRestoreFPU = true;
					m_bFPU = false;
					if (tcLeft == TypeClass.Real32)
						tcLeft = TypeClass.UInt32;
					else
						tcLeft = TypeClass.UInt64;
				}
			}
			
			try
			{
				AdapterGenerate(rhs, true);
			}
			catch (Exception)
			{
				this.DebugAssert(false, "Unknown error in generating paraeter");
			}
			finally
			{
				if (bRestoreFPU)
				{
					m_bFPU = true;
				}
			}

			DebugAssert(Adapter.IsScalar(tcLeft), "Structured parameter in external function call not allowed");
				
			// With the FPU on, 4 or 8 bytes are reserved and the top FPU value is stored into
			// them.
			if (tcLeft == TypeClass.Real32 && m_bFPU)
			{
				m_cpu.CodeAllocateStack(4, false);
				m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.Real32, 0, Register.NONE, -1, true);
				return 4;
			}
			else if (tcLeft == TypeClass.Real64 && m_bFPU)
			{
				m_cpu.CodeAllocateStack(8, false);
				m_cpu.CodeStoreRelative(Register.NONE, Register.ESP, TypeClass.Real64, 0, Register.NONE, -1, true);
				return 8;
			}
			else
			{
				// Integers come from EAX, and two-register values also from ECX. ECX is pushed
				// first so that EAX lands at the lower address.
				int retval = 4;
				if (Use2Reg(tcLeft))
				{
					m_cpu.CodePushParameter(Register.ECX);
					retval += 4;
				}
				m_cpu.CodePushParameter(Register.EAX);	
				return retval;
			}
		}

		/// <summary>
		/// A caller-cleaned call: arguments are pushed right to left, and the caller clears them
		/// after the call. Output assignments are not allowed, so the result is left in registers.
		/// </summary>
		private void GenerateCDECLCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
		{
			DebugAssert(!bSSE2, "Target setting 'CDECL' not allowed with SSE2");

			string label = null;
			if (call.Condition != null)
			{
				label = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Return));
				GenerateConditionalJump(call.Condition, label, true);
			}
			
			if (m_cpu.IsUsedReg(Register.EDX))
				m_cpu.CodePush(Register.EDX);

			bool bExceptionInfo = GenerateExceptionInfo(signToCall);

			if (bExceptionInfo)
			{
				m_cpu.CodePush(Register.EBP);
				m_cpu.CodePush(CodegeneratorConstants.STACKMARKER32);
			}

			// Only x87 entries are spilled, since the assertion above rules out SSE2.
			int nUsedRegs = m_cpu.FPUEntries;
			int iScratchSize = nUsedRegs * 8;

			if (nUsedRegs > 0)
			{
				m_cpu.CodeAllocateStack(iScratchSize, true);
				PushFPUEntries(nUsedRegs, 0);
			}
			
			// Process Parameters
			int iParamSize = 0;

			// For the program named "__MAIN", every input except the last is assigned normally,
			// and only the last one is pushed.
			bool bMain = 
				signToCall.POUType == Operator.Program &&
				signToCall.Name == "__MAIN";

			IAssignmentExpression[] assigns = call.InputAssigns;
			if (bMain)
			{
				for (int i = 0; i < assigns.Length; i++)
				{
					if (i == assigns.Length - 1)
						iParamSize += GeneratePush(assigns[i]);
					else
					{
						XMMRegister reg = AdapterGenerate(assigns[i], true);
						FreeLeftOverRegister(reg);
					}
				}
			}
			else
			{
				for (int i = assigns.Length - 1; i >= 0; i--)
					iParamSize += GeneratePush(assigns[i]);
			}

			// Bytes pushed beyond the signature's size are recorded for stack tracking during the
			// call and undone right after it.
			if (iParamSize > signToCall.Size)
			{
				m_cpu.RecordCodeGenStack(iParamSize - signToCall.Size);
			}
			
			if (signToCall.HasAttribute("direct-call"))
			{
				m_cpu.CodeGenerateAbsoluteCallRelocation(-1, Register.EAX, signToCall.Id);
			}
			else
			{
				AdapterGenerate(expCallTarget);
			}
			if (call is ICallExpression4)
				m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
			m_cpu.CodeCall(Register.EAX);
			m_cpu.DefineBreakpoint(call);
			if (iParamSize > signToCall.Size)
			{
				m_cpu.RecordCodeGenStack(-(iParamSize - signToCall.Size));
			}

			if (iParamSize > 0)
			{
				m_cpu.CodeClearStack(iParamSize, false);
			}

			DebugAssert (call.OutputAssigns.Length == 0, "Invalid external call");

			if (signToCall.Outputs.Length >= 1)
			{
				IVariable v = signToCall.Outputs[0];
				TypeClass tcLeft = v.CompiledType.DeRefType.Class;
				if (IsLikeScalar(v.CompiledType)) tcLeft = TypeClass.UInt32;
				if (v.CompiledType.Class == TypeClass.Reference) tcLeft = TypeClass.UInt32;
				// Without the FPU, real results come back as raw bits in integer registers.
				if (tcLeft == TypeClass.Real32 && !m_bFPU) tcLeft = TypeClass.UInt32;
				if (tcLeft == TypeClass.Real64 && !m_bFPU) tcLeft = TypeClass.UInt64;
				DebugAssert(Adapter.IsScalar(tcLeft), "Structured return value in external function call not allowed");
				
				int nSize = Adapter.GetTypeSize(tcLeft);
				// From that version on, results narrower than 4 bytes are widened to 32 bits,
				// signed or unsigned according to their class.
				if (bVersionGreaterEqualV35800 && nSize < 4)
				{
					TypeClass tcDest = TypeClass.UInt32;
					if (Adapter.IsSigned(tcLeft))
						tcDest = TypeClass.Int32;
					
					m_cpu.CodeConvert(tcLeft, tcDest, false);
				}
				
				// Real results stay on the FPU stack and are counted there. Integer results wider
				// than 4 bytes move their high word from EDX into ECX, matching the EAX/ECX
				// pairing used elsewhere.
				if (Adapter.IsReal(tcLeft))
				{
					m_cpu.IncrementFPUEntries (1);
				}
				else
				{
					if (nSize > 4)
				{
						m_cpu.CodeMove(Register.ECX, Register.EDX);
					}
				}
			}

			if (nUsedRegs > 0)
			{
				// Reloads from the last slot downward. Example: 3 entries take 24 bytes, are
				// pushed to 0, 8 and 16, and are popped from 16, 8 and 0.
				PopFPUEntries(nUsedRegs, iScratchSize - 8);
				m_cpu.CodeClearStack(iScratchSize, true);
			}

			if (bExceptionInfo)
			{
				CleanupStackmarker();
			}

			// Whether to pop EDX is decided by asking again if it is in use, so the answer must
			// match the one given before the push.
			if (m_cpu.IsUsedReg(Register.EDX))
				m_cpu.CodePop(Register.EDX);

			if (m_bGenerateBreakpointMarkAfterExternalCall)
			{
				m_cpu.CodeNops(1);
			}

			if (label != null)
			{
				DefineLabel(label);
			}
		}
		
		/// <summary>
		/// Stores nEntries x87 values into ascending 8-byte slots starting at nOffset.
		/// PopFPUEntries reads from descending slots, so it must be given the last slot's offset.
		/// </summary>
		private void PushFPUEntries(int nEntries, int nOffset)
		{			
			DebugAssert (FPU, "Invalid FPU usage");
			
			for (int i = 0; i < nEntries; i++)
			{
				m_cpu.CodeStoreRelative (Register.NONE, Register.ESP, TypeClass.Real64, 
					nOffset,Register.NONE, 0, true);
					
				nOffset += 8;
			}
		}
		
		private void PopFPUEntries(int nEntries, int nOffset)
		{		
			DebugAssert (FPU, "Invalid FPU usage");
			
			for (int i = 0; i < nEntries; i++)
			{
				m_cpu.CodeLoadRelative (Register.NONE, Register.ESP, TypeClass.Real64, 
					nOffset, Register.NONE, 0);
					
				nOffset -= 8;
			}
		}



		#endregion

	}
}
