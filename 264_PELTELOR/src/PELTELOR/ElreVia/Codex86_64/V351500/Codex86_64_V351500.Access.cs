/*
 * Emits x86-64 access code for instance members, dereferenced memory and single bits, plus
 * conditional jumps and short-circuit AND/OR. Values pass between generators through
 * TopOfStack.Register: a value to store is expected there on entry, and a loaded value, address or
 * boolean is left there on exit. Each nested expression is generated between PushAttributes and
 * PopAttributes, and its register is read before the frame is popped. Index registers are set up
 * by HandleIndexPreLoad and released by HandleIndexPostLoad around each memory access. Temporary
 * registers are returned to m_cpu once they have been consumed.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Spy;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
	public partial class Codex86_64_V351500 : IX8664Codegenerator
	{
		#region Generation of "low-level"-Access - Generate subroutine codeldescription
		/// <summary>
		/// Addresses memory at nOffset from the CPU's instance pointer, plus regIndex scaled by
		/// nMult when indexed. Address mode leaves the computed address in a new register. Read
		/// leaves the value in a register, or on the FPU for reals without SSE2. Write stores
		/// TopOfStack.Register. Set/Reset store only when the condition value allows it.
		/// </summary>
		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			Register regIndex = null;
			int nMult = 0;
			// regIndex and nMult are used in every addressing form below and must be released by
			// HandleIndexPostLoad after the access.
			HandleIndexPreLoad (indexinfo, am, out regIndex, out nMult, false);
			
			Register regInstance = m_cpu.InstancePointer;
			bool issReal = Adapter.IsReal(ctype.Class);
            if (am.GetAccessMode(AccessModeFlags.Address))
            {
                Register regResult = m_cpu.AllocateRegister(false, false);
                m_cpu.CodeLoadAddress(regInstance, regIndex, nOffset, regResult, nMult);
                TopOfStack.Register = regResult;
            }
            else if (am.GetAccessMode(AccessModeFlags.Read))
            {
                // Without SSE2, reals go through the x87 FPU instead of a register, so no result
                // register is placed on TopOfStack.
                if (issReal && !bSSE2)
                {
                    m_cpu.CodeLoadFPU(ctype.Class, regInstance, regIndex, nOffset, nMult);
                }
                else if (ctype.Class == TypeClass.Vec)
                {
                    // Vec values need their own load/store helpers rather than the scalar
                    // CodeLoad/CodeStore path.
                    TopOfStack.Register = LoadVec(ctype, regInstance, regIndex, nOffset, nMult);
                }
                else
                {
                    Register regResult = m_cpu.AllocateRegister(issReal, false);
                    m_cpu.CodeLoad(ctype.Class, regInstance, regIndex, nOffset, regResult, nMult);
                    TopOfStack.Register = regResult;
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (issReal && !bSSE2)
                {
                    // On the FPU path the stored value comes from the FPU, so no general register
                    // may still be held in the frame.
                    Assert(TopOfStack.Register == null, "Invalid register usage");
                    m_cpu.CodeStoreFPU(ctype.Class, regInstance, regIndex, nOffset, nMult, IsStatement());
                }
                else if (ctype.Class == TypeClass.Vec)
                {
                    StoreVec(ctype, regInstance, regIndex, nOffset, nMult, TopOfStack.Register);
                }
                else
                {
                    m_cpu.CodeStore(ctype.Class, regInstance, regIndex, nOffset, TopOfStack.Register, nMult);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
            {
                // Per the jump comments in GenerateConditionalJump, JmpCond jumps when the value
                // is false. A false condition therefore skips straight to endlabel and leaves
                // memory unchanged.
                TypeClass type = ctype.Class;
                string endlabel = Adapter.MakeUniqueLabel("SETRESET_END");
                m_cpu.CodeJump(Operator.JmpCond, type, TopOfStack.Register, 0, endlabel);

                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    // Set stores the condition value itself, which is known to be true on this
                    // path.
                    m_cpu.CodeStore(type, regInstance, regIndex, nOffset, TopOfStack.Register, nMult);
                }
                else
                {
                    // Reset writes zero from a temporary register loaded as a Byte constant, with
                    // the store width taken from type. The temporary is freed at once.
                    Register regConstZero = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadConstant(0, regConstZero, TypeClass.Byte);
                    m_cpu.CodeStore(type, regInstance, regIndex, nOffset, regConstZero, nMult);
                    m_cpu.FreeRegister(regConstZero);
                }

                m_cpu.DefineLabel(endlabel);
            }
            else
            {
                Assert(false, "AccessMode not defined!");
            }

            HandleIndexPostLoad(indexinfo, regIndex);
			return true;
		}
		
		
		/// <summary>
		/// Does the same as GenerateInstanceAccess, but the base address comes from generating
		/// deref.Base instead of the instance pointer. Vec values get no special handling here.
		/// regRef belongs to this method and is freed on every path.
		/// </summary>
		public bool Generate( IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			// there may be memory access -> no optimized jump here
			Register regIndex = null;
			int nMult = 0;
			HandleIndexPreLoad (indexinfo, am, out regIndex, out nMult, true);


			PushAttributes();
			// The base is generated in its own attribute frame, so its address register must be
			// taken from TopOfStack before PopAttributes restores the outer frame.
			Adapter.Generate(deref.Base);						// push address of the destination object
			Register regRef = TopOfStack.Register;
			
			PopAttributes();
			// Nur für DerefAdresszugriff und Variable in Schnittstelle: array [] of any
			if (am.GetAccessMode(AccessModeFlags.Address))
			{
				Register regResult = m_cpu.AllocateRegister(false, false);
				m_cpu.CodeLoadAddress(regRef, regIndex, nOffset, regResult, nMult);
				// The address path returns early, so it releases regRef and the index itself
				// instead of reaching the common cleanup at the end.
				m_cpu.FreeRegister(regRef);
				HandleIndexPostLoad(indexinfo, regIndex);
				TopOfStack.Register = regResult;
				return true;
			}
			
            bool issReal = Adapter.IsReal(ctype.Class);

            if (am.GetAccessMode(AccessModeFlags.Read))
            {
                if (issReal && !bSSE2)
                {
                    m_cpu.CodeLoadFPU(ctype.Class, regRef, regIndex, nOffset, nMult);
                }
                else
                {
                    TopOfStack.Register = m_cpu.AllocateRegister(issReal, false);
                    m_cpu.CodeLoad(ctype.Class, regRef, regIndex, nOffset, TopOfStack.Register, nMult);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Write))
            {
                if (issReal && !bSSE2)
                {
                    Assert(TopOfStack.Register == null, "Invalid register usage");
                    m_cpu.CodeStoreFPU(ctype.Class, regRef, regIndex, nOffset, nMult, IsStatement());
                }
                else
                {
                    m_cpu.CodeStore(ctype.Class, regRef, regIndex, nOffset, TopOfStack.Register, nMult);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
            {

                TypeClass type = ctype.Class;
                string endlabel = Adapter.MakeUniqueLabel("SETRESET_END");
                m_cpu.CodeJump(Operator.JmpCond, type, TopOfStack.Register, 0, endlabel);

                if (am.GetAccessMode(AccessModeFlags.Set))
                {
                    m_cpu.CodeStore(type, regRef, regIndex, nOffset, TopOfStack.Register, nMult);

                }
                else
                {
                    Register regConstZero = m_cpu.AllocateRegister(false, false);
                    m_cpu.CodeLoadConstant(0, regConstZero, TypeClass.Byte);
                    m_cpu.CodeStore(type, regRef, regIndex, nOffset, regConstZero, nMult);
                    m_cpu.FreeRegister(regConstZero);
                }

                m_cpu.DefineLabel(endlabel);
            }
            else
            {
                Assert(false, "AccessMode not defined!");
            }

            HandleIndexPostLoad(indexinfo, regIndex);
			// regRef is freed only after the index cleanup, once no emitted instruction still
			// needs the base address.
			m_cpu.FreeRegister(regRef);
			
			return true;
		}
		/// <summary>
		/// Selects one bit operation by priority Set, Reset, Write, Read, so a mode with several
		/// flags takes the first match. varexp is generated as an address and CodeBitAccess then
		/// works on bit nBitNr at that address.
		/// </summary>
		public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
		{
			Access acBit = Access.None;
			if (am.GetAccessMode(AccessModeFlags.Set))
				acBit = Access.Set;
			else if (am.GetAccessMode(AccessModeFlags.Reset))
				acBit = Access.Reset;
			else if (am.GetAccessMode(AccessModeFlags.Write))
				acBit = Access.Write;
			else if (am.GetAccessMode(AccessModeFlags.Read))
				acBit = Access.Read;
			else
				Assert(false, "Bit access mode?");

			// For the storing modes, the value to store must be captured from TopOfStack before
			// varexp is generated in a nested frame.
			Register regResult = null;
			// preload result!
			if (acBit == Access.Write || acBit == Access.Set || acBit == Access.Reset)
				regResult = TopOfStack.Register;

			// Forcing Address mode makes regRef hold a location rather than the loaded value, as
			// CodeBitAccess requires.
			OverwriteAccessMode(varexp, AccessModeFlags.Address);
			PushAttributes();
			// Und jetzt den Ausdruck generieren...
			Adapter.Generate(varexp);
			Register regRef = TopOfStack.Register;
			PopAttributes();
			// result not loaded, load Bit
			if (acBit == Access.Read)
				regResult = regRef;
			
			// For Read, regResult and regRef are the same register, so the loaded bit replaces the
			// address. That is why regRef is freed only for the storing modes below.
			m_cpu.CodeBitAccess(regResult, regRef, acBit, nBitNr);

			if (acBit == Access.Write || acBit == Access.Set || acBit == Access.Reset)
				m_cpu.FreeRegister(regRef);
			TopOfStack.Register = regResult;		// Bit value or TRUE if successful
		}
		#endregion

		#region helperfunctions
		/// <summary>
		/// Fixed constants for this generator; neither property computes anything.
		/// </summary>
		public int StackDisplacement
		{
			get
			{
				return 16;
			}
		}
		
		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}


		/// <summary>
		/// Generates exprCond with the target label and direction in its frame, so the inner
		/// generator may emit the jumps itself. If it does, it clears the frame's Label and nothing
		/// is left to do here. Otherwise it leaves a boolean register, and one conditional jump is
		/// emitted.
		/// </summary>
		private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
		{
			PushAttributes(true, stLabel, bJumpIfFalse);
			Adapter.Generate(exprCond);
			Register regCond = TopOfStack.Register;
			string joinlabel = TopOfStack.Label;
			PopAttributes();

			if (joinlabel == null)
				// we already jumped to the label!
				return;

			// no open jump from inner context
			Assert(joinlabel == stLabel, "Label redefined");
			Assert(regCond != null, "Condition register not defined!");

			// JmpCondN is the jump-if-true form and JmpCond the jump-if-false form, matching
			// bJumpIfFalse.
			if (!bJumpIfFalse)
			{
				// jump to label if TRUE
				m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, regCond, 0, stLabel);
			}
			else
			{
				// jump to label if FALSE
				m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, regCond, 0, stLabel);
			}
			m_cpu.FreeRegister(regCond);
		}


        // AND -> OR
		private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
		{
			// The result and both operands must be Bool or BitStr; any other type is asserted and
			// no code is emitted.
			if ( ( type.Class != TypeClass.Bool &&type.Class != TypeClass.BitStr) 
                || (op.Operands[0].Type.DeRefType.Class != TypeClass.Bool && op.Operands[0].Type.DeRefType.Class != TypeClass.BitStr)
                || (op.Operands[1].Type.DeRefType.Class != TypeClass.Bool && op.Operands[1].Type.DeRefType.Class != TypeClass.BitStr))
			{
				Assert(false, "Invalid type for short-circuit evaluation");
				return;
			}

			switch(op.Code)
			{
				case Operator.ShortCircuitAnd:
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register resultreg = TopOfStack.Register;
					
					PopAttributes();
    				// OptimizeJump is read from the caller's frame after the pop. It tells whether
    				// the caller wants direct jumps to its Label instead of a value in a register.
    				bool bOptJump = TopOfStack.OptimizeJump;

					string labelendand = Adapter.MakeUniqueLabel("ShortCircuit");

					if (bOptJump)
					{
						// we can handle with conditional jumps
						Assert(TopOfStack.Label != null, "Label not known");
						// Example with JumpIfFalse and label L: a false operand 1 jumps to L, and
						// a false operand 2 jumps to L; otherwise control falls through. With
						// jump-if-true, a false operand 1 skips to labelendand, a true operand 2
						// jumps to L, and labelendand is defined after that.
						if (TopOfStack.JumpIfFalse)
							// jump to then immediately if 'false'
							m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, resultreg, 0, TopOfStack.Label);
						else
							// jump to end label immediately if 'false'
							m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, resultreg, 0, labelendand);
					}
					else
					{
						// coercion expected, push final jump to end label
						m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, resultreg, 0, labelendand);
					}
			
					// push operand 2 result
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register operandreg2 = TopOfStack.Register;

					PopAttributes();
					
					if (bOptJump)
					{
						// handle conditional jump at end of second part
						if (TopOfStack.JumpIfFalse)
							// jump to then immediately if 'false'
							m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, operandreg2, 0, TopOfStack.Label);
						else
						{
							// jump to then immediately if 'true'
							m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, operandreg2, 0, TopOfStack.Label);
							// fall through jump: add end label
							m_cpu.DefineLabel(labelendand);
						}
						// Clearing Register and Label tells GenerateConditionalJump that the jumps
						// are already emitted, so it returns without adding another.
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(resultreg);
						m_cpu.FreeRegister(operandreg2);
					}
					else
					{
						// set result register value to result of right operand
						m_cpu.CodeMove(operandreg2, resultreg, TypeClass.Bool);
						m_cpu.DefineLabel(labelendand);
						m_cpu.FreeRegister(operandreg2);
						TopOfStack.Register = resultreg;
					}
					break;
					
				// Mirrors AND. A true operand 1 decides the result, so it jumps to L in
				// jump-if-true mode, or past the second operand to labelendor.
				case Operator.ShortCircuitOr:
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register resultor = TopOfStack.Register;
					
					PopAttributes();
    				bool bOptJump2 = TopOfStack.OptimizeJump;

					string labelendor = Adapter.MakeUniqueLabel("ShortCircuit");

					if (bOptJump2)
					{
						// we can handle with conditional jumps
						Assert(TopOfStack.Label != null, "Label not known");
						if (TopOfStack.JumpIfFalse)
							// jump to end label immediately if 'TRUE'
							m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, resultor, 0, labelendor);

						else
							// jump to then immediately if 'true'
							m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, resultor, 0, TopOfStack.Label);

					}
					else
					{
						// coercion expected, push final jump to end label
						m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, resultor, 0, labelendor);
					}		
			
					// push operand 2 result
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register operandor2 = TopOfStack.Register;

					PopAttributes();
					
					if (bOptJump2)
					{
						// handle conditional jump at end of second part - same to case above!
						if (TopOfStack.JumpIfFalse)
						{
							// jump to then immediately if 'false'
							m_cpu.CodeJump(Operator.JmpCond, TypeClass.Bool, operandor2, 0, TopOfStack.Label);
							// fall through jump: add end label
							m_cpu.DefineLabel(labelendor);
						}
						else
							// jump to then immediately if 'true'
							m_cpu.CodeJump(Operator.JmpCondN, TypeClass.Bool, operandor2, 0, TopOfStack.Label);


						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.FreeRegister(resultor);
						m_cpu.FreeRegister(operandor2);
					}
					else
					{
						// set result register value to result of right operand
						m_cpu.CodeMove(operandor2, resultor, TypeClass.Bool);
						m_cpu.DefineLabel(labelendor);
						m_cpu.FreeRegister(operandor2);
						TopOfStack.Register = resultor;
					}		
					break;
				
				default:
					Assert(false, "Invalid operator for short-circuit evaluation");
					break;

			}
		}

		// free register if not coerced away
		private void FreeLeftOverRegister()
		{
			// Frees the register and its partners so a value nobody consumed does not keep
			// registers allocated.
			if (TopOfStack.Register != null)
			{
				m_cpu.FreeRegisterAndPartners(TopOfStack.Register);
				TopOfStack.Register = null;
			}
		}

		private void AppendComment(String stComment)
		{
			// The comment is trimmed before it is added to the output.
			m_cpu.AppendComment(stComment.Trim());
		}
		#endregion	

		/// <summary>
		/// On write access, the register already on TopOfStack becomes the intermediate value
		/// location. On read, that stored location is cast to Register and copied into a fresh
		/// pointer register. Reads therefore rely on ValueLocation holding a Register, as the write
		/// branch stores.
		/// </summary>
		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			// using IME instance in expression!

			// by definition is returned as address in any case
			if (callinstexp.WriteAccess)
			{
				Assert(TopOfStack.Register != null, "No register allocated");
				callinstexp.IntermediateValueLocation.ValueLocation =  TopOfStack.Register;

			}
			else
			{
				// load instance
				Register regAdr = m_cpu.AllocateRegister(false, false);
				m_cpu.CodeMove((Register)callinstexp.IntermediateValueLocation.ValueLocation, regAdr, TypeClass.POINTER);
				// The frame must not hold a register yet; otherwise the new address would replace
				// it and the old register would never be freed.
				m_cpu.Assert(TopOfStack.Register == null, "Register already allocated");
				TopOfStack.Register = regAdr;
			}
		}		
		
	}
}
