/*
 * Generates x86-64 code for a compiled POU. Generate clears the attribute stack, emits the prolog
 * through the CPU helper, has the code adapter walk the main routine, emits the epilog and any
 * subroutines, then collects the compiled code. Nested expression generation passes results
 * through a stack of Attributes frames: a caller pushes a frame, the generated subexpression
 * leaves its result register in the top frame, and the caller reads it and pops. Accesses to
 * global areas, frame- or stack-relative slots and instance data share one pattern of read,
 * address, write and set/reset paths, with reals going to the FPU instead of a register when SSE2
 * is off. Initialize and Setup fill the flags that later generation reads, and the version
 * properties gate behaviour by compiler version.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Codex86_64.V351400;
using PELTELOR.ElreVia.Core.LowLevelAPI;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
	public partial class Codex86_64_V351320 : 
		IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7,
		ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
		IDisassembler2, IDisassembler, ISubroutineCodegenerator, ICPUCodegenerator
        {		
		/// <summary>
		/// Emits the instructions, allocates registers and builds frame code; it is created in the
		/// constructor and bound to adapter and scope in Initialize.
		/// </summary>
		private readonly CPUx86_64 m_cpu;
		private ICodeAdapter4 m_codeadapter;
		private IScope m_scope;

		private string m_stExitLabel = null; //Ziellabel des Funktions-Exit (falls vorhanden)
		private string m_stContinueLabel = null; //Ziellabel des Schleifen-Continue (falls vorhanden)
		/// <summary>
		/// Offset of the scratch area within the frame; Generate sets it to the signature's callee
		/// size, or 0 when the POU has no signature.
		/// </summary>
		private int m_nScratchOffset;
		
		/// <summary>
		/// These target feature flags stay false until Setup reads them from the target settings;
		/// m_bLTick can also be set by Initialize from the scope.
		/// </summary>
		private bool m_bGenerateBreakpointMarkAfterExternalCall;
		private bool m_bLTick = false;
		private bool m_bRuntimeFeatureSetNextStatement = false;
		private bool m_bDisassemble = false;
		private bool m_bSSE2 = false;
		
		/// <summary>
		/// Parsed from the target settings in Setup; stays null if Setup never runs or returns
		/// early.
		/// </summary>
		private Version m_runtimeVersion = null;

		public ICodeAdapter4 Adapter { get { return m_codeadapter; } }
		private IScope Scope { get { return m_scope; } }
		public bool bSSE2 { get { return m_bSSE2; } }
		// This version has no AVX unit: what SSE2 does not do is the FPU's (as V351400 decides it without AVX).
		public bool bAVX { get { return false; } }
		/// <summary>
		/// Reals use the FPU exactly when SSE2 is off; the access methods make the same choice with
		/// bIsReal &amp;&amp; bSSE2 == false.
		/// </summary>
		public bool bFPU { get { return !m_bSSE2; } }
		public bool bAllowUnalignedVectors { get { return true; } }

        private readonly ICompilerVersionManager6 CompilerVersionMgr;
        private readonly LocalTargetSettings LocalTargetSettings;
        private readonly ILMServiceProvider LmServiceProvider;

            /// <summary>
            /// Only stores the services and creates the CPU helper; there is no adapter or scope
            /// until Initialize is called.
            /// </summary>
            public Codex86_64_V351320(ICompilerVersionManager6 compilerVersionMgr, PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider targetSettingsProvider, ILMServiceProvider lmServiceProvider)
        {
            CompilerVersionMgr = compilerVersionMgr;
            LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
            LmServiceProvider = lmServiceProvider;
            m_cpu = new CPUx86_64(compilerVersionMgr);
        }

		/// <summary>
		/// Pushes an empty frame that gives a nested generation a slot for its result register;
		/// each push in this class is matched by a PopAttributes in the same method.
		/// </summary>
		private void PushAttributes()
		{
			Attributes t = new Attributes();
			m_stackAttributes.Push(t);
		}
		private void PopAttributes()
		{
			m_stackAttributes.Pop();
		}
		/// <summary>
		/// Returns false on an empty stack; the FPU store paths pass this result to CodeStoreFPU.
		/// </summary>
		private bool IsStatement()
		{
			if(m_stackAttributes.Count == 0)
				return false;
			else
				return (m_stackAttributes.Peek() as Attributes).IsStatement;
		}
		/// <summary>
		/// Frame for conditional code: records the target label, whether the jump is taken when the
		/// condition is false, and whether jump optimization is allowed.
		/// </summary>
		private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
		{
			Attributes t = new Attributes();
			t.OptimizeJump = bOptimizeJump;
			t.Label = stLabel;
			t.JumpIfFalse = bJumpIfFalse;
			m_stackAttributes.Push(t);
		}
		private void PushAttributes(Register Reg, bool bIsStatement)
		{
			Attributes t = new Attributes();
			t.Register = Reg;
			t.IsStatement = bIsStatement;
			m_stackAttributes.Push(t);
		}
		private void PushAttributes(bool bIsStatement)
		{
			Attributes t = new Attributes();
			t.IsStatement = bIsStatement;
			m_stackAttributes.Push(t);
		}
		/// <summary>
		/// Returns null on an empty stack; the access methods dereference it directly, so they must
		/// run inside a pushed frame.
		/// </summary>
		private Attributes TopOfStack
		{
			get
			{
				if(m_stackAttributes.Count == 0)
					return null;
				else
					return m_stackAttributes.Peek() as Attributes;
			}
		}

        /// <summary>
        /// Non-generic Stack of Attributes objects; entries are cast back with as when read.
        /// </summary>
        private readonly Stack m_stackAttributes = new Stack();

#region /*--- ICodegenerator implementation --------------------------------------------*/

		public void Initialize(ICodeAdapter codeadapter, IScope scope)
		{
			m_codeadapter = codeadapter as ICodeAdapter4;
			m_scope = scope;
			m_cpu.Initialize(this, codeadapter, scope);
			
			if (bVersionGreaterEqualV35620) {
				if (scope.IsDefined("LTICK")) {
					m_bLTick = true;
				}
			}

		}

		public void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings)
		{
		    // A null settings object leaves every flag at its current value.
		    if (targetSettings == null)
		    {
		        return;
		    }

		    m_cpu.bWindowsStackAllocation = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
		    m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
		    // Overwrites any LTICK value that Initialize took from the scope.
		    m_bLTick = LocalTargetSettings.LTick.GetBoolValue(targetSettings);
		    m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);
		    var owner = LocalTargetSettings.TrgOperatingSystem.GetStringValue(targetSettings).Trim();
		    // The trimmed operating system name must equal "Linux" exactly (the comparison is
		    // case-sensitive) to switch the CPU helper to the System V calling convention; any
		    // other value leaves its current setting.
		    if (owner == "Linux")
		    {
		        m_cpu.bSystemVCallingConvention = true;
		    }

		    if (bVersionGreaterEqualV35200)
		    {
		        m_bSSE2 = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);
		    }

		    // The System.Version constructor throws if the setting is not in a format it accepts:
		    // "3.5.12" parses, a single number such as "3" does not.
		    m_runtimeVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
		}

		/// <summary>
		/// Each property asks the version manager on every read; nothing is cached, so results
		/// follow the manager's current version.
		/// </summary>
		public bool bVersionGreaterEqualV35100 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } } // 3.5.1.0
		public bool bVersionGreaterEqualV35200 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } } // 3.5.2.0
		public bool bVersionGreaterEqualV35340 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }// 3.5.3.40
		public bool bVersionGreaterEqualV35400 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } } // 3.5.4.0
		public bool bVersionGreaterEqualV35500 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } } // 3.5.5.0
		public bool bVersionGreaterEqualV35600 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } } // 3.5.6.0
		public bool bVersionGreaterEqualV35620 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); } }// 3.5.6.20
		public bool bVersionGreaterEqualV35700 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } } // 3.5.7.0
		public bool bVersionGreaterEqualV35720 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); } }// 3.5.7.20
		public bool bVersionGreaterEqualV35800 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } } // 3.5.8.0
		public bool bVersionGreaterEqualV351400 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); } } // 3.5.14.0
		public bool bVersionGreaterEqualV35900 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } } // 3.5.9.0
		public bool bVersionGreaterEqualV351000 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }  // 3.5.10.0
		public bool bVersionGreaterEqualV351060 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60); } }  // 3.5.10.60
		public bool bVersionGreaterEqualV351100 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }  // 3.5.11.0
		public bool bVersionGreaterEqualV351120 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20); } }  // 3.5.11.20
		public bool bVersionGreaterEqualV351200 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }  // 3.5.12.0
		public bool bVersionGreaterEqualV351266 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 66); } }  // 3.5.12.66
		public bool bVersionGreaterEqualV351270 { get { return this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 70); } }  // 3.5.12.70


		public void StartGeneration()
		{

		}

		public void EndGeneration()
		{
		}

		public bool PritatroByteOrder { get { return false; } }

		/// <summary>
		/// Uses the parse tree, cast with as to ISequenceStatement, as the main routine and
		/// generates no subroutines.
		/// </summary>
		public void Generate(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, bool bKeepCompileInformation)
		{
			Generate(cpou, cpou.ParseTree as ISequenceStatement, bKeepCompileInformation, null);
		}

		public void Generate(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement mainRoutine, bool bKeepCompileInformation, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISubroutineStatement> subroutines)
		{
			// Discards frames left from an earlier run, so the emptiness assert at the end checks
			// this POU only.
			m_stackAttributes.Clear();

			ISignature sig = Adapter.FindSignature(cpou.SignatureId);

			// The frame pointer requirement comes from the POU flag; below it is forced on for
			// signatures where CPPCompatible or CPPExternal returns true.
			bool bframeframe = 
				cpou.GetFlag(CompiledPOUFlags.HasFramePointer);
				
			m_nScratchOffset = 0;	// for non-function pous
			
			int framesize = 0;

			if(sig != null)
			{
				// The frame holds the callee area plus the scratch area, and scratch starts right
				// after the callee area: CalleeSize 16 and ScratchSize 8 give framesize 24 and
				// m_nScratchOffset 16. Without a signature both stay 0.
				framesize = sig.CalleeSize + cpou.ScratchSize;
				m_nScratchOffset = sig.CalleeSize;

				if(CPPCompatible(sig) || CPPExternal(sig))
				{
					bframeframe = true;
				}
			}

			// reset this information
			m_stExitLabel = null;

			// find attributes of data area
			int nDataAreaIndex = -1;
			// Takes the first area, in the adapter's recursive order, whose flags have the lowest
			// bit set; if none has it, the index stays -1 and the assert fires.
			foreach(IArea area in Adapter.GetAreasRecursive())
			{
				if(((int) area.Flags & 1) != 0)
				{
					nDataAreaIndex = area.Index;
					break;
				}
			}
			Assert(nDataAreaIndex >= 0, "No data area defined");

			// create function prolog
			m_cpu.GeneratePOUProlog(bframeframe, framesize, sig, nDataAreaIndex);

			// Add code for POU/function itself
			PushAttributes();
			// The main routine is generated inside one frame, between the prolog and the epilog.
			Adapter.Generate(mainRoutine);
			PopAttributes();
			
			// create function return sequence
			m_cpu.GeneratePOUEpilog(sig, bframeframe, framesize);

			// generate subroutines
			if(subroutines != null)
			{
				// Subroutines are emitted after the epilog, outside the prolog/epilog pair, and no
				// frame is pushed for them here.
				foreach(ISubroutineStatement subroutine in subroutines)
				{
					Adapter.Generate(subroutine);
				}
			}

			Assert(m_stackAttributes.Count == 0, "Attributstack not clear!");
			// Collects everything emitted since the prolog into the compiled code attached to this
			// POU.
			ICompiledCode3 code = m_cpu.GenerateCode(cpou) as ICompiledCode3;

			cpou.CompiledCode = code as PELTELOR.ElreVia.Core.LanguageModel.ICompiledCode;
			// Without kept compile information, the list entries are dropped after the code has
			// been attached to the POU.
			if(bKeepCompileInformation == false)
				code.ClearListEntries();
		}

		// Try/Catch
		public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
		{
			// The breakpoint is defined before any try code, so it marks the start of the block.
			m_cpu.DefineBreakpoint(seq);

			AppendComment("Begin of TryBlock");
			m_cpu.GenerateTryProlog();

			// Add code for POU/function itself
			PushAttributes();
			Generate(seq);
			PopAttributes();

			m_cpu.GenerateTryEpilog();
			AppendComment("End of TryBlock");
		}
		
		/// <summary>
		/// Returns false regardless of target settings.
		/// </summary>
		public bool SupportsTryCatch { get { return false;} }

		// context
		public void GenerateFramePointer()
		{
			// Copies the frame pointer into a newly allocated general register and leaves that
			// register as the frame's result; the register stays allocated after this method
			// returns.
			Register Reg = m_cpu.AllocateRegister(false);
			this.m_cpu.CodeMove(this.m_cpu.FramePointer, Reg, TypeClass.__POINTER);
			TopOfStack.Register = Reg;
		}


		// Constants
		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			LoadLiteral(literalexp.LiteralValue, literalexp.Type.DeRefType.Class);
		}
		public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
		{
			LoadLiteral(literal, varexp.Type.DeRefType.Class);
		}
		private void LoadLiteral(ILiteralValue literal, TypeClass tc)
		{
			// The target frame must not yet hold a result register.
			Assert(TopOfStack.Register == null, "Register already allocated");
			
			bool bReal = 
				Adapter.IsReal(tc);
			
			Register Reg = null;
			
			// Integers always get a general register. Reals get a register only with SSE2;
			// otherwise Reg stays null and the constant is loaded without a register.
			if(bReal == false || bSSE2)
			{
				Reg = m_cpu.AllocateRegister(bReal);
				TopOfStack.Register = Reg;
			}

			switch (literal.KindOf)
			{
				case KindOfLiteral.Bool:
				{
					// A Bool is always loaded as a 32-bit 0 or 1, whatever tc is.
					byte b = 0;
					if(literal.Bool)
					b = 1;
					m_cpu.CodeLoadConstant((ulong) b, Reg, TypeClass.DWORD);
				}
				break;
				case KindOfLiteral.SignedLong:
					// The cast keeps the two's-complement bits, so -1 is passed as
					// 0xFFFFFFFFFFFFFFFF.
					m_cpu.CodeLoadConstant((ulong) literal.SignedLong, Reg, tc);
					break;
				case KindOfLiteral.UnsignedLong:
					m_cpu.CodeLoadConstant(literal.UnsignedLong, Reg, tc);
					break;
				case KindOfLiteral.String:
					m_cpu.CodeLoadConstant(literal.String, Reg, tc);
					break;
				case KindOfLiteral.Float:
					m_cpu.CodeLoadConstant(literal.Float, Reg, tc);
					break;
				default:
					Assert(false, "Unknown literal!");
					break;
			}
		}

		/// <summary>
		/// Generates the index expression in its own frame and returns its register, with the
		/// element size as scale. With no index info or no index expression it returns null and 0,
		/// so the access uses base and offset only. The access mode is not read here.
		/// </summary>
		private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out Register RegIndex, out int nScale, bool bExtend)
		{
			RegIndex = null;
			nScale = 0;
			IExpression indexexp = null;
			if(indexinfo != null)
			{
				indexexp = indexinfo.IndexExpression;
				nScale = indexinfo.BaseSize;
			}
			
			if(indexexp != null)
			{
				PushAttributes();
				Adapter.Generate(indexexp);
				RegIndex = TopOfStack.Register;
				PopAttributes();

				if (bExtend)
				if (bVersionGreaterEqualV35800 && !Adapter.IsLInteger(indexexp.Type.DeRefType.Class)) {
					TypeClass tc = TypeClass.DWORD;
					if (Adapter.IsSigned(indexexp.Type.DeRefType.Class))
						tc = TypeClass.DINT;
					m_cpu.CodeExtendRegister(tc, RegIndex);
				}
			}
		}
		/// <summary>
		/// Frees the index register only in the case where HandleIndexPreLoad allocated one, so
		/// each pre-load must be paired with this call using the same index info.
		/// </summary>
		private void HandleIndexPostLoad(IIndexInfo indexinfo, Register RegIndex)
		{
			if(indexinfo != null && indexinfo.IndexExpression != null)
			{
				Assert(RegIndex != null, "No index register!");
				m_cpu.FreeRegister(RegIndex);
			}
		}

		/// <summary>
		/// Forwards with no variable and no index, so a direct address becomes an absolute access
		/// at nAddress in area iArea.
		/// </summary>
		public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
		}


		public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			// Register for index necessary?
			Register RegIndex = null;
			int nScale = 0;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);

			// Get base address of accessed data area
			Register DataReg = m_cpu.GetGlobalDataPointer(iArea);

			// access mode
			bool bIsReal = 
				Adapter.IsReal(ctype.Class);			
			// Read together with Address gives the address itself in a new general register
			// instead of the value. Read is checked before Write, so Read wins if both flags are
			// set.
			if(am.GetAccessMode(AccessModeFlags.Read))
			{
				if(am.GetAccessMode(AccessModeFlags.Address))
				{
					TopOfStack.Register = m_cpu.AllocateRegister(false);	// 64 bit pointer
					m_cpu.CodeLoadAddress(
						DataReg, RegIndex,
						nAddress,
						TopOfStack.Register, nScale);
				}
				else
				{
					// Without SSE2 a real is loaded onto the FPU, and the frame gets no register.
					if (bIsReal && bSSE2 == false)
					{
						m_cpu.CodeLoadFPU(
							ctype.Class,
							DataReg, RegIndex,
							nAddress,
							nScale);
					}
					else
					{
						TopOfStack.Register = m_cpu.AllocateRegister(bIsReal);
						m_cpu.CodeLoad(ctype.Class,
							DataReg, RegIndex,
							nAddress,
							TopOfStack.Register, nScale);
					}
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Write))
			{
				// For writes the value comes from the caller. It is a register in the top frame,
				// or the FPU for reals without SSE2, in which case the frame must hold no
				// register.
				if (bIsReal && bSSE2 == false)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class,
						DataReg, RegIndex,
						nAddress,
						nScale,
						IsStatement());
				}
				else
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nAddress,
						TopOfStack.Register, nScale);
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// Set/Reset skips the store when the value register is 0. Set stores the value
				// itself, and Reset stores a 0 loaded into a helper register. So a value of 1 with
				// Reset writes 0, and a value of 0 writes nothing.
				string stLabel1 = Adapter.MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.Equal, ctype.Class, TopOfStack.Register, 0, stLabel1);
				if(am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nAddress,
						TopOfStack.Register, nScale);
				}
				else
				{
					Register RegHelp = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegHelp, TypeClass.DWORD);
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nAddress,
						RegHelp, nScale);
					m_cpu.FreeRegister(RegHelp);
				}
				m_cpu.DefineLabel(stLabel1);
			}
			else
			{
				Assert(false, "AccessMode not defined!");
			}

			// The index register is freed last, after every path has used it.
			HandleIndexPostLoad(indexinfo, RegIndex);
		}

		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			// Forwards with bMisaligned set to false.
			GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, false);
		}

		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am, bool bMisaligned)
		{
			// Register for index necessary?
			Register RegIndex = null;
			int nScale = 0;

			bool bIsReal = 
				Adapter.IsReal(ctype.Class);

			// The offset is frame-relative by default; with InArguments it is taken from the stack
			// pointer instead. The index is generated before this switch.
			Register DataReg = this.m_cpu.FramePointer;
			
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);
			if(am.GetAccessMode(AccessModeFlags.InArguments))
				DataReg = m_cpu.StackPointer;
			// access mode
			if(am.GetAccessMode(AccessModeFlags.Read))
			{
				if(am.GetAccessMode(AccessModeFlags.Address))
				{
					TopOfStack.Register = m_cpu.AllocateRegister(false);	// 64 bit pointer
					m_cpu.CodeLoadAddress(
						DataReg, RegIndex,
						nOffset,
						TopOfStack.Register, nScale);
				}
				else
				{
					if (bIsReal && bSSE2 == false)
					{
						m_cpu.CodeLoadFPU(
							ctype.Class,
							DataReg, RegIndex,
							nOffset,
							nScale);
					}
					else
					{
						TopOfStack.Register = m_cpu.AllocateRegister(bIsReal);
						m_cpu.CodeLoad(ctype.Class,
							DataReg, RegIndex,
							nOffset,
							TopOfStack.Register, nScale);
					}
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Write))
			{
				if (bIsReal && bSSE2 == false)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						nScale,
						IsStatement());
				}
				else
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						TopOfStack.Register, nScale);
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// Same set/reset pattern as in GenerateVarAbsolut, based on DataReg here.
				string stLabel1 = Adapter.MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.Equal, ctype.Class, TopOfStack.Register, 0, stLabel1);
				if(am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						TopOfStack.Register, nScale);
				}
				else
				{
					Register RegHelp = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegHelp, TypeClass.DWORD);
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						RegHelp, nScale);
					m_cpu.FreeRegister(RegHelp);
				}
				m_cpu.DefineLabel(stLabel1);
			}
			else
			{
				Assert(false, "AccessMode not defined!");
			}

			HandleIndexPostLoad(indexinfo, RegIndex);
		}

		/// <summary>
		/// Follows the same access pattern based on the instance pointer, except that ReadAddress
		/// is tested first as a single flag; the method returns true on every path.
		/// </summary>
		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			// Register for index necessary?
			Register RegIndex = null;
			int nScale = 0;
			
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);

			Register DataReg = this.m_cpu.InstancePointer;

			bool bIsReal = 
				Adapter.IsReal(ctype.Class);

			// access mode
			if(am.GetAccessMode(AccessModeFlags.ReadAddress))
			{
				Register tmp = m_cpu.AllocateRegister(false);	// 64 bit pointer
				m_cpu.CodeLoadAddress(
					DataReg, RegIndex,
					nOffset,
					tmp, nScale);
				TopOfStack.Register = tmp;
			}
			else if(am.GetAccessMode(AccessModeFlags.Read))
			{
				if (bIsReal && bSSE2 == false)
				{
					m_cpu.CodeLoadFPU(
						ctype.Class,
						DataReg, RegIndex,
						nOffset,
						nScale);
				}
				else
				{
					Register tmp = m_cpu.AllocateRegister(bIsReal);
					m_cpu.CodeLoad(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						tmp, nScale);
					TopOfStack.Register = tmp;
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Write))
			{
				if (bIsReal && bSSE2 == false)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						nScale,
						IsStatement());
				}
				else
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						TopOfStack.Register, nScale);
				}
			}
			else if(am.GetAccessMode(AccessModeFlags.Set) || am.GetAccessMode(AccessModeFlags.Reset))
			{
				// if the access is set or reset, we must check if the value to be assigned is zero,
				// and if so, we must skip the operation
				string stLabel1 = Adapter.MakeUniqueLabel("SETRESET_END");
				m_cpu.CodeJump(Operator.Equal, ctype.Class, TopOfStack.Register, 0, stLabel1);
				if(am.GetAccessMode(AccessModeFlags.Set))
				{
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						TopOfStack.Register, nScale);
				}
				else
				{
					Register RegHelp = m_cpu.AllocateRegister(false);
					m_cpu.CodeLoadConstant(0, RegHelp, TypeClass.DWORD);
					m_cpu.CodeStore(ctype.Class,
						DataReg, RegIndex,
						nOffset,
						RegHelp, nScale);
					m_cpu.FreeRegister(RegHelp);
				}
				m_cpu.DefineLabel(stLabel1);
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
