/*
 * Emits x86-64 machine code for a compiled program unit by answering callbacks from the code
 * adapter as it walks the parse tree, passing every instruction and register request to a
 * CPUx86_64 instance. A stack of Attributes records carries per-expression context between nested
 * callbacks: the register that holds a result, jump targets for conditions, and whether a store is
 * a whole statement. Initialize must run before Generate, and Setup reads the target settings that
 * pick the calling convention and SSE2 use. Each variable-access method follows the same pattern:
 * load any index, choose a base register, branch on the access mode, then free the index register.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	public partial class Codex86_64_V351410: IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8,
		ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
		IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		/// <summary>
		/// Performs all instruction emission and register allocation. It is built in the
		/// constructor but only bound to this generator, the adapter and the scope in Initialize.
		/// </summary>
		private readonly CPUx86_64 m_cpu;
		/// <summary>
		/// Holds one Attributes frame per nested generation step. A callee writes its result
		/// register into the top frame, and the caller reads it before popping. Generate clears the
		/// stack at the start and asserts that it is empty at the end.
		/// </summary>
		private System.Collections.Stack m_stackAttributes = new System.Collections.Stack();
		private ICodeAdapter4 m_codeadapter;
		private IScope m_scope;
		private string m_stExitLabel;
		private string m_stContinueLabel;
		/// <summary>
		/// Offset where the scratch area begins. Generate sets it to the signature's CalleeSize, so
		/// scratch space follows the callee area, and leaves it at 0 when no signature is found.
		/// </summary>
		private int m_nScratchOffset;
		private bool m_bGenerateBreakpointMarkAfterExternalCall;
		private bool m_bLTick;
		private bool m_bRuntimeFeatureSetNextStatement;
		private bool m_bDisassemble;
		/// <summary>
		/// Only assigned in Setup when the compiler version is at least 3.5.2.0. Otherwise it stays
		/// false, and real values go through the FPU load and store paths.
		/// </summary>
		private bool m_bSSE2;
		private Version m_runtimeVersion;

		/// <summary>
		/// Null if the adapter given to Initialize does not implement ICodeAdapter4, because of the
		/// "as" cast there.
		/// </summary>
		public ICodeAdapter4 Adapter { get { return m_codeadapter; } }
		private IScope Scope { get { return m_scope; } }
		public bool bSSE2 { get { return m_bSSE2; } }

		private readonly ICompilerVersionManager6 CompilerVersionMgr;
		private readonly LocalTargetSettings LocalTargetSettings;
		private readonly ILMServiceProvider LmServiceProvider;

		public Codex86_64_V351410(ICompilerVersionManager6 compilerVersionMgr,
				PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider targetSettingsProvider,
				PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider lmServiceProvider )
		{
			CompilerVersionMgr = compilerVersionMgr;
			// Wraps the provider. The individual settings are read per call in Setup.
			LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
			LmServiceProvider = lmServiceProvider;

			m_cpu = new CPUx86_64(compilerVersionMgr);
		}

		/// <summary>
		/// Pushes a blank frame with no register, so a nested Generate call has its own slot to
		/// report a result in.
		/// </summary>
		private void PushAttributes()
		{
			Attributes a = new Attributes();
			m_stackAttributes.Push(a);
		}
		private void PopAttributes()
		{
			m_stackAttributes.Pop();
		}

		/// <summary>
		/// False on an empty stack. Its result is passed to CodeStoreFPU to tell a statement-level
		/// store from one nested inside an expression.
		/// </summary>
		private bool IsStatement()
		{
			if (m_stackAttributes.Count == 0)
				return false;
			return (m_stackAttributes.Peek() as Attributes).IsStatement;
		}
		private void PushAttributes(Register Reg )
		{
			Attributes a = new Attributes();
			a.Register = Reg;
			m_stackAttributes.Push(a);
		}
		/// <summary>
		/// Frame for conditional code: the label to jump to, whether the jump is taken on false,
		/// and whether the jump may be optimized.
		/// </summary>
		private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse )
		{
			Attributes a = new Attributes();
			a.OptimizeJump = bOptimizeJump;
			a.Label = stLabel;
			a.JumpIfFalse = bJumpIfFalse;
			m_stackAttributes.Push(a);
		}

		private void PushAttributes(Register Reg, bool bIsStatement)
		{
			Attributes a = new Attributes();
			a.Register = Reg;
			a.IsStatement = bIsStatement;
			m_stackAttributes.Push(a);
		}
		private void PushAttributes(bool bIsStatement)
		{
			Attributes a = new Attributes();
			a.IsStatement = bIsStatement;
			m_stackAttributes.Push(a);
		}

		/// <summary>
		/// Returns null when the stack is empty. Callers that set or read Register on it
		/// (LoadLiteral, GenerateFramePointer, the access methods) therefore need a frame pushed by
		/// their caller.
		/// </summary>
		private Attributes TopOfStack
		{
			get
			{
				if (m_stackAttributes.Count == 0)
					return null;
				return m_stackAttributes.Peek() as Attributes;
			}
		}

		#region ICodegenerator
		public void Initialize(PELTELOR.ElreVia.Core.LanguageModel.ICodeAdapter codeadapter, IScope scope)
		{
			m_codeadapter = codeadapter as ICodeAdapter4;
			m_scope = scope;
			m_cpu.Initialize(this, codeadapter, scope);

			if( bVersionGreaterEqualV35620 && scope.IsDefined("LTICK") )
			{
				m_bLTick = true;
			}
		}

		/// <summary>
		/// A null settings object returns at once and keeps all current flags. The OS comparison is
		/// case-sensitive after Trim, so " Linux " selects the System V convention but "linux" does
		/// not. The runtime version string is parsed by System.Version, which throws on a malformed
		/// value.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{
			if (targetSettings == null)
				return;
			m_cpu.bWindowsStackAllocation = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
			m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
			m_bLTick = LocalTargetSettings.LTick.GetBoolValue(targetSettings);
			m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);
	
			if (LocalTargetSettings.TrgOperatingSystem.GetStringValue(targetSettings).Trim() == "Linux")
				m_cpu.bSystemVCallingConvention = true;

			if (bVersionGreaterEqualV35200)
				m_bSSE2 = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);

			m_runtimeVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
		}
		#endregion

		#region Compiler/Runtime Version

		/// <summary>
		/// Each property asks the version manager on every read, with a four-part version; for
		/// example, V35620 checks 3.5.6.20.
		/// </summary>
		public bool bVersionGreaterEqualV35100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }
		public bool bVersionGreaterEqualV35200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }
		public bool bVersionGreaterEqualV35340 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }
		public bool bVersionGreaterEqualV35400 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }
		public bool bVersionGreaterEqualV35500 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }
		public bool bVersionGreaterEqualV35600 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }
		public bool bVersionGreaterEqualV35620 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); } }
		public bool bVersionGreaterEqualV35700 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } }
		public bool bVersionGreaterEqualV35720 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); } }
		public bool bVersionGreaterEqualV35800 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }
		public bool bVersionGreaterEqualV35900 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
		public bool bVersionGreaterEqualV351000 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }
		public bool bVersionGreaterEqualV351060 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60); } }
		public bool bVersionGreaterEqualV351100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }
		public bool bVersionGreaterEqualV351120 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20); } }
		public bool bVersionGreaterEqualV351200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }
		public bool bVersionGreaterEqualV351430 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 30); } }
		#endregion

		#region		ICodegenerator2
		public void StartGeneration()
		{}
		public void EndGeneration()
		{}
		public bool PritatroByteOrder
		{ get { return false; } }
		public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation)
		{
			Generate(cpou, cpou.ParseTree as ISequenceStatement, bKeepCompileInformation, null);
		}
		/// <summary>
		/// Frame size is the signature's callee size plus the unit's scratch size. For example,
		/// CalleeSize 32 and ScratchSize 16 give a 48-byte frame with scratch at offset 32. A frame
		/// pointer is used when the unit has local variables or its signature is C++-compatible or
		/// external. The main routine is generated between the prolog and epilog inside one
		/// attribute frame. Subroutines are generated after the epilog, so their code follows it.
		/// Without bKeepCompileInformation, list entries are cleared from the finished code.
		/// </summary>
		public void Generate(ICompiledPOU cpou, ISequenceStatement mainRoutine,bool bKeepCompileInformation, IEnumerable<ISubroutineStatement> subroutines )
		{
			m_stackAttributes.Clear();
			ISignature sig = ((ICodeAdapter)Adapter).FindSignature(cpou.SignatureId);
			bool bFramePointer = cpou.GetFlag(CompiledPOUFlags.HasLocalVars);
			m_nScratchOffset = 0;
			int nFrameSize = 0;
			if ( sig != null)
			{
				nFrameSize = sig.CalleeSize + cpou.ScratchSize;
				m_nScratchOffset = sig.CalleeSize;
				if (CPPCompatible(sig) || CPPExternal(sig))
					bFramePointer = true;
			}
			m_stExitLabel = null;
			int iDataArea = -1;
			// Picks the first area with the INSTANCE flag in recursive enumeration order. If none
			// exists, iDataArea stays -1 and the assert below fires.
			foreach (IArea iArea in ((ICodeAdapter3)Adapter).GetAreasRecursive())
			{
				if ((iArea.Flags & AreaFlags.INSTANCE) != 0) 
				{
					iDataArea = iArea.Index;
					break;
				}
			}
			Assert(iDataArea >= 0, "No data area defined");
			
			m_cpu.GeneratePOUProlog(bFramePointer, nFrameSize, sig, iDataArea);
			PushAttributes();
			((ICodeAdapter)Adapter).Generate(mainRoutine);
			PopAttributes();
			m_cpu.GeneratePOUEpilog(sig, bFramePointer, nFrameSize);
			if (subroutines != null)
			{
				foreach (var s in subroutines)
				{
					((ICodeAdapter)Adapter).Generate(s);
				}
			}
			Assert(m_stackAttributes.Count == 0, "Attributstack not clear!");
			ICompiledCode3 code = m_cpu.GenerateCode(cpou);
			cpou.CompiledCode = code;
			if (bKeepCompileInformation == false)
				code.ClearListEntries();
		}

		/// <summary>
		/// Marks a breakpoint at the block, then wraps the block body, generated in its own
		/// attribute frame, between the CPU's try prolog and epilog, with listing comments at both
		/// ends.
		/// </summary>
		public void GenerateTrySubroutine(ICompiledPOU cpou, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement seq)
		{
			m_cpu.DefineBreakpoint(seq);
			AppendComment("Begin of TryBlock");

			m_cpu.GenerateTryProlog();
			PushAttributes();
			Generate(seq);
			PopAttributes();
			m_cpu.GenerateTryEpilog();
			AppendComment("End of TryBlock");
		}


		public bool SupportsTryCatch { get { return false; } }
		#endregion
		#region ICodegenerator4
		public void GenerateFramePointer()
		{
			// Copies the frame pointer into a freshly allocated general register and hands it to
			// the caller through the top frame. The caller is then responsible for freeing it.
			Register RegFrame = m_cpu.AllocateRegister(false);
			m_cpu.CodeMove(m_cpu.FramePointer, RegFrame, TypeClass.Pointer);
			TopOfStack.Register = RegFrame;

			return;
		}
		#endregion
	
		#region		ICodegenerator
		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			LoadLiteral(literalexp.LiteralValue, literalexp.Type.DeRefType.Class);
			return;
		}
		public void GenerateVarConstant(IVariableExpression varexp, PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue literal)
		{
			LoadLiteral(literal, varexp.Type.DeRefType.Class);
		}
		/// <summary>
		/// Precondition: the top frame has no register yet. A register, which is an SSE register
		/// for reals, is allocated unless the value is real and SSE2 is off. In that case reg stays
		/// null and the constant is emitted without a target register.
		/// </summary>
		private void LoadLiteral(ILiteralValue literal, TypeClass tc)
		{
			Assert(TopOfStack.Register == null, "Register already allocated");
			bool bReal = ((ICodeAdapter)Adapter).IsReal(tc);
			Register reg = null;

			if(  !bReal || bSSE2)
			{
				reg = m_cpu.AllocateRegister(bReal);
				TopOfStack.Register = reg;
			}

			switch (literal.KindOf)
			{
				// Booleans are always loaded as a DWord 0 or 1, whatever tc is.
				case KindOfLiteral.Boolean:
				{
					byte bValue = 0;
					if (literal.Bool )
						bValue = 1;
					m_cpu.CodeLoadConstant(bValue, reg, TypeClass.DWord );
					return;
				}
				case KindOfLiteral.Integer:
				{
					// Reinterprets the signed value's bits as unsigned; for example, -1 becomes
					// 0xFFFFFFFFFFFFFFFF. The class tc decides the width.
					m_cpu.CodeLoadConstant(unchecked((ulong) (long) literal.SignedLong), reg, tc);
					return;
				}
				case KindOfLiteral.Unsigned:
				{
					m_cpu.CodeLoadConstant(literal.UnsignedLong, reg, tc);
					return;
				}
				case KindOfLiteral.String:
				{
					m_cpu.CodeLoadConstant(literal.String, reg, tc);
					return;
				}
				case KindOfLiteral.Real:
				{
					m_cpu.CodeLoadConstant(literal.Float, reg, tc);
					return;
				}
			}
			// Reached only for a literal kind that none of the cases handle, since every case
			// returns.
			Assert(false, "Unknown literal!");

		}
		/// <summary>
		/// Generates the index expression in its own attribute frame and takes its result register,
		/// which stays allocated until HandleIndexPostLoad frees it. The scale is the element base
		/// size, and it stays 0 when there is no index info.
		/// </summary>
		private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out Register RegIndex, out int nScale, bool bExtend )
		{
			RegIndex = null;
			nScale = 0;
			IExpression exIndex = null;
			if (indexinfo != null)
			{
				exIndex = indexinfo.IndexExpression;
				nScale		= indexinfo.BaseSize;
			}
			if (exIndex != null)
			{
				PushAttributes();
				((ICodeAdapter)Adapter).Generate(exIndex);
				RegIndex = TopOfStack.Register;
				PopAttributes();
				if (bExtend)
				{
					// V35800: Am Index einer Array-Variable fehlte die Vorzeichenerweiterung auf 64 Bit 
					if( bVersionGreaterEqualV35800 && ((ICodeAdapter)Adapter).IsLInteger(exIndex.Type.DeRefType.Class) == false)
					{
						// Signed index types are widened from DInt, and all others from DWord, so
						// that the 64-bit register holds the correct value for addressing.
						TypeClass tcsrc = TypeClass.DWord;
						if( ((ICodeAdapter)Adapter).IsSigned(exIndex.Type.DeRefType.Class) )
							tcsrc = TypeClass.DInt;

						m_cpu.CodeExtendRegister(tcsrc, RegIndex);
					}
				}
			}
		}
		/// <summary>
		/// Frees the index register only under the same condition that made HandleIndexPreLoad
		/// allocate it.
		/// </summary>
		private void HandleIndexPostLoad(IIndexInfo indexinfo, Register RegIndex )
		{
			if (indexinfo != null && indexinfo.IndexExpression != null)
			{
				Assert(RegIndex != null, "No index register!");
				m_cpu.FreeRegister(RegIndex);
			}
		}
		/// <summary>
		/// A direct address has no variable expression and no index, so it takes the absolute path
		/// with nulls.
		/// </summary>
		public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
		}

		/// <summary>
		/// Addresses memory relative to the global data pointer of area iArea, plus an optional
		/// scaled index. Load takes priority over Store, and Store over Set/Reset. An address load
		/// yields the effective address in a new register, while a value load uses the FPU for
		/// reals without SSE2 and a register otherwise.
		/// </summary>
		public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype,
											int nTypeSize, IAccessMode am)

		{
			Register RegIndex = null;
			int nScale = 0;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);
			Register RegBase = m_cpu.GetGlobalDataPointer(iArea);
			bool bFP = ((ICodeAdapter)Adapter).IsReal(ctype.Class);

			if (am.GetAccessMode(AccessModeFlags.Load))
			{
				if (am.GetAccessMode(AccessModeFlags.Address))
				{
					TopOfStack.Register = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadAddress(RegBase, RegIndex, nAddress, TopOfStack.Register, nScale);
				}
				else
				{
					// 32-Bit Fließkommazahl  gehen auf den FPU Stack an erster Stelle
					if( bFP == true && bSSE2 == false)
						m_cpu.CodeLoadFPU(ctype.Class, RegBase, RegIndex, nAddress, nScale);
					else
					{
						TopOfStack.Register = m_cpu.AllocateRegister(bFP);
						m_cpu.CodeLoad(ctype.Class, RegBase, RegIndex, nAddress, TopOfStack.Register, nScale);
					}
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.Store))
			{
				// 32-Bit Fließkommazahl  gehen auf den FPU Stack an erster Stelle
				if ( bFP == true && bSSE2 == false)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class, RegBase, RegIndex, nAddress, nScale, IsStatement() );					
				}
				else
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nAddress, TopOfStack.Register, nScale);
				}
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// Set/Reset acts only when the condition in the top register is greater than 0,
				// and jumps past the store otherwise. For example, a condition of 1 with Set
				// stores 1, and with Reset stores the constant 0. A condition of 0 stores nothing.
				// The label is made unique so that several such stores in one unit do not clash.
				string stSetResetEnd = ((ICodeAdapter)Adapter).MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.LE, ctype.Class, TopOfStack.Register, 0, stSetResetEnd);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nAddress, TopOfStack.Register, nScale);
				}
				else
				{
					Register RegBool = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegBool, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nAddress, RegBool, nScale);
					m_cpu.FreeRegister(RegBool);
				}
				m_cpu.DefineLabel(stSetResetEnd);
			} 
			else
			{
				Assert(false, "AccessMode not defined!");
			}
			HandleIndexPostLoad(indexinfo, RegIndex);
			return;
		}
		/// <summary>
		/// Same as the full overload with bMisaligned set to false.
		/// </summary>
		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype,
										int nTypeSize, IAccessMode am)
		{
			GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, false);
		}
		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype,
										int nTypeSize, IAccessMode am, bool bMisaligned)
		{
			Register RegIndex = null;
			int nScale = 0;
			bool bFP = ((ICodeAdapter)Adapter).IsReal(ctype.Class);
			// Offsets are taken from the frame pointer unless the access mode has OnStack, in
			// which case the stack pointer is the base. The rest follows the same Load, Store and
			// Set/Reset rules as GenerateVarAbsolut.
			Register RegBase = m_cpu.FramePointer;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);
			if (am.GetAccessMode(AccessModeFlags.OnStack))
			{
				RegBase = m_cpu.StackPointer;
			}
			if (am.GetAccessMode(AccessModeFlags.Load))
			{
				if (am.GetAccessMode(AccessModeFlags.Address))
				{
					// LEA
					TopOfStack.Register = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadAddress(RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
				}
				else
				{
					if ( bFP == true && bSSE2 == false)
						m_cpu.CodeLoadFPU(ctype.Class, RegBase, RegIndex, nOffset, nScale);
					else
					{
						TopOfStack.Register = m_cpu.AllocateRegister(bFP);
						m_cpu.CodeLoad(ctype.Class, RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
					}
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.Store))
			{
				if (bFP == true && bSSE2 == false)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class, RegBase, RegIndex, nOffset, nScale, IsStatement() );
				}
				else
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
				}
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				string stSetResetEnd = ((ICodeAdapter)Adapter).MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.LE, ctype.Class, TopOfStack.Register, 0, stSetResetEnd);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
				}
				else
				{
					Register RegBool = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegBool, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, RegBool, nScale);
					m_cpu.FreeRegister(RegBool);
				}
				m_cpu.DefineLabel(stSetResetEnd);
			} else
			{
				Assert(false, "AccessMode not defined!");
			}
			HandleIndexPostLoad(indexinfo, RegIndex);
		}
		/// <summary>
		/// Addresses fields relative to the instance pointer. The combined Address|Load test is
		/// checked before the plain Load test, so an address request produces the effective address
		/// rather than the value. The remaining branches mirror GenerateVarAbsolut, and the method
		/// returns true on every path.
		/// </summary>
		public bool GenerateInstanceAccess(PELTELOR.ElreVia.Core.LanguageModel.IDeRefAccessExpression deref, int nOffset,
												IIndexInfo indexinfo, ICompiledType ctype,
												IAccessMode am)
		{
			Register RegIndex = null;
			int nScale = 0;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);
			Register RegBase = m_cpu.InstancePointer;
			bool bFP = ((ICodeAdapter)Adapter).IsReal(ctype.Class);

			if (am.GetAccessMode(AccessModeFlags.Address | AccessModeFlags.Load)) 
			{
				Register reg = m_cpu.AllocateRegister(false);
				m_cpu.CodeLoadAddress(RegBase, RegIndex, nOffset, reg, nScale);
				TopOfStack.Register = reg;
			} 
			else if (am.GetAccessMode(AccessModeFlags.Load))
			{
				// 32-Bit Fließkommazahl  nicht auf den SSE Stack
				if( bFP == true && bSSE2 == false)
					m_cpu.CodeLoadFPU(ctype.Class, RegBase, RegIndex, nOffset, nScale);
				else
				{
					Register reg = m_cpu.AllocateRegister(bFP);
					m_cpu.CodeLoad(ctype.Class, RegBase, RegIndex, nOffset, reg, nScale);
					TopOfStack.Register = reg;
				}

			} 
			else if (am.GetAccessMode(AccessModeFlags.Store)) 
			{
				if( bFP == true && bSSE2 == false)
				{
					Assert( TopOfStack.Register == null,"Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class, RegBase, RegIndex, nOffset, nScale, IsStatement() );
				}
				else
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
				}
			} 
			else if (am.GetAccessMode(AccessModeFlags.Set)
					|| am.GetAccessMode(AccessModeFlags.Reset)) 
			{
				string stSetResetEnd = ((ICodeAdapter)Adapter).MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.LE, ctype.Class, TopOfStack.Register, 0, stSetResetEnd);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, TopOfStack.Register, nScale);
				} else
				{
					Register RegBool = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegBool, TypeClass.DWord);
					m_cpu.CodeStore(ctype.Class, RegBase, RegIndex, nOffset, RegBool, nScale);
					m_cpu.FreeRegister(RegBool);
				}
				m_cpu.DefineLabel(stSetResetEnd);
			} 
			else
			{
				Assert(false, "AccessMode not defined!");
			}
			HandleIndexPostLoad(indexinfo, RegIndex);
			return true;
		}
		#endregion

	}		
}
