/*
 * Encodes 32-bit x86 instructions byte by byte and appends them to a CompiledCode buffer, along
 * with labels, relocations, breakpoints and inline constants, for a Code386 generator whose
 * version flags choose between older and newer instruction sequences. Most emitters assemble
 * prefix, opcode and ModRM/SIB/displacement in the shared MemoryStream scratch buffer through
 * CodeModRegRm and pass the bytes to Code. Code first emits any deferred stack allocation and
 * returns the instruction index that relocations, label uses and patches refer to. Values travel
 * in fixed registers: 32-bit results in EAX, the upper half of 64-bit values in ECX, and reals on
 * the x87 stack when the FPU is used. The class also tracks register claims, parameter and
 * generator stack depth and x87 depth; StartGeneration resets the depths and EndGeneration checks
 * they are back to zero and reports the peak generator stack.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Code386
{
	public class CPU386
	{
		private enum Status
		{
			Undefined,
			Defined,
			Constant
		}

		/// <summary>
		/// Bookkeeping for one general-purpose register, indexed by its register number.
		/// </summary>
		private class RegisterDesc
		{
			public CPU386.Status m_status;

			/// <summary>
			/// Number of current holders of the register; each holder beyond the first has the
			/// previous holder's value saved by a PUSH emitted in UseReg.
			/// </summary>
			public int m_nUsages;
		}

		private Code386 m_CodeGen;

		private CompiledCode m_code;

		/// <summary>
		/// Indexed by the Register enum value, which the encoders also add straight into opcode and
		/// ModRM bytes, so entries 0..7 are the hardware register numbers.
		/// </summary>
		private CPU386.RegisterDesc[] m_RegDesc;

		/// <summary>
		/// Bytes pushed as call parameters (CodePushParameter) or allocated and cleared with the
		/// codegen flag false; kept apart from the generator stack and expected back at zero in
		/// EndGeneration.
		/// </summary>
		private int m_nStack;

		/// <summary>
		/// Current bytes of generator-owned stack: temporary pushes, alignment padding and return
		/// addresses pushed by the inline-constant CALL trick.
		/// </summary>
		private int m_nCodegenStack;

		/// <summary>
		/// Peak of m_nCodegenStack, stored as CodeGeneratorStackSize by EndGeneration.
		/// </summary>
		private int m_nMaxCodegenStack;

		/// <summary>
		/// Stack bytes requested by CodeAllocateStack but not yet emitted; the next Code call emits
		/// one SUB ESP for the accumulated amount and clears this field.
		/// </summary>
		private int m_nStackToAllocate;

		/// <summary>
		/// Number of values the generated code currently holds on the x87 register stack.
		/// </summary>
		private int m_nFPUEntries;

		/// <summary>
		/// When set, frames of 4096 bytes or more are allocated with a page-by-page probing loop
		/// instead of a single SUB ESP.
		/// </summary>
		private bool m_bWindowsStackAllocation;

		private ICodeAdapter m_Adapter;

		/// <summary>
		/// Scratch buffer for one variable-length instruction. Users clear it with SetLength(0)
		/// first and take the bytes with ToArray before calling Code, so a deferred stack
		/// allocation emitted inside Code may reuse the buffer.
		/// </summary>
		private MemoryStream m_ms;

		private BinaryWriter m_bw;

		/// <summary>
		/// Scratch unions the Code overloads use to split 16- and 32-bit immediates into bytes.
		/// </summary>
		private Int16Union ms_Int16Union;

		private Int32Union ms_Int32Union;

		/// <summary>
		/// The 0x66 operand-size prefix, which turns the following 32-bit operation into its 16-bit
		/// form.
		/// </summary>
		public static readonly byte WORDPREFIX;

		public CompiledCode CompiledCode
		{
			get
			{
				return this.m_code;
			}
			set
			{
				this.m_code = value;
			}
		}

		/// <summary>
		/// With SSE2 enabled the x87 stack must stay unused, so both accessors assert that the
		/// count is zero before reading or writing it.
		/// </summary>
		internal int FPUEntries
		{
			get
			{
				if (this.m_CodeGen.bSSE2)
				{
					this.DebugAssert(this.m_nFPUEntries == 0, "Invalid FPU stack usage");
				}
				return this.m_nFPUEntries;
			}
			set
			{
				if (this.m_CodeGen.bSSE2)
				{
					this.DebugAssert(this.m_nFPUEntries == 0, "Invalid FPU stack usage");
				}
				this.m_nFPUEntries = value;
			}
		}

		private bool FPU => this.m_CodeGen.FPU;

		static CPU386()
		{
			CPU386.WORDPREFIX = 102;
		}

		public CPU386(Code386 CodeGen, ICodeAdapter Adapter, bool bWindowsStackAllocation)
		{
			this.m_CodeGen = CodeGen;
			this.m_ms = new MemoryStream();
			this.m_bw = new BinaryWriter(this.m_ms);
			this.m_bWindowsStackAllocation = bWindowsStackAllocation;
			this.m_Adapter = Adapter;
			// Eight descriptors, one per register number 0..7.
			this.m_RegDesc = new CPU386.RegisterDesc[8];
			for (int i = 0; i <= 7; i++)
			{
				this.m_RegDesc[i] = new CPU386.RegisterDesc();
			}
			this.m_nStack = 0;
			this.m_nCodegenStack = 0;
			this.m_nMaxCodegenStack = 0;
			this.m_nFPUEntries = 0;
		}

		/// <summary>
		/// Call before generating each code unit. Resets the depth counters but not register claims
		/// or a pending allocation; EndGeneration expects those to be zero already.
		/// </summary>
		public void StartGeneration()
		{
			this.m_nStack = 0;
			this.m_nCodegenStack = 0;
			this.m_nMaxCodegenStack = 0;
			this.m_nFPUEntries = 0;
		}

		/// <summary>
		/// Consistency check after a unit: every register released, parameter, generator and x87
		/// stacks balanced, and no allocation pending. Failures are reported through DebugAssert
		/// rather than thrown. The generator stack peak is stored in cpou when one is given.
		/// </summary>
		public void EndGeneration(ICompiledPOU5 cpou)
		{
			this.DebugAssert(this.m_nFPUEntries == 0, "FPU Stack not clear!");
			for (int i = 0; i <= 7; i++)
			{
				if (this.m_RegDesc[i].m_nUsages != 0)
				{
					this.DebugAssert(false, "CPU386 Stack not clear!");
				}
			}
			this.DebugAssert(this.m_nStack == 0, "CPU386 Stack not clear!");
			this.DebugAssert(this.m_nCodegenStack == 0, "CPU386 codegenerator stack not clear!");
			this.DebugAssert(this.m_nStackToAllocate == 0, "CPU386 Stack not allocated!");
			if (cpou != null)
			{
				cpou.CodeGeneratorStackSize = this.m_nMaxCodegenStack;
			}
		}

		/// <summary>
		/// Emits a bounds-checked indirect jump through an inline table of 4-byte entries. The
		/// selector is in EAX, with ECX holding the upper half for 64-bit types. Out-of-range
		/// values jump to a fresh END_JT label defined at the end. Each entry is added to the
		/// table's own start address, so the entries hold offsets relative to the table start.
		/// </summary>
		public void AppendJumpTable(CompiledCode.JumpTable jt)
		{
			string stEndLabel = this.m_Adapter.MakeUniqueLabel("END_JT");
			Register byReg = Register.EAX;
			// A non-zero Start is subtracted into ESI so the index begins at 0; the original
			// selector stays in EAX (and ECX).
			if (jt.Start != 0L)
			{
				if (this.m_Adapter.IsLType(jt.Typeclass))
				{
					// 64-bit selector: copy it to EDI:ESI and push the two halves of Start.
					// m_uint0 ends up at [ESP+4] and is paired with ESI by SUB; m_uint1 at [ESP]
					// is paired with EDI by SBB, so the borrow carries across the halves.
					this.CodeMove(Register.EDI, Register.ECX);
					this.CodeMove(Register.ESI, Register.EAX);
					Int64Union int64Union = default(Int64Union);
					int64Union.m_long = jt.Start;
					this.CodeLoadConstant((ulong)int64Union.m_uint0, Register.EDX);
					this.CodePush(Register.EDX);
					this.CodeLoadConstant((ulong)int64Union.m_uint1, Register.EDX);
					this.CodePush(Register.EDX);
					TypeClass tc = TypeClass.T_DWORD;
					if (this.m_Adapter.IsSigned(jt.Typeclass))
					{
						tc = TypeClass.T_DINT;
					}
					this.CodeRegMemOp(Operator.Subtrahieren, tc, Register.ESI, Register.ESP, 4, OperatorFlags.None);
					this.CodeRegMemOp(Operator.Subtrahieren, tc, Register.EDI, Register.ESP, 0, OperatorFlags.SubtractWithBorrow);
					// The 8 pushed bytes are freed before the test. ADD changes the flags, so the
					// CMP on EDI is needed afterwards.
					this.CodeClearStack(8, bCodegenStack: true);
					// A non-zero upper half means the difference does not fit in 32 bits and
					// cannot index the table.
					this.CodeConstOp(Operator.UngleichAlle, TypeClass.T_DWORD, Register.EDI, 0, OperatorFlags.None);
					this.CodeJump(this.TranslateCondition(Operator.UngleichAlle, bSigned: false), stEndLabel);
				}
				else
				{
					this.CodeMove(Register.ESI, Register.EAX);
					// 32-bit selectors subtract Start directly; the (int) cast keeps the low 32
					// bits of Start.
					this.CodeConstOp(Operator.Subtrahieren, jt.Typeclass, Register.ESI, (int)jt.Start, OperatorFlags.None);
				}
				byReg = Register.ESI;
			}
			// Unsigned compare against the last index. With Length 40 there are 10 entries and the
			// limit is 9. A negative difference wraps to a large unsigned value and also takes the
			// JA to END_JT.
			this.CodeConstOp(Operator.GrößerAlle, TypeClass.T_DWORD, byReg, jt.Length / 4 - 1, OperatorFlags.None);
			this.CodeJump(this.TranslateCondition(Operator.GrößerAlle, bSigned: false), stEndLabel);
			// A CALL with displacement jt.Length pushes the address of the following byte, which
			// is where the table is appended, and jumps over the table. The POP below then yields
			// the table address.
			this.Code(232, jt.Length);
			// The pushed return address counts as generator stack until the POP into EDX.
			this.RecordCodeGenStack(4);
			this.m_code.AppendJumpTable(jt);
			jt.UseLabels(this.m_code);
			this.CodePop(Register.EDX);
			this.m_ms.SetLength(0L);
			// Opcode 03 with EDX as the reg field and [EDX + index*4] as the operand, so the
			// selected entry is added to the table address; 255 226 is then JMP EDX.
			this.m_bw.Write((byte)3);
			this.CodeModRegRm(2, Register.EDX, byReg, 4, 0, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.Code(new byte[] { 255, 226 });
			this.DefineLabel(stEndLabel);
		}

		public int AppendComment(string stComment)
		{
			return this.m_code.AppendComment(stComment);
		}

		/// <summary>
		/// The adapter gets the message first; it is recorded in the compiled code only when the
		/// adapter returns false.
		/// </summary>
		public void AddErrorMessage(string stError)
		{
			if (!this.m_Adapter.AddError(stError))
			{
				this.m_code.AppendError(stError);
			}
		}

		/// <summary>
		/// A failed check goes to the adapter as an internal error. If the adapter does not take
		/// it, CompiledCode.DebugAssert receives the failed condition.
		/// </summary>
		public void DebugAssert(bool bAssert, string stMessage)
		{
			if (!bAssert && !this.m_Adapter.AddError("Internal Error (Code386): " + stMessage))
			{
				this.m_code.DebugAssert(bAssert, stMessage);
			}
		}

		public void DefineBeforeCallBreakpoint(ICallExpression4 callexp)
		{
			// Recorded only for a non-null call expression and when the version flag is set.
			if (callexp != null && this.m_CodeGen.bVersionGreaterEqualV351300)
			{
				this.m_code.DefineBeforeCallBreakpoint(callexp);
			}
		}

		public void DefineBreakpoint(IExprement expr)
		{
			this.m_code.DefineBreakpoint(expr, this.m_Adapter);
		}

		public string DefineLabel(string stLabel)
		{
			return this.m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// Registers a use of stLabel at the current end of the code; CodeJump calls it right after
		/// appending a jump whose displacement is left at zero.
		/// </summary>
		public string UseLabel(string stLabel)
		{
			return this.m_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Single funnel for appending instructions. A pending stack allocation is emitted first so
		/// that it precedes this instruction. The field is cleared before that call because
		/// DoCodeAllocateStack itself calls Code. Returns the index of the appended instruction.
		/// </summary>
		public int Code(params byte[] by)
		{
			if (this.m_nStackToAllocate > 0)
			{
				int nSizeStackFrame = this.m_nStackToAllocate;
				this.m_nStackToAllocate = 0;
				this.DoCodeAllocateStack(nSizeStackFrame);
			}
			return this.m_code.AppendInstruction(by);
		}

		/// <summary>
		/// Opcode byte followed by a 32-bit immediate (5 bytes), e.g. CALL or JMP rel32, PUSH imm32
		/// or MOV r32, imm32.
		/// </summary>
		private int Code(byte by, uint ui)
		{
			byte[] bytes = new byte[5];
			bytes[0] = by;
			this.ms_Int32Union.m_uint = ui;
			this.ms_Int32Union.ToArray(1, bytes);
			return this.Code(bytes);
		}

		private int Code(byte by, int n)
		{
			byte[] bytes = new byte[5];
			bytes[0] = by;
			this.ms_Int32Union.m_int = n;
			this.ms_Int32Union.ToArray(1, bytes);
			return this.Code(bytes);
		}

		/// <summary>
		/// Opcode byte followed by a 16-bit immediate (3 bytes).
		/// </summary>
		private int Code(byte by, ushort us)
		{
			byte[] bytes = new byte[3];
			bytes[0] = by;
			this.ms_Int16Union.m_ushort = us;
			this.ms_Int16Union.ToArray(1, bytes);
			return this.Code(bytes);
		}

		/// <summary>
		/// Two leading bytes and a 32-bit immediate (6 bytes), e.g. 0F 80+cc Jcc rel32 or an 81
		/// group operation with its ModRM.
		/// </summary>
		private int Code(byte by0, byte by1, uint ui)
		{
			byte[] bytes = new byte[6];
			bytes[0] = by0;
			bytes[1] = by1;
			this.ms_Int32Union.m_uint = ui;
			this.ms_Int32Union.ToArray(2, bytes);
			return this.Code(bytes);
		}

		private int Code(byte by0, byte by1, int n)
		{
			byte[] bytes = new byte[6];
			bytes[0] = by0;
			bytes[1] = by1;
			this.ms_Int32Union.m_int = n;
			this.ms_Int32Union.ToArray(2, bytes);
			return this.Code(bytes);
		}

		/// <summary>
		/// Three leading bytes and a 32-bit immediate (7 bytes).
		/// </summary>
		private int Code(byte by0, byte by1, byte by2, uint ui)
		{
			byte[] bytes = new byte[7];
			bytes[0] = by0;
			bytes[1] = by1;
			bytes[2] = by2;
			this.ms_Int32Union.m_uint = ui;
			this.ms_Int32Union.ToArray(3, bytes);
			return this.Code(bytes);
		}

		private int Code(byte by0, byte by1, byte by2, int n)
		{
			byte[] bytes = new byte[7];
			bytes[0] = by0;
			bytes[1] = by1;
			bytes[2] = by2;
			this.ms_Int32Union.m_int = n;
			this.ms_Int32Union.ToArray(3, bytes);
			return this.Code(bytes);
		}

		/// <summary>
		/// Overwrites an already appended 5-byte instruction. It patches an inline-constant CALL
		/// once the length of the constant it jumps over is known.
		/// </summary>
		private void ReplaceCode(int iInstruction, byte by, int n)
		{
			byte[] bytes = new byte[5];
			bytes[0] = by;
			this.ms_Int32Union.m_int = n;
			this.ms_Int32Union.ToArray(1, bytes);
			this.m_code.Replace(iInstruction, bytes);
		}

		/// <summary>
		/// nOffsetInInstruction is the byte offset of the 32-bit field inside instruction
		/// iInstructionIndex that the relocation patches.
		/// </summary>
		private void AddCallRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction, int iSignatureId)
		{
			this.m_code.AddCallRelocation(iInstructionIndex, iArea, nOffsetInInstruction, iSignatureId);
		}

		public void AddRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction)
		{
			this.m_code.AddRelocation(iInstructionIndex, iArea, nOffsetInInstruction);
		}

		/// <summary>
		/// Counted only when the x87 unit is in use. The x87 stack has eight slots, so in newer
		/// versions a count above seven is reported as an error that asks the user to store
		/// temporary results.
		/// </summary>
		public void IncrementFPUEntries(int n)
		{
			if (this.FPU)
			{
				this.m_nFPUEntries += n;
				if (this.m_nFPUEntries > 7 && this.m_CodeGen.bVersionGreaterEqualV34100)
				{
					this.m_code.AppendError("FPU stack full: Use temporary results");
				}
			}
		}

		/// <summary>
		/// The non-negative check runs even without FPU, where the count never changes.
		/// </summary>
		public void DecrementFPUEntries(int n)
		{
			if (this.FPU)
			{
				this.m_nFPUEntries -= n;
			}
			this.DebugAssert(this.m_nFPUEntries >= 0, "FPU Stack!");
		}

		/// <summary>
		/// NEG r32 (F7 /3).
		/// </summary>
		private void CodeNegateRegister(Register byReg)
		{
			this.Code(247, (byte)(216 | (byte)byReg));
		}

		/// <summary>
		/// Parameter pushes go to m_nStack rather than the generator stack, so they do not count
		/// toward the reported peak; they are removed with CodeClearStack(n, false).
		/// </summary>
		public void CodePushParameter(Register byReg)
		{
			this.Code((byte)(80 + (byte)byReg));
			this.m_nStack += 4;
		}

		public void CodePushParameter(uint uiImmediate)
		{
			this.Code(104, uiImmediate);
			this.m_nStack += 4;
		}

		/// <summary>
		/// PUSH imm32 (68), counted as generator stack.
		/// </summary>
		public void CodePush(uint uiImmediate)
		{
			this.Code(104, uiImmediate);
			this.RecordCodeGenStack(4);
		}

		/// <summary>
		/// PUSH r32 (50+r); POP is 58+r.
		/// </summary>
		public void CodePush(Register byReg)
		{
			this.Code((byte)(80 + (byte)byReg));
			this.RecordCodeGenStack(4);
		}

		public void CodePop(Register byReg)
		{
			this.Code((byte)(88 + (byte)byReg));
			this.RecordCodeGenStack(-4);
		}

		/// <summary>
		/// Adds nSize (negative to release) and raises the peak. Example: two pushes then a pop
		/// leave depth 4 with peak 8.
		/// </summary>
		public void RecordCodeGenStack(int nSize)
		{
			this.m_nCodegenStack += nSize;
			if (this.m_nCodegenStack > this.m_nMaxCodegenStack)
			{
				this.m_nMaxCodegenStack = this.m_nCodegenStack;
			}
		}

		public bool IsUsedReg(Register byReg)
		{
			return this.m_RegDesc[(int)byReg].m_nUsages > 0;
		}

		/// <summary>
		/// Claims a register. A first claim emits nothing. A further claim while the register is
		/// held pushes its current value so the new holder may overwrite it. Example: EDX free,
		/// UseReg gives count 1; UseReg again emits PUSH EDX and gives 2.
		/// </summary>
		public void UseReg(Register byReg)
		{
			int nIndex = (int)byReg;
			if (this.m_RegDesc[nIndex].m_nUsages > 0)
			{
				this.CodePush(byReg);
			}
			this.m_RegDesc[nIndex].m_nUsages++;
		}

		/// <summary>
		/// Mirror of UseReg. If holders remain after the decrement, a POP restores the outer
		/// holder's value. Claims and releases must nest like the pushes and pops they emit; a
		/// release without a claim drives the count negative and trips the assertion.
		/// </summary>
		public void FreeReg(Register byReg)
		{
			int nIndex = (int)byReg;
			this.m_RegDesc[nIndex].m_nUsages--;
			this.DebugAssert(this.m_RegDesc[nIndex].m_nUsages >= 0, "Error in FreeReg()");
			if (this.m_RegDesc[nIndex].m_nUsages > 0)
			{
				this.CodePop(byReg);
			}
		}

		public int GetUsages(Register byReg)
		{
			int nIndex = (int)byReg;
			return this.m_RegDesc[nIndex].m_nUsages;
		}

		/// <summary>
		/// Overwrites the count without emitting any push or pop, so any matching stack adjustment
		/// is up to the caller.
		/// </summary>
		public void SetUsages(Register byReg, int nUsages)
		{
			int nIndex = (int)byReg;
			this.m_RegDesc[nIndex].m_nUsages = nUsages;
		}

		/// <summary>
		/// CALL r32 (FF /2).
		/// </summary>
		public void CodeCall(Register byReg)
		{
			byte by = (byte)(208 | (byte)byReg);
			this.Code(255, by);
		}

		public void CodeLeave()
		{
			this.Code((byte)201);
		}

		/// <summary>
		/// RET pops the return address, hence the -4.
		/// </summary>
		public void CodeRet()
		{
			this.Code((byte)195);
			this.RecordCodeGenStack(-4);
		}

		/// <summary>
		/// Pads nSize bytes. Each pair of bytes uses 21 FF, an AND of EDI with itself, which
		/// changes flags but no register; an odd last byte uses the one-byte NOP. nSize 5 gives two
		/// pairs and one NOP; zero or a negative size emits nothing.
		/// </summary>
		public void CodeNops(int nSize)
		{
			while (true)
			{
				if (nSize <= 0)
				{
					break;
				}
				if (nSize > 1)
				{
					this.Code(33, byte.MaxValue);
					nSize -= 2;
				}
				else if (nSize != 1)
				{
					break;
				}
				else
				{
					this.Code((byte)144);
					nSize--;
				}
			}
		}

		/// <summary>
		/// MOV r32, r/m32 with register-direct ModRM; EDI from ECX is 8B F9 (192 + 7*8 + 1).
		/// </summary>
		public void CodeMove(Register byRegTo, Register byRegFrom)
		{
			this.Code(139, (byte)(192 + (byte)(((byte)byRegTo << 3) + (byte)byRegFrom)));
		}

		/// <summary>
		/// XCHG. When one side is EAX the one-byte 90+r form is used; a register swapped with
		/// itself emits nothing.
		/// </summary>
		public void CodeExchange(Register byReg1, Register byReg2)
		{
			if (byReg1 == byReg2)
			{
				return;
			}
			if (byReg1 == Register.EAX)
			{
				this.Code((byte)(144 + (byte)byReg2));
			}
			else if (byReg2 == Register.EAX)
			{
				this.Code((byte)(144 + (byte)byReg1));
			}
			else
			{
				this.Code(135, (byte)(192 + (byte)(((byte)byReg1 << 3) + (byte)byReg2)));
			}
		}

		/// <summary>
		/// Zero uses XOR reg, reg. Older versions load values up to 255 as XOR followed by MOV r8,
		/// imm8; otherwise MOV r32, imm32 is used. Values above 32 bits cannot be encoded here and
		/// only raise the assertion.
		/// </summary>
		public void CodeLoadConstant(ulong ul, Register byRegDest)
		{
			if (ul == 0L)
			{
				this.CodeClearRegister(byRegDest);
			}
			else if (ul <= 255 && !this.m_CodeGen.bVersionGreaterEqualV35200)
			{
				this.CodeClearRegister(byRegDest);
				this.Code((byte)(176 | (byte)byRegDest), (byte)ul);
			}
			else if (ul <= 4294967295uL)
			{
				this.Code((byte)(184 | (byte)byRegDest), (uint)ul);
			}
			else
			{
				this.DebugAssert(false, "Unknown constant!");
			}
		}

		/// <summary>
		/// Only one register is written, so 64-bit types are rejected. A negative value is emitted
		/// as MOV r32, imm32 of int64Union.m_uint0, e.g. -1 loads 0xFFFFFFFF; non-negative values
		/// go through the unsigned overload.
		/// </summary>
		public void CodeLoadConstant(long l, Register byRegDest, TypeClass tc)
		{
			this.DebugAssert(!this.m_Adapter.IsLType(tc), "Unknown constant!");
			if (l == 0L)
			{
				this.CodeClearRegister(byRegDest);
				return;
			}
			Int64Union int64Union = default(Int64Union);
			int64Union.m_long = l;
			if (l < 0)
			{
				this.Code((byte)(184 | (byte)byRegDest), int64Union.m_uint0);
			}
			else
			{
				this.CodeLoadConstant(int64Union.m_ulong, byRegDest);
			}
		}

		/// <summary>
		/// Places the bytes inline in the code stream. A CALL with zero displacement is appended,
		/// then the constant, then the CALL is patched to jump over the constant's length. At run
		/// time the CALL pushes the constant's address, which the POP loads into byRegDest. The
		/// pushed word counts as generator stack until then.
		/// </summary>
		public void CodeLoadConstant(byte[] bytes, Register byRegDest)
		{
			int nInstruction = this.Code(232, 0);
			this.RecordCodeGenStack(4);
			int index = this.m_code.AppendConstant(bytes);
			int length = this.m_code.GetCode(index).Length;
			this.ReplaceCode(nInstruction, 232, length);
			this.CodePop(byRegDest);
		}

		/// <summary>
		/// Same inline-constant scheme as the byte[] overload, with the string encoded by
		/// AppendConstant.
		/// </summary>
		public void CodeLoadConstant(string st, Encoding encoding, Register byRegDest)
		{
			int nInstruction = this.Code(232, 0);
			this.RecordCodeGenStack(4);
			int index = this.m_code.AppendConstant(st, encoding);
			int length = this.m_code.GetCode(index).Length;
			this.ReplaceCode(nInstruction, 232, length);
			this.CodePop(byRegDest);
		}

		/// <summary>
		/// Pushes d onto the x87 stack. 0.0 and 1.0 have dedicated instructions (FLDZ D9 EE, FLD1
		/// D9 E8) and need no memory.
		/// </summary>
		public void CodeLoadConstant(double d, TypeClass tc, Register byRegDest)
		{
			this.DebugAssert(this.FPU, "Unknown constant!");
			if (d == 0.0)
			{
				this.IncrementFPUEntries(1);
				this.Code(new byte[] { 217, 238 });
				return;
			}
			if (d == 1.0)
			{
				this.IncrementFPUEntries(1);
				this.Code(new byte[] { 217, 232 });
				return;
			}
			// Newer versions embed the 4- or 8-byte constant behind a CALL of that length, pop its
			// address into byRegDest and FLD from it; CodeLoadFPU counts the x87 entry. The CALL
			// displacement comes from GetTypeSize, so it has to equal the bytes appended here: 8
			// for LREAL, 4 otherwise.
			if (this.m_CodeGen.bVersionGreaterEqualV35500)
			{
				int typeSize = this.m_Adapter.GetTypeSize(tc);
				this.Code(232, typeSize);
				this.RecordCodeGenStack(4);
				if (tc == TypeClass.T_LREAL)
				{
					Int64Union int64Union = default(Int64Union);
					int64Union.m_double = d;
					byte[] doubleBytes = new byte[8];
					int64Union.GetBytes(doubleBytes);
					this.m_code.AppendConstant(doubleBytes);
				}
				else
				{
					Int32Union int32Union = default(Int32Union);
					int32Union.m_float = (float)d;
					byte[] floatBytes = new byte[4];
					int32Union.GetBytes(floatBytes);
					this.m_code.AppendConstant(floatBytes);
				}
				this.CodePop(byRegDest);
				this.CodeLoadFPU(byRegDest, tc, 0, Register.NONE, -1);
			}
			else if (tc == TypeClass.T_LREAL || (this.m_CodeGen.bVersionGreaterEqualV34400 && !this.m_CodeGen.bVersionGreaterEqualV34420))
			{
				this.IncrementFPUEntries(1);
				Int64Union int64Union2 = default(Int64Union);
				int64Union2.m_double = d;
				this.CodePush(int64Union2.m_uint1);
				this.CodePush(int64Union2.m_uint0);
				this.Code(new byte[] { 221, 4, 36 });
				this.CodeClearStack(8, bCodegenStack: true);
			}
			else
			{
				this.IncrementFPUEntries(1);
				Int32Union int32Union2 = default(Int32Union);
				int32Union2.m_float = (float)d;
				this.CodePush(int32Union2.m_uint);
				this.Code(new byte[] { 217, 4, 36 });
				this.CodeClearStack(4, bCodegenStack: true);
			}
		}

		/// <summary>
		/// XOR reg, reg: two bytes, zeroes the register and changes flags.
		/// </summary>
		public void CodeClearRegister(Register byReg)
		{
			this.Code(51, (byte)(192 + (byte)(((byte)byReg << 3) + (byte)byReg)));
		}

		/// <summary>
		/// Reals go through the x87 paths only with FPU enabled; otherwise callers fall back to the
		/// size-based integer encodings.
		/// </summary>
		public bool IsRealWithFPU(TypeClass tc)
		{
			return this.m_Adapter.IsReal(tc) && this.FPU;
		}

		private void CodeClearCaryFlag()
		{
			this.Code((byte)248);
		}

		/// <summary>
		/// Reads bit byBitNr of the byte (bits 0..7) or word (8..15) at the address in EAX. The
		/// value is loaded by CodeLoadRelative for that type, shifted right by the bit number and
		/// masked with 1, leaving 0 or 1 in EAX. Bit 10 reads the word and shifts by 10.
		/// </summary>
		private void CodeReadBitWithinTheLimits(byte byBitNr)
		{
			this.DebugAssert(byBitNr < 16, "Invalid bit access");
			TypeClass tc = (byBitNr < 8) ? TypeClass.T_BYTE : TypeClass.T_WORD;
			this.CodeLoadRelative(Register.EAX, Register.EAX, tc, 0, Register.NONE, -1);
			if (byBitNr > 0)
			{
				this.CodeConstOp(Operator.SHR, tc, Register.EAX, byBitNr, OperatorFlags.None);
			}
			this.CodeConstOp(Operator.UND, tc, Register.EAX, 1, OperatorFlags.None);
		}

		/// <summary>
		/// Address in EAX, result 0 or 1 in EAX. Outside the newer short path, BT with an 8-bit bit
		/// number tests a dword. Bits 32..63 use the dword at [EAX+4] with the number reduced by
		/// 32, e.g. bit 37 tests bit 5 of [EAX+4]. BT puts the bit in the carry flag, which the
		/// unsigned below condition reads before zero-extension.
		/// </summary>
		public void CodeReadBit(byte byBitNr)
		{
			this.DebugAssert(byBitNr >= 0 && byBitNr < 64, "Invalid bit access");
			if (this.m_CodeGen.bVersionGreaterEqualV351700 && byBitNr < 16)
			{
				this.CodeReadBitWithinTheLimits(byBitNr);
				return;
			}
			// The buffer is cleared before CLC is emitted; CLC goes straight through Code and does
			// not use it.
			this.m_ms.SetLength(0L);
			this.CodeClearCaryFlag();
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)186);
			if (byBitNr < 32)
			{
				this.CodeModRegRm(4, Register.EAX, Register.NONE, 0, 0, bRelocate: false, this.m_bw);
				this.m_bw.Write(byBitNr);
			}
			else
			{
				this.CodeModRegRm(4, Register.EAX, Register.NONE, 0, 4, bRelocate: false, this.m_bw);
				this.m_bw.Write((byte)(byBitNr - 32));
			}
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.CodeSetcc(Condition.LT_UNSIGNED, Register.EAX);
			this.CodeZeroExtend(Register.EAX, 1);
		}

		/// <summary>
		/// Sets or clears bit byBitNr (0..15) at [EAX] with OR or AND of an immediate mask,
		/// LOCK-prefixed when LockBitWriteAccess is set. Bit 3 set gives OR byte [EAX], 0x08; bit 3
		/// cleared gives AND byte [EAX], 0xF7. Bits 8..15 use the 66-prefixed word form with a
		/// 16-bit mask.
		/// </summary>
		private void CodeWriteBitWithinTheLimits(byte byBitNr, bool bSet)
		{
			this.DebugAssert(byBitNr < 16, "Invalid bit access");
			this.m_ms.SetLength(0L);
			if (this.m_CodeGen.LockBitWriteAccess)
			{
				this.m_bw.Write((byte)240);
			}
			if (byBitNr < 8)
			{
				if (bSet)
				{
					this.m_bw.Write((byte)128);
					this.m_bw.Write((byte)8);
					this.m_bw.Write((byte)(1 << (int)byBitNr));
				}
				else
				{
					this.m_bw.Write((byte)128);
					this.m_bw.Write((byte)32);
					this.m_bw.Write((byte)(~(1 << (int)byBitNr)));
				}
			}
			else if (bSet)
			{
				this.m_bw.Write(CPU386.WORDPREFIX);
				this.m_bw.Write((byte)129);
				this.m_bw.Write((byte)8);
				this.m_bw.Write((ushort)(1 << (int)byBitNr));
			}
			else
			{
				this.m_bw.Write(CPU386.WORDPREFIX);
				this.m_bw.Write((byte)129);
				this.m_bw.Write((byte)32);
				this.m_bw.Write((ushort)(~(1 << (int)byBitNr)));
			}
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// Otherwise BTS (/5) or BTR (/6) on the dword at [EAX], or at [EAX+4] for bits 32..63 with
		/// the number reduced by 32. The LOCK prefix here needs both the version flag and
		/// LockBitWriteAccess, while the short path checks only the latter.
		/// </summary>
		public void CodeWriteBit(byte byBitNr, bool bSet)
		{
			this.DebugAssert(byBitNr >= 0 && byBitNr < 64, "Invalid bit access");
			if (this.m_CodeGen.bVersionGreaterEqualV351700 && byBitNr < 16)
			{
				this.CodeWriteBitWithinTheLimits(byBitNr, bSet);
				return;
			}
			this.m_ms.SetLength(0L);
			if (this.m_CodeGen.bVersionGreaterEqualV351400 && this.m_CodeGen.LockBitWriteAccess)
			{
				this.m_bw.Write((byte)240);
			}
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)186);
			if (byBitNr < 32)
			{
				if (bSet)
				{
					this.CodeModRegRm(5, Register.EAX, Register.NONE, 0, 0, bRelocate: false, this.m_bw);
				}
				else
				{
					this.CodeModRegRm(6, Register.EAX, Register.NONE, 0, 0, bRelocate: false, this.m_bw);
				}
				this.m_bw.Write(byBitNr);
			}
			else
			{
				if (bSet)
				{
					this.CodeModRegRm(5, Register.EAX, Register.NONE, 0, 4, bRelocate: false, this.m_bw);
				}
				else
				{
					this.CodeModRegRm(6, Register.EAX, Register.NONE, 0, 4, bRelocate: false, this.m_bw);
				}
				this.m_bw.Write((byte)(byBitNr - 32));
			}
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// Stores to an absolute address in area iArea and records a relocation on its 32-bit
		/// address field. nDiff is the offset of that field: prefix and opcode bytes plus the
		/// ModRM/SIB count returned by CodeModRegRm. Example: a 4-byte store from ECX without index
		/// is 89 0D addr, so nDiff = 1 + 1 = 2.
		/// </summary>
		public void CodeStoreAbsolute(int nAddress, int iArea, TypeClass tc, Register byRegSource, Register byRegIndex, int nScale, bool bLast)
		{
			this.m_ms.SetLength(0L);
			int nDiff = -1;
			int iInstructionIndex = -1;
			byte bByte = 0;
			// FST (/2) keeps the value on the x87 stack; FSTP (/3) pops it when bLast. D9 stores 4
			// bytes for REAL and DD stores 8 bytes otherwise.
			if (this.IsRealWithFPU(tc))
			{
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)217);
				}
				else
				{
					this.m_bw.Write((byte)221);
				}
				nDiff = 1;
				if (bLast)
				{
					this.DecrementFPUEntries(1);
					bByte = 3;
				}
				else
				{
					bByte = 2;
				}
			}
			else
			{
				// EAX without an index can use the accumulator moffs forms A2, A3 or 66 A3. Their
				// address follows the opcode directly, at offset 1, or 2 with the prefix.
				bool bShortForm = byRegSource == Register.EAX && byRegIndex == Register.NONE;
				bByte = (byte)byRegSource;
				switch (this.m_Adapter.GetTypeSize(tc))
				{
				case 1:
					if (bShortForm)
					{
						iInstructionIndex = this.Code(162, nAddress);
						this.AddRelocation(iInstructionIndex, iArea, 1);
						return;
					}
					nDiff = 1;
					this.m_bw.Write((byte)136);
					break;
				case 2:
					if (bShortForm)
					{
						iInstructionIndex = this.Code(102, 163, nAddress);
						this.AddRelocation(iInstructionIndex, iArea, 2);
						return;
					}
					nDiff = 2;
					this.m_bw.Write(CPU386.WORDPREFIX);
					this.m_bw.Write((byte)137);
					break;
				case 4:
					if (bShortForm)
					{
						iInstructionIndex = this.Code(163, nAddress);
						this.AddRelocation(iInstructionIndex, iArea, 1);
						return;
					}
					nDiff = 1;
					this.m_bw.Write((byte)137);
					break;
				default:
					this.DebugAssert(false, "Type size illegal at this position");
					break;
				}
			}
			nDiff += this.CodeModRegRm(bByte, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			iInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(iInstructionIndex, iArea, nDiff);
		}

		/// <summary>
		/// MOV reg, imm32 with a zero immediate; the call relocation at offset 1 makes the address
		/// for nSignatureId be filled in there.
		/// </summary>
		public void CodeGenerateAbsoluteCallRelocation(int iArea, Register byRegDest, int nSignatureId)
		{
			int iInstructionIndex = this.Code((byte)(184 | (byte)byRegDest), 0u);
			this.AddCallRelocation(iInstructionIndex, iArea, 1, nSignatureId);
		}

		/// <summary>
		/// Without an index, MOV reg, imm32 carries the relocated address at offset 1. With an
		/// index, LEA computes address + index*scale, and the relocation lies after the opcode and
		/// ModRM/SIB.
		/// </summary>
		public void CodeLoadAbsoluteAddress(int nAddress, int iArea, Register byRegDest, Register byRegIndex, int nScale)
		{
			int iInstructionIndex;
			if (byRegIndex == Register.NONE)
			{
				iInstructionIndex = this.Code((byte)(184 | (byte)byRegDest), (uint)nAddress);
				this.AddRelocation(iInstructionIndex, iArea, 1);
				return;
			}
			this.m_ms.SetLength(0L);
			this.m_bw.Write((byte)141);
			int nDiff = this.CodeModRegRm((byte)byRegDest, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			iInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(iInstructionIndex, iArea, 1 + nDiff);
		}

		/// <summary>
		/// Absolute load. Reals go onto the x87 stack with FLD (/0). 1- and 2-byte values are
		/// widened to 32 bits with MOVSX or MOVZX by the type's sign; those have two opcode bytes,
		/// so nDiff starts at 2. 4-byte loads use 8B, or the 5-byte A1 form for EAX without an
		/// index.
		/// </summary>
		public void CodeLoadAbsolute(int nAddress, int iArea, TypeClass tc, Register byRegDest, Register byRegIndex, int nScale)
		{
			this.m_ms.SetLength(0L);
			int nDiff = -1;
			int iInstructionIndex = -1;
			byte bByte = (byte)byRegDest;
			if (this.IsRealWithFPU(tc))
			{
				this.IncrementFPUEntries(1);
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)217);
				}
				else
				{
					this.m_bw.Write((byte)221);
				}
				nDiff = 1;
				bByte = 0;
			}
			else
			{
				bool bSigned = this.m_Adapter.IsSigned(tc);
				switch (this.m_Adapter.GetTypeSize(tc))
				{
				case 1:
					nDiff = 2;
					if (bSigned)
					{
						this.m_bw.Write((byte)15);
						this.m_bw.Write((byte)190);
					}
					else
					{
						this.m_bw.Write((byte)15);
						this.m_bw.Write((byte)182);
					}
					break;
				case 2:
					nDiff = 2;
					if (bSigned)
					{
						this.m_bw.Write((byte)15);
						this.m_bw.Write((byte)191);
					}
					else
					{
						this.m_bw.Write((byte)15);
						this.m_bw.Write((byte)183);
					}
					break;
				case 4:
					if (byRegDest == Register.EAX && byRegIndex == Register.NONE)
					{
						iInstructionIndex = this.Code(161, nAddress);
						this.AddRelocation(iInstructionIndex, iArea, 1);
						return;
					}
					nDiff = 1;
					this.m_bw.Write((byte)139);
					break;
				default:
					this.DebugAssert(false, "Type size illegal at this position");
					break;
				}
			}
			nDiff += this.CodeModRegRm(bByte, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			iInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(iInstructionIndex, iArea, nDiff);
		}

		/// <summary>
		/// Reads 64 bits atomically into ECX:EAX with CMPXCHG8B. EDX:EAX and ECX:EBX are all zero:
		/// if memory holds zero it is rewritten with zero, otherwise its contents are loaded into
		/// EDX:EAX. Either way EDX:EAX ends equal to memory, and EDX is then moved to ECX. EBX and
		/// EDX are claimed, so their holders' values are preserved.
		/// </summary>
		public void CodeLoadAbsoluteAtomic64(int nAddress, int iArea, Register byRegIndex, int nScale)
		{
			if (!this.m_CodeGen.bVersionGreaterEqualV351300)
			{
				this.OldCodeLoadAbsoluteAtomic64(nAddress, iArea, byRegIndex, nScale);
				return;
			}
			this.UseReg(Register.EDX);
			this.UseReg(Register.EBX);
			this.CodeLoadConstant(0L, Register.EDX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.EBX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.EAX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.ECX, TypeClass.T_DWORD);
			this.m_ms.SetLength(0L);
			// Two opcode bytes 0F C7 precede the ModRM; with multi-core support the LOCK prefix
			// adds one to the relocation offset.
			int nDiff = 2;
			if (this.m_CodeGen.SupportMultiCore)
			{
				this.m_bw.Write((byte)240);
				nDiff++;
			}
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			nDiff += this.CodeModRegRm(1, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			int nInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(nInstructionIndex, iArea, nDiff);
			this.CodeMove(Register.ECX, Register.EDX);
			this.FreeReg(Register.EBX);
			this.FreeReg(Register.EDX);
		}

		/// <summary>
		/// Same CMPXCHG8B read, with the address first computed into EDI and used as [EDI] without
		/// relocation.
		/// </summary>
		public void CodeLoadRelativeAtomic64(Register byRegBase, int nOffset, Register byRegIndex, int nScale)
		{
			if (!this.m_CodeGen.bVersionGreaterEqualV351300)
			{
				this.OldCodeLoadRelativeAtomic64(byRegBase, nOffset, byRegIndex, nScale);
				return;
			}
			this.UseReg(Register.EDI);
			this.UseReg(Register.EDX);
			this.UseReg(Register.EBX);
			this.CodeLoadRelativeAddress(Register.EDI, byRegBase, nOffset, byRegIndex, nScale);
			this.CodeLoadConstant(0L, Register.EDX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.EBX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.EAX, TypeClass.T_DWORD);
			this.CodeLoadConstant(0L, Register.ECX, TypeClass.T_DWORD);
			this.m_ms.SetLength(0L);
			if (this.m_CodeGen.SupportMultiCore)
			{
				this.m_bw.Write((byte)240);
			}
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			this.CodeModRegRm(1, Register.EDI, Register.NONE, -1, 0, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.CodeMove(Register.ECX, Register.EDX);
			this.FreeReg(Register.EBX);
			this.FreeReg(Register.EDX);
			this.FreeReg(Register.EDI);
		}

		/// <summary>
		/// Older sequence. EAX is loaded with the low dword plus one, so it differs from the value
		/// just read and the compare does not match; CMPXCHG8B then loads memory into EDX:EAX and
		/// leaves memory unchanged, so ECX:EBX need not be prepared. The LOCK prefix is emitted
		/// unconditionally here.
		/// </summary>
		public void OldCodeLoadAbsoluteAtomic64(int nAddress, int iArea, Register byRegIndex, int nScale)
		{
			this.CodeLoadAbsolute(nAddress, iArea, TypeClass.T_DWORD, Register.EAX, byRegIndex, nScale);
			this.CodeIncrementReg(Register.EAX);
			this.UseReg(Register.EDX);
			this.m_ms.SetLength(0L);
			this.m_bw.Write((byte)240);
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			int nDiff = 3;
			nDiff += this.CodeModRegRm(1, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			int nInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(nInstructionIndex, iArea, nDiff);
			this.CodeMove(Register.ECX, Register.EDX);
			this.FreeReg(Register.EDX);
		}

		/// <summary>
		/// Relative form of the older read, with the address computed into EDI first.
		/// </summary>
		public void OldCodeLoadRelativeAtomic64(Register byRegBase, int nOffset, Register byRegIndex, int nScale)
		{
			this.UseReg(Register.EDI);
			this.CodeLoadRelativeAddress(Register.EDI, byRegBase, nOffset, byRegIndex, nScale);
			this.CodeLoadRelative(Register.EAX, Register.EDI, TypeClass.T_DWORD, 0, Register.NONE, -1);
			this.CodeIncrementReg(Register.EAX);
			this.UseReg(Register.EDX);
			this.m_ms.SetLength(0L);
			this.m_bw.Write((byte)240);
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			this.CodeModRegRm(1, Register.EDI, Register.NONE, -1, 0, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.CodeMove(Register.ECX, Register.EDX);
			this.FreeReg(Register.EDX);
			this.FreeReg(Register.EDI);
		}

		/// <summary>
		/// Writes ECX:EAX atomically. The low word moves to EBX so ECX:EBX is the new value, the
		/// current memory is read into EDX:EAX as the expected value, and CMPXCHG8B stores ECX:EBX
		/// if memory still equals it. The index must not be EDX, because EDX is overwritten with
		/// the upper dword before the final instruction uses the index. Unless bLast, EAX is
		/// restored from EBX so the value remains available.
		/// </summary>
		public void CodeStoreAbsoluteAtomic64(int nAddress, int iArea, Register byRegIndex, int nScale, bool bLast)
		{
			this.DebugAssert(!(byRegIndex == Register.EDX), "Invalid register usage!");
			this.UseReg(Register.EBX);
			this.CodeMove(Register.EBX, Register.EAX);
			this.CodeLoadAbsolute(nAddress, iArea, TypeClass.T_DWORD, Register.EAX, byRegIndex, nScale);
			this.UseReg(Register.EDX);
			// The upper dword sits at nAddress + 4.
			this.CodeLoadAbsolute(nAddress + 4, iArea, TypeClass.T_DWORD, Register.EDX, byRegIndex, nScale);
			this.m_ms.SetLength(0L);
			int nDiff = 2;
			if (this.m_CodeGen.SupportMultiCore)
			{
				this.m_bw.Write((byte)240);
				nDiff++;
			}
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			nDiff += this.CodeModRegRm(1, Register.NONE, byRegIndex, nScale, nAddress, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			int nInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(nInstructionIndex, iArea, nDiff);
			this.FreeReg(Register.EDX);
			if (!bLast)
			{
				this.CodeMove(Register.EAX, Register.EBX);
			}
			this.FreeReg(Register.EBX);
		}

		/// <summary>
		/// Relative form of the atomic store; the base must be EDI. The check uses
		/// System.Diagnostics Debug.Assert, which is compiled in because DEBUG is defined at the
		/// top of this file.
		/// </summary>
		public void CodeStoreRelativeAtomic64(Register byRegBase)
		{
			Debug.Assert(byRegBase == Register.EDI, "Invalid register usage");
			this.UseReg(Register.EBX);
			this.CodeMove(Register.EBX, Register.EAX);
			this.UseReg(Register.EDX);
			this.CodeLoadRelative(Register.EAX, byRegBase, TypeClass.T_DWORD, 0, Register.NONE, -1);
			this.CodeLoadRelative(Register.EDX, byRegBase, TypeClass.T_DWORD, 4, Register.NONE, -1);
			this.m_ms.SetLength(0L);
			if (this.m_CodeGen.SupportMultiCore)
			{
				this.m_bw.Write((byte)240);
			}
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)199);
			this.CodeModRegRm(1, byRegBase, Register.NONE, -1, 0, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.FreeReg(Register.EDX);
			this.CodeMove(Register.EAX, Register.EBX);
			this.FreeReg(Register.EBX);
		}

		/// <summary>
		/// Same widening rules as CodeLoadAbsolute, for base + index*scale + nOffset without
		/// relocation. An unsupported size asserts and emits nothing.
		/// </summary>
		public void CodeLoadRelative(Register byRegDest, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
		{
			this.m_ms.SetLength(0L);
			byte bByte = (byte)byRegDest;
			if (this.IsRealWithFPU(tc))
			{
				this.IncrementFPUEntries(1);
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)217);
				}
				else
				{
					this.m_bw.Write((byte)221);
				}
				bByte = 0;
			}
			else
			{
				bool bSigned = this.m_Adapter.IsSigned(tc);
				switch (this.m_Adapter.GetTypeSize(tc))
				{
				case 1:
					this.m_bw.Write((byte)15);
					if (bSigned)
					{
						this.m_bw.Write((byte)190);
						break;
					}
					this.m_bw.Write((byte)182);
					break;
				case 2:
					this.m_bw.Write((byte)15);
					if (bSigned)
					{
						this.m_bw.Write((byte)191);
						break;
					}
					this.m_bw.Write((byte)183);
					break;
				case 4:
					this.m_bw.Write((byte)139);
					break;
				default:
					this.DebugAssert(false, "Type size illegal at this position");
					return;
				}
			}
			this.CodeModRegRm(bByte, byRegBase, byRegIndex, nScale, nOffset, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// FLD of a REAL (D9 /0), or of 8 bytes (DD /0) for any other type, from base + index*scale
		/// + offset, counting one more x87 entry regardless of the FPU setting.
		/// </summary>
		public void CodeLoadFPU(Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
		{
			this.m_ms.SetLength(0L);
			this.IncrementFPUEntries(1);
			if (tc == TypeClass.T_REAL)
			{
				this.m_bw.Write((byte)217);
			}
			else
			{
				this.m_bw.Write((byte)221);
			}
			this.CodeModRegRm(0, byRegBase, byRegIndex, nScale, nOffset, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// Packs mod (2 bits), reg (3 bits) and r/m (3 bits); (1, 2, 4) gives 0x54.
		/// </summary>
		private byte ModRegRm(uint uiMode, uint uiReg, uint uiRm)
		{
			return (byte)((uiMode << 6) | (uiReg << 3) | uiRm);
		}

		/// <summary>
		/// Writes the ModRM, an optional SIB and the displacement for [base + index*scale +
		/// offset], and returns the number of ModRM/SIB bytes (1 or 2). Callers add that count to
		/// their prefix and opcode bytes to locate the displacement for a relocation. byRegBits is
		/// either a register number or an opcode extension (/digit).
		/// </summary>
		public int CodeModRegRm(byte byRegBits, Register byRegBase, Register byRegIndex, int nScale, int nOffset, bool bRelocate, BinaryWriter bwOut)
		{
			// No base and no index: mod 00 with r/m 101 is a bare disp32 absolute address.
			if (byRegBase == Register.NONE && byRegIndex == Register.NONE)
			{
				byte value = this.ModRegRm(0u, byRegBits, 5u);
				bwOut.Write(value);
				bwOut.Write(nOffset);
				return 1;
			}
			// An index with scale 0 is used as an unscaled base.
			if (byRegBase == Register.NONE && byRegIndex != Register.NONE && nScale == 0)
			{
				byRegBase = byRegIndex;
				byRegIndex = Register.NONE;
			}
			// mod 00 with base EBP would mean disp32 without a base, so EBP always gets an
			// explicit displacement, even 0. Relocated operands always get one too.
			bool bHasOffset = true;
			if (nOffset == 0 && !bRelocate && byRegBase != Register.EBP)
			{
				bHasOffset = false;
			}
			bool bShortOffset = false;
			// disp8 is used for -128..127 without relocation, e.g. offset 8 gives mod 01 and
			// offset 200 gives mod 10 with disp32. A relocation needs the full 32-bit field.
			if (bHasOffset && !bRelocate && nOffset >= -128 && nOffset <= 127)
			{
				bShortOffset = true;
			}
			byte byMode = 0;
			if (bHasOffset)
			{
				byMode = ((!bShortOffset) ? ((byte)2) : ((byte)1));
			}
			byte byModRm = 0;
			byte bySib = 0;
			bool bHasSib = false;
			if (byRegIndex == Register.NONE)
			{
				byModRm = this.ModRegRm(byMode, byRegBits, (uint)byRegBase);
				// r/m 100 means a SIB byte follows, so ESP as base needs SIB 0x24 (no index, base
				// ESP).
				if (byRegBase == Register.ESP)
				{
					bySib = this.ModRegRm(0u, 4u, 4u);
					bHasSib = true;
				}
			}
			else
			{
				// With an index r/m is 100. The constants 68 and 132 already carry mod bits 01 and
				// 10, matching byMode, so OR-ing them yields the same byte.
				if (byRegBase == Register.NONE)
				{
					byMode = 0;
					byModRm = this.ModRegRm(byMode, byRegBits, 4u);
				}
				else if (!bHasOffset)
				{
					byModRm = this.ModRegRm(byMode, byRegBits, 4u);
				}
				else if (bShortOffset)
				{
					byModRm = this.ModRegRm(byMode, byRegBits, 68u);
				}
				else
				{
					byModRm = this.ModRegRm(byMode, byRegBits, 132u);
				}
				this.DebugAssert(byRegIndex != Register.ESP, "Index register = ESP");
				byte byScale = 0;
				// Converts the scale factor to the SIB's 2-bit field: 1 to 0, 2 to 1, 4 to 2, 8 to
				// 3; 0 counts as 1.
				switch (nScale)
				{
				case 0:
				case 1:
					byScale = 0;
					break;
				case 2:
					byScale = 1;
					break;
				case 4:
					byScale = 2;
					break;
				case 8:
					byScale = 3;
					break;
				default:
					this.DebugAssert(false, "Wrong scaled index!");
					break;
				}
				bHasSib = true;
				// No base: SIB base 101 with mod 00 selects a disp32 instead of a base register.
				if (byRegBase == Register.NONE)
				{
					bySib = this.ModRegRm(byScale, (uint)byRegIndex, 5u);
				}
				else
				{
					bySib = this.ModRegRm(byScale, (uint)byRegIndex, (uint)byRegBase);
				}
			}
			int result = 1;
			bwOut.Write(byModRm);
			if (bHasSib)
			{
				result++;
				bwOut.Write(bySib);
			}
			if (bHasOffset)
			{
				if (bShortOffset)
				{
					bwOut.Write((sbyte)nOffset);
				}
				else
				{
					bwOut.Write(nOffset);
				}
			}
			return result;
		}

		/// <summary>
		/// Stores to base + index*scale + offset. Reals use FST or FSTP as in CodeStoreAbsolute;
		/// integers use 88, 66 89 or 89 by size. An unsupported size asserts and emits nothing.
		/// </summary>
		public void CodeStoreRelative(Register byRegSrc, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale, bool bLast)
		{
			this.m_ms.SetLength(0L);
			byte bByte = (byte)byRegSrc;
			if (this.IsRealWithFPU(tc))
			{
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)217);
				}
				else
				{
					this.m_bw.Write((byte)221);
				}
				if (bLast)
				{
					this.DecrementFPUEntries(1);
					bByte = 3;
				}
				else
				{
					bByte = 2;
				}
			}
			else
			{
				switch (this.m_Adapter.GetTypeSize(tc))
				{
				case 1:
					this.m_bw.Write((byte)136);
					break;
				case 2:
					this.m_bw.Write(CPU386.WORDPREFIX);
					this.m_bw.Write((byte)137);
					break;
				case 4:
					this.m_bw.Write((byte)137);
					break;
				default:
					this.DebugAssert(false, "Type size illegal at this position");
					return;
				}
			}
			this.CodeModRegRm(bByte, byRegBase, byRegIndex, nScale, nOffset, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// Stores the x87 top regardless of the FPU setting; bLast selects FSTP and decrements the
		/// count.
		/// </summary>
		public void CodeStoreFPU(Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale, bool bLast)
		{
			this.m_ms.SetLength(0L);
			byte bByte = 0;
			if (tc == TypeClass.T_REAL)
			{
				this.m_bw.Write((byte)217);
			}
			else
			{
				this.m_bw.Write((byte)221);
			}
			if (bLast)
			{
				this.DecrementFPUEntries(1);
				bByte = 3;
			}
			else
			{
				bByte = 2;
			}
			this.CodeModRegRm(bByte, byRegBase, byRegIndex, nScale, nOffset, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// LEA is used when there is an offset, an index or a non-zero scale. Callers pass -1 as
		/// the scale without an index, so MOV is reached only with scale 0, and equal registers
		/// then emit nothing. (ECX, ESP, 4, NONE, -1) emits LEA ECX, [ESP+4].
		/// </summary>
		public void CodeLoadRelativeAddress(Register byRegDest, Register byRegBase, int nOffset, Register byRegIndex, int nScale)
		{
			if (nOffset != 0 || byRegIndex != Register.NONE || nScale != 0)
			{
				this.m_ms.SetLength(0L);
				this.m_bw.Write((byte)141);
				this.CodeModRegRm((byte)byRegDest, byRegBase, byRegIndex, nScale, nOffset, bRelocate: false, this.m_bw);
				this.m_bw.Flush();
				this.m_ms.Flush();
				this.Code(this.m_ms.ToArray());
			}
			else if (byRegDest != byRegBase)
			{
				this.CodeMove(byRegDest, byRegBase);
			}
		}

		public void CodeSetcc(Condition cond, Register byRegDest)
		{
			this.CodeSetcc(cond, byRegDest, bFPU: false);
		}

		/// <summary>
		/// SETcc writes only the low byte of byRegDest, so callers zero-extend or mask when the
		/// whole register matters. After an x87 EQ/NE compare the parity flag marks an unordered
		/// result, i.e. a NaN operand. With parity set, 0 is loaded for EQ or 1 for NE and the
		/// SETcc is skipped; without it, the code jumps to the SETcc.
		/// </summary>
		public void CodeSetcc(Condition cond, Register byRegDest, bool bFPU)
		{
			bool bCheckUnordered = bFPU && (cond == Condition.EQ || cond == Condition.NE);
			string stLabel = string.Empty;
			if (bCheckUnordered)
			{
				string stSetLabel = this.m_Adapter.MakeUniqueLabel("Setcc");
				this.CodeJump(Condition.NP, stSetLabel);
				if (cond == Condition.NE)
				{
					this.CodeLoadConstant(1uL, byRegDest);
				}
				else
				{
					this.CodeLoadConstant(0uL, byRegDest);
				}
				stLabel = this.m_Adapter.MakeUniqueLabel("End");
				this.CodeJump(Condition.VOID, stLabel);
				this.DefineLabel(stSetLabel);
			}
			// 0F 90+cond with a register-direct ModRM.
			this.Code(15, (byte)(144 | (byte)cond), (byte)(192 | (byte)byRegDest));
			if (bCheckUnordered)
			{
				this.DefineLabel(stLabel);
			}
		}

		/// <summary>
		/// Aligns ESP down to 16 and keeps the old ESP in the aligned slot: regEDX = ESP, ESP -= 4,
		/// EAX = ESP &amp; 15, ESP -= EAX, [ESP] = old ESP. ESP 0x1008 gives ESP 0x1004, EAX 4, ESP
		/// 0x1000, and [0x1000] holds 0x1008. EAX and regEDX are overwritten. 16 bytes are
		/// recorded: 4 for the slot plus up to 12 of padding.
		/// </summary>
		public void CodeStartStackAlignment16(Register regEDX)
		{
			this.CodeMove(regEDX, Register.ESP);
			this.CodeConstOp(Operator.Subtrahieren, TypeClass.T_DWORD, Register.ESP, 4, OperatorFlags.None);
			this.CodeMove(Register.EAX, Register.ESP);
			this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.EAX, 15, OperatorFlags.None);
			this.CodeIntOp(Operator.Subtrahieren, TypeClass.T_DWORD, Register.ESP, Register.EAX);
			this.CodeStoreRelative(regEDX, Register.ESP, TypeClass.T_DWORD, 0, Register.NONE, -1, bLast: false);
			this.RecordCodeGenStack(16);
		}

		/// <summary>
		/// POP ESP reloads the saved ESP from the slot, so ESP must point at that slot again.
		/// Together with CodePop's -4 this removes the 16 bytes recorded by the start.
		/// </summary>
		public void CodeEndStackAlignment16()
		{
			this.CodePop(Register.ESP);
			this.RecordCodeGenStack(-12);
		}

		/// <summary>
		/// ADD ESP, n, taken off the generator stack or the parameter stack according to
		/// bCodegenStack; zero emits nothing.
		/// </summary>
		public void CodeClearStack(int iSizeStackFrame, bool bCodegenStack)
		{
			if (iSizeStackFrame == 0)
			{
				return;
			}
			this.CodeConstOp(Operator.Addieren, TypeClass.T_DINT, Register.ESP, iSizeStackFrame, OperatorFlags.None);
			if (bCodegenStack)
			{
				this.RecordCodeGenStack(-iSizeStackFrame);
			}
			else
			{
				this.m_nStack -= iSizeStackFrame;
			}
		}

		/// <summary>
		/// Depth counters are updated at once. Newer versions only add to m_nStackToAllocate, so
		/// consecutive allocations merge into one SUB emitted by the next Code call; 8 then 16
		/// bytes give a single SUB ESP, 24. Older versions emit the allocation immediately.
		/// </summary>
		public void CodeAllocateStack(int iSizeStackFrame, bool bCodegeStack)
		{
			if (iSizeStackFrame != 0)
			{
				if (bCodegeStack)
				{
					this.RecordCodeGenStack(iSizeStackFrame);
				}
				else
				{
					this.m_nStack += iSizeStackFrame;
				}
				if (this.m_CodeGen.bVersionGreaterEqualV34100)
				{
					this.m_nStackToAllocate += iSizeStackFrame;
				}
				else
				{
					this.DoCodeAllocateStack(iSizeStackFrame);
				}
			}
		}

		/// <summary>
		/// With Windows stack allocation, frames of a page (4096 bytes) or more touch each page
		/// from the top downwards before ESP moves, as Windows stack growth requires. Smaller
		/// frames, or frames with probing off, use a single SUB.
		/// </summary>
		private void DoCodeAllocateStack(int iSizeStackFrame)
		{
			if (iSizeStackFrame == 0)
			{
				return;
			}
			if (iSizeStackFrame >= 4096 && this.m_bWindowsStackAllocation)
			{
				// ECX is saved; ECX then starts at the old ESP, which is ESP+4 past the saved ECX
				// (older versions use ESP+8). EAX holds the remaining size.
				this.CodePush(Register.ECX);
				this.CodeLoadConstant((long)iSizeStackFrame, Register.EAX, TypeClass.T_DINT);
				this.CodeCompareConst(Register.EAX, 4096);
				if (this.m_CodeGen.bVersionGreaterEqualV34300)
				{
					this.CodeLoadRelativeAddress(Register.ECX, Register.ESP, 4, Register.NONE, -1);
				}
				else
				{
					this.CodeLoadRelativeAddress(Register.ECX, Register.ESP, 8, Register.NONE, -1);
				}
				string stStartLabel = this.m_Adapter.MakeUniqueLabel("__stackallocStart__");
				string stLabel = this.m_Adapter.MakeUniqueLabel("__stackallocEnd__");
				this.CodeJump(Condition.LT_UNSIGNED, stLabel);
				// Loop: move ECX and the remaining size EAX down by a page and touch [ECX] with
				// TEST, until less than a page remains. For size 10000 and old ESP S it touches
				// S-4096 and S-8192, leaving EAX 1808.
				this.DefineLabel(stStartLabel);
				this.CodeConstOp(Operator.Subtrahieren, TypeClass.T_DINT, Register.ECX, 4096, OperatorFlags.None);
				this.CodeConstOp(Operator.Subtrahieren, TypeClass.T_DINT, Register.EAX, 4096, OperatorFlags.None);
				this.Code(new byte[] { 133, 1 });
				this.CodeCompareConst(Register.EAX, 4096);
				this.CodeJump(Condition.GE_UNSIGNED, stStartLabel);
				this.DefineLabel(stLabel);
				// ECX minus the remainder is the final ESP (S-10000 in the example), which is
				// touched too. EAX keeps the address of the saved ECX so ECX can be reloaded after
				// ESP moves.
				this.CodeIntOp(Operator.Subtrahieren, TypeClass.T_DINT, Register.ECX, Register.EAX);
				this.CodeMove(Register.EAX, Register.ESP);
				this.Code(new byte[] { 133, 1 });
				this.CodeMove(Register.ESP, Register.ECX);
				this.CodeLoadRelative(Register.ECX, Register.EAX, TypeClass.T_DINT, 0, Register.NONE, -1);
				if (!this.m_CodeGen.bVersionGreaterEqualV34300)
				{
					this.CodeLoadRelative(Register.EAX, Register.EAX, TypeClass.T_DINT, 4, Register.NONE, -1);
				}
				// Balances the CodePush of ECX, whose slot is left behind when ESP jumps to the
				// new value.
				this.RecordCodeGenStack(-4);
			}
			else
			{
				this.CodeConstOp(Operator.Subtrahieren, TypeClass.T_DINT, Register.ESP, iSizeStackFrame, OperatorFlags.None);
			}
		}

		private void CodeWait()
		{
			this.Code((byte)155);
		}

		/// <summary>
		/// Converts the value in EAX (ECX holding the upper half of 64-bit types, the x87 top for
		/// reals) from tcFrom to tcTo in place. Real to real needs no code. Newer versions return
		/// early only for identical string and real pairs, so an identical integer pair still gets
		/// re-extended below; older versions return on any identical pair.
		/// </summary>
		public void CodeConvert(TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			if (this.m_Adapter.IsReal(tcFrom) && this.m_Adapter.IsReal(tcTo))
			{
				return;
			}
			if (this.m_CodeGen.bVersionGreaterEqualV35800)
			{
				if ((tcFrom == TypeClass.T_STRING && tcTo == TypeClass.T_STRING) || (tcFrom == TypeClass.T_WSTRING && tcTo == TypeClass.T_WSTRING) || (tcFrom == TypeClass.T_REAL && tcTo == TypeClass.T_REAL) || (tcFrom == TypeClass.T_LREAL && tcTo == TypeClass.T_LREAL))
				{
					return;
				}
			}
			else if (tcFrom == tcTo)
			{
				return;
			}
			if (tcFrom == TypeClass.T_BOOL && tcTo == TypeClass.T_BIT)
			{
				return;
			}
			if (tcFrom == TypeClass.T_BIT && tcTo == TypeClass.T_BOOL)
			{
				return;
			}
			switch (tcTo)
			{
			// To BOOL/BIT, TEST EAX, EAX; SETNE AL; MOVZX yields 0 or 1. A 64-bit source first ORs
			// both halves so any set bit counts.
			case TypeClass.T_BOOL:
			case TypeClass.T_BIT:
				switch (tcFrom)
				{
				case TypeClass.T_BOOL:
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_TIME:
				case TypeClass.T_DATE:
				case TypeClass.T_DT:
				case TypeClass.T_TOD:
				case TypeClass.T_PVOID:
				case TypeClass.T_ENUM:
					this.Code(new byte[] { 133, 192 });
					this.CodeSetcc(Condition.NE, Register.EAX);
					this.CodeZeroExtend(Register.EAX, 1);
					break;
				case TypeClass.T_LWORD:
				case TypeClass.T_LINT:
				case TypeClass.T_ULINT:
				case TypeClass.T_LTIME:
				case TypeClass.T_LDATE:
				case TypeClass.T_LDT:
				case TypeClass.T_LTOD:
					this.CodeIntOp(Operator.OR, TypeClass.T_DWORD, Register.EAX, Register.ECX);
					this.CodeConvert(TypeClass.T_DWORD, tcTo, bImplicit: false);
					break;
				default:
					this.DebugAssert(false, "Unsupported conversion!");
					break;
				}
				break;
			case TypeClass.T_BYTE:
			case TypeClass.T_WORD:
			case TypeClass.T_DWORD:
			case TypeClass.T_SINT:
			case TypeClass.T_INT:
			case TypeClass.T_DINT:
			case TypeClass.T_USINT:
			case TypeClass.T_UINT:
			case TypeClass.T_UDINT:
			case TypeClass.T_TIME:
			case TypeClass.T_DATE:
			case TypeClass.T_DT:
			case TypeClass.T_TOD:
			case TypeClass.T_PVOID:
			case TypeClass.T_ENUM:
				switch (tcFrom)
				{
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
					// BOOL/BIT into an integer keeps only bit 0.
					this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.EAX, 1, OperatorFlags.None);
					break;
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_TIME:
				case TypeClass.T_DATE:
				case TypeClass.T_DT:
				case TypeClass.T_TOD:
				case TypeClass.T_PVOID:
				case TypeClass.T_ENUM:
				{
					int typeSize = this.m_Adapter.GetTypeSize(tcFrom);
					int typeSize2 = this.m_Adapter.GetTypeSize(tcTo);
					bool bSignedFrom = this.m_Adapter.IsSigned(tcFrom);
					bool bSignedTo = this.m_Adapter.IsSigned(tcTo);
					// Widening a signed source sign-extends from its own size, then zero-extends
					// to the target size when the target is unsigned: SINT -1 to UINT gives
					// 0xFFFFFFFF, then 0x0000FFFF (65535). Unsigned sources zero-extend from their
					// size. Narrowing or same-size conversions extend from the target size, which
					// drops upper bits: DINT 300 to BYTE gives 44.
					if (typeSize < typeSize2)
					{
						if (bSignedFrom)
						{
							this.CodeSignExtend(Register.EAX, typeSize);
							if (!bSignedTo)
							{
								this.CodeZeroExtend(Register.EAX, typeSize2);
							}
						}
						else
						{
							this.CodeZeroExtend(Register.EAX, typeSize);
						}
					}
					else if (bSignedTo)
					{
						this.CodeSignExtend(Register.EAX, typeSize2);
					}
					else
					{
						this.CodeZeroExtend(Register.EAX, typeSize2);
					}
					break;
				}
				case TypeClass.T_LWORD:
				case TypeClass.T_LINT:
				case TypeClass.T_ULINT:
				case TypeClass.T_LTIME:
				case TypeClass.T_LDATE:
				case TypeClass.T_LDT:
				case TypeClass.T_LTOD:
					// 64-bit to 32-bit ignores ECX and converts the lower half in EAX as DINT or
					// DWORD.
					if (this.m_Adapter.IsSigned(tcFrom))
					{
						this.CodeConvert(TypeClass.T_DINT, tcTo, bImplicit: false);
					}
					else
					{
						this.CodeConvert(TypeClass.T_DWORD, tcTo, bImplicit: false);
					}
					break;
				default:
					this.DebugAssert(false, "Unsupported conversion!");
					break;
				}
				break;
			case TypeClass.T_LWORD:
			case TypeClass.T_LINT:
			case TypeClass.T_ULINT:
			case TypeClass.T_LTIME:
			case TypeClass.T_LDATE:
			case TypeClass.T_LDT:
			case TypeClass.T_LTOD:
				// Real to a 64-bit integer is not emitted inline; the assertion reports that an
				// external function call is needed.
				if (this.m_Adapter.IsReal(tcFrom))
				{
					this.DebugAssert(false, "Conversion needs external function call");
				}
				if (this.m_Adapter.IsLType(tcFrom))
				{
					break;
				}
				switch (tcFrom)
				{
				case TypeClass.T_LWORD:
				case TypeClass.T_LINT:
				case TypeClass.T_ULINT:
				case TypeClass.T_LTIME:
				case TypeClass.T_LDATE:
				case TypeClass.T_LDT:
				case TypeClass.T_LTOD:
					break;
				// BOOL/BIT to 64 bits masks EAX to bit 0 and clears ECX with AND 0.
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
					this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.EAX, 1, OperatorFlags.None);
					this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.ECX, 0, OperatorFlags.None);
					break;
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_TIME:
				case TypeClass.T_DATE:
				case TypeClass.T_DT:
				case TypeClass.T_TOD:
				case TypeClass.T_PVOID:
				case TypeClass.T_ENUM:
					// Newer versions, for explicit conversions from types narrower than 4 bytes,
					// first normalize EAX to the source width, so stray bits above it do not reach
					// the 64-bit result.
					if (this.m_CodeGen.bVersionGreaterEqualV35800 && !bImplicit && this.m_Adapter.GetTypeSize(tcFrom) < 4)
					{
						if (this.m_Adapter.IsSigned(tcFrom))
						{
							this.CodeConvert(TypeClass.T_DINT, tcFrom, bImplicit: false);
						}
						else
						{
							this.CodeConvert(TypeClass.T_DWORD, tcFrom, bImplicit: false);
						}
					}
					// Signed sources use CDQ to copy EAX's sign into EDX, then move it to ECX; -5
					// gives ECX 0xFFFFFFFF. EDX is claimed so its holder's value survives.
					// Unsigned sources clear ECX.
					if (this.m_Adapter.IsSigned(tcFrom))
					{
						this.UseReg(Register.EDX);
						this.Code(153);
						this.CodeMove(Register.ECX, Register.EDX);
						this.FreeReg(Register.EDX);
					}
					else
					{
						this.CodeClearRegister(Register.ECX);
					}
					break;
				default:
					this.DebugAssert(false, "Unsupported conversion!");
					break;
				}
				break;
			case TypeClass.T_REAL:
			case TypeClass.T_LREAL:
				// Integer to REAL or LREAL goes through FILD from the machine stack; both targets
				// share the same code.
				this.DebugAssert(this.FPU && this.m_CodeGen.bVersionGreaterEqualV34400, "Unsupported conversion!");
				switch (tcFrom)
				{
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_TIME:
				case TypeClass.T_DATE:
				case TypeClass.T_DT:
				case TypeClass.T_TOD:
				case TypeClass.T_PVOID:
				case TypeClass.T_ENUM:
					if (this.m_CodeGen.bVersionGreaterEqualV35300 && (tcFrom == TypeClass.T_BOOL || tcFrom == TypeClass.T_BIT))
					{
						this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.EAX, 1, OperatorFlags.None);
					}
					this.IncrementFPUEntries(1);
					// Signed values load with FILD dword [ESP]. Unsigned values are pushed as a
					// 64-bit integer with a zero upper half and loaded with FILD qword [ESP], so
					// 0xFFFFFFFF becomes 4294967295 and not -1. FWAIT follows the load and the
					// pushed bytes are freed.
					if (this.m_Adapter.IsSigned(tcFrom))
					{
						this.CodePush(Register.EAX);
						this.Code(new byte[] { 219, 4, 36 });
						this.Code(155);
						this.CodeClearStack(4, bCodegenStack: true);
					}
					else
					{
						this.Code(104, 0u);
						this.RecordCodeGenStack(4);
						this.CodePush(Register.EAX);
						this.Code(new byte[] { 223, 44, 36 });
						this.Code(155);
						this.CodeClearStack(8, bCodegenStack: true);
					}
					break;
				default:
					this.DebugAssert(false, "Unsupported conversion!");
					break;
				}
				break;
			default:
				this.DebugAssert(false, "Unsupported conversion!");
				break;
			}
		}

		/// <summary>
		/// CMP reg, imm32; EAX uses the shorter 3D form.
		/// </summary>
		public void CodeCompareConst(Register byReg, int nImmediate)
		{
			if (byReg == Register.EAX)
			{
				this.Code(61, nImmediate);
			}
			else
			{
				this.Code(129, (byte)(248 | (byte)byReg), nImmediate);
			}
		}

		/// <summary>
		/// Applies an immediate to a register and returns the index of the emitted instruction, or
		/// -1 if nothing was emitted. Group-1 operations use the 3-byte 83 form for immediates in
		/// -128..127, which the CPU sign-extends, otherwise the 5-byte EAX form or the 6-byte 81
		/// form. ADD ESP, 8 is 83 C4 08; ADD ESP, 200 is 81 C4 C8 00 00 00.
		/// </summary>
		public int CodeConstOp(Operator op, TypeClass tc, Register byReg, int nImmediate, OperatorFlags Flags)
		{
			bool bEax = byReg == Register.EAX;
			int result = -1;
			switch (op)
			{
			// NOT is emitted as XOR with the immediate, so the immediate is the mask of bits to
			// invert.
			case Operator.NOT:
				if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(240 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(53, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(240 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.UND:
			case Operator.UNDNOT:
				if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(224 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(37, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(224 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.OR:
			case Operator.ORNOT:
				if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(200 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(13, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(200 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.XOR:
			case Operator.XORNOT:
				if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(240 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(53, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(240 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
				// SubtractWithBorrow selects SBB (/3), which includes the borrow of a preceding
				// SUB; otherwise SUB (/5).
				if ((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow)
				{
					if (nImmediate >= -128 && nImmediate <= 127)
					{
						result = this.Code(131, (byte)(216 | (byte)byReg), (byte)nImmediate);
					}
					else if (bEax)
					{
						result = this.Code(29, nImmediate);
					}
					else
					{
						result = this.Code(129, (byte)(216 | (byte)byReg), nImmediate);
					}
				}
				else if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(232 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(45, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(232 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
				// AddWithCarry selects ADC (/2); otherwise ADD (/0).
				if ((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry)
				{
					if (nImmediate >= -128 && nImmediate <= 127)
					{
						result = this.Code(131, (byte)(208 | (byte)byReg), (byte)nImmediate);
					}
					else if (bEax)
					{
						result = this.Code(21, nImmediate);
					}
					else
					{
						result = this.Code(129, (byte)(208 | (byte)byReg), nImmediate);
					}
				}
				else if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(192 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(5, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(192 | (byte)byReg), nImmediate);
				}
				break;
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				// Every comparison emits one CMP whose flags feed a later jump or SETcc chosen
				// through TranslateCondition. BOOL/BIT compare only the low byte (3C, or 80 /7).
				if (tc == TypeClass.T_BOOL || tc == TypeClass.T_BIT)
				{
					if (bEax)
					{
						result = this.Code(60, (byte)nImmediate);
					}
					else
					{
						result = this.Code(128, (byte)(248 | (byte)byReg), (byte)nImmediate);
					}
				}
				else if (nImmediate >= -128 && nImmediate <= 127)
				{
					result = this.Code(131, (byte)(248 | (byte)byReg), (byte)nImmediate);
				}
				else if (bEax)
				{
					result = this.Code(61, nImmediate);
				}
				else
				{
					result = this.Code(129, (byte)(248 | (byte)byReg), nImmediate);
				}
				break;
			// SHL by 1 uses the shorter D1 form. Signed types are sign-extended again from their
			// size so the result wraps like the narrow type: SINT 0x40 << 1 = 0x80 becomes -128.
			case Operator.SHL:
				if (nImmediate == 1)
				{
					result = this.Code(209, (byte)(224 | (byte)byReg));
				}
				else
				{
					result = this.Code(193, (byte)(224 | (byte)byReg), (byte)nImmediate);
				}
				if (this.m_Adapter.IsSigned(tc))
				{
					this.CodeSignExtend(byReg, this.m_Adapter.GetTypeSize(tc));
				}
				break;
			// Signed types shift with SAR (/7) to keep the sign; unsigned types with SHR (/5).
			case Operator.SHR:
				if (this.m_Adapter.IsSigned(tc))
				{
					if (nImmediate == 1)
					{
						result = this.Code(209, (byte)(248 | (byte)byReg));
					}
					else
					{
						result = this.Code(193, (byte)(248 | (byte)byReg), (byte)nImmediate);
					}
				}
				else if (nImmediate == 1)
				{
					result = this.Code(209, (byte)(232 | (byte)byReg));
				}
				else
				{
					result = this.Code(193, (byte)(232 | (byte)byReg), (byte)nImmediate);
				}
				break;
			// Rotates use the type's own width (8-bit C0/D0 opcodes, 66-prefixed for 16 bits) so
			// bits wrap inside the type: BYTE 0x81 ROL 1 gives 0x03, where a 32-bit rotate would
			// give 0x102. Signed types are sign-extended afterwards.
			case Operator.ROL:
			{
				int typeSize = this.m_Adapter.GetTypeSize(tc);
				bool bWord = false;
				if (typeSize == 2)
				{
					bWord = true;
				}
				if (nImmediate == 1)
				{
					byte bOpCode = 209;
					if (typeSize == 1)
					{
						bOpCode = 208;
					}
					byte by = (byte)(192 | (byte)byReg);
					if (bWord)
					{
						result = this.Code(102, bOpCode, by);
					}
					else
					{
						result = this.Code(bOpCode, by);
					}
				}
				else
				{
					byte bOpCode2 = 193;
					if (typeSize == 1)
					{
						bOpCode2 = 192;
					}
					byte by2 = (byte)(192 | (byte)byReg);
					if (bWord)
					{
						result = this.Code(102, bOpCode2, by2, (byte)nImmediate);
					}
					else
					{
						result = this.Code(bOpCode2, by2, (byte)nImmediate);
					}
				}
				if (this.m_Adapter.IsSigned(tc))
				{
					this.CodeSignExtend(byReg, typeSize);
				}
				break;
			}
			// Same as ROL with ModRM reg field /1.
			case Operator.ROR:
			{
				int typeSize = this.m_Adapter.GetTypeSize(tc);
				bool bWord = false;
				if (typeSize == 2)
				{
					bWord = true;
				}
				if (nImmediate == 1)
				{
					byte bOpCode3 = 209;
					if (typeSize == 1)
					{
						bOpCode3 = 208;
					}
					byte by3 = (byte)(200 | (byte)byReg);
					if (bWord)
					{
						result = this.Code(102, bOpCode3, by3);
					}
					else
					{
						result = this.Code(bOpCode3, by3);
					}
				}
				else
				{
					byte bOpCode4 = 193;
					if (typeSize == 1)
					{
						bOpCode4 = 192;
					}
					byte by4 = (byte)(200 | (byte)byReg);
					if (bWord)
					{
						result = this.Code(102, bOpCode4, by4, (byte)nImmediate);
					}
					else
					{
						result = this.Code(bOpCode4, by4, (byte)nImmediate);
					}
				}
				if (this.m_Adapter.IsSigned(tc))
				{
					this.CodeSignExtend(byReg, typeSize);
				}
				break;
			}
			default:
				this.DebugAssert(false, "Operator not allowed");
				break;
			}
			return result;
		}

		/// <summary>
		/// x87 operations on the top entries. The unary ones (FABS, FCOS, FSIN, FSQRT) keep the
		/// depth; the binary ones combine ST0 and ST1, pop, and count one entry less.
		/// </summary>
		public void CodeFPUOp(Operator op, bool bReverse)
		{
			switch (op)
			{
			case Operator.ABS:
				this.Code(new byte[] { 217, 225 });
				break;
			case Operator.COS:
				this.Code(new byte[] { 217, 255 });
				break;
			case Operator.SIN:
				this.Code(new byte[] { 217, 254 });
				break;
			case Operator.SQRT:
				this.Code(new byte[] { 217, 250 });
				break;
			// FSUBP gives ST1 - ST0, the earlier operand minus the later; bReverse uses FSUBRP for
			// ST0 - ST1. Division (FDIVP/FDIVRP) follows the same pattern.
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
				this.DecrementFPUEntries(1);
				if (bReverse)
				{
					this.Code(new byte[] { 222, 225 });
				}
				else
				{
					this.Code(new byte[] { 222, 233 });
				}
				break;
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
				this.DecrementFPUEntries(1);
				this.Code(new byte[] { 222, 193 });
				break;
			case Operator.Multiplizieren:
			case Operator.MultiplizierenNoCheck:
				this.DecrementFPUEntries(1);
				this.Code(new byte[] { 222, 201 });
				break;
			case Operator.Dividieren:
			case Operator.DividierenNoCheck:
				this.DecrementFPUEntries(1);
				if (bReverse)
				{
					this.Code(new byte[] { 222, 241 });
				}
				else
				{
					this.Code(new byte[] { 222, 249 });
				}
				break;
			// FCOM ST1, then FNSTSW AX and SAHF move the x87 condition bits into the CPU flags,
			// overwriting AX. The 2-byte conditional jump skips the FXCH, and FFREE plus FINCSTP
			// then drop the top. For newer MIN, JA skips when ST0 > ST1 and the larger ST0 is
			// dropped, leaving the smaller.
			case Operator.MIN:
			case Operator.MAX:
			{
				this.DecrementFPUEntries(1);
				this.Code(new byte[] { 216, 209 });
				this.Code(new byte[] { 223, 224 });
				this.Code(158);
				bool bNewVersion = this.m_CodeGen.bVersionGreaterEqualV35700;
				if (bNewVersion)
				{
					if (op == Operator.MIN)
					{
						this.Code(new byte[] { 119, 2 });
					}
					else
					{
						this.Code(new byte[] { 118, 2 });
					}
				}
				else if (op == Operator.MAX)
				{
					this.Code(new byte[] { 114, 2 });
				}
				else
				{
					this.Code(new byte[] { 115, 2 });
				}
				this.Code(new byte[] { 217, 201 });
				this.Code(new byte[] { 221, 192 });
				this.Code(new byte[] { 217, 247 });
				break;
			}
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				// Compares and pops both operands, leaving the result only in the CPU flags; AX is
				// overwritten by the status word. Newer versions use the unordered FUCOMPP for
				// EQ/NE, which CodeSetcc pairs with its parity check, and FCOMPP for orderings.
				if (this.m_CodeGen.bVersionGreaterEqualV35700)
				{
					this.DecrementFPUEntries(2);
					if (op == Operator.GleichAlle || op == Operator.UngleichAlle || op == Operator.GleichAlleNoCheck || op == Operator.UngleichAlleNoCheck)
					{
						this.Code(new byte[] { 218, 233 });
						this.Code(new byte[] { 223, 224 });
						this.Code(158);
					}
					else
					{
						this.Code(new byte[] { 222, 217 });
						this.Code(new byte[] { 223, 224 });
						this.Code(158);
					}
				}
				else
				{
					this.DecrementFPUEntries(2);
					this.Code(new byte[] { 222, 217 });
					this.Code(new byte[] { 223, 224 });
					this.Code(158);
				}
				break;
			default:
				this.DebugAssert(false, "Unsupported real operation");
				break;
			}
		}

		/// <summary>
		/// 8-bit AND, OR and XOR reg, reg (22, 0A, 32) and NOT r/m8 (F6 /2), using the register
		/// numbers as byte registers.
		/// </summary>
		public void CodeByteOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource)
		{
			byte bSrcDst = (byte)(((byte)byRegDest << 3) | (byte)byRegSource);
			switch (op)
			{
			case Operator.UND:
			case Operator.UNDNOT:
				this.Code(34, (byte)(192 + bSrcDst));
				break;
			case Operator.OR:
			case Operator.ORNOT:
				this.Code(10, (byte)(192 + bSrcDst));
				break;
			case Operator.XOR:
			case Operator.XORNOT:
				this.Code(50, (byte)(192 + bSrcDst));
				break;
			case Operator.NOT:
				this.Code(246, (byte)(208 + (byte)byRegSource));
				break;
			default:
				this.DebugAssert(false, "Byte operator not implemented");
				break;
			}
		}

		/// <summary>
		/// RDTSC loads the counter into EDX:EAX; EDX is moved to ECX to give the ECX:EAX layout of
		/// 64-bit values. EDX is claimed because RDTSC overwrites it.
		/// </summary>
		public bool CodeGetLTick()
		{
			this.UseReg(Register.EDX);
			this.Code(new byte[] { 15, 49 });
			this.CodeMove(Register.ECX, Register.EDX);
			this.FreeReg(Register.EDX);
			return true;
		}

		/// <summary>
		/// MFENCE.
		/// </summary>
		public void CodeMemoryBarrier()
		{
			this.Code(new byte[] { 15, 174, 240 });
		}

		/// <summary>
		/// LOCK XADD [EDX], EAX adds EAX to the dword at EDX and leaves the old value in EAX.
		/// </summary>
		public void CodeXAdd(TypeClass tc)
		{
			this.DebugAssert(this.m_Adapter.GetTypeSize(tc) == 4, "Invalid type for operator __XADD");
			this.Code(new byte[] { 240, 15, 193, 2 });
		}

		/// <summary>
		/// LOCK CMPXCHG [EDX], ECX replaces the dword at EDX with ECX if it equals EAX. ZF reports
		/// success and becomes 0 or 1 in EAX through SETE and AND 1.
		/// </summary>
		public void CodeCompareAndSwap(TypeClass tc)
		{
			this.DebugAssert(this.m_Adapter.GetTypeSize(tc) == 4, "Invalid type for operator __COMPARE_AND_SWAP");
			this.m_ms.SetLength(0L);
			this.m_bw.Write((byte)240);
			this.m_bw.Write((byte)15);
			this.m_bw.Write((byte)177);
			this.CodeModRegRm(1, Register.EDX, Register.NONE, 0, 0, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
			this.CodeSetcc(Condition.EQ, Register.EAX);
			this.CodeConstOp(Operator.UND, TypeClass.T_DWORD, Register.EAX, 1, OperatorFlags.None);
		}

		/// <summary>
		/// Register-to-register operation; ALU cases compute dest = dest op source, and comparison
		/// operators only set flags.
		/// </summary>
		public void CodeIntOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource)
		{
			byte bSrcDst = (byte)(((byte)byRegDest << 3) | (byte)byRegSource);
			bool bSigned = this.m_Adapter.IsSigned(tc);
			switch (op)
			{
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
				this.Code(3, (byte)(192 + bSrcDst));
				break;
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
				this.Code(43, (byte)(192 + bSrcDst));
				break;
			// MUL and IMUL take EAX implicitly and write the upper half of the product to EDX,
			// hence the EAX check.
			case Operator.Multiplizieren:
			case Operator.MultiplizierenNoCheck:
				this.DebugAssert(byRegDest == Register.EAX, "Operator only allowed on EAX");
				if (bSigned)
				{
					this.Code(247, (byte)(232 | (byte)byRegSource));
				}
				else
				{
					this.Code(247, (byte)(224 | (byte)byRegSource));
				}
				break;
			case Operator.Dividieren:
			case Operator.Modulo:
			case Operator.DividierenNoCheck:
				this.DebugAssert(byRegDest == Register.EAX, "Operator only allowed on EAX");
				// Modulo guards against a zero divisor: OR ECX, ECX; JNZ +7 skips XOR EAX, EAX (2
				// bytes) and MOV ECX, 1 (5 bytes). A zero ECX thus becomes 0 / 1, giving 0.
				if (op == Operator.Modulo)
				{
					this.Code(new byte[] { 11, 201 });
					this.Code(new byte[] { 117, 7 });
					this.CodeClearRegister(Register.EAX);
					this.Code(185, 1u);
				}
				// EDX is the dividend's upper half: CDQ sign-extends for signed types, XOR EDX,
				// EDX clears it for unsigned ones. The quotient lands in EAX and the remainder in
				// EDX, which Modulo swaps into EAX.
				this.UseReg(Register.EDX);
				if (bSigned)
				{
					this.Code(153);
					this.Code(247, (byte)(248 + (byte)byRegSource));
				}
				else
				{
					this.Code(new byte[] { 51, 210 });
					this.Code(247, (byte)(240 + (byte)byRegSource));
				}
				if (op == Operator.Modulo)
				{
					this.CodeExchange(Register.EAX, Register.EDX);
				}
				this.FreeReg(Register.EDX);
				break;
			case Operator.MIN:
			case Operator.MAX:
				// After the compare, a 2-byte jump skips MOV dest, src when dest already wins: MIN
				// keeps dest if smaller (JL/JB), MAX if greater or equal (JGE/JAE). For strings
				// the registers hold addresses, so the address of the winning string is kept.
				if (tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING)
				{
					this.CodeStringCompare(byRegDest, byRegSource, tc);
				}
				else
				{
					this.CodeCompareRegs(byRegDest, byRegSource, tc);
				}
				if (bSigned)
				{
					if (op == Operator.MIN)
					{
						this.Code(new byte[] { 124, 2 });
					}
					else
					{
						this.Code(new byte[] { 125, 2 });
					}
				}
				else if (op == Operator.MIN)
				{
					this.Code(new byte[] { 114, 2 });
				}
				else
				{
					this.Code(new byte[] { 115, 2 });
				}
				this.CodeMove(byRegDest, byRegSource);
				break;
			case Operator.UND:
			case Operator.UNDNOT:
				this.Code(35, (byte)(192 + bSrcDst));
				break;
			case Operator.OR:
			case Operator.ORNOT:
				this.Code(11, (byte)(192 + bSrcDst));
				break;
			case Operator.XOR:
			case Operator.XORNOT:
				this.Code(51, (byte)(192 + bSrcDst));
				break;
			case Operator.NOT:
				this.Code(247, (byte)(208 + (byte)byRegSource));
				break;
			// CMP src, 0; JGE +2 skips the 2-byte NEG; the result stays in byRegSource.
			case Operator.ABS:
				this.CodeCompareConst(byRegSource, 0);
				this.Code(new byte[] { 125, 2 });
				this.CodeNegateRegister(byRegSource);
				break;
			// Variable shifts take their count from CL (D3 group).
			case Operator.SHR:
				if (this.m_Adapter.IsSigned(tc))
				{
					this.Code(211, (byte)(248 | (byte)byRegDest));
				}
				else
				{
					this.Code(211, (byte)(232 | (byte)byRegDest));
				}
				break;
			case Operator.SHL:
				this.Code(211, (byte)(224 | (byte)byRegDest));
				if (this.m_Adapter.IsSigned(tc))
				{
					this.CodeSignExtend(byRegDest, this.m_Adapter.GetTypeSize(tc));
				}
				break;
			// Only CL can hold a variable rotate count, hence the ECX check; the width handling
			// matches CodeConstOp.
			case Operator.ROL:
			case Operator.ROR:
			{
				this.DebugAssert(byRegSource == Register.ECX, "Only ECX allowed!");
				TypeClass typeClass = tc;
				int typeSize = this.m_Adapter.GetTypeSize(typeClass);
				bool bWord = false;
				if (typeSize == 2)
				{
					bWord = true;
				}
				byte bOpCode = 211;
				if (typeSize == 1)
				{
					bOpCode = 210;
				}
				if (op == Operator.ROL)
				{
					byte by = (byte)(192 | (byte)byRegDest);
					if (bWord)
					{
						this.Code(102, bOpCode, by);
					}
					else
					{
						this.Code(bOpCode, by);
					}
				}
				else if (op == Operator.ROR)
				{
					byte by2 = (byte)(200 | (byte)byRegDest);
					if (bWord)
					{
						this.Code(102, bOpCode, by2);
					}
					else
					{
						this.Code(bOpCode, by2);
					}
				}
				else
				{
					this.DebugAssert(false, "Wrong shift operation!");
					break;
				}
				if (this.m_Adapter.IsSigned(typeClass))
				{
					this.CodeSignExtend(byRegDest, typeSize);
				}
				break;
			}
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				if (tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING)
				{
					this.CodeStringCompare(byRegDest, byRegSource, tc);
				}
				else
				{
					this.CodeCompareRegs(byRegDest, byRegSource, tc);
				}
				break;
			default:
				this.DebugAssert(false, "Operator not defined");
				break;
			}
		}

		/// <summary>
		/// Operation with a memory operand at an absolute address in area iArea, relocated at
		/// nDiff, i.e. after the opcode and ModRM. For REAL/LREAL the x87 memory forms (D8 for 4
		/// bytes, DC for 8) are used, and byRegDest is replaced by the register whose number equals
		/// the needed /digit: EAX 0 FADD, ECX 1 FMUL, EBX 3 FCOMP, ESP 4 FSUB, EBP 5 FSUBR, ESI 6
		/// FDIV, EDI 7 FDIVR.
		/// </summary>
		public void CodeRegMemOp(Operator op, TypeClass tc, Register byRegDest, int iArea, int nOffset, OperatorFlags Flags)
		{
			this.DebugAssert(this.m_Adapter.GetTypeSize(tc) >= 4, "Invalid operand size");
			this.m_ms.SetLength(0L);
			int nDiff = 1;
			bool bInternalFPU = false;
			switch (op)
			{
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)216);
					byRegDest = Register.EAX;
				}
				else if (tc == TypeClass.T_LREAL)
				{
					this.m_bw.Write((byte)220);
					byRegDest = Register.EAX;
				}
				else if ((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry)
				{
					this.m_bw.Write((byte)19);
				}
				else
				{
					this.m_bw.Write((byte)3);
				}
				break;
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)216);
					if ((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse)
					{
						byRegDest = Register.EBP;
					}
					else
					{
						byRegDest = Register.ESP;
					}
				}
				else if (tc == TypeClass.T_LREAL)
				{
					this.m_bw.Write((byte)220);
					if ((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse)
					{
						byRegDest = Register.EBP;
					}
					else
					{
						byRegDest = Register.ESP;
					}
				}
				else if ((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow)
				{
					this.m_bw.Write((byte)27);
				}
				else
				{
					this.m_bw.Write((byte)43);
				}
				break;
			case Operator.Multiplizieren:
			case Operator.MultiplizierenNoCheck:
				this.DebugAssert(IsRealWithFPU(tc), "Operator only supported for (L)REAL's");
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)216);
					byRegDest = Register.ECX;
				}
				else
				{
					this.m_bw.Write((byte)220);
					byRegDest = Register.ECX;
				}
				break;
			case Operator.Dividieren:
			case Operator.DividierenNoCheck:
				this.DebugAssert(IsRealWithFPU(tc), "Operator only supported for (L)REAL's");
				if (tc == TypeClass.T_REAL)
				{
					this.m_bw.Write((byte)216);
					if ((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse)
					{
						byRegDest = Register.EDI;
					}
					else
					{
						byRegDest = Register.ESI;
					}
				}
				else if (tc == TypeClass.T_LREAL)
				{
					this.m_bw.Write((byte)220);
					if ((Flags & OperatorFlags.Reverse) == OperatorFlags.Reverse)
					{
						byRegDest = Register.EDI;
					}
					else
					{
						byRegDest = Register.ESI;
					}
				}
				break;
			case Operator.UND:
			case Operator.UNDNOT:
				this.DebugAssert(!this.m_Adapter.IsReal(tc), "Operator AND not supported for (L)REAL");
				this.m_bw.Write((byte)35);
				break;
			case Operator.OR:
			case Operator.ORNOT:
				this.DebugAssert(!this.m_Adapter.IsReal(tc), "Operator OR not supported for (L)REAL");
				this.m_bw.Write((byte)11);
				break;
			case Operator.XOR:
			case Operator.XORNOT:
				this.DebugAssert(!this.m_Adapter.IsReal(tc), "Operator XOR not supported for (L)REAL");
				this.m_bw.Write((byte)51);
				break;
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				// Older-version real comparisons: FCOMP pops one entry, and bInternalFPU appends
				// FNSTSW AX and SAHF to copy the result into the CPU flags.
				if (tc == TypeClass.T_REAL)
				{
					this.DebugAssert(!this.m_CodeGen.bVersionGreaterEqualV35700, "Invalid operation");
					this.m_bw.Write((byte)216);
					byRegDest = Register.EBX;
					this.DecrementFPUEntries(1);
					bInternalFPU = true;
				}
				else if (tc == TypeClass.T_LREAL)
				{
					this.DebugAssert(!this.m_CodeGen.bVersionGreaterEqualV35700, "Invalid operation");
					this.m_bw.Write((byte)220);
					byRegDest = Register.EBX;
					this.DecrementFPUEntries(1);
					bInternalFPU = true;
				}
				else
				{
					this.m_bw.Write((byte)59);
				}
				break;
			default:
				this.DebugAssert(false, "Invalid operand");
				break;
			}
			nDiff += this.CodeModRegRm((byte)byRegDest, Register.NONE, Register.NONE, -1, nOffset, bRelocate: true, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			int nInstructionIndex = this.Code(this.m_ms.ToArray());
			this.AddRelocation(nInstructionIndex, iArea, nDiff);
			if (bInternalFPU)
			{
				this.Code(new byte[] { 223, 224 });
				this.Code(158);
			}
		}

		/// <summary>
		/// Register with [base + offset] and no relocation. Only 32-bit ALU and compare operators
		/// are accepted; anything else asserts and emits nothing. ADC and SBB are selected by the
		/// flags as in the absolute form.
		/// </summary>
		public void CodeRegMemOp(Operator op, TypeClass tc, Register byRegDest, Register byRegBase, int nOffset, OperatorFlags Flags)
		{
			this.DebugAssert(this.m_Adapter.GetTypeSize(tc) == 4, "Invalid operand size");
			switch (op)
			{
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
			case Operator.UND:
			case Operator.UNDNOT:
			case Operator.OR:
			case Operator.ORNOT:
			case Operator.XOR:
			case Operator.XORNOT:
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				break;
			default:
				this.DebugAssert(false, "Invalid operand");
				return;
			}
			this.m_ms.SetLength(0L);
			switch (op)
			{
			case Operator.Addieren:
			case Operator.AddierenNoCheck:
				if ((Flags & OperatorFlags.AddWithCarry) == OperatorFlags.AddWithCarry)
				{
					this.m_bw.Write((byte)19);
				}
				else
				{
					this.m_bw.Write((byte)3);
				}
				break;
			case Operator.Subtrahieren:
			case Operator.SubtrahierenNoCheck:
				if ((Flags & OperatorFlags.SubtractWithBorrow) == OperatorFlags.SubtractWithBorrow)
				{
					this.m_bw.Write((byte)27);
				}
				else
				{
					this.m_bw.Write((byte)43);
				}
				break;
			case Operator.UND:
			case Operator.UNDNOT:
				this.m_bw.Write((byte)35);
				break;
			case Operator.OR:
			case Operator.ORNOT:
				this.m_bw.Write((byte)11);
				break;
			case Operator.XOR:
			case Operator.XORNOT:
				this.m_bw.Write((byte)51);
				break;
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
				this.m_bw.Write((byte)59);
				break;
			}
			this.CodeModRegRm((byte)byRegDest, byRegBase, Register.NONE, -1, nOffset, bRelocate: false, this.m_bw);
			this.m_bw.Flush();
			this.m_ms.Flush();
			this.Code(this.m_ms.ToArray());
		}

		/// <summary>
		/// Atomic test-and-set of bit 0 of the word at the address in EAX. The address moves to ESI
		/// and EAX is cleared. LOCK BTS word [ESI], 0 copies the old bit to CF and sets it, and ADC
		/// EAX, 0 turns CF into 0 or 1.
		/// </summary>
		public void CodeTestAndSet()
		{
			this.UseReg(Register.ESI);
			this.CodeMove(Register.ESI, Register.EAX);
			this.CodeClearRegister(Register.EAX);
			this.Code(240, 102, 15, 186, 46, 0);
			this.Code(new byte[] { 131, 208, 0 });
			this.FreeReg(Register.ESI);
		}

		/// <summary>
		/// Copies uiSize bytes from [ESI] to [EDI] with string moves. Both pointers advance, so EDI
		/// ends just past the copy. For STRING and WSTRING the terminator (1 or 2 bytes) is not
		/// copied but written as zero, so the destination always ends with a terminator.
		/// </summary>
		public void CodeMemcopy(Register byRegDest, Register byRegSource, uint uiSize, TypeClass tc)
		{
			this.DebugAssert(byRegDest == Register.EDI && byRegSource == Register.ESI, "CodeMemcopy");
			if (tc == TypeClass.T_STRING)
			{
				uiSize--;
			}
			if (tc == TypeClass.T_WSTRING)
			{
				uiSize -= 2;
			}
			// Bytewise REP MOVSB within one version range or when MemcopyBytewise is set;
			// otherwise dword moves plus a tail.
			if (this.m_CodeGen.bVersionGreaterEqualV35910 && !this.m_CodeGen.bVersionGreaterEqualV35960 || this.m_CodeGen.MemcopyBytewise)
			{
				this.UseReg(Register.ECX);
				this.CodeLoadConstant(uiSize, Register.ECX);
				this.Code(new byte[] { 243, 164 });
				this.FreeReg(Register.ECX);
			}
			else
			{
				// Above 7 bytes, REP MOVSD moves size/4 dwords and leaves size%4; at most 7 bytes
				// reach the single moves. 23 bytes: ECX = 5, then MOVSW and MOVSB for the 3 left.
				// 7 bytes: MOVSD, MOVSW, MOVSB.
				if (uiSize > 7)
				{
					uint uiImmediate = uiSize / 4;
					uiSize %= 4;
					this.UseReg(Register.ECX);
					this.CodeLoadConstant(uiImmediate, Register.ECX);
					this.Code(new byte[] { 243, 165 });
					this.FreeReg(Register.ECX);
				}
				if (uiSize >= 4)
				{
					this.Code(165);
					uiSize -= 4;
				}
				if (uiSize >= 2)
				{
					this.Code(new byte[] { 102, 165 });
					uiSize -= 2;
				}
				if (uiSize > 0)
				{
					this.Code(164);
				}
			}
			// MOV byte [EDI], 0 or MOV word [EDI], 0 writes the terminator at the end of the copy.
			if (tc == TypeClass.T_STRING)
			{
				this.Code(new byte[] { 198, 7, 0 });
			}
			if (tc == TypeClass.T_WSTRING)
			{
				this.Code(102, 199, 7, 0, 0);
			}
		}

		/// <summary>
		/// Compares two terminated strings addressed by byDest and bySource and leaves the result
		/// in the CPU flags of the last element compare. Pointers are moved into EDI and ESI when
		/// needed; those registers are claimed, and the assertions require that the other operand
		/// is not in the register being overwritten. EAX is pushed around the loop because AL/AX is
		/// used.
		/// </summary>
		public void CodeStringCompare(Register byDest, Register bySource, TypeClass tc)
		{
			if (byDest != Register.EDI)
			{
				this.DebugAssert(!(bySource == Register.EDI), "Stringcompare register mismatch");
				this.UseReg(Register.EDI);
				this.CodeMove(Register.EDI, byDest);
			}
			if (bySource != Register.ESI)
			{
				this.DebugAssert(!(byDest == Register.ESI), "Stringcompare register mismatch");
				this.UseReg(Register.ESI);
				this.CodeMove(Register.ESI, bySource);
			}
			this.CodePush(Register.EAX);
			switch (tc)
			{
			// Loop: load AL from [EDI] and compare with [ESI]; JNE +6 leaves on a difference.
			// Otherwise both pointers advance, OR AL, AL tests for the terminator, and JNE -12
			// loops. The distances count these fixed instructions (2+2+2+1+1+2+2 = 12), so
			// changing any of them changes the offsets.
			case TypeClass.T_STRING:
				this.Code(new byte[] { 138, 7 });
				this.Code(new byte[] { 58, 6 });
				this.Code(new byte[] { 117, 6 });
				this.CodeIncrementReg(Register.EDI);
				this.CodeIncrementReg(Register.ESI);
				this.Code(new byte[] { 10, 192 });
				this.Code(new byte[] { 117, 244 });
				break;
			// Same loop over 16-bit units with 66-prefixed forms and two increments per pointer,
			// giving JNE +9 and JNE -17.
			case TypeClass.T_WSTRING:
				this.Code(new byte[] { 102, 139, 7 });
				this.Code(new byte[] { 102, 59, 6 });
				this.Code(new byte[] { 117, 9 });
				this.CodeIncrementReg(Register.EDI);
				this.CodeIncrementReg(Register.EDI);
				this.CodeIncrementReg(Register.ESI);
				this.CodeIncrementReg(Register.ESI);
				this.Code(new byte[] { 102, 11, 192 });
				this.Code(new byte[] { 117, 239 });
				break;
			default:
				this.DebugAssert(false, "Stringcompare (unknown type)");
				break;
			}
			// POP does not change flags, so the comparison reaches the caller's jump or SETcc;
			// FreeReg's POPs keep it too.
			this.CodePop(Register.EAX);
			if (bySource != Register.ESI)
			{
				this.FreeReg(Register.ESI);
			}
			if (byDest != Register.EDI)
			{
				this.FreeReg(Register.EDI);
			}
		}

		/// <summary>
		/// MOVZX reg, reg8 or reg16 with the same register as source. Size 4 needs nothing; other
		/// sizes assert.
		/// </summary>
		public void CodeZeroExtend(Register byReg, int nSize)
		{
			switch (nSize)
			{
			case 1:
			{
				byte bSrcDst2 = (byte)(((byte)byReg << 3) | (byte)byReg);
				this.Code(15, 182, (byte)(192 | bSrcDst2));
				break;
			}
			case 2:
			{
				byte bSrcDst = (byte)(((byte)byReg << 3) | (byte)byReg);
				this.Code(15, 183, (byte)(192 | bSrcDst));
				break;
			}
			default:
				this.DebugAssert(false, "Code386: CodeZeroExtend");
				break;
			case 4:
				break;
			}
		}

		/// <summary>
		/// MOVSX counterpart; size 0 is handled like size 1.
		/// </summary>
		public void CodeSignExtend(Register byReg, int nSize)
		{
			switch (nSize)
			{
			case 1:
			case 0:
			{
				byte bSrcDst2 = (byte)(((byte)byReg << 3) | (byte)byReg);
				this.Code(15, 190, (byte)(192 | bSrcDst2));
				break;
			}
			case 2:
			{
				byte bSrcDst = (byte)(((byte)byReg << 3) | (byte)byReg);
				this.Code(15, 191, (byte)(192 | bSrcDst));
				break;
			}
			default:
				this.DebugAssert(false, "Code386: CodeSignExtend");
				break;
			case 4:
				break;
			}
		}

		public void CodeExtendRegister(TypeClass tc, Register Reg)
		{
			if (this.m_Adapter.IsSigned(tc))
			{
				this.CodeSignExtend(Reg, this.m_Adapter.GetTypeSize(tc));
			}
			else
			{
				this.CodeZeroExtend(Reg, this.m_Adapter.GetTypeSize(tc));
			}
		}

		/// <summary>
		/// INC r32 in the one-byte 40+r form.
		/// </summary>
		private void CodeIncrementReg(Register byReg)
		{
			this.Code((byte)(64 | (byte)byReg));
		}

		/// <summary>
		/// Maps comparison operators to x86 conditions, choosing the signed or unsigned variant for
		/// orderings; equality is the same for both. Other operators assert and yield VOID.
		/// </summary>
		internal Condition TranslateCondition(Operator op, bool bSigned)
		{
			Condition result = Condition.VOID;
			switch (op)
			{
			case Operator.GleichAlle:
			case Operator.GleichAlleNoCheck:
				result = Condition.EQ;
				break;
			case Operator.UngleichAlle:
			case Operator.UngleichAlleNoCheck:
				result = Condition.NE;
				break;
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
				result = ((!bSigned) ? Condition.LT_UNSIGNED : Condition.LT_SIGNED);
				break;
			case Operator.KleinerGleichAlle:
			case Operator.KleinerGleichAlleNoCheck:
				result = ((!bSigned) ? Condition.LE_UNSIGNED : Condition.LE_SIGNED);
				break;
			case Operator.GrößerAlle:
			case Operator.GroesserAlleNoCheck:
				result = ((!bSigned) ? Condition.GT_UNSIGNED : Condition.GT_SIGNED);
				break;
			case Operator.GrößerGleichAlle:
			case Operator.GroesserGleichAlleNoCheck:
				result = ((!bSigned) ? Condition.GE_UNSIGNED : Condition.GE_SIGNED);
				break;
			default:
				this.DebugAssert(false, "Illegal bool operator");
				break;
			}
			return result;
		}

		/// <summary>
		/// CMP reg1, reg2 (3B), or the 8-bit CMP (3A) for BOOL/BIT.
		/// </summary>
		internal void CodeCompareRegs(Register byReg1, Register byReg2, TypeClass tc)
		{
			byte bSrcDst = (byte)(((byte)byReg1 << 3) | (byte)byReg2);
			if (tc == TypeClass.T_BOOL || tc == TypeClass.T_BIT)
			{
				this.Code(58, (byte)(192 + bSrcDst));
			}
			else
			{
				this.Code(59, (byte)(192 + bSrcDst));
			}
		}

		/// <summary>
		/// 8-bit AND/OR; CodeCaseLabel uses it to combine two SETcc results.
		/// </summary>
		internal void Code8BitOp(Operator op, TypeClass tc, Register byRegDest, Register byRegSource)
		{
			byte bSrcDst = (byte)(((byte)byRegDest << 3) | (byte)byRegSource);
			switch (op)
			{
			case Operator.UND:
			case Operator.UNDNOT:
				this.Code(34, (byte)(192 | bSrcDst));
				break;
			case Operator.OR:
			case Operator.ORNOT:
				this.Code(10, (byte)(192 | bSrcDst));
				break;
			default:
				this.DebugAssert(false, "8 bit operator not defined");
				break;
			}
		}

		/// <summary>
		/// Jumps to stLabel when the selector in EAX (ECX:EAX for 64-bit types) satisfies op
		/// against ESI (EDI:ESI for 64-bit types). 32-bit types need one CMP and one jump.
		/// </summary>
		internal void CodeCaseLabel(Operator op, TypeClass tc, string stLabel)
		{
			bool bSigned = this.m_Adapter.IsSigned(tc);
			if (!this.m_Adapter.IsLType(tc))
			{
				this.CodeCompareRegs(Register.EAX, Register.ESI, tc);
				this.CodeJump(this.TranslateCondition(op, bSigned), stLabel);
				return;
			}
			// 64-bit equality compares the halves separately and sets a flag for each, then
			// combines them with 8-bit AND for EQ or OR for NE. The second SETcc and the combine
			// use register number 6 (ESI) in 8-bit form, which x86 maps to DH, so both flags sit
			// in EDX and ESI is unchanged.
			switch (op)
			{
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
			{
				Condition condition2 = Condition.EQ;
				if (op == Operator.UngleichAlle || op == Operator.UngleichAlleNoCheck)
				{
					condition2 = Condition.NE;
				}
				this.CodeIntOp(op, TypeClass.T_DWORD, Register.ESI, Register.EAX);
				this.CodeSetcc(condition2, Register.EDX);
				this.CodeIntOp(op, TypeClass.T_DWORD, Register.EDI, Register.ECX);
				this.CodeSetcc(condition2, Register.ESI);
				if (condition2 == Condition.EQ)
				{
					this.Code8BitOp(Operator.UND, TypeClass.T_DWORD, Register.EDX, Register.ESI);
				}
				else
				{
					this.Code8BitOp(Operator.OR, TypeClass.T_DWORD, Register.EDX, Register.ESI);
				}
				break;
			}
			// 64-bit orderings compare the upper halves with the type's signedness. If they differ
			// (JNE, whose flags SETcc leaves intact), that result is final; only equal upper
			// halves fall through to an unsigned compare of the lower halves. Signed -1 against 0:
			// upper 0xFFFFFFFF against 0 already decides -1 < 0.
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			{
				TypeClass tc2 = TypeClass.T_DWORD;
				if (bSigned)
				{
					tc2 = TypeClass.T_DINT;
				}
				Condition cond = this.TranslateCondition(op, bSigned);
				Condition cond2 = this.TranslateCondition(op, bSigned: false);
				string stEndLabel = this.m_Adapter.MakeUniqueLabel("__LCompare2End__");
				this.CodeIntOp(op, tc2, Register.ECX, Register.EDI);
				this.CodeSetcc(cond, Register.EDX);
				this.CodeJump(Condition.NE, stEndLabel);
				this.CodeIntOp(op, TypeClass.T_DWORD, Register.EAX, Register.ESI);
				this.CodeSetcc(cond2, Register.EDX);
				this.DefineLabel(stEndLabel);
				break;
			}
			default:
				this.DebugAssert(false, "Operator not defined");
				break;
			}
			// TEST DL, 1 and JNZ to stLabel.
			this.CodeJump(Condition.TRUE, stLabel, Register.EDX);
		}

		/// <summary>
		/// Same as the register form, with the compared value in union: m_int0 paired with EAX and
		/// m_int1 with ECX.
		/// </summary>
		internal void CodeCaseLabel(Operator op, TypeClass tc, Int64Union union, string stLabel)
		{
			bool bSigned = this.m_Adapter.IsSigned(tc);
			if (!this.m_Adapter.IsLType(tc))
			{
				this.CodeConstOp(op, tc, Register.EAX, union.m_int0, OperatorFlags.None);
				this.CodeJump(this.TranslateCondition(op, bSigned), stLabel);
				return;
			}
			switch (op)
			{
			case Operator.GleichAlle:
			case Operator.UngleichAlle:
			case Operator.GleichAlleNoCheck:
			case Operator.UngleichAlleNoCheck:
			{
				Condition condition2 = Condition.EQ;
				if (op == Operator.UngleichAlle || op == Operator.UngleichAlleNoCheck)
				{
					condition2 = Condition.NE;
				}
				this.CodeConstOp(op, TypeClass.T_DWORD, Register.EAX, union.m_int0, OperatorFlags.None);
				this.CodeSetcc(condition2, Register.EDX);
				this.CodeConstOp(op, TypeClass.T_DWORD, Register.ECX, union.m_int1, OperatorFlags.None);
				this.CodeSetcc(condition2, Register.ESI);
				if (condition2 == Condition.EQ)
				{
					this.Code8BitOp(Operator.UND, TypeClass.T_DWORD, Register.EDX, Register.ESI);
				}
				else
				{
					this.Code8BitOp(Operator.OR, TypeClass.T_DWORD, Register.EDX, Register.ESI);
				}
				break;
			}
			case Operator.GrößerGleichAlle:
			case Operator.GrößerAlle:
			case Operator.KleinerGleichAlle:
			case Operator.KleinerAlle:
			case Operator.KleinerAlleNoCheck:
			case Operator.GroesserAlleNoCheck:
			case Operator.KleinerGleichAlleNoCheck:
			case Operator.GroesserGleichAlleNoCheck:
			{
				TypeClass tc2 = TypeClass.T_DWORD;
				if (bSigned)
				{
					tc2 = TypeClass.T_DINT;
				}
				Condition cond = this.TranslateCondition(op, bSigned);
				Condition cond2 = this.TranslateCondition(op, bSigned: false);
				string stEndLabel = this.m_Adapter.MakeUniqueLabel("__LCaseCompareEnd__");
				this.CodeConstOp(op, tc2, Register.ECX, union.m_int1, OperatorFlags.None);
				this.CodeSetcc(cond, Register.EDX);
				this.CodeJump(Condition.NE, stEndLabel);
				this.CodeConstOp(op, TypeClass.T_DWORD, Register.EAX, union.m_int0, OperatorFlags.None);
				this.CodeSetcc(cond2, Register.EDX);
				this.DefineLabel(stEndLabel);
				break;
			}
			default:
				this.DebugAssert(false, "Operator not defined");
				break;
			}
			this.CodeJump(Condition.TRUE, stLabel, Register.EDX);
		}

		/// <summary>
		/// RegCond defaults to EAX; it only matters for TRUE and FALSE.
		/// </summary>
		public void CodeJump(Condition condition, string stLabel)
		{
			this.CodeJump(condition, stLabel, Register.EAX);
		}

		/// <summary>
		/// Each jump is emitted with a zero rel32 (JMP E9, Jcc 0F 80+cond), and UseLabel then
		/// records stLabel for the instruction just appended. TRUE and FALSE test bit 0 of the
		/// condition register's low byte and jump on non-zero or zero.
		/// </summary>
		public void CodeJump(Condition condition, string stLabel, Register RegCond)
		{
			switch (condition)
			{
			case Condition.VOID:
				this.Code(233, 0u);
				break;
			case Condition.TRUE:
			case Condition.FALSE:
			{
				if (RegCond == Register.EAX)
				{
					this.Code(new byte[] { 168, 1 });
				}
				else
				{
					this.Code(new byte[] { 246, (byte)(192 | (byte)RegCond), 1 });
				}
				if (condition == Condition.TRUE)
				{
					this.Code(15, 133, 0u);
				}
				else
				{
					this.Code(15, 132, 0u);
				}
				break;
			}
			case Condition.LT_UNSIGNED:
			case Condition.GE_UNSIGNED:
			case Condition.EQ:
			case Condition.NE:
			case Condition.LE_UNSIGNED:
			case Condition.GT_UNSIGNED:
			case Condition.P:
			case Condition.NP:
			case Condition.LT_SIGNED:
			case Condition.GE_SIGNED:
			case Condition.LE_SIGNED:
			case Condition.GT_SIGNED:
				this.Code(15, (byte)(128 | (byte)condition), 0u);
				break;
			default:
				this.DebugAssert(false, "Unknown condition");
				break;
			}
			this.UseLabel(stLabel);
		}

		/// <summary>
		/// FFREE ST0 plus FINCSTP discards the x87 top without storing it; emitted and counted only
		/// with FPU enabled.
		/// </summary>
		public void PopFPUEntry()
		{
			if (this.FPU)
			{
				this.Code(new byte[] { 221, 192 });
				this.Code(new byte[] { 217, 247 });
				this.DecrementFPUEntries(1);
			}
		}
	}
}
