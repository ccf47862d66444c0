/*
 * Emits x86-64 machine code one instruction at a time. Each Code* method fills the shared
 * InstructionBuilder m_ib with prefix, REX, opcode, ModRM and immediate bytes, and AppendEntry
 * adds the bytes to the CompiledCode m_code. Register allocation uses a stack of Registermanager
 * levels, and RegMan is always the top one. Initialize must run first, then GeneratePOUProlog, the
 * body's calls and GeneratePOUEpilog; the epilog back-fills the register pushes into a placeholder
 * entry left by the prolog, and GenerateCode then finalizes m_code. Deferred stack allocation,
 * pending breakpoints and the data-area address cached in R_GP_FLOATING are shared state that
 * AppendEntry, jumps and labels update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64.V351500 {
	public class CPUx86_64 : ICPUx86_64 {
		/// <summary>
		/// REX prefix bytes, ORed together when several apply: W selects 64-bit operands, R extends
		/// the ModRM reg field, X extends the SIB index, and B extends the ModRM rm field or the
		/// register encoded in the opcode. A 64-bit mov from R9 into R8 therefore needs 0x48 | 0x44
		/// | 0x41 = 0x4D.
		/// </summary>
		public static readonly byte byREXW_OperandSize = 0x48;
		public static readonly byte byREXR_reg = 0x44;
		public static readonly byte byREXX_SIB = 0x42;
		public static readonly byte byREXB_rm = 0x41;
		/// <summary>
		/// Operand-size prefix that turns a 32-bit instruction into its 16-bit form; it is always
		/// emitted before any REX byte.
		/// </summary>
		public static readonly byte byWORDPREFIX = 0x66;
		/// <summary>
		/// Number of bytes a breakpoint patch occupies. AppendEntry, the epilog and the nop helpers
		/// pad so that no branch or later breakpoint starts inside the 5 bytes following a
		/// breakpoint's offset.
		/// </summary>
		public readonly int _nBPLENGTH = 5;
		/// <summary>
		/// Stack of register-allocation levels whose last entry is RegMan. SetupNewRegisterLevel
		/// pushes a level, RestoreRegisterLevel merges and pops it, and popped managers are kept in
		/// m_regmanListUnused for reuse.
		/// </summary>
		private List<Registermanager> m_regmanList = new List<Registermanager>();
		private List<Registermanager> m_regmanListUnused;
		/// <summary>
		/// Scratch list shared by the epilogs, CodeCall and the push/pop-all helpers. CodeCall
		/// fills it before emitting the call and reads it again afterwards to pop, so nothing in
		/// between may reuse it.
		/// </summary>
		private List<Register> m_alRegsTemp = new List<Register>();
		private Codex86_64_V351500 m_codeGen;
		private ICodeAdapter5 m_adapter;
		private CompiledCode m_code;
		private InstructionBuilder m_ib;
		private bool m_bError;
		/// <summary>
		/// Frame bytes reserved with CodeAllocateStack and not yet released by CodeFreeStack. Both
		/// methods round to 16, and GeneratePOUEpilog asserts that the value is back to zero.
		/// </summary>
		private int m_nStack;
		/// <summary>
		/// Bytes currently pushed by push, call-over-data and similar instructions, as kept by
		/// RecordCodeGenStack. m_nMaxCodegenStack keeps the peak, which the epilog writes to the
		/// POU as CodeGeneratorStackSize.
		/// </summary>
		private int m_nCodegenStack;
		private int m_nMaxCodegenStack;
		/// <summary>
		/// Frame offset of the function block's instance pointer; the prolog and every try prolog
		/// reload R_IP from it.
		/// </summary>
		private int m_nInstancePointerOffset;
		/// <summary>
		/// Placeholder entry appended right after the prolog's frame setup. The epilog fills it
		/// with pushes of the registers the body ended up using, because that set is only known
		/// once the body is generated.
		/// </summary>
		private MultipleInstructionEntry m_mieProlog;
		/// <summary>
		/// One placeholder per open try block; GenerateTryEpilog pops them in the reverse order of
		/// GenerateTryProlog.
		/// </summary>
		private Stack<MultipleInstructionEntry> m_mieTryCatchStack;
		private bool m_bInFB;
		private bool m_bInstancePointerUsed;
		/// <summary>
		/// Breakpoint waiting for the next real instruction; AppendEntry attaches it to that
		/// instruction and clears this field.
		/// </summary>
		private IBreakpoint2 m_bpPendingBreakpoint;
		private bool m_bWindowsStackAllocation;
		private bool m_bSystemVCallingConvention;
		/// <summary>
		/// Frame bytes requested but not yet emitted. AppendEntry emits a single sub rsp before the
		/// next instruction, so several requests in a row become one adjustment.
		/// </summary>
		private int m_nStackToAllocate;
		/// <summary>
		/// Scratch union that turns a real constant into the raw 64-bit pattern that
		/// CodeLoadConstant(ulong) can load.
		/// </summary>
		private Int64Union m_int64Union;
		/// <summary>
		/// Number of values currently on the x87 register stack, kept by IncrementFPUEntries and
		/// DecrementFPUEntries.
		/// </summary>
		private int m_nFPUEntries;
		/// <summary>
		/// Area number whose address is held in R_GP_FIX; it stays -1 until a prolog sets it.
		/// </summary>
		private int m_nFirstDataArea = -1;
		/// <summary>
		/// Area whose address R_GP_FLOATING currently holds. The value -1 means unknown, which
		/// forces the next GetGlobalDataPointer call for any non-fixed area to reload the register.
		/// </summary>
		private int m_nCurrentFloatingDataArea = -1;
		/// <summary>
		/// Code offset of the last instruction that received a breakpoint, or -1 when there is
		/// none.
		/// </summary>
		private int m_nOffsetLastBreakpoint = -1;
		public int BPLength { get { return _nBPLENGTH; } }
		public bool bWindowsStackAllocation { set { m_bWindowsStackAllocation = value; } }
		public bool bSystemVCallingConvention { get { return m_bSystemVCallingConvention; } set { m_bSystemVCallingConvention = value; } }
		public int FPUEntries { get { return m_nFPUEntries; } set { m_nFPUEntries = value; } }
		private bool bSSE2 { get { return m_codeGen.bSSE2; } }
		private ICodeAdapter5 Adapter { get { return m_adapter; } }
		/// <summary>
		/// The current register level is always the last entry of m_regmanList, so every allocation
		/// and the R_RAX.. shortcuts below refer to the innermost level.
		/// </summary>
		public Registermanager RegMan { get { return m_regmanList[m_regmanList.Count - 1]; } }
		private readonly ICompilerVersionManager6 CompilerVersionMgr;
		private bool SupportTryCatch { get { return m_codeGen.SupportsTryCatch; } }
		public Register R_RAX { get { return RegMan.R_RAX; } }
		public Register R_RDX { get { return RegMan.R_RDX; } }
		public Register R_RCX { get { return RegMan.R_RCX; } }
		public Register R_RDI { get { return RegMan.R_RDI; } }
		public Register R_FIRST_PARAM { get { return RegMan.R_FIRST_PARAM; } }
		public Register R_XMM_RETURNVALUE { get { return RegMan.R_XMM_RETURNVALUE; } }
		/// <summary>
		/// RBX holds the address of the first data area. It is created outside the register
		/// managers, so AllocateRegister never hands it out.
		/// </summary>
		private Register R_GP_FIX;
		/// <summary>
		/// R11 caches the address of one other data area at a time for GetGlobalDataPointer.
		/// </summary>
		public Register R_GP_FLOATING;
		/// <summary>
		/// Frame pointer register. With try/catch support it is swapped with R_FP_TRYCATCH inside a
		/// try block, so R_FP then names R15 or R10 and FramePointer follows the swap.
		/// </summary>
		private Register R_FP;
		private Register R_FP_TRYCATCH;
		private bool m_bInTryCatch;
		private Register R_SP;
		/// <summary>
		/// RSI holds the function block instance pointer; CodeMemcopy also borrows it as the rep
		/// movsb source.
		/// </summary>
		private Register R_IP;
		/// <summary>
		/// Reused buffer that orders the inputs of a C/C++ compatible POU by frame offset.
		/// SortedList.Add throws if two inputs share the same offset.
		/// </summary>
		private SortedList<int, IVariable> m_alSortedVariables;

		public CPUx86_64(ICompilerVersionManager6 compilerVersionMgr) {
			CompilerVersionMgr = compilerVersionMgr;
		}

		/// <summary>
		/// Must be called before any other generation method. It binds the code generator and
		/// adapter, resets the register-level stack to a single fresh manager and creates the
		/// fixed-role registers. The adapter is cast with as, so an adapter that is not an
		/// ICodeAdapter5 leaves Adapter null.
		/// </summary>
		public void Initialize(Codex86_64_V351500 codeGen, ICodeAdapter adapter, IScope scope) {
			m_codeGen = codeGen;
			m_adapter = adapter as ICodeAdapter5;
			m_bInTryCatch = false;
			m_regmanList.Clear();
			// CreateRegisterManager reads m_codeGen and m_bSystemVCallingConvention, so m_codeGen
			// must be assigned first and the calling-convention flag must be set before Initialize
			// is called.
			m_regmanList.Add(CreateRegisterManager());
			m_ib = new InstructionBuilder(this);
			R_GP_FIX = new Register(Registername.RBX, this);
			R_GP_FLOATING = new Register(Registername.R11, this);
			R_FP = new Register(Registername.RBP, this);
			// The try/catch frame register must be the one CreateRegisterManager leaves out of
			// allocation: R15 when bVersionGreaterEqualV351970 is set, otherwise R10.
			if (SupportTryCatch) {
				if (m_codeGen.bVersionGreaterEqualV351970)
					R_FP_TRYCATCH = new Register(Registername.R15, this);
				else
					R_FP_TRYCATCH = new Register(Registername.R10, this);
			}
			R_SP = new Register(Registername.RSP, this);
			R_IP = new Register(Registername.RSI, this);
		}

		/// <summary>
		/// Builds one allocation level. Registers are added in the order RAX, RDX, RCX, RDI, R12,
		/// R13, R14, R15, R8, R9, R10, followed by XMM registers from XMM0 upward. RBX, RBP, RSP,
		/// RSI and R11 are never added because they carry the data pointer, frame, stack, instance
		/// and floating pointer roles.
		/// </summary>
		private Registermanager CreateRegisterManager() {
			Registermanager ret = new Registermanager(this, m_codeGen.bSSE2);
			ret.R_RAX = new Register(Registername.RAX, this);
			ret.AddRegister(ret.R_RAX);
			ret.R_RDX = new Register(Registername.RDX, this);
			ret.AddRegister(ret.R_RDX);
			ret.R_RCX = new Register(Registername.RCX, this);
			ret.AddRegister(ret.R_RCX);
			ret.R_RDI = new Register(Registername.RDI, this);
			ret.AddRegister(ret.R_RDI);
			// The first integer argument register is RCX in the Windows x64 convention and RDI in
			// System V.
			ret.R_FIRST_PARAM = ret.R_RCX;
			if (m_bSystemVCallingConvention)
				ret.R_FIRST_PARAM = ret.R_RDI;
			ret.AddRegister(new Register(Registername.R12, this));
			ret.AddRegister(new Register(Registername.R13, this));
			ret.AddRegister(new Register(Registername.R14, this));
			// R15 is withheld when it serves as the try/catch frame register, which is the case
			// when bVersionGreaterEqualV351970 is set.
			if (!m_codeGen.bVersionGreaterEqualV351970) {
				ret.AddRegister(new Register(Registername.R15, this));
			}
			ret.AddRegister(new Register(Registername.R8, this));
			ret.AddRegister(new Register(Registername.R9, this));
			// R10 is allocatable unless try/catch is supported and R10 is the try/catch frame
			// register, which is the case when bVersionGreaterEqualV351970 is not set.
			if (!SupportTryCatch || m_codeGen.bVersionGreaterEqualV351970)
				ret.AddRegister(new Register(Registername.R10, this));
			// With SSE2, XMM0 doubles as the real return-value register. XMM6 to XMM15 are added
			// only when bVersionGreaterEqualV35720 is set, giving either 6 or 16 XMM registers.
			if (bSSE2) {
				ret.R_XMM_RETURNVALUE = new Register(Registername.XMM, 0x00, this);
				ret.AddRegister(ret.R_XMM_RETURNVALUE);
				ret.AddRegister(new Register(Registername.XMM, 0x01, this));
				ret.AddRegister(new Register(Registername.XMM, 0x02, this));
				ret.AddRegister(new Register(Registername.XMM, 0x03, this));
				ret.AddRegister(new Register(Registername.XMM, 0x04, this));
				ret.AddRegister(new Register(Registername.XMM, 0x05, this));
				if (m_codeGen.bVersionGreaterEqualV35720) {
					ret.AddRegister(new Register(Registername.XMM, 0x06, this));
					ret.AddRegister(new Register(Registername.XMM, 0x07, this));
					ret.AddRegister(new Register(Registername.XMM, 0x08, this));
					ret.AddRegister(new Register(Registername.XMM, 0x09, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0A, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0B, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0C, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0D, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0E, this));
					ret.AddRegister(new Register(Registername.XMM, 0x0F, this));
				}
			}
			return ret;
		}

		/// <summary>
		/// Copies the whole 128-bit register with movaps; no 66 prefix is needed because the copy
		/// is bitwise. RegDest goes into the ModRM reg field (REX.R) and RegSrc into rm (REX.B),
		/// using the low three bits from NumMod8. For example, XMM9 &lt;- XMM2 encodes as 44 0F 28
		/// CA.
		/// </summary>
		public void CodeSSE2VecMov(Register RegDest, Register RegSrc) {
			m_ib.Init();
			byte byREX = 0;
			if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(0x0F);
			m_ib.AddByte(0x28); // movaps
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDest.NumMod8 << 3) | RegSrc.NumMod8));
			Code(m_ib);
		}

		/// <summary>
		/// Loads a packed vector from memory. The 66 prefix selects the double-precision form for
		/// LREAL, and aligned chooses opcode 0x28 (movaps/movapd) over 0x10 (movups/movupd). A
		/// false result from AddModRegRm is reported through Assert as an internal error.
		/// </summary>
		public void CodeSSE2VecLoad(TypeClass basetc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale, bool aligned = false) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byOpCode = (byte)(aligned ? 0x28 : 0x10);
			if (!m_ib.AddModRegRm(true, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.NumMod8, nScale, false, byOpCode))
				Assert(false, "");
			Code(m_ib);
		}

		/// <summary>
		/// Store counterpart of CodeSSE2VecLoad: opcode 0x29 is the aligned store and 0x11 the
		/// unaligned store.
		/// </summary>
		public void CodeSSE2VecStore(TypeClass basetc, Register RegBase, Register RegIndex, int nOffset, Register RegSrc, int nScale, bool aligned = false) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byOpCode = (byte)(aligned ? 0x29 : 0x11);
			if (!m_ib.AddModRegRm(true, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.NumMod8, nScale, false, byOpCode))
				Assert(false, "");
			Code(m_ib);
		}

		/// <summary>
		/// Maps vector operators to packed SSE opcodes. The same bytes serve single precision (no
		/// prefix) and double precision (66 prefix). An unknown operator records an internal error
		/// and yields 0.
		/// </summary>
		private byte GetVectorOpcode(Operator op) {
			switch (op) {
			case Operator.VEC_ADD:
				return 0x58;
			case Operator.VEC_MUL:
				return 0x59;
			case Operator.VEC_SUB:
				return 0x5C;
			case Operator.VEC_MIN:
				return 0x5D;
			case Operator.VEC_DIV:
				return 0x5E;
			case Operator.VEC_MAX:
				return 0x5F;
			default:
				Assert(false, "Invalid SSE2 operation");
				return 0;
			}
		}

		/// <summary>
		/// Packed operation whose memory operand lies in a global data area at nOffset, addressed
		/// through GetGlobalDataPointer.
		/// </summary>
		public void CodeSSE2VecRMOp(Operator op, TypeClass basetc, Register RegDest, ushort usArea, int nOffset) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byOpCode = GetVectorOpcode(op);
			Register baseReg = GetGlobalDataPointer(usArea);
			m_ib.AddModRegRm(true, baseReg, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, byOpCode);
			Code(m_ib);
		}

		/// <summary>
		/// Register-register packed operation. For example, VEC_ADD on LREAL with XMM1 as
		/// destination and XMM10 as source encodes as 66 41 0F 58 CA.
		/// </summary>
		public void CodeSSE2VecRROp(Operator op, TypeClass basetc, Register RegDest, Register RegSrc) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byREX = 0;
			if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			byte byOpCode = GetVectorOpcode(op);
			m_ib.AddByte(0x0F);
			m_ib.AddByte(byOpCode);
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDest.NumMod8 << 3) | RegSrc.NumMod8));
			Code(m_ib);
		}

		/// <summary>
		/// Only VEC_SQRT is encoded; any other operator is reported as an internal error and leaves
		/// opcode 0.
		/// </summary>
		public void CodeSSE2VecROp(Operator op, TypeClass basetc, Register RegDest, Register RegSrc) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byREX = 0;
			if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			byte byOpCode = 0;
			if (op == Operator.VEC_SQRT)
				byOpCode = 0x51;
			else
				Assert(false, "Invalid SSE2 operation");
			m_ib.AddByte(0x0F);
			m_ib.AddByte(byOpCode);
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDest.NumMod8 << 3) | RegSrc.NumMod8));
			Code(m_ib);
		}

		public void CodeSSE2VecXOR(Register RegDest, Register RegSrc) {
			CodeSSE2VecTwoRegs(0x57, RegDest, RegSrc); // xorps
		}

		public void CodeSSE2VecMOVHLPS(Register RegDest, Register RegSrc) {
			CodeSSE2VecTwoRegs(0x12, RegDest, RegSrc);
		}

		public void CodeSSE2VecMOVLHPS(Register RegDest, Register RegSrc) {
			CodeSSE2VecTwoRegs(0x16, RegDest, RegSrc);
		}

		/// <summary>
		/// Shared encoder for prefix-less 0F two-byte opcodes between two XMM registers, used for
		/// xorps, movhlps and movlhps.
		/// </summary>
		private void CodeSSE2VecTwoRegs(byte byOpCode, Register RegDest, Register RegSrc) {
			m_ib.Init();
			byte byREX = 0;
			if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(0x0F);
			m_ib.AddByte(byOpCode);
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDest.NumMod8 << 3) | RegSrc.NumMod8));
			Code(m_ib);
		}

		/// <summary>
		/// shufps/shufpd between registers. shuffleBits is the imm8 whose 2-bit fields (1-bit
		/// fields for shufpd) pick lanes: the low result lanes come from RegDest and the high ones
		/// from RegSrc.
		/// </summary>
		public void CodeSSE2VecShuffle(TypeClass basetc, Register RegDest, Register RegSrc, int shuffleBits) {
			m_ib.Init();
			if (basetc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byREX = 0;
			if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(0x0F);
			m_ib.AddByte(0xC6); // shufps / shufpd
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDest.NumMod8 << 3) | RegSrc.NumMod8));
			m_ib.AddByte((byte)shuffleBits);
			Code(m_ib);
		}

		/// <summary>
		/// unpcklps/unpckhps, or the pd forms with the 66 prefix, interleave the low or high halves
		/// of RegDst and RegSrc.
		/// </summary>
		public void CodeSSE2VecUnpack(TypeClass tc, bool low, Register RegDst, Register RegSrc) {
			m_ib.Init();
			if (tc == TypeClass.LREAL)
				m_ib.AddByte(0x66);
			byte byREX = 0;
			if (RegDst.NeedsREX)
				byREX |= byREXR_reg;
			if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(0x0F);
			m_ib.AddByte((byte)(low ? 0x14 : 0x15)); // unpcklp / unpckhp
			m_ib.AddByte((byte)(0xC0 | (byte)(RegDst.NumMod8 << 3) | RegSrc.NumMod8));
			Code(m_ib);
		}

		/// <summary>
		/// Loads the vector and then shuffles it with 0, which copies lane 0 into every lane.
		/// </summary>
		public void CodeSSE2VecLoadBroadcast(TypeClass baseTc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale) {
			CodeSSE2VecLoad(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, false);
			CodeSSE2VecShuffle(baseTc, RegDest, RegDest, 0);
		}

		/// <summary>
		/// A shuffle with imm8 0 selects element 0 for every lane, broadcasting the first element
		/// of RegSrc into RegDest.
		/// </summary>
		public void CodeSSE2VecBroadcast(TypeClass basetc, Register RegDest, Register RegSrc) {
			CodeSSE2VecShuffle(basetc, RegDest, RegSrc, 0);
		}

		/// <summary>
		/// Pads a vector shorter than the register: lanes at index dimension and above receive
		/// element 0, and the other lanes keep their own values. REAL with dimension 3 gives 0 |
		/// 1&lt;&lt;2 | 2&lt;&lt;4 = 0x24, so lanes 0..2 stay and lane 3 takes element 0. LREAL
		/// always uses 0, so both lanes take element 0. Full vectors (4 REAL or 2 LREAL) emit
		/// nothing.
		/// </summary>
		public void CodeSSE2VecFillRemaining(TypeClass basetc, int dimension, Register RegSrc) {
			int nShuffleBits;
			if (basetc == TypeClass.REAL) {
				if (dimension == 4)
					return;
				nShuffleBits = 0;
				for (int n = 0; n < dimension; n++)
					nShuffleBits |= n << (2 * n);
			} else {
				if (dimension == 2)
					return;
				nShuffleBits = 0;
			}
			CodeSSE2VecShuffle(basetc, RegSrc, RegSrc, nShuffleBits);
		}

		/// <summary>
		/// Starts a POU. It resets all per-POU state and creates a fresh CompiledCode, builds the
		/// frame with push rbp and mov rbp,rsp, and spills the register parameters of C/C++
		/// compatible signatures. It then requests nStackSize bytes and leaves the m_mieProlog
		/// placeholder. For system POUs it loads RBX, and for function blocks it loads the instance
		/// pointer.
		/// </summary>
		public void GeneratePOUProlog(bool bSystem, int nStackSize, ISignature signature, int nFirstDataArea) {
			// The prolog only runs at the base register level; a level left open by
			// SetupNewRegisterLevel is reported as an internal error.
			Assert(m_regmanList.Count == 1, "Registermanager not clear");
			RegMan.Reset();
			m_bInTryCatch = false;
			m_ib.XReset();
			m_nStack = 0;
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;
			m_nFirstDataArea = nFirstDataArea;
			m_nCurrentFloatingDataArea = -1;
			m_bError = false;
			m_bInFB = false;
			m_bInstancePointerUsed = false;
			m_code = new CompiledCode(this, CompilerVersionMgr);
			m_bpPendingBreakpoint = null;
			m_nOffsetLastBreakpoint = -1;
			m_nFPUEntries = 0;
			m_nInstancePointerOffset = 0;

			// First home-area slot relative to rsp on entry. [rsp] holds the return address, so
			// inputs go to [rsp+8], [rsp+16], [rsp+24] and [rsp+32].
			int nNextVariableOffset = 8;

			// When the CompilerVersionGreaterEq checks below hold, the frame is set up before the
			// spills. rsp has then dropped by 8, so the same slots are at [rsp+16] to [rsp+40].
			bool bWin64FastCallStackAlignment = CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60) &&
			                                    !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) ||
			                                    CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10);
			if (bWin64FastCallStackAlignment) {
				CodePush(R_FP);
				CodeMove(R_SP, R_FP, TypeClass.LWORD);
				nNextVariableOffset = 16;
			}

			// Store the register parameters of C/C++ compatible POUs into their home area
			if (signature != null) {
				if (m_codeGen.CPPCompatible(signature) || m_codeGen.CPPExternal(signature)) {
					if (m_alSortedVariables == null)
						m_alSortedVariables = new SortedList<int, IVariable>();
					// Sorting the inputs by frame offset matches the n-th register parameter with
					// the n-th declared slot.
					m_alSortedVariables.Clear();
					foreach (IVariable var in signature.AllInputs)
						m_alSortedVariables.Add(var.DataLocation.Offset, var);
					// Spills at most four inputs (n up to 3). With no inputs the bound is -1, so
					// the loop body never runs.
					for (int n = 0; n <= (m_alSortedVariables.Count > 4 ? 3 : m_alSortedVariables.Count - 1); n++) {
						IVariable var = m_alSortedVariables.Values[n];
						// References and user-defined types are passed as pointers; only real
						// types select an XMM parameter register in GetParameterRegister.
						TypeClass tc = var.CompiledType.DeRefType.Class;
						if (var.CompiledType.Class == TypeClass.REFERENCE)
							tc = TypeClass.POINTER;
						else if (tc == TypeClass.USERDEF)
							tc = TypeClass.POINTER;
						Register reg = RegMan.GetParameterRegister(n, Adapter.IsReal(tc));
						CodeStore(tc, StackPointer, null, nNextVariableOffset, reg, -1);
						nNextVariableOffset = nNextVariableOffset + 8;
					}
				}
			}

			// In the default layout the frame is built after the spills, so the 8-based offsets
			// used above remain valid.
			if (!bWin64FastCallStackAlignment) {
				CodePush(R_FP);
				CodeMove(R_SP, R_FP, TypeClass.LWORD);
			}
			// The allocation is only recorded here; AppendEntry emits the sub rsp in front of the
			// next instruction.
			CodeAllocateStack(nStackSize);
			m_mieProlog = new MultipleInstructionEntry();
			AppendEntry(m_mieProlog);
			// System POUs load the first data area into RBX, and GetGlobalDataPointer then returns
			// RBX for that area without reloading it.
			if (bSystem) {
				InitGlobalDataPointer(R_GP_FIX, m_nFirstDataArea);
			}
			if (signature != null && signature.POUType == Operator.FUNCTION_BLOCK) {
				// The instance pointer is read once from its frame slot into R_IP. m_bInFB makes
				// the epilog save RSI and makes try prologs reload it.
				m_nInstancePointerOffset = Adapter.GetInstancePtrOffset(signature);
				CodeLoad(TypeClass.POINTER, FramePointer, null, m_nInstancePointerOffset, InstancePointer, -1);
				m_bInFB = true;
				// C/C++ code with VTABLEs: the instance pointer must be moved back to the object location
				if (m_codeGen.CPPCompatible(signature)) {
					CodeLoad(TypeClass.POINTER, InstancePointer, null, 0, R_RAX, -1);
					CodeLoad(TypeClass.POINTER, R_RAX, null, -8, R_RAX, -1);
					CodeOperator(Operator.SUB, TypeClass.LINT, InstancePointer, R_RAX);
					CodeStore(TypeClass.POINTER, FramePointer, null, m_nInstancePointerOffset, InstancePointer, -1);
				}
			}
		}

		/// <summary>
		/// Prolog of a try block body; it saves rbp. With try/catch support it sets rbp to rsp,
		/// switches R_FP to the try/catch register and loads that register from the stack; without
		/// support rbp itself is reloaded. The block does not inherit the floating data pointer,
		/// RBX or the instance pointer, so each is reset or reloaded here.
		/// </summary>
		public void GenerateTryProlog() {
			CodePush(R_FP);
			if (SupportTryCatch) {
				CodeMove(R_SP, R_FP, TypeClass.LWORD);
				SwitchToTryCatchBaseRegister();
				m_bInTryCatch = true;
				CodePush(R_FP);
				CodePush(R_FP);
				// The +16 skips the two pushes just made, so the slot read is the same one the
				// else branch reads at StackDisplacement.
				CodeLoad(TypeClass.POINTER, StackPointer, null, m_codeGen.StackDisplacement + 16, R_FP, -1);
			} else
				CodeLoad(TypeClass.POINTER, StackPointer, null, m_codeGen.StackDisplacement, R_FP, -1);

			// Created on first use. Nested try blocks each push their own placeholder, which the
			// matching GenerateTryEpilog pops.
			if (m_mieTryCatchStack == null)
				m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();
			MultipleInstructionEntry mieProlog = new MultipleInstructionEntry();
			m_mieTryCatchStack.Push(mieProlog);
			AppendEntry(mieProlog);
			// Values cached before the block are not relied on, so the floating area is
			// invalidated and RBX is reloaded with the first data area.
			InvalidateFloatingArea();
			InitGlobalDataPointer(R_GP_FIX, m_nFirstDataArea);
			if (m_bInFB)
				CodeLoad(TypeClass.POINTER, R_FP, null, m_nInstancePointerOffset, R_IP, -1);
		}

		/// <summary>
		/// Swapping the two fields makes R_FP, and therefore FramePointer and every frame-relative
		/// access, use the try/catch register until SwitchToCommonBaseRegister swaps them back. The
		/// two methods must be called in pairs.
		/// </summary>
		private void SwitchToTryCatchBaseRegister() {
			Register tmp = R_FP;
			R_FP = R_FP_TRYCATCH;
			R_FP_TRYCATCH = tmp;
		}

		private void SwitchToCommonBaseRegister() {
			Register tmp = R_FP_TRYCATCH;
			R_FP_TRYCATCH = R_FP;
			R_FP = tmp;
		}

		/// <summary>
		/// Ends a POU. The registers used by the body are pushed inside m_mieProlog and popped
		/// here, and a C/C++ compatible POU's first output is loaded into the return register. The
		/// frame is then released and nops keep the tail patchable. Finally, the assertions check
		/// that every push, allocation and try block was balanced.
		/// </summary>
		public void GeneratePOUEpilog(ISignature signature, bool bSystem, int nStackSize) {
			m_alRegsTemp.Clear();
			// Passing bAligned as true keeps the push count even, so the saved registers occupy a
			// multiple of 16 bytes below rbp.
			GetUsedRegisters(m_alRegsTemp, bSystem, true);
			foreach (Register register in m_alRegsTemp) {
				m_mieProlog.Add(MakePush(register));
			}
			// uiStart marks where the restore sequence begins; the byte length of that sequence
			// decides the breakpoint padding below.
			uint uiStart = m_code.uiCurrentOffset;
			int nPushSize = 0;
			// Pops run in reverse push order. nPushSize sums their encoded sizes, which are 1 byte
			// for legacy registers and 2 bytes for R8 to R15.
			for (int n = m_alRegsTemp.Count - 1; n >= 0; n--) {
				ICompiledCodeEntry entry = CodePop(m_alRegsTemp[n]);
				nPushSize += (int)entry.CodeSize;
			}

			// C/C++ compatible POUs return their first output in RAX / XMM0
			if (signature != null && m_codeGen.CPPCompatible(signature) && signature.Outputs.Length > 0) {
				IVariable varOutput = signature.Outputs[0];
				TypeClass tc = TypeClass.VOID;
				// Chooses the load width. Scalar-like aggregates use a full 8-byte load, enums use
				// their base type and user-defined types are returned as pointers. Real types are
				// loaded into XMM0 instead of RAX.
				if (!Adapter.IsScalar(varOutput.CompiledType.Class) && Adapter.IsLikeScalar(varOutput.CompiledType))
					tc = TypeClass.LWORD;
				else if (varOutput.CompiledType.Class == TypeClass.ENUM)
					tc = varOutput.CompiledType.BaseType.Class;
				else
					tc = varOutput.CompiledType.Class;
				if (tc == TypeClass.USERDEF)
					tc = TypeClass.POINTER;
				Register reg = R_RAX;
				if (Adapter.IsReal(tc))
					reg = R_XMM_RETURNVALUE;
				CodeLoad(tc, FramePointer, null, varOutput.DataLocation.Offset, reg, -1);
			}

			if (nStackSize > 0)
				CodeFreeStack(nStackSize);
			// nDifference counts the bytes emitted from the first pop up to this point, including
			// the return-value load and the add rsp.
			int nDifference = (int)(m_code.uiCurrentOffset - uiStart);

			// A breakpoint still pending at the end gets its own 5 bytes of nops from
			// SetPendingBreakpointWithNops, and those bytes count towards nDifference.
			if (m_codeGen.bVersionGreaterEqualV351700 && m_bpPendingBreakpoint != null)
				nDifference += SetPendingBreakpointWithNops();

			// When bVersionGreaterEqualV35800 is set and fewer than 5 bytes were emitted, nops
			// fill the gap up to 5. For example, two 1-byte pops give nDifference 2 and add 3 nop
			// bytes.
			if (nDifference < _nBPLENGTH && m_codeGen.bVersionGreaterEqualV35800)
				AppendNops(_nBPLENGTH - nDifference);

			// Without bVersionGreaterEqualV35800, the tail is padded to 10 bytes counting pops,
			// leave and ret. For example, pop rbx (1), pop r12 (2), leave (1) and ret (1) give
			// nPushSize 5 and 5 nop bytes. With the flag set, a fixed 3 bytes follow instead.
			nPushSize += (int)CodeLeave().CodeSize;
			nPushSize += (int)CodeRet().CodeSize;
			int iToAppend = (2 * _nBPLENGTH) - nPushSize;
			if (m_codeGen.bVersionGreaterEqualV35800)
				iToAppend = _nBPLENGTH - 2;

			if (iToAppend > 0)
				AppendNops(iToAppend);

			// Every push, deferred allocation, stack allocation and try block must be balanced by
			// now. Violations are recorded as internal errors rather than thrown.
			CheckRegisterManager();
			Assert(m_nStack == 0, "Stack not clear!");
			Assert(m_nCodegenStack == 0, "Stack not clear!");
			Assert(m_nStackToAllocate == 0, "Stack not allocated!");
			Assert(!m_bInTryCatch, "Unbalanced __TRY/__CATCH");
			((Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize) = m_nMaxCodegenStack;
		}

		/// <summary>
		/// Closes the innermost try block. Its placeholder receives pushes of the registers
		/// GetUsedRegisters returns, and those registers are popped here. With try/catch support,
		/// the two copies of the try/catch register are popped and the base registers swapped back.
		/// rbp is then restored and ret ends the block.
		/// </summary>
		public void GenerateTryEpilog() {
			m_alRegsTemp.Clear();
			GetUsedRegisters(m_alRegsTemp, true, true);
			MultipleInstructionEntry mieProlog = m_mieTryCatchStack.Pop();
			foreach (Register register in m_alRegsTemp) {
				mieProlog.Add(MakePush(register));
			}
			for (int n = m_alRegsTemp.Count - 1; n >= 0; n--) {
				CodePop(m_alRegsTemp[n]);
			}
			if (SupportTryCatch) {
				CodePop(R_FP);
				CodePop(R_FP);
				SwitchToCommonBaseRegister();
				m_bInTryCatch = false;
			}
			CodePop(R_FP);
			CodeRet();
		}

		/// <summary>
		/// Collects what a prolog must save: every GP register ever allocated, RSI when a function
		/// block or CodeMemcopy needed it, and the data pointer registers for system POUs when the
		/// convention preserves them.
		/// </summary>
		public void GetUsedRegisters(List<Register> alRegsToPush, bool bSystem, bool bAligned) {
			foreach (Register register in RegMan.GPRegisters) {
				if (register.EverUsed) {
					alRegsToPush.Add(register);
				}
			}
			if (m_bInFB || m_bInstancePointerUsed) {
				alRegsToPush.Add(R_IP);
			}
			if (bSystem && IsCalleeSavedRegister(R_GP_FIX))
				alRegsToPush.Add(R_GP_FIX);
			if (bSystem && IsCalleeSavedRegister(R_GP_FLOATING))
				alRegsToPush.Add(R_GP_FLOATING);
			// The parity test counts m_alRegsTemp, which is the list both callers in this class
			// pass in. With bAligned, an odd count gets RAX as padding so the count becomes even;
			// without bAligned, an even count gets the padding instead.
			bool bAligned2 = false;
			if (m_alRegsTemp.Count % 2 == 0)
				bAligned2 = true;
			if ((bAligned && !bAligned2) || (!bAligned && bAligned2))
				alRegsToPush.Add(R_RAX);
		}

		public void CheckRegisterManager() {
			if (!RegMan.CheckState())
				Assert(false, "Registermanager: Invalid state");
		}

		/// <summary>
		/// Finalizes the code collected since the last prolog and returns that same CompiledCode
		/// instance.
		/// </summary>
		public ICompiledCode3 GenerateCode(ICompiledPOU cpou, ISignature signature) {
			m_code.Generate(cpou, this, CompilerVersionMgr, signature);
			return m_code;
		}

		/// <summary>
		/// Turns a condition flag into 0 or 1 in RegDest. For bFPU, equality conditions first
		/// handle the unordered case separately.
		/// </summary>
		public void CodeSetcc(Condition condition, Register RegDest, bool bFPU) {
			if (bFPU)
				Assert(condition != Condition.LT_UNSIGNED && condition != Condition.LE_UNSIGNED, "Invalid condition");

			// FPU compares of unordered operands (NaN) leave the parity flag set:
			// EQ / NE need an additional parity test
			bool bAdditionalJumpHandling = bFPU && (condition == Condition.EQ || condition == Condition.NE);
			// Example for NE with a NaN operand: the parity flag is set, so PO is not taken,
			// RegDest is loaded with 1 and the setcc is skipped. For ordered operands, PO jumps
			// straight to the setcc.
			string stEndSetccLabelAdditionalJump = string.Empty;
			if (bAdditionalJumpHandling) {
				string stOrderedLabel = Adapter.MakeUniqueLabel("Setcc");
				CodeJump(Condition.PO, stOrderedLabel);

				if (condition == Condition.NE)
					CodeLoadConstant(1UL, RegDest, TypeClass.DWORD);
				else
					CodeLoadConstant(0UL, RegDest, TypeClass.DWORD);
				stEndSetccLabelAdditionalJump = Adapter.MakeUniqueLabel("End");
				CodeJump(stEndSetccLabelAdditionalJump);

				DefineLabel(stOrderedLabel);
			}

			// setcc writes only the low byte of RegDest. REX 0x40 is needed for SPL/BPL/SIL/DIL,
			// because without it those encodings would address AH/CH/DH/BH.
			m_ib.Init();
			if (RegDest.NeedsREX)
				m_ib.AddByte(byREXB_rm);
			else if (RegDest.NeedsREXForByteAccess)
				m_ib.AddByte(0x40);
			m_ib.AddBytes(0x0F, (byte)(0x90 | (byte)condition), (byte)(0xC0 | RegDest.Num));
			Code(m_ib);
			// The 32-bit AND clears every bit above bit 0, including the upper 32 bits, so bytes
			// left in RegDest from earlier values do not leak into the result.
			CodeOperatorConst(Operator.AND, TypeClass.DWORD, RegDest, 1);

			if (bAdditionalJumpHandling)
				DefineLabel(stEndSetccLabelAdditionalJump);
		}

		public void CodeSetcc(Condition condition, Register RegDest) {
			CodeSetcc(condition, RegDest, false);
		}

		/// <summary>
		/// Picks the shortest load. 0 becomes xor reg,reg; values up to 255 become xor followed by
		/// mov r8,imm8, where the xor clears the bytes mov r8 leaves untouched. Values up to
		/// 0xFFFFFFFF use mov r32,imm32, which zero-extends into the upper half; larger values use
		/// the 10-byte mov r64,imm64. For example, 300 takes the third branch and becomes mov eax,
		/// 300.
		/// </summary>
		public void CodeLoadConstant(ulong ul, Register RegDest, TypeClass tc) {
			bool bLInt = Adapter.IsLInteger(tc);

			if (ul == 0) {
				CodeClearRegister(RegDest, bLInt);
			} else if (ul <= 255) {
				CodeClearRegister(RegDest, bLInt);
				m_ib.Init();
				if (RegDest.NeedsREX)
					m_ib.AddByte(byREXB_rm);
				// Destination register might be SPL/BPL/SIL/DIL
				else if (RegDest.NeedsREXForByteAccess)
					m_ib.AddByte(0x40);
				m_ib.AddBytes((byte)(0xB0 | RegDest.Num), (byte)ul);
				Code(m_ib);
			} else if (ul <= uint.MaxValue) {
				if (bLInt)
					CodeClearRegister(RegDest, true);
				m_ib.Init();
				if (RegDest.NeedsREX)
					m_ib.AddByte(byREXB_rm);
				m_ib.AddByte((byte)(0xB8 | RegDest.Num));
				m_ib.AddUInt((uint)ul);
				Code(m_ib);
			} else {
				byte byREXByte = byREXW_OperandSize;
				if (RegDest.NeedsREX)
					byREXByte |= byREXB_rm;
				m_ib.Init();
				m_ib.AddBytes(byREXByte, (byte)(0xB8 | RegDest.Num));
				m_ib.AddULong(ul);
				Code(m_ib);
			}
		}

		/// <summary>
		/// With SSE2, the bit pattern of the real constant is loaded into a temporary GP register,
		/// pushed and read back into RegDest from [rsp], and the push is then undone; for REAL the
		/// float is written to both m_float fields before the union's ulong view is used. Without
		/// SSE2 the value goes onto the x87 stack, using fldz or fld1 for 0 and 1 and fld from the
		/// pushed pattern otherwise, and RegDest must be null.
		/// </summary>
		public void CodeLoadConstant(double d, Register RegDest, TypeClass tc) {
			if (bSSE2) {
				if (tc == TypeClass.LREAL)
					m_int64Union.m_double = d;
				else {
					float f = (float)d;
					m_int64Union.m_float = f;
					m_int64Union.m_float1 = f;
				}
				Register regTemp = AllocateRegister(false);
				CodeLoadConstant(m_int64Union.m_ulong, regTemp, TypeClass.LWORD);
				CodePush(regTemp);
				CodeLoad(tc, StackPointer, null, 0, RegDest, -1);
				CodePop(regTemp);
				FreeRegister(regTemp);
				return;
			}

			Assert(RegDest == null, "Invalid register usage");
			IncrementFPUEntries();
			if (d == 0)
				Code(0xD9, 0xEE); // fldz
			else if (d == 1)
				Code(0xD9, 0xE8); // fld1
			else {
				if (tc == TypeClass.LREAL) {
					m_int64Union.m_double = d;
				} else {
					float f = (float)d;
					m_int64Union.m_float = f;
					m_int64Union.m_float1 = f;
				}
				Register regTemp = AllocateRegister(false);
				CodeLoadConstant(m_int64Union.m_ulong, regTemp, TypeClass.LWORD);
				CodePush(regTemp);
				// DD /0 is fld m64 and D9 /0 is fld m32; both address [rsp] through the SIB byte
				// 24.
				if (tc == TypeClass.LREAL)
					Code(0xDD, 0x04, 0x24);
				else
					Code(0xD9, 0x04, 0x24);
				CodePop(regTemp);
				FreeRegister(regTemp);
			}
		}

		/// <summary>
		/// Embeds a string constant in the code stream. A call with a placeholder displacement of 0
		/// is emitted first, then the string bytes as a StringConstantEntry, and then the
		/// placeholder is replaced by a call whose displacement is the string's size. That call
		/// jumps over the string and pushes its start address, which the pop moves into RegDest;
		/// RecordCodeGenStack(8) accounts for the push.
		/// </summary>
		public void CodeLoadConstant(string st, Register RegDest, TypeClass tc) {
			m_ib.Init();
			m_ib.AddByte(0xE8);
			m_ib.AddUInt(0);
			InstructionEntry ie = (Code(m_ib) as InstructionEntry);
			RecordCodeGenStack(8);

			byte[] baStringConstant = Adapter.GetStringBytes(st, tc, false, 1);
			StringConstantEntry sce = new StringConstantEntry(st, baStringConstant);
			AppendEntry(sce);

			// The call skips the string constant and pushes its address
			m_ib.Init();
			m_ib.AddByte(0xE8);
			m_ib.AddUInt(sce.CodeSize);

			ie.Instruction = m_ib.ToArray();
			CodePop(RegDest);
		}

		/// <summary>
		/// lea RegDest, [base + index*scale + offset] with a 64-bit destination; nothing is read
		/// from memory.
		/// </summary>
		public void CodeLoadAddress(Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale) {
			m_ib.Init();
			if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, true, 0x8D))
				Assert(false, "");
			Code(m_ib);
		}

		/// <summary>
		/// Integer loads choose the encoding from the type size. 1- and 2-byte types use
		/// movzx/movsx (0F B6/B7 or 0F BE/BF) depending on signedness, 4 bytes use a 32-bit mov
		/// that clears bits 32 to 63, and 8 bytes use mov with REX.W. Any other size is an internal
		/// error, and with SSE2 real types go to CodeLoadXMM.
		/// </summary>
		public void CodeLoad(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale = 1) {
			bool bIsReal = Adapter.IsReal(tc);
			if (bIsReal && bSSE2) {
				CodeLoadXMM(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
				return;
			}
			Assert(!bIsReal, "Invalid real type");

			bool bSigned = Adapter.IsSigned(tc);
			int nSize = Adapter.GetTypeSize(tc);
			bool bRex = false;
			bool b64Bit = false;
			byte byOpCode = 0;
			switch (nSize) {
			case 1:
				bRex = true;
				b64Bit = false;
				if (bSigned)
					byOpCode = 0xBE; // movsx
				else
					byOpCode = 0xB6; // movzx
				break;
			case 2:
				bRex = true;
				b64Bit = false;
				if (bSigned)
					byOpCode = 0xBF; // movsx
				else
					byOpCode = 0xB7; // movzx
				break;
			case 4:
				bRex = false;
				b64Bit = false;
				byOpCode = 0x8B;
				break;
			case 8:
				bRex = false;
				b64Bit = true;
				byOpCode = 0x8B;
				break;
			default:
				Assert(false, "Illegal type size");
				break;
			}
			m_ib.Init();
			if (!m_ib.AddModRegRm(bRex, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, b64Bit, byOpCode))
				Assert(false, "");
			Code(m_ib);
		}

		/// <summary>
		/// Stores the low 1, 2, 4 or 8 bytes of RegSrc. The byte form needs REX 0x40 for SPL..DIL
		/// and the word form needs the 66 prefix; both are added before AddModRegRm writes any REX
		/// byte.
		/// </summary>
		public void CodeStore(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegSrc, int nScale = 1) {
			bool bReal = Adapter.IsReal(tc);
			if (bReal && bSSE2) {
				CodeStoreXMM(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
				return;
			}
			Assert(!bReal, "Invalid real type");

			byte byOpCode = 0;
			int nSize = Adapter.GetTypeSize(tc);
			bool b64Bit = nSize == 8;
			m_ib.Init();
			switch (nSize) {
			case 1:
				byOpCode = 0x88;
				if (RegSrc.NeedsREXForByteAccess)
					m_ib.AddByte(0x40);
				break;
			case 2:
				m_ib.AddByte(byWORDPREFIX);
				byOpCode = 0x89;
				break;
			case 4:
			case 8:
				byOpCode = 0x89;
				break;
			default:
				Assert(false, "Type size illegal at this position");
				break;
			}
			if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.Num, nScale, b64Bit, byOpCode))
				Assert(false, "");
			Code(m_ib);
		}

		// FPU-Memory Load
		public void CodeLoadFPU(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, int nScale) {
			// Pushes a REAL (D9 /0, fld m32) or an LREAL (DD /0, fld m64) from memory onto the x87
			// stack and counts the new entry.
			Assert(Adapter.IsReal(tc), "Real type exprected");
			IncrementFPUEntries();
			byte byOpCode = 0xD9; // REAL
			if (tc == TypeClass.LREAL)
				byOpCode = 0xDD;
			m_ib.Init();
			if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, 0, nScale, false, new byte[] { byOpCode }))
				Assert(false, "");
			Code(m_ib);
		}

		// FPU-Memory Store
		public void CodeStoreFPU(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, int nScale, bool bLast) {
			// bLast selects fstp (/3), which also pops the value, and only in that case is the
			// entry count decremented. Otherwise fst (/2) leaves the value on the stack.
			Assert(Adapter.IsReal(tc), "Real type exprected");
			byte byOpCode = 0xD9; // REAL
			if (tc == TypeClass.LREAL)
				byOpCode = 0xDD;
			byte byReg = 0x02;
			if (bLast) {
				DecrementFPUEntries();
				byReg = 0x03;
			}
			m_ib.Init();
			if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, byReg, nScale, false, new byte[] { byOpCode }))
				Assert(false, "");
			Code(m_ib);
		}

		// Load from memory into an SSE2 register
		private void CodeLoadXMM(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale) {
			// Emits movss (F3) or movsd (F2) 0F 10 from memory into an XMM register. With
			// bVersionGreaterEqualV351500, the REX flag and NumMod8 allow XMM8 to XMM15; the two
			// other encodings put Num into the reg field without setting REX.R for the XMM
			// register. Without bVersionGreaterEqualV35400, the prefix is handed to AddModRegRm as
			// part of the opcode bytes instead of being added first.
			Assert(RegDest.IsXMMReg && Adapter.IsReal(tc), "XMM register expected");

			byte byPrefix = 0xFF;
			if (tc == TypeClass.REAL) {
				byPrefix = 0xF3;
			} else if (tc == TypeClass.LREAL) {
				byPrefix = 0xF2;
			} else {
				Assert(false, "Real type exprected");
			}

			m_ib.Init();
			if (m_codeGen.bVersionGreaterEqualV35400) {
				m_ib.AddByte(byPrefix);
				if (m_codeGen.bVersionGreaterEqualV351500) {
					if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.NumMod8, nScale, false, 0x0F, 0x10))
						Assert(false, "");
				} else if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegDest.Num, nScale, false, 0x0F, 0x10))
					Assert(false, "");
			} else if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegDest.Num, nScale, false, byPrefix, 0x0F, 0x10))
				Assert(false, "");
			Code(m_ib);
		}

		// Store an SSE2 register into memory
		private void CodeStoreXMM(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegSrc, int nScale) {
			// Store counterpart of CodeLoadXMM, using opcode 0F 11 with the same three encodings.
			Assert(RegSrc.IsXMMReg && Adapter.IsReal(tc), "XMM register expected");

			byte byPrefix = 0xFF;
			if (tc == TypeClass.REAL) {
				byPrefix = 0xF3;
			} else if (tc == TypeClass.LREAL) {
				byPrefix = 0xF2;
			} else {
				Assert(false, "Real type expected");
			}

			m_ib.Init();
			if (m_codeGen.bVersionGreaterEqualV35400) {
				m_ib.AddByte(byPrefix);
				if (m_codeGen.bVersionGreaterEqualV351500) {
					if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.NumMod8, nScale, false, 0x0F, 0x11))
						Assert(false, "");
				} else if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegSrc.Num, nScale, false, 0x0F, 0x11))
					Assert(false, "");
			} else if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegSrc.Num, nScale, false, byPrefix, 0x0F, 0x11))
				Assert(false, "");
			Code(m_ib);
		}

		/// <summary>
		/// Jumps are appended as JumpInstructionEntry objects that hold only their condition, and
		/// the label is bound through m_code.UseLabel. Every jump invalidates the floating data
		/// area because the target can be reached from paths where R_GP_FLOATING holds something
		/// else.
		/// </summary>
		public void CodeJump(string stLabel) {
			AppendEntry(new JumpInstructionEntry(Condition.ALWAYS));
			m_code.UseLabel(stLabel);
			InvalidateFloatingArea();
		}

		public void CodeJump(Operator op, bool bSigned, string stLabel) {
			Condition condition = TranslateCondition(op, bSigned);
			AppendEntry(new JumpInstructionEntry(condition));
			m_code.UseLabel(stLabel);
			InvalidateFloatingArea();
		}

		public void CodeJump(Condition condition, string stLabel) {
			AppendEntry(new JumpInstructionEntry(condition));
			m_code.UseLabel(stLabel);
			InvalidateFloatingArea();
		}

		/// <summary>
		/// Compares two registers, comparing strings by content, and then jumps. SSE compares set
		/// ZF, PF and CF like an unsigned integer compare, so with SSE2 real types use the unsigned
		/// conditions.
		/// </summary>
		public void CodeJump(Operator op, TypeClass tc, Register Reg0, Register Reg1, string stLabel) {
			if (Adapter.IsString(tc)) {
				CodeStringCompare(Reg0, Reg1, tc);
			} else {
				CodeCompareRegs(Reg0.IsXMMReg ? op : Operator.UNDEFINED, Reg0, Reg1, tc);
			}
			bool bSigned = Adapter.IsSigned(tc);
			// Unsigned jump for SSE-compares
			if (Adapter.IsReal(tc) && bSSE2)
				bSigned = false;
			Condition condition = TranslateCondition(op, bSigned);
			AppendEntry(new JumpInstructionEntry(condition));
			m_code.UseLabel(stLabel);
			InvalidateFloatingArea();
		}

		/// <summary>
		/// Compares Reg with the immediate and jumps using the signedness of tc.
		/// </summary>
		public void CodeJump(Operator op, TypeClass tc, Register Reg, uint uiImmediate, string stLabel) {
			CodeCompareConst(Reg, tc, uiImmediate);
			Condition condition = TranslateCondition(op, Adapter.IsSigned(tc));
			AppendEntry(new JumpInstructionEntry(condition));
			m_code.UseLabel(stLabel);
			InvalidateFloatingArea();
		}

		/// <summary>
		/// Labels also invalidate the floating data area, since code at a label can be reached from
		/// several places.
		/// </summary>
		public string DefineLabel(string stLabel) {
			InvalidateFloatingArea();
			return m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// Jumps through a table of 32-bit offsets. The switch value is rebased to zero and values
		/// above Length-1 go to END_JT. A call over the table pushes the table's address, and the
		/// entry at table + index*4 is added to that address before jmp. Example: Start 10 and
		/// value 12 give index 2; value 8 gives 0xFFFFFFFE, which as an unsigned DWORD exceeds
		/// Length-1 and leaves through END_JT.
		/// </summary>
		public void CodeJumpTable(Register RegSwitch, JumpTable jt) {
			TypeClass tc = jt.TypeClass;
			string stJumpTableEnd = Adapter.MakeUniqueLabel("END_JT");

			Register baseReg = RegSwitch;
			Register jreg = AllocateRegister(false);

			// Subtract the value of the first label so that the table starts at zero
			if (jt.Start != 0) {
				baseReg = AllocateRegister(false);
				CodeMove(RegSwitch, baseReg, tc);
				CodeOperatorConst(Operator.SUB, tc, baseReg, jt.Start);
			}

			TypeClass tcControl = TypeClass.DWORD;
			if (Adapter.IsLInteger(tc))
				tcControl = TypeClass.LWORD;

			// Values beyond the table jump to the end
			CodeJump(Operator.GT, tcControl, baseReg, jt.Length - 1, stJumpTableEnd);

			// Call over the table to get its address on the stack
			m_ib.Init();
			m_ib.AddByte(0xE8);
			m_ib.AddUInt(jt.CodeSize);
			Code(m_ib);
			RecordCodeGenStack(8);

			AppendEntry(jt);
			jt.UseLabels(m_code);

			// The call pushed the address that directly follows it, which is the table start.
			// Popping it gives the base for the offsets and balances the RecordCodeGenStack(8)
			// above.
			CodePop(jreg);

			Register jreg2 = AllocateRegister(false);
			// Loads the 4-byte entry at jreg + baseReg*4, zero-extended by the 32-bit load, and
			// adds it to the table address.
			CodeLoad(TypeClass.DWORD, jreg, baseReg, 0, jreg2, 4);
			CodeOperator(Operator.ADD, TypeClass.LWORD, jreg, jreg2);
			FreeRegister(jreg2);

			// jmp jreg
			m_ib.Init();
			if (jreg.NeedsREX)
				m_ib.AddByte(byREXB_rm);
			m_ib.AddByte(0xFF);
			// FF /4 with mod 11 is jmp r64, encoded as 0xE0 | reg.
			m_ib.AddByte((byte)(0xE0 | jreg.Num));
			Code(m_ib);

			DefineLabel(stJumpTableEnd);

			FreeRegister(jreg);
			if (baseReg != RegSwitch)
				FreeRegister(baseReg);
		}

		/// <summary>
		/// Emits cmp Reg, imm. It uses 83 /7 with a sign-extended imm8 when the value fits, 81 /7
		/// imm32 otherwise, or the shorter 3D imm32 form for RAX. For 64-bit types the immediate is
		/// sign-extended to 64 bits. For example, comparing RAX as LWORD with 0x1000 gives 48 3D
		/// followed by the 4-byte immediate.
		/// </summary>
		public void CodeCompareConst(Register Reg, TypeClass tc, uint ui) {
			byte byREX = 0;
			if (Adapter.IsLInteger(tc))
				byREX = byREXW_OperandSize;
			if (Reg.NeedsREX)
				byREX |= byREXB_rm;
			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);
			bool bDirectOpCode = Reg.Name == Registername.RAX;
			bool bCompareImmediate8Bit = Helper.FitsIn8BitsSigned(ui);
			if (bCompareImmediate8Bit || !bDirectOpCode) {
				if (bCompareImmediate8Bit)
					m_ib.AddByte(0x83); // cmp r/m, imm8
				else
					m_ib.AddByte(0x81); // cmp r/m, imm32
				m_ib.AddByte((byte)(0xF8 | Reg.Num));
				if (bCompareImmediate8Bit)
					m_ib.AddByte((byte)ui);
				else
					m_ib.AddUInt(ui);
			} else {
				m_ib.AddByte(0x3D); // cmp eax, imm32
				m_ib.AddUInt(ui);
			}
			Code(m_ib);
		}

		/// <summary>
		/// For XMM registers, emits comiss/comisd, or ucomiss/ucomisd for equality operators when
		/// bVersionGreaterEqualV35700 is set; with the unordered form, a quiet NaN only marks the
		/// result unordered instead of raising the invalid-operation exception. Integer registers
		/// use cmp Reg1, Reg2 (3B /r), which sets the flags from Reg1 - Reg2; op must then be
		/// UNDEFINED.
		/// </summary>
		private void CodeCompareRegs(Operator op, Register Reg1, Register Reg2, TypeClass tc) {
			if (Reg1.IsXMMReg) {
				Assert(Adapter.IsReal(tc) && Reg2.IsXMMReg, "Invalid register usage");
				bool bUnordered = false;
				if (m_codeGen.bVersionGreaterEqualV35700) {
					Assert(op != Operator.UNDEFINED, "Invalid operator");
					// Equality compares must handle NaN (unordered operands)
					if (op == Operator.EQ || op == Operator.NE ||
						op == Operator.EQ_ASSIGN || op == Operator.NE_ASSIGN)
						bUnordered = true;
				}
				m_ib.Init();
				byte byOpCode = bUnordered ? (byte)0x2E : (byte)0x2F; // ucomis / comis
				if (m_codeGen.bVersionGreaterEqualV351500) {
					// 0x00 means no prefix (REAL), and 0x66 selects the double-precision form.
					byte byPrefix = (byte)((tc == TypeClass.LREAL) ? 0x66 : 0x00);
					m_ib.AddREXEncodedNoMem(true, byPrefix, byOpCode, Reg1, Reg2);
				} else {
					if (tc == TypeClass.LREAL)
						m_ib.AddByte(0x66);
					byte byRm = (byte)(0xC0 | (byte)Reg1.Num << 3 | (byte)Reg2.Num);
					m_ib.AddBytes(0x0F, byOpCode, byRm);
				}
				Code(m_ib);
				return;
			}

			Assert(op == Operator.UNDEFINED, "Invalid operator");
			byte byREX = 0;
			if (Adapter.IsLInteger(tc))
				byREX = byREXW_OperandSize;
			if (Reg1.NeedsREX)
				byREX |= byREXR_reg;
			if (Reg2.NeedsREX)
				byREX |= byREXB_rm;
			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);
			// cmp r, r/m
			byte byRegisters = (byte)((Reg1.Num << 3) | Reg2.Num);
			m_ib.AddBytes(0x3B, (byte)(0xC0 + byRegisters));
			Code(m_ib);
		}

		/// <summary>
		/// Bit access on memory. For reads, RegSrc is the address and RegDest receives 0 or 1. For
		/// writes, RegSrc holds the value and RegDest the address: or RegSrc,RegSrc sets ZF, so Set
		/// writes 1 and Reset writes 0 only when the value is non-zero, while Assign writes 1 for a
		/// non-zero value and 0 for zero.
		/// </summary>
		public void CodeBitAccess(Register RegSrc, Register RegDest, Access access, int nBitNr) {
			Assert(nBitNr >= 0 && nBitNr < 64, "Invalid bit access");
			switch (access) {
			case Access.None:
				CodeReadBit(RegSrc, RegDest, (byte)nBitNr);
				break;
			case Access.Assign:
			case Access.Set:
			case Access.Reset:
				string stEND = Adapter.MakeUniqueLabel("SR_END");
				CodeOperator(Operator.OR, TypeClass.DWORD, RegSrc, RegSrc);
				CodeJump(Operator.EQ, false, stEND);
				switch (access) {
				case Access.Set:
					CodeWriteBit(RegDest, (byte)nBitNr, true);
					DefineLabel(stEND);
					break;
				case Access.Reset:
					CodeWriteBit(RegDest, (byte)nBitNr, false);
					DefineLabel(stEND);
					break;
				case Access.Assign:
					CodeWriteBit(RegDest, (byte)nBitNr, true);
					string stWRITE_END = Adapter.MakeUniqueLabel("WRITE_END");
					CodeJump(stWRITE_END);
					DefineLabel(stEND);
					CodeWriteBit(RegDest, (byte)nBitNr, false);
					DefineLabel(stWRITE_END);
					break;
				}
				break;
			default:
				Assert(false, "Unknown bit access");
				break;
			}
		}

		/// <summary>
		/// Reads bits 0 to 15 without bt. It loads the byte for bits 0..7 or the word for bits
		/// 8..15, shifts the bit down and masks it. For example, bit 10 loads a WORD, shifts it
		/// right by 10 and ANDs it with 1.
		/// </summary>
		private void CodeReadBitWithinTheLimits(Register RegAdr, Register RegDest, byte byBitNr) {
			Assert(byBitNr < 16, "Invalid bit access");
			TypeClass btcintg = (byBitNr < 8) ? TypeClass.BYTE : TypeClass.WORD;

			CodeLoad(btcintg, RegAdr, null, 0, RegDest, -1);
			if (byBitNr > 0)
				CodeOperatorConst(Operator.SHR, btcintg, RegDest, byBitNr);
			CodeOperatorConst(Operator.AND, btcintg, RegDest, 1);
		}

		/// <summary>
		/// Higher bits, and every bit when bVersionGreaterEqualV351700 is not set, use bt [RegAdr],
		/// imm8 (0F BA /4), which copies the bit into CF; CodeSetcc then turns CF into 0 or 1. Bits
		/// 32 to 63 are addressed in the dword at offset 4, so bit 40 becomes bit 8 of [RegAdr+4].
		/// </summary>
		private void CodeReadBit(Register RegAdr, Register RegDest, byte byBitNr) {
			if ((m_codeGen.bVersionGreaterEqualV351700) && (byBitNr < 16)) {
				CodeReadBitWithinTheLimits(RegAdr, RegDest, byBitNr);
				return;
			}

			Code(0xF8); // CLC
			m_ib.Init();
			// bt [RegAdr], byBitNr
			if (byBitNr < 32) {
				m_ib.AddModRegRm(true, RegAdr, null, 0, false, 4, -1, false, 0xBA);
				m_ib.AddByte(byBitNr);
			} else {
				m_ib.AddModRegRm(true, RegAdr, null, 4, false, 4, -1, false, 0xBA);
				m_ib.AddByte((byte)(byBitNr - 32));
			}
			Code(m_ib);
			CodeSetcc(Condition.CY, RegDest);
		}

		/// <summary>
		/// Writes bits 0 to 15 with or/and and an immediate mask: 80 /1 (or) and 80 /4 (and) on the
		/// byte, or 66 81 /1 and /4 with an imm16 on the word. Bit 3 uses mask 0x08 to set and 0xF7
		/// to reset; bit 9 uses 0x0200 or 0xFDFF. The lock prefix, when LockBitWriteAccess is set,
		/// comes first and the REX byte last before the opcode.
		/// </summary>
		private void CodeWriteBitWithinTheLimits(Register RegAdr, byte byBitNr, bool bSet) {
			Assert(byBitNr < 16, "Invalid bit access");

			// or / and with an immediate mask on the byte or word
			m_ib.Init();
			if (m_codeGen.LockBitWriteAccess) {
				m_ib.AddBytes(0xF0);
			}

			if (byBitNr > 7)
				m_ib.AddBytes(byWORDPREFIX);

			if (RegAdr.NeedsREX)
				m_ib.AddByte(byREXB_rm);

			if (byBitNr < 8) {
				if (bSet) {
					m_ib.AddByte(0x80);
					m_ib.AddByte((byte)(0x08 | RegAdr.Num));
					m_ib.AddByte((byte)(0x01 << byBitNr));
				} else {
					m_ib.AddByte(0x80);
					m_ib.AddByte((byte)(0x20 | RegAdr.Num));
					m_ib.AddByte((byte)~(0x01 << byBitNr));
				}
			} else {
				if (bSet) {
					m_ib.AddByte(0x81);
					m_ib.AddByte((byte)(0x08 | RegAdr.Num));
					m_ib.AddUShort((ushort)(0x01 << byBitNr));
				} else {
					m_ib.AddByte(0x81);
					m_ib.AddByte((byte)(0x20 | RegAdr.Num));
					m_ib.AddUShort((ushort)~(0x01 << byBitNr));
				}
			}
			Code(m_ib);
		}

		/// <summary>
		/// Other bits use bts (0F BA /5) or btr (/6) with an imm8. Bits 32 to 63 address the dword
		/// at offset 4, with the bit number reduced by 32.
		/// </summary>
		public void CodeWriteBit(Register RegAdr, byte byBitNr, bool bSet) {
			if ((m_codeGen.bVersionGreaterEqualV351700) && (byBitNr < 16)) {
				CodeWriteBitWithinTheLimits(RegAdr, byBitNr, bSet);
				return;
			}

			m_ib.Init();
			if (m_codeGen.LockBitWriteAccess) {
				m_ib.AddBytes(0xF0);
			}

			// bts / btr [RegAdr], byBitNr
			if (byBitNr < 32) {
				if (bSet) {
					m_ib.AddModRegRm(true, RegAdr, null, 0, false, 5, -1, false, 0xBA);
				} else {
					m_ib.AddModRegRm(true, RegAdr, null, 0, false, 6, -1, false, 0xBA);
				}
				m_ib.AddByte(byBitNr);
			} else {
				if (bSet) {
					m_ib.AddModRegRm(true, RegAdr, null, 4, false, 5, -1, false, 0xBA);
				} else {
					m_ib.AddModRegRm(true, RegAdr, null, 4, false, 6, -1, false, 0xBA);
				}
				m_ib.AddByte((byte)(byBitNr - 32));
			}
			Code(m_ib);
		}

		/// <summary>
		/// Before a non-external call, saves every register in use that the convention does not
		/// preserve, plus the try/catch frame register when needed, and returns the list for
		/// FinishCall; null means nothing was pushed. An odd count pushes the first register a
		/// second time so the total stays a multiple of 16 bytes. External calls return null
		/// because CodeCall does their saving.
		/// </summary>
		public List<Register> PrepareCall(bool bExternal) {
			if (bExternal)
				return null; // Preserved registers are handled in CodeCall for external calls

			List<Register> alRet = null;
			alRet = PushTryCatchFP(alRet);

			foreach (Register register in RegMan.GPRegisters) {
				if (register.Usage > 0 && !IsCalleeSavedRegister(register)) {
					CodePush(register);
					if (alRet == null)
						alRet = new List<Register>();
					alRet.Add(register);
				}
			}
			if (alRet != null && alRet.Count % 2 != 0)
				CodePush(alRet[0]);

			return alRet;
		}

		/// <summary>
		/// Without bVersionGreaterEqualV351970 the try/catch frame register is R10, which the
		/// convention does not preserve. Inside a try block it is therefore pushed first and
		/// becomes element 0 of the list.
		/// </summary>
		private List<Register> PushTryCatchFP(List<Register> alRet) {
			if (!m_codeGen.bVersionGreaterEqualV351970) {
				if (SupportTryCatch && m_bInTryCatch && !IsCalleeSavedRegister(R_FP)) {
					CodePush(R_FP);
					alRet = new List<Register>();
					alRet.Add(R_FP);
				}
			}
			return alRet;
		}

		/// <summary>
		/// Mirror of PrepareCall: the padding copy of element 0 is popped first, then the registers
		/// in reverse order. Example: [R10, RAX, R8] is pushed as R10, RAX, R8, R10 and popped as
		/// R10, R8, RAX, R10.
		/// </summary>
		public void FinishCall(List<Register> alRegsToPop) {
			if (alRegsToPop == null)
				return;
			if (alRegsToPop.Count % 2 != 0)
				CodePop(alRegsToPop[0]);
			for (int n = alRegsToPop.Count - 1; n >= 0; n--) {
				CodePop(alRegsToPop[n]);
			}
		}

		/// <summary>
		/// Calls through a register. For an external callee, the caller-saved state is pushed, an
		/// optional exception frame is built and R_FIRST_PARAM receives the current stack pointer.
		/// 32 bytes are then reserved below, plus 8 when the push count is odd, and after the call
		/// everything is released in reverse. Non-external calls only emit the call itself, because
		/// PrepareCall and FinishCall do their saving.
		/// </summary>
		public void CodeCall(Register RegCallTarget, bool bExternal, bool bGenerateExceptionInfo) {
			Register RegAligner = null;
			bool bTmpInFirst = false;
			uint uiDisplaceFixData = (uint)(4 * 8);
			int nNumPushedStackEntries = 0;
			int nHandleExceptionSize = 0;
			if (bExternal) {
				// The external callee receives the current stack pointer in R_FIRST_PARAM. If the
				// call target sits in that register, the target is first moved to a fresh register
				// (RegAligner) that is freed after the call. If the register holds another live
				// value, that value is pushed through a temporary and popped back last
				// (bTmpInFirst). Otherwise the register is simply overwritten.
				if (RegCallTarget.Name == R_FIRST_PARAM.Name) {
					RegAligner = AllocateRegister(false);
					CodeMove(RegCallTarget, RegAligner, TypeClass.LWORD);
					CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.LWORD);
					RegCallTarget = RegAligner;
				} else if (R_FIRST_PARAM.Usage > 0) {
					Register tmp = AllocateRegister(false);
					CodeMove(R_FIRST_PARAM, tmp, TypeClass.LWORD);
					CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.LWORD);
					CodePush(tmp);
					nNumPushedStackEntries++;
					FreeRegister(tmp);
					bTmpInFirst = true;
				} else {
					CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.LWORD);
					if (m_codeGen.bVersionGreaterEqualV35600)
						R_FIRST_PARAM.EverUsed = true;
				}

				// Collects the used caller-saved registers to save around the call, skipping
				// R_FIRST_PARAM, which carries the argument, and RegAligner. With
				// bVersionGreaterEqualV35800 the register holding the call target is skipped as
				// well. R_FP, R_GP_FIX and R_IP are added when the convention does not preserve
				// them, for example RSI under System V.
				m_alRegsTemp.Clear();
				foreach (Register register in RegMan.GPRegisters) {
					if (register != R_FIRST_PARAM && register != RegAligner &&
					    (register != RegCallTarget || !m_codeGen.bVersionGreaterEqualV35800)) {
						if (register.Usage > 0 && !IsCalleeSavedRegister(register))
							m_alRegsTemp.Add(register);
					}
				}
				if (!IsCalleeSavedRegister(R_FP))
					m_alRegsTemp.Add(R_FP);

				if (!IsCalleeSavedRegister(R_GP_FIX))
					m_alRegsTemp.Add(R_GP_FIX);
				if (!IsCalleeSavedRegister(R_IP))
					m_alRegsTemp.Add(R_IP);

				foreach (Register register in m_alRegsTemp) {
					CodePush(register);
				}

				nNumPushedStackEntries += m_alRegsTemp.Count;

				// Exception frame: frame pointer and stack marker
				if (bGenerateExceptionInfo) {
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)) {
						CodePush(R_FP);
						R_FIRST_PARAM.Allocate();
						Register RegStackMarker = AllocateRegister(false);
						CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, RegStackMarker, TypeClass.LWORD);
						CodePush(RegStackMarker);
						CodeLoadConstant(0UL, RegStackMarker, TypeClass.LWORD);
						FreeRegister(RegStackMarker);

						nNumPushedStackEntries += 2;

						nHandleExceptionSize = 16;
						R_FIRST_PARAM.Deallocate();
					} else {
						CodePush(R_FP);
						CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, R_FP, TypeClass.LWORD);
						CodePush(R_FP);
						nNumPushedStackEntries += 2;
						CodeLoadConstant(0UL, R_FP, TypeClass.LWORD);
						nHandleExceptionSize = 8;
					}
				}

				// Every push is 8 bytes, so an odd count gets 8 extra bytes to keep the total a
				// multiple of 16. For example, with three pushes the sub is 32 + 8 = 40, giving
				// 3*8 + 40 = 64 bytes.
				if (nNumPushedStackEntries > 0 && nNumPushedStackEntries % 2 != 0) {
					uiDisplaceFixData += 8; // Align stack to 16 bytes
				}
				CodeOperatorConst(Operator.SUB, TypeClass.LWORD, StackPointer, uiDisplaceFixData);
			}

			CodeCall(RegCallTarget);
			if (!bExternal || !IsCalleeSavedRegister(R_GP_FLOATING))
				InvalidateFloatingArea();

			if (bExternal) {
				// When CompilerVersionGreaterEq(3, 5, 16, 0) holds, the frame pointer is first
				// written into the stack-marker slot just above the reserved 32 or 40 bytes. The
				// add also drops the exception entries (nHandleExceptionSize), which are never
				// popped, so RecordCodeGenStack removes them by hand. When the (3, 5, 12, 0) check
				// fails, only the marker is dropped and the saved frame pointer is popped back
				// into the overwritten R_FP.
				uint uiDisplaceRestoreOld = uiDisplaceFixData;
				if (bGenerateExceptionInfo) {
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0)) {
						CodeStore(TypeClass.LWORD, StackPointer, null, (int)uiDisplaceRestoreOld, FramePointer, -1);
					}
					uiDisplaceRestoreOld += (uint)nHandleExceptionSize;
					RecordCodeGenStack(-nHandleExceptionSize);
				}
				CodeOperatorConst(Operator.ADD, TypeClass.LWORD, StackPointer, uiDisplaceRestoreOld);
				if (bGenerateExceptionInfo && !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
					CodePop(FramePointer);

				// Registers come back in reverse push order, and the R_FIRST_PARAM value saved
				// before all the others is restored last.
				for (int n = m_alRegsTemp.Count - 1; n >= 0; n--) {
					CodePop(m_alRegsTemp[n]);
				}
				if (bTmpInFirst)
					CodePop(R_FIRST_PARAM);
			}
			if (RegAligner != null)
				FreeRegister(RegAligner);
		}

		/// <summary>
		/// call r64 is FF /2 with mod 11 (0xD0 | reg), with REX.B adding 8 for R8 to R15; REX.W is
		/// always emitted. The floating data pointer is invalidated first because the callee may
		/// change R11.
		/// </summary>
		public void CodeCall(Register RegCallTarget) {
			InvalidateFloatingArea();
			m_ib.Init();
			byte byREX = byREXW_OperandSize;
			if (RegCallTarget.NeedsREX)
				byREX |= byREXB_rm;
			m_ib.AddBytes(byREX, 0xFF, (byte)(0xD0 | RegCallTarget.Num)); // call reg
			Code(m_ib);
		}

		/// <summary>
		/// Requests frame space rounded up to 16 bytes, so 20 becomes 32, and only records it.
		/// AppendEntry emits the actual sub rsp before the next instruction, merging consecutive
		/// requests. A size of zero does nothing.
		/// </summary>
		public void CodeAllocateStack(int nSize) {
			if (nSize == 0)
				return;
			if (nSize % 16 != 0)
				nSize = ((nSize + 15) / 16) * 16;

			m_nStack += nSize;

			m_nStackToAllocate += nSize;
		}

		/// <summary>
		/// Emits the deferred allocation. When m_bWindowsStackAllocation is set and the frame is at
		/// least one probe size (0x1000, or 0x2000 without bVersionGreaterEqualV35500), every page
		/// is touched from the top down before rsp moves. Smaller frames just subtract the size
		/// from rsp.
		/// </summary>
		private void DoCodeAllocateStack(int iSizeStackFrame) {
			if (iSizeStackFrame == 0)
				return;
			uint iStackWin32Probe = 0x2000;
			if (m_codeGen.bVersionGreaterEqualV35500)
				iStackWin32Probe = 0x1000;
			if (iSizeStackFrame >= iStackWin32Probe && m_bWindowsStackAllocation) {
				int iDisplace = 0;
				bool bRAXInStackFrame = false;
				// RAX and RCX are saved when they are in use, and always when
				// bVersionGreaterEqualV35700 is set. RCX starts at rsp + iDisplace, which is the
				// stack pointer before these pushes.
				if (R_RAX.Usage > 0 || m_codeGen.bVersionGreaterEqualV35700) {
					CodePush(R_RAX);
					iDisplace += 8;
					bRAXInStackFrame = true;
				}
				bool bRCXInStackFrame = false;
				if (R_RCX.Usage > 0 || m_codeGen.bVersionGreaterEqualV35700) {
					CodePush(R_RCX);
					iDisplace += 8;
					bRCXInStackFrame = true;
				}

				// Touch each stack page in turn so that the stack guard page grows the stack
				CodeLoadConstant((ulong)iSizeStackFrame, R_RAX, TypeClass.LINT);
				CodeCompareConst(R_RAX, TypeClass.LWORD, iStackWin32Probe);
				CodeLoadAddress(StackPointer, null, iDisplace, R_RCX, -1);
				string stLoop = Adapter.MakeUniqueLabel("__stackallocStart__");
				string stEnd = Adapter.MakeUniqueLabel("__stackallocEnd__");
				CodeJump(Operator.LT, false, stEnd);
				DefineLabel(stLoop);
				CodeOperatorConst(Operator.SUB, TypeClass.LINT, R_RCX, iStackWin32Probe);
				CodeOperatorConst(Operator.SUB, TypeClass.LINT, R_RAX, iStackWin32Probe);
				Code(0x85, 0x01); // test [rcx], eax
				CodeCompareConst(R_RAX, TypeClass.LINT, iStackWin32Probe);
				CodeJump(Operator.GE, false, stLoop);
				DefineLabel(stEnd);
				CodeOperator(Operator.SUB, TypeClass.LINT, R_RCX, R_RAX);
				CodeMove(StackPointer, R_RAX, TypeClass.LWORD);
				Code(0x85, 0x01); // test [rcx], eax
				CodeMove(R_RCX, StackPointer, TypeClass.LWORD);
				// Restore registers RAX/RCX
				if (bRCXInStackFrame)
					CodeLoad(TypeClass.LWORD, R_RAX, null, 0, R_RCX, -1);
				// RAX still holds the stack pointer from before the allocation, so the saved RCX
				// sits at [RAX] and the saved RAX at [RAX+8].
				if (bRAXInStackFrame)
					CodeLoad(TypeClass.LWORD, R_RAX, null, 8, R_RAX, -1);

				// The two pushes are left behind when rsp moves below them, so they are subtracted
				// from the tracked depth without emitting pops.
				RecordCodeGenStack(-iDisplace);
			} else {
				CodeOperatorConst(Operator.SUB, TypeClass.LINT, StackPointer, (uint)iSizeStackFrame);
			}
		}

		/// <summary>
		/// Releases frame space with the same rounding as CodeAllocateStack, so matching sizes
		/// cancel; unlike the allocation, the add rsp is emitted immediately.
		/// </summary>
		public void CodeFreeStack(int nSize) {
			if (nSize == 0)
				return;
			if (nSize % 16 != 0)
				nSize = ((nSize + 15) / 16) * 16;

			CodeOperatorConst(Operator.ADD, TypeClass.LINT, StackPointer, (uint)nSize);

			m_nStack -= nSize;
		}

		/// <summary>
		/// Copies uiSize bytes with rep movsb, which needs the source in RSI, the destination in
		/// RDI and the count in RCX. RSI is R_IP, so it is pushed inside function blocks and marked
		/// used so the epilog saves it. RDI is pushed when it already holds the destination,
		/// because rep movsb advances it. For STRING, size 81 copies 80 bytes and then writes a 0
		/// terminator at the advanced RDI; WSTRING copies size-2 bytes and writes a 16-bit zero.
		/// </summary>
		public void CodeMemcopy(Register RegSrc, Register RegDest, uint uiSize, TypeClass tc) {
			Assert(R_IP.Name == Registername.RSI, "Invalid register usage");
			if (m_bInFB)
				CodePush(R_IP);
			m_bInstancePointerUsed = true;
			CodeMove(RegSrc, R_IP, TypeClass.LWORD);
			if (RegDest.Name != Registername.RDI) {
				R_RDI.Use();
				CodeMove(RegDest, R_RDI, TypeClass.LWORD);
			} else
				CodePush(R_RDI);

			if (tc == TypeClass.STRING)
				uiSize--;
			if (tc == TypeClass.WSTRING)
				uiSize -= 2;

			R_RCX.Use();
			CodeLoadConstant(uiSize, R_RCX, TypeClass.DWORD);

			Code(0xF3, 0xA4); // rep movsb

			// Terminate the string
			if (tc == TypeClass.STRING)
				Code(0xC6, 0x07, 0x00); // movb $0x0,(%rdi)
			if (tc == TypeClass.WSTRING)
				Code(byWORDPREFIX, 0xC7, 0x07, 0x00, 0x00); // movw $0x0,(%rdi)

			R_RCX.Free();

			if (RegDest.Name != Registername.RDI) {
				R_RDI.Free();
			} else
				CodePop(R_RDI);

			if (m_bInFB)
				CodePop(R_IP);
		}

		/// <summary>
		/// rdtsc returns the counter split across EDX:EAX, and shl rdx,32 followed by or rax,rdx
		/// joins it into RAX. Whichever of RAX/RDX the allocator did not return is marked used for
		/// the duration. The result ends up in the allocated register; for example, if RDX was
		/// allocated, the value is moved from RAX to RDX.
		/// </summary>
		public Register CodeGetLTick() {
			Register RegDest = AllocateRegister(false);
			if (RegDest.Name == Registername.RAX) {
				R_RDX.Use();
			} else if (RegDest.Name == Registername.RDX) {
				R_RAX.Use();
			} else {
				R_RAX.Use();
				R_RDX.Use();
			}

			Code(0x0F, 0x31); // RDTSC: EDX:EAX := time stamp counter
			CodeOperatorConst(Operator.SHL, TypeClass.ULINT, R_RDX, 32);
			CodeOperator(Operator.OR, TypeClass.ULINT, R_RAX, R_RDX);

			if (RegDest.Name == Registername.RAX) {
				R_RDX.Free();
				return R_RAX;
			} else if (RegDest.Name == Registername.RDX) {
				CodeMove(R_RAX, R_RDX, TypeClass.ULINT);
				R_RAX.Free();
				return R_RDX;
			} else {
				CodeMove(R_RAX, RegDest, TypeClass.ULINT);
				R_RDX.Free();
				R_RAX.Free();
				return RegDest;
			}
		}

		public Register CodeMemoryBarrier() {
			Register RegDest = AllocateRegister(false);
			Code(0x0F, 0xAE, 0xF0); // MFENCE
			return RegDest;
		}

		/// <summary>
		/// lock cmpxchg [RegAdr], RegNewValue compares RAX with the 8-byte memory value and stores
		/// RegNewValue only when they are equal. The expected value must therefore be in RAX
		/// beforehand, and RAX is then overwritten with the resulting 0 or 1 from the zero flag.
		/// </summary>
		public void CodeCompareAndSwap(TypeClass tc, Register RegAdr, Register RegNewValue) {
			m_ib.Init();
			m_ib.AddBytes(0xF0); // LOCK prefix
			m_ib.AddModRegRm(false, RegAdr, null, 0, RegNewValue.NeedsREX, RegNewValue.Num, -1, true, 0x0F, 0xB1); // cmpxchg
			Code(m_ib);
			CodeSetcc(Condition.EQ, R_RAX);
		}

		/// <summary>
		/// Register-register integer operations in which RegDest is both operand and result unless
		/// noted. Comparisons only set the flags for a following jump or setcc.
		/// </summary>
		public void CodeOperator(Operator op, TypeClass tc, Register RegDest, Register Reg1 = null) {
			bool bIsLInt = Adapter.IsLInteger(tc);
			bool bIsSigned = Adapter.IsSigned(tc);

			switch (op) {
			// lock bts on bit 0 of the word at RegDest copies the old bit into CF, adc tmp,0 adds
			// CF to the zeroed temporary, and the resulting 0 or 1 replaces the address in
			// RegDest. The xor must come before the bts because xor clears CF.
			case Operator.TEST_AND_SET: {
				Register RegTmp = AllocateRegister(false);
				CodeClearRegister(RegTmp, false);
				// lock bts word ptr [RegDest], 0
				m_ib.Init();
				m_ib.AddBytes(0xF0, 0x66);
				m_ib.AddModRegRm(true, RegDest, null, 0, false, 5, -1, false, 0xBA);
				m_ib.AddByte(0);
				Code(m_ib);
				// adc RegTmp, 0 --> previous bit value
				byte byREXTmp = 0;
				if (RegTmp.NeedsREX)
					byREXTmp = byREXB_rm;
				m_ib.Init();
				if (byREXTmp != 0)
					m_ib.AddByte(byREXTmp);
				m_ib.AddBytes(0x83, (byte)(0xD0 + RegTmp.Num), 0);
				Code(m_ib);
				CodeMove(RegTmp, RegDest, TypeClass.DWORD);
				FreeRegister(RegTmp);
				return;
			}

			// XADD <Op1> <Op2>
			case Operator.XADD:
				Assert(Adapter.GetTypeSize(tc) == 4, "Invalid data type for operator __XADD");
				m_ib.Init();
				m_ib.AddBytes(0xF0); // lock prefix
				m_ib.AddModRegRm(false, RegDest, null, 0, Reg1.NeedsREX, (byte)Reg1.Num, -1, false, 0x0F, 0xC1);
				Code(m_ib);
				return;

			case Operator.ADD:
			case Operator.SUB:
			case Operator.AND:
			case Operator.AND_THEN:
			case Operator.OR:
			case Operator.OR_ELSE:
			case Operator.XOR:
			case Operator.XOR_REPEAT:
			case Operator.ADD_ASSIGN:
			case Operator.SUB_ASSIGN: {
				// ModRM uses mod 11 with RegDest in reg and Reg1 in rm, because the reg, r/m
				// opcodes (03 add, 2B sub, 23 and, 0B or, 33 xor) write into reg. With RAX and RCX
				// this gives add eax, ecx = 03 C1.
				byte byModRM = (byte)((byte)(RegDest.Num << 3) | Reg1.Num);
				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (RegDest.NeedsREX)
					byREX |= byREXR_reg;
				if (Reg1.NeedsREX)
					byREX |= byREXB_rm;
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				switch (op) {
				case Operator.ADD:
				case Operator.ADD_ASSIGN:
					m_ib.AddBytes(0x03, (byte)(0xC0 + byModRM));
					Code(m_ib);
					return;
				case Operator.SUB:
				case Operator.SUB_ASSIGN:
					m_ib.AddBytes(0x2B, (byte)(0xC0 + byModRM));
					Code(m_ib);
					return;
				case Operator.AND:
				case Operator.AND_THEN:
					m_ib.AddBytes(0x23, (byte)(0xC0 + byModRM));
					Code(m_ib);
					return;
				case Operator.OR:
				case Operator.OR_ELSE:
					m_ib.AddBytes(0x0B, (byte)(0xC0 + byModRM));
					Code(m_ib);
					return;
				case Operator.XOR:
				case Operator.XOR_REPEAT:
					m_ib.AddBytes(0x33, (byte)(0xC0 + byModRM));
					Code(m_ib);
					return;
				default:
					Assert(false, "Operator not defined");
					return;
				}
			}

			case Operator.MUL:
			case Operator.MUL_ASSIGN: {
				// One-operand mul/imul (F7 /4 or /5) multiplies RAX by Reg1 and writes RDX:RAX, so
				// RegDest must be RAX and RDX is marked used around the instruction. Only the low
				// half in RAX is kept.
				Assert(RegDest.Name == Registername.RAX, "Invalid register usage");
				bool bRDXUsed = false;
				if (Reg1 != R_RDX) {
					R_RDX.Use();
					bRDXUsed = true;
				}

				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (Reg1.NeedsREX)
					byREX |= byREXB_rm;
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				m_ib.AddByte(0xF7);
				if (bIsSigned)
					m_ib.AddByte((byte)(0xE8 | Reg1.Num)); // imul
				else
					m_ib.AddByte((byte)(0xE0 | Reg1.Num)); // mul
				Code(m_ib);

				if (bRDXUsed)
					R_RDX.Free();
				return;
			}

			case Operator.DIV:
			case Operator.MOD:
			case Operator.DIV_ASSIGN: {
				// div/idiv (F7 /6 or /7) divide RDX:RAX by Reg1, leaving the quotient in RAX and
				// the remainder in RDX. Reg1 may not be RDX because RDX is overwritten before the
				// division. Signed division fills RDX with cdq/cqo, and unsigned division clears
				// it. Results truncate toward zero, so -7 / 2 gives -3 and -7 MOD 2 gives -1.
				Assert(RegDest.Name == Registername.RAX, "Invalid register usage");
				Assert(Reg1.Name != Registername.RDX, "Invalid register usage");
				string SKIP = null;
				string END = null;
				if (op == Operator.MOD) {
					// MOD by zero yields zero
					SKIP = Adapter.MakeUniqueLabel("__MOD_LABEL_");
					CodeJump(Operator.NE, tc, Reg1, 0, SKIP);
					CodeClearRegister(RegDest, bIsLInt);
					END = Adapter.MakeUniqueLabel("__MOD_LABEL_END");
					CodeJump(END);
					DefineLabel(SKIP);
				}

				R_RDX.Use();
				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (Reg1.NeedsREX)
					byREX |= byREXB_rm;

				if (bIsSigned) {
					// cdq / cqo
					m_ib.Init();
					if (bIsLInt)
						m_ib.AddByte(byREXW_OperandSize);
					m_ib.AddByte(0x99);
					Code(m_ib);

					// idiv
					m_ib.Init();
					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(0xF7, (byte)(0xF8 + Reg1.Num));
					Code(m_ib);
				} else {
					CodeClearRegister(R_RDX, bIsLInt);
					// div
					m_ib.Init();
					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(0xF7, (byte)(0xF0 + Reg1.Num));
					Code(m_ib);
				}

				if (op == Operator.MOD)
					CodeMove(R_RDX, RegDest, tc);
				else if (RegDest != R_RAX)
					CodeMove(R_RAX, RegDest, tc);
				R_RDX.Free();

				if (op == Operator.MOD)
					DefineLabel(END);
				return;
			}

			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN:
				if (tc == TypeClass.STRING || tc == TypeClass.WSTRING) {
					CodeStringCompare(RegDest, Reg1, tc);
					return;
				}
				CodeCompareRegs(Operator.UNDEFINED, RegDest, Reg1, tc);
				return;

			// MIN and MAX keep RegDest when the compare already favours it and otherwise copy Reg1
			// with a full 8-byte move. The string compare advances both pointers, so they are
			// pushed and popped around it.
			case Operator.MIN:
			case Operator.MAX: {
				if (tc == TypeClass.STRING || tc == TypeClass.WSTRING) {
					CodePush(RegDest);
					CodePush(Reg1);
					CodeStringCompare(RegDest, Reg1, tc);
					CodePop(Reg1);
					CodePop(RegDest);
				} else {
					CodeCompareRegs(Operator.UNDEFINED, RegDest, Reg1, tc);
				}
				string stMinMax = Adapter.MakeUniqueLabel("__MinMax");
				if (op == Operator.MIN)
					CodeJump(Operator.LT, bIsSigned, stMinMax);
				else
					CodeJump(Operator.GE, bIsSigned, stMinMax);
				CodeMove(Reg1, RegDest, TypeClass.POINTER);
				DefineLabel(stMinMax);
				return;
			}

			// not (F7 /2) inverts every bit at the operand size.
			case Operator.NOT: {
				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (RegDest.NeedsREX)
					byREX |= byREXB_rm;
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				m_ib.AddBytes(0xF7, (byte)(0xD0 + RegDest.Num));
				Code(m_ib);
				return;
			}

			// Compares with 0, skips when the value is not negative and otherwise negates it; for
			// signed types the GE jump is signed. neg leaves the most negative value unchanged.
			case Operator.ABS: {
				CodeCompareConst(RegDest, tc, 0);
				string stEnd = Adapter.MakeUniqueLabel("__Abs");
				CodeJump(Operator.GE, bIsSigned, stEnd);
				CodeNegateRegister(RegDest, bIsLInt);
				DefineLabel(stEnd);
				return;
			}

			// Shift counts come from CL, so Reg1 must be RCX. D3 /4 is shl, /5 is shr and /7 is
			// sar, and SHR is arithmetic for signed types. After a signed SHL the register is
			// re-extended from the type width: INT 0x4000 shifted by 1 is 0x8000, which becomes
			// -32768 in the full register.
			case Operator.SHL:
			case Operator.SHR: {
				Assert(Reg1.Name == Registername.RCX, "Invalid operand register");
				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (RegDest.NeedsREX)
					byREX |= byREXB_rm;

				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				m_ib.AddByte(0xD3);
				if (op == Operator.SHR) {
					if (Adapter.IsSigned(tc)) // sar
						m_ib.AddByte((byte)(0xF8 | RegDest.Num));
					else // shr
						m_ib.AddByte((byte)(0xE8 | RegDest.Num));
					Code(m_ib);
				} else if (op == Operator.SHL) {
					m_ib.AddByte((byte)(0xE0 | RegDest.Num));
					Code(m_ib);
					if (Adapter.IsSigned(tc))
						CodeExtend(RegDest, tc, true);
				} else {
					Assert(false, "");
				}
				return;
			}

			// Rotates act on the exact type width (D2 for bytes, 66 D3 for words, D3 otherwise),
			// because bits rotated out must re-enter within that width. Operands in registers that
			// need REX are rotated in RDI and moved back. /1 is ror and /0 is rol, and signed
			// results are re-extended afterwards.
			case Operator.ROL:
			case Operator.ROR: {
				Assert(Reg1.Name == Registername.RCX, "Invalid operand register");
				bool bTempRDI = false;
				Register RegTemp = RegDest;
				if (RegDest.NeedsREX) {
					R_RDI.Use();
					CodeMove(RegDest, R_RDI, tc);
					bTempRDI = true;
					RegTemp = R_RDI;
				}
				int nSize = Adapter.GetTypeSize(tc);
				bool bAddWordPrefix = false;
				if (nSize == 2)
					bAddWordPrefix = true;
				byte byOpCode = 0xD3;
				if (nSize == 1)
					byOpCode = 0xD2;
				m_ib.Init();
				if (bAddWordPrefix) {
					m_ib.AddByte(byWORDPREFIX);
				}
				byte byREX = 0;
				if (bIsLInt)
					byREX = byREXW_OperandSize;
				if (nSize == 1 && RegTemp.NeedsREXForByteAccess)
					byREX |= 0x40;
				if (RegDest.NeedsREX)
					byREX |= byREXR_reg;
				if (byREX != 0)
					m_ib.AddByte(byREX);
				m_ib.AddByte(byOpCode);
				if (op == Operator.ROR) {
					m_ib.AddByte((byte)(0xC8 | RegTemp.Num));
				} else if (op == Operator.ROL) {
					m_ib.AddByte((byte)(0xC0 | RegTemp.Num));
				} else {
					Assert(false, "");
				}
				Code(m_ib);

				if (bTempRDI) {
					CodeMove(R_RDI, RegDest, tc);
					R_RDI.Free();
				}
				if (Adapter.IsSigned(tc))
					CodeExtend(RegDest, tc, true);
				return;
			}

			default:
				Assert(false, "Operator not defined");
				break;
			}
		}

		/// <summary>
		/// Register-immediate operations. Alias operators are first folded to ADD, SUB, AND, OR or
		/// XOR, shifts and rotates take imm8 counts, and comparisons go to CodeCompareConst.
		/// </summary>
		public void CodeOperatorConst(Operator op, TypeClass tcOperand, Register Reg, uint ui) {
			bool bDirectOpCode = Reg.Name == Registername.RAX;
			bool bIsLInt = Adapter.IsLInteger(tcOperand);
			byte byREX = 0;
			if (bIsLInt)
				byREX = byREXW_OperandSize;
			if (Reg.NeedsREX)
				byREX |= byREXB_rm;
			switch (op) {
			case Operator.ADD:
			case Operator.SUB:
			case Operator.AND:
			case Operator.AND_THEN:
			case Operator.OR:
			case Operator.OR_ELSE:
			case Operator.XOR:
			case Operator.XOR_REPEAT:
			case Operator.ADD_ASSIGN:
			case Operator.SUB_ASSIGN: {
				if (op == Operator.AND_THEN) {
					op = Operator.AND;
				} else if (op == Operator.OR_ELSE) {
					op = Operator.OR;
				} else if (op == Operator.XOR_REPEAT) {
					op = Operator.XOR;
				} else if (op == Operator.SUB_ASSIGN) {
					op = Operator.SUB;
				} else if (op == Operator.ADD_ASSIGN) {
					op = Operator.ADD;
				}

				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				// 83 /digit sign-extends an imm8, 81 takes an imm32, and RAX has a shorter form
				// with a one-byte opcode and an imm32. For example, SUB LWORD rsp, 40 encodes as
				// 48 83 EC 28, since /5 with rsp (4) gives 0xEC.
				bool bCompareImmediate8Bit = Helper.FitsIn8BitsSigned(ui);
				if (bCompareImmediate8Bit || !bDirectOpCode) {
					if (bCompareImmediate8Bit)
						m_ib.AddByte(0x83); // op r/m, imm8
					else
						m_ib.AddByte(0x81); // op r/m, imm32
					byte byAddend = 0;
					if (op == Operator.ADD) {
						byAddend = (byte)(0xC0 | Reg.Num);
					} else if (op == Operator.SUB) {
						byAddend = (byte)(0xE8 | Reg.Num);
					} else if (op == Operator.AND) {
						byAddend = (byte)(0xE0 | Reg.Num);
					} else if (op == Operator.OR) {
						byAddend = (byte)(0xC8 | Reg.Num);
					} else if (op == Operator.XOR) {
						byAddend = (byte)(0xF0 | Reg.Num);
					} else {
						Assert(false, "");
					}
					m_ib.AddByte(byAddend);
					if (bCompareImmediate8Bit)
						m_ib.AddByte((byte)ui);
					else
						m_ib.AddUInt(ui);
				} else { // short form with eax/rax as destination
					byte byAddend = 0;
					if (op == Operator.ADD) {
						byAddend = 0x05;
					} else if (op == Operator.SUB) {
						byAddend = 0x2D;
					} else if (op == Operator.AND) {
						byAddend = 0x25;
					} else if (op == Operator.OR) {
						byAddend = 0x0D;
					} else if (op == Operator.XOR) {
						byAddend = 0x35;
					} else {
						Assert(false, "");
					}
					m_ib.AddByte(byAddend);
					m_ib.AddUInt(ui);
				}
				Code(m_ib);
				return;
			}

			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN:
				CodeCompareConst(Reg, tcOperand, ui);
				return;

			// Shift by 1 has its own opcode, D1 /4; other counts use C1 /4 ib. Signed types are
			// re-extended as in CodeOperator.
			case Operator.SHL:
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				if (ui == 1)
					m_ib.AddBytes(0xD1, (byte)(0xE0 | Reg.Num)); // shl reg, 1
				else
					m_ib.AddBytes(0xC1, (byte)(0xE0 | Reg.Num), (byte)ui); // shl reg, imm8
				Code(m_ib);
				if (Adapter.IsSigned(tcOperand))
					CodeExtend(Reg, tcOperand, true);
				return;

			// Uses sar (/7) for signed types and shr (/5) for unsigned ones, with D1 for a count
			// of 1 and C1 ib otherwise.
			case Operator.SHR:
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				if (Adapter.IsSigned(tcOperand)) {
					// sar
					if (ui == 1)
						m_ib.AddBytes(0xD1, (byte)(0xF8 | Reg.Num));
					else
						m_ib.AddBytes(0xC1, (byte)(0xF8 | Reg.Num), (byte)ui);
				} else {
					// shr
					if (ui == 1)
						m_ib.AddBytes(0xD1, (byte)(0xE8 | Reg.Num));
					else
						m_ib.AddBytes(0xC1, (byte)(0xE8 | Reg.Num), (byte)ui);
				}
				Code(m_ib);
				return;

			// Constant rotates use D0/C0 for bytes and D1/C1 otherwise, with 66 for words; /0 is
			// rol here and /1 is ror below. REX 0x40 gives byte access to SPL..DIL and is not
			// added when the word prefix is used.
			case Operator.ROL: {
				int nSize = Adapter.GetTypeSize(tcOperand);
				bool bAddWordPrefix = false;
				if (nSize == 2)
					bAddWordPrefix = true;
				byte byAddend = (byte)(0xC0 | Reg.Num);

				m_ib.Init();
				if (ui == 1) {
					byte byOpCode = 0xD1;
					if (nSize == 1)
						byOpCode = 0xD0;
					if (bAddWordPrefix) {
						m_ib.AddByte(byWORDPREFIX);
					} else if (Reg.NeedsREXForByteAccess)
						byREX |= 0x40;
					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(byOpCode, byAddend);
				} else {
					byte byOpCode = 0xC1;
					if (nSize == 1)
						byOpCode = 0xC0;

					if (bAddWordPrefix) {
						m_ib.AddByte(byWORDPREFIX);
					} else if (Reg.NeedsREXForByteAccess)
						byREX |= 0x40;

					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(byOpCode, byAddend, (byte)ui);
				}
				Code(m_ib);
				if (Adapter.IsSigned(tcOperand))
					CodeExtend(Reg, tcOperand, true);
				return;
			}
			case Operator.ROR: {
				int nSize = Adapter.GetTypeSize(tcOperand);
				bool bAddWordPrefix = false;
				if (nSize == 2)
					bAddWordPrefix = true;
				byte byAddend = (byte)(0xC8 | Reg.Num);

				m_ib.Init();
				if (ui == 1) {
					byte byOpCode = 0xD1;
					if (nSize == 1)
						byOpCode = 0xD0;
					if (bAddWordPrefix) {
						m_ib.AddByte(byWORDPREFIX);
					} else if (Reg.NeedsREXForByteAccess)
						byREX |= 0x40;

					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(byOpCode, byAddend);
				} else {
					byte byOpCode = 0xC1;
					if (nSize == 1)
						byOpCode = 0xC0;

					if (bAddWordPrefix) {
						m_ib.AddByte(byWORDPREFIX);
					} else if (Reg.NeedsREXForByteAccess)
						byREX |= 0x40;

					if (byREX != 0)
						m_ib.AddByte(byREX);
					m_ib.AddBytes(byOpCode, byAddend, (byte)ui);
				}
				Code(m_ib);
				if (Adapter.IsSigned(tcOperand))
					CodeExtend(Reg, tcOperand, true);
				return;
			}
			default:
				Assert(false, "Operator not allowed");
				break;
			}
		}

		/// <summary>
		/// Operation between RegDest and a 4- or 8-byte value in a global data area; integers use
		/// the reg, r/m opcodes. REAL (D8) and LREAL (DC) operate on the x87 top with /0 add, /1
		/// mul, /4 sub, /5 subr, /6 div, /7 divr and /3 fcomp, and bReverse selects the reversed
		/// form. For reals, RegDest must be null and byDest holds the /digit.
		/// </summary>
		public void CodeRegMemOp(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset, bool bReverse) {
			Assert(Adapter.GetTypeSize(tc) >= 4, "Invalid operand size");
			bool bFPU = false;
			bool bIsLInt = Adapter.IsLInteger(tc);
			bool bIsReal = Adapter.IsReal(tc);

			if (bIsReal) {
				Assert(RegDest == null, "Invalid register usage");
			}

			byte byDest = 0;
			if (!bIsReal)
				byDest = RegDest.Num;

			byte byOpCode = 0;
			switch (op) {
			case Operator.ADD:
			case Operator.ADD_ASSIGN:
				if (tc == TypeClass.REAL) {
					byOpCode = 0xD8;
					byDest = 0x00;
				} else if (tc == TypeClass.LREAL) {
					byOpCode = 0xDC;
					byDest = 0x00;
				} else {
					byOpCode = 0x03;
				}
				break;
			case Operator.SUB:
			case Operator.SUB_ASSIGN:
				if (tc == TypeClass.REAL) {
					byOpCode = 0xD8;
					if (bReverse)
						byDest = 0x05;
					else
						byDest = 0x04;
				} else if (tc == TypeClass.LREAL) {
					byOpCode = 0xDC;
					if (bReverse)
						byDest = 0x05;
					else
						byDest = 0x04;
				} else {
					byOpCode = 0x2B;
				}
				break;
			case Operator.MUL:
			case Operator.MUL_ASSIGN:
				if (tc == TypeClass.REAL) {
					byOpCode = 0xD8;
					byDest = 0x01;
				} else if (tc == TypeClass.LREAL) {
					byOpCode = 0xDC;
					byDest = 0x01;
				} else {
					Assert(false, "Invalid memory operation");
				}
				break;
			case Operator.DIV:
			case Operator.DIV_ASSIGN:
				if (tc == TypeClass.REAL) {
					byOpCode = 0xD8;
					if (bReverse)
						byDest = 0x07;
					else
						byDest = 0x06;
				} else if (tc == TypeClass.LREAL) {
					byOpCode = 0xDC;
					if (bReverse)
						byDest = 0x07;
					else
						byDest = 0x06;
				} else {
					Assert(false, "Invalid memory operation");
				}
				break;
			case Operator.AND:
			case Operator.AND_THEN:
				byOpCode = 0x23;
				break;
			case Operator.OR:
			case Operator.OR_ELSE:
				byOpCode = 0x0B;
				break;
			case Operator.XOR:
			case Operator.XOR_REPEAT:
				byOpCode = 0x33;
				break;
			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN:
				if (tc == TypeClass.REAL) {
					Assert(!m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
					byOpCode = 0xD8;
					byDest = 0x03; // fcomp
					DecrementFPUEntries();
					bFPU = true;
				} else if (tc == TypeClass.LREAL) {
					Assert(!m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
					byOpCode = 0xDC;
					byDest = 0x03; // fcomp
					DecrementFPUEntries();
					bFPU = true;
				} else {
					byOpCode = 0x3B;
				}
				break;
			default:
				Assert(false, "Invalid operand");
				return;
			}

			bool bRex = false;
			if (RegDest != null)
				bRex = RegDest.NeedsREX;
			// The data pointer is fetched before m_ib.Init because reloading R_GP_FLOATING writes
			// its own instruction through m_ib.
			Register baseReg = GetGlobalDataPointer(usArea);
			m_ib.Init();
			m_ib.AddModRegRm(false, baseReg, null, nOffset, bRex, byDest, -1, bIsLInt, byOpCode);
			Code(m_ib);

			// fcomp sets the x87 condition codes; fnstsw ax copies them into AX and sahf moves
			// them into CF, PF and ZF. RAX is saved around this when in use, since AX is
			// overwritten.
			if (bFPU) {
				if (R_RAX.Used)
					CodePush(R_RAX);
				Code(0xDF, 0xE0); // FNSTSW AX
				Code(0x9E); // SAHF
				if (R_RAX.Used)
					CodePop(R_RAX);
			}
		}

		/// <summary>
		/// x87 stack operations. The p forms (faddp, fsubp and so on) combine st(0) with st(1) and
		/// pop, so the entry count drops by one; bReverse selects fsubrp or fdivrp.
		/// </summary>
		public void CodeFPUOp(Operator op, bool bReverse) {
			switch (op) {
			case Operator.ABS:
				Code(0xD9, 0xE1); // fabs
				return;
			case Operator.COS:
				Code(0xD9, 0xFF); // fcos
				return;
			case Operator.SIN:
				Code(0xD9, 0xFE); // fsin
				return;
			case Operator.SQRT:
				Code(0xD9, 0xFA); // fsqrt
				return;
			case Operator.SUB:
			case Operator.SUB_ASSIGN:
				DecrementFPUEntries();
				if (bReverse)
					Code(0xDE, 0xE1); // fsubrp
				else
					Code(0xDE, 0xE9); // fsubp
				return;

			case Operator.ADD:
			case Operator.ADD_ASSIGN:
				DecrementFPUEntries();
				Code(0xDE, 0xC1); // faddp
				return;

			case Operator.MUL:
			case Operator.MUL_ASSIGN:
				DecrementFPUEntries();
				Code(0xDE, 0xC9); // fmulp
				return;

			case Operator.DIV:
			case Operator.DIV_ASSIGN:
				DecrementFPUEntries();
				if (bReverse)
					Code(0xDE, 0xF1); // fdivrp
				else
					Code(0xDE, 0xF9); // fdivp
				return;

			// fcom st(1) compares st(0) with st(1), and the flags reach EFLAGS through
			// fnstsw/sahf. A short jump over the 2-byte fxch decides which value survives the
			// following pop (ffree plus fincstp). For MIN with st(0)=3 and st(1)=5, ja is not
			// taken, fxch swaps them and the pop leaves 3. With st(0)=7, the jump is taken and the
			// pop leaves 5.
			case Operator.MIN:
			case Operator.MAX:
				DecrementFPUEntries();
				Code(0xD8, 0xD1); // fcom st(1)
				if (R_RAX.Used)
					CodePush(R_RAX);
				Code(0xDF, 0xE0); // FNSTSW AX
				Code(0x9E); // SAHF
				if (R_RAX.Used)
					CodePop(R_RAX);

				if (m_codeGen.bVersionGreaterEqualV35700) {
					if (op == Operator.MIN)
						Code(0x77, 0x02);
					else
						Code(0x76, 0x02);
				} else {
					if (op == Operator.MAX)
						Code(0x72, 0x02);
					else
						Code(0x73, 0x02);
				}
				Code(0xD9, 0xC9); // fxch
				Code(0xDD, 0xC0); // ffree st(0)
				Code(0xD9, 0xF7); // fincstp
				return;

			// fcompp and fucompp compare st(0) with st(1) and pop both, hence the two decrements.
			// The unordered form is used for equality operators when bVersionGreaterEqualV35700 is
			// set.
			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN:
				DecrementFPUEntries();
				DecrementFPUEntries();
				if ((op == Operator.EQ || op == Operator.NE || op == Operator.EQ_ASSIGN || op == Operator.NE_ASSIGN)
					&& m_codeGen.bVersionGreaterEqualV35700)
					Code(0xDA, 0xE9); // fucompp
				else
					Code(0xDE, 0xD9); // fcompp
				if (R_RAX.Used)
					CodePush(R_RAX);
				Code(0xDF, 0xE0); // FNSTSW AX
				Code(0x9E); // SAHF
				if (R_RAX.Used)
					CodePop(R_RAX);
				return;
			default:
				Assert(false, "Unsupported real operation");
				return;
			}
		}

		/// <summary>
		/// Scalar SSE opcodes; CodeRRArithmeticSSE2 adds F3 for REAL (ss) or F2 for LREAL (sd).
		/// </summary>
		private byte GetOperatorSSE2Opcode(Operator op) {
			switch (op) {
			case Operator.ADD:
			case Operator.ADD_ASSIGN:
				return 0x58;
			case Operator.SUB:
			case Operator.SUB_ASSIGN:
				return 0x5C;
			case Operator.MUL:
			case Operator.MUL_ASSIGN:
				return 0x59;
			case Operator.DIV:
			case Operator.DIV_ASSIGN:
				return 0x5E;
			case Operator.MAX:
				return 0x5F;
			case Operator.MIN:
				return 0x5D;
			case Operator.SQRT:
				return 0x51;
			default:
				Assert(false, "Invalid SSE2 operation");
				return 0;
			}
		}

		/// <summary>
		/// Register-register scalar arithmetic. With bVersionGreaterEqualV351500,
		/// AddREXEncodedNoMem handles REX for XMM8 and above. The other path writes the prefix, 0F,
		/// the opcode and a mod 11 ModRM built from the plain register numbers.
		/// </summary>
		public void CodeRRArithmeticSSE2(Operator op, TypeClass tc, Register RegDest, Register Reg1)
		{
			Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
			Assert(RegDest.IsXMMReg, "Invalid register usage");
			if (Reg1 != null)
				Assert(Reg1.IsXMMReg, "Invalid register usage");

			bool bReal =  (tc == TypeClass.REAL);
			byte byOpCode = GetOperatorSSE2Opcode(op);
			byte byPrefix = bReal ? (byte)0xF3 : (byte)0xF2;

			m_ib.Init();
			if (m_codeGen.bVersionGreaterEqualV351500) {
				m_ib.AddREXEncodedNoMem(true, byPrefix, byOpCode, RegDest, Reg1);
			} else {
				byte byRm = 0x00;
				if (Reg1 != null)
					byRm = (byte)(0xC0 | ((byte)RegDest.Num << 3) | (byte)Reg1.Num);
				m_ib.AddBytes(byPrefix, 0x0F, byOpCode, byRm);
			}
			Code(m_ib);
		}
		
		// Arithmetic operation on SSE2 registers
		public void CodeSSE2RROp(Operator op, TypeClass tc, Register RegDest, Register Reg1) {
			// Dispatches scalar SSE2 operations: arithmetic goes to CodeRRArithmeticSSE2, and
			// comparisons go to CodeCompareRegs with the operator so that equality can use the
			// unordered compare.
			Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
			Assert(RegDest.IsXMMReg, "Invalid register usage");
			if (Reg1 != null)
				Assert(Reg1.IsXMMReg, "Invalid register usage");
			switch (op) {
			case Operator.MIN:
			case Operator.MAX:
			case Operator.SQRT:
			case Operator.ADD:
			case Operator.SUB:
			case Operator.MUL:
			case Operator.DIV:
			case Operator.ADD_ASSIGN:
			case Operator.SUB_ASSIGN:
			case Operator.MUL_ASSIGN:
			case Operator.DIV_ASSIGN:
				CodeRRArithmeticSSE2(op, tc, RegDest, Reg1);
				return;
			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN:
				CodeCompareRegs(op, RegDest, Reg1, tc);
				return;
			// Evaluated by the FPU
			case Operator.ABS:
			case Operator.SIN:
			case Operator.COS:
				// RegDest is stored to a 16-byte stack slot, loaded with fld and computed, then
				// written back with fstp, which also removes the x87 entry, and reloaded.
				CodePushXMM(RegDest, tc);
				CodeLoadFPU(tc, StackPointer, null, 0, -1);
				CodeFPUOp(op, false);
				CodeStoreFPU(tc, StackPointer, null, 0, -1, true);
				CodePopXMM(RegDest, tc);
				return;
			default:
				Assert(false, "Invalid SSE operation");
				return;
			}
		}

		/// <summary>
		/// Scalar operation with an operand in a global data area. Comparisons use comiss/comisd or
		/// the unordered form as in CodeCompareRegs, with the 66 prefix selecting the double form.
		/// Arithmetic combines F3/F2, 0F and the opcode in three ways depending on
		/// bVersionGreaterEqualV351500 and bVersionGreaterEqualV35400.
		/// </summary>
		public void CodeSSE2RMemOp(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset) {
			Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
			Assert(RegDest.IsXMMReg, "Invalid register usage");

			bool bIsReal = (tc == TypeClass.REAL);
			byte byPrefix = 0;
			byte bySecondOpCodeNoPrefix = 0;
			byte byOpCode = 0;
			switch (op) {
			case Operator.ADD:
			case Operator.ADD_ASSIGN:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x58;
				break;
			case Operator.SUB:
			case Operator.SUB_ASSIGN:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x5C;
				break;
			case Operator.MUL:
			case Operator.MUL_ASSIGN:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x59;
				break;
			case Operator.DIV:
			case Operator.DIV_ASSIGN:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x5E;
				break;
			case Operator.MAX:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x5F;
				break;
			case Operator.MIN:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x5D;
				break;
			case Operator.SQRT:
				byPrefix = (bIsReal) ? (byte)0xF3 : (byte)0xF2;
				bySecondOpCodeNoPrefix = 0x0F;
				byOpCode = 0x51;
				break;
			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.LT_ASSIGN:
			case Operator.GT_ASSIGN:
			case Operator.LE_ASSIGN:
			case Operator.GE_ASSIGN:
			case Operator.EQ_ASSIGN:
			case Operator.NE_ASSIGN: {
				Register RegMemCmp = GetGlobalDataPointer(usArea);
				m_ib.Init();
				bool bUnordered = false;
				if (m_codeGen.bVersionGreaterEqualV35700) {
					if (op == Operator.EQ || op == Operator.NE ||
						op == Operator.EQ_ASSIGN || op == Operator.NE_ASSIGN)
						bUnordered = true;
				}
				byte byCompareOpCode = bUnordered ? (byte)0x2E : (byte)0x2F;
				if (m_codeGen.bVersionGreaterEqualV351500) {
					if (!bIsReal)
						m_ib.AddByte(0x66);
					m_ib.AddModRegRm(false, RegMemCmp, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, 0x0F, byCompareOpCode);
				} else {
					if (bIsReal)
						m_ib.AddModRegRm(false, RegMemCmp, null, nOffset, false, RegDest.Num, -1, false, 0x0F, byCompareOpCode);
					else
						m_ib.AddModRegRm(false, RegMemCmp, null, nOffset, false, RegDest.Num, -1, false, 0x66, 0x0F, byCompareOpCode);
				}
				Code(m_ib);
				return;
			}
			default:
				Assert(false, "Invalid SSE operation");
				break;
			}
			Register baseReg = GetGlobalDataPointer(usArea);

			m_ib.Init();
			if (m_codeGen.bVersionGreaterEqualV351500) {
				m_ib.AddByte(byPrefix);
				m_ib.AddModRegRm(true, baseReg, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, byOpCode);
			} else if (m_codeGen.bVersionGreaterEqualV35400) {
				m_ib.AddByte(byPrefix);
				m_ib.AddModRegRm(false, baseReg, null, nOffset, false, RegDest.Num, -1, false, bySecondOpCodeNoPrefix, byOpCode);
			} else {
				m_ib.AddModRegRm(false, baseReg, null, nOffset, false, RegDest.Num, -1, false, byPrefix, bySecondOpCodeNoPrefix, byOpCode);
			}
			Code(m_ib);
		}

		/// <summary>
		/// Converts Reg from tcFrom to tcTo in place and returns the register holding the result,
		/// which differs from Reg only for SSE2 conversions to real. Among integers the value is
		/// sign-extended, zero-extended or truncated to the target width. BOOL and BIT are produced
		/// with test and setne, and several pairs need no code.
		/// </summary>
		public Register CodeConvert(Register Reg, TypeClass tcFrom, TypeClass tcTo, bool bImplicit) {
			bool bSourceIsReal = Adapter.IsReal(tcFrom);
			bool bTargetIsReal = Adapter.IsReal(tcTo);
			if (bSourceIsReal | bTargetIsReal) {
				if (bSSE2)
					return CodeXMMConvert(Reg, tcFrom, tcTo);
			}

			// With bVersionGreaterEqualV35800 only identical string and real types return early.
			// Other identical pairs continue, so an explicit INT to INT conversion re-extends the
			// 16-bit value, while LINT to LINT returns at the 64-bit check below.
			if (m_codeGen.bVersionGreaterEqualV35800) {
				if ((tcFrom == TypeClass.STRING && tcTo == TypeClass.STRING)
					|| (tcFrom == TypeClass.WSTRING && tcTo == TypeClass.WSTRING)
					|| (tcFrom == TypeClass.REAL && tcTo == TypeClass.REAL)
					|| (tcFrom == TypeClass.LREAL && tcTo == TypeClass.LREAL)) {
					return Reg;
				}
			} else {
				if (tcFrom == tcTo)
					return Reg;
			}
			if (bSourceIsReal & bTargetIsReal)
				return Reg;

			// Unsupported conversion (REAL <-> X without SSE2)
			if (bSourceIsReal | bTargetIsReal) {
				Assert(false, "Invalid conversion");
				return Reg;
			}

			if (tcFrom == TypeClass.BOOL && tcTo == TypeClass.BIT)
				return Reg;

			if (tcFrom == TypeClass.BIT && tcTo == TypeClass.BOOL)
				return Reg;

			bool bSourceIsLInt = Adapter.IsLInteger(tcFrom);
			bool bTargetIsLInt = Adapter.IsLInteger(tcTo);

			if (bSourceIsLInt & bTargetIsLInt)
				return Reg;

			// Implicit conversions between types of up to 32 bits emit nothing. Under
			// bVersionGreaterEqualV35600, widening to a 64-bit type converts as if from DINT or
			// DWORD, treating the register as already extended to 32 bits; INT to LINT therefore
			// becomes movsxd.
			if (bImplicit) {
				if (!bSourceIsLInt && !bTargetIsLInt) {
					return Reg;
				} else if (!bSourceIsLInt && bTargetIsLInt) {
					if (m_codeGen.bVersionGreaterEqualV35600) {
						if (Adapter.IsSigned(tcFrom))
							return CodeConvert(Reg, TypeClass.DINT, tcTo, false);
						else
							return CodeConvert(Reg, TypeClass.DWORD, tcTo, false);
					}
				}
			}

			switch (tcTo) {
			case TypeClass.BOOL:
			case TypeClass.BIT:
				// test reg,reg sets ZF from the whole value, which is 64 bits for 64-bit sources.
				// REX.R and REX.B are both set because the register appears in both ModRM fields,
				// and setne then gives 1 for any non-zero value.
				byte byREX = 0;
				if (bSourceIsLInt)
					byREX = byREXW_OperandSize;
				if (Reg.NeedsREX)
				{
					byREX |= byREXB_rm;
					byREX |= byREXR_reg;
				}
				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				// test reg, reg
				byte byRegisters = (byte)((Reg.Num << 3) | Reg.Num);
				m_ib.AddBytes(0x85, (byte)(0xC0 | byRegisters));
				Code(m_ib);
				CodeSetcc(Condition.NE, Reg);
				break;
			case TypeClass.BYTE:
			case TypeClass.WORD:
			case TypeClass.DWORD:
			case TypeClass.LWORD:
			case TypeClass.SINT:
			case TypeClass.INT:
			case TypeClass.DINT:
			case TypeClass.LINT:
			case TypeClass.USINT:
			case TypeClass.UINT:
			case TypeClass.UDINT:
			case TypeClass.ULINT:
			case TypeClass.TIME:
			case TypeClass.DATE:
			case TypeClass.DATE_AND_TIME:
			case TypeClass.TIME_OF_DAY:
			case TypeClass.POINTER:
			case TypeClass.REFERENCE:
			case TypeClass.ENUM:
			case TypeClass.LTIME:
			case TypeClass.LDATE:
			case TypeClass.LDATE_AND_TIME:
			case TypeClass.LTIME_OF_DAY:
				// A BOOL or BIT source is masked to bit 0. Widening extends according to the
				// source's signedness; for a signed source and an unsigned target it then
				// zero-extends at the target width, so SINT -1 to UDINT becomes
				// 0x00000000FFFFFFFF. Narrowing re-extends from the target width, so INT 300 to
				// SINT keeps 0x2C, which is 44.
				if (tcFrom == TypeClass.BIT || tcFrom == TypeClass.BOOL) {
					CodeOperatorConst(Operator.AND, tcTo, Reg, 1);
				} else {
					int nSourceSize = Adapter.GetTypeSize(tcFrom);
					int nTargetSize = Adapter.GetTypeSize(tcTo);
					bool bSourceSigned = Adapter.IsSigned(tcFrom);
					bool bTargetSigned = Adapter.IsSigned(tcTo);

					if (nSourceSize < nTargetSize) {
						if (bSourceSigned) {
							CodeExtend(Reg, tcFrom, true);
							if (!bTargetSigned)
								CodeExtend(Reg, tcTo, false);
						} else {
							CodeExtend(Reg, tcFrom, false);
						}
					} else {
						// Truncate to the target size
						CodeExtend(Reg, tcTo, bTargetSigned);
					}
				}
				break;
			default:
				Assert(false, "Unsupported conversion!");
				break;
			}
			return Reg;
		}

		/// <summary>
		/// SSE2 conversions. REAL and LREAL convert in place with cvtss2sd (F3) or cvtsd2ss (F2) 0F
		/// 5A. Listed integer sources are converted with cvtsi2ss or cvtsi2sd (0F 2A) into a newly
		/// allocated XMM register; the GP register is then freed and the XMM register returned.
		/// Only signed sources are accepted, and any other pair records an internal error and
		/// returns Reg.
		/// </summary>
		public Register CodeXMMConvert(Register Reg, TypeClass tcFrom, TypeClass tcTo) {
			if (tcFrom == tcTo) {
				return Reg;
			} else if (tcTo == TypeClass.REAL || tcTo == TypeClass.LREAL) {
				switch (tcFrom) {
				case TypeClass.REAL:
				case TypeClass.LREAL: {
					Assert(Reg.IsXMMReg, "Invalid register usage");
					byte byReg = (byte)(0xC0 | ((byte)Reg.Num << 3) | (byte)Reg.Num);
					if (tcTo == TypeClass.LREAL)
						Code(0xF3, 0x0F, 0x5A, byReg); // cvtss2sd
					else if (tcTo == TypeClass.REAL)
						Code(0xF2, 0x0F, 0x5A, byReg); // cvtsd2ss
					else
						Assert(false, "Invalid SSE2 conversion!");
					return Reg;
				}
				case TypeClass.BOOL:
				case TypeClass.BIT:
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.DATE_AND_TIME:
				case TypeClass.TIME_OF_DAY:
				case TypeClass.REFERENCE:
				case TypeClass.ENUM:
					Assert(Adapter.IsSigned(tcFrom), "Invalid SSE2 conversion!");
					m_ib.Init();
					Register regXmm = AllocateRegister(true);
					if (m_codeGen.bVersionGreaterEqualV351500) {
						if (!Adapter.IsSigned(tcFrom))
							Assert(false, "Invalid SSE2 conversion!");

						byte byPrefix = 0x00;
						if (tcTo == TypeClass.LREAL)
							byPrefix = 0xF2;
						else if (tcTo == TypeClass.REAL)
							byPrefix = 0xF3;
						else
							Assert(false, "Invalid SSE2 conversion!");
						if (byPrefix != 0x00)
							m_ib.AddREXEncodedNoMem(true, byPrefix, 0x2A, regXmm, Reg);
					} else {
						byte byREX = 0;
						if (Adapter.IsLInteger(tcFrom))
							byREX = byREXW_OperandSize;
						if (Reg.NeedsREX)
							byREX |= byREXB_rm;

						// When bVersionGreaterEqualV35700 is not set, REX is emitted ahead of the
						// F2/F3 prefix; when it is set, REX goes between that prefix and 0F.
						if (!m_codeGen.bVersionGreaterEqualV35700) {
							if (byREX != 0)
								m_ib.AddByte(byREX);
						}

						// cvtsi2ss / cvtsi2sd xmm, gpr
						byte byRm = (byte)(0xC0 + (byte)Reg.Num + (byte)(regXmm.Num << 3));
						if (tcTo == TypeClass.LREAL) {
							if (Adapter.IsSigned(tcFrom)) {
								if (m_codeGen.bVersionGreaterEqualV35700) {
									m_ib.AddByte(0xF2);
									if (byREX != 0)
										m_ib.AddByte(byREX);
									m_ib.AddBytes(0x0F, 0x2A, byRm);
								} else {
									m_ib.AddBytes(0xF2, 0x0F, 0x2A, byRm);
								}
							} else {
								Assert(false, "Invalid SSE2 conversion!");
							}
						} else if (tcTo == TypeClass.REAL) {
							if (Adapter.IsSigned(tcFrom)) {
								if (m_codeGen.bVersionGreaterEqualV35700) {
									m_ib.AddByte(0xF3);
									if (byREX != 0)
										m_ib.AddByte(byREX);
									m_ib.AddBytes(0x0F, 0x2A, byRm);
								} else {
									m_ib.AddBytes(0xF3, 0x0F, 0x2A, byRm);
								}
							} else {
								Assert(false, "Invalid SSE2 conversion!");
							}
						} else {
							Assert(false, "Invalid SSE2 conversion!");
						}
					}
					Code(m_ib);
					FreeRegister(Reg);
					return regXmm;
				default:
					Assert(false, "Invalid SSE2 conversion!");
					break;
				}
			} else {
				Assert(false, "Invalid SSE2 conversion!");
			}
			return Reg;
		}

		/// <summary>
		/// Register-to-register move; moving a register onto itself emits nothing. When
		/// bVersionGreaterEqualV35100 is set, non-scalar types are moved as pointers (8 bytes).
		/// Reals need two XMM registers and use movss/movsd. Integers use mov reg, r/m (8B), where
		/// a 32-bit move also clears bits 32 to 63 of RegDest.
		/// </summary>
		public void CodeMove(Register RegSrc, Register RegDest, TypeClass tc) {
			if (RegSrc == RegDest) {
				return;
			}

			if (m_codeGen.bVersionGreaterEqualV35100) {
				if (!Adapter.IsScalar(tc))
					tc = TypeClass.POINTER;
			}

			if (Adapter.IsReal(tc))
			{
				Assert(bSSE2 && RegSrc.IsXMMReg && RegDest.IsXMMReg, "Invalid register usage");
				byte byPrefix;
				m_ib.Init();

				if (tc == TypeClass.REAL)
					byPrefix = 0xF3;
				else
					byPrefix = 0xF2;

				if (m_codeGen.bVersionGreaterEqualV351500) {
					m_ib.AddREXEncodedNoMem(true, byPrefix, 0x10, RegDest, RegSrc);
				} else {
					byte byRm2 = (byte)(0xC0 | ((byte)RegDest.Num << 3) | (byte)RegSrc.Num);
					m_ib.AddBytes(byPrefix, 0x0F, 0x10, byRm2);
				}
				Code(m_ib);
				return;
			}

			byte byREX = 0;
			if (Adapter.IsLInteger(tc))
				byREX = byREXW_OperandSize;
			if (RegDest.NeedsREX && RegSrc.NeedsREX)
				byREX = (byte)(byREX | byREXR_reg | byREXB_rm);
			else if (RegDest.NeedsREX)
				byREX |= byREXR_reg;
			else if (RegSrc.NeedsREX)
				byREX |= byREXB_rm;

			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(0x8B);
			m_ib.AddByte((byte)(0xC0 + (byte)(RegDest.Num << 3) + RegSrc.Num));
			Code(m_ib);
		}

		/// <summary>
		/// push r64 is encoded as 50+reg, with REX.B for R8 to R15; MakePush adds the 8 bytes to
		/// the tracked stack depth.
		/// </summary>
		public virtual void CodePush(Register Reg) {
			ICompiledCodeEntry entryPush = MakePush(Reg);
			AppendEntry(entryPush);
		}

		/// <summary>
		/// pop r64 is encoded as 58+reg. The entry is returned so that callers such as the epilog
		/// can sum encoded sizes.
		/// </summary>
		public virtual ICompiledCodeEntry CodePop(Register Reg) {
			m_ib.Init();
			if (Reg.NeedsREX)
				m_ib.AddByte(byREXB_rm);
			m_ib.AddByte((byte)(0x58 + Reg.Num));
			RecordCodeGenStack(-8);
			return Code(m_ib);
		}

		/// <summary>
		/// Saves all live state. Used XMM registers go to a stack block with 16 bytes per vector
		/// register and 8 per scalar one, rounded up to 16 by CodeAllocateStack. Then the used GP
		/// registers are pushed, along with any of R_FP, R_GP_FIX and R_IP that the convention does
		/// not preserve. CodePopAllUsedRegisters must run with the same Used and Usage state so
		/// that it rebuilds the same layout.
		/// </summary>
		public void CodePushAllUsedRegisters() {
			// Store XMM-Registers
			int nStackToAlloc = 0;
			IEnumerable<Register> xmmRegisters = RegMan.XMMRegisters.Where(r => r.Used);
			foreach (Register xmmRegister in xmmRegisters) {
				nStackToAlloc += xmmRegister.IsVectorReg ? 16 : 8;
			}
			if (nStackToAlloc > 0) {
				CodeAllocateStack(nStackToAlloc);
				int nDisplacement = 0;
				foreach (Register xmmRegister in xmmRegisters) {
					if (xmmRegister.IsVectorReg) {
						CodeSSE2VecStore(TypeClass.LREAL, StackPointer, null, nDisplacement, xmmRegister, -1, false);
						nDisplacement += 16;
					} else {
						CodeStore(TypeClass.LREAL, StackPointer, null, nDisplacement, xmmRegister, -1);
						nDisplacement += 8;
					}
				}
			}

			// Store GP-Registers
			m_alRegsTemp.Clear();
			foreach (Register register in RegMan.GPRegisters) {
				if (register.Usage > 0)
					m_alRegsTemp.Add(register);
			}
			if (!IsCalleeSavedRegister(R_FP))
				m_alRegsTemp.Add(R_FP);
			if (!IsCalleeSavedRegister(R_GP_FIX))
				m_alRegsTemp.Add(R_GP_FIX);
			if (!IsCalleeSavedRegister(R_IP))
				m_alRegsTemp.Add(R_IP);
			if (m_alRegsTemp.Count > 0) {
				foreach (Register register in m_alRegsTemp) {
					CodePush(register);
				}
				// An odd push count repeats the last register so the pushes total a multiple of 16
				// bytes; the pop side removes this copy first.
				if (m_alRegsTemp.Count % 2 != 0)
					CodePush(m_alRegsTemp[m_alRegsTemp.Count - 1]);
			}
		}

		/// <summary>
		/// Builds the list in exact reverse push order, so element 0 is the last register pushed,
		/// and an odd count pops it once more to undo the padding push. The XMM block is then
		/// reloaded with the same displacements and freed.
		/// </summary>
		public void CodePopAllUsedRegisters() {
			m_alRegsTemp.Clear();
			if (!IsCalleeSavedRegister(R_IP))
				m_alRegsTemp.Add(R_IP);
			if (!IsCalleeSavedRegister(R_GP_FIX))
				m_alRegsTemp.Add(R_GP_FIX);
			if (!IsCalleeSavedRegister(R_FP))
				m_alRegsTemp.Add(R_FP);

			for (int n = RegMan.GPRegisters.Count - 1; n >= 0; n--) {
				Register register = RegMan.GPRegisters[n];
				if (register.Usage > 0)
					m_alRegsTemp.Add(register);
			}

			if (m_alRegsTemp.Count > 0) {
				if (m_alRegsTemp.Count % 2 != 0)
					CodePop(m_alRegsTemp[0]);
				foreach (Register register in m_alRegsTemp) {
					CodePop(register);
				}
			}

			// Restore XMM-Registers
			int nStackToAlloc = 0;
			IEnumerable<Register> xmmRegisters = RegMan.XMMRegisters.Where(r => r.Used);
			foreach (Register xmmRegister in xmmRegisters) {
				nStackToAlloc += xmmRegister.IsVectorReg ? 16 : 8;
			}
			if (nStackToAlloc > 0) {
				int nDisplacement = 0;
				foreach (Register xmmRegister in xmmRegisters) {
					if (xmmRegister.IsVectorReg) {
						CodeSSE2VecLoad(TypeClass.LREAL, StackPointer, null, nDisplacement, xmmRegister, -1, false);
						nDisplacement += 16;
					} else {
						CodeLoad(TypeClass.LREAL, StackPointer, null, nDisplacement, xmmRegister, -1);
						nDisplacement += 8;
					}
				}
				CodeFreeStack(nStackToAlloc);
			}
		}

		/// <summary>
		/// Opens a nested allocation level with every register free, keeping the register with the
		/// same name as regToUse allocated when one is given. A manager left by
		/// RestoreRegisterLevel is reused, and only with bVersionGreaterEqualV35800 is it removed
		/// from the unused list.
		/// </summary>
		public void SetupNewRegisterLevel(Register regToUse) {
			Registermanager regmanNew = null;
			if (m_regmanListUnused != null && m_regmanListUnused.Count > 0) {
				regmanNew = m_regmanListUnused[0];
				if (m_codeGen.bVersionGreaterEqualV35800) {
					m_regmanListUnused.RemoveAt(0);
				}
			} else {
				regmanNew = CreateRegisterManager();
			}

			regmanNew.Reset();
			if (regToUse != null) {
				foreach (var reg in regmanNew.GPRegisters) {
					if (reg.Name == regToUse.Name)
						reg.Allocate();
				}
			}
			m_regmanList.Add(regmanNew);
		}

		/// <summary>
		/// Closes the innermost level: its usage is merged into the level below, and the manager is
		/// kept for reuse by SetupNewRegisterLevel.
		/// </summary>
		public void RestoreRegisterLevel() {
			Assert(m_regmanList.Count >= 2, "Registermanager corrupted");
			m_regmanList[m_regmanList.Count - 2].Merge(m_regmanList[m_regmanList.Count - 1]);
			Registermanager de = m_regmanList[m_regmanList.Count - 1];
			m_regmanList.RemoveAt(m_regmanList.Count - 1);
			if (m_regmanListUnused == null)
				m_regmanListUnused = new List<Registermanager>();
			m_regmanListUnused.Add(de);
		}

		/// <summary>
		/// Picks register parameter iIndexParameter (0 to 3, GP or XMM according to bReal) from the
		/// current level and stores it as RegMan.NextRegister until ResetParameterRegister clears
		/// it.
		/// </summary>
		public Register SetParameterRegister(int iIndexParameter, bool bReal) {
			Assert(iIndexParameter < 4, "Invalid parameter register");
			Register regReturn = RegMan.GetParameterRegister(iIndexParameter, bReal);
			Assert(regReturn != null, "Invalid parameter register");
			RegMan.NextRegister = regReturn;
			return regReturn;
		}

		public void ResetParameterRegister() {
			RegMan.NextRegister = null;
		}

		/// <summary>
		/// Spills a scalar XMM register to a fresh stack slot; 4 or 8 bytes are requested and
		/// CodeAllocateStack rounds this to 16. Because the allocation is deferred, AppendEntry
		/// emits the sub rsp in front of the store, so [rsp] is the new slot.
		/// </summary>
		private void CodePushXMM(Register reg, TypeClass tc) {
			Assert(reg.IsXMMReg, "Invalid register type");
			Assert(!reg.IsVectorReg, "Invalid register usage: Cannot push vector register");

			if (tc == TypeClass.REAL)
				CodeAllocateStack(4);
			else if (tc == TypeClass.LREAL)
				CodeAllocateStack(8);
			else
				Assert(false, "Invalid SSE type");

			CodeStore(tc, StackPointer, null, 0, reg, -1);
		}

		/// <summary>
		/// Reverse of CodePushXMM: reloads the value from [rsp] and frees the same rounded 16
		/// bytes.
		/// </summary>
		private void CodePopXMM(Register reg, TypeClass tc) {
			Assert(reg.IsXMMReg, "Invalid register type");
			Assert(!reg.IsVectorReg, "Invalid register usage: Cannot pop vector register");

			CodeLoad(tc, StackPointer, null, 0, reg, -1);
			if (tc == TypeClass.REAL)
				CodeFreeStack(4);
			else if (tc == TypeClass.LREAL)
				CodeFreeStack(8);
			else
				Assert(false, "Invalid SSE type");
		}

		/// <summary>
		/// Adds nSize to the tracked push depth and keeps the maximum; negative values record pops.
		/// For example, push, push, pop gives a depth of 8 and a maximum of 16.
		/// </summary>
		public void RecordCodeGenStack(int nSize) {
			m_nCodegenStack += nSize;
			if (m_nCodegenStack > m_nMaxCodegenStack)
				m_nMaxCodegenStack = m_nCodegenStack;
		}

		/// <summary>
		/// ffree marks st(0) empty and fincstp moves the stack top, which together discard the
		/// value without storing it.
		/// </summary>
		public void CodePopFPUEntry() {
			Code(0xDD, 0xC0); // ffree st(0)
			Code(0xD9, 0xF7); // fincstp
			DecrementFPUEntries();
		}

		public void CodeExtendRegister(TypeClass tc, Register Reg) {
			if (Adapter.IsSigned(tc))
				CodeExtend(Reg, tc, true);
			else
				CodeExtend(Reg, tc, false);
		}

		/// <summary>
		/// Extends the low 1, 2 or 4 bytes of Reg to 64 bits in place. Bytes and words use
		/// movsx/movzx with REX.W. Dwords use movsxd (REX.W 63) when signed, or a 32-bit mov onto
		/// itself when unsigned, since any 32-bit write clears bits 32 to 63. 8-byte types are left
		/// unchanged.
		/// </summary>
		public void CodeExtend(Register Reg, TypeClass tcFrom, bool bSignExtend) {
			int iRegisterSize = Adapter.GetTypeSize(tcFrom);
			if (iRegisterSize >= 8)
				return; // Already full register size
			byte byEncode = (byte)((byte)(Reg.Num << 3) | Reg.Num);

			switch (iRegisterSize) {
			case 1:
			case 2: {
				byte byREX = byREXW_OperandSize;
				if (Reg.NeedsREX) {
					byREX |= byREXR_reg;
					byREX |= byREXB_rm;
				}

				m_ib.Init();
				if (byREX != 0)
					m_ib.AddByte(byREX);
				m_ib.AddByte(0x0F);
				if (bSignExtend)
					m_ib.AddByte((byte)(iRegisterSize == 1 ? 0xBE : 0xBF)); // movsx
				else
					m_ib.AddByte((byte)(iRegisterSize == 1 ? 0xB6 : 0xB7)); // movzx
				m_ib.AddByte((byte)(0xC0 | byEncode));
				Code(m_ib);
				break;
			}
			case 4:
				if (bSignExtend) {
					byte byREX2 = byREXW_OperandSize;
					if (Reg.NeedsREX) {
						byREX2 |= byREXR_reg;
						byREX2 |= byREXB_rm;
					}

					Code(byREX2, 0x63, (byte)(0xC0 | byEncode)); // movsxd
				} else {
					byte byREX2 = 0;
					if (Reg.NeedsREX) {
						byREX2 |= byREXR_reg;
						byREX2 |= byREXB_rm;
					}

					// 32-bit mov clears the upper half
					m_ib.Init();
					if (byREX2 != 0)
						m_ib.AddByte(byREX2);
					m_ib.AddBytes(0x8B, (byte)(0xC0 | byEncode));
					Code(m_ib);
				}
				break;
			default:
				Assert(false, "Invalid type size");
				break;
			}
		}

		/// <summary>
		/// When CompilerVersionGreaterEq(3, 5, 13, 0) holds, makes a before-call breakpoint
		/// pending; AppendEntry attaches it to the next appended instruction.
		/// </summary>
		public void DefineBeforeCallBreakpoint(ICallExpression4 call) {
			if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)) {
				m_bpPendingBreakpoint = call.SetBeforeCallBreakpoint(0, 0) as IBreakpoint2;
			}
		}

		/// <summary>
		/// Makes the breakpoint for expr pending until AppendEntry attaches it to the next
		/// instruction. AreaGPRegister records the area R_GP_FLOATING holds at this point, or -1;
		/// GetGlobalDataPointer resets it to -1 if it reloads R11 first.
		/// </summary>
		public void DefineBreakpoint(IExprement expr) {
			if (expr is ICallExpression2)
				m_bpPendingBreakpoint = ((expr as ICallExpression2).SetCallBreakpoint(0, 0) as IBreakpoint2);
			else
				// Pending breakpoint is attached to the next instruction
				m_bpPendingBreakpoint = Adapter.SetBreakpoint(expr, 0, 0) as IBreakpoint2;
			m_bpPendingBreakpoint.AreaGPRegister = m_nCurrentFloatingDataArea;
			m_bpPendingBreakpoint.OffsetGPRegister = 0;
		}

		/// <summary>
		/// Lock and Unlock mark every GP register of the current level that
		/// Registermanager.IsCPPParameterRegister accepts, so the two calls must be paired on the
		/// same level.
		/// </summary>
		public void LockCPPParameterRegister() {
			foreach (var reg in RegMan.GPRegisters)
				if (Registermanager.IsCPPParameterRegister(reg))
					reg.Lock();
		}

		public void UnlockCPPParameterRegister() {
			foreach (var reg in RegMan.GPRegisters)
				if (Registermanager.IsCPPParameterRegister(reg))
					reg.Unlock();
		}

		public Register AllocateRegister(bool bSSE2Register = false, bool bExcludeCPPParameterRegister = false) {
			return RegMan.AllocateRegister(bSSE2Register, bExcludeCPPParameterRegister);
		}

		/// <summary>
		/// A vector register is an XMM register flagged IsVectorReg, which makes the push/pop-all
		/// helpers save all 16 bytes of it.
		/// </summary>
		public Register AllocateVectorRegister() {
			Register reg = RegMan.AllocateRegister(true, false);
			reg.IsVectorReg = true;
			return reg;
		}

		/// <summary>
		/// Allocates count XMM registers linked through PartnerReg and flags each of them as a
		/// vector register.
		/// </summary>
		public Register AllocateVectorRegisterTuple(int count) {
			Register reg = RegMan.AllocateRegisterTuple(count, true);
			for (Register cur = reg; cur != null; cur = cur.PartnerReg)
				cur.IsVectorReg = true;
			return reg;
		}

		public void FreeRegister(Register Reg) {
			RegMan.FreeRegister(Reg);
		}

		public void FreeRegisterAndPartners(Register Reg) {
			RegMan.FreeRegisterAndPartners(Reg);
		}

		public Register InstancePointer { get { return R_IP; } }
		public Register StackPointer { get { return R_SP; } }
		public Register FramePointer { get { return R_FP; } }

		private void InvalidateFloatingArea() {
			m_nCurrentFloatingDataArea = -1;
		}

		/// <summary>
		/// Returns the register holding the address of data area iArea: RBX for the first area,
		/// otherwise R11, reloaded only when a different area is cached. For example, areas 3, 3
		/// and 5 in a row emit a reload for the first 3, none for the second 3 and one for 5. Any
		/// jump, label or call in between forces a reload.
		/// </summary>
		public Register GetGlobalDataPointer(int iArea) {
			Assert(iArea >= 0, "Invalid area");

			if (iArea == m_nFirstDataArea)
				return R_GP_FIX;

			if (m_nCurrentFloatingDataArea != iArea) {
				// AppendEntry attaches a pending breakpoint to the reload instruction itself,
				// before R11 holds the area, so the breakpoint's area is cleared to -1. The assert
				// below checks that this attachment consumed the breakpoint.
				if (m_bpPendingBreakpoint != null) {
					m_bpPendingBreakpoint.AreaGPRegister = -1;
					m_bpPendingBreakpoint.OffsetGPRegister = 0;
				}

				InitGlobalDataPointer(R_GP_FLOATING, iArea);

				Assert(m_bpPendingBreakpoint == null, "Invalid breakpoint data");
				m_nCurrentFloatingDataArea = iArea;
			}
			return R_GP_FLOATING;
		}

		/// <summary>
		/// Emits mov r64, imm64 with a zero immediate. The entry's Area field, stored as an sbyte,
		/// identifies the area whose address later processing puts there.
		/// </summary>
		private void InitGlobalDataPointer(Register reg, int nArea) {
			// mov reg, imm64 - the area address is patched in later
			byte byREX = byREXW_OperandSize;
			if (reg.NeedsREX)
				byREX |= byREXB_rm;

			m_ib.Init();
			m_ib.AddBytes(byREX, (byte)(0xB8 | reg.Num));
			m_ib.AddULong(0);
			InstructionEntry ieArea = new InstructionEntry(m_ib.ToArray());
			ieArea.Area = (sbyte)nArea;
			AppendEntry(ieArea);
		}

		/// <summary>
		/// Assertions do not throw: a failed check appends an internal error to the compiled code,
		/// and generation continues.
		/// </summary>
		public virtual void Assert(bool bAssert, string stError) {
			if (!bAssert && !m_bError) {
				AppendError("Internal Error (x86-64): " + stError);
			}
		}

		/// <summary>
		/// Registers the active calling convention preserves across calls: RBX, RBP and R12 to R15
		/// in both conventions, and RSI and RDI only outside System V, where they are argument
		/// registers.
		/// </summary>
		private bool IsCalleeSavedRegister(Register reg) {
			switch (reg.Name) {
			case Registername.RBX:
			case Registername.RBP:
			case Registername.R12:
			case Registername.R13:
			case Registername.R14:
			case Registername.R15:
				return true;
			case Registername.RSI:
			case Registername.RDI:
				if (!m_bSystemVCallingConvention)
					return true;
				break;
			}
			return false;
		}

		/// <summary>
		/// Maps comparison operators, including their _ASSIGN forms, to jump conditions; ordering
		/// operators pick the signed or unsigned condition. Any other operator yields UNDEFINED and
		/// an internal error.
		/// </summary>
		public Condition TranslateCondition(Operator op, bool bSigned) {
			Condition condition = Condition.UNDEFINED;
			switch (op) {
			case Operator.EQ:
			case Operator.EQ_ASSIGN:
				condition = Condition.EQ;
				break;
			case Operator.NE:
			case Operator.NE_ASSIGN:
				condition = Condition.NE;
				break;
			case Operator.LT:
			case Operator.LT_ASSIGN:
				if (bSigned)
					condition = Condition.LT_SIGNED;
				else
					condition = Condition.LT_UNSIGNED;
				break;
			case Operator.LE:
			case Operator.LE_ASSIGN:
				if (bSigned)
					condition = Condition.LE_SIGNED;
				else
					condition = Condition.LE_UNSIGNED;
				break;
			case Operator.GT:
			case Operator.GT_ASSIGN:
				if (bSigned)
					condition = Condition.GT_SIGNED;
				else
					condition = Condition.GT_UNSIGNED;
				break;
			case Operator.GE:
			case Operator.GE_ASSIGN:
				if (bSigned)
					condition = Condition.GE_SIGNED;
				else
					condition = Condition.GE_UNSIGNED;
				break;
			default:
				Assert(false, "Illegal bool operator");
				break;
			}

			return condition;
		}

		/// <summary>
		/// Encodes a jump over nDistance bytes: EB rel8 or E9 rel32 for ALWAYS, and 70+cc rel8 or
		/// 0F 80+cc rel32 otherwise, with the Condition value as the cc nibble. The short form is
		/// used only when the distance fits a signed byte and bUseLongJump is false.
		/// </summary>
		public byte[] MakeJump(Condition condition, int nDistance, bool bUseLongJump) {
			bool bShortJump = false;
			if (!bUseLongJump)
				bShortJump = Helper.FitsIn8BitsSigned((uint)nDistance);
			m_ib.Init();
			if (condition == Condition.ALWAYS) {
				if (bShortJump)
					m_ib.AddByte(0xEB);
				else
					m_ib.AddByte(0xE9);
			} else {
				if (bShortJump)
					m_ib.AddByte((byte)(0x70 | (byte)condition));
				else
					m_ib.AddBytes(0x0F, (byte)(0x80 | (byte)condition));
			}
			if (bShortJump)
				m_ib.AddByte((byte)nDistance);
			else
				m_ib.AddUInt((uint)nDistance);
			return m_ib.ToArray();
		}

		/// <summary>
		/// Builds a push without appending it, so the epilog can insert it into a placeholder; the
		/// 8 bytes are counted here even before the entry is placed.
		/// </summary>
		private InstructionEntry MakePush(Register Reg) {
			RecordCodeGenStack(8);
			m_ib.Init();
			if (Reg.NeedsREX)
				m_ib.AddByte(byREXB_rm);
			m_ib.AddByte((byte)(0x50 + Reg.Num));
			return new InstructionEntry(m_ib.ToArray());
		}

		private ICompiledCodeEntry Code(InstructionBuilder ib) {
			byte[] bytes = ib.ToArray();
			return Code(bytes);
		}

		/// <summary>
		/// xor reg,reg (33). A 32-bit xor also clears bits 32 to 63, and REX.W is added for 64-bit
		/// types.
		/// </summary>
		public void CodeClearRegister(Register Reg, bool b64Bit) {
			byte byREX = 0;
			if (Reg.NeedsREX) {
				byREX = (byte)(byREXR_reg | byREXB_rm);
			}
			if (b64Bit)
				byREX |= byREXW_OperandSize;

			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);

			// xor reg, reg
			m_ib.AddByte(0x33);
			byte byRegisters = (byte)((Reg.Num << 3) + Reg.Num);
			m_ib.AddByte((byte)(0xC0 + byRegisters));
			Code(m_ib);
		}

		/// <summary>
		/// Exchanges two registers; with RAX on either side the one-byte 90+reg form is used. The
		/// ModRM byte of the general form is at least 0xC0, so a byOperand of 0 marks the short
		/// form.
		/// </summary>
		public void CodeExchange(Register Reg1, Register Reg2, bool b64Bit) {
			if (Reg1 == Reg2) {
				return;
			}
			byte byREX = 0;
			if (b64Bit)
				byREX = byREXW_OperandSize;

			byte byOpCode = 0;
			byte byOperand = 0;
			// Short form xchg with rax
			if (Reg1.Name == Registername.RAX) {
				if (Reg2.NeedsREX)
					byREX |= byREXB_rm;
				byOpCode = (byte)(0x90 + Reg2.Num);
			} else if (Reg2.Name == Registername.RAX) {
				if (Reg1.NeedsREX)
					byREX |= byREXB_rm;
				byOpCode = (byte)(0x90 + Reg1.Num);
			} else {
				if (Reg1.NeedsREX)
					byREX |= byREXR_reg;
				if (Reg2.NeedsREX)
					byREX |= byREXB_rm;

				byOpCode = 0x87;
				byOperand = (byte)(0xC0 + (byte)((byte)(Reg1.Num << 3) + Reg2.Num));
			}

			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddByte(byOpCode);
			if (byOperand != 0)
				m_ib.AddByte(byOperand);
			Code(m_ib);
		}

		/// <summary>
		/// Compares two zero-terminated strings character by character and leaves the flags for the
		/// caller. On the first difference these are the flags of that unsigned compare of RegRight
		/// with [RegSource]; otherwise ZF is set by the test on the terminator, meaning equal.
		/// RegDest and RegSource are advanced during the compare and are not restored.
		/// </summary>
		public void CodeStringCompare(Register RegDest, Register RegSource, TypeClass tc) {
			// Characters are 1 byte for STRING and 2 bytes for WSTRING
			TypeClass tcTemp = TypeClass.VOID;
			if (tc == TypeClass.STRING)
				tcTemp = TypeClass.BYTE;
			else if (tc == TypeClass.WSTRING)
				tcTemp = TypeClass.WORD;
			else {
				Assert(false, "Invalid string compare");
				return;
			}

			Register RegRight = AllocateRegister(false);
			string stLoop = Adapter.MakeUniqueLabel("__StrCmp_Start");
			string stIfTrue = Adapter.MakeUniqueLabel("__StrCmp_End");
			DefineLabel(stLoop);
			CodeLoad(tcTemp, RegDest, null, 0, RegRight, -1);
			m_ib.Init();
			if (tc == TypeClass.STRING) {
				if (RegRight.NeedsREXForByteAccess)
					m_ib.AddByte(0x40);
				m_ib.AddModRegRm(false, RegSource, null, 0, RegRight.NeedsREX, RegRight.Num, -1, false, 0x3A);
			} else {
				m_ib.AddByte(byWORDPREFIX);
				m_ib.AddModRegRm(false, RegSource, null, 0, RegRight.NeedsREX, RegRight.Num, -1, false, 0x3B);
			}
			Code(m_ib);
			CodeJump(Operator.NE, false, stIfTrue);

			uint uiCmpInc = 1;
			if (tc == TypeClass.WSTRING)
				uiCmpInc = 2;
			// The increments come after the NE jump because add overwrites the flags the caller
			// needs on a mismatch.
			CodeOperatorConst(Operator.ADD, TypeClass.LWORD, RegDest, uiCmpInc);
			CodeOperatorConst(Operator.ADD, TypeClass.LWORD, RegSource, uiCmpInc);

			// Continue until the terminating zero
			CodeOperator(Operator.OR, TypeClass.DWORD, RegRight, RegRight);
			CodeJump(Operator.NE, false, stLoop);
			DefineLabel(stIfTrue);
			FreeRegister(RegRight);
		}

		private void CodeNegateRegister(Register Reg, bool b64Bit) {
			byte byREX = 0;
			if (b64Bit)
				byREX = byREXW_OperandSize;
			if (Reg.NeedsREX)
				byREX |= byREXB_rm;
			m_ib.Init();
			if (byREX != 0)
				m_ib.AddByte(byREX);
			m_ib.AddBytes(0xF7, (byte)(0xD8 | Reg.Num)); // neg
			Code(m_ib);
		}

		/// <summary>
		/// leave restores rsp from rbp and pops the rbp pushed by the prolog, hence the -8 on the
		/// tracked depth.
		/// </summary>
		private ICompiledCodeEntry CodeLeave() {
			RecordCodeGenStack(-8);
			return Code(0xC9);
		}

		private ICompiledCodeEntry CodeRet() {
			return Code(0xC3);
		}

		private ICompiledCodeEntry Code(params byte[] byInstruction) {
			InstructionEntry ie = new InstructionEntry(byInstruction);
			AppendEntry(ie);
			return ie;
		}

		/// <summary>
		/// Every entry passes through here. Deferred stack allocation is flushed before the next
		/// instruction, and nops keep 5 bytes after the last breakpoint before a branch or a new
		/// breakpoint. A pending breakpoint is attached to the first instruction appended.
		/// </summary>
		private void AppendEntry(ICompiledCodeEntry cceNew) {
			bool bIsInstruction = cceNew.IsInstruction();

			// Deferred stack allocation is emitted before the next instruction
			if (bIsInstruction && m_nStackToAllocate > 0) {
				// The pending amount is zeroed before DoCodeAllocateStack runs, because that
				// method appends its own instructions through this method and would otherwise
				// allocate again.
				int nStackToAllocate = m_nStackToAllocate;
				m_nStackToAllocate = 0;
				DoCodeAllocateStack(nStackToAllocate);
			}

			// Keep enough distance to the last breakpoint so that it can be patched
			if (bIsInstruction) {
				// Example: a last breakpoint at offset 100 and a branch at 102 give iRelPos 2 and
				// 3 nop bytes. A breakpoint at offset 0 does not count because of the > 0 test.
				if ((m_bpPendingBreakpoint != null && m_nOffsetLastBreakpoint > 0) || cceNew.IsBranch()) {
					int iRelPos = (int)m_code.uiCurrentOffset - m_nOffsetLastBreakpoint;
					if (iRelPos < _nBPLENGTH) {
						int iLenToAppend = _nBPLENGTH - iRelPos;
						Assert(iLenToAppend > 0 && iLenToAppend < 4, "Invalid Nops");
						AppendNops(iLenToAppend);
					}
				}
			}

			if (m_bpPendingBreakpoint != null && bIsInstruction) {
				cceNew.Breakpoint = m_bpPendingBreakpoint;
				m_bpPendingBreakpoint = null;
				m_nOffsetLastBreakpoint = (int)m_code.uiCurrentOffset;
			}
			m_code.AppendEntry(cceNew);
		}

		// Attaches the pending breakpoint to padding nops (5 bytes in total)
		private int SetPendingBreakpointWithNops() {
			if (m_bpPendingBreakpoint == null) {
				Assert(false, "Pending breakpoint expected.");
				return 0;
			}

			// The breakpoint goes on the first 2-byte nop, which is followed by 2 + 1 more nop
			// bytes; the return value of 5 feeds the epilog's nDifference.
			ICompiledCodeEntry pendingEntry = Append2ByteNop();
			pendingEntry.Breakpoint = m_bpPendingBreakpoint;
			m_bpPendingBreakpoint = null;
			m_nOffsetLastBreakpoint = (int)m_code.uiCurrentOffset;

			Append2ByteNop();
			Append1ByteNop();

			return 1 + 2 + 2;
		}

		private InstructionEntry Append2ByteNop() {
			InstructionEntry ie = InstructionEntry.CreateNopInstruction(0x66, 0x90);
			m_code.AppendEntry(ie);
			return ie;
		}

		private InstructionEntry Append1ByteNop() {
			InstructionEntry ie = InstructionEntry.CreateNopInstruction(0x90);
			m_code.AppendEntry(ie);
			return ie;
		}

		/// <summary>
		/// Pads with 2-byte nops plus one 1-byte nop for an odd remainder, so 5 bytes become 2 + 2
		/// + 1. The entries go directly to m_code, bypassing AppendEntry, so they carry no
		/// breakpoint and trigger no deferred allocation.
		/// </summary>
		public void AppendNops(int nSize) {
			while (true) {
				if (nSize <= 0)
					break;
				if (nSize > 1) {
					byte[] baBytes = new byte[2];

					if (m_codeGen.bVersionGreaterEqualV35800) {
						baBytes[0] = 0x66;
						baBytes[1] = 0x90;
					} else {
						baBytes[0] = 0x21;
						baBytes[1] = 0xff;
					}

					InstructionEntry ie = InstructionEntry.CreateNopInstruction(baBytes);
					m_code.AppendEntry(ie);
					nSize -= 2;
				} else if (nSize == 1) {
					Append1ByteNop();
					nSize--;
				}
			}
		}

		public void AppendComment(string stComment) {
			m_code.AppendComment(stComment);
		}

		public void AppendError(string stError) {
			m_code.AppendError(stError);
		}

		/// <summary>
		/// Counts x87 stack entries; an error is appended once the count exceeds 7, that is, on the
		/// eighth live entry.
		/// </summary>
		public void IncrementFPUEntries() {
			m_nFPUEntries++;
			if (m_nFPUEntries > 7)
				AppendError("FPU stack full: Use temporary results");
		}

		/// <summary>
		/// Going below zero is reported as an internal error.
		/// </summary>
		public void DecrementFPUEntries() {
			m_nFPUEntries--;
			Assert(m_nFPUEntries >= 0, "FPU Stack!");
		}

		/// <summary>
		/// True when ul survives truncation to 32 bits and sign-extension back, meaning bits 31 to
		/// 63 are all equal. 0x7FFFFFFF and 0xFFFFFFFF80000000 pass, and 0x80000000 does not.
		/// </summary>
		public bool FitsIn32BitsSignedUL(ulong ul) {
			// Representable as sign-extended 32-bit value
			ulong ulFilterTest = ul & 0xFFFFFFFF80000000UL;
			if (ulFilterTest == 0xFFFFFFFF80000000UL || ulFilterTest == 0)
				return true;
			return false;
		}
	}
}
