/*
 * Emits x86-64 code for reading, writing, setting, resetting or taking the address of variables,
 * instance fields, dereferenced pointers and single bits. It also emits conditional jumps and
 * short-circuit AND/OR, and saves and restores floating-point registers around calls.
 * Sub-expressions are generated through Adapter.Generate between PushAttributes and PopAttributes,
 * and results are passed back through TopOfStack.Register or TopOfStack.Label. Registers come from
 * m_cpu.AllocateRegister and must be released exactly once by whichever method ends up holding
 * them. Each indexed access brackets its code with HandleIndexPreLoad and HandleIndexPostLoad, and
 * the two floating-point helpers must be called as a pair with the same signToCallSize.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.CommandLine;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Blocks;
using PELTELOR.ElreVia.Core.Resource;
using PELTELOR.ElreVia.Core.Realization;
using PELTELOR.ElreVia.ErrorManagement;
using PELTELOR.ElreVia.Core.Target;
using PELTELOR.ElreVia.Core.Diagnosis;
using PELTELOR.ElreVia.Core.ProjectArchive;
using PELTELOR.ElreVia.Core.Compiler;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	#region Code generator

	public partial class Codex86_64_V351400
	: IX8664Codegenerator,
		ICodegenerator11,
		ICodegenerator10,
		ICodegenerator9,
		ICodegenerator8,
		ICodegenerator7,
		ICodegenerator6,
		ICodegenerator5,
		ICodegenerator4,
		ICodegenerator3,
		ICodegenerator2,
		ICodegenerator,
		IDisassembler2,
		IDisassembler,
		ISubroutineCodegenerator
	{
		#region ICodegenerator members

//VARIABLES
		//--------------------------------------------------------------------------------
		// Generate a code address to a variable
		//--------------------------------------------------------------------------------
		public void GenerateVarRelative
		(
			IVariableExpression	varexp,
			int					nOffset,
			IIndexInfo			indexinfo,
			ICompiledType		ctype,
			int					nTypeSize,
			IAccessMode			am,
			bool				bMisaligned
		)
		{
			// These are filled by HandleIndexPreLoad through out parameters; regIndex and scaling
			// are then passed unchanged to every addressing call below.
			Register regIndex = null;
			int scaling = 0;

			bool bFPType = Adapter.IsReal(ctype.Class);
			TypeClass typeclass = ctype.Class;

			// Frame-relative addressing is the default; the Stack access flag switches the base to
			// the stack pointer.
			Register ptrReg = m_cpu.FramePointer;	// consider FramePointer as default base

			// This passes false as the last argument, where the pointer-dereference variant
			// further down passes true.
			HandleIndexPreLoad(indexinfo, am, out regIndex, out scaling, false);

			if (am.GetAccessMode(AccessModeFlags.Stack)) {
				ptrReg = m_cpu.StackPointer;
			}

			// Read is tested before Write and Set/Reset, so a mode carrying several flags takes
			// the first matching branch.
			if (am.GetAccessMode(AccessModeFlags.Read)) {
				if (am.GetAccessMode(AccessModeFlags.Address)) {
					// For an address read, the effective address is computed into a fresh
					// register, which becomes the result on TopOfStack and is owned by the caller.
					TopOfStack.Register = m_cpu.AllocateRegister();
					m_cpu.CodeLoadAddress(ptrReg, regIndex, nOffset, TopOfStack.Register, scaling);
				} else {
					GenerateVarBase(true, ctype, ptrReg, regIndex, nOffset, scaling);
				}
			} else if (am.GetAccessMode(AccessModeFlags.Write)) {
				GenerateVarBase(false, ctype, ptrReg, regIndex, nOffset, scaling);
			} else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset)) {
				// label might be a bit bigger due to some simple optimizations .. you'll find out later
				string preLabel = Adapter.MakeUniqueLabel("SETRESET_END");
				// TopOfStack.Register holds the condition. GenerateConditionalJump emits this same
				// JmpTrue form when it must jump on false, so the store below is skipped unless
				// the condition holds.
				m_cpu.CodeJump(Operator.JmpTrue, ctype.Class, TopOfStack.Register, 0, preLabel);
				if (am.GetAccessMode(AccessModeFlags.Set)) {
					// Set stores the condition register's own value into the variable.
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, TopOfStack.Register, scaling);
				} else {
					// code chopper could eliminate the loadconstant, but not the move, so we do a loadconstant
					Register regZero = m_cpu.AllocateRegister();
					// Reset always writes zero, loaded as a DWord constant into a temporary
					// register that is freed right after the store.
					m_cpu.CodeLoadConstant(0, regZero, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, regZero, scaling);
					m_cpu.DeallocateRegister(regZero);
				}
				m_cpu.DefineLabel(preLabel);
			} else {
				Assert(false, "AccessMode not defined!");
			}
			// Runs after every branch, including the address branch, so the index register from
			// the pre-load step is always released.
			HandleIndexPostLoad(indexinfo, regIndex);
		}




//INSTANCES
		//--------------------------------------------------------------------------------
		// Generate a code address to an instance
		//--------------------------------------------------------------------------------
		public bool GenerateInstanceAccess(
			IDeRefAccessExpression deref,
			int nOffset,
			IIndexInfo indexinfo,
			ICompiledType ctype,
			IAccessMode am
		)
		{
			// Same access scheme as GenerateVarRelative, but the base is the instance pointer and
			// the stack-pointer override does not apply.
			Register regIndex = null;
			int scaling = 0;

			HandleIndexPreLoad(indexinfo, am, out regIndex, out scaling, false);

			// The 64bit addressing uses an instance pointer to the backing store
			Register ptrReg = m_cpu.InstancePointer;

			// Eval the datatype
			bool bFPType = Adapter.IsReal(ctype.Class);
			TypeClass typeclass = ctype.Class;

			// Handle the value access
			if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
			{
				// Compute an address to memory
                Register dst = m_cpu.AllocateRegister();

				// The combined Read|Address test comes before the plain Read test, so an address
				// request never falls through to a value load.
				m_cpu.CodeLoadAddress(ptrReg, regIndex, nOffset, dst, scaling);
				TopOfStack.Register = dst;
			}
			else if (am.GetAccessMode(AccessModeFlags.Read))
			{
				GenerateVarBase(true, ctype, ptrReg, regIndex, nOffset, scaling);
			}
			else if (am.GetAccessMode(AccessModeFlags.Write))
			{
				GenerateVarBase(false, ctype, ptrReg, regIndex, nOffset, scaling);
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// label might be a bit bigger due to some simple optimizations .. you'll find out later
				string preLabel = Adapter.MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.JmpTrue, ctype.Class, TopOfStack.Register, 0, preLabel);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, TopOfStack.Register, scaling);
				}
				else
				{
					// code chopper could eliminate the loadconstant, but not the move, so we do a loadconstant
					Register regZero = m_cpu.AllocateRegister();
					m_cpu.CodeLoadConstant(0, regZero, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, regZero, scaling);
					m_cpu.DeallocateRegister(regZero);
				}

				m_cpu.DefineLabel(preLabel);
			}
			else
			{
				Assert(false, "AccessMode not defined!");
			}

			HandleIndexPostLoad(indexinfo, regIndex);

			// Every path ends here, so the result is always true; an undefined mode only triggers
			// the assert.
			return true;
		}




//DEREFS (POINTERS)
		//--------------------------------------------------------------------------------
		// Generate a code address to a dereferenced address
		//--------------------------------------------------------------------------------
		public bool Generate(
			IDeRefAccessExpression deref, 
			int nOffset, 
			IIndexInfo indexinfo, 
			ICompiledType ctype, 
			IAccessMode am
		)
		{
			Register regIndex = null;
			int scaling = 0;

			// This passes true as the last argument, unlike the variable and instance variants.
			HandleIndexPreLoad(indexinfo, am, out regIndex, out scaling, true);


			// Generate code for the base:
			PushAttributes();
			// The pointer expression is generated under a fresh attribute frame, and its result
			// register becomes the base for all addressing below. This method owns it and frees it
			// on both exit paths.
			Adapter.Generate(deref.Base);
			Register ptrReg = TopOfStack.Register; // pointer is in register
			PopAttributes();

			// Handle the address access
			if (am.GetAccessMode(AccessModeFlags.Read | AccessModeFlags.Address))
			{
				// Compute an address to memory
				Register dst = m_cpu.AllocateRegister();

				// In the address path, the pointer and index registers are released before the new
				// address register is handed back, and the method returns early.
				m_cpu.CodeLoadAddress(ptrReg, regIndex, nOffset, dst, scaling);
				m_cpu.DeallocateRegister(ptrReg);
				HandleIndexPostLoad(indexinfo, regIndex);
				TopOfStack.Register = dst;
				return true;
			}

			// Eval the datatype
			bool bFPType = Adapter.IsReal(ctype.Class);
			TypeClass typeclass = ctype.Class;

			// Handle the value access
			if (am.GetAccessMode(AccessModeFlags.Read))
			{
				GenerateVarBase(true, ctype, ptrReg, regIndex, nOffset, scaling);
			}
			else if (am.GetAccessMode(AccessModeFlags.Write))
			{
				GenerateVarBase(false, ctype, ptrReg, regIndex, nOffset, scaling);
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// label might be a bit bigger due to some simple optimizations .. you'll find out later
				string preLabel = Adapter.MakeUniqueLabel("SETRESET_END");
				// This reads TopOfStack after PopAttributes, so the condition comes from the
				// caller's frame, not from the pointer generation.
				m_cpu.CodeJump(Operator.JmpTrue, ctype.Class, TopOfStack.Register, 0, preLabel);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, TopOfStack.Register, scaling);
				}
				else
				{
					// code chopper could eliminate the loadconstant, but not the move, so we do a loadconstant
					Register regZero = m_cpu.AllocateRegister();
					m_cpu.CodeLoadConstant(0, regZero, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, ptrReg, regIndex, nOffset, regZero, scaling);
					m_cpu.DeallocateRegister(regZero);
				}

				m_cpu.DefineLabel(preLabel);
			}
			else
			{
				Assert(false, "AccessMode not defined!");
			}

			HandleIndexPostLoad(indexinfo, regIndex);



			// The base pointer register is freed only after the index post-load and every store
			// that used it.
			m_cpu.DeallocateRegister(ptrReg);
			return true;
		}


		//bitaccess
		public void GenerateBitAccess(
			IExpression varexp,
			ICompiledType ctype,
			IAccessMode am,
			int nBitNr
		)
		{
			// Bitaccess can occur when the bit is read, written, set or reset
			Access access = Access.Undefined;

			// Priority is Set, then Reset, then Write, then Read; a mode with several flags takes
			// the first of these.
			if (am.GetAccessMode(AccessModeFlags.Set))
			{
				access = Access.Set;
			}
			else if (am.GetAccessMode(AccessModeFlags.Reset))
			{
				access = Access.Reset;
			}
			else if (am.GetAccessMode(AccessModeFlags.Write))
			{
				access = Access.Write;
			}
			else if (am.GetAccessMode(AccessModeFlags.Read))
			{
				access = Access.Read;
			}
			else
			{
				Assert(false, "Bit access mode?");
			}

			// overwrite access mode (we always need read accesses on base expression)
			Register reg = null;

			// For the writing modes, the value to write is the register already on TopOfStack. It
			// is captured before the base expression is generated, because that generation changes
			// TopOfStack.
			if (access == Access.Write || access == Access.Set || access == Access.Reset)
			{
				reg = TopOfStack.Register;
			}


			// The base expression is always generated as an address read, whatever the outer mode,
			// so regBase holds the address of the word containing the bit.
			OverwriteAccessMode(varexp, AccessModeFlags.Read | AccessModeFlags.Address);
			PushAttributes();
			Adapter.Generate(varexp);
			Register regBase = TopOfStack.Register;
			PopAttributes();

			if (access == Access.Read)
			{
				// For a read, the base register is reused to receive the bit value instead of
				// allocating a new one.
				reg = regBase;
			}


			m_cpu.CodeBitAccess(reg, regBase, access, nBitNr);

			// The base register is freed only for writing modes; on a read it has become the
			// result.
			if (access == Access.Write || access == Access.Set || access == Access.Reset)
			{
				m_cpu.DeallocateRegister(regBase);
			}

			// For writes, the source value register stays on TopOfStack. If the mode was
			// undefined, reg stays null.
			TopOfStack.Register = reg;
		}

		/// <summary>
		/// This is a fixed 16 bytes, as two 8-byte units; it does not depend on the current
		/// function.
		/// </summary>
		public int StackDisplacement
		{
			get
			{
				// Stackalignment + top-of-stack ret addr => 16
				// = stack-slot-alignment + max-ret-addr-align

				// 16 = 2x8
				return 2 * 8;
			}
		}

		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}

//JUMPS

		void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
		{
			// The attribute frame asks the condition's generator to branch to stLabel itself.
			// GenerateShortCircuit signals that it has done so by clearing Label to null.
			PushAttributes(true, stLabel, bJumpIfFalse);
			Adapter.Generate(exprCond);
			Register exprReg = TopOfStack.Register;
			string stActualLabel = TopOfStack.Label;
			PopAttributes();

			// A null label means the jumps were already emitted and there is no condition register
			// to test or free.
			if (stActualLabel == null) return; // already jumped by code generation

			Assert(stActualLabel == stLabel, "Label redefined");
			Assert(exprReg != null, "Condition register not defined!");

			// The jump-if-false case uses JmpTrue and the other uses JmpFalse, the same pairing
			// the short-circuit code uses. The condition register is freed after the jump.
			if (bJumpIfFalse)
				this.m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, exprReg, 0, stLabel);
			else
				this.m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, exprReg, 0, stLabel);

			this.m_cpu.DeallocateRegister(exprReg);
		}


//--------------------------------------------------------
// Generate code for <BOOL> SHORTAND <BOOL>
//--------------------------------------------------------
		void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
		{
			TypeClass typeclass = type.Class;
			TypeClass typeOp0 = op.Operands[0].Type.DeRefType.Class;
			TypeClass typeOp1 = op.Operands[1].Type.DeRefType.Class;
			// The result and both operands must be Bool or Bit; anything else asserts and emits
			// nothing.
			if ((typeclass != TypeClass.Bool && typeclass != TypeClass.Bit)
				|| (typeOp0 != TypeClass.Bool && typeOp0 != TypeClass.Bit)
				|| (typeOp1 != TypeClass.Bool && typeOp1 != TypeClass.Bit))
			{
				// Not one of the allowed typeclasses
				Assert(false, "Invalid type for short-circuit evaluation");
				return;
			}

//	Loadbase	Val1
//				Condition ? JmpTrue ShortCircuit # the semantic algorithm may jump over the "Condition ? JmpTrue ShortCircuit"
//								# so we have to ensure that the decision is already known
//	Loadbase	Val2
//	ShortCircuit:
//				Move		Val2, Val1	# the code chopper may eliminate this
//
//				.. continue

			Operator opcode = op.Code;
			switch (opcode)
			{
				case Operator.LogicalAnd:
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register regLeft = TopOfStack.Register;
					PopAttributes();
					// This is read after PopAttributes, so it reflects the caller's frame, for
					// example the one set up by GenerateConditionalJump.
					bool bJump = TopOfStack.OptimizeJump;

					// want jump label?
					string stLabelShort = Adapter.MakeUniqueLabel("ShortCircuit");
					// A false left operand decides the AND. When jumping on false, it jumps
					// straight to the caller's target; otherwise it skips the right operand to the
					// ShortCircuit label.
					if (bJump)
					{
						Assert(TopOfStack.Label != null, "Label not known");

						if (TopOfStack.JumpIfFalse)
						{
							m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, regLeft, 0, TopOfStack.Label);
						}
						else
						{
							m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, regLeft, 0, stLabelShort);
						}
					}
					else
					{
						m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, regLeft, 0, stLabelShort);
					}

					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register regRight = TopOfStack.Register;
					PopAttributes();

					if (bJump)
					{
						// Register not used as returnvalue
						if (TopOfStack.JumpIfFalse)
						{
							m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, regRight, 0, TopOfStack.Label);
						}
						else
						{
							m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, regRight, 0, TopOfStack.Label);
							// The ShortCircuit label is defined only here because only the
							// jump-on-true path branched to it; in the jump-on-false case it stays
							// unused.
							m_cpu.DefineLabel(stLabelShort);
						}

						// Clearing Register and Label tells GenerateConditionalJump that the jumps
						// are already emitted. Both operand registers are freed because no value
						// is returned.
						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.DeallocateRegister(regLeft);
						m_cpu.DeallocateRegister(regRight);
					}
					else
					{
						// Value mode: if a is false, the jump skips this move and regLeft keeps
						// false; if a is true, regLeft receives b. regLeft is the result.
						m_cpu.CodeMove(regRight, regLeft, TypeClass.Bool);
	
						m_cpu.DefineLabel(stLabelShort);
						m_cpu.DeallocateRegister(regRight);
						TopOfStack.Register = regLeft;
					}
				}
				break;

				// Mirror of LogicalAnd: a true left operand decides the OR, so the jumps here use
				// JmpFalse where AND uses JmpTrue.
				case Operator.LogicalOr:
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register regLeft = TopOfStack.Register;
					PopAttributes();
					bool bJump = TopOfStack.OptimizeJump;

					// want jump label?
					string stLabelShort = Adapter.MakeUniqueLabel("ShortCircuit");

					if (bJump)
					{
						Assert(TopOfStack.Label != null, "Label not known");

						if (TopOfStack.JumpIfFalse)
						{
							// When jumping on false, a true left operand makes the whole OR true,
							// so control skips past the right test to the label defined below.
							m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, regLeft, 0, stLabelShort);
						}
						else
						{
							m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, regLeft, 0, TopOfStack.Label);
						}
					}
					else
					{
						m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, regLeft, 0, stLabelShort);
					}

					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					Register regRight = TopOfStack.Register;
					PopAttributes();

					if (bJump)
					{
						// Register not used as returnvalue
						if (TopOfStack.JumpIfFalse)
						{
							m_cpu.CodeJump(Operator.JmpTrue, TypeClass.Bool, regRight, 0, TopOfStack.Label);
							// The label goes after the right-operand test, so a true left operand
							// falls through without jumping to the false target.
							m_cpu.DefineLabel(stLabelShort);
						}
						else
						{
							m_cpu.CodeJump(Operator.JmpFalse, TypeClass.Bool, regRight, 0, TopOfStack.Label);
						}

						TopOfStack.Register = null;
						TopOfStack.Label = null;
						m_cpu.DeallocateRegister(regLeft);
						m_cpu.DeallocateRegister(regRight);
					}
					else
					{
						// If a is true, the jump skips this move and regLeft keeps true; otherwise
						// regLeft receives b.
						m_cpu.CodeMove(regRight, regLeft, TypeClass.Bool);
						m_cpu.DefineLabel(stLabelShort);
						m_cpu.DeallocateRegister(regRight);
						TopOfStack.Register = regLeft;
					}
				}
				break;

				default:
					Assert(false, "Invalid operator for short-circuit evaluation");
					break;
			}
		}

		/// <summary>
		/// Frees the TopOfStack register and every register linked through PartnerReg. Each link is
		/// cleared before its register is released.
		/// </summary>
		void FreeLeftOverRegister()
		{
			Register reg = TopOfStack.Register;
			while (reg != null)
			{
				Register next = reg.PartnerReg;
				reg.PartnerReg = null;
				this.m_cpu.DeallocateRegister(reg);
				reg = next;
			}
		}

		void AppendComment(string stComment)
		{
			// The comment is trimmed before it is appended; a null string would throw here.
			m_cpu.AppendComment(stComment.Trim());
		}
		#endregion // ICodegenerator
		

		#region ICodegenerator2
		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			// On write access, the current TopOfStack register is recorded as the intermediate
			// value location, and the expression keeps it.
			if (callinstexp.WriteAccess)
			{
				Assert(TopOfStack.Register != null, "No register allocated");
				callinstexp.IntermediateValueLocation.ValueLocation = TopOfStack.Register;
			}
			else
			{
				// On read access, the stored pointer is copied into a fresh register so the
				// recorded location stays untouched; TopOfStack must be empty beforehand.
				Register reg = m_cpu.AllocateRegister();
				this.m_cpu.CodeMove((Register)callinstexp.IntermediateValueLocation.ValueLocation, reg, TypeClass.Pointer);
				m_cpu.Assert(TopOfStack.Register == null, "Register already allocated");
				TopOfStack.Register = reg;
			}
		}

		private int PushFloatingPointRegisters(int signToCallSize)
		{
			int shiftForCall = signToCallSize;

			// The save area is sized over all XMM registers, used or not, by their current type:
			// 8, 16 or 32 bytes. Only used ones are stored below.
			int sseSize = 0;
			if (bSSE2 || bAVX)
			{
				foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
				{
					if (xmmreg.Type == RegisterType.SCALAR_XMM)
						sseSize += 8;
					else if (xmmreg.Type == RegisterType.VECTOR_XMM)
						sseSize += 16;
					else if (xmmreg.Type == RegisterType.VECTOR_YMM)
						sseSize += 32;
				}
			}

			int fpuSize = 0;
			if (bFPU)
			{
				// Each FPU entry gets an 8-byte slot, and is stored as an LReal.
				fpuSize = m_cpu.FPUEntries * /* sizeof(float80) */ 8;
			}

			//Advance the Stack Pointer to already put floating point parameters
			shiftForCall += sseSize + fpuSize;
			// Example: signToCallSize 8, one used scalar XMM, one unused scalar XMM, one YMM and
			// two FPU entries gives 8+48+16 = 72 bytes allocated. Only the 64 floating-point bytes
			// are recorded in the next step.
			this.m_cpu.CodeAllocateStack(shiftForCall);
			m_cpu.RecordCodeGenStack(sseSize + fpuSize);


			//Copy Content of floating point values
			int nFpShift = signToCallSize;

			// Used registers are packed from offset signToCallSize upward in XMM-list order.
			// PopFloatingPointRegister relies on this same order and packing.
			if (bAVX || bSSE2)
			{
				foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
				{
					if (xmmreg.Used)
					{
						if (xmmreg.Type == RegisterType.SCALAR_XMM)
						{
							m_cpu.CodeStore(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1);
							nFpShift += 8;
						}
						else if (xmmreg.Type == RegisterType.VECTOR_XMM)
						{
							this.m_cpu.CodeSSE2VecStore(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1, false);
							nFpShift += 16;
						}
						else if (xmmreg.Type == RegisterType.VECTOR_YMM)
						{
							this.m_cpu.CodeAVXVecStore(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1, false);
							nFpShift += 32;
						}
					}
				}
			}
			if (bFPU)
			{
				for (int n = 0; n < m_cpu.FPUEntries; ++n)
				{
					// Each iteration issues the same store call into the next 8-byte slot, placed
					// right after the used XMM slots.
					this.m_cpu.CodeStoreFPU(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, -1, true);
					nFpShift += 8;
				}
			}

			// The total includes signToCallSize, so the caller knows how much stack was allocated
			// for the call.
			return shiftForCall;
		}

		private void PopFloatingPointRegister(int signToCallSize)
		{
			//Restore Stack Pointer when call is done
			int nFpOffset = 0;
			int nXmmUsedSize = 0;

			// Calculate the currently used Floating point registers
			if (bSSE2 || bAVX)
			{
				foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
				{
					int nSize = 0;
					if (xmmreg.Type == RegisterType.SCALAR_XMM)
						nSize = 8;
					else if (xmmreg.Type == RegisterType.VECTOR_XMM)
						nSize = 16;
					else if (xmmreg.Type == RegisterType.VECTOR_YMM)
						nSize = 32;
					// nFpOffset covers the whole area, including unused registers, to match the
					// amount recorded on push. nXmmUsedSize counts only the slots that were
					// actually written.
					nFpOffset += nSize;
					if (xmmreg.Used)
						nXmmUsedSize += nSize;
				}
			}

			if (bFPU)
			{
				nFpOffset += m_cpu.FPUEntries * /* sizeof(float80) */ 8;
			}
			// Restore the content

			int nFpShift = signToCallSize;

			// Restore FPU
			if (bFPU)
			{
				// The FPU is restored first, with offsets going down from the last slot that was
				// written after the used XMM registers.
				int nFpuShift = signToCallSize + nXmmUsedSize + (m_cpu.FPUEntries - 1) * 8;
				for (int n = 0; n < m_cpu.FPUEntries; ++n)
				{
					this.m_cpu.CodeLoadFPU(TypeClass.LReal, m_cpu.StackPointer, null, nFpuShift, -1);
					nFpuShift -= 8;
				}
			}


			// XMM registers are reloaded in the same list order and at the same packed offsets
			// used when they were stored.
			if (bAVX || bSSE2)
			{
				foreach (Register xmmreg in m_cpu.RegMan.XMMRegisters)
				{
					if (xmmreg.Used)
					{
						if (xmmreg.Type == RegisterType.SCALAR_XMM)
						{
							m_cpu.CodeLoad(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1);
							nFpShift += 8;
						}
						else if (xmmreg.Type == RegisterType.VECTOR_XMM)
						{
							this.m_cpu.CodeSSE2VecLoad(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1, false);
							nFpShift += 16;
						}
						else if (xmmreg.Type == RegisterType.VECTOR_YMM)
						{
							this.m_cpu.CodeAVXVecLoad(TypeClass.LReal, m_cpu.StackPointer, null, nFpShift, xmmreg, -1, false);
							nFpShift += 32;
						}
					}
				}
			}
			// This undoes the bookkeeping recorded on push; no code freeing the stack area is
			// emitted in this method.
			m_cpu.RecordCodeGenStack(-nFpOffset);
		}

		#endregion
	}

	#endregion
}
