/*
 * Emits x86-64 code for memory access through a dereferenced pointer, single-bit access,
 * conditional jumps, short-circuit boolean operators and calls that run on an instance. Every
 * sub-expression is generated by bracketing Adapter.Generate with PushAttributes/PopAttributes.
 * The register or label the sub-expression left in TopOfStack is read before the pop, and the
 * result of the current node is written into TopOfStack after it. m_cpu emits the instructions and
 * owns register allocation, so each AllocateRegister here is matched by a FreeRegister or by
 * handing the register on through TopOfStack.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
	public partial class Codex86_64_V351320 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		#region Implementation of ICodegenerator3
	 
		/// <summary>
		/// Evaluates the base pointer into dsc and then emits a single access at dsc + index
		/// register + nOffset (+ nOffsetAdd). For an address request it returns a fresh register
		/// holding the effective address. A read loads the value, and a write stores the value
		/// already in TopOfStack. Set and Reset store only when the TopOfStack value is true. Every
		/// path returns true.
		/// </summary>
		public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			Register reg;
			int nOffsetAdd;
			// Produces the index register and an extra offset. Each exit path then calls
			// HandleIndexPostLoad with the same register: the address path at its early return,
			// all other paths at the end.
			HandleIndexPreLoad(indexinfo, am, out reg, out nOffsetAdd, true);
	 
			// The base is generated in its own frame, so the outer TopOfStack.Register is left
			// untouched. That register still holds the value to store for Write, Set and Reset.
			PushAttributes();
			Adapter.Generate(deref.Base);
			Register dsc = TopOfStack.Register;
			PopAttributes();
	 
			// Tested before the plain Read case. The address branch returns early with its own
			// register cleanup.
			if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
			{
				Register regAddress = m_cpu.AllocateRegister(false);
				m_cpu.CodeLoadAddress(dsc, reg, nOffset, regAddress, nOffsetAdd);
				// The address register replaces dsc as the result, so the base register can be
				// released at once.
				m_cpu.FreeRegister(dsc);
				HandleIndexPostLoad(indexinfo, reg);
				TopOfStack.Register = regAddress;
				return true;
			}
	 
			bool isReal = Adapter.IsReal(ctype.Class);
	 
			if (am.GetAccessMode(AccessModeFlags.Read))
			{
				// Without SSE2, reals travel on the x87 stack. The loaded value is pushed there
				// and TopOfStack.Register is not set.
				if (isReal && !bSSE2)
					m_cpu.CodeLoadFPU(ctype.Class, dsc, reg, nOffset, nOffsetAdd);
				else
				{
					// Real values get an XMM register here (AllocateRegister(true)). All other
					// types get a general register.
					TopOfStack.Register = m_cpu.AllocateRegister(isReal);
					m_cpu.CodeLoad(ctype.Class, dsc, reg, nOffset, TopOfStack.Register, nOffsetAdd);
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.Write)) 
			{
				if (isReal && !bSSE2)
				{
					// An x87 store takes its value from the FPU stack, so no register may be
					// pending in TopOfStack.
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class, dsc, reg, nOffset, nOffsetAdd, IsStatement());
				}
				else
					m_cpu.CodeStore(ctype.Class, dsc, reg, nOffset, TopOfStack.Register, nOffsetAdd);
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// A unique label per occurrence lets several Set/Reset accesses coexist in one
				// routine.
				string label = Adapter.MakeUniqueLabel("SETRESET_END"); 
				// Jumpc branches when the value is false, the same way GenerateConditionalJump
				// uses it for bJumpIfFalse. A false condition therefore skips the store and leaves
				// memory unchanged.
				m_cpu.CodeJump(Operator.Jumpc, ctype.Class, TopOfStack.Register, 0, label);
	 
				if( am.GetAccessMode(AccessModeFlags.Set) )
					m_cpu.CodeStore(ctype.Class, dsc, reg, nOffset, TopOfStack.Register, nOffsetAdd);
				else
				{
					// Reset writes the constant 0 through a temporary register. The register is
					// freed right after the store.
					Register nRegister = m_cpu.AllocateRegister(false); 
					m_cpu.CodeLoadConstant(0, nRegister, TypeClass.DWord);   
					m_cpu.CodeStore(ctype.Class, dsc, reg, nOffset, nRegister, nOffsetAdd);
	 				m_cpu.FreeRegister(nRegister);
			    }
	 			m_cpu.DefineLabel(label);  
			}
			else {
				Assert(false, "AccessMode not defined!");
			}

			HandleIndexPostLoad(indexinfo, reg);
			m_cpu.FreeRegister(dsc);
			return true; 
		}
		
		/// <summary>
		/// The first matching mode wins, checked in the order Set, Reset, Write, Read. For the
		/// store modes, the source bit value is the TopOfStack register captured before the
		/// variable is generated. The variable itself is always evaluated as an address.
		/// </summary>
		public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
		{
		    Access nFlags = Access.None;

			if (am.GetAccessMode(AccessModeFlags.Set))
				nFlags = Access.Set;
			else if (am.GetAccessMode(AccessModeFlags.Reset))
				nFlags = Access.Reset;
			else if (am.GetAccessMode(AccessModeFlags.Write))
				nFlags = Access.Write;
			else if (am.GetAccessMode(AccessModeFlags.Read))
				nFlags = Access.Read;
			else {
				Assert(false, "Bit access mode?");
			}

			// For Read this stays null until the address register is known. The read result then
			// reuses that register.
			Register registerResult=null; 
			
			if( nFlags == Access.Write || nFlags == Access.Set || nFlags == Access.Reset )
				registerResult = TopOfStack.Register;
			
			// Generate access to variable
			OverwriteAccessMode(varexp, AccessModeFlags.Read|AccessModeFlags.Address);
			PushAttributes();
			Adapter.Generate(varexp);
			Register dsc = TopOfStack.Register;
			PopAttributes();
			// A read overwrites the address register with the bit value, so dsc becomes the result
			// and must not be freed.
			if( nFlags == Access.Read )
				registerResult = dsc;
			//------------------------------------------
			//Apply bit access
			m_cpu.CodeBitAccess(registerResult, dsc, nFlags, nBitNr);
			
			// Only the store modes release the address register. In these modes the value register
			// stays as the result.
			if( nFlags == Access.Write || nFlags == Access.Set || nFlags == Access.Reset ) {
				m_cpu.FreeRegister(dsc);
			}
		
			TopOfStack.Register = registerResult;
		}
		#endregion

		#region Implementation of ICodegenerator
		// @@ ICodegenerator @@ functions as expected from the ElreVia API
		/// <summary>
		/// The displacement of the stack rel to %fp at the time of the codegen for the call expression generation
		/// </summary>
		public int StackDisplacement
		{ 
			get {
				// 16 = 8-byte saved frame pointer + 8-byte return address.
				return 16; // 64 bits fp + 64 bits return address 
			}
		}

		/// <summary>
		/// The displacement of the call parameters rel to the stack pointer %sp at the time
		/// of execution of the Call instruction
		/// </summary>
		public int ParameterDisplacement
		{ 
			get {
				return 0; // parameters at sp + 0
			}
		}

	    /// <summary>
	    /// Hands the target label and jump direction down to the condition's generator. That
	    /// generator may emit the jump itself; it signals this by clearing TopOfStack.Label, and
	    /// this method then does nothing more. Otherwise the method branches on the condition
	    /// register: Jump when it is true, Jumpc when it is false. It then frees the register.
	    /// </summary>
	    private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
		{
			PushAttributes(true, stLabel, bJumpIfFalse);
			Adapter.Generate(exprCond);
			Register dsc = TopOfStack.Register;
			string labelToDefine = TopOfStack.Label;
			PopAttributes();

			// A jump had not been possible (optimised off)
			if (labelToDefine == null)
				return;
			
			// The sub-expression may only keep or clear the label it was given, never substitute
			// another.
			Assert(labelToDefine == stLabel, "Label redefined");
			Assert(dsc != null, "Condition register not defined!");
			if (!bJumpIfFalse)
				m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, dsc, 0, stLabel);
			else
				m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, dsc, 0, stLabel);
			m_cpu.FreeRegister(dsc);
		}
	    
		/// <summary>
		/// Emits &amp;&amp; or || so that the right operand's code runs only when the left operand
		/// does not decide the result. Both operands and the result must be Bool or Bit.
		/// </summary>
		private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
		{
			// Test type
			TypeClass tclassSC = type.Class;
			TypeClass tclassOp0 = op.Operands[0].Type.DeRefType.Class;
			TypeClass tclassOp1 = op.Operands[1].Type.DeRefType.Class;

			if (
				(tclassSC != TypeClass.Bool && tclassSC != TypeClass.Bit) ||
				(tclassOp0 != TypeClass.Bool && tclassOp0 != TypeClass.Bit) ||
				(tclassOp1 != TypeClass.Bool && tclassOp1 != TypeClass.Bit)
				) {
				Assert(false, "Invalid type for short-circuit evaluation");
				return;
			}

			Operator nOp = op.Code;
			switch (nOp)
			{
				case (Operator.ShortAnd):
				{
					// Evaluate left operand
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register r1 = TopOfStack.Register; // TOS should contain register
					PopAttributes();
					// Read after PopAttributes, so it comes from the enclosing frame. It is set
					// when a caller such as GenerateConditionalJump wants pure control flow
					// instead of a value.
					bool bAllowOptimizedJump = TopOfStack.OptimizeJump;

					// If left is false jump outside
					string szLabel1 = Adapter.MakeUniqueLabel("ShortCircuit");

					// Trace with JumpIfFalse: a false left operand jumps straight to the caller's
					// target. Trace without it (jump-if-true): a false left operand skips to
					// szLabel1, past the jump emitted for the right operand.
					if( bAllowOptimizedJump )
					{		// optimised code line
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
						{
							m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, r1, 0, TopOfStack.Label);
						}
						else
						{
							m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, r1, 0, szLabel1);
						}
					}
					else
					{
						// Value mode: r1 already holds false when the jump is taken, so it serves
						// directly as the result at szLabel1.
						m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, r1, 0, szLabel1);
					}
					// Generate right operand
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register r2 = TopOfStack.Register;
					PopAttributes();
					if( bAllowOptimizedJump )
					{		// optimised code line
						// Continuing the trace: with JumpIfFalse, a false right operand also jumps
						// to the target, and true && true falls through. Without it, a true right
						// operand jumps to the target, and szLabel1 is the fall-through for false.
						if (TopOfStack.JumpIfFalse)
						{
							m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, r2, 0, TopOfStack.Label);
						}
						else
						{
							m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, r2, 0, TopOfStack.Label);
							m_cpu.DefineLabel(szLabel1);
						}
						// Clearing the label tells GenerateConditionalJump that the jump has
						// already been emitted. Both operand registers are then released.
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(r1);
						m_cpu.FreeRegister(r2);
					}
					else
					{
						// Move expression result into place holder
						m_cpu.CodeMove(r2, r1, TypeClass.Bool);
						m_cpu.DefineLabel(szLabel1);
						m_cpu.FreeRegister(r2);
						TopOfStack.Register = r1;
					}
					break;
				}
				case (Operator.ShortOr):
				{
					// Evaluate left operand
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register r1 = TopOfStack.Register; // TOS should contain register
					PopAttributes();
					// Same scheme as ShortAnd, with the test inverted: a true left operand decides
					// the result.
					bool bAllowOptimizedJump = TopOfStack.OptimizeJump;

					// If left is true jump outside
					string szLabel1 = Adapter.MakeUniqueLabel("ShortCircuit");
					if( bAllowOptimizedJump )
					{
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
						{
							// With JumpIfFalse, a true left operand skips past the right operand's
							// test to szLabel1. Without it, a true left operand jumps straight to
							// the caller's target.
							m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, r1, 0, szLabel1);
						}
						else
						{
							m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, r1, 0, TopOfStack.Label);
						}
					}
					else
					{
						m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, r1, 0, szLabel1);
					}
					// Generate right operand
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register r2 = TopOfStack.Register;
					PopAttributes();
					if( bAllowOptimizedJump )
					{
						if (TopOfStack.JumpIfFalse)
						{
							// Continuing the trace: with JumpIfFalse, only a false right operand
							// reaches the target. Without it, a true right operand does, and false
							// || false falls through.
							m_cpu.CodeJump(Operator.Jumpc, TypeClass.Bool, r2, 0, TopOfStack.Label);
							m_cpu.DefineLabel(szLabel1);
						}
						else
						{
							m_cpu.CodeJump(Operator.Jump, TypeClass.Bool, r2, 0, TopOfStack.Label);
						}

						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(r1);
						m_cpu.FreeRegister(r2);
					}
					else
					{
						// Move expression result into place holder
						m_cpu.CodeMove(r2, r1, TypeClass.Bool);
						m_cpu.DefineLabel(szLabel1);
						m_cpu.FreeRegister(r2);
						TopOfStack.Register = r1;
					}
	                break;
				}
				default:
				{
					Assert(false, "Invalid operator for short-circuit evaluation");
					break;
				}
			}
		}
		#endregion

		#region Helper

		/// <summary>
		/// Releases any register a sub-expression left behind when its value is not needed.
		/// Clearing the slot avoids a second free.
		/// </summary>
		private void FreeLeftOverRegister()
		{
			if (TopOfStack.Register != null)
			{
				m_cpu.FreeRegister(TopOfStack.Register);
				TopOfStack.Register = null;
			}
		}

		/// <summary>
		/// Adds a comment to the code
		/// </summary>
		/// <param name="stComment">Comment to add</param>
		private void AppendComment(string stComment)
		{
			// Surrounding whitespace is trimmed before the text reaches the emitted code.
			m_cpu.AppendComment(stComment.Trim());
		}
		#endregion

		#region ICodegenerator

		/// <summary>
		/// Generates access to a call instance expression
		/// </summary>
		/// <param name="callinstexp"></param>
		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			// For a write, the instance value already sits in TopOfStack.Register, and that
			// register becomes the instance's recorded location. GenerateCall2 reads it back from
			// the same location after generating the instance assignment.
			if (callinstexp.WriteAccess)
			{
				// register not allocated, use Top of stack
	            // (first expression in call, e.g. F_TRIG(inst....)).
				Assert(TopOfStack.Register != null, "No register allocated");
				callinstexp.IntermediateValueLocation.ValueLocation = TopOfStack.Register;
			}
			else
			{
				// Allocate a register and return it
				Register reg = m_cpu.AllocateRegister(false);
				// For a read, the stored instance pointer is copied into a new register. The copy
				// lets the caller free its result without touching the recorded location.
				m_cpu.CodeMove((Register)callinstexp.IntermediateValueLocation.ValueLocation, reg, TypeClass.Pointer);
				m_cpu.Assert(TopOfStack.Register == null, "Register already allocated");
				TopOfStack.Register = reg;
			}
		}
		#endregion
	 
		#region ICodegenerator4 implementation
		/// <summary>
		/// Generates code for calls.
		/// </summary>
		/// <param name="call"></param>
		/// <param name="signToCall"></param>
		/// <param name="calltype"></param>
		/// <param name="expCallTarget"></param>
		/// <param name="expInstanceAssignment"></param>
		public void GenerateCall2(ICallExpression call,	ISignature  signToCall,	KindOfCall calltype, IExpression expCallTarget,	IAssignmentExpression expInstanceAssignment)
		{
			// No instance access, expression does not have instance assignment, use default 
			// or an internal function e.g. MemCmp has an instance-assignment but no instance
			if( expInstanceAssignment == null || calltype == KindOfCall.NO_CALL)
			{	
				// Without an instance assignment, or when calltype is NO_CALL, the plain
				// GenerateCall path handles everything.
				GenerateCall(call, signToCall, calltype, expCallTarget);
				return;
			}
			
			// If disassembly assign comment 
			if (m_bDisassemble)
			{
			    string stComment = call.ToString();
				AppendComment(stComment);
			}

			// Condition to handle?
			string szEndLabel = null;
			if( call.Condition != null )
			{
				szEndLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.ConditionalCall));
				// When the condition is false, execution jumps to szEndLabel. That label is
				// defined at the very end, so the whole call, including the instance evaluation,
				// is skipped.
				GenerateConditionalJump(call.Condition, szEndLabel, true);
			}
			
			// Determine call mechanism
			bool bStdcall	= signToCall.GetFlag(SignatureFlag.StdCall); // Calling convention stdcall (callee restores stack (x64: ELFABI calling convention)
			bool bGenerateExceptionInfo = GenerateExceptionInfo(signToCall);
			bool bSCodecall	= CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall);

	        // && binds tighter than ||. The lock applies to external-style calls from V351060 up
	        // to (not including) V351100, and to every call from V351120 on. The unlock below
	        // repeats the same test so the two stay paired.
	        if ( bSCodecall && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
				m_cpu.LockCPPParameterRegister();

			//  int8_t* parameter (occupy the first integer parameter register with this pointer) 
			PushAttributes();
			Adapter.Generate(expInstanceAssignment);
			// The instance assignment's left side is a call-instance expression. Generating it in
			// write mode records the instance register in its location, as
			// GenerateCallInstanceAccess does.
			Register regInstance = (Register)((expInstanceAssignment.LValue as ICallInstanceExpression).IntermediateValueLocation.ValueLocation);
			PopAttributes();

			if( bSCodecall && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
				m_cpu.UnlockCPPParameterRegister();

			switch (calltype)
			{	
				case KindOfCall.AUTO_CALL:	// fallthrough
				case KindOfCall.EXTENDED_CALL: // fallthrough
				case KindOfCall.REGULAR_CALL:	// standard instance call with active instance
				{
					// If call of external function
					if (bSCodecall)
					{
						Register registerExtra = null;
	                    if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
							registerExtra = regInstance;

						GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, registerExtra);
					}

					//If call of internal function
					else
					{
	                    List<Register> arrayPushed = null;
	                    // arrayPushed stays null below compiler 3.5.7.30. Later FinishCall calls
	                    // on the older path check for null before using it.
	                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
							arrayPushed = m_cpu.PrepareCall(bStdcall);
						
						// Stack layout: [0, Size) holds the arguments and outputs, followed by one
						// 8-byte save slot per live XMM register or x87 entry. Example: Size 24
						// with 2 live XMM registers gives 40 bytes, with saves at offsets 24 and
						// 32.
						int size = signToCall.Size;					// Size of arguments
						
						int srcount;
	                    if (bSSE2)
							srcount = m_cpu.RegMan.UsedXMMRegisterCount;
	                    else
	                        srcount = m_cpu.FPUEntries;

	                    int scratchSize = 0;
	                    if (srcount > 0)
	                    {
	                        scratchSize = srcount*8;
	                        size += scratchSize;
	                    }

						// Make place for auto variables
						m_cpu.CodeAllocateStack(size);
					    // Tracks the scratch bytes as extra stack depth. The call to
					    // RecordCodeGenStack(-scratchSize) after the restore undoes this.
					    m_cpu.RecordCodeGenStack(scratchSize);
						int offset = signToCall.Size;

						if (bSSE2)
						{
							foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
							{
								if (xmmreg.Used)
								{
									m_cpu.CodeStore(TypeClass.LReal, m_cpu.StackPointer, null, offset, xmmreg, -1);
									offset += 8;
								}
							}
						}
						else
						{
							for (int i=0; i<srcount; i++)
							{
								// Each store pops the FPU top. The first slot therefore holds the
								// top value, and the stack is empty before the call.
								m_cpu.CodeStoreFPU(TypeClass.LReal, m_cpu.StackPointer, null, offset, -1, true);
								offset += 8;
							}
						}

						// Generate inputs parameters into that area
						for (int i=0; i<call.InputAssigns.Length; i++)
						{
							// Each input assignment writes into the argument area. Any register it
							// leaves over is freed immediately.
							PushAttributes(true);
							Adapter.Generate(call.InputAssigns[i]);
							FreeLeftOverRegister();
							PopAttributes();
						}

						// Now generate the target function
						PushAttributes();
						Adapter.Generate(expCallTarget);
						Register dsc = TopOfStack.Register;
						PopAttributes();

	                    // Only ICallExpression4 carries the data for a breakpoint placed before
	                    // the call.
	                    if (call is ICallExpression4)
	                        m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);
	                        
						// Call function 
						m_cpu.CodeCall(dsc, bStdcall, bGenerateExceptionInfo);
					    m_cpu.DefineBreakpoint(call);
						m_cpu.FreeRegister(dsc);

						// Restore scratch registers
						if (srcount>0)
						{
							if (bSSE2)
							{
								offset = signToCall.Size;
								// The callee must not change which XMM registers are marked used.
								// Otherwise the offsets would not match the save order.
								Assert(srcount == m_cpu.RegMan.UsedXMMRegisterCount, "SSE register not OK");
								foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
								{
									if (xmmreg.Used)
									{
										m_cpu.CodeLoad(TypeClass.LReal, m_cpu.StackPointer, null, offset, xmmreg, -1);
										offset += 8;
									}
								}
							}
							else
							{
								// x87 values are reloaded from the last slot downward, so the
								// stack is rebuilt in its original order. Example: size 40 gives
								// loads from offsets 32 and then 24.
								offset = size-8;
								for (int i=0; i<srcount; i++)
								{
									m_cpu.CodeLoadFPU(TypeClass.LReal, m_cpu.StackPointer, null, offset, -1);
									offset -= 8;
								}
							}
	                        m_cpu.RecordCodeGenStack(-scratchSize);
						}

	                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0) && signToCall.Outputs.Length == 0)
	                    {
					        m_cpu.CodeFreeStack(size);
							m_cpu.FinishCall(arrayPushed);
	 				    }

						// Fetch output parameter from that area
						for (int i=0; i<call.OutputAssigns.Length; i++)
						{
							PushAttributes(true);
							Adapter.Generate(call.OutputAssigns[i]);
							FreeLeftOverRegister();
							PopAttributes();
						}

					    Register registerResult = null;
						if (signToCall.Outputs.Length >= 1)
						{
							IVariable variable = signToCall.Outputs[0];

							TypeClass tclass = variable.CompiledType.DeRefType.Class;
							// Non-scalar types that behave like scalars are fetched as one word:
							// LWord from V35340 on, DWord before.
							if (!Adapter.IsScalar(variable.CompiledType.Class) && Adapter.IsLikeScalar(variable.CompiledType))
							{
	                            if (bVersionGreaterEqualV35340)
									tclass = TypeClass.LWord;
	                            else
	                                tclass = TypeClass.DWord;
							}
							if (bVersionGreaterEqualV35340 && variable.CompiledType.Class == TypeClass.Reference)
								tclass = TypeClass.Reference;

	                        // Non-scalar results are copied from the argument area into this
	                        // call's scratch area below the frame pointer, at -(m_nScratchOffset +
	                        // call ScratchOffset). The result register then holds the copy's
	                        // address.
	                        if (!Adapter.IsScalar(tclass))
							{
								registerResult = m_cpu.AllocateRegister(false);
								Register regPointer = m_cpu.AllocateRegister(false);
								m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, variable.DataLocation.Offset, regPointer, -1);
								m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset+((IExpression)call).ScratchOffset), registerResult, -1); 

								// The copy length is taken from the size of the type reached by
								// dereferencing the output's type twice.
								uint nSize = (uint)(variable.CompiledType.DeRefType.DeRefType.Size(Scope));
								m_cpu.CodeMemcopy(regPointer, registerResult, nSize, tclass);
								m_cpu.FreeRegister(regPointer);
							}
							// SSe registers here are not freed
							else 
							{
								int offsetOutput = variable.DataLocation.Offset;

								if (UseSSE(tclass))
								{ 
									registerResult = m_cpu.AllocateRegister(true);
									m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offsetOutput, registerResult, -1);
								}
								else if (Adapter.IsReal(variable.CompiledType.Class))
								{
									// Result is now in fpu register
									m_cpu.CodeLoadFPU(tclass, m_cpu.StackPointer, null, offsetOutput, -1);
								}
								else
								{
									// No FPU values
									registerResult = m_cpu.AllocateRegister(false);
	                                if (variable.CompiledType.Class == TypeClass.Reference)
										m_cpu.CodeLoad(TypeClass.LWord, m_cpu.StackPointer, null, offsetOutput, registerResult, -1);
									else
									m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offsetOutput, registerResult, -1);
								}
							}
							TopOfStack.Register = registerResult;
						}

	                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
						{
							if (signToCall.Outputs.Length >= 1)
							{
								m_cpu.CodeFreeStack(size);
								m_cpu.FinishCall(arrayPushed);
							}
						}
						else
						{
							// Only needed to free the reserved area (for the internal call)
							m_cpu.CodeFreeStack(size);
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
							{
								if (arrayPushed!=null)
								m_cpu.FinishCall(arrayPushed);
							}
						}

					}
					break;
				}
				default:
					break;
			}

			// Released on every call kind, including those that emit no call here.
			m_cpu.FreeRegister(regInstance); // Free again
	        // prevent stepping on internal functions but output Nops if compatible for V2.4 breakpoints

			if (bStdcall && m_bGenerateBreakpointMarkAfterExternalCall)
				m_cpu.AppendNops(1);

			if (szEndLabel != null)
				m_cpu.DefineLabel(szEndLabel);
		}
		#endregion ICodegenerator4 implementation
	}
}
